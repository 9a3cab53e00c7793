/*
 * A collection grid tile that wraps a TriangleWidget. One SetSkin overload fully initialises the
 * widget, while the other only changes its animation level, orientation and player. OnButtonClick
 * forwards the click to the callback when one is set.
 */
using System;
using UnityEngine;

public class CollectionTile : MonoBehaviour
{
    public TriangleWidget TriangleWidget;

    public Action<CollectionTile> NotifyTileClicked { get; set; }

    public void SetSkin(Skin skin, Skin.Player player, TriangleOrientation orientation)
    {
        TriangleWidget.Init(skin, player, forceFullTile: false, orientation:orientation);
    }

    public void OnButtonClick()
    {
        if (NotifyTileClicked != null)
            NotifyTileClicked(this);
    }

    internal void SetSkin(Skin.SpriteLevel level, TriangleOrientation orientation, Skin.Player player)
    {
        TriangleWidget.SetCharacteristics(level, orientation, player);
    }
}
