// Stand-in for Unity's renderers, meshes and materials: nothing is drawn here, they only hold their values.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum LightProbeUsage
    {
        Off,
        BlendProbes
    }

    public enum ReflectionProbeUsage
    {
        Off,
        BlendProbes
    }

    public enum ShadowCastingMode
    {
        Off,
        On
    }
}

namespace UnityEngine
{
    public enum MotionVectorGenerationMode
    {
        Camera,
        Object
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];

        public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;
        public Transform probeAnchor { get; set; }
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public MotionVectorGenerationMode motionVectorGenerationMode { get; set; } = MotionVectorGenerationMode.Object;

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); }
        }

        public Material[] materials
        {
            // Unity's materials getter instantiates copies that the renderer then owns; here the
            // same Material objects come back.
            get { return sharedMaterials; }
            set { sharedMaterials = value; }
        }

        public Material material
        {
            // Unity instantiates a copy on first read; this stub returns the shared instance, or
            // null when there are no materials.
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        private Color m_Color = Color.white;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        public void CombineMeshes(CombineInstance[] combine)
        {
            var v = new List<Vector3>();
            var t = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null)
                {
                    continue;
                }
                foreach (int i in ci.mesh.triangles)
                {
                    t.Add(i + v.Count);
                }
                foreach (Vector3 p in ci.mesh.vertices)
                {
                    v.Add(ci.transform.MultiplyPoint3x4(p));
                }
            }
            vertices = v.ToArray();
            triangles = t.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        private Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        public Mesh mesh
        {
            // Unity hands back a copy of a shared mesh here; this stub returns the shared mesh
            // itself.
            get { return m_Mesh ?? (m_Mesh = new Mesh()); }
            set { m_Mesh = value; }
        }
    }

    public class Skybox : Behaviour
    {
        public Material material { get; set; }
    }
}
