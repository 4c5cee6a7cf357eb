// Stand-in for the Unity engine (UnityEngine): animation, sound, particles, renderers, textures and cameras; what plays is printed.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine;

public class AnimationClip : Object { public float length { get; set; } public WrapMode wrapMode { get; set; } }

public class AnimationState
{
    public string name { get; internal set; }
    public AnimationClip clip { get; internal set; }
}

// Clips by name; Play prints the clip.
public class Animation : Behaviour
{
    Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

    public void AddClip(AnimationClip clip, string newName) => states[newName] = new AnimationState { name = newName, clip = clip };
    public AnimationState this[string name] => states.TryGetValue(name, out AnimationState state) ? state : null;
    /// <summary>
    /// Stop does nothing here, and no playing clip is tracked; in Unity, Stop halts every animation
    /// on the object.
    /// </summary>
    public void Stop() { }

    public bool Play(string animation)
    {
        if (this[animation] == null)
            return false;
        Engine.Print("Animation: " + gameObject.name + " plays " + animation);
        return true;
    }
}

public class AudioClip : Object { public float length { get; set; } }

// Plays for the clip's length of game time; each sound is printed.
public class AudioSource : Behaviour
{
    double playingUntil = -1;

    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1f;
    public bool isPlaying => Time.now < playingUntil;
    public void Play() => Sound(clip, volume);
    public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => Sound(clip, volumeScale);

    void Sound(AudioClip sound, float level)
    {
        if (!sound)
            return;
        playingUntil = Time.now + sound.length;
        Engine.Print("Sound: " + gameObject.name + " plays " + sound.name + " at " + level.ToString("0.##", CultureInfo.InvariantCulture));
    }
}

public class ParticleSystem : Component
{
    public bool isPlaying { get; private set; }

    public void Play()
    {
        isPlaying = true;
        Engine.Print("Particles: " + gameObject.name + " plays");
    }
}

public class Renderer : Component
{
    public bool enabled { get; set; } = true;
    public Material material { get; set; } = new Material();
}

public class Material : Object { public Texture mainTexture { get; set; } }

public class Texture : Object { public int width { get; internal set; } public int height { get; internal set; } }

public class Texture2D : Texture
{
    public Texture2D(int width, int height) => (this.width, this.height) = (width, height);

    /// <summary>
    /// The format and mipmap arguments are ignored.
    /// </summary>
    public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
}

public class Camera : Behaviour
{
    public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
    public float farClipPlane { get; set; } = 1000f;
}
