/*
 * Holds one cat piece's state: its type, its team and a sleep counter that decides whether it may
 * be selected. Team colours are applied once in Start, so the team must be set before Start runs;
 * until then the field holds ATTACK, the enum's first member. SleepForTurns and TryWakeUp switch
 * the sleep sprite and the cat sound state along with the awake flag.
 */
using UnityEngine;

public class BoardPiece : MonoBehaviour
{
    [SerializeField] private GameObject[] darkAreas;
    [SerializeField] private GameObject[] lightAreas;

    [SerializeField] private Material darkPinkMat;
    [SerializeField] private Material lightPinkMat;
    [SerializeField] private Material darkGreenMat;
    [SerializeField] private Material lightGreenMat;

    [SerializeField] private piece_type boardpiece_type;
    [SerializeField] private GameObject boardpiece_sleep_sprite;
    [SerializeField] private GameObject boardpiece_mesh;

    private GameLogic.teams boardpiece_team;

    private bool awake;
    /// <summary>
    /// The number of TryWakeUp calls still needed before the piece wakes. It is unsigned, so it is
    /// only decremented while it is above zero.
    /// </summary>
    private uint turns_left_to_sleep;

    public enum piece_type
    {
        PAWN,
        KNIGHT,
        BISHOP,
        ROOK,
        QUEEN,
        KING
    }

    void Start()
    {
        SetPieceMaterials();
    }

    public void SetPieceType(piece_type t)
    {
        boardpiece_type = t;
    }

    public piece_type GetPieceType()
    {
        return boardpiece_type;
    }

    public void SetPieceTeam(GameLogic.teams t)
    {
        boardpiece_team = t;
    }

    public GameLogic.teams GetPieceTeam()
    {
        return boardpiece_team;
    }

    /// <summary>
    /// A counter of zero wakes the piece. Otherwise the piece stays asleep and the counter drops by
    /// one. Example: after SleepForTurns(1), the first call lowers 1 to 0 and the piece stays
    /// asleep, and the second call wakes it.
    /// </summary>
    public void TryWakeUp()
    {
        if (turns_left_to_sleep == 0)
        {
            awake = true;
            boardpiece_sleep_sprite.SetActive(false);
            GetComponent<CatAudioManager>().SetCatState(CatAudioManager.CatSFXState.Awake);
        }
        else
        {
            awake = false;
            turns_left_to_sleep--;
        }
    }

    public bool IsAwake()
    {
        return awake;
    }

    public void SleepForTurns(uint n_turns)
    {
        awake = false;

        turns_left_to_sleep = n_turns;
        boardpiece_sleep_sprite.SetActive(true);
        GetComponent<CatAudioManager>().SetCatState(CatAudioManager.CatSFXState.Sleep);
    }

    public GameObject GetMesh()
    {
        return boardpiece_mesh;
    }

    void SetPieceMaterials()
    {
        Material lightMat;
        Material darkMat;

        if (boardpiece_team == GameLogic.teams.ATTACK)
        {
            lightMat = lightPinkMat;
            darkMat = darkPinkMat;
        }
        else
        {
            lightMat = lightGreenMat;
            darkMat = darkGreenMat;
        }

        //dark areas
        foreach (GameObject g in darkAreas)
            g.GetComponent<Renderer>().material = darkMat;

        //light areas
        foreach (GameObject g in lightAreas)
            g.GetComponent<Renderer>().material = lightMat;
    }

    /// <summary>
    /// Replaces the material on every renderer under this object, including the dark and light
    /// areas that Start coloured.
    /// </summary>
    public void SetMaterialToMesh(Material mat)
    {
        Renderer[] meshRenderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in meshRenderers)
        {
            renderer.material = mat;
        }
    }
}
