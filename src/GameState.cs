/// <summary>
/// The three phases of a game: before, during and after play.
/// </summary>
public enum GameState
{
    PreGame,
    DuringGame,
    PostGame
}
