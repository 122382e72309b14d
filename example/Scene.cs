// The start plays the engine's part: it builds the main scene as the engine's scene file would hold it.
using UnityEngine;

public class Scene {

    public MainScene main;
    public GameObject[] pots, plants;
    public GameObject fireworks;

    /// <summary>
    /// Each new GameObject registers itself with the engine, so everything built here is stepped
    /// and can be found by Camera.main and the rest.
    /// </summary>
    static GameObject make(string name, bool active = true, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Every painted object gets its own new Material, so two renderers share one only if code
    /// assigns it.
    /// </summary>
    static GameObject painted(string name, bool active = true, string tag = "Untagged")
    {
        GameObject go = make(name, active, tag);
        go.AddComponent<Renderer>().material = new Material();
        return go;
    }

    /// <summary>
    /// Pots start inactive and tagged container; each carries a Plant component, and its stones
    /// become children so they follow its transform.
    /// </summary>
    static GameObject pot(string name, int meshtype, int stones)
    {
        GameObject go = painted(name, false, "container");
        go.AddComponent<MeshFilter>();
        go.AddComponent<MeshCollider>();
        go.AddComponent<MeshCreator>().meshtype = meshtype;
        go.AddComponent<Plant>();
        for (int i = 0; i < stones; i++)
            make("stone " + i).transform.SetParent(go.transform);
        return go;
    }

    /// <summary>
    /// Plants start inactive and tagged plant, with the Plant component that Program.plants and
    /// stream.save read.
    /// </summary>
    static GameObject plant(string name)
    {
        GameObject go = painted(name, false, "plant");
        go.AddComponent<Plant>();
        return go;
    }

    public static Scene build()
    {
        // Clears objects, routines, input and time left from an earlier build.
        Engine.reset();
        GameObject cam = make("Main Camera", true, "MainCamera");
        cam.AddComponent<Camera>().backgroundColor = new Color(0.45f, 0.65f, 0.85f);
        cam.AddComponent<CameraAni>();
        cam.transform.position = new Vector3(0, 1.5f, -5);

        GameObject main = make("MainScene");
        Scene s = new Scene { main = main.AddComponent<MainScene>() };
        // Common, stream and Fireworks share the MainScene object, so the messages Common sends
        // reach each of them.
        main.AddComponent<Common>();
        main.AddComponent<stream>();
        s.fireworks = make("fireworks", false);
        main.AddComponent<Fireworks>().fireworks = s.fireworks;

        MainScene ms = s.main;
        ms.bkimgs = new[] { make("backdrop 0", false), make("backdrop 1", false), make("backdrop 2", false) };
        ms.bsdefaultimg = new Texture2D { name = "base" };
        ms.bsimgs = new[] { new Texture2D { name = "base 0" }, new Texture2D { name = "base 1" } };
        ms.dirlight = make("Directional Light");
        // The light starts tipped 50 degrees about its own x axis.
        ms.dirlight.transform.Rotate(Vector3.right, 50, Space.Self);
        ms.container = make("container", false);
        ms.plane = painted("plane");
        painted("plane edge").transform.SetParent(ms.plane.transform);
        ms.Mat0 = painted("Mat0", false);
        ms.Mat1 = painted("Mat1", false);
        ms.ShadowPrj = make("ShadowPrj");
        ShadowProjector prj = ms.ShadowPrj.AddComponent<ShadowProjector>();
        prj.shadow = painted("shadow");
        // The projector walks this object's children when it rebuilds its buffer.
        prj.mainscene = main;
        ms.Canvas = make("Canvas", false);
        ms.Anims = make("Anims", false);
        ms.Setting = make("Setting", false);

        // Mesh types 13 and 4; the round pot gets two stone children, the wide pot none.
        s.pots = new[] { pot("round pot", 13, 2), pot("wide pot", 4, 0) };
        s.plants = new[] { plant("fern"), plant("cactus") };
        return s;
    }
}
