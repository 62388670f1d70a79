/*
 * Unity layer names kept as string constants so callers share one spelling.
 */
using UnityEngine;

public class Layers : MonoBehaviour {
  public const string SHEEP = "Sheep";
  public const string FOLIAGE = "Foliage";
  public const string TERRAIN = "Terrain";
}
