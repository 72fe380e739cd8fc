using System;
using System.Linq;
using AK.Wwise;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine and audio stand-ins keep global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program afresh and plays it through the example host, as a player does.
/// </summary>
static class Play
{
    public static void Menu()
    {
        EngineHost.Reset();
        AudioEngine.Reset();
        StaticGameMode.SetGameMode(StaticGameMode.piece_type.BISHOP);
        Host.Start();
    }

    /// <summary>
    /// Level 1 is king and pawns, level 2 the full set.
    /// </summary>
    public static void Level(int level)
    {
        Menu();
        Run("button SelectLevel " + level, "button StartGame");
    }

    public static void Run(params string[] commands)
    {
        Array.ForEach(commands, command => Host.Execute(command));
    }

    public static BoardLogic Board => Object.FindObjectsOfType<BoardLogic>()[0];
    public static bool Shown(string hud_field) => View.Read<GameObject>(UI_Controller.Instance, hud_field).activeSelf;
    public static string Text(string hud_field) => View.Read<TextMeshProUGUI>(UI_Controller.Instance, hud_field).text;
    public static string Time => View.Read<GameObject>(UI_Controller.Instance, "timeLeftObject").GetComponent<TextMeshProUGUI>().text;
    public static int Posts(string wwise_event) => AudioEngine.posted.Count(p => p.name == wwise_event);
    public static BoardPiece Piece(string square) => Host.Tile(square).GetComponent<BoardTile>().GetPiece()?.GetComponent<BoardPiece>();
    public static string Rank(int rank) => string.Concat("abcdefgh".Select(file => View.Square($"{file}{rank}")[0]));
    public static string[] Markers => View.Markers();

    /// <summary>
    /// Arranges a position on the board's own tiles: with keep, only the pieces on those squares
    /// stay; then "d7-d3" moves a piece and "d2-" takes one off.
    /// </summary>
    public static void Arrange(string moves, string keep = null)
    {
        foreach (GameObject tile in Board.GetTiles().Where(t => keep != null && !keep.Contains(View.SquareAt(t.transform.position))))
        {
            Object.DestroyImmediate(tile.GetComponent<BoardTile>().GetPiece());
            tile.GetComponent<BoardTile>().SetPiece(null);
        }
        foreach (string move in moves.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            BoardTile from = Host.Tile(move.Substring(0, 2)).GetComponent<BoardTile>();
            GameObject piece = from.GetPiece();
            from.SetPiece(null);
            if (move.Length < 5)
            {
                Object.DestroyImmediate(piece);
                continue;
            }
            GameObject to = Host.Tile(move.Substring(3));
            to.GetComponent<BoardTile>().SetPiece(piece);
            piece.transform.position = to.transform.position;
        }
        Board.GuardAllTiles();
    }
}
