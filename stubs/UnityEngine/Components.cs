// A plain stand-in for the Unity engine: Camera, colliders, renderers and mesh holders (values only, no renderer) and Physics.Raycast.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        /// <summary>
        /// Always projects as an orthographic camera, unlike Unity, which projects by perspective
        /// when the camera is not orthographic.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(v.x / (2 * HalfWidth) + 0.5f, v.y / (2 * orthographicSize) + 0.5f, v.z);
        }
        /// Orthographic: the ray starts on the camera's plane under the screen point and looks the camera's way.
        public Ray ScreenPointToRay(Vector3 s)
        {
            var offset = new Vector3((s.x / Screen.width - 0.5f) * 2 * HalfWidth, (s.y / Screen.height - 0.5f) * 2 * orthographicSize, 0);
            return new Ray(transform.position + transform.rotation * offset, transform.rotation * Vector3.forward);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Colliders other than BoxCollider, MeshCollider too, give zero-size bounds at their
        /// object's position here, unlike Unity, whose bounds enclose the collider's shape.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            // The size is scaled but never widened for rotation, unlike Unity, whose bounds
            // enclose the rotated box; Raycast tests this box too.
            get { return new Bounds(transform.TransformPoint(center), Abs(Vector3.Scale(size, transform.lossyScale))); }
        }
        static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        bool own;
        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; own = false; }
        }
        /// As the engine does, the first use of material or materials gives this renderer its own copies.
        public Material[] materials
        {
            get
            {
                if (!own)
                {
                    for (int i = 0; i < sharedMaterials.Length; i++)
                        if (sharedMaterials[i] != null) sharedMaterials[i] = new Material(sharedMaterials[i]);
                    own = true;
                }
                return (Material[])sharedMaterials.Clone();
            }
            set { sharedMaterials = (Material[])value.Clone(); own = true; }
        }
        public Material material
        {
            get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
            set { sharedMaterials = new[] { value }; own = true; }
        }
        public Bounds bounds
        {
            get
            {
                MeshFilter f = gameObject.GetComponent<MeshFilter>();
                Bounds b = f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds();
                return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, transform.lossyScale));
            }
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        /// No bones move here, so the baked mesh is the shared mesh as it stands.
        public void BakeMesh(Mesh mesh)
        {
            if (sharedMesh == null) return;
            mesh.vertices = (Vector3[])sharedMesh.vertices.Clone();
            mesh.normals = (Vector3[])sharedMesh.normals.Clone();
            mesh.uv = (Vector2[])sharedMesh.uv.Clone();
            mesh.triangles = (int[])sharedMesh.triangles.Clone();
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Gives the shared mesh itself, unlike Unity, which gives this filter its own copy on
        /// first read.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        /// Hits the nearest enabled BoxCollider, by its bounds, on an active object in the layers asked for.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool hit = false;
            foreach (Component c in Engine.SceneComponents())
            {
                if (!(c is BoxCollider box) || !box.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d = box.bounds.Enter(ray);
                if (d < 0 || d > best) continue;
                best = d;
                hit = true;
                hitInfo = new RaycastHit { collider = box, point = ray.GetPoint(d), distance = d };
            }
            return hit;
        }
    }
}
