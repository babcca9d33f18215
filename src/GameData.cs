/*
 * Serializable settings: four integer volume levels and a full-screen flag.
 */
using System;

[Serializable]
public class GameData
{
    public int MasterVolume;
    public int MusicVolume;
    public int EffectsVolume;
    public int InterfaceVolume;

    public bool IsFullScreen;
}
