// The game's sounds: which sound events were played, which loop, and each group's mute and volume (no audio device).
using System.Collections.Generic;
using UnityEngine;

public class SVSoundManager : MonoBehaviour
{
    private static SVSoundManager _instance;

    // The id of the music that plays now.
    public string musicSoundEventId;

    public readonly List<string> Played = new List<string>();
    private readonly HashSet<string> _looping = new HashSet<string>();
    private readonly Dictionary<string, bool> _muted = new Dictionary<string, bool>();
    private readonly Dictionary<string, float> _volumes = new Dictionary<string, float>();

    public static SVSoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("SVSoundManager").AddComponent<SVSoundManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    private static string Key(ProtoSoundGroup group, string soundId)
    {
        return (int)group + "/" + soundId;
    }

    public void PlaySoundEvent(string soundId, GameObject source = null)
    {
        if (string.IsNullOrEmpty(soundId))
        {
            return;
        }
        Played.Add(soundId);
        ProtoSound proto = SVProtoDatabase.GetDataByTypeAndId<ProtoSound>(soundId);
        if (proto != null && proto.loop)
        {
            _looping.Add(soundId);
            if (proto.group == ProtoSoundGroup.Music)
            {
                musicSoundEventId = soundId;
            }
        }
    }

    public bool IsLooping(string soundId)
    {
        return _looping.Contains(soundId);
    }

    public void StopLoopingSound(ProtoSoundGroup group, string soundId)
    {
        _looping.Remove(soundId);
        if (soundId == musicSoundEventId)
        {
            musicSoundEventId = null;
        }
    }

    public void SetSoundMute(ProtoSoundGroup group, string soundId, bool muted)
    {
        _muted[Key(group, soundId)] = muted;
    }

    public bool IsMuted(ProtoSoundGroup group, string soundId)
    {
        bool muted;
        return _muted.TryGetValue(Key(group, soundId), out muted) && muted;
    }

    public void SetSoundVolume(ProtoSoundGroup group, string soundId, float volume)
    {
        _volumes[Key(group, soundId)] = Mathf.Clamp01(volume);
    }

    public float GetSoundVolume(ProtoSoundGroup group, string soundId)
    {
        float volume;
        return _volumes.TryGetValue(Key(group, soundId), out volume) ? volume : 1f;
    }
}
