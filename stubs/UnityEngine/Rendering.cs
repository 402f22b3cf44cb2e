// Stand-in for the Unity engine, which cannot run here: Camera, Renderer, MeshRenderer, SpriteRenderer,
// Material and GeometryUtility, with only the members the scripts call. Nothing is drawn.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A camera at its transform's position, looking along +Z (the stand-in has no rotation)
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60.0f;
        public bool orthographic;
        public float orthographicSize = 5.0f;
        public float aspect = 16.0f / 9.0f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000.0f;

        /// <summary>
        /// The first enabled camera in the scene whose active object is tagged MainCamera
        /// </summary>
        public static Camera main
        {
            get
            {
                return Host.m_objects.Where(go => go.tag == "MainCamera" && go.activeInHierarchy)
                    .Select(go => go.GetComponent<Camera>())
                    .FirstOrDefault(camera => camera && camera.enabled);
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material(true);

        /// <summary>
        /// Stand-in's own: the size of the box that bounds puts around the object's position
        /// </summary>
        public Vector3 size = new Vector3(1, 1, 1);

        public Bounds bounds
        {
            get { return new Bounds(transform.position, size); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);

        readonly bool m_shaderHasColor;

        /// <summary>
        /// Stand-in's own: a material whose shader has a colour, or not
        /// </summary>
        public Material(bool shaderHasColor)
        {
            m_shaderHasColor = shaderHasColor;
        }

        public Material(Material source)
        {
            color = source.color;
            m_shaderHasColor = source.m_shaderHasColor;
        }

        public bool HasProperty(string name)
        {
            return name == "_Color" && m_shaderHasColor;
        }
    }

    public static class GeometryUtility
    {
        /// <summary>
        /// The six planes of the camera's view, normals inward: left, right, bottom, top, near, far
        /// </summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Vector3 position = camera.transform.position;
            Vector3 forward = new Vector3(0, 0, 1);
            float halfHeight = camera.orthographic ? camera.orthographicSize : (float)Math.Tan(camera.fieldOfView * Math.PI / 360.0);
            float halfWidth = halfHeight * camera.aspect;

            // A side plane faces inward along axis; in perspective it leans by the half extent per unit of depth
            Func<Vector3, float, Plane> side = (axis, extent) => camera.orthographic
                ? new Plane(axis, position - extent * axis)
                : new Plane(axis + extent * forward, position);

            return new Plane[]
            {
                side(new Vector3(1, 0, 0), halfWidth),
                side(new Vector3(-1, 0, 0), halfWidth),
                side(new Vector3(0, 1, 0), halfHeight),
                side(new Vector3(0, -1, 0), halfHeight),
                new Plane(forward, position + camera.nearClipPlane * forward),
                new Plane(-1 * forward, position + camera.farClipPlane * forward)
            };
        }

        /// <summary>
        /// True when the box is inside all the planes or crosses one
        /// </summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane plane in planes)
            {
                Vector3 n = plane.normal;
                float reach = (Math.Abs(n.x) * bounds.size.x + Math.Abs(n.y) * bounds.size.y + Math.Abs(n.z) * bounds.size.z) / 2;

                if (Vector3.Dot(n, bounds.center) + plane.distance + reach < 0)
                    return false;
            }

            return true;
        }
    }
}
