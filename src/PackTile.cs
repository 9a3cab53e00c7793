/*
 * Shows a skin just obtained from a pack, with a rarity glow and a status line. Legendary skins
 * read "LEGENDARY!"; otherwise the text is chosen by how many times the skin has been collected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PackTile : CollectionTile
{
    public TrianglePreviewGlowChangeScript Glow;
    public Text MessageTextBox;

    private Dictionary<int, string> _statusText = new Dictionary<int, string>();

    void Start()
    {
        _statusText.Add(0, "Big Error");
        _statusText.Add(1, "New");
        _statusText.Add(2, "Idle Animation");
        _statusText.Add(3, "Loss Animation");
        _statusText.Add(4, "Win Animation");
    }

    void Update()
    {

    }

    public void DisplaySkin(Skin skin)
    {
        SetSkin(skin, Skin.Player.White, TriangleOrientation.Up);
        SetGlow(skin.Rarity);

        string status = string.Empty;

        if (skin.Rarity == Skin.SkinRarity.Legendary)
        {
            status = "Legendary!".ToUpper();
        }
        else
        {
            int count = PlayerState.Instance.Collection[skin.Name].CollectedCount;
            try
            {
                // A count of 2 gives "IDLE ANIMATION". Any count without an entry, or any lookup
                // made before Start has filled the table, throws and is caught as "MAX LEVEL".
                status = _statusText[count].ToUpper();
            }
            catch
            {
                status = "MAX LEVEL";
            }
        }

        SetMessage(status);
    }

    void SetMessage(string m)
    {
        MessageTextBox.text = m;
    }

    void SetGlow(Skin.SkinRarity r)
    {
        Glow.SetGlow(r);
    }
}
