// Stand-in for Unity's built-in components and assets: Camera, AudioSource, Animator, Collider2D, Canvas,
// CanvasGroup, and the asset objects AudioClip, Sprite, Texture, Texture2D, TextAsset.
namespace UnityEngine
{
    /// <summary>
    /// Engine components and assets kept as plain settable values. Camera.main looks up the object
    /// tagged MainCamera, and ScreenToWorldPoint returns its argument unchanged, unlike Unity,
    /// which projects it through the camera.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { isPlaying = true; Host.PlayedSounds.Add(clip.name); }
    }

    public sealed class Animator : Behaviour
    {
        public void StartPlayback() { }
    }

    public class Collider2D : Behaviour { }

    public sealed class AudioListener : Behaviour { }

    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    public sealed class AudioClip : Object { }
    public class Texture : Object { }
    public sealed class Texture2D : Texture { }
    public sealed class Sprite : Object
    {
        public Rect textureRect { get; internal set; } = new Rect(0, 0, 100, 100);
    }
    public class TextAsset : Object
    {
        internal string m_Text = "";
        public string text => m_Text;
    }
}
