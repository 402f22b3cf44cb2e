using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CullingTests
{
    static GameObject Find(string name)
    {
        // First throws InvalidOperationException when no live object has the name, so a missing or
        // renamed scene object fails the test here.
        return Host.Objects.First(go => go.name == name);
    }

    static Renderer RendererOf(string name)
    {
        return Find(name).GetComponent<Renderer>();
    }

    /// <summary>
    /// The renderers a sphere culls: its private set, as the scripts keep it
    /// </summary>
    static Renderer[] Registered(MonoBehaviour sphere)
    {
        // If the field is renamed, GetField returns null and the next line throws
        // NullReferenceException; every element must also be a Renderer or Cast throws.
        FieldInfo field = sphere.GetType().GetField("m_renderObjects", BindingFlags.Instance | BindingFlags.NonPublic);
        return ((IEnumerable)field.GetValue(sphere)).Cast<Renderer>().ToArray();
    }

    static string[] Names(IEnumerable<Renderer> renderers)
    {
        // Sorted by name, so comparisons ignore registration order.
        return renderers.Select(r => r.gameObject.name).OrderBy(name => name).ToArray();
    }

    static string[] On(params string[] names)
    {
        // Keeps the order of the arguments, unlike Names. That is why the first test expects
        // Inside, InOrthoBox from this helper but InOrthoBox, Inside from Names.
        return names.Where(name => RendererOf(name).enabled).ToArray();
    }

    [Fact]
    public void SphereShowsWhatIsInTheFrustumAndRadiusOrTheOrthoBoxAndTakesObjectsAtRunTime()
    {
        ECL_CullingSphere sphere = (ECL_CullingSphere)Scenes.Build("culling");
        Host.Run(0.45f);
        // At 0.45 s of simulated time nothing is expected to be enabled yet; by 0.55 s the first
        // culling pass has run.
        Assert.Empty(On("Inside", "Far", "Behind", "InOrthoBox", "NearCameraA"));

        Host.Run(0.1f);
        Assert.Equal(new[] { "Inside", "InOrthoBox" }, On("Inside", "Far", "Behind", "InOrthoBox", "NearCameraA", "NearCameraB"));
        Assert.Equal(new[] { "InOrthoBox", "Inside" }, Names(sphere.GetRenderersInCullingSphere()));
        // OtherTag is not among the sphere's tags, so its renderer stays on and it gets no
        // ECL_FadeManager.
        Assert.True(RendererOf("OtherTag").enabled);
        Assert.Null(Find("OtherTag").GetComponent<ECL_FadeManager>());

        GameObject late = new GameObject("Late");
        Renderer renderer = late.AddComponent<MeshRenderer>();
        // Registering at run time turns the renderer off at once; it comes back on only after a
        // later update finds it inside.
        sphere.RegisterObject(renderer);
        Assert.False(renderer.enabled);
        Host.Run(0.1f);
        Assert.True(sphere.IsRendererInCullingSphere(renderer));

        // Once unregistered, the renderer stays on even after the object moves far behind the
        // camera, because the sphere no longer touches it.
        sphere.UnregisterObject(renderer);
        late.transform.position = new Vector3(0, 0, -50);
        Host.Run(0.1f);
        Assert.True(renderer.enabled);
        Assert.DoesNotContain(renderer, Registered(sphere));
    }

    [Fact]
    public void SphereCullsOnlyListedTagsOnMaskedLayersWithAColour()
    {
        ECL_CullingSphere sphere = (ECL_CullingSphere)Scenes.Build("culling");
        // Adding Untagged and Player widens the culled tags, so OtherTag is registered. Far on
        // layer 8 and Behind with the replacement material are expected to be left out, and since
        // they are never culled they stay enabled.
        sphere.m_tagsToCull.Add("Untagged");
        sphere.m_tagsToCull.Add("Player");
        Find("Far").layer = 8;
        RendererOf("Behind").material = new Material(false);
        Host.Run(1.0f);

        Assert.Equal(new[] { "InOrthoBox", "Inside", "NearCameraA", "NearCameraB", "OtherTag" }, Names(Registered(sphere)));
        Assert.Equal(new[] { "Far", "Behind", "OtherTag" }, On("Far", "Behind", "OtherTag"));
    }

    [Fact]
    public void RadiusLimitsThePerspectiveViewButNotTheOrthoBox()
    {
        ECL_CullingSphere sphere = (ECL_CullingSphere)Scenes.Build("culling");
        // Without the ortho camera only the perspective check applies, so InOrthoBox turns off.
        sphere.m_useOrthoCamera = false;
        Host.Run(1.0f);
        Assert.Equal(new[] { "Inside" }, On("Inside", "Far", "InOrthoBox"));

        sphere = (ECL_CullingSphere)Scenes.Build("culling");
        // With radius 60 and offset 100 the test expects Inside to drop out, while InOrthoBox,
        // checked against the ortho box, stays on.
        sphere.m_cullingRadius = 60.0f;
        sphere.m_offsetY = 100.0f;
        Host.Run(1.0f);
        Assert.Equal(new[] { "InOrthoBox" }, On("Inside", "Far", "InOrthoBox"));
    }

    [Theory]
    [InlineData("root")]
    [InlineData("ortho")]
    public void SphereWithoutRootOrOrthoChildLogsAnErrorAndQuits(string missing)
    {
        ECL_CullingSphere sphere = (ECL_CullingSphere)Scenes.Build("culling");

        if (missing == "root")
            sphere.m_parentRootTransform = null;
        else
            sphere.transform.GetChild(0).parent = null;

        Host.Run(1.0f);
        Assert.Contains(Host.Log, line => line.StartsWith(missing == "root" ? "Parent Root Transform is missing" : "You need to create an orthogonal camera"));
        Assert.Equal("Application.Quit()", Host.Log.Last());
        Assert.True(Host.Quitting);
    }

    [Fact]
    public void FadingSphereFadesObjectsOutAndThenDeactivatesThem()
    {
        ECL_CullingSphere sphere = (ECL_CullingSphere)Scenes.Build("culling");
        sphere.m_enableFading = true;
        sphere.m_disableGameObject = true;
        // At 0.55 s Far is mid fade-out: still active, with alpha strictly between 0 and 1. By
        // 1.05 s it is fully faded and deactivated, because m_disableGameObject is set.
        Host.Run(0.55f);
        Assert.True(Find("Far").activeSelf);
        Assert.InRange(RendererOf("Far").material.color.a, 0.01f, 0.99f);

        Host.Run(0.5f);
        Assert.False(Find("Far").activeSelf);
        Assert.True(RendererOf("Far").material.color.a <= 0);
        Assert.True(Find("Inside").activeSelf);
        Assert.True(RendererOf("Inside").material.color.a >= 1);
    }

    [Fact]
    public void SwitchingGoesThroughTheExtraCamerasAndBackAndSetActiveCameraTakesItsId()
    {
        ECL_CullingSphere sphere = (ECL_CullingSphere)Scenes.Build("culling");
        Camera main = sphere.GetComponent<Camera>();
        Camera cameraA = Find("Camera A").GetComponent<Camera>();
        Host.Run(0.6f);

        // The first switch leaves the main camera for extra camera 0, Camera A. The main camera
        // and its first child camera turn off, and Camera A and its child turn on; after culling
        // from Camera A only NearCameraA is shown.
        sphere.SwitchActiveCamera();
        Assert.Equal(0, sphere.GetActiveCameraID());
        Assert.Same(cameraA, sphere.GetActiveCamera());
        Assert.False(main.enabled || main.transform.GetChild(0).GetComponent<Camera>().enabled);
        Assert.True(cameraA.enabled && cameraA.transform.GetChild(0).GetComponent<Camera>().enabled);
        Host.Run(0.1f);
        Assert.Equal(new[] { "NearCameraA" }, On("Inside", "InOrthoBox", "NearCameraA", "NearCameraB"));

        sphere.SwitchActiveCamera();
        Assert.Equal("Camera B", sphere.GetActiveCamera().gameObject.name);
        // Switching past the last extra camera (Camera B, id 1) returns to the main camera, id -1.
        sphere.SwitchActiveCamera();
        Assert.Equal(-1, sphere.GetActiveCameraID());
        Assert.True(main.enabled && !cameraA.enabled);

        // SetActiveCamera takes the same id that GetActiveCameraID returns, so 1 selects Camera B.
        sphere.SetActiveCamera(1);
        Assert.Equal(1, sphere.GetActiveCameraID());
        Host.Run(0.1f);
        Assert.Equal(new[] { "NearCameraB" }, On("Inside", "InOrthoBox", "NearCameraA", "NearCameraB"));

        sphere.ResetCameras();
        Assert.Same(main, sphere.GetActiveCamera());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Sphere2DShowsNearSpritesAndDeactivatesOthersOnceFadedOut(bool fading)
    {
        ECL_CullingSphere2D sphere = (ECL_CullingSphere2D)Scenes.Build("culling2d");
        sphere.m_enableFading = fading;
        sphere.m_disableGameObject = true;
        // A field of view of 500 is expected to come out as 180 on the camera.
        sphere.m_FOV = 500.0f;
        Host.Run(0.6f);
        Assert.Equal(180.0f, sphere.GetComponent<Camera>().fieldOfView);
        Assert.False(Find("Far").activeSelf);
        Assert.True(RendererOf("Near").enabled && RendererOf("Near").material.color.a >= 1);
        Assert.Equal(new[] { "Near" }, Names(sphere.GetRenderersInCullingSphere()));

        // Moving Near to y 100 takes it out of range. With fading it is still active 0.05 s later
        // while alpha falls; without fading it is deactivated at once. After 0.55 s it is off in
        // both cases, with alpha 0 when fading and still 1 when not, compared to one decimal
        // place.
        Find("Near").transform.position = new Vector3(0, 100, 0);
        Host.Run(0.05f);
        Assert.Equal(fading, Find("Near").activeSelf);
        Host.Run(0.5f);
        Assert.False(Find("Near").activeSelf);
        Assert.Equal(fading ? 0.0f : 1.0f, RendererOf("Near").material.color.a, 1);
        Assert.Empty(sphere.GetRenderersInCullingSphere());
    }

    [Fact]
    public void DynaCull2DRegistersAllItsSpritesAndTakesThemOutWhenDestroyed()
    {
        ECL_CullingSphere2D sphere = (ECL_CullingSphere2D)Scenes.Build("culling2d");
        // One frame lets the scene's scripts start before the spawner's prefab is read.
        Host.RunFrame();
        GameObject prefab = Find("Spawner").GetComponent<ECL_DynamicObjectSpawnTest2D>().spawnedObject;
        GameObject copy = Object.Instantiate(prefab, new Vector3(0, 2, 0), Quaternion.identity);
        SpriteRenderer[] sprites = copy.GetComponentsInChildren<SpriteRenderer>();
        Assert.Equal(3, sprites.Length);
        // Assert.Subset checks that all three sprites are in the sphere's set, which may also hold
        // other renderers.
        Assert.Subset(Registered(sphere).ToHashSet(), sprites.ToHashSet<Renderer>());

        Host.Run(0.1f);
        Assert.All(sprites, sprite => Assert.True(sphere.IsRendererInCullingSphere(sprite)));

        // Destroy takes effect on the next frame; Assert.False relies on Object's bool conversion
        // reporting a destroyed object as false.
        Object.Destroy(copy);
        Host.RunFrame();
        Assert.False(copy);
        Assert.Empty(Registered(sphere).Intersect(sprites));
    }

    [Theory]
    [InlineData("culling", "Spawned(Clone)")]
    [InlineData("culling2d", "Sprite(Clone)")]
    public void PressingOSpawnsACulledCopyThatIsGoneFiveSecondsLaterUnlessTheSphereIsOff(string scene, string clone)
    {
        // Typed as MonoBehaviour so one test covers both ECL_CullingSphere and
        // ECL_CullingSphere2D.
        MonoBehaviour sphere = Scenes.Build(scene);
        Host.Run(0.6f);
        // The key press is seen during the following frame, which spawns the clone at x 0 and
        // registers its renderer.
        Host.Press(KeyCode.O);
        Host.RunFrame();
        Renderer renderer = RendererOf(clone);
        Assert.Equal(0.0f, renderer.transform.position.x);
        Assert.Contains(renderer, Registered(sphere));
        Host.Run(0.1f);
        Assert.True(renderer.enabled);

        // Five seconds later the clone is expected to be destroyed and removed from the sphere's
        // set.
        Host.Run(5.0f);
        Assert.DoesNotContain(Host.Objects, go => go.name == clone);
        Assert.DoesNotContain(renderer, Registered(sphere));

        // With the sphere disabled, pressing O is expected to spawn no clone.
        sphere.enabled = false;
        Host.Press(KeyCode.O);
        Host.RunFrame();
        Assert.DoesNotContain(Host.Objects, go => go.name == clone);
    }
}
