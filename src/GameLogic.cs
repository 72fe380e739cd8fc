/*
 * Runs the match. Each frame it raycasts the tile under the mouse, turns clicks into selecting or
 * moving a piece, counts down a 30-second turn timer, and ends the game when a king is captured.
 * Move search, guard marking and waking pieces go to the BoardLogic component on the same object.
 * Selection lives in tile_selected, piece_selected and piece_legalmoves_tiles. These are filled
 * together when a piece is chosen and cleared together after a move or a timeout. A capture keeps
 * the turn with the capturing player, while a plain move or a timeout passes it on through
 * SwapPlayerTurn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLogic : MonoBehaviour
{
    private Camera camera;
    /// <summary>
    /// The tile under the mouse this frame, or null; the hover marker follows it.
    /// </summary>
    private GameObject tile_highlighted;
    private GameObject tile_selected;
    private GameObject piece_selected;
    private GameObject[] piece_legalmoves_tiles;
    /// <summary>
    /// Runs parallel to piece_legalmoves_tiles: slot i holds the marker for tile i, or null where
    /// that tile entry is null.
    /// </summary>
    private GameObject[] piece_legalmoves_highlights;

    [SerializeField] private GameObject prefab_boardPieceSelection;
    [SerializeField] private GameObject prefab_highlight;

    [SerializeField] private Material material_highlight_selection_attacker;
    [SerializeField] private Material material_highlight_selection_defender;
    [SerializeField] private Material material_highlight_possible_move;

    public enum teams
    {
        ATTACK,
        DEFENSE
    }

    private teams turn_current_player;
    private bool game_running;
    /// <summary>
    /// Set on the first capture, not the first move. It gates counting the starting pieces and the
    /// switch to active music.
    /// </summary>
    private bool first_move;
    private bool intense_music;

    /// <summary>
    /// Seconds left in the current turn; Start and SwapPlayerTurn reset it to 30.
    /// </summary>
    private float timer;
    private int attackPieceCount;
    private int defencePieceCount;
    private int attackPieceStartCount;
    private int defencePieceStartCount;

    private BoardPieceSelection previousBoardPieceSelection;

    // Start is called before the first frame update
    void Start()
    {
        camera = Camera.main;
        tile_highlighted = null;
        tile_selected = null;
        piece_selected = null;
        piece_legalmoves_tiles = null;
        piece_legalmoves_highlights = null;
        // prefab_highlight serves as the hover marker in the scene and as the template cloned for
        // legal-move markers, which get their own material after cloning.
        ChangePrefabMaterial(prefab_highlight, material_highlight_selection_attacker);

        turn_current_player = teams.ATTACK;
        game_running = true;

        timer = 30;
    }

    // Pauses the game with escape and uses the UI controller game object to call the UI for pausing.
    void Update()
    {
        if(game_running)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                UI_Controller.Instance.TogglePauseMenu();
            }

            // While the pause menu is open, the timer stops and clicks are ignored.
            if (UI_Controller.Instance.IsPauseMenuActive())
            {
                return;
            }

            timer -= Time.deltaTime;
            UI_Controller.Instance.UpdateTimeText(timer);
            if (timer < 0)
            {
                SwapPlayerTurn();
                // A turn passed on time ends like a move, so the sleep count of its pieces goes on.
                GetComponent<BoardLogic>().AwakeAllPiecesOfOppositeTeam(turn_current_player);
                tile_selected = null;
                piece_selected = null;
                piece_legalmoves_tiles = null;
                DestroyLegalMovesHighlights();
            }

            HandleInputs();
            ChangeHighlightOnTile(tile_highlighted);
        }
        else
        {
            // Runs every frame once the game has ended. The king capture that ended it did not
            // swap turns, so turn_current_player is the winner: ATTACK gives 1 and DEFENSE gives
            // 2.
            UI_Controller.Instance.PlayerWinsUI((int)turn_current_player + 1);
            if (AudioManager.Instance != null) AudioManager.Instance.MusicWrapper.AdvanceTo(MusicWrapper.MusicState.InGame_End);
        }
    }

    void HandleInputs()
    {
        // A click on a tile in the legal-move list moves the selected piece there. Any other click
        // on a tile tries to select the piece on it, and clears the selection if that fails.
        tile_highlighted = GetTileOnMouseLocation();

        if (Input.GetMouseButtonDown(0))
        {
            if (tile_highlighted)
            {
                // Read before any change, so the select branch sees the tile's piece as it was
                // when clicked.
                GameObject backup_tile_piece = tile_highlighted.GetComponent<BoardTile>().GetPiece();

                // Only the select branch sets tile_selected, and it also fills
                // piece_legalmoves_tiles for isSelectionLegal to search.
                if (tile_selected && isSelectionLegal())
                {
                    bool extra_turn = false;

                    if (tile_highlighted.GetComponent<BoardTile>().GetPiece() != null)
                    {
                        if (!first_move) {
                            GetStartTeamPieceCounts();
                            if (AudioManager.Instance != null) AudioManager.Instance.MusicWrapper.AdvanceTo(MusicWrapper.MusicState.InGame_Active);
                            first_move = true;
                        }
                        // UpgradePawn runs only on captures, and its return value replaces the
                        // selected piece for the rest of the move.
                        piece_selected = GetComponent<BoardLogic>().UpgradePawn(piece_selected);

                        GameObject captured_piece = tile_highlighted.GetComponent<BoardTile>().GetPiece();
                        // Capturing a king stops the game, but the rest of the move still runs:
                        // the captured piece is destroyed and the mover is placed.
                        if (captured_piece.GetComponent<BoardPiece>().GetPieceType() == BoardPiece.piece_type.KING)
                        {
                            game_running = false;
                            
                            //Player loses/wins UI Text in Update()
                        }
                        switch (captured_piece.GetComponent<BoardPiece>().GetPieceTeam())
                        {
                            case teams.ATTACK:
                                attackPieceCount--;
                                break;
                            case teams.DEFENSE:
                                defencePieceCount--;
                                break;
                        }
                        if (AudioManager.Instance != null)
                        {
                            // The intense state is set once, when either team first falls under
                            // half.
                            if (!intense_music && (attackPieceCount < attackPieceStartCount / 2 || defencePieceCount < defencePieceStartCount / 2))
                            {
                                AudioManager.Instance.MusicWrapper.AdvanceTo(MusicWrapper.MusicState.InGame_Intense);
                                intense_music = true;
                            }
                            AudioManager.Instance.SFXWrapper.PlayGlobalSFX(SFXWrapper.GlobalSFX.CatFight);
                        }
                        // remove board piece indicator, if any piece gets killed the board piece is removed in the same way
                        RemovePreviousBoardSelectionPiece();
                        
                        // Destroy takes effect at the end of the frame, and the tile's reference
                        // is overwritten with the mover a few lines below.
                        Destroy(tile_highlighted.GetComponent<BoardTile>().GetPiece());

                        extra_turn = true;

                        UI_Controller.Instance.ExtraMoveUI();
                    }

                    tile_selected.GetComponent<BoardTile>().SetPiece(null);
                    piece_selected.transform.position = tile_highlighted.transform.position;

                    // This marks the moved piece as not awake, and the select branch accepts only
                    // awake pieces.
                    piece_selected.GetComponent<BoardPiece>().SleepForTurns(1);

                    tile_highlighted.GetComponent<BoardTile>().SetPiece(piece_selected);

                    // After a capture, the same player keeps the turn and the timer is not reset.
                    if (!extra_turn)
                        SwapPlayerTurn();

                    // Guards are recomputed after the board has changed, and
                    // AwakeAllPiecesOfOppositeTeam receives the player after any swap.
                    GetComponent<BoardLogic>().GuardAllTiles();
                    GetComponent<BoardLogic>().AwakeAllPiecesOfOppositeTeam(turn_current_player);

                    // The move ends the selection, so neither player can move this piece again
                    // through it.
                    tile_selected = null;
                    piece_selected = null;
                    piece_legalmoves_tiles = null;
                    DestroyLegalMovesHighlights();
                }
                else//Select Unit
                {
                    // Only an awake piece of the player to move can be selected. Clicking an empty
                    // tile or any other piece falls through to the clearing code below.
                    if (backup_tile_piece && backup_tile_piece.GetComponent<BoardPiece>().GetPieceTeam() == turn_current_player && backup_tile_piece.GetComponent<BoardPiece>().IsAwake())
                    {
                        tile_selected = tile_highlighted;
                        piece_selected = backup_tile_piece;

                        getLegalMoves();
                        HighlightLegalMoves();

                        // spawn board piece indicator and remove old one
                        RemovePreviousBoardSelectionPiece();
                        // The new marker is kept so the next selection, capture or turn swap can
                        // retract it through Remove.
                        previousBoardPieceSelection = Instantiate(prefab_boardPieceSelection, tile_selected.transform.position, Quaternion.identity).GetComponent<BoardPieceSelection>();
                        if (AudioManager.Instance != null) AudioManager.Instance.SFXWrapper.PlayGlobalSFX(SFXWrapper.GlobalSFX.CatSelect);
                        return;
                    }

                    // piece_legalmoves_tiles is left as it is here. With tile_selected null, it is
                    // not read until the next selection refills it.
                    tile_selected = null;
                    piece_selected = null;
                    DestroyLegalMovesHighlights();
                }
            }
        }
    }

    /// <summary>
    /// Besides switching player, this retracts the selection marker, updates the UI, turns the
    /// CameraController on a parent of the main camera, and restarts the 30-second timer.
    /// </summary>
    void SwapPlayerTurn()
    {
        RemovePreviousBoardSelectionPiece();

        if (turn_current_player == teams.ATTACK)
            turn_current_player = teams.DEFENSE;
        else
            turn_current_player = teams.ATTACK;

        UI_Controller.Instance.SwapPlayerUI(turn_current_player);
        camera.GetComponentInParent<CameraController>().SnapToTeam(turn_current_player);

        timer = 30;
    }

    void ChangeHighlightOnTile(GameObject tile)
    {
        if (tile)
        {
            prefab_highlight.transform.position = tile.transform.position;
            prefab_highlight.SetActive(true);
            // Re-reads the UI colour on every frame that the hover marker is shown.
            prefab_highlight.GetComponentInChildren<Highlight_SplashColor>().UpdateMats();
        }
        else
        {
            prefab_highlight.SetActive(false);
        }
    }

    GameObject GetTileOnMouseLocation()
    {
        Vector3 mouse_pos = Input.mousePosition;

        // The raycast's return value is ignored. When nothing is hit, the struct keeps a null
        // collider and null is returned below. Only colliders tagged "Tile" count.
        Physics.Raycast(camera.ScreenPointToRay(mouse_pos), out var raycast_Hit);

        if (raycast_Hit.collider != null)
            if (raycast_Hit.collider.tag == "Tile")
                return raycast_Hit.collider.gameObject;
            else
                return null;
        return null;

    }

    void getLegalMoves()
    {
        // Asks BoardLogic for the target tiles of the selected piece's type. HighlightLegalMoves
        // skips any null entries in the result.
        switch (piece_selected.GetComponent<BoardPiece>().GetPieceType())
        {
            case BoardPiece.piece_type.PAWN:
                {
                    piece_legalmoves_tiles = GetComponent<BoardLogic>().SearchPawnMoves(tile_selected);
                }
                break;
            case BoardPiece.piece_type.KNIGHT:
                {
                    piece_legalmoves_tiles = GetComponent<BoardLogic>().SearchKnightMoves(tile_selected, false);
                }
                break;
            case BoardPiece.piece_type.BISHOP:
                {
                    piece_legalmoves_tiles = GetComponent<BoardLogic>().SearchBishopMoves(tile_selected, false);
                }
                break;
            case BoardPiece.piece_type.ROOK:
                {
                    piece_legalmoves_tiles = GetComponent<BoardLogic>().SearchRookMoves(tile_selected, false);
                }
                break;
            case BoardPiece.piece_type.QUEEN:
                {
                    piece_legalmoves_tiles = GetComponent<BoardLogic>().SearchQueenMoves(tile_selected, false);
                }
                break;
            case BoardPiece.piece_type.KING:
                {

                    piece_legalmoves_tiles = GetComponent<BoardLogic>().SearchKingMoves(tile_selected, false);
                }
                break;
            default:
                break;
        }
    }

    void HighlightLegalMoves()
    {
        DestroyLegalMovesHighlights();

        // Markers are parented to this object and given the possible-move material.
        piece_legalmoves_highlights = new GameObject[piece_legalmoves_tiles.Length];

        for (int i = 0; i < piece_legalmoves_tiles.Length; i++)
        {
            if (piece_legalmoves_tiles[i])
            {
                piece_legalmoves_highlights[i] = Instantiate(prefab_highlight, piece_legalmoves_tiles[i].transform.position,
                    Quaternion.identity, transform);
                ChangePrefabMaterial(piece_legalmoves_highlights[i], material_highlight_possible_move);
            }
        }
    }

    /// <summary>
    /// Destroys the markers without nulling the array. Destroyed Unity objects then test false, so
    /// calling this again does nothing further.
    /// </summary>
    void DestroyLegalMovesHighlights()
    {
        if (piece_legalmoves_highlights != null)
        {
            for (int i = 0; i < piece_legalmoves_highlights.Length; i++)
            {
                if (piece_legalmoves_highlights[i])
                {
                    Destroy(piece_legalmoves_highlights[i]);
                }
            }
        }
    }

    void ChangePrefabMaterial(GameObject prefab, Material material)
    {
        Renderer[] meshRend = prefab.GetComponentsInChildren<Renderer>();
        foreach (var rend in meshRend)
        {
            rend.material = material;
        }
    }

    /// <summary>
    /// Searches the legal tiles one by one for the hovered tile.
    /// </summary>
    bool isSelectionLegal()
    {
        foreach (GameObject tile in piece_legalmoves_tiles)
            if (tile == tile_highlighted)
                return true;
        return false;
    }

    /// <summary>
    /// Remove only starts the sinking animation; the marker destroys itself once it is hidden.
    /// </summary>
    private void RemovePreviousBoardSelectionPiece()
    {
        if(previousBoardPieceSelection != null)
            previousBoardPieceSelection.Remove();
    }

    private void GetStartTeamPieceCounts()
    {
        //only divides by two, cause amount of attack pieces == amount of defence pieces
        attackPieceCount = FindObjectsOfType<BoardPiece>().Length / 2;
        defencePieceCount = attackPieceCount;
        attackPieceStartCount = attackPieceCount;
        defencePieceStartCount = defencePieceCount;
    }
}
