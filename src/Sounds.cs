using UnityEngine;

/// <summary>
/// Unity serializes these by field name. The scared pitch and volume minimums equal their maximums
/// by default, so any range between them is empty until set in the inspector.
/// </summary>
[System.Serializable]
public class Sounds
{
    /// <summary>
    /// The sound effect sheep makes when scared.
    /// </summary>
    public AudioClip scaredSound;

    /// <summary>
    /// The eating sound.
    /// </summary>
    public AudioClip eatingSound;

    /// <summary>
    /// The speed eating sound.
    /// </summary>
    public AudioClip speedEatingSound;

    public AudioClip squash;

    /// <summary>
    /// The volume of the eating sound.
    /// </summary>
    [Range(0, 1)]
    public float eatingVolume = 0.2f;

    /// <summary>
    /// The minimum pitch of the scared sound effect.
    /// </summary>
    [Range(0, 2)]
    public float scaredMinPitch = 1;

    /// <summary>
    /// The maximum pitch of the scared sound effect.
    /// </summary>
    [Range(0, 2)]
    public float scaredMaxPitch = 1;

    /// <summary>
    /// The minimum volume of the scared sound effect.
    /// </summary>
    [Range(0, 1)]
    public float scaredMinVolume = 1;

    /// <summary>
    /// The maximum volume of the scared sound effect.
    /// </summary>
    [Range(0, 1)]
    public float scaredMaxVolume = 1;
}
