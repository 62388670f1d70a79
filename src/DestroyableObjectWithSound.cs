/*
 * Lightning target that plays destroySound on a free AudioPool source, then destroys its own
 * object. Start must run before Destroy, because the pool is only fetched there; subclasses
 * override GetDestroyableType and Destroy.
 */
using UnityEngine;

/// <summary>
/// An object that a lightning strike destroys with a sound.
/// </summary>
public class DestroyableObjectWithSound : MonoBehaviour, IDestroyable {
	public AudioClip destroySound;
	public float volume = 1f;

	private AudioPool audioPool;

	public virtual void Start() {
		this.audioPool = SceneSingleton<AudioPool>.Instance;
	}

	public virtual int GetDestroyableType() {
		return (int)Constants.IDestroyableType.OBJECT;
	}

	public Vector3 GetLightningHitPosition() {
		return this.transform.position;
	}

	public virtual void Destroy(int attackPower) {
		this.audioPool.PlaySound(-1, this.volume, this.destroySound);
		Destroy(this.gameObject);
	}
}
