/// <summary>
/// Receives a move as a GameMove value.
/// </summary>
public interface IMoveSubscriber
{
    void HandleMove(GameMove remoteMove);
}
