/*
 * Checks GameBoard's turn, placement and win rules without the scene. NewBoard starts a board as a
 * game does, so TryMove can be played turn by turn. Board instead opens chosen spots and sets
 * their owners with no turns, and Wins opens one more spot and asks GetWinningMove whether it wins
 * for a player.
 */
using System.Linq;
using Xunit;

public class GameBoardTests
{
    /// <summary>A board as GameController starts it: the start tile at (0,0) with its neighbours open.</summary>
    internal static GameBoard NewBoard()
    {
        var board = new GameBoard(6, 5);
        var start = board.OpenTileSpot(new TriangleCoordinate(0, 0));
        start.State = TriangleState.Start;
        board.SpawnAdjacentTiles(start);
        return board;
    }

    /// <summary>A board whose spots are set directly, for the win rules.</summary>
    static GameBoard Board(TriangleState state, params (int x, int y)[] owned)
    {
        var board = new GameBoard(6, 5);
        board.OpenTileSpot(new TriangleCoordinate(0, 0)).State = TriangleState.Start;
        // Spots are opened directly, so owned tiles need not be adjacent and no turn order
        // applies.
        foreach (var (x, y) in owned) board.OpenTileSpot(new TriangleCoordinate(x, y)).State = state;
        return board;
    }

    static bool Wins(GameBoard board, int x, int y, TriangleState state)
    {
        var spot = board.OpenTileSpot(new TriangleCoordinate(x, y));
        return board.GetWinningMove(spot.BoardLocation, spot.Orientation, state) != null;
    }

    [Fact]
    public void TurnsAlternateRefusingTakenAndUnopenedSpotsAndTheCloserWinsAndCaptures()
    {
        var board = NewBoard();
        // Player1 moves first, so Player2's opening move is refused even on an open spot.
        Assert.False(board.TryMove(1, 0, TriangleState.Player2));
        Assert.True(board.TryMove(1, 0, TriangleState.Player1));
        Assert.False(board.TryMove(1, 0, TriangleState.Player2));
        Assert.False(board.TryMove(3, 3, TriangleState.Player2));
        Assert.True(board.TryMove(-1, 0, TriangleState.Player2));
        Assert.True(board.TryMove(2, 0, TriangleState.Player1));
        Assert.True(board.TryMove(0, -1, TriangleState.Player2));
        Assert.False(board.IsGameOver);
        // (1,1) joins Player1's (1,0) and (2,0) with the start tile; that ends the game, and those
        // four coordinates are the captured tiles.
        Assert.True(board.TryMove(1, 1, TriangleState.Player1));

        Assert.True(board.IsGameOver);
        Assert.Equal(TriangleState.Player1, board.WinningMove.WinningPlayer);
        var captured = board.WinningMove.CapturedTiles.Select(c => c.ToString()).OrderBy(c => c);
        Assert.Equal(new[] { "(0,0)", "(1,0)", "(1,1)", "(2,0)" }, captured);
        Assert.False(board.TryMove(2, 1, TriangleState.Player2));
    }

    [Theory]
    [InlineData(2, 0, 1, 1)]
    [InlineData(-2, 0, -1, 1)]
    [InlineData(-1, 1, -2, 0)]
    public void AnUpTileWinsInEachDirectionWithTheStartAsACorner(int x, int y, int otherX, int otherY)
    {
        // Traced for the first row: the start at (0,0), Player1 at (1,1) and the new spot (2,0)
        // win, but with (1,1) owned by Player2 they do not. The start tile counts for either
        // player, while the other tiles must be the mover's.
        Assert.True(Wins(Board(TriangleState.Player1, (otherX, otherY)), x, y, TriangleState.Player1));
        Assert.False(Wins(Board(TriangleState.Player2, (otherX, otherY)), x, y, TriangleState.Player1));
    }

    [Theory]
    [InlineData(1, 0, 0, -1, -1, 0)]
    [InlineData(-1, 0, 0, -1, 1, 0)]
    [InlineData(0, -1, -1, 0, 1, 0)]
    public void ADownTileWinsInEachDirectionAroundTheCentre(int x, int y, int ax, int ay, int bx, int by)
    {
        Assert.True(Wins(Board(TriangleState.Player2, (ax, ay), (bx, by)), x, y, TriangleState.Player2));
    }

    [Fact]
    public void AWinWithoutTheStartTileNeedsTheCentreInside()
    {
        Assert.False(Wins(Board(TriangleState.Player1, (3, -1), (5, -1)), 4, 0, TriangleState.Player1));
        Assert.True(Wins(Board(TriangleState.Player1, (-2, 0), (2, 0)), 0, 2, TriangleState.Player1));
    }

    [Fact]
    public void TheFirstWinningMoveIsKept()
    {
        var board = Board(TriangleState.Player1, (1, 1), (2, 0));
        var first = board.DetermineWinningMove(board.GetTile(new TriangleCoordinate(2, 0)));
        Assert.NotNull(first);
        var other = board.OpenTileSpot(new TriangleCoordinate(-1, 1));
        // The second call, made on another spot, returns the first result object itself, so a
        // decided win is not replaced.
        Assert.Same(first, board.DetermineWinningMove(other));
    }
}
