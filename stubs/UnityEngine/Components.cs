// Stands in for the Unity engine (UnityEngine): camera, renderers, materials, animator, audio and
// particles. Nothing is drawn or heard: they hold what the scripts set and answer what they read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>A perspective camera over Screen.width by Screen.height pixels.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}

		float HalfHeight { get { return Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float x = local.x / (local.z * HalfHeight * Aspect), y = local.y / (local.z * HalfHeight);
			return new Vector3((x + 1) / 2 * Screen.width, (y + 1) / 2 * Screen.height, local.z);
		}

		/// <summary>The z of the screen point is the distance in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float x = (position.x / Screen.width * 2 - 1) * HalfHeight * Aspect * position.z;
			float y = (position.y / Screen.height * 2 - 1) * HalfHeight * position.z;
			return transform.TransformPoint(new Vector3(x, y, position.z));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1)) - transform.position);
		}
	}

	public class Texture : Object { }
	public class Sprite : Object { }
	public class Mesh : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Texture mainTexture;

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; return floats.TryGetValue(propertyName, out f) ? f : 0; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool ownMaterial;

		/// <summary>Like Unity's, the first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
					ownMaterial = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				ownMaterial = false;
			}
		}

		internal override void OnCloned() { ownMaterial = false; }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);
	}

	public class TrailRenderer : Renderer
	{
		public float time = 1;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) { return state == name; }
	}

	/// <summary>Keeps its parameters; the state is the one the host last played.</summary>
	public class Animator : Behaviour
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state = "";
		public float speed = 1;

		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		/// <summary>
		/// Unlike Unity, where a transition consumes a trigger and resets it, a trigger set here
		/// stays true and no transition is ever taken.
		/// </summary>
		public void SetTrigger(string name) { parameters[name] = true; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		public void Play(string stateName) { state = stateName; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
		internal override void OnCloned() { parameters = new Dictionary<string, object>(parameters); }
	}

	public class AudioClip : Object
	{
		public float length = 1;
	}

	/// <summary>Playing lasts the clip's length, or for ever when it loops.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, playOnAwake = true;
		float startTime = float.NaN;

		public bool isPlaying
		{
			// Pitch is ignored here: in Unity a source at pitch 2 finishes a clip in half its
			// length, but this stub reports it playing for the full length.
			get { return clip != null && !float.IsNaN(startTime) && (loop || Time.time - startTime < clip.length); }
		}

		public void Play() { startTime = Time.time; }
		public void Stop() { startTime = float.NaN; }
	}

	public class ParticleSystem : Component
	{
		public struct Particle { }

		public bool enableEmission = true;
		public float emissionRate = 10, startLifetime = 5;
		public int particleCount { get; private set; }
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Particles here never die: particleCount only grows through Emit and startLifetime is
		/// never read, whereas Unity removes each particle when its lifetime ends.
		/// </summary>
		public void Emit(int count) { particleCount += count; }
		public void SetParticles(Particle[] particles, int size) { particleCount = size; }
		public void Play() { isPlaying = true; }
	}
}
