// Stands in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems): plain holders of
// what the scripts set and read. No pointer is ever over the UI.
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
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }
	}

	public class EventTrigger : MonoBehaviour { }
}
