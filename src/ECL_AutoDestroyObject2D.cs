using UnityEngine;

/// <summary>
/// This is only for example objects, it removes the sprite from culling and destroys it after a delay
/// </summary>
public class ECL_AutoDestroyObject2D : MonoBehaviour
{
    ECL_CullingSphere2D cullingSphere2D;
    public float destroyAfterSeconds = 5.0f;

    void Start()
    {
        // The 2D sphere is looked up once, on the camera tagged MainCamera.
        cullingSphere2D = Camera.main.GetComponent<ECL_CullingSphere2D>();

        Invoke("DestroyObject", destroyAfterSeconds);
    }

    void Update()
    {
    }

    void DestroyObject()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();

        if (sr)
        {
            // Removing the sprite keeps the culling loop from holding a destroyed object.
            cullingSphere2D.UnregisterObject(sr);
        }

        Destroy(this.gameObject, Time.deltaTime);
    }
}
