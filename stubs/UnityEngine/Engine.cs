// Stand-in for the Unity engine (UnityEngine): time, input, application, logging, camera, sound,
// sprites and the inspector attributes. What the player would see or hear goes to Host.output.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;

        // Scaled time: timeScale 0 freezes it, and with it Invoke and WaitForSeconds.
        public static float timeScale = 1;

        public static float time => (float)now;

        public static float deltaTime => Host.FrameSeconds * timeScale;
    }

    public enum KeyCode
    {
        Escape
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    // Fed by the host: the mouse (button 0) and one key at a time; no touches, as in the editor.
    public static class Input
    {
        internal static Vector3 mouse;
        internal static bool down, held, up;
        internal static KeyCode? key;

        public static Vector3 mousePosition => mouse;

        public static int touchCount => 0;

        public static Touch[] touches => new Touch[0];

        /// <summary>
        /// The button argument is ignored, so every button reads as button 0, unlike Unity, which
        /// reports each button separately; the same holds for GetMouseButton and GetMouseButtonUp.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return down;
        }

        public static bool GetMouseButton(int button)
        {
            return held;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return up;
        }

        public static bool GetKeyDown(KeyCode code)
        {
            return key == code;
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        Android
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static int targetFrameRate;

        /// <summary>
        /// Always Android here, whatever machine runs it, unlike Unity, which reports the platform
        /// it runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        /// <summary>
        /// Always reachable by local network here, unlike Unity, which reports the device's actual
        /// connection.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        public static int loadedLevel => Host.loadedLevel;

        // The scene loads at the end of the frame.
        public static void LoadLevel(string name)
        {
            Host.requestedLevel = Host.SceneIndex(name);
        }

        public static void LoadLevel(int index)
        {
            Host.requestedLevel = index;
        }

        public static void OpenURL(string url)
        {
            Host.output.WriteLine("open url: " + url);
        }

        public static void Quit()
        {
            Host.Quit();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.output.WriteLine("log: " + message);
        }

        public static void LogError(object message)
        {
            Host.error.WriteLine("error: " + message);
        }
    }

    // Orthographic, on a portrait screen of 720 x 1280 pixels; Camera.main is the active one tagged MainCamera.
    public class Camera : Behaviour
    {
        const float Width = 720, Height = 1280;

        public float orthographicSize = 5;

        public static Camera main => Host.Live<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        /// <summary>
        /// The result's z is always 0 and the camera's rotation is ignored, while Unity places the
        /// point p.z in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Width * 2 - 1) * orthographicSize * Width / Height, c.y + (p.y / Height * 2 - 1) * orthographicSize, 0);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(((p.x - c.x) / (orthographicSize * Width / Height) + 1) * Width / 2, ((p.y - c.y) / orthographicSize + 1) * Height / 2, 0);
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    // The speaker: prints the sounds and the music a player would hear.
    public class AudioSource : Behaviour
    {
        bool muted, playing;

        public AudioClip clip;

        public bool mute
        {
            get => muted;
            set
            {
                if (muted == value) return;
                muted = value;
                if (playing) Report();
            }
        }

        public void Play()
        {
            playing = true;
            Report();
        }

        public void Stop()
        {
            playing = false;
            Report();
        }

        public void PlayOneShot(AudioClip sound, float volume)
        {
            if (!muted && volume > 0) Host.output.WriteLine("sound: " + sound.name);
        }

        void Report()
        {
            Host.output.WriteLine("music: " + clip?.name + (!playing ? " stopped" : muted ? " muted" : " playing"));
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component, IShown
    {
        public Sprite sprite;
        public Color color = Color.white;

        string IShown.Shows => sprite == null ? null : "sprite " + sprite.name;
    }

    public class Texture2D : Object
    {
        public Texture2D(string name)
        {
            this.name = name;
        }
    }

    public class ParticleSystem : Component
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }
}
