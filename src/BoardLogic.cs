/*
 * Builds a square board of tile objects, places both teams' pieces on it, and answers move and
 * threat queries for each piece type. RegenerateBoard destroys any previous tiles and pieces,
 * creates board_size × board_size tiles indexed row by row, fills two rows per team, and then
 * marks every tile each team threatens. The Search methods turn a tile's index into a column and
 * row, walk offsets or directions from there, and return reachable tile objects. GuardTiles reuses
 * those searches with own-team tiles included to set each tile's guarded flags. Every query reads
 * the BoardTile and BoardPiece components, so tiles and pieces must carry them.
 */
using System.Linq;
using UnityEngine;

public class BoardLogic : MonoBehaviour
{
    //the info of the initial setup of the board
    [SerializeField] private uint gameboard_pawns_layout = 0;

    // the size of the board (number of rows (n) and columns (n))
    [SerializeField] private uint board_size = 8;

    // the prefabs of the tile and the pieces
    [SerializeField] private GameObject prefab_tile;
    [SerializeField] private GameObject prefab_pawn;
    [SerializeField] private GameObject prefab_king;
    [SerializeField] private GameObject prefab_queen;
    [SerializeField] private GameObject prefab_rook;
    [SerializeField] private GameObject prefab_bishop;
    [SerializeField] private GameObject prefab_knight;

    // the main game objects of the board
    private GameObject[] board_tiles;
    /// <summary>
    /// Each team array holds board_size * 2 pieces, filled in placement order. CleanArrays destroys
    /// whatever these arrays still reference.
    /// </summary>
    private GameObject[] board_player1_pieces;
    private GameObject[] board_player2_pieces;

    // auxiliar constant variables related to the tile size
    private const float tile_scale = 10f;
    /// <summary>
    /// Tiles are tile_scale world units wide. Half a tile moves each tile's position from its
    /// corner to its center.
    /// </summary>
    private const float tile_half_size = tile_scale / 2;

    // auxiliar variable to avoid recalculating
    private uint board_size_squared;

    private void Start()
    {
        // Builds the board once when the scene starts.
        RegenerateBoard();
    }

    /// <summary>
    /// The context menu lets the board be rebuilt from the Inspector as well as from Start.
    /// </summary>
    [ContextMenu("Regenerate Board")]
    private void RegenerateBoard()
    {
        // Old objects are destroyed before SetupBoard replaces the tile array; otherwise the
        // previous tiles and pieces would no longer be referenced and would stay in the scene.
        CleanArrays();
        SetupBoard();

        // The field is a uint, so this test is true only for zero.
        if (gameboard_pawns_layout <= 0)
        {
            SetupDefaultPlayer(ref board_player1_pieces, GameLogic.teams.ATTACK);
            SetupDefaultPlayer(ref board_player2_pieces, GameLogic.teams.DEFENSE);
        }
        else
        {
            SetupCustomPlayer(ref board_player1_pieces, GameLogic.teams.ATTACK);
            SetupCustomPlayer(ref board_player2_pieces, GameLogic.teams.DEFENSE);
        }

        // Runs after both teams are placed, because guard marks depend on where every piece
        // stands.
        GuardAllTiles();
    }

    /// <summary>
    /// Get the board tiles
    /// </summary>
    /// <returns>the array of the board tiles of the game</returns>
    public GameObject[] GetTiles()
    {
        // Returns the live array, not a copy, so changes made by the caller change the board.
        return board_tiles;
    }

    /// <summary>
    /// Get the board's tile at a certain index.
    /// </summary>
    /// <param name="index">the index of the tile to be read</param>
    /// <returns>the desired tile at the desired index</returns>
    public GameObject GetTileAt(uint index)
    {
        // An index of board_size_squared or more throws IndexOutOfRangeException.
        return board_tiles[index];
    }

    /// <summary>
    /// Set the position of a given piece at a specified tile from the board
    /// </summary>
    public void SetPieceAt(uint index, GameObject piece)
    {
        board_tiles[index].GetComponent<BoardTile>().SetPiece(piece);
    }

    /// <summary>
    /// Puts the tile into the slot given by its own stored index, replacing whatever object was
    /// there before.
    /// </summary>
    public void SetTile(GameObject tile)
    {
        uint index = tile.GetComponent<BoardTile>().GetIndex();
        board_tiles[index] = tile;
    }

    /// <summary>
    /// Replaces a pawn with the piece type given by StaticGameMode.GetGameMode(), cast to
    /// piece_type. Any piece other than a pawn comes back unchanged. The tile array is not touched
    /// here, so the tile still refers to the old pawn unless SetPieceAt is called with the result.
    /// </summary>
    public GameObject UpgradePawn(GameObject piece_selected)
    {
        GameObject generated_piece = piece_selected;

        if (piece_selected.GetComponent<BoardPiece>().GetPieceType() == BoardPiece.piece_type.PAWN)
        {
            BoardPiece.piece_type piece_type_selected = (BoardPiece.piece_type)StaticGameMode.GetGameMode();
            GameLogic.teams piece_team = piece_selected.GetComponent<BoardPiece>().GetPieceTeam();
            switch(piece_type_selected)
            {
                case BoardPiece.piece_type.BISHOP:
                    // The new piece is spawned at the pawn's world position and parented to the
                    // board, the same way pieces are created in setup.
                    generated_piece = Instantiate(prefab_bishop, piece_selected.transform.position, Quaternion.identity, transform);
                    break;
                case BoardPiece.piece_type.ROOK:
                    generated_piece = Instantiate(prefab_rook, piece_selected.transform.position, Quaternion.identity, transform);
                    break;
                case BoardPiece.piece_type.QUEEN:
                    generated_piece = Instantiate(prefab_queen, piece_selected.transform.position, Quaternion.identity, transform);
                    break;
                case BoardPiece.piece_type.KNIGHT:
                    generated_piece = Instantiate(prefab_knight, piece_selected.transform.position, Quaternion.identity, transform);
                    break;
            }

            generated_piece.GetComponent<BoardPiece>().SetPieceType(piece_type_selected);
            generated_piece.GetComponent<BoardPiece>().SetPieceTeam(piece_team);

            bool isTeamA = piece_team == GameLogic.teams.ATTACK;
            // Defense pieces face the other way, matching the 180-degree turn they get in setup.
            if (!isTeamA)
            {
                generated_piece.transform.eulerAngles = new Vector3(0, 180, 0);
            }

            // The new piece takes the pawn's slot in its team's array, so CleanArrays clears it
            // too.
            GameObject[] team_pieces = isTeamA ? board_player1_pieces : board_player2_pieces;
            team_pieces[System.Array.IndexOf(team_pieces, piece_selected)] = generated_piece;

            // Destroy (unlike DestroyImmediate) removes the pawn at the end of the frame, after
            // the new piece has taken its array slot.
            Destroy(piece_selected);

            return generated_piece;
        }

        return piece_selected;
    }

    /// <summary>
    /// Returns exactly four slots: 0 is a capture on the first diagonal, 1 is the single step
    /// forward, 2 is a capture on the second diagonal, and 3 is the double step. Slots that are not
    /// legal stay null, so callers must skip nulls. The tile must hold a piece, because its team
    /// decides the forward direction.
    /// </summary>
    public GameObject[] SearchPawnMoves(GameObject tile)
    {
        uint index = tile.GetComponent<BoardTile>().GetIndex();

        GameLogic.teams team = tile.GetComponent<BoardTile>().GetPiece().GetComponent<BoardPiece>().GetPieceTeam();

        GameObject[] moves = new GameObject[4];

        // Only index_front_double is initialised here. The other three are assigned in both
        // branches below.
        uint index_front, index_diag_1, index_diag_2, index_front_double = 0;

        // Attack moves up the index order (one row is board_size), and defense moves down it.
        if (team == GameLogic.teams.ATTACK)
        {
            index_front = index + board_size;
            index_front_double = index_front + board_size;
            index_diag_1 = index_front - 1;
            index_diag_2 = index_front + 1;
        }
        else
        {
            // These are uint values, so moving off the bottom row wraps around. For example, with
            // board_size 8 a defense pawn at index 3 gets index_front = 3 − 8, which wraps to
            // 4294967291. The < board_size_squared checks below then treat that tile as off the
            // board.
            index_front = index - board_size;
            index_front_double = index_front - board_size;
            index_diag_1 = index_front - 1;
            index_diag_2 = index_front + 1;
        }

        GameObject piece_at_tile_front = index_front < board_size_squared ? board_tiles[index_front].GetComponent<BoardTile>().GetPiece() : null;
        // The column test keeps a pawn on the left edge from wrapping to the far end of the row
        // below. For example, index 8 (column 0) going up would give diag_1 = 15, which is the
        // right edge of row 1.
        GameObject piece_at_tile_diag_1 = index_diag_1 < board_size_squared && index % board_size != 0 ?
            board_tiles[index_diag_1].GetComponent<BoardTile>().GetPiece() : null;
        // The same edge check for the right column, where diag_2 would otherwise wrap to the start
        // of the next row.
        GameObject piece_at_tile_diag_2 = index_diag_2 < board_size_squared && index % board_size != (board_size - 1) ?
            board_tiles[index_diag_2].GetComponent<BoardTile>().GetPiece() : null;
        GameObject piece_at_double_tile_front = index_front_double < board_size_squared ? board_tiles[index_front_double].GetComponent<BoardTile>().GetPiece() : null;

        // piece_at_tile_front is also null when index_front is off the board, so the forward
        // move needs index_front on the board.
        if (!piece_at_tile_front && index_front < board_size_squared)
        {
            moves[1] = board_tiles[index_front];
        }

        // Diagonals are added only as captures. An empty diagonal tile never becomes a move.
        if (piece_at_tile_diag_1 && piece_at_tile_diag_1.GetComponent<BoardPiece>().GetPieceTeam() != team)
        {
            moves[0] = board_tiles[index_diag_1];
        }

        if (piece_at_tile_diag_2 && piece_at_tile_diag_2.GetComponent<BoardPiece>().GetPieceTeam() != team)
        {
            moves[2] = board_tiles[index_diag_2];
        }

        // The double step needs both the nearer and the farther tile empty.
        // piece_at_double_tile_front is also null when the tile is off the board, so the row
        // checks below are what keep the index valid.
        if (!piece_at_double_tile_front && !piece_at_tile_front)
        {
            // Attack may double-step only from its first two rows (index < 2 × board_size). From
            // there index + 2 × board_size is still on the board.
            if (team == GameLogic.teams.ATTACK && index < (board_size * 2))
            {
                moves[3] = board_tiles[index_front_double];
            }
            else if (team == GameLogic.teams.DEFENSE && index >= (board_size * (board_size - 2)))
            {
                moves[3] = board_tiles[index_front_double];
            }
        }

        return moves;
    }

    /// <summary>
    /// When include_team_pieces is false, this is the king's own move search: one step in each of
    /// eight directions, skipping tiles the other team guards. When it is true, used for guarding,
    /// the guard check is turned off and tiles holding own pieces are included.
    /// </summary>
    public GameObject[] SearchKingMoves(GameObject tile, bool include_team_pieces = false)
    {
        uint index = tile.GetComponent<BoardTile>().GetIndex();
        Vector2Int[] directions = new Vector2Int[] { new Vector2Int(0, 1), new Vector2Int(1, 0), new Vector2Int(0, -1), new Vector2Int(-1, 0) };
        Vector2Int[] directions_diagonals = new Vector2Int[] { new Vector2Int(1, 1), new Vector2Int(-1, 1), new Vector2Int(1, -1), new Vector2Int(-1, -1) };

        GameObject[] moves_cross_dir = AccessibleTilesInDirection((int)index, directions, include_team_pieces, 1, !include_team_pieces);
        GameObject[] moves_diagonals_dir = AccessibleTilesInDirection((int)index, directions_diagonals, include_team_pieces, 1, !include_team_pieces);

        // Straight results come first, then diagonal results. No tile appears twice, because every
        // direction is a different neighbour.
        return moves_cross_dir.Concat(moves_diagonals_dir).ToArray();
    }

    /// <summary>
    /// Tries all eight L-shaped offsets. It keeps each target that is on the board and is empty,
    /// holds an enemy, or holds a teammate when include_team_pieces is true.
    /// </summary>
    public GameObject[] SearchKnightMoves(GameObject tile, bool include_team_pieces = false)
    {
        uint index = tile.GetComponent<BoardTile>().GetIndex();
        Vector2Int[] possible_moves = new Vector2Int[] {
            new Vector2Int(-1, 2), new Vector2Int(1, 2),new Vector2Int(2, 1),new Vector2Int(2, -1),
            new Vector2Int(1, -2),new Vector2Int(-1, -2),new Vector2Int(-2, -1),new Vector2Int(-2, 1) };

        GameLogic.teams team = tile.GetComponent<BoardTile>().GetPiece().GetComponent<BoardPiece>().GetPieceTeam();

        System.Collections.Generic.List<GameObject> board_tile_positions = new System.Collections.Generic.List<GameObject>();
        foreach (var move in possible_moves)
        {
            // Column is index % board_size and row is index / board_size. For example, with
            // board_size 8, index 10 is (2,1), and the offset (-1,2) gives (1,3), which is tile 8
            // × 3 + 1 = 25.
            Vector2Int movePosition = new Vector2Int((int)index % (int)board_size, (int)index / (int)board_size) + move;
            // The check uses grid coordinates rather than raw indices, so an offset can never wrap
            // from one edge of a row to the other.
            bool gridCondition = movePosition.x >= 0 && movePosition.x < board_size && movePosition.y >= 0 && movePosition.y < board_size;
            bool emptyTileOrEnemy = false;
            if (gridCondition)
            {
                GameObject targetPiece = board_tiles[board_size * movePosition.y + movePosition.x].GetComponent<BoardTile>().GetPiece();
                if (targetPiece == null)
                {
                    emptyTileOrEnemy = true;
                }
                else
                {
                    emptyTileOrEnemy = include_team_pieces || !(targetPiece.GetComponent<BoardPiece>().GetPieceTeam() == team);
                }
            }
            if (gridCondition && emptyTileOrEnemy)
            {
                board_tile_positions.Add(board_tiles[board_size * movePosition.y + movePosition.x]);
            }
        }

        return board_tile_positions.ToArray();
    }

    /// <summary>
    /// Slides along the four diagonals with no step limit, stopping as AccessibleTilesInDirection
    /// describes.
    /// </summary>
    public GameObject[] SearchBishopMoves(GameObject tile, bool include_team_pieces = false)
    {
        uint index = tile.GetComponent<BoardTile>().GetIndex();
        Vector2Int[] directions_diagonals = new Vector2Int[] { new Vector2Int(1, 1), new Vector2Int(-1, 1), new Vector2Int(1, -1), new Vector2Int(-1, -1) };

        return AccessibleTilesInDirection((int)index, directions_diagonals, include_team_pieces);
    }

    /// <summary>
    /// Slides along the four straight directions with no step limit.
    /// </summary>
    public GameObject[] SearchRookMoves(GameObject tile, bool include_team_pieces = false)
    {
        uint index = tile.GetComponent<BoardTile>().GetIndex();
        Vector2Int[] directions = new Vector2Int[] { new Vector2Int(0, 1), new Vector2Int(1, 0), new Vector2Int(0, -1), new Vector2Int(-1, 0) };

        return AccessibleTilesInDirection((int)index, directions, include_team_pieces);
    }

    /// <summary>
    /// Combines the rook and bishop slides: straight tiles first, then diagonal tiles.
    /// </summary>
    public GameObject[] SearchQueenMoves(GameObject tile, bool include_team_pieces = false)
    {
        uint index = tile.GetComponent<BoardTile>().GetIndex();
        Vector2Int[] directions = new Vector2Int[] { new Vector2Int(0, 1), new Vector2Int(1, 0), new Vector2Int(0, -1), new Vector2Int(-1, 0) };
        Vector2Int[] directions_diagonals = new Vector2Int[] { new Vector2Int(1, 1), new Vector2Int(-1, 1), new Vector2Int(1, -1), new Vector2Int(-1, -1) };

        GameObject[] moves_cross_dir = AccessibleTilesInDirection((int)index, directions, include_team_pieces);
        GameObject[] moves_diagonals_dir = AccessibleTilesInDirection((int)index, directions_diagonals, include_team_pieces);

        return moves_cross_dir.Concat(moves_diagonals_dir).ToArray();
    }

    /// <summary>
    /// Walks from tile_index along each direction in turn. Each walk stops at the board edge; at a
    /// teammate, which is added only when include_team_pieces is true; just after an enemy, which
    /// is added; or after range_of_movement steps, where 0 means no limit. With
    /// movement_restricted, a tile the other team guards ends that direction without being added.
    /// The start tile must hold a piece, because the walk takes its team from it.
    /// </summary>
    private GameObject[] AccessibleTilesInDirection(int tile_index, Vector2Int[] directions, bool include_team_pieces, uint range_of_movement = 0, bool movement_restricted = false)
    {
        GameLogic.teams team = board_tiles[tile_index].GetComponent<BoardTile>().GetPiece().GetComponent<BoardPiece>().GetPieceTeam();
        // Grid positions make edge detection simple. Results are turned back into tile objects
        // only at the end.
        Vector2Int pos = new Vector2Int(tile_index % (int)board_size, tile_index / (int)board_size);
        System.Collections.Generic.List<Vector2Int> board_tile_positions = new System.Collections.Generic.List<Vector2Int>();

        foreach (var direction in directions)
        {
            bool direction_path_is_not_blocked = true;
            Vector2Int next_tile = pos;
            uint steps_in_direction = 0;
            while (direction_path_is_not_blocked)
            {
                Vector2Int next_pos = next_tile + direction; // Get next tile over the same direction
                // board_size is a uint, so these comparisons are done in long and a negative
                // coordinate is still caught by the < 0 tests.
                if (next_pos.x < 0 || next_pos.x > (board_size - 1) || next_pos.y < 0 || next_pos.y > (board_size - 1))
                {
                    direction_path_is_not_blocked = false;
                }
                else if (board_tiles[board_size * next_pos.y + next_pos.x].GetComponent<BoardTile>().GetPiece() == null)
                {
                    if (movement_restricted && board_tiles[board_size * next_pos.y + next_pos.x].GetComponent<BoardTile>().IsGuardedByOppositeTeam(team))
                    {
                        // This break leaves only the while loop, so the foreach goes on to the
                        // next direction.
                        break;
                    }
                    else
                    {
                        board_tile_positions.Add(next_pos);
                        next_tile = next_pos;
                    }
                }
                else if (board_tiles[board_size * next_pos.y + next_pos.x].GetComponent<BoardTile>().GetPiece().GetComponent<BoardPiece>().GetPieceTeam() == team)
                {
                    // Including teammates lets GuardTiles mark a defended piece's tile as guarded.
                    // The walk still stops, because a piece cannot pass through.
                    if (include_team_pieces)
                    {
                        board_tile_positions.Add(next_pos);
                    }
                    direction_path_is_not_blocked = false;
                }
                else // is an enemy
                {
                    if (movement_restricted && board_tiles[board_size * next_pos.y + next_pos.x].GetComponent<BoardTile>().IsGuardedByOppositeTeam(team))
                    {
                        break;
                    }
                    else
                    {
                        board_tile_positions.Add(next_pos);
                        direction_path_is_not_blocked = false;
                    }
                }
                steps_in_direction++;

                // For example, with range 1 (the king) the walk ends after one step, whatever the
                // first tile held.
                if (range_of_movement != 0 && steps_in_direction >= range_of_movement)
                {
                    direction_path_is_not_blocked = false;
                }
            }
        }

        System.Collections.Generic.List<GameObject> accessible_tiles = new System.Collections.Generic.List<GameObject>();
        foreach (var pos_in_list in board_tile_positions)
        {
            accessible_tiles.Add(this.board_tiles[board_size * pos_in_list.y + pos_in_list.x]);
        }

        return accessible_tiles.ToArray();
    }

    /// <summary>
    /// Sets or clears this piece's team guard flag on every tile it threatens. guard true marks the
    /// tiles and false clears them. The tile must hold a piece. Any other piece type leaves the
    /// tiles as they are.
    /// </summary>
    public void GuardTiles(GameObject tile, bool guard)
    {
        uint index = tile.GetComponent<BoardTile>().GetIndex();
        BoardPiece.piece_type pieceType = tile.GetComponent<BoardTile>().GetPiece().GetComponent<BoardPiece>().GetPieceType();
        GameLogic.teams team = tile.GetComponent<BoardTile>().GetPiece().GetComponent<BoardPiece>().GetPieceTeam();
        GameObject[] moves = null;

        switch (pieceType)
        {
            // A pawn threatens only its two forward diagonals, whether or not they are occupied.
            // This is why it does not use SearchPawnMoves, which returns empty diagonals only as
            // nulls and also returns forward steps.
            case BoardPiece.piece_type.PAWN:
                uint index_front_diag_1, index_front_diag_2;

                if (team == GameLogic.teams.ATTACK)
                {
                    index_front_diag_1 = index + board_size - 1;
                    index_front_diag_2 = index + board_size + 1;
                }
                else
                {
                    // As in SearchPawnMoves, these uint subtractions can wrap on the bottom row.
                    // The < board_size * board_size checks below throw such values away.
                    index_front_diag_1 = index - board_size - 1;
                    index_front_diag_2 = index - board_size + 1;
                }

                // The column check again stops the left diagonal from wrapping to the right edge
                // of the next row.
                if (index % board_size != 0 && index_front_diag_1 < board_size * board_size)
                {
                    board_tiles[index_front_diag_1].GetComponent<BoardTile>().SetGuarded(team, guard);
                }
                if (index % board_size != (board_size - 1) && index_front_diag_2 < board_size * board_size)
                {
                    board_tiles[index_front_diag_2].GetComponent<BoardTile>().SetGuarded(team, guard);
                }

                break;

            case BoardPiece.piece_type.KNIGHT:

                // include_team_pieces true counts own pieces this piece defends as guarded.
                moves = SearchKnightMoves(tile, true);
                if (moves != null)
                {
                    foreach (var moved_tile in moves)
                    {
                        moved_tile.GetComponent<BoardTile>().SetGuarded(team, guard);
                    }
                }

                break;

            case BoardPiece.piece_type.BISHOP:

                moves = SearchBishopMoves(tile, true);
                if (moves != null)
                {
                    foreach (var moved_tile in moves)
                    {
                        moved_tile.GetComponent<BoardTile>().SetGuarded(team, guard);
                    }
                }

                break;

            case BoardPiece.piece_type.ROOK:

                moves = SearchRookMoves(tile, true);
                if (moves != null)
                {
                    foreach (var moved_tile in moves)
                    {
                        moved_tile.GetComponent<BoardTile>().SetGuarded(team, guard);
                    }
                }

                break;

            case BoardPiece.piece_type.QUEEN:

                moves = SearchQueenMoves(tile, true);
                if (moves != null)
                {
                    foreach (var moved_tile in moves)
                    {
                        moved_tile.GetComponent<BoardTile>().SetGuarded(team, guard);
                    }
                }

                break;
            case BoardPiece.piece_type.KING:

                // With include_team_pieces true, SearchKingMoves turns off its guard check.
                // Building guard marks therefore never reads guard marks, and the order in which
                // pieces are processed does not matter.
                moves = SearchKingMoves(tile, true);
                if (moves != null)
                {
                    foreach (var moved_tile in moves)
                    {
                        moved_tile.GetComponent<BoardTile>().SetGuarded(team, guard);
                    }
                }

                break;
            default:
                return;

        }
    }

    /// <summary>
    /// Rebuilds every guard mark from scratch. All flags are cleared before any are set, so marks
    /// from pieces that have moved or been taken do not remain.
    /// </summary>
    public void GuardAllTiles()
    {
        foreach (var tile in board_tiles)
        {
            tile.GetComponent<BoardTile>().ResetGuarded();
        }

        foreach (var tile in board_tiles)
        {
            if (tile.GetComponent<BoardTile>().GetPiece())
            {
                GuardTiles(tile, true);
            }
        }
    }

    /// <summary>
    /// Calls TryWakeUp on every piece on the board whose team differs from the given one. Empty
    /// tiles are skipped.
    /// </summary>
    public void AwakeAllPiecesOfOppositeTeam(GameLogic.teams team)
    {
        foreach (var tile in board_tiles)
        {
            var piece = tile.GetComponent<BoardTile>().GetPiece();
            if (piece != null && piece.GetComponent<BoardPiece>().GetPieceTeam() != team)
            {
                piece.GetComponent<BoardPiece>().TryWakeUp();
            }
        }
    }

    public void SetPieceToSleep(GameObject piece)
    {
        piece.GetComponent<BoardPiece>().TryWakeUp();
    }

    /// <summary>
    /// Uses DestroyImmediate so that a rebuild started from the Inspector context menu removes the
    /// old objects at once. The arrays themselves are replaced later, in SetupBoard and the player
    /// setup.
    /// </summary>
    private void CleanArrays()
    {
        if (board_tiles != null)
        {
            for (uint i = 0; i < board_tiles.Length; i++)
            {
                DestroyImmediate(board_tiles[i]);
            }
        }

        if (board_player1_pieces != null)
        {
            for (uint i = 0; i < board_player1_pieces.Length; i++)
            {
                DestroyImmediate(board_player1_pieces[i]);
            }
        }

        if (board_player2_pieces != null)
        {
            for (uint i = 0; i < board_player2_pieces.Length; i++)
            {
                DestroyImmediate(board_player2_pieces[i]);
            }
        }
    }

    /// <summary>
    /// Creates the tiles row by row: i is the row along world z and j is the column along x, so
    /// index = j + board_size × i.
    /// </summary>
    private void SetupBoard()
    {
        board_size_squared = board_size * board_size;
        board_tiles = new GameObject[board_size_squared];

        for (uint i = 0; i < board_size; i++)
        {
            for (uint j = 0; j < board_size; j++)
            {
                uint index = j + board_size * i;
                // Centers the board on the world origin. For example, with board_size 8 and
                // tile_scale 10, column 0 is at x = (0 − 4) × 10 + 5 = −35 and column 7 is at x =
                // 35.
                Vector3 tile_position = new Vector3((j - (float)board_size / 2) * tile_scale + tile_half_size, 1,
                                                    (i - (float)board_size / 2) * tile_scale + tile_half_size);
                board_tiles[index] = Instantiate(prefab_tile, tile_position, Quaternion.identity, transform);
                board_tiles[index].GetComponent<BoardTile>().SetIndex(index);
                // Both teams start with no guard marks. GuardAllTiles sets the real marks once
                // pieces are placed.
                board_tiles[index].GetComponent<BoardTile>().SetGuarded(GameLogic.teams.ATTACK, false);
                board_tiles[index].GetComponent<BoardTile>().SetGuarded(GameLogic.teams.DEFENSE, false);
            }
        }
    }

    /// <summary>
    /// Places 2 × board_size pieces for one team on its two home rows, back row first, and links
    /// each piece to its tile.
    /// </summary>
    private void SetupDefaultPlayer(ref GameObject[] player_pieces, GameLogic.teams player_team)
    {
        // Passed by reference, so this fills the board_player array that CleanArrays clears.
        player_pieces = new GameObject[board_size * 2];

        uint piece_index = 0;
        bool isTeamA = player_team == GameLogic.teams.ATTACK;
        // Attack fills rows 0 and 1. Defense counts down from the last row, and the cast of −1 to
        // uint wraps so that adding it subtracts one. With board_size 8, defense fills row 7 and
        // then row 6, stopping once i is no longer greater than 5.
        for (uint i = isTeamA ? 0 : (board_size - 1); isTeamA ? i < 2 : i > board_size - 3; i += (uint)(isTeamA ? 1 : -1))
        {
            for (uint j = 0; j < board_size; j++)
            {
                Vector3 tile_position = board_tiles[j + (board_size * i)].transform.position;

                // piece_index counts across both rows. With board_size 8, indices 0 to 7 form the
                // back row (rook, knight, bishop, queen, king, bishop, knight, rook) and 8 to 15
                // are pawns. Both teams put the queen in column 3 and the king in column 4.
                if (piece_index == 0 || piece_index == 7) // piece is a rook
                {
                    player_pieces[piece_index] = Instantiate(prefab_rook, tile_position, Quaternion.identity, transform);
                    player_pieces[piece_index].GetComponent<BoardPiece>().SetPieceType(BoardPiece.piece_type.ROOK);
                }
                else if (piece_index == 1 || piece_index == 6) // piece is a knight
                {
                    player_pieces[piece_index] = Instantiate(prefab_knight, tile_position, Quaternion.identity, transform);
                    player_pieces[piece_index].GetComponent<BoardPiece>().SetPieceType(BoardPiece.piece_type.KNIGHT);
                }
                else if (piece_index == 2 || piece_index == 5) // piece is a bishop
                {
                    player_pieces[piece_index] = Instantiate(prefab_bishop, tile_position, Quaternion.identity, transform);
                    player_pieces[piece_index].GetComponent<BoardPiece>().SetPieceType(BoardPiece.piece_type.BISHOP);
                }
                else if (piece_index == 3) // piece is a queen
                {
                    player_pieces[piece_index] = Instantiate(prefab_queen, tile_position, Quaternion.identity, transform);
                    player_pieces[piece_index].GetComponent<BoardPiece>().SetPieceType(BoardPiece.piece_type.QUEEN);
                }
                else if (piece_index == 4) // piece is a king
                {
                    player_pieces[piece_index] = Instantiate(prefab_king, tile_position, Quaternion.identity, transform);
                    player_pieces[piece_index].GetComponent<BoardPiece>().SetPieceType(BoardPiece.piece_type.KING);
                }
                else // piece is a pawn
                {
                    player_pieces[piece_index] = Instantiate(prefab_pawn, tile_position, Quaternion.identity, transform);
                    player_pieces[piece_index].GetComponent<BoardPiece>().SetPieceType(BoardPiece.piece_type.PAWN);
                }

                player_pieces[piece_index].GetComponent<BoardPiece>().SetPieceTeam(player_team);
                player_pieces[piece_index].GetComponent<BoardPiece>().SleepForTurns(0);
                player_pieces[piece_index].GetComponent<BoardPiece>().TryWakeUp();
                if (player_team != GameLogic.teams.ATTACK)
                {
                    // Turns defense pieces to face attack, which sits at the other end of the
                    // board.
                    player_pieces[piece_index].transform.Rotate(0, 180, 0);
                }

                // The tile must point to its piece, because every move and guard query reads
                // pieces through tiles.
                board_tiles[j + (board_size * i)].GetComponent<BoardTile>().SetPiece(player_pieces[piece_index]);

                piece_index++;
            }
        }
    }

    /// <summary>
    /// Uses the same row order as SetupDefaultPlayer, but the only non-pawn is a king at
    /// piece_index 3 (column 3 of the back row). The other 2 × board_size − 1 places get pawns.
    /// </summary>
    private void SetupCustomPlayer(ref GameObject[] player_pieces, GameLogic.teams player_team)
    {
        // Passed by reference, so this fills the board_player array that CleanArrays clears.
        player_pieces = new GameObject[board_size * 2];

        uint piece_index = 0;
        bool isTeamA = player_team == GameLogic.teams.ATTACK;
        for (uint i = isTeamA ? 0 : (board_size - 1); isTeamA ? i < 2 : i > board_size - 3; i += (uint)(isTeamA ? 1 : -1))
        {
            for (uint j = 0; j < board_size; j++)
            {
                Vector3 tile_position = board_tiles[j + (board_size * i)].transform.position;

                if (piece_index == 3) // piece is a king
                {
                    player_pieces[piece_index] = Instantiate(prefab_king, tile_position, Quaternion.identity, transform);
                    player_pieces[piece_index].GetComponent<BoardPiece>().SetPieceType(BoardPiece.piece_type.KING);
                }
                else // piece is a pawn
                {
                    player_pieces[piece_index] = Instantiate(prefab_pawn, tile_position, Quaternion.identity, transform);
                    player_pieces[piece_index].GetComponent<BoardPiece>().SetPieceType(BoardPiece.piece_type.PAWN);
                }

                player_pieces[piece_index].GetComponent<BoardPiece>().SetPieceTeam(player_team);
                player_pieces[piece_index].GetComponent<BoardPiece>().SleepForTurns(0);
                player_pieces[piece_index].GetComponent<BoardPiece>().TryWakeUp();
                if (player_team != GameLogic.teams.ATTACK)
                {
                    player_pieces[piece_index].transform.Rotate(0, 180, 0);
                }

                // Links the tile to the piece, as in the default setup, so the guard and move
                // queries can find it.
                board_tiles[j + (board_size * i)].GetComponent<BoardTile>().SetPiece(player_pieces[piece_index]);

                piece_index++;
            }
        }
    }
}
