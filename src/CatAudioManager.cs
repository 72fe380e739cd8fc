using AK.Wwise;
using UnityEngine;
using Event = AK.Wwise.Event;

/// <summary>
/// Per-cat emitter: switches and ambience are set on this object, so each cat can sound asleep or
/// awake on its own.
/// </summary>
public class CatAudioManager : MonoBehaviour
{
    /// <summary>
    /// The cat's sleep or awake state.
    /// </summary>
    public enum CatSFXState
    {
        Sleep,
        Awake,
    }

    /// <summary>
    /// Cat environmental SFX event.
    /// </summary>
    [SerializeField] private Event catAmbienceEvent = new Event();

    [Header("Switches")]
    /// <summary>
    /// Switch to control the cat's state.
    /// </summary>
    /// <param name="Awake">The cat is awake.</param>
    /// <param name="Sleep">The cat is sleeping.</param>
    [SerializeField] private Switch catAwakeSwitch = new Switch();
    [SerializeField] private Switch catSleepSwitch = new Switch();

    /// <summary>
    /// Sets cat to sleep or awake state.
    /// </summary>
    public void SetCatState(CatSFXState state)
    {
        // Awake and sleep are two separate Switch assets rather than one switch with two values.
        switch (state)
        {
            case CatSFXState.Awake:
                catAwakeSwitch.SetValue(gameObject);
                break;
            case CatSFXState.Sleep:
                catSleepSwitch.SetValue(gameObject);
                break;
        }
    }

    /// <summary>
    /// Play cat ambience.
    /// </summary>
    void Start()
    {
        // Ambience starts once on Start; later switch changes alter how it sounds without
        // reposting.
        catAmbienceEvent.Post(gameObject);
    }
}
