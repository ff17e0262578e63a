// Stand-in for Unity's rendering, particles and audio (not Unity's code): state only, nothing is drawn or
// heard; the host reads the state back.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureScale = new Vector2(1, 1);
    }

    public sealed class Sprite : Object { }

    public class Renderer : Behaviour
    {
        public Material[] materials = new Material[0];

        public Material material
        {
            // The first material is handed out as is, not copied, and an empty list gets one new
            // blank material. Unity, by contrast, gives the renderer its own instance of the
            // shared material here.
            get { if (materials.Length == 0) materials = new[] { new Material() }; return materials[0]; }
            set { if (materials.Length == 0) materials = new Material[1]; materials[0] = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public float startWidth, endWidth;

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= positions.Length) return;
            positions[index] = position;
        }

        /// <summary>Host: reads a point of the line.</summary>
        public Vector3 GetPosition(int index) => positions[index];
    }

    public sealed class ParticleSystem : Component
    {
        float shapeRadius = 1;

        /// <summary>Host: whether it plays, and how many particles were emitted.</summary>
        public bool isPlaying { get; private set; }
        public int emitted { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// The argument is ignored and only this system stops, unlike Unity, which also stops the
        /// child systems when withChildren is true.
        /// </summary>
        public void Stop(bool withChildren) => Stop();
        public void Emit(int count) => emitted += count;
        public ShapeModule shape => new ShapeModule(this);

        /// <summary>Written through to the system, as the engine's module is.</summary>
        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }

            public float radius { get => system.shapeRadius; set => system.shapeRadius = value; }
        }
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        /// <summary>Host: whether it plays, and each clip played over it with its volume.</summary>
        public bool isPlaying { get; private set; }
        public List<(AudioClip clip, float volume)> played = new List<(AudioClip, float)>();

        /// <summary>
        /// isPlaying stays true until Stop is called, unlike Unity, where it turns false once a
        /// non-looping clip finishes.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => played.Add((clip, volumeScale));
    }

    public sealed class RenderTexture : Object
    {
        /// <summary>Host: what the texture holds, and the material that last drew it.</summary>
        public string contents;
        public Material drawnWith;
    }

    public static class Graphics
    {
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
        {
            dest.contents = source.contents;
            dest.drawnWith = mat;
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] normalArray = new Vector3[0];
        readonly List<int[]> subMeshes = new List<int[]> { new int[0] };

        public Vector3[] normals
        {
            get => (Vector3[])normalArray.Clone();
            set => normalArray = (Vector3[])value.Clone();
        }

        public int subMeshCount
        {
            get => subMeshes.Count;
            set { while (subMeshes.Count < value) subMeshes.Add(new int[0]); while (subMeshes.Count > value) subMeshes.RemoveAt(value); }
        }

        public int[] GetTriangles(int submesh) => (int[])subMeshes[submesh].Clone();
        public void SetTriangles(int[] triangles, int submesh) => subMeshes[submesh] = triangles.ToArray();
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public sealed class MeshCollider : Component
    {
        public Mesh sharedMesh;
    }
}

namespace UnityEngine.UI
{
    public sealed class Text : Behaviour
    {
        public string text = "";
        public int fontSize = 14;
        public Color color = Color.white;
    }

    public sealed class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public sealed class Button : Behaviour
    {
        public bool interactable = true;
    }

    public sealed class Toggle : Behaviour
    {
        public bool isOn;
    }

    public sealed class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition = 1;
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        /// <summary>Nothing: there is no layout.</summary>
        public static void ForceUpdateCanvases() { }
    }
}

namespace UnityEngine.EventSystems
{
    public sealed class EventSystem : Behaviour
    {
        /// <summary>The one in the scene.</summary>
        public static EventSystem current => Host.Live().Select(o => o.GetComponent<EventSystem>()).FirstOrDefault(e => e);

        public bool IsPointerOverGameObject() => Host.PointerOverUI;
    }
}
