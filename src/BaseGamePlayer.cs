/*
 * Base for game players: keeps the board model, name and player slot. The board calls each
 * registered player's NotifyMove after each successful move, and subclasses implement it.
 */
using System;
using UnityEngine;

public abstract class BaseGamePlayer : IGamePlayer, IDisposable
{
    /// <summary>
    /// The busingess logic level game model
    /// </summary>
    protected GameBoard _gameModel;

    public string Name { get; protected set; }
    public TriangleState PlayerNumber { get; set; }
    public BaseGamePlayer(string name, GameBoard model, TriangleState playerNumber)
    {
        // Refuses a null board, so subclasses never need to check _gameModel.
        if(model == null)
        {
            throw new NullReferenceException("Model should not be null!");
        }
        _gameModel = model;

        Name = name;

        PlayerNumber = playerNumber;
    }

    public abstract void NotifyMove(int x, int y, TriangleState playerNumber);
    

    public virtual void Dispose()
    {
    }
}
