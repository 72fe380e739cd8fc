/*
 * Plays each game job end to end as an xUnit test. A test opens the main menu or a level, feeds
 * scripted input strings through Play.Run (buttons, square clicks, waits, keys, axes, mouse
 * positions), then checks scene names, private fields read through View.Read, and the audio state
 * held in the AudioEngine statics. Those statics last for the whole process, so the bank test
 * clears them with AudioEngine.Reset before it seeds an RTPC. Each [Theory] row runs as a separate
 * test.
 */
using System;
using System.Linq;
using AK.Wwise;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// One test for each job of shared/JOBS.md, played through the example host.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Reads a private Slider field of the first MainMenu found; with no MainMenu in the scene,
    /// indexing the empty array throws, so call it only while the menu scene is active.
    /// </summary>
    private static float SliderValue(string field) => View.Read<Slider>(Object.FindObjectsOfType<MainMenu>()[0], field).value;

    [Fact]
    public void MainMenuLoadsTheBankOncePostsTheInitEventsAndShowsTheBusVolumes()
    {
        // Both resets come before Host.Start so that the bank list, post counts and RTPCs start
        // empty. The seeded 0.7 must already be set when the menu starts for the music slider to
        // show it.
        EngineHost.Reset();
        AudioEngine.Reset();
        AudioEngine.rtpc_values["musicBusVolume"] = 0.7f;
        Host.Start();
        // loaded_banks is a list, so a second load of the same bank would add a second "Main"
        // entry and fail this equality.
        Assert.Equal(new[] { "Main" }, AudioEngine.loaded_banks);
        Assert.Equal(1, Play.Posts("initMusicEvent"));
        Assert.Equal(1, Play.Posts("initSFXEvent"));
        Assert.Equal(0.7f, SliderValue("musicSlider"));
    }

    [Fact]
    public void MenuButtonsLoadTheirScenesWithMenuMusicAndKeepOneAudioObject()
    {
        Play.Menu();
        Play.Run("button LoadGameSelection");
        Assert.Equal("GameSelection", SceneManager.GetActiveScene().name);
        // The music state is expected to be "menu" in GameSelection and to return to "title" once
        // the main menu loads again.
        Assert.Equal("menu", AudioEngine.music_state);
        Play.Run("button LoadCredits");
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
        Play.Run("button LoadMenu");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal("title", AudioEngine.music_state);
        // After three scene loads there is still one AudioManager and one bank entry. Each of the
        // three button presses posts uiEvent once, giving 3.
        Assert.Single(Object.FindObjectsOfType<AudioManager>());
        Assert.Equal(new[] { "Main" }, AudioEngine.loaded_banks);
        Assert.Equal(3, Play.Posts("uiEvent"));
    }

    [Fact]
    public void GameModeMovesItsIndicatorAndAnUnknownNameChangesNothing()
    {
        Play.Menu();
        // "queen" in lower case is not a known mode, so the mode stays QUEEN and the indicator
        // keeps the x it took for Queen.
        Play.Run("button LoadGameSelection", "button GameMode Queen", "button GameMode queen");
        Assert.Equal(StaticGameMode.piece_type.QUEEN, StaticGameMode.GetGameMode());
        Assert.Equal(225, View.Read<GameObject>(Object.FindObjectsOfType<MainMenu>()[0], "gameModeIndicator").transform.localPosition.x);
    }

    [Fact]
    public void SelectLevelMovesItsIndicatorAndAnUnknownLevelKeepsTheLevel()
    {
        Play.Menu();
        // Level 3 is unknown, so the level stays 2. StartGame then loads S_Gameboard, the same
        // scene the theory expects for level 2.
        Play.Run("button LoadGameSelection", "button SelectLevel 2", "button SelectLevel 3");
        Assert.Equal(75, View.Read<GameObject>(Object.FindObjectsOfType<MainMenu>()[0], "levelIndicator").transform.localPosition.x);
        Play.Run("button StartGame");
        Assert.Equal("S_Gameboard", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void VolumeSlidersSetTheBusRtpcsAndShowThemAgain()
    {
        Play.Menu();
        // Loading the menu again makes the sliders read their values back from the RTPCs. Indexing
        // rtpc_values throws KeyNotFoundException if the slider never set "musicBusVolume".
        Play.Run("button MusicVolumeSlider 0.3", "button SfxVolumeSlider 0.8", "button LoadMenu");
        Assert.Equal(0.3f, AudioEngine.rtpc_values["musicBusVolume"]);
        Assert.Equal(0.8f, SliderValue("sfxSlider"));
        Assert.Equal(0.3f, SliderValue("musicSlider"));
    }

    [Fact]
    public void OpenLinkOpensOnlyLongerUrlsAndQuitAsksTheProgramToQuit()
    {
        Play.Menu();
        // A one-character argument opens nothing, so opened_url stays null until the full URL is
        // passed.
        Play.Run("button OpenLink x");
        Assert.Null(Application.opened_url);
        Play.Run("button OpenLink https://example.org", "button QuitGame");
        Assert.Equal("https://example.org", Application.opened_url);
        Assert.True(Application.quit_requested);
    }

    [Theory]
    [InlineData(1, "S_Gameboard2", "PPPKPPPP", "pppkpppp")]
    [InlineData(2, "S_Gameboard", "RNBQKBNR", "rnbqkbnr")]
    public void StartGameLoadsTheSelectedLevelForPlayerOne(int level, string scene, string rank1, string rank8)
    {
        Play.Menu();
        // Rook mode is used with each level. Level 1 expects S_Gameboard2 with a king among pawns
        // on the back ranks; level 2 expects S_Gameboard with the full set. Rank 5 is expected
        // empty.
        Play.Run("button GameMode Rook", "button SelectLevel " + level, "button StartGame");
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.Equal("calm", AudioEngine.music_state);
        Assert.Equal(64, Play.Board.GetTiles().Length);
        Assert.Equal(new[] { rank1, "PPPPPPPP", "........", "pppppppp", rank8 }, new[] { 1, 2, 5, 7, 8 }.Select(Play.Rank));
        Assert.Equal("1", Play.Text("playerNumber"));
        Assert.True(Play.Shown("pinkContainer") && !Play.Shown("greenContainer"));
        Assert.Equal("30", Play.Time);
        GameObject icon = View.Read<GameObject[]>(UI_Controller.Instance, "piecesArray").Single(i => i.activeSelf);
        Assert.Equal("RookIcon", icon.name);
        // Colour components are divided by 255 to put them in Unity's 0–1 range.
        Assert.Equal(new Color(1, 217 / 255f, 252 / 255f), icon.GetComponent<Image>().color);
    }

    [Fact]
    public void ClickSelectsAnAwakePieceOfThePlayerOnTurnAndOtherClicksClearIt()
    {
        Play.Level(2);
        // Clicking e2 highlights e3 and e4 and posts catSelectEvent once. Clicking e7, a piece of
        // the other side, clears the selection, and so does clicking e5, a square that is not
        // highlighted.
        Play.Run("click e2");
        Assert.Equal("e3 e4", View.Highlights());
        Assert.Equal(new[] { "e2" }, Play.Markers);
        Assert.Equal(1, Play.Posts("catSelectEvent"));
        Play.Run("click e7");
        Assert.Equal("", View.Highlights());
        Play.Run("click e2", "click e5");
        Assert.Equal("", View.Highlights());
    }

    [Fact]
    public void AMovedPieceSleepsThroughItsPlayersNextTurnWhileTheTurnPasses()
    {
        Play.Level(2);
        // Waiting 5 seconds before the move shows that the clock starts again at 30 for player 2.
        Play.Run("wait 5", "click e2", "click e4", "wait 0.1");
        BoardPiece pawn = Play.Piece("e4");
        Assert.Null(Play.Piece("e2"));
        Assert.False(pawn.IsAwake());
        Assert.True(View.Read<GameObject>(pawn, "boardpiece_sleep_sprite").activeSelf);
        Assert.Equal("2", Play.Text("playerNumber"));
        Assert.True(Play.Shown("greenContainer") && !Play.Shown("pinkContainer"));
        Assert.Equal("30", Play.Time);
        // Player 2 moves e7 to e5, then clicks the sleeping e4 pawn, which must highlight nothing.
        // Player 1 then spends their next turn on d2 to d3, after which the e4 pawn wakes.
        Play.Run("click e7", "click e5", "click e4");
        Assert.Equal("", View.Highlights());
        Play.Run("click d2", "click d3");
        Assert.True(pawn.IsAwake());
        Assert.False(View.Read<GameObject>(pawn, "boardpiece_sleep_sprite").activeSelf);
    }

    [Fact]
    public void ACaptureGivesOneMoreMoveAndTheMusicRisesWithTheLosses()
    {
        Play.Menu();
        Play.Run("button GameMode Queen", "button SelectLevel 2", "button StartGame");
        // Five pieces are kept, and the c7 and g7 pawns are moved to c3 and g3. The d2 pawn takes
        // c3, so 5 − 1 = 4 pieces remain, and in Queen mode the capturing pawn becomes a queen.
        Play.Arrange("c7-c3 g7-g3", keep: "e1 d2 f2 c7 g7");
        Play.Run("click d2", "click c3");
        BoardPiece queen = Play.Piece("c3");
        Assert.Equal(BoardPiece.piece_type.QUEEN, queen.GetPieceType());
        Assert.Equal(GameLogic.teams.ATTACK, queen.GetPieceTeam());
        Assert.Equal(4, Object.FindObjectsOfType<BoardPiece>().Length);
        Assert.Equal("1", Play.Text("playerNumber"));
        Assert.True(Play.Shown("pinkOneMore"));
        Assert.Equal(1, Play.Posts("catFightEvent"));
        Assert.Equal("active", AudioEngine.music_state);
        // The piece that just moved sleeps: a square that was highlighted for it takes nothing.
        Play.Run("click d3", "wait 1.1");
        Assert.Null(Play.Piece("d3"));
        Assert.False(Play.Shown("pinkOneMore"));
        // The second loss, f2 taking g3, raises the music state from "active" to "intense".
        Play.Run("click f2", "click g3");
        Assert.Equal("intense", AudioEngine.music_state);
    }

    [Fact]
    public void CapturingTheKingWinsAndTheBoardTakesNoMoreMoves()
    {
        Play.Level(2);
        // Only the e1 and e8 kings and the d2 pawn remain, with e8 moved to c3. After d2 takes the
        // king, clicking e1 must not select it, so catSelectEvent stays at the single post from
        // d2.
        Play.Arrange("e8-c3", keep: "e1 d2 e8");
        Play.Run("click d2", "click c3", "click e1");
        Assert.True(Play.Shown("playerWin"));
        Assert.Equal("Player 1 Wins", Play.Text("playerWinText"));
        Assert.Equal("end", AudioEngine.music_state);
        Assert.Equal(1, Play.Posts("catSelectEvent"));
    }

    [Fact]
    public void TheTimerCountsDownRoundedUpAndPassesTheTurnAtZero()
    {
        Play.Level(2);
        // The display rounds up. After 0.5 s the remaining 29.5 shows 30. After 1.5 s in total,
        // 28.5 shows 29. After 30.5 s the time runs out, the turn passes, and the clock shows 30
        // again.
        Play.Run("wait 0.5");
        Assert.Equal("30", Play.Time);
        Play.Run("wait 1");
        Assert.Equal("29", Play.Time);
        Play.Run("wait 29");
        Assert.Equal("2", Play.Text("playerNumber"));
        Assert.Equal("30", Play.Time);
        // A pawn that sat out its player's next turn on time wakes for the turn after it.
        Play.Run("click e7", "click e5", "click d2", "click d4", "click d7", "click d6", "wait 31", "click c7", "click c6");
        Assert.True(Play.Piece("d4").IsAwake());
    }

    [Fact]
    public void EscapePausesTimeAndBoardUntilPressedAgainAndTheMenuButtonRestartsTime()
    {
        Play.Level(2);
        // While paused, the 2-second wait leaves the clock at 29 and the click on e2 highlights
        // nothing.
        Play.Run("wait 1", "key Escape", "wait 2", "click e2");
        Assert.True(Play.Shown("pauseMenu"));
        Assert.Equal("29", Play.Time);
        Assert.Equal("", View.Highlights());
        Play.Run("key Escape");
        Assert.False(Play.Shown("pauseMenu"));
        // Leaving through the pause menu must put Time.timeScale back to 1, or the next scene
        // would stay frozen.
        Play.Run("key Escape", "button LoadMenu");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void CameraZoomsWithinItsFieldOfViewTurnsWithInputAndToTheOtherSideOnATurnChange()
    {
        Play.Level(2);
        Transform rig = Object.FindObjectsOfType<CameraController>()[0].transform;
        // Scrolling with Vertical −1 for 3 seconds must stop at 35 degrees, and Vertical +1 must
        // stop at 20. The ranges allow a little overshoot on one side.
        Play.Run("axis \"Mouse ScrollWheel\" -0.1", "axis Vertical -1", "wait 3");
        Assert.InRange(Camera.main.fieldOfView, 34.9f, 35);
        Play.Run("axis Vertical 1", "wait 3");
        Assert.InRange(Camera.main.fieldOfView, 20, 20.1f);
        Play.Run("axis Vertical 0", "axis \"Mouse ScrollWheel\" 0", "axis Horizontal 1", "wait 2");
        Assert.Equal(-80, rig.eulerAngles.y);
        // After the move passes the turn, the yaw input is held at 1, yet the rig must still turn
        // toward the other side.
        Play.Run("axis Horizontal 0", "click e2", "click e4", "axis Horizontal 1", "wait 1");
        // Turning from -80 the short way to the other side (180), with the yaw input locked.
        Assert.InRange(rig.eulerAngles.y, -170, -130);
        Assert.InRange(Camera.main.fieldOfView, 25, 35);
        Assert.Equal(1, AudioEngine.rtpc_values["cameraDistance"]);
        Assert.InRange(AudioEngine.rtpc_values["windSpeed"], 0.01f, 1);
    }

    [Fact]
    public void HoverHighlightFollowsTheSquareUnderTheMouseInTheColourOfThePlayerOnTurn()
    {
        Play.Level(2);
        GameObject hover = View.Read<GameObject>(Play.Board.GetComponent<GameLogic>(), "prefab_highlight");
        Play.Run("mouse 965 535");
        Assert.Equal("e4", View.SquareAt(hover.transform.position));
        Assert.Equal("SplashPink", hover.GetComponentInChildren<SpriteRenderer>().material.name);
        Play.Run("mouse 0 0");
        Assert.False(hover.activeSelf);
        Play.Run("click e2", "click e4", "mouse 975 545");
        Assert.True(hover.activeSelf);
        Assert.Equal("SplashGreen", hover.GetComponentInChildren<SpriteRenderer>().material.name);
    }

    [Fact]
    public void BackdropTurnsUpToSixDegreesAgainstTheMouse()
    {
        Play.Level(2);
        Play.Run("mouse 1920 540", "wait 5");
        Assert.InRange(Object.FindObjectsOfType<BackgroundCheckerboardMouseFollow>()[0].transform.eulerAngles.y, -6, -5.99f);
    }

    [Fact]
    public void SleepSpriteFacesTheCamera()
    {
        Play.Level(2);
        Play.Run("click e2", "click e4", "wait 0.1");
        Transform sprite = View.Read<GameObject>(Play.Piece("e4"), "boardpiece_sleep_sprite").transform;
        Vector3 to_camera = Camera.main.transform.position - sprite.position;
        // Atan2(x, z) gives the yaw of the direction to the camera, measured from +z toward +x. It
        // is converted from radians to degrees and compared to 3 decimal places.
        Assert.Equal(Math.Atan2(to_camera.x, to_camera.z) * 180 / Math.PI, sprite.eulerAngles.y, 3);
    }

    [Fact]
    public void SelectionMarkerRaysRiseWhileShownAndSinkAwayAfterANewSelection()
    {
        Play.Level(2);
        Play.Run("click e2", "wait 1");
        Transform ray = View.Read<Transform>(Object.FindObjectsOfType<BoardPieceSelection>()[0], "godRay");
        // The ray is at −8 while the marker is shown and is expected at −9 half a second after d2
        // is selected. Four seconds later only the d2 marker remains.
        Assert.Equal(-8, ray.localPosition.y, 3);
        Play.Run("click d2", "wait 0.5");
        Assert.Equal(-9, ray.localPosition.y, 3);
        Play.Run("wait 4");
        Assert.Equal(new[] { "d2" }, Play.Markers);
    }

    [Fact]
    public void SuddenDeathNoticeShowsForTwoSecondsOrUntilTheTurnChanges()
    {
        Play.Level(2);
        Play.Run("button SuddenDeathUI");
        Assert.True(Play.Shown("suddenDeath"));
        // 2.1 seconds outlasts the two-second notice. The second notice must go as soon as the e2
        // to e4 move changes the turn.
        Play.Run("wait 2.1");
        Assert.False(Play.Shown("suddenDeath"));
        Play.Run("button SuddenDeathUI", "click e2", "click e4");
        Assert.False(Play.Shown("suddenDeath"));
    }

    [Theory]
    [InlineData(1)] // king and pawns
    [InlineData(2)] // the full set
    public void RegenerateBoardRebuildsTheStartingLayoutWithNoOldPieceLeft(int level)
    {
        Play.Level(level);
        Play.Arrange("d7-d3");
        // The pawn that captures becomes a bishop, which goes with the old set too.
        Play.Run("click e2", "click d3", "menu Regenerate Board");
        // The expected 32 pieces, the count of a fresh set, show that the promoted capturer and
        // the captured pawn did not survive the rebuild. The 64 tiles show that no old tile was
        // left either.
        Assert.Equal(32, Object.FindObjectsOfType<BoardPiece>().Length);
        Assert.Equal(64, Object.FindObjectsOfType<BoardTile>().Length);
        Assert.Equal(new[] { "PPPPPPPP", "........", "pppppppp" }, new[] { 2, 3, 7 }.Select(Play.Rank));
    }

    [Fact]
    public void EachCatPostsItsAmbienceOnceAndItsSwitchFollowsSleep()
    {
        Play.Level(2);
        Play.Run("wait 0.1");
        // One ambience post for each of the 32 pieces within the first 0.1 seconds. Each piece's
        // switch is expected to be awake until it moves.
        Assert.Equal(32, Play.Posts("catAmbienceEvent"));
        Assert.All(Object.FindObjectsOfType<BoardPiece>(), p => Assert.Equal("catAwakeSwitch", AudioEngine.switches[p.gameObject]));
        Play.Run("click e2", "click e4");
        Assert.Equal("catSleepSwitch", AudioEngine.switches[Play.Piece("e4").gameObject]);
    }
}
