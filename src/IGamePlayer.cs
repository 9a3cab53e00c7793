/*
 * Contract for a disposable game participant with a name and a player number, told of each move by
 * board coordinates and the mover's number.
 */
using System;

public interface IGamePlayer : IDisposable
{
    string Name
    {
        get;
    }

    TriangleState PlayerNumber
    {
        get;
    }

    void NotifyMove(int x, int y, TriangleState playerNumber);
}
