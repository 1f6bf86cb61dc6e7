// Tells when the world's entities have all been loaded for the session.
using System;

public static class SVEntityChunkManager
{
    public static event Action LoadAddedEntitiesComplete;

    public static bool AllEntitiesLoaded { get; private set; }

    public static void RaiseAllEntitiesLoaded()
    {
        AllEntitiesLoaded = true;
        if (LoadAddedEntitiesComplete != null)
        {
            LoadAddedEntitiesComplete();
        }
    }
}
