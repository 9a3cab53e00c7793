/*
 * Loads every skin description JSON from Resources "SkinAssets/TileData" at Start and builds one
 * Skin per asset name, with its rarity, family and animation frame ranges, then loads its Basic
 * texture. Lookups ignore case. Other code reaches it through Instance, which is set in OnEnable.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class SkinResource : MonoBehaviour
{
    private Dictionary<string, Skin> _skins;

    public static SkinResource Instance;

    public IEnumerable<Skin> AllSkins
    {
        get
        {
            // Empty of skins, and null, until Start has run LoadSkins.
            return _skins.Values;
        }
    }

    public const int TILE_WIDTH = 250;

    // 216 px is a 6-pixel rendering gap between this tile and the next
    public const int TILE_HEIGHT = 216;

    private void OnEnable()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        LoadSkins();
    }

    private void LoadSkins()
    {
        // Only the first call loads; later calls do nothing.
        if (_skins == null)
        {
            TextAsset[] dataBlobs = Resources.LoadAll<TextAsset>("SkinAssets/TileData");

            _skins = new Dictionary<string, Skin>(System.StringComparer.OrdinalIgnoreCase);

            foreach (var blob in dataBlobs)
            {
                TileFrameData frameData = JsonConvert.DeserializeObject<TileFrameData>(blob.text);

                string skinName = blob.name;

                if (!_skins.ContainsKey(skinName))
                {
                    Skin skin = new Skin();
                    skin.Name = skinName;
                    // Throws if the Rarity text is not exactly one of the four enum names.
                    skin.Rarity = (Skin.SkinRarity)System.Enum.Parse(typeof(Skin.SkinRarity), frameData.Rarity);
                    skin.Family = frameData.Family;

                    // Ranges are inclusive, so 12 win frames give 0..11.
                    skin.AddAnimationSet(Skin.SpriteLevel.Win, 0, frameData.WinFrameCount - 1);
                    skin.AddAnimationSet(Skin.SpriteLevel.Lose, 0, frameData.LoseFrameCount - 1);

                    int startFrame = 0;
                    // Idle ranges run back to back: counts 4 and 6 give 0..3 and 4..9.
                    foreach (var i in frameData.IdleFrameCounts)
                    {
                        skin.AddAnimationSet(Skin.SpriteLevel.Idle, startFrame, startFrame + i - 1);
                        startFrame += i; // step to the next animation
                    }

                    _skins.Add(skinName, skin);
                }

                // A later asset with the same name, ignoring case, reuses the skin but replaces
                // its frame data and Basic texture.
                Skin targetSkin = _skins[skinName];

                targetSkin.LoadInitialSprites(frameData);
            }
        }
    }

    internal bool ContainsSkin(string name)
    {
        return _skins.ContainsKey(name);
    }

    public Skin GetSkin(string name)
    {
        name = name.ToLower();

        if (!_skins.ContainsKey(name))
        {
            // An unknown name throws rather than returning null.
            throw new System.ApplicationException("Can't find skin named '" + name + "'");
        }

        return _skins[name];
    }

    public void ClearUnneededResources()
    {
        
        
    }
}
