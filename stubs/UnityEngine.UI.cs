// Stand-in for Unity's UI components (UnityEngine.UI): the fields the game reads and writes, and a button's
// click event, which the host invokes when a person taps it.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Image : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool raycastTarget = true;
	}

	public class Text : Component
	{
		public string text = string.Empty;
	}

	public class Button : Component
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class ScrollRect : Component
	{
		public RectTransform content;
		public float verticalNormalizedPosition = 1;
	}
}
