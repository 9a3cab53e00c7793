/*
 * Hosts local games. Reset discards the previous GameController and picks a random robot skin.
 * ApplyTileSkins loads both players' skins into the border widgets. A start method creates a new
 * controller, wires board clicks to moves and starts play with two players. Update lights the glow
 * of the player whose turn it is, while GameOver and HandleWin pass results to analytics and the
 * border animations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;

class TriangleSize
{
    public const float HalfWidth = 1f;
    public const float Height = 1.73f;

    public const float StartingScale = 1;
}

public class GameContainer : MonoBehaviour
{
    public PopupButton StartGameTutorialButton;
    public GameObject GameOverScreen;

    public GameController GameControllerPrefab;

    private System.Random _rand = new System.Random();
    public bool Player2IsRobot;
    private Skin _randomSkin;

    public TriangleWidget Player1BorderWidget;
    public TriangleWidget Player2BorderWidget;

    public GlowManager Player1Glow;
    public GlowManager Player2Glow;

    private GameController _activeGameController;

    /// <summary>
    /// Decides which analytics event GameOver sends; it stays Duel until a robot game is started.
    /// </summary>
    enum GameType
    {
        Duel = 0,
        Robot = 1
    }

    private GameType gameType;

    // Use this for initialization
    void Start()
    {
        GameOverScreen.SetActive(false);
    }

    // Update is called once per frame
    void Update ()
    {
        if (_activeGameController == null)
            return;

        if (_activeGameController.GetGameState() == GameState.PreGame
            || _activeGameController.GetGameState() == GameState.PostGame)
        {
            Player1Glow.IsGlowing = false;
            Player2Glow.IsGlowing = false;
        }
        else if(_activeGameController.GetGameState() == GameState.DuringGame)
        {
            // During play, each glow is on only while GetPlayerTurn names its player; before and
            // after a game, both glows are off.
            Player1Glow.IsGlowing = (_activeGameController.GetPlayerTurn() == TriangleState.Player1);
            Player2Glow.IsGlowing = (_activeGameController.GetPlayerTurn() == TriangleState.Player2);
        }

    }

    public Skin GetPlayer1Skin()
    {
        return PlayerState.Instance.SkinFavorite1;
    }

    public Skin GetPlayer2Skin()
    { 
        // A robot opponent uses the skin picked by Reset, while a human opponent uses the second
        // favourite.
        return Player2IsRobot ? _randomSkin : PlayerState.Instance.SkinFavorite2;
    }

    public void Reset()
    {
        // Reset is the only place the previous controller is destroyed, so it belongs before each
        // new start method call.
        if (_activeGameController != null)
        {
            UnityEngine.Object.Destroy(_activeGameController.gameObject);
        }

        // String Contains is a substring test, so a skin is excluded whenever its whole name
        // appears anywhere in "Classic|Start|Select", including short names such as "Class". If
        // nothing remains, indexing the empty array throws.
        var excluded = SkinResource.Instance.AllSkins.Where(s => !"Classic|Start|Select".Contains(s.Name));
        Skin[] skins = excluded.ToArray();
        Skin rand = skins[_rand.Next(skins.Length)];

        // The old random skin's animation resources are released only if neither favourite uses it
        // and it was not picked again.
        if (_randomSkin != null
            && _randomSkin.Name != PlayerState.Instance.SkinFavorite1.Name
            && _randomSkin.Name != PlayerState.Instance.SkinFavorite2.Name
            && _randomSkin.Name != rand.Name)
        {
            _randomSkin.ClearAnimationResources();
        }

        _randomSkin = rand;

        StartGameTutorialButton.Reset();
        GameOverScreen.SetActive(false);
    }

    public void ApplyTileSkins()
    {
        Skin player1Skin = GetPlayer1Skin();
        // Each skin's animations are loaded before its widget is initialised. Player 2 is drawn as
        // Black facing down, and is forced to a full tile only when it is a robot.
        player1Skin.LoadAnimations();

        Skin player2Skin = GetPlayer2Skin();
        player2Skin.LoadAnimations();

        Player1BorderWidget.Init(player1Skin, Skin.Player.White, false, TriangleOrientation.Up);
        Player2BorderWidget.Init(player2Skin, Skin.Player.Black, Player2IsRobot, TriangleOrientation.Down);
    }

    internal void GameOver()
    {
        // A Robot game also records the robot's skin name.
        switch (gameType)
        {
            case GameType.Duel:
                AnalyticsEvent.Custom("duel_game_over", new Dictionary<string, object>
                {
                    { "turns", _activeGameController.TurnCount },
                    { "winner", _activeGameController.Winner }
                });
                break;
            case GameType.Robot:
                AnalyticsEvent.Custom("robot_game_over", new Dictionary<string, object>
                {
                    { "turns", _activeGameController.TurnCount },
                    { "winner", _activeGameController.Winner },
                    { "robot_tile", GetPlayer2Skin().Name }
                });
                break;
        }
        GameOverScreen.SetActive(true);
    }

    public void StartDuelGame()
    {
        _activeGameController = UnityEngine.Object.Instantiate(GameControllerPrefab, transform);
        _activeGameController.Init(this);
        Player1BorderWidget.SetAnimationLevel(Skin.SpriteLevel.Idle);
        Player2BorderWidget.SetAnimationLevel(Skin.SpriteLevel.Idle);
        this.gameType = GameType.Duel;

        AnalyticsEvent.Custom("duel_game_start");

        _activeGameController.OnBlockClick += (sender) =>
        {
            // Each click tries the move for Player1 and then for Player2; TryPlayerMove decides
            // which attempt takes effect.
            _activeGameController.TryPlayerMove(sender.BoardTriangle.BoardLocation.X, sender.BoardTriangle.BoardLocation.Y, TriangleState.Player1);
            _activeGameController.TryPlayerMove(sender.BoardTriangle.BoardLocation.X, sender.BoardTriangle.BoardLocation.Y, TriangleState.Player2);
        };

        _activeGameController.StartGame(
            new LocalPlayer("Player 1", _activeGameController.GameBoard, TriangleState.Player1),
            new LocalPlayer("Player 2", _activeGameController.GameBoard, TriangleState.Player2)
        );
    }

    public void StartRobotGame()
    {
        _activeGameController = UnityEngine.Object.Instantiate(GameControllerPrefab, transform);
        _activeGameController.Init(this);
        Player1BorderWidget.SetAnimationLevel(Skin.SpriteLevel.Idle);
        Player2BorderWidget.SetAnimationLevel(Skin.SpriteLevel.Idle);
        this.gameType = GameType.Robot;

        AnalyticsEvent.Custom("robot_game_start");

        _activeGameController.OnBlockClick += (sender) =>
        {
            // Clicks only ever move for Player1, because Player2 is the RobotPlayer.
            _activeGameController.TryPlayerMove(sender.BoardTriangle.BoardLocation.X, sender.BoardTriangle.BoardLocation.Y, TriangleState.Player1);
        };

        _activeGameController.StartGame(
            new LocalPlayer("Player 1", _activeGameController.GameBoard, TriangleState.Player1),
            new RobotPlayer("Player 2", _activeGameController.GameBoard, TriangleState.Player2)
        );

        // Picks the opening player at random once the game has started.
        _activeGameController.SetTurnToRandomPlayer();
    }

    internal void HandleWin(TriangleState winningPlayer)
    {
        // A state that is neither player makes both widgets show the Lose animation.
        Player1BorderWidget.SetAnimationLevel(winningPlayer == TriangleState.Player1 ? Skin.SpriteLevel.Win : Skin.SpriteLevel.Lose);
        Player2BorderWidget.SetAnimationLevel(winningPlayer == TriangleState.Player2 ? Skin.SpriteLevel.Win : Skin.SpriteLevel.Lose);
    }
}
