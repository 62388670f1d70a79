using UnityEngine;

/// <summary>
/// The meshes, materials, renderers, physic material and collider values used for the fat sheep
/// appearance.
/// </summary>
[System.Serializable]
public class MeshSwitchResources 
{
	public Mesh fatWool;
	
	public Mesh fatSheep;

    /// <summary>
    /// The fat wool material.
    /// </summary>
    public Material fatWoolMaterial;

    /// <summary>
    /// The fat sheep material.
    /// </summary>
    public Material fatSheepMaterial;

    /// <summary>
    /// The renderer for the wool.
    /// </summary>
    public SkinnedMeshRenderer woolRenderer;

    /// <summary>
    /// The renderer for the sheep.
    /// </summary>
    public SkinnedMeshRenderer sheepRenderer;
	 
    /// <summary>
    /// THe material for the sheep's capsule collider.
    /// </summary>
    public PhysicMaterial fatColliderMaterial;

	/// <summary>
	/// Plain floats, so they can be tuned per prefab in the inspector.
	/// </summary>
	public float fatColliderRadius = 0.7f;
	public float fatColliderGroundOffset = 0.8f;

    /// <summary>
    /// The mass of a fat sheep.
    /// </summary>
    public float fatMass = 25f;
}
