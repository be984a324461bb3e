// Stand-in for the Unity engine: what a player sees and hears, the keys, the cursor and scene loading.
// Each change is written as one line on the host's log.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays no audio: Play and PlayOneShot only log the clip's name, and Stop only logs.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void PlayOneShot(AudioClip clip)
        {
            Log("plays " + clip.name);
        }

        public void Play()
        {
            Log("plays " + clip.name);
        }

        public void Stop()
        {
            Log("sound stops");
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        /// <summary>
        /// Takes any parameter name; Unity warns about a name its controller lacks.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            if (GetBool(name) != value)
            {
                Log(name + " = " + value);
            }
            bools[name] = value;
        }

        public void SetTrigger(string name)
        {
            Log("trigger " + name);
        }
    }

    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class SkinnedMeshRenderer : Component
    {
        private Material current;

        public Material material
        {
            get => current;
            // Gives back the stored material itself, where Unity's getter returns an instance
            // copied for this renderer.
            set
            {
                if (current != value)
                {
                    Log("material " + value.name);
                }
                current = value;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Log("Debug: " + message);
        }
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public enum KeyCode
    {
        E,
        F,
        Q
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Host.down.Contains(key);
        }
    }

    /// <summary>
    /// Unity also has Confined.
    /// </summary>
    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        private static CursorLockMode mode;
        private static bool shown = true;

        public static CursorLockMode lockState
        {
            get => mode;
            set
            {
                if (mode != value)
                {
                    Host.Log("Cursor: " + value);
                }
                mode = value;
            }
        }

        public static bool visible
        {
            get => shown;
            set
            {
                if (shown != value)
                {
                    Host.Log("Cursor: " + (value ? "shown" : "hidden"));
                }
                shown = value;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Host.scene };
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Host.sceneToLoad = sceneBuildIndex;
        }
    }
}

namespace TMPro
{
    /// <summary>
    /// Concrete here so it can be added, though TextMesh Pro's TMP_Text is abstract.
    /// </summary>
    public class TMP_Text : UnityEngine.Behaviour
    {
        private string current;

        public string text
        {
            get => current;
            set
            {
                if (current != value)
                {
                    Log("text " + value);
                }
                current = value;
            }
        }
    }
}
