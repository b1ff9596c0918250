// Stand-in for the game engine's immediate-mode GUI and its UI components (UnityEngine,
// UnityEngine.UI, UnityEngine.Events). GUI.Button answers the player's `gui` taps; a Graphic builds
// its mesh when `show` draws it and hands it to the mesh effects on its object.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public static class GUI
    {
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        internal static List<(Rect rect, string text)> drawn = new List<(Rect, string)>();
        static List<(Rect, string)> drawing = new List<(Rect, string)>();
        static Vector2? tap, pending;

        /// <summary>True in the frame after a `gui` tap inside rect (rect taken through matrix).</summary>
        public static bool Button(Rect rect, string text, GUIStyle style = null)
        {
            // Unlike Unity's GUI.Button, which draws the button in the given style, this stub
            // ignores style and only records the rect, mapped through matrix into screen space,
            // with its text for `show`.
            var a = matrix.MultiplyPoint(new Vector3(rect.x, rect.y));
            var b = matrix.MultiplyPoint(new Vector3(rect.x + rect.width, rect.y + rect.height));
            var screen = new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
            drawing.Add((screen, text));
            if (tap is Vector2 t && screen.Contains(t))
            {
                tap = null;
                return true;
            }
            return false;
        }

        internal static void Tap(Vector2 at) => pending = at;
        internal static void BeginFrame()
        {
            drawing = new List<(Rect, string)>();
            tap = pending;
            pending = null;
        }
        internal static void EndFrame()
        {
            drawn = drawing;
            tap = null;
        }
        internal static void Reset() { drawn.Clear(); tap = pending = null; matrix = Matrix4x4.identity; }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            foreach (var l in listeners.ToList()) l();
        }
        internal UnityEvent Copy()
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.listeners = new List<UnityAction>(listeners);
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class VertexHelper
    {
        internal readonly List<UIVertex> vertices = new List<UIVertex>();
        public int currentVertCount => vertices.Count;
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = vertices[i];
        public void SetUIVertex(UIVertex vertex, int i) => vertices[i] = vertex;
    }

    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>One quad for an image, one per character for a text, corners in UI order
        /// (bottom left, top left, top right, bottom right), then each enabled mesh effect.</summary>
        internal VertexHelper BuildMesh()
        {
            var vh = new VertexHelper();
            var r = rectTransform?.rect ?? new Rect(-50, -50, 100, 100);
            int quads = this is Text t ? (t.text ?? "").Length : 1;
            for (int q = 0; q < quads; q++)
            {
                float w = r.width / quads, x = r.x + q * w;
                foreach (var (cx, cy) in new[] { (x, r.y), (x, r.y + r.height), (x + w, r.y + r.height), (x + w, r.y) })
                    vh.vertices.Add(new UIVertex { position = new Vector3(cx, cy), color = color });
            }
            foreach (var effect in gameObject.components.OfType<BaseMeshEffect>().Where(e => e.enabled)) effect.ModifyMesh(vh);
            return vh;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable { get; set; } = true;
    }

    public class CanvasScaler : MonoBehaviour
    {
        public float matchWidthOrHeight { get; set; }
        /// <summary>
        /// Unity's CanvasScaler starts with a reference resolution of 800 by 600; this stub starts
        /// at 1920 by 1080.
        /// </summary>
        public Vector2 referenceResolution { get; set; } = new Vector2(1920, 1080);
    }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredWidth { get; set; }
        public float preferredHeight { get; set; }
    }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        public Graphic graphic => GetComponent<Graphic>();
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
