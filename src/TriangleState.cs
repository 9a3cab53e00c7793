/// <summary>
/// State of a board cell: empty, the starting cell, or held by one of two players; TriangleAnimator
/// checks for Player1 to choose the corner a tile flies in from.
/// </summary>
public enum TriangleState
{
    Empty,
    Start,
    Player1,
    Player2
}
