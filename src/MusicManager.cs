// The supermarket's music and the bear's little story clips; music and effects pause while a video plays.
using System;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    [Serializable]
    public class StoryClips
    {
        public AudioClip[] little_story = new AudioClip[0];
    }

    public static MusicManager Instance;

    public StoryClips[] StoryConversation = new StoryClips[0];

    public bool SoundEnabled { get; private set; }

    private void Awake()
    {
        Instance = this;
        SoundEnabled = true;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    // false while a video plays: music and sound effects are muted; true gives them back.
    public void MusicAndSfxControlVideo(bool enable)
    {
        SoundEnabled = enable;
        SVSoundManager sounds = SVSoundManager.Instance;
        if (sounds.musicSoundEventId != null)
        {
            sounds.SetSoundMute(ProtoSoundGroup.Music, sounds.musicSoundEventId, !enable || PlayerPrefs.GetInt("mutemusic", 0) != 0);
        }
        AudioListener.pause = !enable;
    }
}
