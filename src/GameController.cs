using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using AssemblyCSharp;

/// <summary>
/// Scene-side view of a GameBoard: owns one InGameTriangleTile per board spot, keyed by coordinate,
/// and animates zoom and pan so every tile stays on screen.
/// </summary>
public class GameController : MonoBehaviour
{
    //The triangle tile to instantiate and put on the board
    public InGameTriangleTile TilePrefab;
    public GameContainer Container;

    [HideInInspector]
    public GameBoard GameBoard;

    [HideInInspector]
    public int TurnCount;

    /// <summary>
    /// Length of each zoom or pan animation started by ScaleViewPort.
    /// </summary>
    private float _changeDurationSeconds = 0.3f;

    //100px per scale, at scale 1 the map is 8 squares high and wide
    private float _scaleFactor = 100;

    //This is our current scale factor
    private float _currentScale = TriangleSize.StartingScale;

    //The current displacement of our viewport in XY space
    private Vector3 _currentDisplacement = new Vector3(0, 0, 0);

    //The sprite we will use as a highlight for win states
    public Sprite Player1WinHighlight;
    public Sprite Player2WinHighlight;

    private SpriteRenderer _winHighlight;

    /// <summary>
    /// The current winner of the game (only used during development/testing)
    /// </summary>
    [HideInInspector]
    public string Winner = "None";

    /// <summary>
    /// Mirrors the model's tile dictionary; CreateTile skips any coordinate already present, so
    /// each spot gets exactly one scene tile.
    /// </summary>
    private Dictionary<TriangleCoordinate, InGameTriangleTile> _tiles = new Dictionary<TriangleCoordinate, InGameTriangleTile>();

    //Define our delegate
    public delegate void BlockClickHandler(InGameTriangleTile sender);

    //Define our event, user currently is the only listener
    public event BlockClickHandler OnBlockClick;

    /// <summary>
    /// Only ever read here; nothing in this class sets it.
    /// </summary>
    public bool NeedsDisplacement { get; private set; }

    private System.Random _rand = new System.Random();

    /// <summary>
    /// Only used to give each tile a unique GameObject name; it is never decremented, so names stay
    /// unique after Cleanup.
    /// </summary>
    private int _tilesCreated = 0;

    /// <summary>
    /// While this list is non-empty, tile clicks are ignored so a move cannot land mid zoom or pan.
    /// </summary>
    private List<LinearAnimation> _activeAnimations = new List<LinearAnimation>();

    private InGameTriangleTile _centerTriangle;

    private GameState currentGameState;
    // Use this for initialization
    void Start()
    {
        //Create a new sprite renderer to high light win conditions in the scene
        _winHighlight = new GameObject("Highlight").AddComponent<SpriteRenderer>();

        //Make it a child of our scene
        _winHighlight.transform.SetParent(transform);
    }

    /// <summary>
    /// Tear down all of our game pieces
    /// </summary>
    public void Cleanup()
    {
        //Release model
        GameBoard = null;

        //Destroy all of the tiles on the game board
        foreach (InGameTriangleTile tile in _tiles.Values)
        {
            // Tiles are destroyed before the dictionary is cleared; clearing first would leave
            // their GameObjects in the scene.
            Destroy(tile.gameObject);
        }
        _tiles.Clear();

        // Start runs only once, so a new highlight is made here for the next game's HandleWin.
        Destroy(_winHighlight.gameObject);
        Start();
        _activeAnimations.Clear();

        Container.Reset();

        _currentScale = TriangleSize.StartingScale;
        _currentDisplacement = new Vector3(0, 0, 0);
        // With no tiles left the bounds are only the fixed margins, and the scale is already 1, so
        // no zoom-out animation is queued.
        ScaleViewPort();
    }

    internal void TryPlayerMove(int x, int y, TriangleState player)
    {
        GameBoard.TryMove(x, y, player);
    }

    internal void Init(GameContainer container)
    {
        Container = container;

        // Spots further than 6 from the origin in X or 5 in Y are never opened, which bounds the
        // board's growth.
        GameBoard = new GameBoard(6, 5);
        // Must be hooked up before the first OpenTileSpot so the centre spot gets a scene tile
        // through CreateTile.
        GameBoard.OnNewTileSpot = CreateTile;

        _tiles.Clear();

        _currentScale = TriangleSize.StartingScale;
        transform.localScale = new Vector3(_currentScale, _currentScale, 0);

        TriangleCoordinate centerCoord = new TriangleCoordinate(0, 0);
        BoardTriangle openSpot =  GameBoard.OpenTileSpot(centerCoord);
        // Only valid because CreateTile ran synchronously inside OpenTileSpot and added the tile
        // for (0,0).
        _centerTriangle = _tiles[centerCoord];
        // Setting the state fires HandleUpdate, which starts the placement animation with the
        // "Start" skin; that tile's OnPlace then spawns the first open spots.
        openSpot.State = TriangleState.Start;
    }
    
    /// <summary>
    /// Players are keyed by PlayerNumber in the board, so two players with the same number would
    /// leave only the second one registered.
    /// </summary>
    public void StartGame(IGamePlayer player1, IGamePlayer player2)
    {
        GameBoard.AddPlayer(player1);
        GameBoard.AddPlayer(player2);

        currentGameState = GameState.DuringGame;
    }

    /// <summary>
    /// Instantiate a new tile on the game's surface
    /// </summary>
    /// <param name="tileSpot"></param>
    public void CreateTile( BoardTriangle tileSpot)
    {
        if (_tiles.ContainsKey(tileSpot.BoardLocation))
        {
            return;
        }

        // Counted before Instantiate so the first tile is named "Tile_1".
        _tilesCreated++;

        InGameTriangleTile tile = Instantiate(TilePrefab);

        //Init the in scene tile
        tile.Init(tileSpot, this);
        // Sort positions start at 5 and rise with the tile count, so newer tiles draw above older
        // ones.
        tile.SetSortPosition(_tiles.Count + 5);

        // Runs once, when the model sets this spot's state, because BoardTriangle allows a state
        // to be set only once.
        tileSpot.HandleUpdate = () =>
        {
            Skin skin = Container.GetPlayer1Skin();
            if (tileSpot.State == TriangleState.Player2)
            {
                skin = Container.GetPlayer2Skin();
            }
            else if(tileSpot.State == TriangleState.Start)
            {
                skin = SkinResource.Instance.GetSkin("Start");
            }

            // A robot's Player2 tiles are drawn as full tiles.
            tile.MyWidget.ForceFullTile = tileSpot.State == TriangleState.Player2 && Container.Player2IsRobot;

            tile.StartPlace(skin, TilePrefab, _currentScale);
        };

        // Runs when the placement animation ends, so the turn count, rescale and sound follow the
        // visual placement, not the model move.
        tile.OnPlace = () =>
        {
            TurnCount++;

            tile.MyWidget.ForceFullTile = tileSpot.State == TriangleState.Player2 && Container.Player2IsRobot;

            tile.MyWidget.SetAnimationLevel(Skin.SpriteLevel.Idle);

            ScaleViewPort();

            SoundPlayer.Instance.HandleTilePlacement();

            // The start tile opens its neighbours only here, after its animation, rather than in
            // TryMove.
            if (tileSpot.State == TriangleState.Start)
            {
                //Add in the open spots
                GameBoard.SpawnAdjacentTiles(tileSpot);

                //If it's the start spot, tell everyone the opponent went here
                TriangleState lastPlayer = GameBoard.CurrentPlayer == TriangleState.Player1 ?
                    TriangleState.Player2 : TriangleState.Player1;
                // Players are told the start spot was taken by whoever is not to move next, so a
                // robot moving second reacts to it as an opponent's move.
                GameBoard.NotifyPlayersOfMove(tileSpot.BoardLocation.X, tileSpot.BoardLocation.Y, lastPlayer);
            }
            // The model decides the win when TryMove runs; the win display waits until the winning
            // tile's placement animation has finished.
            if (GameBoard.IsGameOver)
            {
                HandleWin();
            }
        };

        //Add a listener for click events this way we don't have to guard against null events
        tile.OnClick = () =>
        {
            // OnBlockClick is raised without a null check, so at least one listener must be
            // attached before tiles are clicked.
            if(_activeAnimations.Count == 0)
            {
                OnBlockClick(tile);
            }
        };


        //Set the position of our tile based on the model
        tile.transform.SetParent(gameObject.transform, false);
        // Each step in X moves half a tile width and each step in Y moves a row of height 1.73
        // (about sqrt 3); at _scaleFactor 100, coordinate (2,1) sits at (200, 173).
        tile.transform.localPosition = tile.transform.localPosition + new Vector3(tileSpot.BoardLocation.X * TriangleSize.HalfWidth, tileSpot.BoardLocation.Y * TriangleSize.Height, 0) * _scaleFactor;

        tile.transform.localScale = new Vector2(_scaleFactor / 2, _scaleFactor / 2);
        tile.name = "Tile_" + _tilesCreated;
        tile.SetSkin(SkinResource.Instance.GetSkin("Select"));

        // The prefab collider fits an upward triangle; a downward tile mirrors its points in Y so
        // clicks hit the drawn shape.
        if(tileSpot.Orientation == TriangleOrientation.Down)
        {
            //Swap the direction of our collider
            PolygonCollider2D collider = tile.GetComponentInChildren<PolygonCollider2D>();
            // Assumes the prefab collider has exactly three points; more would overflow this
            // array.
            Vector2[] newPoints = new Vector2[3];
            for (int i = 0; i < collider.points.Length; i++)
            {
                newPoints[i] = new Vector2(collider.points[i].x, -1 * collider.points[i].y);
            }
            collider.SetPath(0, newPoints);
        }

        //And put it into the index based on grid position
        _tiles.Add(tileSpot.BoardLocation, tile);
    }

    /// <summary>
    /// Overrides the GameBoard default of Player1 as the first mover.
    /// </summary>
    internal void SetTurnToRandomPlayer()
    {
        //only 2 player game, so use 0 or 1 as the start
        int coin = _rand.Next(2);

        if(coin == 0)
        {
            GameBoard.CurrentPlayer = TriangleState.Player1;
        }
        else
        {
            GameBoard.CurrentPlayer = TriangleState.Player2;
        }
    }

    /// <summary>
    /// Return whichever player (1 or 2) is currently taking their turn.
    /// </summary>
    /// <returns></returns>
    public TriangleState GetPlayerTurn()
    {
        // Before Init, or after Cleanup, Player1 is reported.
        if(GameBoard == null)
        {
            return TriangleState.Player1;
        }
        else
        {
            return GameBoard.CurrentPlayer;
        }
    }

    /// <summary>
    /// We found a win condition, highlight the board (testing) 
    /// </summary>
    public void HandleWin()
    {
        // Runs only from a tile's OnPlace once the model has a WinningMove, so WinningMove is
        // non-null below.
        Winner = GameBoard.WinningMove.WinningPlayer.ToString();

        Container.GameOver();

        currentGameState = GameState.PostGame;

        Container.HandleWin(GameBoard.WinningMove.WinningPlayer);

        // Every tile not owned by the winner, including the start tile and empty spots, gets the
        // Lose animation.
        foreach (InGameTriangleTile tile in _tiles.Values)
        {
            if(tile.BoardTriangle.State == GameBoard.WinningMove.WinningPlayer)
            {
                tile.MyWidget.SetAnimationLevel(Skin.SpriteLevel.Win);
            }
            else
            {
                tile.MyWidget.SetAnimationLevel(Skin.SpriteLevel.Lose);
            }
        }

        _winHighlight.sprite = GameBoard.WinningMove.WinningPlayer == TriangleState.Player1 ? Player1WinHighlight : Player2WinHighlight;

        _winHighlight.sortingLayerName = "Glow";
        _winHighlight.transform.SetAsLastSibling();

        // The corners are placed tiles, so each one has a scene tile in _tiles.
        InGameTriangleTile tile1 = _tiles[GameBoard.WinningMove.Corner1];
        InGameTriangleTile tile2 = _tiles[GameBoard.WinningMove.Corner2];
        InGameTriangleTile tile3 = _tiles[GameBoard.WinningMove.Corner3];

        //Find the bounding box of these points
        List<float> xPoints = new List<float> { tile1.transform.localPosition.x, tile2.transform.localPosition.x, tile3.transform.localPosition.x };
        List<float> yPoints = new List<float> { tile1.transform.localPosition.y, tile2.transform.localPosition.y, tile3.transform.localPosition.y };

        //Any 3 triangles will make a triangle with no more than 2 points on any axis!
        xPoints.Sort();
        // After sorting, index 0 and index 2 are the min and max on each axis, whichever corner
        // they came from.
        yPoints.Sort();

        //Find out how many triangles wide this big triangle is
        float scale = tile1.transform.localScale.x;
        // Tiles are _scaleFactor/2 wide, so adjacent tiles sit 2*scale apart in X; a span of 400
        // with scale 50 gives 400/100 + 1 = 5 tiles across the base.
        int triangleCount = (int)(Math.Abs(xPoints[2] - xPoints[0]) / (2 * scale) + 1);
        // For 5 tiles on the base this gives 5 - 2 = 3, the size the highlight is scaled to.
        int trianglesAcross = triangleCount - (triangleCount - 1) / 2;


        //Height will be the scale times the number we are off divided by two!
        int heightOffset = 20;
        // Highlight size is that count times the tile scale plus a fixed margin; 3 * 50 + 20 =
        // 170.
        float highlightHeight = scale * trianglesAcross + heightOffset;

        float midX = (xPoints[2] + xPoints[0]) / 2;
        float midY = (yPoints[2] + yPoints[0]) / 2;

        // The orientation of the first corner (the placed tile) decides whether the highlight is
        // flipped.
        TriangleOrientation itemOrientation = tile1.GetTriangleOrientation();

        _winHighlight.transform.localPosition = new Vector3(midX, midY);

        if (itemOrientation == TriangleOrientation.Down)
        {
            // A 180 degree turn about X mirrors the highlight vertically to match a downward win
            // triangle.
            _winHighlight.transform.Rotate(new Vector3(180, 0, 0));
        }
        _winHighlight.transform.localScale = new Vector2(highlightHeight, highlightHeight);

        // Captured tiles move to the last sorting layer so they draw above the highlight on the
        // "Glow" layer.
        SortingLayer topOrder = SortingLayer.layers[SortingLayer.layers.Length - 1];

        foreach (TriangleCoordinate coord in GameBoard.WinningMove.CapturedTiles)
        {
            _tiles[coord].SetSortingLayerName(topOrder.name);
        }
    }

    /// <summary>
    /// Fits every tile, plus a margin, into this RectTransform: it only ever zooms out, and it
    /// re-centres when the padded bounds would reach the edge.
    /// </summary>
    public void ScaleViewPort()
    {
        //Get the size of our scene
        Rect rect = GetComponent<RectTransform>().rect;
        float displayWidth = rect.width;
        float displayHeight = rect.height;

        //Start out with bad right and bottom
        float minX = 0;
        float maxX = 0;
        float minY = 0;
        float maxY = 0;

        foreach (InGameTriangleTile tile in _tiles.Values)
        {
            Vector3 localPosition = tile.transform.localPosition;

            minX = Mathf.Min(minX, localPosition.x);
            maxX = Mathf.Max(maxX, localPosition.x);

            minY = Mathf.Min(minY, localPosition.y);
            maxY = Mathf.Max(maxY, localPosition.y);
        }

        // The margin is two tile steps in X and one row in Y on each side.
        minX = minX - 2 * _scaleFactor;
        maxX = maxX + 2 * _scaleFactor;

        //In this situation, minX and Y are bad as 0 we will assume we need to be larger
        minY = minY - TriangleSize.Height * _scaleFactor;
        maxY = maxY + TriangleSize.Height * _scaleFactor;


        float displayWidthNeeded = maxX - minX;
        float displayHeightNeeded = maxY - minY;

        // Capped by _currentScale, so the view can shrink but this never zooms back in.
        float resizeFactor = Mathf.Min(_currentScale, Mathf.Min(displayWidth / displayWidthNeeded, displayHeight / displayHeightNeeded));

        float midPointX = minX + displayWidthNeeded / 2;
        float midPointY = minY + displayHeightNeeded / 2;

        //Did we find out we need to scale down?
        if (resizeFactor < _currentScale)
        {
            // Each call can queue another animation while earlier ones run; all of them are
            // stepped in Update.
            LinearAnimation sa = new LinearAnimation(_currentScale, resizeFactor, _changeDurationSeconds);
            sa.OnAnimate += (double value) =>
            {
                _currentScale = (float)value;

                transform.localScale = new Vector3(_currentScale, _currentScale);
            };
            _activeAnimations.Add(sa);
        }

        /*
         * This part is a little funky, we need to account for the current displacement, then calculate if we need to shift again
         */

        //Figure out how much we need to move to center the points
        //Note: We need to offset this by the current displacement as that will change these variable values
        maxX = maxX + _currentDisplacement.x * resizeFactor;
        minX = minX + _currentDisplacement.x * resizeFactor;

        //If we need to move, start adjusting
        //This is all on the y
        maxY = maxY + _currentDisplacement.y * resizeFactor;
        minY = minY + _currentDisplacement.y * resizeFactor;

        //IF we don't fit the width in the display, reset the center
        if (maxX >= rect.xMax || minX <= rect.xMin || maxY >= rect.yMax || minY <= rect.yMin)
        {
            // The new pan puts the bounds' midpoint at the origin, scaled by the zoom the scale
            // animation is heading to.
            Vector3 displacement = new Vector3(-midPointX, -midPointY) * resizeFactor;
            Vector3 displacementDelta = displacement - _currentDisplacement;
            Vector3 startDisplacement = _currentDisplacement;

            // Runs from 0 to 1 and blends from the starting pan to the target, so the pan is eased
            // over the same time as the zoom.
            LinearAnimation la = new LinearAnimation(0, 1, _changeDurationSeconds);
            la.OnAnimate += (double value) =>
            {
                _currentDisplacement = startDisplacement + displacementDelta * (float)value;

                transform.localPosition = _currentDisplacement;
            };

            _activeAnimations.Add(la);
        }
    }



    /// <summary>
    /// Once the game is over animations are no longer stepped, so any zoom or pan still running
    /// stops where it is.
    /// </summary>
    public void Update()
    {
        //If there is no model, we can't update!
        if (GameBoard == null || GameBoard.IsGameOver)
        {
            return;
        }

        if (_activeAnimations.Count > 0)
        {
            // The index only advances when nothing is removed, so the item that shifts into slot i
            // is not skipped.
            for (int i = 0; i < _activeAnimations.Count;)
            {
                LinearAnimation animation = _activeAnimations[i];
                animation.Animate();
                if (animation.IsFinished)
                {
                    _activeAnimations.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }
    }

    /// <summary>
    /// Both checks use the rounded pan and the current scale against the passed coordinate; a pan
    /// at or below 0 always gives false.
    /// </summary>
    public bool IsWithinScreenX(int xCoord)
    {
        Vector3 currentDisplacement = transform.localPosition;
        return Math.Round(currentDisplacement.x) > 0 &&
            Math.Round(currentDisplacement.x) + _currentScale < xCoord;
    }

    public bool IsWithinScreenY(int yCoord)
    {
        Vector3 currentDisplacement = transform.localPosition;
        return Math.Round(currentDisplacement.y) > 0 &&
            Math.Round(currentDisplacement.y) + _currentScale < yCoord;
    }
  

    public bool IsWithinScreen(int xCoord, int yCoord)
    {
        return IsWithinScreenX(xCoord) && IsWithinScreenY(yCoord);
    }

    public GameState GetGameState()
    {
        return currentGameState;
    }
}
