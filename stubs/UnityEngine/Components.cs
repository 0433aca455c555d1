// Stand-in for the Unity engine (UnityEngine): the camera, the renderers, GUI texts, meshes and
// audio that the scripts use. Nothing is drawn or heard: each keeps the state that the host prints.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f;

        /// <summary>
        /// The scene's first camera.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera[] cameras = FindObjectsOfType<Camera>();
                return cameras.Length > 0 ? cameras[0] : null;
            }
        }

        // Orthographic: a screen point's z is its distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            float height = orthographicSize * 2, width = height * Screen.width / Screen.height;
            return transform.position + new Vector3((point.x / Screen.width - 0.5f) * width, (point.y / Screen.height - 0.5f) * height, point.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            float height = orthographicSize * 2, width = height * Screen.width / Screen.height;
            Vector3 offset = point - transform.position;
            return new Vector3((offset.x / width + 0.5f) * Screen.width, (offset.y / height + 0.5f) * Screen.height, offset.z);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    /// <summary>
    /// Each renderer has its own material, copied with a clone.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();

        internal override Component Copy()
        {
            Renderer copy = (Renderer)base.Copy();
            copy.material = new Material { color = material.color };
            return copy;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public int[] triangles;

        public void RecalculateNormals()
        {
        }
    }

    public class Texture2D : Object
    {
        public readonly int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void SetPixel(int x, int y, Color color)
        {
        }

        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public Bounds bounds;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { bounds = new Bounds { size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0) } };
        }
    }

    public class GUIElement : Behaviour
    {
    }

    /// <summary>
    /// Its transform's position is in screen fractions, 0 to 1.
    /// </summary>
    public class GUIText : GUIElement
    {
        public string text = "";
        public Material material = new Material();

        internal override Component Copy()
        {
            GUIText copy = (GUIText)base.Copy();
            copy.material = new Material { color = material.color };
            return copy;
        }
    }

    public class GUITexture : GUIElement
    {
        public Rect pixelInset;
        public Texture2D texture;
    }

    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays its clip on the unscaled clock; one that doesn't loop stops at its end.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        public float time;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        internal void Advance(float seconds)
        {
            if (!isPlaying) return;
            time += seconds;
            if (time < clip.length) return;
            if (loop) time -= clip.length;
            else Stop();
        }
    }
}
