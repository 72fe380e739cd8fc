using Xunit;

/// <summary>
/// The rules that the jobs rest on, played from the full set of level 2 with the position
/// arranged on the board's own tiles.
/// </summary>
public class RuleTests
{
    [Theory]
    [InlineData("", "e2", "e3 e4")] // pawn: double step from its first two rows
    [InlineData("e2-e3", "e3", "e4")] // and not from the third
    [InlineData("e7-e3", "e2", "")] // blocked ahead
    [InlineData("e7-e3", "d2", "d3 d4 e3")] // diagonal capture
    [InlineData("a7- a8- a2-a8", "a8", "")] // on its last row
    [InlineData("", "b1", "a3 c3")] // knight, its own pieces block
    [InlineData("d2-", "c1", "d2 e3 f4 g5 h6")] // bishop
    [InlineData("a2-", "a1", "a2 a3 a4 a5 a6 a7")] // rook, stopped by an enemy that it may take
    [InlineData("d2-d5", "d1", "d2 d3 d4")] // queen
    [InlineData("e2- d7-d4", "e1", "e2")] // king, one step
    [InlineData("e2- d7-d3", "e1", "")] // king, kept off a square that a pawn guards
    [InlineData("e2- d7-e2 b8-c3", "e1", "")] // king, kept off a piece that a knight defends
    public void ASelectedPieceHighlightsItsMoves(string arrangement, string square, string moves)
    {
        Play.Level(2);
        Play.Arrange(arrangement);
        Play.Run("click " + square);
        Assert.Equal(new[] { square }, Play.Markers);
        Assert.Equal(moves, View.Highlights());
    }

    [Fact]
    public void AMoveOrTheTimerClearsTheSelectionAndItsHighlights()
    {
        Play.Level(2);
        Play.Run("click e2", "click e4");
        Assert.Equal("", View.Highlights());
        // The other player's click on a square that was highlighted moves nothing.
        Play.Run("click e3");
        Assert.Null(Play.Piece("e3"));
        Play.Run("click e7", "wait 31");
        Assert.Equal("", View.Highlights());
    }
}
