using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene-wide pool of AudioSources on this object. Index -1 plays on any free source; a locked
/// source, reserved with LockPool, is only played through its own index.
/// </summary>
public class AudioPool : SceneSingleton<AudioPool> {

	private List<AudioSource> pool = new List<AudioSource>();
	private HashSet<int> lockedIndices = new HashSet<int>();

	public void PlaySound(int index, float volume, AudioClip clip, float pitch = 1f) {
		AudioSource source = index == -1 ? this.GetFreeSource() : this.pool[index];
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.Play();
	}

	public int LockPool(AudioClip clip) {
		this.AddSource().clip = clip;
		int index = this.pool.Count - 1;
		this.lockedIndices.Add(index);
		return index;
	}

	private AudioSource GetFreeSource() {
		for(int i = 0; i < this.pool.Count; i++) {
			if(!this.lockedIndices.Contains(i) && !this.pool[i].isPlaying)
				return this.pool[i];
		}
		return this.AddSource();
	}

	private AudioSource AddSource() {
		AudioSource source = this.gameObject.AddComponent<AudioSource>();
		this.pool.Add(source);
		return source;
	}
}
