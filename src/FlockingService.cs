/*
 * Steers a sheep by blending four unit vectors computed against every sheep held by the scene's
 * SheepManager: away from close neighbours, along their headings, a random nudge in the XZ plane,
 * and toward their centre. Each rule is normalized before weighting, so the inspector weights
 * alone set their relative pull, and the weighted sum is normalized again. Start squares the radii
 * so the neighbour tests can compare squared distances without a square root, and
 * GetFlockingVector depends on that having run.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlockingService : PersistentSingleton<FlockingService>
{
  #region insceptor values
  [System.Serializable]
  public class WeightStruct 
  {
    [Range(0, 1)]
    public float avoidance = 0.6f;
    [Range (0, 1)]
    public float singlemindedness = 0.4f;
    [Range (0, 1)]
    public float randomness = 0.04f;
    [Range (0, 1)]
    public float cohesion = 0.4f;
  }
  public WeightStruct weights = new WeightStruct();

  [System.Serializable]
  public class RadiusStruct 
  {
    public float avoidance = 1.2f;
    public float singlemindedness = 2.5f;
    public float cohesion = 1.8f;
  }
  public RadiusStruct radiuses = new RadiusStruct();
  #endregion
  
  #region Unity game loop
  /// <summary>
  /// Turns each radius into its square, e.g. avoidance 1.2 becomes 1.44, to match the sqrMagnitude
  /// values the neighbour tests compute.
  /// </summary>
  public void Start() 
  {
    radiuses.avoidance *= radiuses.avoidance;
    radiuses.cohesion *= radiuses.cohesion;
    radiuses.singlemindedness *= radiuses.singlemindedness;
  }
  #endregion

  #region flocking calculations
  public Vector3 GetFlockingVector(Sheep sheep) 
  {
    List<Sheep> allSheep = SceneSingleton<SheepManager>.Instance.AllSheep;
    Vector3 avoidance = CalculateAvoidance(allSheep, sheep, radiuses.avoidance);
    Vector3 singlemindedness = CalculateSinglemindedness(allSheep, sheep, radiuses.singlemindedness);
    Vector3 random = CalculateRandom();
    Vector3 cohesion = CalculateCohesion(allSheep, sheep, radiuses.cohesion);
    // With the default weights 0.6, 0.4, 0.04 and 0.4, avoidance pulls hardest and randomness only
    // slightly; normalizing afterwards makes the result a unit direction whatever the weights add
    // up to.
    Vector3 vector = avoidance * weights.avoidance + singlemindedness * weights.singlemindedness + random * weights.randomness + cohesion * weights.cohesion;
    vector.Normalize();
    return vector;
  }
  
  private Vector3 CalculateAvoidance(List<Sheep> allSheep, Sheep sheep, float radius) 
  {
    Vector3 vector = new Vector3(0, 0, 0);
    int nr = 0;
    foreach(Sheep otherSheep in allSheep) 
    {
      if (otherSheep == sheep)
        continue;  
      
      Vector3 distanceVector = otherSheep.transform.position - sheep.transform.position;
      float distanceSquared = distanceVector.sqrMagnitude;
      if (distanceSquared < radius) 
      {
        nr++;
        vector += distanceVector;
      }
    }
    
    if (nr > 0)
      vector /= nr;
    
    // The averaged offset points toward nearby sheep, so negating it points away; with no
    // neighbour in range the vector stays zero and adds nothing.
    vector = -vector;
    
    vector.Normalize();
    return vector;
  }

  private Vector3 CalculateSinglemindedness(List<Sheep> allSheep, Sheep sheep, float radius) 
  {
    // The sheep's own heading seeds the sum, so with no neighbour in range the result is just its
    // current direction of travel.
    Vector3 vector = sheep.rigidbody.velocity.normalized;
    foreach(Sheep otherSheep in allSheep) 
    {
      if (otherSheep == sheep)
        continue;  
      
      Vector3 distanceVector = otherSheep.transform.position - sheep.transform.position;
      float distanceSquared = distanceVector.sqrMagnitude;
      
      if (distanceSquared > radius)
        continue;
      
      vector += otherSheep.rigidbody.velocity.normalized;
    }
    
    vector.Normalize();
    
    return vector;
  }

  private Vector3 CalculateRandom() 
  {
    Vector3 vector = new Vector3(Random.Range(-1.0f, 1.0f), 0, Random.Range(-1.0f, 1.0f));
    vector.Normalize();
    return vector;
  }

  private Vector3 CalculateCohesion(List<Sheep> allSheep, Sheep sheep, float radius) 
  {
    // Its own position counts as a flockmate, e.g. self at (0,0,0) and one neighbour at (1,0,0)
    // give centre (0.5,0,0) and direction (1,0,0); alone, the centre is itself and the result is
    // zero.
    Vector3 vector = sheep.transform.position;
    int nrOfFlockmates = 1;
    foreach(Sheep otherSheep in allSheep) 
    {
      if (otherSheep == sheep)
        continue;  
      
      Vector3 distanceVector = otherSheep.transform.position - sheep.transform.position;
      float distanceSquared = distanceVector.sqrMagnitude;
      
      if (distanceSquared > radius)
        continue;

      vector += otherSheep.transform.position;
      nrOfFlockmates++;
    }
    vector = vector / nrOfFlockmates - sheep.transform.position;
    vector.Normalize();
    
    return vector;
  }
  #endregion
}
