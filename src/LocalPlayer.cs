/// <summary>
/// The game model will request this player to take their turn at the appropriate time.
/// 
/// When a local player is given the move callback, they should request that
/// the game take that step.
/// ==OR==
/// When a local player is given the move callback, they should request via passed in action
/// that the action controller take the defined step.
/// </summary>
public class LocalPlayer : BaseGamePlayer
{
    public LocalPlayer(string name, GameBoard model, TriangleState playerNumber) : base(name, model, playerNumber)
    {
    }

    /// <summary>
    /// Local moves come from the interface through TryPlayerMove, so move notices need no response.
    /// </summary>
    public override void NotifyMove(int x, int y, TriangleState playerNumber)
    {
        //Intentionally not implimented - The player will run callback directly
    }
}
