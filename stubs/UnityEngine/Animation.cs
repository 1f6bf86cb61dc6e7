// Stand-in for UnityEngine animation components: they keep clips, states and parameters; nothing animates, so nothing is ever playing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public partial class TrackedReference { }

    public sealed partial class AnimationState : TrackedReference
    {
        public string name { get; set; } = "";
        public AnimationClip clip { get; set; }
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
        public float time { get; set; }
        public float normalizedTime { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip != null ? clip.length : 0f; } }
        public int layer { get; set; }
    }

    public sealed partial class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool isPlaying { get { return false; } }

        // The state of that name, made on first use since the prefab's clips are not shipped.
        public AnimationState this[string name]
        {
            get
            {
                var s = states.FirstOrDefault(x => x.name == name);
                if (s == null) states.Add(s = new AnimationState { name = name, clip = new AnimationClip { name = name }, wrapMode = wrapMode });
                return s;
            }
        }
        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
        public int GetClipCount() { return states.Count; }
        public AnimationClip GetClip(string name) { return states.FirstOrDefault(x => x.name == name)?.clip; }
        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip != null ? clip.wrapMode : wrapMode });
        }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
        public void RemoveClip(string clipName) { states.RemoveAll(x => x.name == clipName); }

        public bool Play() { return Play(clip != null ? clip.name : null, PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            if (string.IsNullOrEmpty(animation)) return false;
            var s = this[animation];
            s.time = 0f;
            s.normalizedTime = 0f;
            s.enabled = true;
            // Nothing animates, so a clip runs to its end at once: its events reach the object on the next frame.
            var events = s.clip?.eventList.OrderBy(e => e.time).ToList();
            if (events?.Count > 0)
                EngineLoop.Post(() => events.ForEach(e => { if (this && gameObject.activeInHierarchy) gameObject.SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver); }));
            return true;
        }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers) { return this[animation]; }
        public bool IsPlaying(string name) { return false; }
        public void Stop() { foreach (var s in states) s.enabled = false; }
        public void Stop(string name) { this[name].enabled = false; }
        public void Rewind() { foreach (var s in states) s.time = 0f; }
        public void Rewind(string name) { this[name].time = 0f; }
        public void Sample() { }
    }

    public partial class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public partial struct AnimatorStateInfo
    {
        internal int hash;
        internal float len;
        public bool IsName(string name) { return Animator.StringToHash(name) == hash; }
        public int fullPathHash { get { return hash; } }
        public int shortNameHash { get { return hash; } }
        public int nameHash { get { return hash; } }
        // Nothing animates, so the current state has always run to its end.
        public float normalizedTime { get { return 1f; } }
        public float length { get { return len; } }
        public bool loop { get { return false; } }
    }

    public partial struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public partial class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        int stateHash;
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name ?? "") h = (h ^ c) * 16777619;
            return (int)h;
        }

        T Get<T>(int id) { return parameters.TryGetValue(id, out var v) && v is T t ? t : default(T); }
        public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { parameters[id] = value; }
        public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { parameters[id] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { stateHash = StringToHash(stateName); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { stateHash = stateNameHash; }
        public void CrossFade(string stateName, float transitionDuration, int layer = -1) { Play(stateName); }
        public void Update(float deltaTime) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { hash = stateHash }; }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c != null && StringToHash(c.name) == stateHash);
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip, weight = 1f } };
        }
    }
}
