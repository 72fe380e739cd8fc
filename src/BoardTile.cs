/*
 * Stores one board square's index, the piece standing on it, and one guard flag per team, set
 * through SetGuarded and cleared by ResetGuarded.
 */
using UnityEngine;

public class BoardTile : MonoBehaviour
{
    [SerializeField] private GameObject piece_on_tile;
    private uint index_on_board;
    private bool tile_isguarded_by_defender;
    private bool tile_isguarded_by_attacker;
    public void SetIndex(uint i) { index_on_board = i; }
    public uint GetIndex() { return index_on_board; }

    public GameObject GetPiece() { return piece_on_tile; }
    public void SetPiece(GameObject p) { piece_on_tile = p; }

    /// <summary>
    /// Reads the other team's flag: ATTACK reads the defender flag, and DEFENSE reads the attacker
    /// flag.
    /// </summary>
    public bool IsGuardedByOppositeTeam(GameLogic.teams team)
    {
        return (team == GameLogic.teams.ATTACK && tile_isguarded_by_defender) ||
            (team == GameLogic.teams.DEFENSE && tile_isguarded_by_attacker);
    }
    /// <summary>
    /// Writes the flag of the team passed in, so marking attacker coverage takes ATTACK.
    /// </summary>
    public void SetGuarded(GameLogic.teams team, bool guard)
    {
        if (team == GameLogic.teams.ATTACK)
            tile_isguarded_by_attacker = guard;
        else
            tile_isguarded_by_defender = guard;
    }
    public void ResetGuarded()
    {
        tile_isguarded_by_defender = false;
        tile_isguarded_by_attacker = false;
    }
}
