// Mixer group of a ProtoSound; the callers use several names for the music group.
public enum ProtoSoundGroup
{
    Effects = 0,
    Music = 1,
    eMusic = Music,
    ProtoSoundGroup_Music = Music,
    BACKGROUND = Music,
    SOUND_BACKGROUND = Music,
}
