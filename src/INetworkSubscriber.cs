/// <summary>
/// Told when an opponent is found, with its nickname and the player number assigned to it.
/// </summary>
public interface INetworkSubscriber
{
    void FoundOpponent(string nickName, int assignedPlayerNumber);
}
