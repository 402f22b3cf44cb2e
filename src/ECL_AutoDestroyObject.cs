using UnityEngine;

/// <summary>
/// This is only for example objects, it removes the object from culling and destroys it after a delay
/// </summary>
public class ECL_AutoDestroyObject : MonoBehaviour
{
    ECL_CullingSphere cullingSphere3D;
    public float destroyAfterSeconds = 5.0f;

    void Start()
    {
        // The sphere is looked up once, on the camera tagged MainCamera.
        cullingSphere3D = Camera.main.GetComponent<ECL_CullingSphere>();

        Invoke("DestroyObject", destroyAfterSeconds);
    }

    void Update()
    {
    }

    void DestroyObject()
    {
        Renderer r = GetComponent<Renderer>();

        if (r)
        {
            // Removing the renderer keeps the culling loop from holding a destroyed object.
            cullingSphere3D.UnregisterObject(r);
        }

        Destroy(this.gameObject, Time.deltaTime);
    }
}
