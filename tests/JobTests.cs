/*
 * Drives the whole game through the Simulator, one scenario per test. Each test calls Game.Start,
 * which resets the simulator, points XDG_CONFIG_HOME at a new temporary folder, loads the scene
 * and runs a frame. The test then taps named objects, runs text commands or advances time with
 * Simulator.Wait before checking component state. Game.Restart quits and starts again without a
 * new folder, so the next start reads the files written on quit. Many asserts read state after a
 * fixed wait, so each wait must outlast the timer or fade it covers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, through the scene as the example builds it and with the example's input.</summary>
public class JobTests
{
    /// <summary>
    /// Recomputed on each use, so it follows whatever Application.persistentDataPath returns after
    /// the latest Game.Start.
    /// </summary>
    static string SaveFile { get { return Path.Combine(Application.persistentDataPath, "ptrend2.t8d"); } }

    [Fact]
    public void SkinsLoadWithRarityFamilyAndBasicTexture()
    {
        Game.Start();
        var skins = SkinResource.Instance.AllSkins.ToList();
        Assert.Equal(9, skins.Count);
        foreach (Skin.SkinRarity rarity in Enum.GetValues(typeof(Skin.SkinRarity)))
            Assert.Contains(skins, s => s.Rarity == rarity && !"Classic|Start|Select".Contains(s.Name));
        var image = new GameObject("image").AddComponent<RawImage>();
        foreach (var skin in skins)
        {
            Assert.False(string.IsNullOrEmpty(skin.Family));
            skin.PopulateRawImage(image, 0, Skin.SpriteLevel.Basic, Skin.Player.White, TriangleOrientation.Up, true);
            Assert.Equal(2, image.texture.width);
        }
    }

    [Fact]
    public void ADuelIsPlayedToAWinAndPlayedAgain()
    {
        Game.Start();
        Game.Run("swipe down", "wait 1");
        Assert.Equal("Duel", Game.Screen());
        Game.Tap("DuelStartButton");
        Simulator.Wait(1);
        Assert.True(Game.Get<GlowManager>("DuelPlayer1Glow").IsGlowing);
        Game.Place(1, 0);
        Assert.True(Game.Get<GlowManager>("DuelPlayer2Glow").IsGlowing);
        // Player2 taps the spot Player1 just took; the move is refused and the turn stays with
        // Player2. The moves then follow the turn test in GameBoardTests, where (1,1) wins for
        // Player1.
        Game.Place(1, 0);
        Assert.Equal(TriangleState.Player2, UnityEngine.Object.FindObjectOfType<GameController>().GetPlayerTurn());
        Game.Place(-1, 0);
        Game.Place(2, 0);
        Game.Place(0, -1);
        Assert.Null(GameObject.Find("DuelGameOver"));
        Game.Place(1, 1);

        Assert.Equal(6, Game.Get<AudioSource>("SoundPlayer").Played.Count(s => s == "SFX_Tile_Place"));
        Assert.Equal(TriangleState.Player1, Game.Tile(1, 0).BoardTriangle.State);
        Assert.Equal(TriangleState.Player2, Game.Tile(-1, 0).BoardTriangle.State);
        Assert.Equal("Player1", UnityEngine.Object.FindObjectOfType<GameController>().Winner);
        Assert.False(Game.Get<GlowManager>("DuelPlayer1Glow").IsGlowing);
        Assert.Equal("Glow", Game.Find("Highlight").GetComponent<SpriteRenderer>().sortingLayerName);
        Game.Tap("DuelPlayAgainButton");
        // One frame lets play-again take down the finished game: no GameController is left and the
        // start button is back.
        Simulator.Frame();
        Assert.Null(GameObject.Find("DuelGameOver"));
        Assert.Null(UnityEngine.Object.FindObjectOfType<GameController>());
        Assert.NotNull(GameObject.Find("DuelStartButton"));
        Assert.Empty(Simulator.Exceptions);
    }

    [Fact]
    public void TheRobotAnswersEveryMoveUntilTheGameEnds()
    {
        Game.Start();
        Game.Run("swipe up", "wait 1", "tap RobotStartButton", "wait 2");
        var level = typeof(TriangleWidget).GetField("_animationLevel", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.All(new[] { "RobotPlayer1Widget", "RobotPlayer2Widget" }, w => Assert.Equal(Skin.SpriteLevel.Idle, level.GetValue(Game.Get<TriangleWidget>(w))));
        var controller = UnityEngine.Object.FindObjectOfType<GameController>();
        var board = controller.GameBoard;
        // Each round Player1 takes the first empty tile and then waits for the robot. The cap of
        // 40 moves ends the loop if the game never finishes.
        for (int moves = 0; !board.IsGameOver && moves < 40; moves++)
        {
            // If the robot still has the turn, waiting lets it move first so that Player1 can
            // play.
            if (board.CurrentPlayer == TriangleState.Player2)
                Simulator.Wait(1.5);
            Assert.Equal(TriangleState.Player1, board.CurrentPlayer);
            int placed = board.Tiles.Count(t => t.State == TriangleState.Player2);
            var open = board.Tiles.First(t => t.State == TriangleState.Empty);
            Game.Place(open.BoardLocation.X, open.BoardLocation.Y);
            if (!board.IsGameOver) Simulator.Wait(1.5);
            // Unless the game ended, the robot must have placed exactly one tile in reply.
            Assert.True(board.IsGameOver || board.Tiles.Count(t => t.State == TriangleState.Player2) == placed + 1);
        }
        Simulator.Wait(0.5);
        Assert.NotNull(GameObject.Find("RobotGameOver"));
        Assert.Empty(Simulator.Exceptions);
    }

    [Fact]
    public void TheDailyPackComesOnceADay()
    {
        Game.Start();
        // At 1.5 s the daily pack has not come yet; by 2.3 s it has, and the reward panel shows.
        Simulator.Wait(1.5);
        Assert.Equal(0, PlayerState.Instance.PackCount);
        Simulator.Wait(0.8);
        Assert.Equal(1, PlayerState.Instance.PackCount);
        Assert.Equal(1, Game.Get<CanvasGroup>("RewardPanel").alpha);
        Assert.Equal("fade in", Game.Get<Animator>("SettingsBackground").LastTrigger);
        Game.Tap("RewardCloseButton");
        Assert.Equal(0, Game.Get<CanvasGroup>("RewardPanel").alpha);
        Assert.Equal("fade out", Game.Get<Animator>("SettingsBackground").LastTrigger);

        // After restarting with the same files, the same wait brings no second pack and the panel
        // stays hidden, so the earlier grant was kept across the quit.
        Game.Restart();
        Simulator.Wait(2.3);
        Assert.Equal(1, PlayerState.Instance.PackCount);
        Assert.Equal(0, Game.Get<CanvasGroup>("RewardPanel").alpha);
    }

    [Fact]
    public void APackOpensIntoFourSkinsAndNoneWithoutPacks()
    {
        Game.Start();
        var sounds = Game.Get<AudioSource>("SoundPlayer").Played;
        Game.Tap("OpenPackButton");
        // With no packs, the open button only plays the disarmed sound and the opened pack stays
        // hidden.
        Assert.Equal("SFX_UI_Packopened_Disarmed", sounds.Last());
        Assert.Equal(0, Game.Get<CanvasGroup>("OpenedPack").alpha);

        PlayerState.Instance.PackCount = 2;
        Game.Tap("PackIcon");
        Assert.Equal(1, PlayerState.Instance.PackCount);
        Assert.Equal("SFX_PACKOPEN_FINAL_2", sounds.Last());
        Assert.Equal("playAnimation", Game.Get<Animator>("PackAnimator").LastTrigger);
        var shown = Enumerable.Range(1, 4).Select(i => Game.Get<PackTile>("PackTile" + i).TriangleWidget.MySkin).ToList();
        Assert.Equal(4, shown.Distinct().Count());
        // Four distinct skins and a collection of five: the fresh player held one skin before the
        // pack.
        Assert.Equal(5, PlayerState.Instance.Collection.Count);
        Assert.All(Enumerable.Range(1, 4), i => Assert.Contains(Game.Get<Text>("PackTile" + i + "Text").text, new[] { "NEW", "LEGENDARY!" }));
        Assert.Equal(1, Game.Get<CanvasGroup>("OpenedPack").alpha);

        // While the opened pack is showing, the open button does not spend the remaining pack.
        Game.Tap("OpenPackButton");
        Assert.Equal(1, PlayerState.Instance.PackCount);
        PlayerState.Instance.PackCount = 120;
        // One frame refreshes the label; counts above 99, here 120, show as 99+.
        Simulator.Frame();
        Assert.Equal("99+", Game.Get<Text>("PackCountText").text);
    }

    [Fact]
    public void TheCollectionShowsTilesAndTheirPreview()
    {
        Game.Start();
        // Ocean is collected first so its tile can be previewed; Marble, not collected, shows the
        // unknown-tile texture.
        PlayerState.Instance.Collect(SkinResource.Instance.GetSkin("Ocean"));
        Game.Tap("CollectionButton");
        Simulator.Wait(1);
        Assert.Equal("Collection", Game.Screen());
        var tiles = Game.Find("CollectionContent").GetComponentsInChildren<CollectionTile>();
        Assert.Equal(new[] { "Classic", "Marble", "Neon", "Crystal", "Forest", "Ocean", "Aurora" }, tiles.Select(t => t.name));
        // The first two tiles share a row and the third starts a lower one.
        Assert.Equal(tiles[0].transform.localPosition.y, tiles[1].transform.localPosition.y);
        Assert.True(tiles[2].transform.localPosition.y < tiles[1].transform.localPosition.y);
        Assert.Equal("Tile_Unknown", tiles[1].TriangleWidget.TheImage.texture.name);

        Game.Tap("Ocean");
        Simulator.Wait(0.5);
        Assert.Equal(1, Game.Get<CanvasGroup>("Preview").alpha);
        Assert.Equal("OCEAN", Game.Get<Text>("PreviewName").text);
        Assert.Equal("NATURE", Game.Get<Text>("PreviewFamily").text);
        Assert.Equal(1, Game.Get<Slider>("PreviewLevel").value);
        Game.Tap("FavoriteToggle");
        Assert.Equal("Ocean", PlayerState.Instance.SkinFavorite1.Name);
        Game.Tap("Preview");
        Simulator.Wait(0.5);
        Assert.Equal(0, Game.Get<CanvasGroup>("Preview").alpha);

        // Leaving for the shop and coming back within 0.2 s keeps the collection content, but 0.7
        // s in the shop removes it.
        Game.Tap("ShopButton");
        Simulator.Wait(0.2);
        Game.Tap("CollectionButton");
        Simulator.Wait(0.5);
        Assert.NotNull(GameObject.Find("CollectionContent"));
        Game.Tap("ShopButton");
        Simulator.Wait(0.7);
        Assert.Null(GameObject.Find("CollectionContent"));
    }

    [Fact]
    public void QuittingSavesEncryptedDataThatTheNextStartReads()
    {
        Game.Start();
        // Waiting 2.2 s brings the daily pack and the open button spends it, so PackCount is 0
        // before saving.
        Simulator.Wait(2.2);
        Game.Tap("OpenPackButton");
        var collection = PlayerState.Instance.Collection.Keys.OrderBy(k => k).ToList();
        PlayerState.Instance.SkinFavorite1 = SkinResource.Instance.GetSkin(collection.First(k => k != "Classic"));
        Game.Run("slide VolumeSlider 0.5");
        Game.Restart();

        string saved = File.ReadAllText(SaveFile);
        // Encryption is checked only by the key name Collection not appearing in the file text.
        Assert.DoesNotContain("Collection", saved);
        Assert.Equal(0, PlayerState.Instance.PackCount);
        Assert.Equal(collection, PlayerState.Instance.Collection.Keys.OrderBy(k => k));
        Assert.Equal(collection.First(k => k != "Classic"), PlayerState.Instance.SkinFavorite1.Name);
        Assert.Equal(0.5f, Game.Get<Slider>("VolumeSlider").value);
        // A slider at 0.5 gives a sound volume of 0.25, and the settings test gets 0.36 from 0.6
        // for the music; both equal the slider value squared.
        Assert.Equal(0.25f, Game.Get<AudioSource>("SoundPlayer").volume);
    }

    [Fact]
    public void DataGoesToTheStorageServerAndComesBackWithoutASaveFile()
    {
        Game.Start();
        PlayerState.Instance.PackCount = 7;
        Simulator.Quit();
        // With the save file deleted after quitting, the pack count of 7 must come back from the
        // storage server.
        File.Delete(SaveFile);
        Game.Start(false);
        Simulator.Frame();
        Assert.Equal(7, PlayerState.Instance.PackCount);

        // a partly written save file: the data comes back from the server too
        Simulator.Quit();
        // The second quit wrote the file again. Keeping its first 40 characters leaves a cut-off
        // save, and Substring throws if the file is shorter than that.
        File.WriteAllText(SaveFile, File.ReadAllText(SaveFile).Substring(0, 40));
        Game.Start(false);
        Simulator.Frame();
        Assert.Equal(7, PlayerState.Instance.PackCount);
    }

    [Fact]
    public void TheShopCarouselPurchasesAndSubMenu()
    {
        Game.Start();
        Game.Tap("ShopButton");
        Simulator.Wait(1);
        Game.Get<Animator>("LeftArrow").SetTrigger("none");
        // Reset to none, the left arrow's trigger turns back to left within 3.1 s on the first
        // shop page; after BoardGameButton it stays none.
        Simulator.Wait(3.1);
        Assert.Equal("left", Game.Get<Animator>("LeftArrow").LastTrigger);
        Game.Tap("BoardGameButton");
        Game.Get<Animator>("LeftArrow").SetTrigger("none");
        Simulator.Wait(3.1);
        Assert.Equal("none", Game.Get<Animator>("LeftArrow").LastTrigger);

        var dots = Game.Find("Marquee").GetComponentsInChildren<Animator>();
        Assert.True(dots[1].GetBool("active"));
        Game.Tap("LeftButton");
        // Two left taps move the active dot from the second to the third, and the panels end at
        // positions -3, -2 and -1.
        Game.Tap("LeftButton");
        Assert.True(dots[2].GetBool("active"));
        Assert.False(dots[1].GetBool("active"));
        var positions = Game.Find("Carousel").GetComponentsInChildren<CarouselPanel>().Select(p => p.Position).OrderBy(p => p);
        Assert.Equal(new[] { -3, -2, -1 }, positions);

        int packs = PlayerState.Instance.PackCount;
        Game.Tap("Buy7PacksButton");
        Game.Tap("PremiumButton");
        Game.Tap("RestoreButton");
        // None of the three purchase buttons changes the pack count or premium here.
        Assert.Equal(packs, PlayerState.Instance.PackCount);
        Assert.False(PlayerState.Instance.Premium);

        var first = Game.Find("ShopSubMenuItems").transform.GetChild(0).name;
        Game.Run("swipe left ShopSubMenuSurface");
        Assert.Equal("triggerRight", Game.Get<Animator>("ShopSubMenu").LastTrigger);
        // A left swipe on the submenu fires triggerRight and moves the first item to index 2.
        Assert.Equal(first, Game.Find("ShopSubMenuItems").transform.GetChild(2).name);
    }

    [Fact]
    public void SwipesAndButtonsMoveBetweenScreens()
    {
        Game.Start();
        Simulator.Wait(0.5);
        int duelShown = 0;
        // The listener counts arrivals on Duel; one swipe down must give exactly one, and a second
        // swipe down stays there.
        Game.Find("Duel").GetComponent<GenericScreen>().OnNavigatedTo.AddListener(() => duelShown++);
        Game.Run("swipe down", "wait 1");
        Assert.Equal("Duel", Game.Screen());
        Assert.Equal(1, duelShown);
        Game.Run("swipe down", "wait 1");
        Assert.Equal("Duel", Game.Screen());
        Game.Run("swipe up", "wait 1", "swipe left", "wait 1");
        Assert.Equal("Shop", Game.Screen());
        Game.Run("swipe right", "wait 1", "tap CollectionButton", "wait 1");
        Assert.Equal("Collection", Game.Screen());
        var layer = Game.Find("BackgroundLayer").transform.localPosition;
        Assert.True(layer.x > 0);

        var space = Game.Find("ScreenVirtualSpace").transform;
        var list = Game.Find("CollectionContent").transform;
        var before = (space.localPosition, list.localPosition);
        // A vertical drag of 200 moves the list by 200, to one decimal place, since the stub
        // ScrollRect adds the delta directly, and the screen space stays put. A mostly sideways
        // drag of -300 moves the screen space instead.
        Simulator.Drag(Game.Find("SkinScrollView"), 0, 200);
        Assert.Equal(before.Item1, space.localPosition);
        Assert.Equal(200, list.localPosition.y - before.Item2.y, 1);
        Simulator.Drag(Game.Find("SkinScrollView"), -300, 10);
        Assert.NotEqual(before.Item1.x, space.localPosition.x);
    }

    [Fact]
    public void SettingsShowVersionRestoreStateVolumeAndCopyTheName()
    {
        Game.Start();
        Assert.StartsWith("Version ", Game.Get<Text>("VersionText").text);
        Game.Tap("SettingsButton");
        Assert.Equal("toggle", Game.Get<Animator>("SettingsBackground").LastTrigger);
        var restore = Game.Get<Button>("SettingsRestoreButton");
        Assert.False(restore.interactable);
        // The restore button starts disabled, with its image at half alpha.
        Assert.Equal(0.5f, restore.image.color.a);
        Assert.Equal(0, Game.Get<CanvasGroup>("SettingsPanel").alpha);
        Simulator.Wait(0.4);
        // The settings panel fades from 0 to 1 within 0.4 s of the tap.
        Assert.Equal(1, Game.Get<CanvasGroup>("SettingsPanel").alpha);
        Game.Run("slide VolumeSlider 0.6");
        // A slider at 0.6 sets the music volume to 0.36, checked to three decimal places, and
        // stores 0.6 as the player's volume.
        Assert.Equal(0.36f, Game.Get<AudioSource>("BackgroundMusicLooper").volume, 3);
        Assert.Equal(0.6f, PlayerState.Instance.Volume);
        Game.Tap("CopyNameButton");
        // The copied text ends with a dot followed by the player's name.
        Assert.EndsWith("." + PlayerState.Instance.Name, GUIUtility.systemCopyBuffer);
        Game.Tap("SettingsCloseButton");
        Simulator.Wait(0.4);
        Assert.Equal(0, Game.Get<CanvasGroup>("SettingsPanel").alpha);
    }

    [Fact]
    public void SoundsMusicAndDecorPlayAndMove()
    {
        Game.Start();
        var music = Game.Get<AudioSource>("BackgroundMusicLooper");
        Assert.Equal("Triangulate", music.clip.name);
        Func<List<(Vector3, Vector3)>> poses = () => new[] { "Bouncer", "Floater", "Spinner", "BitRunner" }.Select(n => (Game.Find(n).transform.localPosition, Game.Find(n).transform.localEulerAngles)).ToList();
        var start = poses();
        Simulator.Wait(2.3);
        // By 2.3 s the looper has played a second clip that is not Triangulate, and each of the
        // four decor objects has moved or turned.
        Assert.Equal(2, music.Played.Count);
        Assert.NotEqual("Triangulate", music.Played[1]);
        var now = poses();
        Assert.All(Enumerable.Range(0, 4), i => Assert.NotEqual(start[i], now[i]));

        var glow = Game.Get<Image>("PreviewGlow");
        float a = glow.color.a;
        Simulator.Wait(0.3);
        // The preview glow's alpha changes within 0.3 s.
        Assert.NotEqual(a, glow.color.a);
    }

    [Fact]
    public void AnAdShowsOnRobotPlayAgainUnlessPremium()
    {
        Game.Start();
        int shown = Advertisement.ShownCount;
        Game.Run("swipe up", "wait 1");
        var gameOver = Game.Get<GameContainer>("RobotContainer").GameOverScreen;
        // Showing the game-over screen directly makes its play-again button reachable without
        // playing a game.
        gameOver.SetActive(true);
        Game.Tap("RobotPlayAgainButton");
        Simulator.Frame();
        Assert.Equal(shown + 1, Advertisement.ShownCount);
        PlayerState.Instance.Premium = true;
        gameOver.SetActive(true);
        Game.Tap("RobotPlayAgainButton");
        Simulator.Frame();
        // With Premium set, the second tap shows no ad.
        Assert.Equal(shown + 1, Advertisement.ShownCount);
    }
}
