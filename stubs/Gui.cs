// Stand-in for the engine (UnityEngine), not the engine itself: the immediate-mode GUI. Each frame the
// scripts' OnGUI runs once per event (key and mouse events, then Repaint); what the Repaint pass draws
// is recorded as the frame's screen. GUILayout puts each control on its own row of its area.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown, MouseUp, KeyDown, KeyUp, Repaint }

	public class Event
	{
		public static Event current;
		public EventType type;
		public KeyCode keyCode;
		public char character;
		public Vector3 mousePosition;
	}

	public struct GuiItem
	{
		public string kind, text;
		public Rect rect;
		public float alpha;
		public override string ToString() { return string.Format("[{0}] {1} {2} alpha {3:F2}", kind, text, rect, alpha); }
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static GUISkin skin;

		internal static void Passes()
		{
			List<Event> events = new List<Event>();
			foreach (KeyCode key in Input.down)
				events.Add(new Event { type = key >= KeyCode.Mouse0 && key <= KeyCode.Mouse1 ? EventType.MouseDown : EventType.KeyDown, keyCode = key });
			foreach (char c in Input.typed)
				events.Add(new Event { type = EventType.KeyDown, character = c });
			foreach (KeyCode key in Input.up)
				events.Add(new Event { type = key >= KeyCode.Mouse0 && key <= KeyCode.Mouse1 ? EventType.MouseUp : EventType.KeyUp, keyCode = key });
			events.Add(new Event { type = EventType.Repaint });
			Host.Drawn.Clear();
			foreach (Event e in events)
			{
				e.mousePosition = new Vector3(Input.mouse.x, Screen.height - Input.mouse.y, 0);
				Event.current = e;
				foreach (MonoBehaviour b in Host.All<MonoBehaviour>())
					if (b.enabled && b.started && b.gameObject.activeInHierarchy && !b.destroyed)
					{
						color = Color.white;
						Host.Send(b, "OnGUI");
					}
			}
		}

		internal static void Draw(string kind, Rect rect, string text, float alpha)
		{
			if (Event.current.type == EventType.Repaint)
				Host.Drawn.Add(new GuiItem { kind = kind, rect = rect, text = text, alpha = alpha });
		}

		public static void SetNextControlName(string name) { }
		public static void FocusControl(string name) { }

		/// <summary>True on a click released inside the button.</summary>
		public static bool Button(Rect position, string text, string style = null)
		{
			Draw("Button", position, text, color.a);
			return Event.current.type == EventType.MouseUp && position.Contains(Event.current.mousePosition);
		}

		public static void Label(Rect position, string text) { Draw("Label", position, text, color.a); }

		public static void DrawTexture(Rect position, Texture image)
		{
			Color pixel = image is Texture2D t ? t.GetPixel(0, 0) : Color.white;
			Draw("Texture", position, pixel.ToString(), color.a * pixel.a);
		}

		/// <summary>Takes typed characters up to maxLength, and Backspace.</summary>
		public static string TextField(Rect position, string text, int maxLength)
		{
			Event e = Event.current;
			if (e.type == EventType.KeyDown && e.keyCode == KeyCode.Backspace && text.Length > 0)
				text = text.Substring(0, text.Length - 1);
			else if (e.type == EventType.KeyDown && e.character != 0 && text.Length < maxLength)
				text += e.character;
			Draw("TextField", position, text, color.a);
			return text;
		}
	}

	public static class GUILayout
	{
		const float RowHeight = 40f;
		static Rect area;
		static int row;
		internal static Rect last;

		public static void BeginArea(Rect screenRect) { area = screenRect; row = 0; }
		public static void EndArea() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static void FlexibleSpace() { }

		static Rect Next() { return last = new Rect(area.x, area.y + row++ * RowHeight, area.width, RowHeight); }

		public static bool Button(string text, string style = null) { return GUI.Button(Next(), text); }
		public static void Box(Texture image) { GUI.Draw("Box", Next(), image == null ? "" : image.name, GUI.color.a); }
		public static void Label(string text, string style) { GUI.Label(Next(), text); }
	}

	public static class GUILayoutUtility
	{
		public static Rect GetLastRect() { return GUILayout.last; }
	}
}
