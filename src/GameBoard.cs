using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Board model for an open-ended triangle grid: spots are opened lazily around placed tiles within
/// +/-Width by +/-Height, and the game ends the first time a WinningMove is recorded.
/// </summary>
public class GameBoard
{
    private Dictionary<TriangleCoordinate, BoardTriangle> _tiles;
    private WinningMove _winningMove;
    private Dictionary<TriangleState, IGamePlayer> Players;

    public GameBoard(int width, int height)
    {
        Players = new Dictionary<TriangleState, IGamePlayer>();

        Width = width;
        Height = height;

        _tiles = new Dictionary<TriangleCoordinate, BoardTriangle>();
        CurrentPlayer = TriangleState.Player1;
    }

    public int Width;
    public int Height;

    public BoardTriangle[] Tiles
    {
        get
        {
            // Returns a new array on each call, so callers can filter it while the board changes.
            return _tiles.Values.ToArray();
        }
    }

    public bool IsGameOver
    {
        get
        {
            // Once a WinningMove is stored the game stays over; DetermineWinningMove never
            // replaces it.
            return WinningMove != null;
        }
    }

    public WinningMove WinningMove
    {
        get
        {
            return _winningMove;
        }
        set
        {
            _winningMove = value;
        }
    }

    /// <summary>
    /// The player who moves next (who will place this state)
    /// </summary>
    public TriangleState CurrentPlayer;

    //The game controller will set this action to create a "tile" in the world space
    //This is part of the release to game mode method
    public Action<BoardTriangle> OnNewTileSpot;

    /// <summary>
    /// Add a player to our game.
    /// 
    /// Each player will have their AI callback from the model
    /// </summary>
    /// <param name="player"></param>
    internal void AddPlayer(IGamePlayer player)
    {
        // A second player with the same PlayerNumber replaces the first.
        Players[player.PlayerNumber] = player;
    }

    /// <returns>True if move was successful</returns>
    public bool TryMove(int x, int y, TriangleState player)
    {
        TriangleCoordinate position = new TriangleCoordinate(x, y);

        BoardTriangle item = GetTile(position);

        //Move is only valid if there is a tile there AND it's the players turn
        if (item == null || item.State != TriangleState.Empty || _winningMove != null || CurrentPlayer != player)
        {
            return false;
        }

        //Fill in that tile with the current player
        item.State = CurrentPlayer;

        TriangleState lastPlayer = CurrentPlayer;
        //Shift turns
        CurrentPlayer = CurrentPlayer == TriangleState.Player1 ? 
                TriangleState.Player2 : TriangleState.Player1;

        //Find out if this move is a winning move!
        var winningMove = DetermineWinningMove(item);

        //If the game is not over then spawn some more pieces to play on
        if(winningMove == null)
        {
            // No new spots open after a winning move, so the final board is just as the win left
            // it.
            SpawnAdjacentTiles(item);
        }

        // The mover is passed, not the next player; a robot ignores moves carrying its own number.
        NotifyPlayersOfMove(x, y, lastPlayer);

        return true;
    }

    public void NotifyPlayersOfMove(int x, int y, TriangleState lastPlayer)
    {
        foreach(IGamePlayer player in Players.Values)
        {
            player.NotifyMove(x, y, lastPlayer);
        }
    }

    /// <summary>
    /// Tries to get the tile at the passed coordinate.
    /// 
    /// Should not be accessed by clients, only for use by my private functions.
    /// THIS CODE MUST NOT SET THE TILE STATE
    /// </summary>
    /// <param name="coordinate"></param>
    /// <returns></returns>
    public BoardTriangle GetTile(TriangleCoordinate coordinate)
    {
        // Returns null for coordinates never opened.
        BoardTriangle triangle = null;
        _tiles.TryGetValue(coordinate, out triangle);
        return triangle;
    }

    public BoardTriangle OpenTileSpot(TriangleCoordinate location)
    {

        //Check that the position is on the game board
        if (Math.Abs(location.X) > Width || Math.Abs(location.Y) > Height)
        {
            return null;
        }

        //If there already is one at this position, just exit
        if (_tiles.ContainsKey(location))
        {
            return _tiles[location];
        }
        else
        {
            //If it's not already there create it
            BoardTriangle tile = new BoardTriangle(location);
            _tiles.Add(location, tile);

            //Tell the scene to create the scene object
            if (OnNewTileSpot != null)
            {
                OnNewTileSpot(tile);
            }
            return tile;
        }
    }

    public void SpawnAdjacentTiles(BoardTriangle tile)
    {
        // Every triangle has neighbours at X-1 and X+1; only the third one differs by orientation.
        OpenTileSpot(tile.BoardLocation + new TriangleCoordinate(-1, 0));
        OpenTileSpot(tile.BoardLocation + new TriangleCoordinate(1, 0));

        //If this tile points down then it's, by definition, Y - 1 to get the next tile up
        int dy = tile.Orientation == TriangleOrientation.Down ? 1 : -1;

        OpenTileSpot(tile.BoardLocation + new TriangleCoordinate(0, dy));
    }

    /// <summary>
    /// Determine the next possible state the board could be in when this tile gets tapped
    /// </summary>
    /// <param name="placedTile"></param>
    public WinningMove DetermineWinningMove(BoardTriangle placedTile)
    {
        // Once a win is stored it is kept, so later calls cannot replace it.
        if (_winningMove != null)
        {
            return _winningMove;
        }

        _winningMove = GetWinningMove(placedTile.BoardLocation, placedTile.Orientation, placedTile.State);
        return _winningMove;
    }

    /// <summary>
    /// Read-only check of whether placing placedState at location would finish a big triangle; it
    /// does not store the result.
    /// </summary>
    public WinningMove GetWinningMove(TriangleCoordinate location, TriangleOrientation orientation, TriangleState placedState)
    {
        //If there are not enough items on the board, there can not be a winning move, so stop the search
        if (_tiles.Count < 3)
        {
            return null;
        }

        if (orientation == TriangleOrientation.Up)
        {
            // Each call checks one of the three big triangles this tile can be a corner of, scaled
            // by distance; the first match wins.
            return WinningTriangleForMoveAndCorners(location, placedState, -1, 1, -2, 0) ?? WinningTriangleForMoveAndCorners(location, placedState, 1, 1, 2, 0) ??
                WinningTriangleForMoveAndCorners(location, placedState, -1, -1, 1, -1);
        }
        else
        {
            return WinningTriangleForMoveAndCorners(location, placedState, -1, -1, -2, 0) ?? WinningTriangleForMoveAndCorners(location, placedState, 1, -1, 2, 0) ??
                WinningTriangleForMoveAndCorners(location, placedState, -1, 1, 1, 1);
        }
    }

    /// <summary>
    /// Steps outward along two rays from the placed tile: at distance k the corners are the origin
    /// plus k times each direction pair.
    /// </summary>
    private WinningMove WinningTriangleForMoveAndCorners(TriangleCoordinate location, TriangleState placedState, int firstCornerToCheckX, int firstCornerToCheckY, int secondCornerToCheckX, int secondCornerToCheckY)
    {
        //Clone values, because we will be manipulating them in the for loop
        int originX = location.X;
        int originY = location.Y;

        //This is a good measure to not get runaway loops, if there was a loop it would have been found by now
        for (int offset = 1; offset < Width; offset++)
        {
            int cornerOneX = originX + firstCornerToCheckX * offset;
            int cornerOneY = originY + firstCornerToCheckY * offset;

            int cornerTwoX = originX + secondCornerToCheckX * offset;
            int cornerTwoY = originY + secondCornerToCheckY * offset;

            BoardTriangle corner1 = GetPlacedTile(cornerOneX, cornerOneY);
            BoardTriangle corner2 = GetPlacedTile(cornerTwoX, cornerTwoY);

            // An empty or missing corner at one size does not end the search; a larger size may
            // still match.
            if (corner1 == null || corner2 == null)
            {
                continue;
            }

            //Both tiles must be the same type as this new tile, OR they must be the start tile!
            if ((corner1.State != TriangleState.Start && corner1.State != placedState) ||
                (corner2.State != TriangleState.Start && corner2.State != placedState))
            {
                continue;
            }

            //If one of our corners is the starting tile, OR our center action tile is contained by the winning move, it's a winning move
            BoardTriangle centerActionTile = _tiles[new TriangleCoordinate(0, 0)];
            bool isStartingTiles = corner1.State == TriangleState.Start || corner2.State == TriangleState.Start;
            if (isStartingTiles || ContainsTile(centerActionTile.BoardLocation, corner1.BoardLocation, corner2.BoardLocation, location))
            {
                //Winning move
                //Loop through the tiles and find any that fit in this triangle!
                List<TriangleCoordinate> capturedTiles = new List<TriangleCoordinate>();
                // Capture includes the corners themselves and any empty spots inside, because
                // edges count as inside.
                foreach (BoardTriangle t in _tiles.Values)
                {
                    if (ContainsTile(t.BoardLocation, location, corner1.BoardLocation, corner2.BoardLocation))
                    {
                        capturedTiles.Add(t.BoardLocation);
                    }
                }

                WinningMove winningMove = new WinningMove
                {
                    Corner1 = location,
                    Corner2 = corner1.BoardLocation,
                    Corner3 = corner2.BoardLocation,
                    WinningPlayer = placedState,
                    CapturedTiles = capturedTiles.ToArray()
                };

                return winningMove;
            }
        }
        return null;
    }

    /// <summary>
    /// A point-in-triangle test in Cartesian space; points on an edge count as inside.
    /// </summary>
    public bool ContainsTile(TriangleCoordinate tile, TriangleCoordinate corner1, TriangleCoordinate corner2, TriangleCoordinate corner3)
    {
        Vector2 p = tile.CartesianCoordinate;
        Vector2 a = corner1.CartesianCoordinate;
        Vector2 b = corner2.CartesianCoordinate;
        Vector2 c = corner3.CartesianCoordinate;

        bool bOne = SameSide(p, a, b, c);
        bool bTwo = SameSide(p, b, a, c);
        bool bThree = SameSide(p, c, a, b);

        return bOne && bTwo && bThree;
    }

    /// <summary>
    /// Checks whether two points lie on the same side of the line through a and b
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private bool SameSide(Vector2 p1, Vector2 p2, Vector2 a, Vector2 b)
    {
        // Cross products are rounded to whole numbers so small float error on an edge reads as
        // zero.
        double cp1 = Math.Round((b - a).x * (p1 - a).y - (b - a).y * (p1 - a).x);
        double cp2 = Math.Round((b - a).x * (p2 - a).y - (b - a).y * (p2 - a).x);



        // Zero on either side counts as the same side, which is what puts edge points inside.
        return cp1 * cp2 >= 0;
    }

    /// <summary>
    /// Tries to get the tile at the passed coordinate.
    /// 
    /// Check if it's a placed tile (e.g. has the State set to something other than empty)
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public BoardTriangle GetPlacedTile(int x, int y)
    {
        // A spot that exists but is still Empty is treated as not placed.
        BoardTriangle triangle = GetTile(new TriangleCoordinate(x, y));
        if(triangle != null && triangle.State == TriangleState.Empty)
        {
            triangle = null;
        }
        return triangle;
    }

    /// <summary>
    /// Clone the current state into a new game board, so it can be mutated without affecting this instance
    /// The new clone has null handlers for spawning new tiles!
    /// </summary>
    /// <returns></returns>
    public GameBoard Clone()
    {
        // Copies only locations and states; players, current player, the winning move and
        // OnNewTileSpot are not copied, so spawning on the clone creates no scene tiles.
        GameBoard board = new GameBoard(Width, Height);

        foreach (BoardTriangle triangle in _tiles.Values)
        {
            board._tiles.Add(triangle.BoardLocation, new BoardTriangle(triangle.BoardLocation, triangle.State));
        }
        return board;
    }
}
