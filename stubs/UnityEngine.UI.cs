// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events), event system
// (UnityEngine.EventSystems) and sprite atlases (UnityEngine.U2D): the members that the game calls.
// Nothing is drawn; a host prints the texts and sprite names. Sprites are blank placeholders.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override bool Equals(object o) => o is Color c && c == this;
        public override int GetHashCode() => (r, g, b, a).GetHashCode();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var l in listeners.ToArray()) l();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        /// <summary>No UI element stays selected here: a press is not held between frames.</summary>
        public GameObject currentSelectedGameObject => null;

        private void Awake()
        {
            current = this;
        }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>A placeholder atlas: it holds a blank sprite of every name asked of it.</summary>
    public class SpriteAtlas : Object
    {
        private readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public Sprite GetSprite(string name)
        {
            if (!sprites.TryGetValue(name, out var s)) sprites[name] = s = new Sprite {name = name};
            return s;
        }
    }
}
