/*
 * Handles menu buttons: scene changes with matching music states, game-mode and level choice,
 * external links and volume sliders. The level choice is kept in this instance and read by
 * StartGame. The game mode goes to the static StaticGameMode, so it outlives the scene load. Each
 * button plays a UI click when an AudioManager exists, and the volume handlers only write when one
 * exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    [SerializeField] private GameObject levelIndicator;
    [SerializeField] private GameObject gameModeIndicator;
    [SerializeField] private Slider sfxSlider;
    [SerializeField] private Slider musicSlider;

    /// <summary>
    /// Matches level 1 in SelectLevel, so StartGame works without a level click.
    /// </summary>
    private string selectedLevel = "S_Gameboard2";

    private void Start()
    {
        SetSliderValues();
    }

    public void QuitGame()
    {
        PlayUISound();
        Application.Quit();
    }

    public void LoadMenu()
    {
        // LoadScene switches scenes at the end of the frame, so the music and sound calls after it
        // still run.
        SceneManager.LoadScene("MainMenu");
        if (AudioManager.Instance != null) AudioManager.Instance.MusicWrapper.AdvanceTo(MusicWrapper.MusicState.Title);
        // Time.timeScale is global, so this resets it to 1 in case an earlier scene changed it.
        Time.timeScale = 1;
        PlayUISound();
    }

    public void LoadGameSelection()
    {
        SceneManager.LoadScene("GameSelection");
        if (AudioManager.Instance != null) AudioManager.Instance.MusicWrapper.AdvanceTo(MusicWrapper.MusicState.Menu);
        PlayUISound();
    }

    public void LoadCredits()
    {
        SceneManager.LoadScene("Credits");
        if (AudioManager.Instance != null) AudioManager.Instance.MusicWrapper.AdvanceTo(MusicWrapper.MusicState.Menu);
        PlayUISound();
    }

    /// <summary>
    /// Unknown names change nothing but still play the click sound. The indicator moves to the
    /// chosen button's x position, and these are 150 apart.
    /// </summary>
    public void GameMode(string pieceName)
    {
        switch (pieceName)
        {
            case "Bishop":
                StaticGameMode.SetGameMode(StaticGameMode.piece_type.BISHOP);
                gameModeIndicator.transform.localPosition = new Vector3(-225, 120, 0);
                break;
            case "Knight":
                StaticGameMode.SetGameMode(StaticGameMode.piece_type.KNIGHT);
                gameModeIndicator.transform.localPosition = new Vector3(-75, 120, 0);
                break;
            case "Rook":
                StaticGameMode.SetGameMode(StaticGameMode.piece_type.ROOK);
                gameModeIndicator.transform.localPosition = new Vector3(75, 120, 0);
                break;
            case "Queen":
                StaticGameMode.SetGameMode(StaticGameMode.piece_type.QUEEN);
                gameModeIndicator.transform.localPosition = new Vector3(225, 120, 0);
                break;
        }
        PlayUISound();
    }

    public void StartGame()
    {
        SceneManager.LoadScene(selectedLevel);
        if (AudioManager.Instance != null) AudioManager.Instance.MusicWrapper.AdvanceTo(MusicWrapper.MusicState.InGame_Calm);
        PlayUISound();
    }

    /// <summary>
    /// Only 1 and 2 are mapped; any other value keeps the current level.
    /// </summary>
    public void SelectLevel(int levelInt)
    {
        switch (levelInt)
        {
            case 1:
                selectedLevel = "S_Gameboard2";
                levelIndicator.transform.localPosition = new Vector3(-75, -40, 0);
                break;
            case 2:
                selectedLevel = "S_Gameboard";
                levelIndicator.transform.localPosition = new Vector3(75, -40, 0);
                break;
            default:
                break;
        }
        PlayUISound();
    }

    public void OpenLink(string url)
    {
        // Strings of zero or one character are ignored.
        if (url.Length > 1)
            Application.OpenURL(url);
        PlayUISound();
    }

    private void SetSliderValues()
    {
        // Shows the current wrapper volumes, or 0.5 when no AudioManager exists. Sliders that are
        // null are skipped.
        if (sfxSlider != null)
        {
            if (AudioManager.Instance != null)
                sfxSlider.value = AudioManager.Instance.SFXWrapper.Volume;
            else
                sfxSlider.value = 0.5f;
        }

        if (musicSlider != null)
        {
            if (AudioManager.Instance != null)
                musicSlider.value = AudioManager.Instance.MusicWrapper.Volume;
            else
                musicSlider.value = 0.5f;
        }
    }

    private void PlayUISound()
    {
        if (AudioManager.Instance != null) AudioManager.Instance.SFXWrapper.PlayGlobalSFX(SFXWrapper.GlobalSFX.UI);
    }

    /// <summary>
    /// Without an AudioManager, the slider value is dropped.
    /// </summary>
    public void MusicVolumeSlider(float volume)
    {
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.MusicWrapper.Volume = volume;
        }
    }

    public void SfxVolumeSlider(float volume)
    {
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.SFXWrapper.Volume = volume;
        }
    }
}
