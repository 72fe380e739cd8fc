/*
 * Static holder of the chosen game mode, kept across scene loads for the life of the process. Its
 * piece_type enum is separate from BoardPiece.piece_type.
 */
using UnityEngine;

public static class StaticGameMode
{
    public enum piece_type
    {
        PAWN,
        KNIGHT,
        BISHOP,
        ROOK,
        QUEEN,
        KING
    }

    // default
    private static piece_type Piece = piece_type.BISHOP;

    public static piece_type GetGameMode()
    {
        return Piece;
    }

    public static void SetGameMode(piece_type piece)
    {
        Piece = piece;
    }
}
