/*
 * Checks ECL_FadeManager on a single box with a MeshRenderer. The tests step simulated time and
 * read the material's alpha, the renderer's enabled flag and IsObjectVisible.
 */
using UnityEngine;
using Xunit;

// The tests share the engine stand-in's static scene, so they run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FadeManagerTests
{
    [Fact]
    public void SetVisibleFadesInOverFramesAndSetInvisibleFadesOutAndTurnsTheRendererOff()
    {
        // Clears the shared static scene left by earlier tests.
        Host.Clear();
        GameObject go = new GameObject("Box");
        Renderer renderer = go.AddComponent<MeshRenderer>();
        renderer.material.color = new Color(1, 1, 1, 0);
        ECL_FadeManager fade = go.AddComponent<ECL_FadeManager>();
        fade.fadingInSpeed = 2.0f;
        fade.fadingOutSpeed = 5.0f;

        fade.SetVisible();
        // With fadingInSpeed 2 and alpha starting at 0, 0.25 s should give about 2 × 0.25 = 0.5.
        // The object counts as visible only once alpha reaches 1.
        Host.Run(0.25f);
        Assert.InRange(renderer.material.color.a, 0.4f, 0.6f);
        Assert.False(fade.IsObjectVisible());
        Host.Run(0.3f);
        Assert.True(renderer.material.color.a >= 1);
        Assert.True(fade.IsObjectVisible());

        fade.SetInvisible();
        Host.Run(0.1f);
        Assert.True(renderer.enabled);
        // At fadingOutSpeed 5, going from 1 to 0 takes 0.2 s. The renderer stays on until then and
        // turns off at the end.
        Host.Run(0.2f);
        Assert.True(renderer.material.color.a <= 0);
        Assert.False(renderer.enabled);
        Assert.False(fade.IsObjectVisible());
    }

    [Fact]
    public void FadeOutPausesWhileTheRendererIsOffAndFadeInTurnsItBackOn()
    {
        Host.Clear();
        GameObject go = new GameObject("Box");
        Renderer renderer = go.AddComponent<MeshRenderer>();
        ECL_FadeManager fade = go.AddComponent<ECL_FadeManager>();
        fade.fadingInSpeed = 2.0f;
        fade.fadingOutSpeed = 5.0f;
        fade.isVisible = true;

        fade.SetInvisibleImmediately();
        Assert.False(renderer.enabled);
        // While the renderer is off, the fade-out is expected not to advance: alpha stays 1 and
        // IsObjectVisible stays true.
        fade.SetInvisible();
        Host.Run(1.0f);
        Assert.Equal(1.0f, renderer.material.color.a);
        Assert.True(fade.IsObjectVisible());

        fade.SetVisibleImmediately();
        // SetVisibleImmediately does not re-enable the renderer; SetVisible does, at once.
        Host.Run(0.3f);
        Assert.False(renderer.enabled);
        Assert.False(fade.IsObjectVisible());

        fade.SetVisible();
        Assert.True(renderer.enabled);
    }
}
