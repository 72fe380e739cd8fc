using AK.Wwise;
using UnityEngine;

/// <summary>
/// Handles audio, using Wwise and SoundBanks.
/// </summary>
[RequireComponent(typeof(AkBank))]
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Instance to easily get a hold of in scripts.
    /// </summary>
    public static AudioManager Instance;

    /// <summary>
    /// Wrapper for the wwise music calls.
    /// </summary>
    [SerializeField] private MusicWrapper _musicWrapper;
    /// <summary>
    /// Wrapper for the wwise SFX calls.
    /// </summary>
    [SerializeField] private SFXWrapper _sfxWrapper;

    /// <summary>
    /// Getter for the music wrapper.
    /// </summary>
    public MusicWrapper MusicWrapper => _musicWrapper;
    /// <summary>
    /// Getter for the SFX wrapper.
    /// </summary>
    public SFXWrapper SFXWrapper => _sfxWrapper;

    /// <summary>
    /// Sets the instance, and prevents a duplicate from existing.
    /// </summary>
    private void Awake()
    {
        // First instance wins and survives scene loads; any later copy destroys itself so the
        // SoundBank is loaded only once.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            // Loads the SoundBank through the AkBank required on this object, before any wrapper
            // posts events.
            GetComponent<AkBank>().HandleEvent(gameObject);

            return;
        }

        // Immediate destroy so the duplicate's own Start and wrappers never run against the bank.
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Unloads the SoundBank of this one is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        // Only the owning instance unloads, so a destroyed duplicate leaves the loaded bank alone.
        if (Instance == this)
        {
            GetComponent<AkBank>().UnloadBank(gameObject);
        }
    }
}
