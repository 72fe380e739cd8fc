using AK.Wwise;
using UnityEngine;
using Event = AK.Wwise.Event;

/// <summary>
/// Sends Wwise events and RTPCs that aren't actively controlled by other scripts.
/// </summary>
public class SFXWrapper : MonoBehaviour
{
    /// <summary>
    /// Each value maps to one serialized event in PlayGlobalSFX; adding a value without a case
    /// plays nothing.
    /// </summary>
    public enum GlobalSFX
    {
        CatSelect,
        CatDeselect,
        CatFight,
        UI,
    }

    /// <summary>
    /// Global SFX bus volume.
    /// </summary>
    public float Volume
    {
        // Global RTPC, so this volume affects all SFX regardless of which object posted them.
        get => sfxBusVolume.GetGlobalValue();
        set => sfxBusVolume.SetGlobalValue(value);
    }

    /// <summary>
    /// Event that initalizes SFX memory.
    /// </summary>
    [Header("Events")]
    [SerializeField]
    private Event initSFXEvent;

    [Header("RTPCs")]
    /// <summary>
    /// Wind speed RTPC.
    /// </summary>
    [SerializeField]
    private RTPC windSpeed = new RTPC();

    /// <summary>
    /// Camera distance RTPC.
    /// </summary>
    [SerializeField]
    private RTPC cameraDistance = new RTPC();

    /// <summary>
    /// Shows the SFX bus volume being sent to Wwise.
    /// </summary>
    [SerializeField]
    private RTPC sfxBusVolume = new RTPC();

    /// <summary>
    /// Updates wind speed.
    /// </summary>
    public void UpdateWindSpeed(float speed)
    {
        // Global RTPC; the speed range is whatever the Wwise project defines.
        windSpeed.SetGlobalValue(speed);
    }

    /// <summary>
    /// Updates the camera's distance (0-1).
    /// </summary>
    public void UpdateCameraDistance(float zoom01)
    {
        // Expected in 0 to 1; values outside that are passed to Wwise unchanged.
        cameraDistance.SetGlobalValue(zoom01);
    }

    [SerializeField] private Event catSelectEvent, catDeselectEvent,
                                   catFightEvent, uiEvent;

    [SerializeField] private Event cameraZoomStart, cameraZoomStop;

    /// <summary>
    /// Plays a certain in-game SFX. Not meant to be used for ambience or random ones.
    /// </summary>
    public void PlayGlobalSFX(GlobalSFX sfx)
    {
        // All global SFX post on this object, so they share its position and lifetime.
        switch (sfx)
        {
            case GlobalSFX.CatSelect:
                catSelectEvent.Post(gameObject);
                break;
            case GlobalSFX.CatDeselect:
                catDeselectEvent.Post(gameObject);
                break;
            case GlobalSFX.CatFight:
                catFightEvent.Post(gameObject);
                break;
            case GlobalSFX.UI:
                uiEvent.Post(gameObject);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Initializes the SFX memory.
    /// </summary>
    private void Start()
    {
        // Posted on Start so SFX memory is ready before gameplay posts its events.
        initSFXEvent.Post(gameObject);
    }
}
