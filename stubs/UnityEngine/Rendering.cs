// Stand-in for Unity's UnityEngine (not the engine): camera, renderers, assets, particles, sound, Animator, immediate
// GUI and CanvasGroup. Nothing is drawn or heard: they keep what they are told so the start can show it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();

        public bool orthographic = true;
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        public Camera() { all.Add(this); }

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                return all.Find(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        // Orthographic: the screen spans 2 * orthographicSize world units in height around the camera; z is the
        // distance in front of it.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // The screen-to-world mapping here always uses orthographic math, even when
            // orthographic is false; Unity projects through the perspective frustum for a
            // perspective camera.
            float h = orthographicSize, w = h * aspect;
            var local = new Vector3((position.x / Screen.width * 2f - 1f) * w, (position.y / Screen.height * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Renderer : Component
    {
        public Material material;
        /// <summary>
        /// Always false in this stub, whereas Unity reports true while any camera renders the
        /// object.
        /// </summary>
        public bool isVisible => false;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] List<Vector3> points = new List<Vector3>();

        public int positionCount
        {
            get => points.Count;
            set
            {
                while (points.Count < value) points.Add(Vector3.zero);
                if (points.Count > value) points.RemoveRange(value, points.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position) => points[index] = position;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        /// <summary>
        /// Empty in this stub; Unity removes the trail's existing points.
        /// </summary>
        public void Clear() { }
    }

    // Blank placeholders with a name.
    public class Sprite : Object
    {
        public static Sprite Create(string name) => new Sprite { name = name };
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name) => new AudioClip { name = name };
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new named shader, while Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class RenderTexture : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;

        public Material() { }
        public Material(Shader shader) { this.shader = shader; }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default;
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public static class Graphics
    {
        /// <summary>
        /// Does nothing in this stub; Unity renders source into dest through the material.
        /// </summary>
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying => playing;

        public void Play(bool withChildren = true) => Set(true, withChildren);
        public void Stop(bool withChildren = true) => Set(false, withChildren);

        void Set(bool on, bool withChildren)
        {
            if (!withChildren) playing = on;
            else foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = on;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool playing;

        /// <summary>
        /// Stays true until Stop is called, while Unity turns it false once a non-looping clip
        /// ends.
        /// </summary>
        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly HashSet<string> triggers = new HashSet<string>();   // stand-in: the triggers set and not reset

        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool b) && b;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static readonly List<string> Labels = new List<string>();   // stand-in: the labels drawn, cleared by the caller
        public static void Label(Rect position, string text, GUIStyle style) => Labels.Add(text);
    }
}
