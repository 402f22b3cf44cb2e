using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script disables unneccessary draw calls and logic for 2D sprites
/// </summary>
public class ECL_CullingSphere2D : MonoBehaviour
{
    [Header("This should hold a root game object, e.g. _World or _Scene")]
    public Transform m_parentRootTransform;

    [Header("If this field is left empty, the default tag will be 'Untagged'")]
    // All tags that should be culled
    [Header("Objects with tags listed here will be culled (CHILDREN OF ROOT GAME OBJECT!)")]
    public List<string> m_tagsToCull;

    [Header("Disable game object instead of renderer?")]
    public bool m_disableGameObject;

    // Used for showing children (renderers) inside frustum
    [Header("Shows all active renderers in the frustum")]
    [SerializeField]
    List<SpriteRenderer> m_activeRenderers;

    // Holds all children found
    SpriteRenderer[] m_children;

    // All registered objects at start (matching tags, layers etc...)
    HashSet<SpriteRenderer> m_renderObjects;

    // Camera transform
    Transform m_transform;

    // Will always be the current camera
    Camera m_camera2D;

    // Frustum planes of main camera
    Plane[] m_frustumPlanes;

    //All layers that should be culled
    [Header("Objects with layers listed here will be culled (CHILDREN OF ROOT GAME OBJECT!)")]
    public LayerMask m_layerMask = m_defaultMask;
    static int m_defaultMask = 1;

    // Radius of the circle around the player
    [Header("This is the radius of the culling sphere")]
    public float m_cullingRadius = 30.0f;

    // Time check for culling checks
    [Header("How often do you want the culling circle to be refreshed")]
    public float m_cullingCheckRateInSeconds = 0.03f;

    #region ASSET STORE SPECIFIC
    [Header("Enable fading (Rendering mode: Transparent / Alpha blending shader required)")]
    public bool m_enableFading = true;

    [Header("Fade-In speed")]
    public float m_fadingInSpeed = 2.0f;

    [Header("Fade-Out speed")]
    public float m_fadingOutSpeed = 5.0f;
    #endregion

    // Field of view of the 2D camera
    [Header("Field of view")]
    [Range(0.0f, 180.0f)]
    public float m_FOV = 60.0f;

    /// <summary>
    /// Quits the application if scene is being played
    /// </summary>
    void ForceQuit()
    {
#if UNITY_EDITOR
            UnityEditor.EditorApplication.isPlaying = false;
#else
            Application.Quit();
#endif
    }

    /// <summary>
    /// Creates basic culling procedure, collects sprite objects from hierarchy and updates culling
    /// </summary>
    void Start()
    {
        // Cache camera transform
        m_transform = transform;

        // Cache main camera
        m_camera2D = m_transform.GetComponentInChildren<Camera>();

        // Initialize lists
        m_renderObjects = new HashSet<SpriteRenderer>();
        m_activeRenderers = new List<SpriteRenderer>();

        // Report error if there is no camera component on the object that contains this script and stop the application
        if (!m_camera2D)
        {
            Debug.LogError("You need to add this script to your 2D PLAYER/SPRITE (NOT MAIN CAMERA)! \n" +
                        "If you are not sure on how to set this up, pleaser refer to the manual!", this);
            ForceQuit();
            return;
        }

        // Get parent root transform
        Transform parent = m_parentRootTransform;

        //Report an error if the root transform is not navigated in the editor and stop the application
        if (!parent)
        {
            Debug.LogError("Parent Root Transform is missing! \n This field needs a root game object from your hierarchy, e.g. _World or _Scene", this);
            ForceQuit();
        }

        //If no tag is specified, use default "Untagged"
        if (m_tagsToCull.Count == 0)
            m_tagsToCull = new List<string>(new string[] { "Untagged" });

        //Register all child renderers of root transform
        if (parent && parent.childCount > 0)
        {
            //Gets all children transforms
            Transform[] transforms = parent.gameObject.GetComponentsInChildren<Transform>();

            for (int i = 0; i < transforms.Length; i++)
            {
                if (transforms[i])
                {
                    //Gets all children renderers
                    m_children = transforms[i].gameObject.GetComponentsInChildren<SpriteRenderer>();

                    //Register all renderers by tag, layer etc.
                    for (int j = 0; j < m_children.Length; j++)
                        RegisterObject(m_children[j]);
                }
            }
        }

        //Calls culling procedure
        InvokeRepeating("UpdateCull", 0, m_cullingCheckRateInSeconds);
    }

    /// <summary>
    /// Culls all sprites that have been found in start()
    /// </summary>
    void UpdateCull()
    {
        //Makes sure nothing is wrong with the field of view of the camera
        m_camera2D.fieldOfView = Mathf.Clamp(m_FOV, 0.0f, 180.0f);

        //Creates frustum planes from main camera
        m_frustumPlanes = GeometryUtility.CalculateFrustumPlanes(m_camera2D);

        //Go through every single sprite and check if sprite bounds are within frustum
        foreach (SpriteRenderer sr in m_renderObjects)
        {
            //Check if original mesh still exists or it's not being destroyed
            if (sr)
            {
                //Gets ECL's FadeManager
                ECL_FadeManager eFad = sr.GetComponent<ECL_FadeManager>();

                //Test the renderer bounds with frustum of main camera and check for culling radius
                if (sr.bounds.SqrDistance(m_transform.position) < m_cullingRadius * m_cullingRadius &&
                    GeometryUtility.TestPlanesAABB(m_frustumPlanes, sr.bounds))
                {
                    if (m_disableGameObject)
                        sr.gameObject.SetActive(true);

                    if (m_enableFading)
                    {
                        eFad.fadingInSpeed = m_fadingInSpeed;
                        eFad.SetVisible();
                    }
                    else
                    {
                        eFad.SetVisibleImmediately();
                    }

                    //Add renderer to active render list
                    if (!IsRendererInCullingSphere(sr))
                        m_activeRenderers.Add(sr);
                }
                else
                {
                    if (m_enableFading)
                    {
                        eFad.fadingOutSpeed = m_fadingOutSpeed;
                        eFad.SetInvisible();
                    }
                    else
                    {
                        eFad.SetInvisibleImmediately();
                    }

                    //Disable check, otherwise you can't fade objects outside of gameobject deactivation
                    if (m_disableGameObject)
                    {
                        if (m_enableFading)
                        {
                            if (!eFad.isVisible)
                                sr.gameObject.SetActive(false);
                        }
                        else
                        {
                            sr.gameObject.SetActive(false);
                        }
                    }

                    //Remove renderer from active render list
                    m_activeRenderers.Remove(sr);
                }
            }
        }
    }

    /// <summary>
    /// Registers gameobject by sprite renderer and cullable tags
    /// </summary>
    /// <param name="sr"></param>
    public void RegisterObject(SpriteRenderer sr)
    {
        if (sr)
        {
            for (int i = 0; i < m_tagsToCull.Count; i++)
            {
                //Compares tag
                //...and checks layer
                //...and checks if renderer has _Color property (You will need a fade shader and you should make sure that rendering mode is set to 'Transparent')
                if (sr.CompareTag(m_tagsToCull[i]) &&
                    ((1 << sr.gameObject.layer) & m_layerMask) != 0 &&
                    sr.GetComponent<SpriteRenderer>().material.HasProperty("_Color") &&
                    sr)
                {
                    //Add renderer to the HashSet if all checks were successful
                    m_renderObjects.Add(sr);

                    //Add fade manager script to object if fading was enabled
                    ECL_FadeManager eFad = sr.GetComponent<ECL_FadeManager>();

                    if (!eFad)
                        eFad = sr.gameObject.AddComponent<ECL_FadeManager>();

                    eFad.fadingInSpeed = m_fadingInSpeed;
                    eFad.fadingOutSpeed = m_fadingOutSpeed;

                    if (m_enableFading)
                        eFad.SetVisible();
                    else
                        sr.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// With this function you can remove objects from culling storage
    /// </summary>
    /// <param name="sr"></param>
    public void UnregisterObject(SpriteRenderer sr)
    {
        //As delete is causing problems within the HashSet, we need to cache all renderers that should be deleted in a seperate storage first
        List<SpriteRenderer> l_delete = new List<SpriteRenderer>();

        foreach (SpriteRenderer sprite in m_renderObjects)
        {
            if (sprite == sr)
                l_delete.Add(sprite);
        }

        foreach (SpriteRenderer sprite in l_delete)
        {
            //After that we can safely delete all of the sprites that were found in the HashSet
            m_renderObjects.Remove(sprite);
            m_activeRenderers.Remove(sprite);
        }
    }

    /// <summary>
    /// Returns all active sprite renderers
    /// </summary>
    /// <returns></returns>
    public List<SpriteRenderer> GetRenderersInCullingSphere()
    {
        return m_activeRenderers;
    }

    /// <summary>
    /// Checks is renderer is within frustum
    /// </summary>
    /// <param name="r"></param>
    /// <returns></returns>
    public bool IsRendererInCullingSphere(SpriteRenderer r)
    {
        return m_activeRenderers.Contains(r);
    }

    #region DRAW LINES INSIDE CAMERA
    void DrawFrustum(Camera cam)
    {
        Vector3[] clip0 = new Vector3[4];
        Vector3[] clip1 = new Vector3[4];

        //Get Frustum Planes (left, right, bottom, top, near, far)
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(cam);

        //Swap right and bottom planes so that neighbouring side planes intersect
        Plane temp = planes[1];
        planes[1] = planes[2];
        planes[2] = temp;

        //Get Intersections with near and far planes
        for (int i = 0; i < 4; ++i)
        {
            clip0[i] = Plane3Intersect(planes[4], planes[i], planes[(i + 1) % 4]);
            clip1[i] = Plane3Intersect(planes[5], planes[i], planes[(i + 1) % 4]);
        }

        //Draw Frustum and Sides
        for (int i = 0; i < 4; i++)
        {
            Debug.DrawLine(clip0[i], clip0[(i + 1) % 4], Color.red, Time.deltaTime, false);

            Debug.DrawLine(clip1[i], clip1[(i + 1) % 4], Color.blue, Time.deltaTime, false);

            Debug.DrawLine(clip0[i], clip1[i], Color.yellow, Time.deltaTime, false);
        }
    }

    //math from https://en.wikipedia.org/wiki/Plane%E2%80%93plane_intersection
    //p1, p2 & p3 each define a plane. The intersection of these planes is what this function calculates
    Vector3 Plane3Intersect(Plane p1, Plane p2, Plane p3)
    {
        return (-p1.distance * Vector3.Cross(p2.normal, p3.normal) +
                -p2.distance * Vector3.Cross(p3.normal, p1.normal) +
                -p3.distance * Vector3.Cross(p1.normal, p2.normal))/
                (Vector3.Dot(p1.normal, Vector3.Cross(p2.normal, p3.normal)));
    }
#endregion
}
