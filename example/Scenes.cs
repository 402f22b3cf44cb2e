/*
 * Builds each of four scenes by hand. Build maps the name to a build index, empties the Host
 * scene, sets Application.loadedLevel and hands off to one builder. That builder makes objects
 * through Child, Body and CameraWithOrtho and fills the script's public fields as the inspector
 * would. Every new GameObject adds itself to Host's object list, so Clear must come first, and a
 * prefab stays in that list until Host.MakePrefab takes it and its children out. Build returns the
 * scene's script, which Program then sets fields on, calls and prints.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes in code, as the editor's scene files would hold them, with what the inspector would fill
/// </summary>
public static class Scenes
{
    // Build index of each scene, as the build settings give it; 1 to 3 are the game's other menus
    static readonly Dictionary<string, int> s_buildIndex = new Dictionary<string, int>
    {
        { "menu", 0 }, { "missions", 4 }, { "culling", 5 }, { "culling2d", 6 }
    };

    /// <summary>
    /// Clears the scene and builds the named one; returns its script, whose public methods the buttons call
    /// </summary>
    public static MonoBehaviour Build(string scene)
    {
        // An unknown name returns null before Clear, so the current scene is left as it was.
        if (!s_buildIndex.ContainsKey(scene))
            return null;

        Host.Clear();
        Application.loadedLevel = s_buildIndex[scene];

        switch (scene)
        {
            case "culling": return Culling();
            case "culling2d": return Culling2D();
            case "menu": return Menu();
            // Only "missions" reaches here, since the key check above admits just four names.
            default: return Missions();
        }
    }

    static ECL_CullingSphere Culling()
    {
        // Each body below is a child of _World, the root handed to the sphere's
        // m_parentRootTransform.
        GameObject world = new GameObject("_World");
        Body<MeshRenderer>("Inside", new Vector3(15, 0, 10), world);
        Body<MeshRenderer>("Far", new Vector3(20, 0, 30), world);
        // Lies 10 units behind the main camera, which sits at z = -10 and looks along +Z.
        Body<MeshRenderer>("Behind", new Vector3(0, 0, -20), world);
        // Lies 50 units ahead of the main camera, inside its orthographic child's box, which
        // reaches 60 units forward.
        Body<MeshRenderer>("InOrthoBox", new Vector3(0, 0, 40), world);
        // This body and the next each lie 10 units straight ahead of one of the two additional
        // cameras made below.
        Body<MeshRenderer>("NearCameraA", new Vector3(100, 0, 0), world);
        Body<MeshRenderer>("NearCameraB", new Vector3(200, 0, 0), world);
        // This is the only body not left Untagged, while m_tagsToCull starts as an empty list.
        Body<MeshRenderer>("OtherTag", new Vector3(0, 0, 5), world).tag = "Player";

        GameObject main = CameraWithOrtho("Main Camera", new Vector3(0, 0, -10));
        main.tag = "MainCamera";
        // AddComponent wakes the script at once, so its Awake sees none of the fields set next;
        // Start, in the first RunFrame, does.
        ECL_CullingSphere sphere = main.AddComponent<ECL_CullingSphere>();
        sphere.m_parentRootTransform = world.transform;
        sphere.m_tagsToCull = new List<string>();
        sphere.m_useAdditionalCameras = true;
        sphere.m_additionalCamera = new List<Camera>
        {
            CameraWithOrtho("Camera A", new Vector3(100, 0, -10)).GetComponent<Camera>(),
            CameraWithOrtho("Camera B", new Vector3(200, 0, -10)).GetComponent<Camera>()
        };

        // The prefab has no parent, so it is a root object. MakePrefab then drops it from the
        // scene list, so only the spawner's copies get Start and Update.
        GameObject prefab = Body<MeshRenderer>("Spawned", Vector3.zero, null);
        Host.MakePrefab(prefab);
        new GameObject("Spawner").AddComponent<ECL_DynamicObjectSpawnTest>().spawnedObject = prefab;
        return sphere;
    }

    static ECL_CullingSphere2D Culling2D()
    {
        GameObject world = new GameObject("_World");
        // Near lies 2 units and Far 50 units to the side of the camera, which has no orthographic
        // child in this scene.
        Body<SpriteRenderer>("Near", new Vector3(2, 0, 0), world);
        Body<SpriteRenderer>("Far", new Vector3(50, 0, 0), world);

        GameObject main = new GameObject("Main Camera");
        main.tag = "MainCamera";
        main.transform.position = new Vector3(0, 0, -10);
        main.AddComponent<Camera>();
        ECL_CullingSphere2D sphere = main.AddComponent<ECL_CullingSphere2D>();
        sphere.m_parentRootTransform = world.transform;
        sphere.m_tagsToCull = new List<string>();

        GameObject prefab = Body<SpriteRenderer>("Sprite", Vector3.zero, null);
        // Transforms hold world positions only, so children are placed by hand. Instantiate shifts
        // each one by the same offset, so a copy made at (5, 0, 0) gets ChildA at (6, 0, 0) and
        // ChildB at (4, 0, 0).
        Body<SpriteRenderer>("ChildA", new Vector3(1, 0, 0), prefab);
        Body<SpriteRenderer>("ChildB", new Vector3(-1, 0, 0), prefab);
        prefab.AddComponent<ECL_DynaCull2D>();
        // MakePrefab walks the children present at this point, so it must come after they are
        // added.
        Host.MakePrefab(prefab);
        new GameObject("Spawner").AddComponent<ECL_DynamicObjectSpawnTest2D>().spawnedObject = prefab;
        return sphere;
    }

    static MainMenu_GC02 Menu()
    {
        GameObject canvas = new GameObject("Canvas");
        MainMenu_GC02 menu = new GameObject("MainMenu").AddComponent<MainMenu_GC02>();
        menu.gameObject.AddComponent<AudioSource>();
        menu.buttonSound = new AudioClip { name = "button" };
        menu.dialogexit = Child("dialogexit", canvas);
        // Starts hidden while the other canvas children start shown; PrintState lists every child
        // of the object named Canvas.
        menu.dialogexit.SetActive(false);
        menu.play = Child("play", canvas);
        menu.feedback = Child("feedback", canvas);
        menu.exitbt = Child("exitbt", canvas);
        return menu;
    }

    static MissionFourSelection Missions()
    {
        GameObject canvas = new GameObject("Canvas");
        MissionFourSelection missions = new GameObject("MissionFourSelection").AddComponent<MissionFourSelection>();
        missions.gameObject.AddComponent<AudioSource>();
        missions.buttonSound = new AudioClip { name = "button" };
        missions.loading = Child("loading", canvas);
        missions.loading.SetActive(false);
        missions.back = Child("back", canvas);
        missions.backBtn = Child("backBtn", canvas);
        missions.levelsContent = new GameObject[10];

        // Makes ten level buttons, Level1 to Level10, all of them non-interactable.
        for (int i = 0; i < 10; i++)
        {
            missions.levelsContent[i] = Child("Level" + (i + 1), canvas);
            missions.levelsContent[i].AddComponent<Button>().interactable = false;
            // Lock is the button's only child, at index 0, which PrintState reads as the lock's
            // state.
            Child("Lock", missions.levelsContent[i]);
        }

        return missions;
    }

    /// <summary>
    /// A camera with an orthographic camera as its first child
    /// </summary>
    static GameObject CameraWithOrtho(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<Camera>();

        GameObject ortho = Child(name + " Ortho", go);
        ortho.transform.position = position;
        Camera camera = ortho.AddComponent<Camera>();
        camera.orthographic = true;
        // With the default orthographicSize of 5 and aspect of 16/9, the box spans 8.9 units to
        // each side, 5 up and down, and 0.3 to 60 ahead.
        camera.farClipPlane = 60.0f;
        return go;
    }

    /// <summary>
    /// The new() constraint lets AddComponent build the renderer, whose default size puts a 1 by 1
    /// by 1 box around the position.
    /// </summary>
    static GameObject Body<T>(string name, Vector3 position, GameObject parent) where T : Renderer, new()
    {
        GameObject go = Child(name, parent);
        go.transform.position = position;
        go.AddComponent<T>();
        return go;
    }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);

        // A null parent leaves a root object; either way, the constructor has already put it in
        // Host's scene list.
        if (parent)
            go.transform.parent = parent.transform;

        return go;
    }
}
