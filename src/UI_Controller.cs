/*
 * Drives the in-game HUD for a two-player turn game. It tracks whose turn it is, shows that
 * player's colored panel and the selected piece icon, and flashes extra-move and sudden-death
 * banners. It also shows the winner, the pause menu and the countdown. Turn state lives only in
 * currentPlayer, which SwapPlayerUI flips and the other methods read. Awake must pick the piece
 * icon before either panel is shown, because showing a panel tints that icon.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static GameLogic;

public class UI_Controller : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. A second controller that wakes while another is registered destroys its own
    /// component rather than replacing this reference.
    /// </summary>
    public static UI_Controller Instance;

    private enum Player
    {
        Player1,
        Player2
    }

    /// <summary>
    /// Defaults to Player1, which matches the pink panel Awake shows first.
    /// </summary>
    private Player currentPlayer;

    [SerializeField]
    private TextMeshProUGUI playerNumber;
    [SerializeField]
    private GameObject greenContainer;
    [SerializeField]
    private GameObject pinkContainer;
    [SerializeField]
    private GameObject greenOneMore;
    [SerializeField]
    private GameObject pinkOneMore;
    [SerializeField]
    private GameObject suddenDeath;
    [SerializeField]
    private GameObject pauseMenu;
    [SerializeField]
    private GameObject playerWin;
    [SerializeField]
    TextMeshProUGUI playerWinText;
    [SerializeField]
    GameObject[] piecesArray;

    [SerializeField] GameObject timeLeftObject;

    /// <summary>
    /// The one entry of piecesArray left active, whose Image is retinted to the current player's
    /// color on each swap.
    /// </summary>
    private GameObject visiblePiece;

    private Color greenColor;
    private Color pinkColor;

    private bool pausemenu_active;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
        }
        else
        {
            Instance = this;
        }

        // Pink marks player 1 and green player 2, matching the panel visibility methods and
        // GetUIColor.
        ColorUtility.TryParseHtmlString("#AAFDA6", out greenColor);
        ColorUtility.TryParseHtmlString("#FFD9FC", out pinkColor);

        // Must run before the visibility calls, since they write to visiblePiece's Image
        // component.
        VisibleChessPiece();
        PinkUIVisibility(true);
        GreenUIVisibility(false);
    }

    /// <summary>
    /// Flips based on currentPlayer alone, and any sudden-death banner is hidden on each swap. The
    /// early returns keep the second check from reversing the flip just made.
    /// </summary>
    public void SwapPlayerUI(GameLogic.teams player)
    {
        suddenDeath.SetActive(false);

        if (currentPlayer == Player.Player1)
        {
            GreenUIVisibility(true);
            PinkUIVisibility(false);

            currentPlayer = Player.Player2;
            return;
        }

        if (currentPlayer == Player.Player2)
        {
            PinkUIVisibility(true);
            GreenUIVisibility(false);

            currentPlayer = Player.Player1;
            return;
        }
    }

    private void PinkUIVisibility(bool visible)
    {
        pinkContainer.SetActive(visible);

        if (visible)
        {
            visiblePiece.GetComponent<Image>().color = pinkColor;
            playerNumber.text = "1";
        }
        else
        {
            // Hiding a panel also clears its extra-move banner so it cannot linger into the other
            // player's turn.
            pinkOneMore.SetActive(false);
        }
    }

    private void GreenUIVisibility(bool visible)
    {
        greenContainer.SetActive(visible);

        if (visible)
        {
            visiblePiece.GetComponent<Image>().color = greenColor;
            playerNumber.text = "2";
        }
        else
        {
            greenOneMore.SetActive(false);
        }
    }

    public void ExtraMoveUI()
    {
        if (currentPlayer == Player.Player1)
        {
            pinkOneMore.SetActive(true);
            StartCoroutine(SetInactiveTimer(pinkOneMore, 1f));
        }

        if (currentPlayer == Player.Player2)
        {
            greenOneMore.SetActive(true);
            StartCoroutine(SetInactiveTimer(greenOneMore, 1f));
        }
    }

    public void SuddenDeathUI()
    {
        suddenDeath.SetActive(true);
        StartCoroutine(SetInactiveTimer(suddenDeath, 2f));
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so while the pause menu sets timeScale to 0 the object
    /// stays visible.
    /// </summary>
    private IEnumerator SetInactiveTimer(GameObject thisObject, float time)
    {
        yield return new WaitForSeconds(time);
        thisObject.SetActive(false);
    }

    /// <summary>
    /// Maps the chosen mode to an icon by index, so piecesArray must be ordered bishop, knight,
    /// rook, queen. It then hides every icon and reactivates only the chosen one.
    /// </summary>
    private void VisibleChessPiece()
    {
        StaticGameMode.piece_type chosenPiece = StaticGameMode.GetGameMode();
        switch (chosenPiece)
        {
            case StaticGameMode.piece_type.BISHOP:
                visiblePiece = piecesArray[0];
                break;
            case StaticGameMode.piece_type.KNIGHT:
                visiblePiece = piecesArray[1];
                break;
            case StaticGameMode.piece_type.ROOK:
                visiblePiece = piecesArray[2];
                break;
            case StaticGameMode.piece_type.QUEEN:
                visiblePiece = piecesArray[3];
                break;
        }
        foreach (GameObject piece in piecesArray)
        {
            piece.SetActive(false);
        }
        visiblePiece.SetActive(true);
    }

    /// <summary>
    /// Clears transient banners first so they do not overlap the result. For example, winner 2
    /// shows "Player 2 Wins".
    /// </summary>
    public void PlayerWinsUI(int winner)
    {
        suddenDeath.SetActive(false);
        pinkOneMore.SetActive(false);
        greenOneMore.SetActive(false);
        playerWinText.text = "Player " + winner.ToString() + " Wins";
        playerWin.SetActive(true);
    }

    public string GetUIColor()
    {
        if (currentPlayer == Player.Player1)
        {
            return "Pink";
        }

        if (currentPlayer == Player.Player2)
        {
            return "Green";
        }
        return "";
    }

    public void TogglePauseMenu()
    {
        pausemenu_active = !pausemenu_active;

        // Setting timeScale to 0 freezes scaled time, including pending banner timers, while the
        // menu is open.
        if (pausemenu_active) { Time.timeScale = 0; }
        else { Time.timeScale = 1; }
        pauseMenu.SetActive(pausemenu_active);

    }

    public bool IsPauseMenuActive()
    {
        return pausemenu_active;
    }

    public void UpdateTimeText(float new_time)
    {
        // Truncates and then adds one so the display counts down to 1 rather than 0. For example,
        // 4.3 shows 5 and 0.2 shows 1.
        int seconds_left = ((int)new_time) + 1;
        timeLeftObject.GetComponent<TextMeshProUGUI>().text = seconds_left.ToString();
    }
}
