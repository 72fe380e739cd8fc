using AK.Wwise;
using UnityEngine;
using Event = AK.Wwise.Event;

/// <summary>
/// Music is driven by global Wwise States, so any caller changes the one shared music mix.
/// </summary>
public class MusicWrapper : MonoBehaviour
{
    /// <summary>
    /// The music state. Pretty self explanatory.
    /// </summary>
    public enum MusicState
    {
        Title,
        Menu,
        InGame_Calm,
        InGame_Active,
        InGame_Intense,
        InGame_End,
    }

    /// <summary>
    /// Global volume of the music bus.
    /// </summary>
    public float Volume
    {
        // Reads and writes the RTPC globally, not per object, so it applies to the whole music
        // bus.
        get => musicBusVolume.GetGlobalValue();
        set => musicBusVolume.SetGlobalValue(value);
    }

    /// <summary>
    /// Event that inits the music memory.
    /// </summary>
    public Event initMusicEvent;

    /// <summary>
    /// Shows the music bus volume that's being sent to Wwise.
    /// </summary>
    [SerializeField] private RTPC musicBusVolume = new RTPC();

    [Header("Menus")]
    /// <summary>
    /// State of title music.
    /// </summary>
    [SerializeField] private State title = new State();

    /// <summary>
    /// State of menu music.
    /// </summary>
    [SerializeField] private State menu = new State();

    [Header("InGame")]
    /// <summary>
    /// State of calm in-game music.
    /// </summary>
    [SerializeField] private State calm = new State();

    /// <summary>
    /// State of active in-game music.
    /// </summary>
    [SerializeField] private State active = new State();

    /// <summary>
    /// State of intense in-game music.
    /// </summary>
    [SerializeField] private State intense = new State();

    /// <summary>
    /// State of in-game end music.
    /// </summary>
    [SerializeField] private State end = new State();

    /// <summary>
    /// Changes the music state, progressing the game forward.
    /// </summary>
    public void AdvanceTo(MusicState enumState)
    {
        // Menu is the fallback, so MusicState.Menu and any unlisted value both end up on the menu
        // state.
        State state;

        switch (enumState)
        {
            case MusicState.Title:
                state = title;
                break;
            case MusicState.InGame_Calm:
                state = calm;
                break;
            case MusicState.InGame_Active:
                state = active;
                break;
            case MusicState.InGame_Intense:
                state = intense;
                break;
            case MusicState.InGame_End:
                state = end;
                break;
            default:
                state = menu;
                break;
        }

        // State set globally with no game object; it takes effect on whatever music the init event
        // started.
        state.SetValue();
    }

    /// <summary>
    /// Initializes the music memory.
    /// </summary>
    private void Start()
    {
        // The init event must be posted before states matter; posting it on Start keeps it tied to
        // this object.
        initMusicEvent.Post(gameObject);
    }
}
