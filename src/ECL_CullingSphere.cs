using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Culling sphere that disables renderers on object that are not within the frustum and culling radius
/// </summary>
public class ECL_CullingSphere : MonoBehaviour
{
    [Header("This should hold a root game object, e.g. _World or _Scene")]
    public Transform m_parentRootTransform;

    [Header("If this field is left empty, the default tag will be 'Untagged'")]
    // All tags that should be culled
    [Header("Objects with tags listed here will be culled (CHILDREN OF ROOT GAME OBJECT!)")]
    public List<string> m_tagsToCull;

    //All layers that should be culled
    [Header("Objects with layers listed here will be culled (CHILDREN OF ROOT GAME OBJECT!)")]
    public LayerMask m_layerMask = m_defaultMask;
    static int m_defaultMask = 1;

    // Radius of the sphere around the player
    [Header("This is the radius of the culling sphere")]
    public float m_cullingRadius = 30.0f;

    [Header("Culling sphere height offset")]
    public float m_offsetY;

    // Time check for culling checks
    [Header("How often do you want the culling sphere to be refreshed")]
    public float m_cullingCheckRateInSeconds = 0.03f;

    [Header("Enable fading (Rendering mode: Transparent / Alpha blending shader required)")]
    public bool m_enableFading = false;

    [Header("Disable game object instead of renderer?")]
    public bool m_disableGameObject;

    [Header("If you want to use culling with multiple cameras, this needs to be checked")]

    public bool m_useAdditionalCameras = false;

    [Header("This should hold all additional cameras that you want to use")]
    public List<Camera> m_additionalCamera;

    [Header("Use orthographic camera (manual setup) to reduce near shadow clipping?")]
    public bool m_useOrthoCamera = true;

    // Used for showing children (renderers) inside frustum
    [Header("Shows all active renderers in the frustum")]
    [SerializeField]
    List<Renderer> m_activeRenderers;

    // Holds all children found
    Renderer[] m_children;

    // All registered objects at start (matching tags, layers etc...)
    HashSet<Renderer> m_renderObjects;

    // Camera transform
    Transform m_transform;

    // Will always be Main Camera
    Camera m_mainCamera;

    // Frustum planes of main camera
    Plane[] m_frustumPlanes;

    // Will always be the current camera
    Camera m_activeCamera = null;

    Camera m_orthoCamera = null;
    Plane[] m_frustumPlanesOrtho;

    // Max distance for fade
    float m_sqrCullingRadius;

    // To check if AABB is within frustum and in culling sphere
    bool m_isMainCameraAABB;
    bool m_isOrthoCameraAABB;

    [Header("Fade-In speed")]
    public float m_fadingInSpeed = 2.0f;

    [Header("Fade-Out speed")]
    public float m_fadingOutSpeed = 5.0f;

    // Used for the camera switch function
    int m_activeCameraID = -1;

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
    /// Creates basic culling procedure, collects objects from hierarchy and updates culling
    /// </summary>
    void Start()
    {
        // Cache camera transform
        m_transform = transform;

        // Cache main camera
        m_mainCamera = m_transform.GetComponent<Camera>();

        // Initialize lists
        m_renderObjects = new HashSet<Renderer>();
        m_activeRenderers = new List<Renderer>();

        // Report error if there is no camera component on the object that contains this script and stop the application
        if (!m_mainCamera)
        {
            Debug.LogError("You need to add this script to your MAIN CAMERA! \n" +
                        "If you are not sure on how to set this up, pleaser refer to the manual!", this);
            ForceQuit();
        }

        // Report an error if there is no camera component on the first child of the object that contains this script and stop the application
        if (m_useOrthoCamera)
        {
            // Get ortho camera
            if (m_transform.childCount > 0)
                m_orthoCamera = m_transform.GetChild(0).GetComponent<Camera>();

            // Check if the camera exists
            if (!m_orthoCamera)
            {
                Debug.LogError("You need to create an orthogonal camera and make it first child of MAIN CAMERA! \n" +
                            "If you are not sure on how to set this up, pleaser refer to the manual!", this);
                ForceQuit();
            }
        }

        if (m_useAdditionalCameras && m_additionalCamera.Count == 0)
        {
            Debug.LogError("Use Additional Cameras is enabled but no additional camera was found in the list!", this);
        }

        // First camera is the main camera
        m_activeCameraID = -1;

        // Sets main / ortho cameras enabled
        ResetCameras();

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
                    m_children = transforms[i].gameObject.GetComponentsInChildren<Renderer>();
                    //Register all renderers by tag, layer etc.
                    for (int j = 0; j < m_children.Length; j++)
                        RegisterObject(m_children[j]);
                }
            }
        }
        //Calls culling procedure
        InvokeRepeating("UpdateCull", 0.5f, m_cullingCheckRateInSeconds);
    }

    /// <summary>
    /// Culls all renderers that have been registered found in start()
    /// </summary>
    void UpdateCull()
    {
        //Creates frustum planes from main camera
        m_frustumPlanes = GeometryUtility.CalculateFrustumPlanes(m_activeCamera);

        //Creates frustum planes from ortho camera if enabled
        if (m_useOrthoCamera)
            m_frustumPlanesOrtho = GeometryUtility.CalculateFrustumPlanes(m_orthoCamera);

        //Creates offset position for culling sphere (e.g. used for 3rd person)
        Vector3 cullingOffset = new Vector3(0, m_offsetY, 0);

        //Calculates squared culling radius to be able to check via square magnitude for performance reasons (instead of using easier trigonometry)
        m_sqrCullingRadius = m_cullingRadius * m_cullingRadius;

        //Set default value flags for main and ortho camera
        m_isMainCameraAABB = false;
        m_isOrthoCameraAABB = false;

        //Go through every single registered renderer and check if renderer bounds are within frustum planes
        foreach (Renderer re in m_renderObjects)
        {
            //Check if original mesh still exists or it's not being destroyed
            if (re)
            {
                //Gets ECL's FadeManager
                ECL_FadeManager eFad = re.GetComponent<ECL_FadeManager>();

                //Test planes for every single renderer..
                m_isMainCameraAABB = TestPlanesAABB(m_frustumPlanes, re.bounds);

                // Also test ortho planes if ortho camera is enabled
                if (m_useOrthoCamera)
                    m_isOrthoCameraAABB = TestPlanesAABB(m_frustumPlanesOrtho, re.bounds);


                if ((re.bounds.SqrDistance(m_activeCamera.transform.position + cullingOffset) < m_sqrCullingRadius && m_isMainCameraAABB) ||
                    m_isOrthoCameraAABB)
                {
                    if (m_disableGameObject)
                        re.gameObject.SetActive(true);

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
                    if (!IsRendererInCullingSphere(re))
                        m_activeRenderers.Add(re);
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

                    //Enable check, otherwise you can't fade objects outside of gameobject deactivation
                    if (m_disableGameObject)
                    {
                        if (!m_enableFading || !eFad.isVisible)
                            re.gameObject.SetActive(false);
                        else
                            re.gameObject.SetActive(true);
                    }

                    //Remove renderer from active render list
                    m_activeRenderers.Remove(re);
                }
            }
        }
    }

    /// <summary>
    /// Tests on or inside frustum planes
    /// </summary>
    /// <param name="plane"></param>
    /// <param name="bounds"></param>
    /// <returns></returns>
    #region GeomUtility test on Frustum planes
    bool TestPlanesAABB(Plane[] plane, Bounds bounds)
    {
        return GeometryUtility.TestPlanesAABB(plane, bounds);
    }
    #endregion

    /// <summary>
    /// Registers gameobject by renderer and cullable tags
    /// </summary>
    /// <param name="r"></param>
    public void RegisterObject(Renderer r)
    {
        if (r)
        {
            for (int i = 0; i < m_tagsToCull.Count; i++)
            {
                //Compares tag
                //...and checks layer
                //...and checks if renderer has _Color property (You will need a fade shader and you should make sure that rendering mode is set to 'Transparent')
                if (r.CompareTag(m_tagsToCull[i]) &&
                    ((1 << r.gameObject.layer) & m_layerMask) != 0 &&
                    r.GetComponent<Renderer>().material.HasProperty("_Color"))
                {
                    //Add renderer to the HashSet if all checks were successful
                    m_renderObjects.Add(r);

                    //Add fade manager script to object if fading was enabled
                    ECL_FadeManager eFad = r.GetComponent<ECL_FadeManager>();

                    if (!eFad)
                        eFad = r.gameObject.AddComponent<ECL_FadeManager>();

                    eFad.fadingInSpeed = m_fadingInSpeed;
                    eFad.fadingOutSpeed = m_fadingOutSpeed;

                    if (m_enableFading)
                        eFad.SetVisible();
                    else
                        r.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// With this function you can remove objects from culling storage
    /// </summary>
    /// <param name="r"></param>
    public void UnregisterObject(Renderer r)
    {
        //As delete is causing problems within the HashSet, we need to cache all renderers that should be deleted in a seperate storage first
        List<Renderer> l_delete = new List<Renderer>();

        foreach (Renderer re in m_renderObjects)
        {
            if (re == r)
                l_delete.Add(re);
        }

        for (int i = 0; i < l_delete.Count; i++)
        {
            //After that we can safely delete all of the renderers that were found in the HashSet
            m_renderObjects.Remove(l_delete[i]);
            m_activeRenderers.Remove(l_delete[i]);
        }
    }

    /// <summary>
    /// Returns all active renderers
    /// </summary>
    /// <returns></returns>
    public List<Renderer> GetRenderersInCullingSphere()
    {
        return m_activeRenderers;
    }

    /// <summary>
    /// Checks is renderer is within frustum
    /// </summary>
    /// <param name="r"></param>
    /// <returns></returns>
    public bool IsRendererInCullingSphere(Renderer r)
    {
        return m_activeRenderers.Contains(r);
    }

    /// <summary>
    /// Switch between cameras if active
    /// </summary>
    public void ResetCameras()
    {
        if (m_useAdditionalCameras)
        {
            foreach (Camera camera in m_additionalCamera)
            {
                camera.enabled = false;
                camera.transform.GetChild(0).GetComponent<Camera>().enabled = false;
            }
        }

        m_mainCamera.enabled = true;
        m_activeCamera = m_mainCamera;

        if (m_useOrthoCamera && m_orthoCamera)
        {
            // Get ortho camera
            m_orthoCamera = m_mainCamera.transform.GetChild(0).GetComponent<Camera>();
            m_orthoCamera.enabled = true;
        }
    }

    /// <summary>
    /// Switches to next camera
    /// </summary>
    public void SwitchActiveCamera()
    {
        if (m_useAdditionalCameras)
        {
            ++m_activeCameraID;
            SetActiveCamera(m_activeCameraID);
        }
    }

    /// <summary>
    /// Sets camera by id
    /// </summary>
    /// <param name="cameraID"></param>
    public void SetActiveCamera(int cameraID)
    {
        if (m_useAdditionalCameras)
        {
            m_activeCameraID = cameraID;

            if (m_activeCameraID > m_additionalCamera.Count - 1)
                m_activeCameraID = -1;

            if (m_activeCameraID == -1)
            {
                ResetCameras();
            }
            else if (m_activeCameraID >= 0)
            {
                if (m_activeCameraID == 0)
                {
                    m_mainCamera.enabled = false;

                    if (m_useOrthoCamera)
                        m_orthoCamera.enabled = false;

                    m_additionalCamera[m_activeCameraID].enabled = true;
                    m_additionalCamera[m_activeCameraID].transform.GetChild(0).GetComponent<Camera>().enabled = true;
                }
                else
                {
                    m_additionalCamera[m_activeCameraID - 1].enabled = false;
                    m_additionalCamera[m_activeCameraID - 1].transform.GetChild(0).GetComponent<Camera>().enabled = false;

                    m_additionalCamera[m_activeCameraID].enabled = true;
                    m_additionalCamera[m_activeCameraID].transform.GetChild(0).GetComponent<Camera>().enabled = true;
                }

                m_activeCamera = m_additionalCamera[m_activeCameraID];
                if (m_useOrthoCamera)
                    m_orthoCamera = m_activeCamera.transform.GetChild(0).GetComponent<Camera>();
            }
        }
    }

    public Camera GetActiveCamera()
    {   
        if (m_useAdditionalCameras)
            return m_activeCamera;
        else
            return m_mainCamera; 
    }

    public int GetActiveCameraID()
    {
        return m_activeCameraID;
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
