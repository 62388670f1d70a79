using UnityEngine;

/// <summary>
/// Unity serializes these by field name, so renaming a field loses values already set on prefabs.
/// </summary>
[System.Serializable]
public class HoldStateProperties
{

    /// <summary>
    /// The collision threshold. This is the minimum acceptable value of collision.
    /// If the sheep has a collision value greater than this amount, it needs to be "forgiven",
    /// and it will stop moving. If the collision threshold is not met, then thesheep will keep trying
    /// to move.
    /// </summary>
    public float collisionThreshold = 1.5f;

    /// <summary>
    /// The collision recovery time, in seconds
    /// </summary>
    public float collisionRecoveryTime = 2f;
}
