// Registers the game's own sound events (the sound entries of the game data) with the sound manager.
using System.Collections.Generic;

public static class GameSounds
{
    public static readonly List<string> Registered = new List<string>();

    public static void AddGameSounds()
    {
        Registered.Clear();
        foreach (KeyValuePair<string, ProtoSound> sound in SVProtoDatabase.GetDataByType<ProtoSound>())
        {
            Registered.Add(sound.Key);
        }
        SVSoundManager.Instance.enabled = true;
    }
}
