/*
 * Sets this object's Image to a glow sprite matching a skin rarity, with the four glows loaded
 * from Resources at Start. Start also switches on the linked highlight's glow. SetGlow needs Start
 * to have run first, since the Image and the glow sprites are fetched there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrianglePreviewGlowChangeScript : MonoBehaviour
{
    // Start is called before the first frame update
    private Image _target;
    /// <summary>
    /// Must be assigned in the inspector, since Start sets its glow without a check.
    /// </summary>
    public GlowManager highlight;

    private Dictionary<Skin.SkinRarity, Sprite> _glowDictionary = new Dictionary<Skin.SkinRarity, Sprite>();

    void Start()
    {
        _target = this.gameObject.GetComponent<Image>();
        _glowDictionary.Add(Skin.SkinRarity.Uncommon, Resources.Load<Sprite>("CollectionScreen/Glows/Glow_Uncommon"));
        _glowDictionary.Add(Skin.SkinRarity.Rare, Resources.Load<Sprite>("CollectionScreen/Glows/Glow_Rare"));
        _glowDictionary.Add(Skin.SkinRarity.Epic, Resources.Load<Sprite>("CollectionScreen/Glows/Glow_Epic"));
        _glowDictionary.Add(Skin.SkinRarity.Legendary, Resources.Load<Sprite>("CollectionScreen/Glows/Glow_Legendary"));
        highlight.IsGlowing = true;
    }

    void Update()
    {

    }

    public void SetGlow(Skin.SkinRarity r)
    {   
        // Each of the four rarities has an entry, so any SkinRarity value maps to a sprite once
        // Start has run.
        _target.sprite = _glowDictionary[r];
    }
}
