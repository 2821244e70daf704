// Stand-in for the DragonBones Unity runtime (a skeletal animation renderer): nothing is drawn; an
// armature remembers the animation it plays and, for a finite play count, dispatches COMPLETE after
// playTimes x its clip length (ClipLength, 1 s unless the host sets it) / timeScale.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public class AnimationState
    {
        public string name;
    }

    public class EventObject
    {
        public const string COMPLETE = "complete";

        public string type;
        public AnimationState animationState;
    }

    public class Animation
    {
        public float timeScale = 1;
        internal UnityArmatureComponent armature;
        internal float elapsed;
        internal int playTimes;

        public string lastAnimationName { get; private set; }

        public AnimationState Play(string animationName, int playTimes = -1)
        {
            lastAnimationName = animationName;
            this.playTimes = playTimes;
            elapsed = 0;
            return new AnimationState { name = animationName };
        }

        public AnimationState GotoAndPlayByTime(string animationName, float time, int playTimes) => Play(animationName, playTimes);
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        /// <summary>Length of one play of any of this armature's animations, in seconds (host setting).</summary>
        public float ClipLength = 1;
        [System.NonSerialized] private Animation _animation;
        [System.NonSerialized] private readonly Dictionary<string, ListenerDelegate<EventObject>> _listeners =
            new Dictionary<string, ListenerDelegate<EventObject>>();

        public Animation animation => _animation ?? (_animation = new Animation { armature = this });

        public void AddDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            _listeners.TryGetValue(type, out ListenerDelegate<EventObject> d);
            _listeners[type] = d + listener;
        }

        public void RemoveDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            if (_listeners.TryGetValue(type, out ListenerDelegate<EventObject> d)) _listeners[type] = d - listener;
        }

        private void Update()
        {
            Animation a = animation;
            if (a.playTimes <= 0 || a.lastAnimationName == null) return;
            a.elapsed += Time.deltaTime * a.timeScale;
            if (a.elapsed < a.playTimes * ClipLength) return;
            a.playTimes = 0;
            string name = a.lastAnimationName;
            if (_listeners.TryGetValue(EventObject.COMPLETE, out ListenerDelegate<EventObject> d) && d != null)
            {
                try
                {
                    d(EventObject.COMPLETE, new EventObject { type = EventObject.COMPLETE, animationState = new AnimationState { name = name } });
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
