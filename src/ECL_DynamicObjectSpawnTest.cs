using UnityEngine;

/// <summary>
/// This is only a demo script that will generate renderer components for an object that can be used with culling
/// </summary>
public class ECL_DynamicObjectSpawnTest : MonoBehaviour
{
    ECL_CullingSphere cullingSphere3D;
    public GameObject spawnedObject;

    void Start()
    {
        cullingSphere3D = Camera.main.GetComponent<ECL_CullingSphere>();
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
        // Nothing is spawned when the sphere is missing or disabled.
        if (cullingSphere3D && cullingSphere3D.enabled)
        {
            GameObject go = Instantiate(spawnedObject, Vector3.zero, Quaternion.identity);

            Renderer re = go.GetComponent<Renderer>();

            // Only a Renderer on the root object is registered; objects without one are spawned
            // but never auto-destroyed.
            if (re)
            {
                //Attach renderer of spawned object to culling script
                cullingSphere3D.RegisterObject(re);

                //Destroy spawned object after certain time
                go.AddComponent<ECL_AutoDestroyObject>();
            }
        }
    }
}
