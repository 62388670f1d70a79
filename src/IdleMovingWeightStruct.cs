/*
 * Two serializable settings holders for the Unity inspector: four weights the inspector limits to
 * 0–1, and one radius defaulting to 5.
 */
using UnityEngine;
using System;

[Serializable]
public class IdleMovingWeightStruct
{
    [Range(0f, 1f)]
    public float currentVelocity = 0.45f;

    [Range(0f, 1f)]
    public float flocking = 0.4f;

    [Range(0f, 1f)]
    public float headTowardsFold = 0.15f;

    [Range(0f, 1f)]
    public float runFromCyclops = 0.3f;


    public IdleMovingWeightStruct()
    {

    }
}

[Serializable]
public class IdleMovingRadiusStruct
{
    public float cyclopsRadius = 5f;
}
