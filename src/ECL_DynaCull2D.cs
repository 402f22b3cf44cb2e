using UnityEngine;

/// <summary>
/// Registers all child sprites with the 2D culling sphere and unregisters them when destroyed
/// </summary>
public class ECL_DynaCull2D : MonoBehaviour
{
    SpriteRenderer[] spr2D;

    ECL_CullingSphere2D cullingSphere2D;

    void Awake()
    {
        //2D
        cullingSphere2D = Camera.main.GetComponent<ECL_CullingSphere2D>();

        // Passing true includes inactive children, so sprites under disabled objects are
        // registered too.
        spr2D = this.GetComponentsInChildren<SpriteRenderer>(true);

        //Register 2D object
        if (cullingSphere2D && cullingSphere2D.enabled)
        {
            foreach (SpriteRenderer sr in spr2D)
            {
                cullingSphere2D.RegisterObject(sr);
            }
        }
    }

    void OnDestroy()
    {       
        //2D
        if (cullingSphere2D && cullingSphere2D.enabled)
        {        
            // Unregisters the same array gathered in Awake; sprites added later are not covered.
            foreach (SpriteRenderer sr in spr2D)
            {
                cullingSphere2D.UnregisterObject(sr);
            }
        }
    }

    void Update()
    {
    }
}
