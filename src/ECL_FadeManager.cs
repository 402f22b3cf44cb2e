using UnityEngine;

/// <summary>
/// Handles the fade procedure for all renders
/// </summary>
public class ECL_FadeManager : MonoBehaviour
{
    // Is object visible in frustum?
    public bool isVisible;
    // Renderer component cache
    private Renderer thisRenderer;

    // Fade-in speed
    public float fadingInSpeed;
    // Fade-out speed
    public float fadingOutSpeed;

    // Is fade procedure currently in progress or not
    private bool inProgressFI;
    /// <summary>
    /// Only one fade runs at a time: SetVisible needs isVisible false, SetInvisible needs it true,
    /// and each fade flips isVisible only when it completes.
    /// </summary>
    private bool inProgressFO;

    /// <summary>
    /// Getting renderer cache
    /// </summary>
    void Awake()
    {
        // Every method below uses this cache, so the object needs a Renderer before Awake runs.
        thisRenderer = GetComponent<Renderer>();
    }

    /// <summary>
    /// Fade In or Fade Out procedure
    /// </summary>
    void Update()
    {
        if (inProgressFI)
        {
            Appear();
        }

        if (inProgressFO)
        {
            Disappear();
        }
    }

    /// <summary>
    /// Fade out procedure
    /// </summary>
    void Disappear()
    {
        // A disabled renderer pauses the fade-out: alpha stays as it is and both flags stay set.
        // With fadingOutSpeed 5 at 60 fps, alpha drops about 0.083 per frame, so 1 reaches 0 in
        // about 0.2 s.
        if (thisRenderer.enabled)
        {
            //Get color from shader
            Color currentColor = thisRenderer.material.color;
            //Change transparency curve for shader color
            currentColor.a -= Time.deltaTime * fadingOutSpeed;
            //Write changed color back to shader
            thisRenderer.material.color = currentColor;

            //Set the object visibility to false and disable fade procedure
            if (currentColor.a <= 0)
            {
                // Alpha is not clamped, so it can end slightly below 0, and a later fade-in starts
                // from there.
                thisRenderer.enabled = false;
                inProgressFO = false;
                isVisible = false;
            }
        }
    }

    /// <summary>
    /// Fade in procedure
    /// </summary>
    void Appear()
    {
        //Get color from shader
        Color currentColor = thisRenderer.material.color;
        //Change transparency curve for shader color
        currentColor.a += Time.deltaTime * fadingInSpeed;
        //Write changed color back to shader
        thisRenderer.material.color = currentColor;

        //Set the object visibility to true and disable fade procedure
        if (currentColor.a >= 1)
        {
            //Once the fade in has been completed, disable the flag
            inProgressFI = false;

            //Once the fade in has been completed, set fade flag to visible
            isVisible = true;
        }
    }

    /// <summary>
    /// Starts the fade in procedure if object is not visible or fade in is already in progress
    /// </summary>
    public void SetVisible()
    {
        // Repeated calls from each cull tick do nothing once the object is visible or already
        // fading in.
        if (isVisible)
            return;

        if (inProgressFI)
            return;

        // Disappear turns the renderer off at alpha 0, so it must be back on before alpha rises.
        if (!thisRenderer.enabled)
            thisRenderer.enabled = true;

        inProgressFI = true;
    }

    /// <summary>
    /// Starts the fade out procedure if object is still visible or fade out is already in progress
    /// </summary>
    public void SetInvisible()
    {
        if (!isVisible)
            return;

        if (inProgressFO)
            return;

        inProgressFO = true;
    }

    /// <summary>
    /// Instantly visible
    /// </summary>
    public void SetVisibleImmediately()
    {
        // Neither immediate call touches alpha or the fade flags, so isVisible keeps its last
        // value.
        thisRenderer.enabled = true;
    }

    /// <summary>
    /// Instantly invisible
    /// </summary>
    public void SetInvisibleImmediately()
    {
        thisRenderer.enabled = false;
    }

    /// <summary>
    /// Return if object is still visible
    /// </summary>
    /// <returns></returns>
    public bool IsObjectVisible()
    {
        return isVisible;
    }
}
