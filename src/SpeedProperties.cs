using System;
using UnityEngine;

/// <summary>
/// Contains properties for managing speed in a sheep.
/// </summary>
[Serializable]
public class SpeedProperties
{
    /// <summary>
    /// The screen area lower bound. Anything below this is consider "no movement"
    /// </summary>
    [Range(0, 100)]
    public float screenAreaLowerBound;

    /// <summary>
    /// The base movement speed of a sheep.
    /// </summary>
    public float baseSpeed = 2f;

    /// <summary>
    /// The screen area upper bound. Anytthing above this is considered "max speed".
    /// </summary>
    [Range(0,100)]
    public float screenAreaUpperBound = 100;

    /// <summary>
    /// The lower bound of the speed modifier.
    /// </summary>
    public float speedModifierLowerBound = 0.5f;

    /// <summary>
    /// The upper bound of the speed modifier.
    /// </summary>
    public float speedModifierUpperbound = 1f;

    /// <summary>
    /// The acceleration magnitude.
    /// </summary>
    public float accelerationMagnitude = 10f;
}
