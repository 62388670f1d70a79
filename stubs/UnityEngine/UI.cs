// Stands in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems): plain holders of
// what the scripts set and read. A pointer is over the UI only in a frame where the host says so.
namespace UnityEngine
{
	public class RectTransform : Component
	{
		public Vector2 sizeDelta, anchoredPosition;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
	}

	public class Text : Graphic
	{
		public string text;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}

	public class Outline : Behaviour
	{
		public Color effectColor = new Color(0, 0, 0, 0.5f);
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static EventSystem current { get; } = new EventSystem();
		/// <summary>Set by the host for a frame: the pointers are over a UI element.</summary>
		public bool pointerOverUI;
		public bool IsPointerOverGameObject() { return pointerOverUI; }
		public bool IsPointerOverGameObject(int pointerId) { return pointerOverUI; }
	}

	public class EventTrigger : MonoBehaviour { }
}
