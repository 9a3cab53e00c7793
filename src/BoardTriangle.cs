using System;
using UnityEngine;

/// <summary>
/// One spot on the board model. The state goes from Empty to another value once; a second set
/// throws.
/// </summary>
public class BoardTriangle
{
    public TriangleCoordinate BoardLocation;

    /// <summary>
    /// The orientation of this triangle, up or down
    /// </summary>
    public TriangleOrientation Orientation;

    public Action HandleUpdate;

    private TriangleState _state;

    public BoardTriangle(TriangleCoordinate coordinate, TriangleState startingState = TriangleState.Empty)
    {
        BoardLocation = coordinate;

        //if the coords add up to an even number this is up. if they are an odd number, it is down
        bool sumIsEven = (BoardLocation.X + BoardLocation.Y) % 2 == 0;
        Orientation = sumIsEven ? TriangleOrientation.Up : TriangleOrientation.Down;

        _state = startingState;
    }

    public override string ToString()
    {
        return "BoardTriangle: " + State + " at " + BoardLocation;
    }


    public TriangleState State
    {
        get
        {
            return _state;
        }
        set
        {
            // Only an Empty spot can be set; setting any other spot, even to its current state,
            // throws.
            if (_state != TriangleState.Empty)
            {
                //States are set once, and only once!
                throw new ApplicationException("This triangle's state is already set: " + BoardLocation);
            }

            _state = value;
            // The scene tile's animation is triggered from here, so it runs only on the one
            // allowed state change.
            if (HandleUpdate != null)
            {
                HandleUpdate();
            }
        }
    }
}

/// <summary>
/// Corner1 is the tile just placed; Corner2 and Corner3 are the matching corners found from it.
/// </summary>
public class WinningMove
{
    public TriangleCoordinate Corner1;
    public TriangleCoordinate Corner2;
    public TriangleCoordinate Corner3;

    public TriangleState WinningPlayer;

    /// <summary>
    /// A list of the coordinates of the tiles we will capture with this win
    /// </summary>
    internal TriangleCoordinate[] CapturedTiles;
}
