// A stand-in for the Unity engine (an animator that stores parameters, particles), not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in only: an animation event as the animation asset holds it. When the parameter or
    /// state Name is set (a trigger, a bool set true, an int set to nonzero, a state played), the
    /// Message is sent to the animator's GameObject on the next frame.
    /// </summary>
    [Serializable]
    public class AnimationEvent
    {
        public string Name;
        public string Message;
    }

    public struct AnimatorStateInfo { }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        /// <summary>Stand-in only: the animation events the host sets, as the animation assets would.</summary>
        public List<AnimationEvent> Events = new List<AnimationEvent>();
        [NonSerialized] private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        [NonSerialized] private List<string> _pending = new List<string>();

        /// <summary>The last state played, stand-in only for the host to read.</summary>
        public string CurrentState { get; private set; }

        public void AddEvent(string name, string message) { Events.Add(new AnimationEvent { Name = name, Message = message }); }

        public void SetBool(string name, bool value) { _parameters[name] = value; if (value) Queue(name); }
        public bool GetBool(string name) => _parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) { _parameters[name] = value; if (value != 0) Queue(name); }
        public int GetInteger(string name) => _parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) { _parameters[name] = value; }
        public float GetFloat(string name) => _parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetTrigger(string name) { _parameters[name] = true; Queue(name); }
        public void ResetTrigger(string name) { _parameters.Remove(name); }
        public bool IsTriggerSet(string name) => GetBool(name);
        public void Play(string stateName) { CurrentState = stateName; Queue(stateName); }

        private void Queue(string name)
        {
            foreach (var e in Events.Where(e => e.Name == name)) _pending.Add(e.Message);
        }

        internal void FirePending()
        {
            var fire = _pending;
            _pending = new List<string>();
            foreach (var message in fire) gameObject.SendMessage(message);
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; internal set; }
        public Component colliderComponent { get; internal set; }
    }

    public class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        /// <summary>Stand-in only: how far along its forward direction the spray reaches.</summary>
        public float Reach = 3f;
        [NonSerialized] private bool _playing;
        [NonSerialized] internal readonly List<ParticleCollisionEvent> Hits = new List<ParticleCollisionEvent>();

        public bool isPlaying => _playing;
        public bool isStopped => !_playing;
        public void Play() { _playing = true; }
        public void Stop() { _playing = false; }
        public void Clear() { Hits.Clear(); }

        internal override void EngineAwake() { if (playOnAwake) Play(); }

        /// <summary>While playing, the first collider the spray meets gets a hit.</summary>
        internal void Spray(List<Collider> colliders)
        {
            Hits.Clear();
            if (!_playing) return;
            var own = transform.root;
            Collider first = null;
            float best = float.MaxValue;
            foreach (var c in colliders)
            {
                if (c.transform.root == own) continue;
                var d = Physics.Intersect(c.bounds, transform.position, transform.forward);
                if (d < 0 || d > Reach || d >= best) continue;
                best = d;
                first = c;
            }
            if (first == null) return;
            Hits.Add(new ParticleCollisionEvent { intersection = transform.position + transform.forward * best, colliderComponent = first });
            Engine.Send(gameObject, "OnParticleCollision", first.gameObject);
        }
    }

    public static class ParticlePhysicsExtensions
    {
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            collisionEvents.AddRange(ps.Hits.Where(h => h.colliderComponent.gameObject == go));
            return collisionEvents.Count;
        }
    }
}
