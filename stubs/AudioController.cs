// Stand-in for the AudioController audio toolkit: music by name and volume per category, printed as lines.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public static string currentMusic;
    public static Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

    public static void PlayMusic(string name)
    {
        currentMusic = name;
        Engine.Print("Music: " + name);
    }

    public static bool IsPlaying(string name)
    {
        return currentMusic != null && currentMusic == name;
    }

    public static void SetCategoryVolume(string category, float volume)
    {
        categoryVolumes[category] = volume;
        Engine.Print("Volume: " + category + " " + volume.ToString("0.##", CultureInfo.InvariantCulture));
    }
}
