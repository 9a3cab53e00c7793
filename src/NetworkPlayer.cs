using UnityEngine;

/// <summary>
/// The game model will request this player to take their turn at the appropriate time.
/// 
/// When a network player is given the move callback, they should wait (GUI block) until they recieve message
/// from thier current network session defining a step.
/// </summary>
public class NetworkPlayer : BaseGamePlayer, IMoveSubscriber
{
    public NetworkPlayer(string name, GameBoard model, TriangleState playerNumber) : base(name, model, playerNumber)
    {
    }

    /// <summary>
    /// Any response to a move is expected to come through HandleMove.
    /// </summary>
    public override void NotifyMove(int x, int y, TriangleState movingPlayerNumber)
    {
        //Intentionally blank, network player is validating DOWN to UP
    }

    /// <summary>
    /// The remote player game validator is relaying this players move
    /// </summary>
    /// <param name="remoteMove"></param>
    public void HandleMove(GameMove remoteMove)
    {
    }

    public override void Dispose()
    {
    }
}
