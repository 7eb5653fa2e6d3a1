// A stand-in for the Unity engine: renderers, materials and meshes. They keep what is set; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material sharedMaterial;
        [NonSerialized] Material instanceMaterial;
        [NonSerialized] MaterialPropertyBlock block;

        public Material material
        {
            get
            {
                if (instanceMaterial == null)
                {
                    instanceMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    sharedMaterial = instanceMaterial;
                }
                return instanceMaterial;
            }
            set { instanceMaterial = value; sharedMaterial = value; }
        }
        /// <summary>
        /// Here this is true whenever the renderer is enabled and its object is active in the
        /// hierarchy, whereas in Unity it is true only while some camera actually sees the
        /// renderer.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.Clear();
            if (block != null) properties.CopyFrom(block);
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { block = null; return; }
            if (block == null) block = new MaterialPropertyBlock();
            block.Clear();
            block.CopyFrom(properties);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
    }

    public class LineRenderer : Renderer
    {
        public List<Vector3> positions = new List<Vector3>();
        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public int positionCount
        {
            get { return positions.Count; }
            set
            {
                while (positions.Count > value) positions.RemoveAt(positions.Count - 1);
                while (positions.Count < value) positions.Add(Vector3.zero);
            }
        }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Count) throw new IndexOutOfRangeException("LineRenderer.SetPosition index out of bounds");
            positions[index] = position;
        }
        public Vector3 GetPosition(int index) { return positions[index]; }
        public void SetPositions(Vector3[] newPositions)
        {
            for (int i = 0; i < newPositions.Length && i < positions.Count; i++) positions[i] = newPositions[i];
        }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    /// <summary>
    /// This stub has an empty body, while Unity's ParticleSystemRenderer has its own render mode,
    /// mesh and sorting settings.
    /// </summary>
    public class ParticleSystemRenderer : Renderer
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        /// <summary>
        /// Unity has no parameterless Material constructor, since a material there needs a shader;
        /// this stub makes a shaderless material with a fixed name.
        /// </summary>
        public Material() { name = "Default-Material"; }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { Color v; return colors.TryGetValue(name, out v) ? v : Color.white; }
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public bool isEmpty { get { return floats.Count == 0 && colors.Count == 0; } }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { Color v; return colors.TryGetValue(name, out v) ? v : new Color(0f, 0f, 0f, 0f); }
        public void Clear() { floats.Clear(); colors.Clear(); }
        internal void CopyFrom(MaterialPropertyBlock other)
        {
            foreach (var p in other.floats) floats[p.Key] = p.Value;
            foreach (var p in other.colors) colors[p.Key] = p.Value;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [NonSerialized] Mesh instanceMesh;
        public Mesh mesh
        {
            get
            {
                if (instanceMesh == null) { instanceMesh = sharedMesh != null ? sharedMesh.Copy() : new Mesh(); sharedMesh = instanceMesh; }
                return instanceMesh;
            }
            set { instanceMesh = value; sharedMesh = value; }
        }
    }

    public class MeshCollider : Component
    {
        public Mesh sharedMesh;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        List<int[]> subMeshes = new List<int[]> { new int[0] };

        public int subMeshCount { get { return subMeshes.Count; } set { while (subMeshes.Count < value) subMeshes.Add(new int[0]); while (subMeshes.Count > value && subMeshes.Count > 1) subMeshes.RemoveAt(subMeshes.Count - 1); } }
        public int[] triangles { get { return GetTriangles(0); } set { SetTriangles(value, 0); } }
        public int[] GetTriangles(int submesh) { return (int[])subMeshes[submesh].Clone(); }
        public void SetTriangles(int[] triangles, int submesh) { subMeshes[submesh] = (int[])triangles.Clone(); }

        internal Mesh Copy()
        {
            var m = new Mesh { name = name, vertices = (Vector3[])vertices.Clone(), normals = (Vector3[])normals.Clone() };
            m.subMeshes = new List<int[]>(subMeshes);
            return m;
        }
    }
}
