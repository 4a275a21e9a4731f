// Stand-in for DragonBones (UnityArmatureComponent, its animation, armature slots, frame events).
// The art is missing, so a placeholder armature carries in its view the frame events that its
// animations fire, e.g. events=kaishi:end,zhandou:texiao. Playing an animation dispatches its events
// to the listeners, in order, one each half second of game time scaled by timeScale.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DragonBones
{
    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public class EventObject
    {
        public const string FRAME_EVENT = "frameEvent";
        public string type;
        public string name;
    }

    public class Slot
    {
        public int displayIndex { get; set; }
    }

    public class Armature
    {
        private readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();

        /// <summary>
        /// A name with no slot gives a new, empty slot here and keeps it, where DragonBones gives
        /// null.
        /// </summary>
        public Slot GetSlot(string name)
        {
            if (!slots.TryGetValue(name, out var slot)) slots[name] = slot = new Slot();
            return slot;
        }
    }

    public class Animation
    {
        internal const float Span = 0.5f;
        public float timeScale = 1;
        public string lastAnimationName { get; private set; }
        internal readonly Queue<string> pending = new Queue<string>();
        internal float wait;
        internal string events = "";

        /// <summary>
        /// playTimes is ignored and nothing is returned. Each matching event fires once for each
        /// call, whereas DragonBones returns an AnimationState and repeats the frame events on
        /// every play, looping forever on 0.
        /// </summary>
        public void Play(string animationName, int playTimes = -1)
        {
            lastAnimationName = animationName;
            pending.Clear();
            foreach (var pair in events.Split(',').Select(e => e.Split(':')).Where(p => p.Length == 2 && p[0] == animationName))
                pending.Enqueue(pair[1]);
            wait = 0;
        }

        public void FadeIn(string animationName, float fadeInTime = -1, int playTimes = -1) => Play(animationName, playTimes);
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        /// <summary>The frame events of the placeholder's animations, "animation:event" by commas.</summary>
        public string events = "";
        public readonly Armature armature = new Armature();
        private readonly Animation mAnimation = new Animation();
        private readonly Dictionary<string, List<ListenerDelegate<EventObject>>> listeners = new Dictionary<string, List<ListenerDelegate<EventObject>>>();

        public Animation animation
        {
            get
            {
                mAnimation.events = events;
                return mAnimation;
            }
        }

        public void AddDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            if (!listeners.TryGetValue(type, out var list)) listeners[type] = list = new List<ListenerDelegate<EventObject>>();
            list.Add(listener);
        }

        public void RemoveDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            if (listeners.TryGetValue(type, out var list)) list.Remove(listener);
        }

        private void Update()
        {
            if (mAnimation.pending.Count == 0) return;
            mAnimation.wait += Time.deltaTime * mAnimation.timeScale;
            if (mAnimation.wait < Animation.Span - 1e-4f) return;
            mAnimation.wait -= Animation.Span;
            // Only frame events are sent here; the start and complete events that DragonBones also
            // dispatches never fire.
            var e = new EventObject {type = EventObject.FRAME_EVENT, name = mAnimation.pending.Dequeue()};
            if (listeners.TryGetValue(EventObject.FRAME_EVENT, out var list))
                foreach (var l in list.ToList())
                    Player.Guard(() => l(EventObject.FRAME_EVENT, e));
        }
    }
}
