/*
 * Turns the current scene into text by reading the game's scripts and objects directly, mostly
 * through reflection on their private fields. Render chooses a layout by whether a BoardLogic
 * exists. Without one it prints the menu state: game mode, indicator positions and slider values.
 * With one it prints the board from rank 8 down, then the HUD, selection markers, hover highlight,
 * camera and backdrop. Every square name comes from SquareAt, which assumes 10-unit squares with
 * a1 starting at x = z = -40.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The screen, read off the game's own objects.
/// </summary>
public static class View
{
    public static T Read<T>(object target, string field)
    {
        // A missing field makes Field return null and this throws NullReferenceException. A field
        // of another type throws InvalidCastException, while a null value comes back as null.
        return (T)Scenes.Field(target, field).GetValue(target);
    }

    /// <summary>
    /// The square under a world position, such as "e2".
    /// </summary>
    public static string SquareAt(Vector3 position)
    {
        // For x = -35, z = 25: the file is floor(5/10) = 0, giving 'a', and the rank is
        // floor(65/10) + 1 = 7, so the result is "a7". Positions outside -40 to 40 give letters
        // past 'h' or ranks outside 1-8, not an error.
        return $"{(char)('a' + (int)Math.Floor((position.x + 40) / 10))}{(int)Math.Floor((position.z + 40) / 10) + 1}";
    }

    /// <summary>
    /// The squares that the move highlights stand on, in order.
    /// </summary>
    public static string Highlights()
    {
        GameLogic game = Object.FindObjectsOfType<GameLogic>()[0];
        // A null array counts as no highlights. The h => h test uses the engine object's bool
        // conversion to drop destroyed highlights, and the squares are sorted as strings rather
        // than kept in creation order.
        GameObject[] highlights = Read<GameObject[]>(game, "piece_legalmoves_highlights") ?? new GameObject[0];
        return string.Join(" ", highlights.Where(h => h).Select(h => SquareAt(h.transform.position)).OrderBy(s => s));
    }

    /// <summary>
    /// The squares that the selection markers stand on.
    /// </summary>
    public static string[] Markers()
    {
        return Object.FindObjectsOfType<BoardPieceSelection>().Select(m => SquareAt(m.transform.position)).ToArray();
    }

    /// <summary>
    /// A square: its piece (upper case for player 1, lower case for player 2, '.' for none), 'z'
    /// where it sleeps, '@' where the selection marker stands, '*' where a move highlight stands.
    /// </summary>
    public static string Square(string square)
    {
        GameObject piece = Host.Tile(square).GetComponent<BoardTile>().GetPiece();
        var text = new StringBuilder();
        if (piece)
        {
            BoardPiece board_piece = piece.GetComponent<BoardPiece>();
            // The letter is chosen by the piece type's numeric value, so this string relies on the
            // enum's order.
            char letter = "PNBRQK"[(int)board_piece.GetPieceType()];
            text.Append(board_piece.GetPieceTeam() == GameLogic.teams.ATTACK ? letter : char.ToLower(letter));
            text.Append(board_piece.IsAwake() ? ' ' : 'z');
        }
        else
        {
            text.Append(". ");
        }
        // Each cell is three characters, and '@' wins over '*'. Markers and Highlights are
        // recomputed for every square, 64 times per render.
        text.Append(Markers().Contains(square) ? '@' : Highlights().Split(' ').Contains(square) ? '*' : ' ');
        return text.ToString();
    }

    public static string Render()
    {
        var screen = new StringBuilder("== " + SceneManager.GetActiveScene().name + "\n");
        BoardLogic board = Object.FindObjectsOfType<BoardLogic>().FirstOrDefault();
        if (board == null)
        {
            MainMenu menu = Object.FindObjectsOfType<MainMenu>().FirstOrDefault();
            screen.AppendLine("game mode " + StaticGameMode.GetGameMode());
            foreach (string field in new[] { "levelIndicator", "gameModeIndicator" })
            {
                // Scenes whose MainMenu leaves these fields unset give null, so their lines are
                // left out.
                GameObject indicator = menu == null ? null : Read<GameObject>(menu, field);
                if (indicator != null)
                {
                    screen.AppendLine($"{field} at x {indicator.transform.localPosition.x}, y {indicator.transform.localPosition.y}");
                }
            }
            foreach (string field in new[] { "musicSlider", "sfxSlider" })
            {
                Slider slider = menu == null ? null : Read<Slider>(menu, field);
                if (slider != null)
                {
                    // Invariant culture keeps a half value printed as "0.5" on any machine.
                    screen.AppendLine($"{field} {slider.value.ToString(CultureInfo.InvariantCulture)}");
                }
            }
            return screen.ToString();
        }
        for (int rank = 8; rank >= 1; rank--)
        {
            screen.Append(rank).Append(' ');
            for (char file = 'a'; file <= 'h'; file++)
            {
                screen.Append(Square($"{file}{rank}")).Append(' ');
            }
            screen.AppendLine();
        }
        // The letters line up with the four-character cells: three from Square plus one space.
        screen.AppendLine("   a   b   c   d   e   f   g   h");

        UI_Controller hud = UI_Controller.Instance;
        string shown = string.Join(", ", new[] { "pinkContainer", "greenContainer", "pinkOneMore", "greenOneMore", "suddenDeath", "pauseMenu", "playerWin" }
            .Where(field => Read<GameObject>(hud, field).activeSelf));
        // The result is null, and prints as nothing, when no icon is active.
        string icon = Read<GameObject[]>(hud, "piecesArray").FirstOrDefault(i => i.activeSelf)?.name;
        screen.AppendLine($"player {Read<TextMeshProUGUI>(hud, "playerNumber").text}  time {Read<GameObject>(hud, "timeLeftObject").GetComponent<TextMeshProUGUI>().text}  icon {icon}");
        screen.AppendLine("shown: " + shown);
        if (Read<GameObject>(hud, "playerWin").activeSelf)
        {
            screen.AppendLine(Read<TextMeshProUGUI>(hud, "playerWinText").text);
        }
        foreach (BoardPieceSelection marker in Object.FindObjectsOfType<BoardPieceSelection>())
        {
            screen.AppendLine($"selection marker on {SquareAt(marker.transform.position)}, ray at {Read<Transform>(marker, "godRay").localPosition.y:0.00}");
        }
        // Scenes puts GameLogic on the same object as BoardLogic, which is why it is taken from
        // the board here.
        GameObject hover = Read<GameObject>(board.GetComponent<GameLogic>(), "prefab_highlight");
        screen.AppendLine(hover.activeSelf ? $"hover highlight on {SquareAt(hover.transform.position)}, {hover.GetComponentInChildren<SpriteRenderer>().material?.name}" : "hover highlight hidden");
        CameraController rig = Object.FindObjectsOfType<CameraController>()[0];
        float backdrop_yaw = Object.FindObjectsOfType<BackgroundCheckerboardMouseFollow>()[0].transform.eulerAngles.y;
        screen.AppendLine($"camera yaw {rig.transform.eulerAngles.y:0.0}, field of view {Camera.main.fieldOfView:0.0}; backdrop yaw {backdrop_yaw:0.00}");
        return screen.ToString();
    }
}
