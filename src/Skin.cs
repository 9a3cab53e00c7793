/*
 * One tile skin: its name, set, rarity and family, a texture per sprite level loaded from
 * Resources, and inclusive frame ranges per level. PopulateRawImage works out the highest level
 * the player has unlocked from the collected count. It falls back to the one-frame Basic sheet
 * when the requested level is not loaded or not unlocked, then points a RawImage at one cell of
 * the sheet. LoadInitialSprites must run before other texture loads, since LoadTexture throws
 * without frame data. LoadAnimations loads Idle, Win and Lose once, until ClearAnimationResources
 * drops them again.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Skin
{
    private TileFrameData _frameData;
    /// <summary>
    /// Basic is loaded at start; the other levels are present only after LoadAnimations finds their
    /// assets.
    /// </summary>
    private Dictionary<SpriteLevel, Texture2D> _textures = new Dictionary<SpriteLevel, Texture2D>();
    /// <summary>
    /// Each set is an inclusive start and end frame range within the level's sheet.
    /// </summary>
    private Dictionary<SpriteLevel, List<TriangleAnimationSet>> _animationSets = new Dictionary<SpriteLevel, List<TriangleAnimationSet>>();
    public string Name;
    public string Set;
    public SkinRarity Rarity;

    private bool _animationsLoaded;
    internal string Family;

    /// <summary>
    /// Returns true if this is selected as favorite 1 or favorite 2
    /// </summary>
    public bool IsFavorite
    {
        get
        {
            // Both favorites in PlayerState must be set for this comparison to run.
            return PlayerState.Instance.SkinFavorite1.Name == Name ||
                PlayerState.Instance.SkinFavorite2.Name == Name;
        }
    }

    internal void PopulateRawImage(RawImage rawImage, int currentFrame,
        SpriteLevel animationLevel, Player player, TriangleOrientation orientation, bool forceFullSkin = false)
    {
        // Stays None when the skin is not in the collection, which shows the unknown-tile texture.
        SpriteLevel level = SpriteLevel.None;
        if (PlayerState.Instance.Collection.ContainsKey(Name))
        {
            int count = PlayerState.Instance.Collection[Name].CollectedCount;
            // The collected count maps onto the enum: 2 gives Idle, 3 Lose, and anything above 4
            // or any collected Legendary gives Win.
            if (count > (int)SpriteLevel.Win || Rarity == SkinRarity.Legendary)
            {
                count = (int)SpriteLevel.Win;
            }
            level = (SpriteLevel)count;
        }

        // True for any Name that is a substring of this text, which includes the three names
        // listed.
        if ("Start|Select|Classic".Contains(Name))
        {
            level = SpriteLevel.Basic;
        }

        if (forceFullSkin)
        {
            level = SpriteLevel.Win;
        }

        // Relies on enum order None < Basic < Idle < Lose < Win, so with Idle unlocked, a request
        // for Win falls back to Basic frame 0.
        if (!_textures.ContainsKey(animationLevel) || animationLevel > level)
        {
            animationLevel = SpriteLevel.Basic;
            currentFrame = 0; // basic only ever has one frame >.>
        }

        // frameSize is the number of cells per row and per column of the square sheet; the frame
        // count is the number of frames in each of the four variants.
        int frameSize = _frameData.GetFrameSize(animationLevel);
        int framesOnSheet = _frameData.GetFrameCount(animationLevel);

        rawImage.texture = level != SpriteLevel.None ?
            _textures[animationLevel] :
            Resources.Load<Texture2D>("TriangleTools/Tile_Unknown");

        int frameOffset = currentFrame;

        // The sheet holds four variants in sequence: White Up 0, Black Up 1, White Down 2 and
        // Black Down 3, each framesOnSheet frames long.
        int scalar = player == Player.White ? 0 : 1;
        scalar += orientation == TriangleOrientation.Up ? 0 : 2;

        frameOffset += scalar * framesOnSheet;

        // Example: frameSize 4, 3 frames, Black Down frame 1 gives offset 1 + 3 * 3 = 10, column
        // 2, row 2, and a cell 0.25 wide at u 0.5, v 1 - 0.75 = 0.25, since v counts from the
        // bottom while rows count from the top.
        float offset = 1f / frameSize;
        int xx = frameOffset % frameSize;
        int yy = frameOffset / frameSize;

        // the offset deflates the actual rect and avoids our pixels
        // bleeding into other parts of the sheet when scaling
        float epsilon = 0.001f;
        rawImage.uvRect = new Rect(
            (xx * offset) + ((epsilon) / 2),
            1f - ((yy + 1) * offset) + ((epsilon) / 2),
            offset - epsilon,
            offset - epsilon);
    }

    internal TriangleAnimationSet[] GetAnimationSets(SpriteLevel level)
    {
        if (_animationSets.ContainsKey(level))
        {
            // Returns a new array, so callers cannot change the stored list.
            return _animationSets[level].ToArray();
        }

        // for skins without animations, return a single, zero-valued set for this one frame; it will go on forever
        return new TriangleAnimationSet[] { new TriangleAnimationSet(0, 0) };
    }

    public void AddAnimationSet(SpriteLevel level, int startFrame, int endFrame)
    {
        if (!_animationSets.ContainsKey(level))
        {
            _animationSets.Add(level, new List<TriangleAnimationSet>());
        }

        // Repeated calls append further ranges rather than replacing them.
        _animationSets[level].Add(new TriangleAnimationSet(startFrame, endFrame));
    }

    public void Start()
    {

    }

    public override string ToString()
    {
        return Name;
    }


    // legacy, loading textures is limited to a single resource fetch
    #region Textures
    public void LoadInitialSprites(TileFrameData frameData)
    {
        // Frame data must be stored first, because LoadTexture reads frame sizes from it.
        _frameData = frameData;
        LoadTexture(SpriteLevel.Basic);
    }

    // legacy, loading textures is limited to a single resource fetch
    internal void LoadAnimations()
    {
        if (_animationsLoaded)
        {
            return;
        }

        // The flag is set before loading, so a level whose asset is missing is not retried until
        // ClearAnimationResources resets it.
        _animationsLoaded = true;

        LoadTexture(SpriteLevel.Idle);
        LoadTexture(SpriteLevel.Win);
        LoadTexture(SpriteLevel.Lose);
    }

    // legacy, loading textures is limited to a single resource fetch
    private void LoadTexture(SpriteLevel level)
    {
        if (_frameData == null)
        {
            throw new ApplicationException("No frame data!");
        }

        int spriteSize = _frameData.GetFrameSize(level);
        // For example, a skin named Foo at Idle loads "SkinAssets/Foo/Foo_Idle".
        string blobName = string.Format("SkinAssets/{0}/{0}_{1}", Name, level);
        TextAsset blob = Resources.Load<TextAsset>(blobName);

        if (!blob)
        {
            // A missing asset leaves that level out, and PopulateRawImage then falls back to
            // Basic.
            return;
        }

        Texture2D texture = new Texture2D(SkinResource.TILE_WIDTH * spriteSize, SkinResource.TILE_HEIGHT * spriteSize);
        // LoadImage replaces the texture's size with that of the decoded image.
        ImageConversion.LoadImage(texture, blob.bytes);
        _textures[level] = texture;
    }

    // since we'll be loading new textures - kill them afterward
    internal void ClearAnimationResources()
    {
        // Basic stays loaded, so PopulateRawImage still has its fallback.
        _textures.Remove(SpriteLevel.Idle);
        _textures.Remove(SpriteLevel.Win);
        _textures.Remove(SpriteLevel.Lose);

        _animationsLoaded = false;
    }
    #endregion

    public string GetDisplayName()
    {
        // Reads the entry stored under "en_us" in the frame data's display names.
        return _frameData.DisplayName["en_us"];
    }

    public enum Player
    {
        White,
        Black
    }

    public enum SkinRarity
    {
        Uncommon,
        Rare,
        Epic,
        Legendary
    }

    /// <summary>
    /// Order matters: levels are compared with &gt; and cast from collected counts.
    /// </summary>
    public enum SpriteLevel
    {
        None,
        Basic,
        Idle,
        Lose,
        Win
    }
}
