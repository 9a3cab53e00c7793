/*
 * Exercises game rules through the real game objects and checks the results only through public
 * state, reflection on private members and simulated UI taps. Tests that touch scenes, skins,
 * purchases or audio call Game.Start first; the pack tests build a bare PlayerState instead.
 * Several tests wait on Simulator.Wait or "wait" steps so that timed robot moves and screen
 * changes finish before the asserts run.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// Shorthand for the grid coordinates that the board tests use.
    /// </summary>
    static TriangleCoordinate At(int x, int y) { return new TriangleCoordinate(x, y); }

    /// <summary>The robot (Player2) to move on a board where (1,1) is owned by 'owner' and (2,0) is open.</summary>
    [Theory]
    [InlineData(TriangleState.Player2)]
    [InlineData(TriangleState.Player1)]
    public void TheRobotTakesItsWinningSpotElseBlocksTheOpponents(TriangleState owner)
    {
        Game.Start();
        var board = GameBoardTests.NewBoard();
        board.OpenTileSpot(At(1, 1)).State = owner;
        board.OpenTileSpot(At(2, 0));
        // When the robot owns (1,1), the opponent gets its own threat at (-1,1)/(-2,0), so the
        // robot must prefer finishing its own line over blocking.
        if (owner == TriangleState.Player2)
        {
            board.OpenTileSpot(At(-1, 1)).State = TriangleState.Player1;
            board.OpenTileSpot(At(-2, 0));
        }
        board.CurrentPlayer = TriangleState.Player2;
        var robot = new RobotPlayer("robot", board, TriangleState.Player2);
        board.AddPlayer(robot);

        // Reporting the opponent's move is what starts the robot's turn; the 1.3 s wait lets its
        // timed move land.
        robot.NotifyMove(-1, 1, TriangleState.Player1);
        Simulator.Wait(1.3);

        Assert.Equal(TriangleState.Player2, board.GetTile(At(2, 0)).State);
        // Only taking its own winning spot ends the game; a block at (2,0) leaves it running.
        Assert.Equal(owner == TriangleState.Player2, board.IsGameOver);
    }

    [Fact]
    public void TheRobotPicksAMoveThatSetsUpItsWinOnTheBoardAfterIt()
    {
        Game.Start();
        var board = GameBoardTests.NewBoard();
        board.OpenTileSpot(At(1, 1));
        board.OpenTileSpot(At(2, 0));
        board.CurrentPlayer = TriangleState.Player2;
        var robot = new RobotPlayer("robot", board, TriangleState.Player2);
        // The level and picked-move fields are private, so reflection sets the level to
        // int.MaxValue and reads the chosen triangle.
        typeof(RobotPlayer).GetField("_robotLevel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(robot, int.MaxValue);
        var picked = typeof(RobotPlayer).GetField("_pickedMove", BindingFlags.NonPublic | BindingFlags.Instance);
        // Ten repeats, so an occasional pick outside the two open spots would show up.
        for (int i = 0; i < 10; i++)
        {
            robot.NotifyMove(0, 0, TriangleState.Player1);
            Assert.Contains(((BoardTriangle)picked.GetValue(robot)).BoardLocation, new[] { At(1, 1), At(2, 0) });
        }
    }

    static Skin[] Skins(params (string name, Skin.SkinRarity rarity)[] skins)
    {
        return skins.Select(s => new Skin { Name = s.name, Rarity = s.rarity }).ToArray();
    }

    /// <summary>
    /// Eleven skins, and the test below expects the three board skins never to be drawn; that
    /// leaves three uncommon, two rare, two epic and one legendary.
    /// </summary>
    static readonly Skin[] PackSkins = Skins(("Classic", Skin.SkinRarity.Uncommon), ("Start", Skin.SkinRarity.Uncommon), ("Select", Skin.SkinRarity.Uncommon),
        ("U1", Skin.SkinRarity.Uncommon), ("U2", Skin.SkinRarity.Uncommon), ("U3", Skin.SkinRarity.Uncommon), ("R1", Skin.SkinRarity.Rare), ("R2", Skin.SkinRarity.Rare),
        ("E1", Skin.SkinRarity.Epic), ("E2", Skin.SkinRarity.Epic), ("L1", Skin.SkinRarity.Legendary));

    [Fact]
    public void PacksHoldFourDifferentSkinsNeverTheBoardOnesAndAtLeastARare()
    {
        // No file path is given, so every pack outcome is read from this state alone.
        var state = new PlayerState(null);
        for (int i = 0; i < 200; i++)
        {
            var pack = PackHelper.OpenPack(PackSkins, state);
            Assert.Equal(4, pack.Distinct().Count());
            Assert.DoesNotContain(pack, s => "Classic|Start|Select".Contains(s.Name));
            Assert.Contains(pack, s => s.Rarity > Skin.SkinRarity.Uncommon);
        }
        Assert.Equal(1, state.Collection["L1"].CollectedCount);
    }

    [Fact]
    public void PityCountersForceEpicAndLegendaryAndReset()
    {
        var state = new PlayerState(null);
        // Each counter sits one draw below the threshold the asserts imply: 9 for epic and 19 for
        // legendary.
        state.DrawsSinceLastEpic = 9;
        state.DrawsSinceLastLegendary = 19;
        var pack = PackHelper.OpenPack(PackSkins, state);
        Assert.Contains(pack, s => s.Name == "L1");
        // A pack with the legendary resets its counter to zero.
        Assert.Equal(0, state.DrawsSinceLastLegendary);

        state.DrawsSinceLastLegendary = 19;
        for (int i = 0; i < 30; i++)
        {
            int epicDraws = state.DrawsSinceLastEpic;
            pack = PackHelper.OpenPack(PackSkins, state);
            Assert.DoesNotContain(pack, s => s.Rarity == Skin.SkinRarity.Legendary);
            if (epicDraws >= 9) Assert.Contains(pack, s => s.Rarity == Skin.SkinRarity.Epic);
            // The epic counter resets on any pack with an epic and otherwise grows by one; for
            // example, 4 before a pack with no epic gives 5.
            Assert.Equal(pack.Any(s => s.Rarity == Skin.SkinRarity.Epic) ? 0 : epicDraws + 1, state.DrawsSinceLastEpic);
        }
        // 19 plus one for each of the 30 packs without a legendary gives 49.
        Assert.Equal(49, state.DrawsSinceLastLegendary);
    }

    [Fact]
    public void ATileShowsTheLevelItsSkinWasCollectedTo()
    {
        Game.Start();
        var image = new GameObject("image").AddComponent<RawImage>();
        var ocean = SkinResource.Instance.GetSkin("Ocean");
        // Ocean has not been collected, so the placeholder texture is expected unless
        // forceFullSkin is passed.
        ocean.PopulateRawImage(image, 0, Skin.SpriteLevel.Idle, Skin.Player.White, TriangleOrientation.Up);
        Assert.Equal("Tile_Unknown", image.texture.name);
        ocean.PopulateRawImage(image, 0, Skin.SpriteLevel.Idle, Skin.Player.Black, TriangleOrientation.Down, forceFullSkin: true);
        Assert.NotEqual("Tile_Unknown", image.texture.name);
        // Black player and down orientation give an offset of 0.5 in x and 0 in y.
        Assert.Equal(0.5f, image.uvRect.x, 2);
        Assert.Equal(0f, image.uvRect.y, 2);

        // Classic is removed from the collection, yet the test expects it still to draw in full.
        PlayerState.Instance.Collection.Remove("Classic");
        SkinResource.Instance.GetSkin("Classic").PopulateRawImage(image, 0, Skin.SpriteLevel.Win, Skin.Player.White, TriangleOrientation.Up);
        Assert.NotEqual("Tile_Unknown", image.texture.name);
        // The Win level moves the offset to 0.5 in y.
        Assert.Equal(0.5f, image.uvRect.y, 2);
    }

    [Fact]
    public void TheFavouriteToggleRefusesUncollectedSkinsAndMovesFavourites()
    {
        Game.Start();
        PlayerState.Instance.Collect(SkinResource.Instance.GetSkin("Ocean"));
        PlayerState.Instance.Collect(SkinResource.Instance.GetSkin("Neon"));
        Game.Run("tap CollectionButton", "wait 1");
        // Aurora is not collected, so the toggle stays off. Each newly favourited skin takes slot
        // 1 and pushes the old slot 1 into slot 2: Classic Classic, then Ocean Classic, then Neon
        // Ocean.
        foreach (var (skin, expected) in new[] { ("Aurora", "Classic Classic"), ("Ocean", "Ocean Classic"), ("Neon", "Neon Ocean") })
        {
            Game.Run("tap " + skin, "wait 0.5", "tap FavoriteToggle");
            Assert.Equal(skin != "Aurora", Game.Get<Toggle>("FavoriteToggle").isOn);
            Assert.Equal(expected, PlayerState.Instance.SkinFavorite1.Name + " " + PlayerState.Instance.SkinFavorite2.Name);
            // Preview returns to the list, except after Neon, which stays open for the final
            // toggle.
            if (skin != "Neon") Game.Run("tap Preview", "wait 0.5");
        }
        // Unfavouriting Neon moves Ocean back to slot 1 and refills slot 2 with Classic.
        Game.Run("tap FavoriteToggle");
        Assert.Equal("Ocean Classic", PlayerState.Instance.SkinFavorite1.Name + " " + PlayerState.Instance.SkinFavorite2.Name);
    }

    [Fact]
    public void EncryptionRoundTripsIsTiedToTheDeviceAndKeepsEmptyInputEmpty()
    {
        var helper = new EncryptionHelper("device-one", "a secret");
        // Non-ASCII characters and 100 padding characters check that the round trip keeps
        // multi-byte text and long input intact.
        string text = "{\"PackCount\":3,\"Name\":\"ÆØÅ ✓\"}" + new string('x', 100);
        string cipher = helper.Encrypt(text);
        Assert.DoesNotContain("PackCount", cipher);
        Assert.Equal(text, helper.Decrypt(cipher));
        // The same secret with a different device id must give different ciphertext.
        Assert.NotEqual(cipher, new EncryptionHelper("device-two", "a secret").Encrypt(text));
        Assert.Equal("", helper.Encrypt(""));
        Assert.Equal("", helper.Decrypt(null));
    }

    [Fact]
    public void PlayerStateStartsNewOnAnUnreadableFileFallsBackToClassicAndCountsCollects()
    {
        Game.Start();
        string file = Path.Combine(Application.persistentDataPath, "broken.t8d");
        // Content that cannot be read as a save must leave a fresh state: no packs, only Classic.
        File.WriteAllText(file, "not a save file");
        var state = new PlayerState(file);
        Assert.Equal(0, state.PackCount);
        Assert.Equal(new[] { "Classic" }, state.Collection.Keys);

        // A favourite naming an unknown skin falls back to Classic when it is read back.
        state.SkinFavorite1 = new Skin { Name = "NoSuchSkin" };
        Assert.Equal("Classic", state.SkinFavorite1.Name);
        var ocean = SkinResource.Instance.GetSkin("Ocean");
        state.Collect(ocean);
        // Collecting the same skin twice counts 2, not 1.
        state.Collect(ocean);
        Assert.Equal(2, state.Collection["Ocean"].CollectedCount);
    }

    static string ProductId(string field)
    {
        // ProductIds is a private nested type, and its fields are static, so GetValue gets null as
        // the target.
        return (string)typeof(Purchasing).GetNestedType("ProductIds", BindingFlags.NonPublic).GetField(field).GetValue(null);
    }

    [Fact]
    public void ApprovedPurchasesAddPacksAndPremiumOnceAndAnUnknownProductThrows()
    {
        Game.Start();
        // Pack counts add up: 2, then +7 = 9, +15 = 24, +40 = 64. Premium adds 5 to reach 69, and
        // the second Premium purchase adds nothing.
        foreach (var (product, packs) in new[] { ("Packs_2", 2), ("Packs_7", 9), ("Packs_15", 24), ("Packs_40", 64), ("Premium", 69), ("Premium", 69) })
        {
            Assert.Equal(PurchaseProcessingResult.Complete, UnityPurchasing.ApprovePurchase(ProductId(product)));
            Assert.Equal(packs, PlayerState.Instance.PackCount);
        }
        Assert.True(PlayerState.Instance.Premium);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "ptrend2.t8d")));
        Assert.Throws<ApplicationException>(() => UnityPurchasing.ApprovePurchase("unknown"));

        // After the delay, the thanks shelf is shown and the premium button is disabled and fully
        // transparent.
        Simulator.Wait(3.1);
        Assert.NotNull(GameObject.Find("ThanksShelf"));
        Assert.False(Game.Get<Button>("PremiumButton").enabled);
        Assert.Equal(0, Game.Get<Image>("PremiumButton").color.a);
    }

    [Fact]
    public void VolumeIsCappedAtOneAndSquaredOnEverySource()
    {
        Game.Start();
        var common = CommonGameState.Instance;
        // A volume of 2 is stored as 1, and each source plays at 1.
        common.SetVolume(2);
        Assert.Equal(1, PlayerState.Instance.Volume);
        Assert.All(common.AudioSources, a => Assert.Equal(1, a.volume));
        // Sources get the square of the setting: 0.5 gives 0.25.
        common.SetVolume(0.5f);
        Assert.All(common.AudioSources, a => Assert.Equal(0.25f, a.volume));
    }
}
