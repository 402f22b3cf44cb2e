using UnityEngine;

/// <summary>
/// This is only a demo script that will generate components needed for a sprite renderer, so that it can be culled
/// </summary>
public class ECL_DynamicObjectSpawnTest2D : MonoBehaviour
{
    ECL_CullingSphere2D cullingSphere2D;
    public GameObject spawnedObject;

    void Start()
    {
        cullingSphere2D = Camera.main.GetComponent<ECL_CullingSphere2D>();
    }

    void Update()
    {
        //Press 'o' to instantiate object
        if (Input.GetKeyDown(KeyCode.O))
        {
            SpawnObject();
        }
    }

    void SpawnObject()
    {
        // Nothing is spawned when the 2D sphere is missing or disabled.
        if (cullingSphere2D && cullingSphere2D.enabled)
        {
            GameObject go = Instantiate(spawnedObject, Vector3.zero, Quaternion.identity);

            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();

            // Only a SpriteRenderer on the root object is registered; objects without one are
            // spawned but never auto-destroyed.
            if (sr)
            {
                //Attach sprite of spawned object to culling script
                cullingSphere2D.RegisterObject(sr);

                //Destroy spawned object after certain time
                go.AddComponent<ECL_AutoDestroyObject2D>();
            }
        }
    }
}
