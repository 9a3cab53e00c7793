/*
 * Holds per-skin sprite sheet numbers, namely frame counts and frame sizes for each animation
 * level, along with the family, rarity and display names. GetFrameSize and GetFrameCount map a
 * Skin.SpriteLevel onto the matching field.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

[System.Serializable]
public class TileFrameData
{
    public int BasicFrameCount;
    /// <summary>
    /// The Idle animation is split into several runs, and their counts are added together in
    /// GetFrameCount.
    /// </summary>
    public int[] IdleFrameCounts;
    public int WinFrameCount;
    public int LoseFrameCount;

    public int BasicImageFrameSize;
    public int IdleImageFrameSize;
    public int WinImageFrameSize;
    public int LoseImageFrameSize;

    public string Family;
    /// <summary>
    /// Kept as text here, separate from the Skin.SkinRarity enum.
    /// </summary>
    public string Rarity;

    public Dictionary<string, string> DisplayName;

    internal int GetFrameSize(Skin.SpriteLevel level)
    {
        switch(level)
        {
            case Skin.SpriteLevel.Basic:
                return BasicImageFrameSize;

            case Skin.SpriteLevel.Idle:
                return IdleImageFrameSize;

            case Skin.SpriteLevel.Win:
                return WinImageFrameSize;

            case Skin.SpriteLevel.Lose:
                return LoseImageFrameSize;

            default:
                // A level with no case here throws rather than returning a size.
                throw new ApplicationException("GetFrameSize: Unhandled Level: " + level);
        }
    }

    internal int GetFrameCount(Skin.SpriteLevel level)
    {
        switch (level)
        {
            case Skin.SpriteLevel.Basic:
                return BasicFrameCount;

            case Skin.SpriteLevel.Idle:
                // Idle runs of 8 and 12 frames give 20. IdleFrameCounts has to be set before an
                // Idle count is requested.
                return IdleFrameCounts.Sum();

            case Skin.SpriteLevel.Win:
                return WinFrameCount;

            case Skin.SpriteLevel.Lose:
                return LoseFrameCount;

            default:
                throw new ApplicationException("GetFrameCount: Unhandled Level: " + level);
        }
    }
}
