// The supermarket's music and the bear's little story clips; music and effects pause while a video plays, and the music
// follows the player's setting.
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

    // The settings' music switch: kept as PlayerPrefs "mutemusic", which the game's music players read.
    public static bool MusicMuted
    {
        get { return PlayerPrefs.GetInt("mutemusic", 0) != 0; }
        set
        {
            PlayerPrefs.SetInt("mutemusic", value ? 1 : 0);
            if (Instance != null)
            {
                Instance.MusicAndSfxControlVideo(Instance.SoundEnabled);
            }
        }
    }

    private void Awake()
    {
        Instance = this;
        MusicAndSfxControlVideo(true);
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    // false while a video plays: music and sound effects are muted; true gives them back (the music unless the player
    // muted it).
    public void MusicAndSfxControlVideo(bool enable)
    {
        SoundEnabled = enable;
        bool muted = !enable || MusicMuted;
        SVSoundManager sounds = SVSoundManager.Instance;
        if (sounds.musicSoundEventId != null)
        {
            sounds.SetSoundMute(ProtoSoundGroup.Music, sounds.musicSoundEventId, muted);
        }
        foreach (AudioSource music in GetComponents<AudioSource>())
        {
            music.mute = muted;
        }
        AudioListener.pause = !enable;
    }
}
