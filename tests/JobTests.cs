/*
 * Tests the main scene's jobs by building it with Scene.build and driving it through Engine, which
 * steps frames and feeds clicks, presses, drags and keys as a user would. Common and MainScene
 * keep their state in static fields, so xUnit builds a fresh test-class instance whose constructor
 * resets those fields before each test, and the assembly attribute stops tests from running side
 * by side on that shared state. Most tests call arrange to add one pot and two plants, then act
 * and step a frame before asserting. The helpers read the result back through main's tagged
 * children, the Common.LM labels in Engine.controls and the shadow projector's renderer buffer.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of ../shared/JOBS.md, on the example's scene, driven as a user or the other scenes would.
public class JobTests {

    /// <summary>
    /// s is the built scene holding the pot and plant templates. main is the MainScene object whose
    /// direct children are the pots and plants created in each test.
    /// </summary>
    Scene s;
    MainScene ms;
    GameObject main;

    /// <summary>
    /// The statics are reset before Scene.build so the new scene starts from them. The closing step
    /// runs a first frame, which is how UISIZE_SP goes from the 20 set here to the 32 the first
    /// test checks.
    /// </summary>
    public JobTests()
    {
        // The shared state as a new run starts it.
        Common.sceneName = "MainScene";
        Common.pickedObj = null;
        // -1 is the bottom of the range the texture arrows keep, as the texture test shows.
        Common.bkimgindex = Common.bsimgindex = Common.nEditIndex = -1;
        Common.bShowUI = Common.bSettingShowUI = true;
        Common.issample = false;
        MainScene.buttonstate = 0;
        MainScene.UISIZE_SP = 20;
        s = Scene.build();
        ms = s.main;
        main = ms.gameObject;
        Engine.step();
    }

    /// <summary>
    /// Compares by the length of the difference, so any one axis may be off by up to 1e-3. The
    /// message shows both vectors.
    /// </summary>
    static void near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual); }

    /// <summary>
    /// Looks only at direct children of main, in child order, so [0] is the first child with that
    /// tag.
    /// </summary>
    GameObject[] children(string tag) => Enumerable.Range(0, main.transform.childCount)
        .Select(i => main.transform.GetChild(i).gameObject).Where(g => g.CompareTag(tag)).ToArray();

    // The planting spots of the pot made last, in world space.
    Vector3[] spots()
    {
        // The count sizes the array before getTargets fills it. The points are local to the first
        // container child and are moved into world space with that child's transform. With no pot,
        // the [0] lookup throws.
        Vector3[] t = new Vector3[PMDLL.gettargetcnt()];
        PMDLL.getTargets(t);
        return t.Select(p => children("container")[0].transform.TransformPoint(p)).ToArray();
    }

    /// <summary>
    /// The test relies on creation leaving the new plant in Common.pickedObj, so the step must run
    /// before it is read.
    /// </summary>
    GameObject addPlant(int which)
    {
        ms.CreateInstance(s.plants[which], which);
        Engine.step();
        return Common.pickedObj;
    }

    /// <summary>
    /// Makes pot 1 and then plants 1 and 0. Plant 0 comes last, so it is the picked plant returned.
    /// </summary>
    GameObject arrange()
    {
        ms.CreateContainerInstance(s.pots[1], 1);
        Engine.step();
        addPlant(1);
        return addPlant(0);
    }

    ShadowProjector projector => ms.ShadowPrj.GetComponent<ShadowProjector>();

    Material material(GameObject go) => go.GetComponent<Renderer>().material;

    /// <summary>
    /// A control counts as drawn when its label equals Common.LM of the key.
    /// </summary>
    bool drawn(string key) => Engine.controls.Any(c => c.label == Common.LM(key));

    [Fact]
    public void Start_sets_sizes_loads_textures_and_shows_canvas()
    {
        Assert.Equal(new[] { 32, 64, 250 }, new[] { MainScene.UISIZE_SP, MainScene.UISIZE_MD, MainScene.UISIZE_SLDW });
        Assert.True(MainScene.ui_norm && MainScene.ui_sliderthumb_h);
        Assert.True(ms.Canvas.activeSelf);
    }

    [Fact]
    public void Main_ui_draws_by_state_and_escape_opens_setting()
    {
        // Before any pot exists, the pot and plant buttons show but the ambient one and the Anims
        // object do not.
        Assert.True(ms.container.activeSelf && drawn("pot") && drawn("plants") && !drawn("ambient"));
        Assert.False(ms.Anims.activeSelf);
        arrange();
        Assert.True(ms.Anims.activeSelf && drawn("ambient") && drawn("light") && drawn("texture") && drawn("delete"));
        // With issample set, the next frame stops drawing the pot button.
        Common.issample = true;
        Engine.step();
        Assert.False(drawn("pot"));

        Engine.key(KeyCode.Escape);
        Engine.step();
        Assert.True(Common.sceneName == "Setting" && ms.Setting.activeSelf);
        // Setting sceneName back by hand and stepping one frame is enough to hide Setting again.
        Common.sceneName = "MainScene";
        Engine.step();
        Assert.False(ms.Setting.activeSelf);

        Common.bShowUI = false;
        Engine.step();
        // Turning bShowUI off leaves no control drawn at all.
        Assert.Empty(Engine.controls);
    }

    [Fact]
    public void Plants_button_needs_a_pot_then_saves_and_leaves()
    {
        // Without a pot, the plants button keeps the scene and main as they were.
        Engine.click(Common.LM("plants"));
        Assert.True(main.activeSelf && Common.sceneName == "MainScene");
        arrange();
        Engine.click(Common.LM("plants"));
        Assert.Equal("PreviewScene", Common.sceneName);
        Assert.False(main.activeSelf || ms.Anims.activeSelf || projector.shadow.activeSelf);
        // Each saved line starts with the kind, the template name and its index, e.g. "container
        // wide pot 1" for the pot that arrange adds.
        string[] saved = File.ReadAllLines(Path.Combine(Application.persistentDataPath, "arrangement.txt"));
        Assert.Contains(saved, l => l.StartsWith("plant fern 0 "));
        Assert.Contains(saved, l => l.StartsWith("container wide pot 1 "));
    }

    [Fact]
    public void Add_plant_at_origin_without_spots_then_on_a_spot()
    {
        GameObject first = addPlant(0);
        Assert.True(first.activeSelf && first.transform.parent == main.transform);
        Assert.Equal(s.plants[0], first.GetComponent<Plant>().templateobj);
        // With no pot there are no spots, so the first plant sits at the origin.
        near(Vector3.zero, first.transform.position);
        GameObject second = arrange();
        near(spots()[second.GetComponent<Plant>().targetindex], second.transform.position);
    }

    [Fact]
    public void Swap_pot_reseats_plants_on_the_new_spots()
    {
        GameObject outside = arrange(), over = children("plant")[0];
        // 5 is past the round pot's three spots, so the swap must pull this plant back to spot 2,
        // the last one.
        outside.GetComponent<Plant>().targetindex = 5;
        outside.transform.position = new Vector3(3, 0, 0);
        Vector3 was = over.transform.position;
        GameObject old = children("container")[0];
        ms.CreateContainerInstance(s.pots[0], 0);
        Engine.step();

        // Unity reports a destroyed object as false, so this checks that the old pot is gone.
        Assert.False(old);
        Assert.Equal("round pot", children("container").Single().name);
        Vector3[] spot = spots();
        Assert.Equal(3, spot.Length);
        // The plant already on a spot keeps its x and z and only takes spot 0's height.
        near(new Vector3(was.x, spot[0].y, was.z), over.transform.position);
        Assert.Equal(2, outside.GetComponent<Plant>().targetindex);
        near(spot[2], outside.transform.position);
        // The new pot's renderer must join the projector buffer for its shadow to be drawn.
        Assert.Contains(children("container")[0].GetComponent<Renderer>(), projector.buffer.renderers);
    }

    [Fact]
    public void Mesh_creation_builds_collider_and_sets_children_on_spots()
    {
        ms.CreateContainerInstance(s.pots[0], 0);
        Engine.step();
        GameObject pot = children("container")[0];
        // The collider shares the very mesh the filter shows, not a copy.
        Assert.Same(pot.GetComponent<MeshFilter>().mesh, pot.GetComponent<MeshCollider>().sharedMesh);
        near(spots()[0], pot.transform.GetChild(0).position);
        near(spots()[1], pot.transform.GetChild(1).position);

        // With meshtype -1 no mesh is made, and child 1 stays at the origin instead of going to a
        // spot.
        s.pots[0].GetComponent<MeshCreator>().meshtype = -1;
        ms.CreateContainerInstance(s.pots[0], 0);
        Engine.step();
        pot = children("container")[0];
        Assert.Null(pot.GetComponent<MeshFilter>().mesh);
        near(Vector3.zero, pot.transform.GetChild(1).position);
    }

    [Fact]
    public void Selected_plant_gets_mat0_the_others_mat1()
    {
        GameObject a = arrange(), b = children("plant")[0];
        // Picking a gives it Mat0 and gives the other plant Mat1. Transplanting b then hands Mat0
        // to b.
        main.SendMessage("onselectplant", a);
        Assert.Same(material(ms.Mat0), material(a));
        Assert.Same(material(ms.Mat1), material(b));
        main.SendMessage("transplant", b);
        Assert.Same(material(ms.Mat0), material(b));
    }

    [Fact]
    public void Ambient_hue_slider_and_lum_edit_set_the_colours()
    {
        arrange();
        Engine.click(Common.LM("ambient"));
        Engine.press("slider", 0, 0.5f);
        Engine.release();
        float h, sat, v;
        Color.RGBToHSV(Camera.main.backgroundColor, out h, out sat, out v);
        Assert.Equal(0.5f, h, 2);
        Color plane = material(ms.plane).GetColor("_Color");
        // The plane takes the background colour with its value scaled by 0.8. Only green is
        // compared.
        Assert.Equal(Color.HSVToRGB(h, sat, v * 0.8f).g, plane.g, 3);

        Engine.press(Common.LM("lum"));
        Engine.drag(Screen.width);
        // The UI is hidden while the drag lasts. Releasing brings it back, with v ending at 4
        // after a full-width drag.
        Assert.False(Common.bShowUI);
        Engine.release();
        Color.RGBToHSV(Camera.main.backgroundColor, out h, out sat, out v);
        Assert.Equal(4, v, 3);
        Assert.True(Common.bShowUI && drawn("pot"));
    }

    [Fact]
    public void Light_dir_turns_around_up_and_hgt_stops_at_the_limit()
    {
        arrange();
        Transform light = ms.dirlight.transform;
        Vector3 was = light.forward;
        Engine.click(Common.LM("light"));
        Engine.press(Common.LM("dir"));
        Engine.drag(Screen.width / 10);
        Engine.release();
        Assert.Equal(was.y, light.forward.y, 4);
        // A tenth of the width over the range 2π turns it 2π / 10 * 10 degrees.
        Assert.Equal(MathF.Sin(2 * MathF.PI / 10 * 10 * MathF.PI / 180) * was.z, light.forward.x, 3);

        light.Rotate(Vector3.right, -20, Space.Self);
        was = light.forward;
        Engine.click(Common.LM("light"));
        Engine.press(Common.LM("hgt"));
        // After the 20 degree tilt, dragging half the width leaves forward where it was.
        Engine.drag(-Screen.width / 2);
        Engine.release();
        near(was, light.forward);
    }

    [Fact]
    public void Texture_arrows_step_within_minus_one_and_the_last()
    {
        arrange();
        Engine.click(Common.LM("texture"));
        // "<" at -1 stays at -1. Four ">" clicks stop at 2, the last of the three background
        // images, and only that one is left active.
        Engine.click("<");
        Assert.Equal(-1, Common.bkimgindex);
        for (int i = 0; i < 4; i++)
            Engine.click(">");
        Assert.Equal(2, Common.bkimgindex);
        Assert.Equal(new[] { false, false, true }, ms.bkimgs.Select(b => b.activeSelf));
        for (int i = 0; i < 3; i++)
            Engine.click(">", 1);
        Assert.Same(ms.bsimgs[1], material(ms.plane).GetTexture("_MainTex"));
        Engine.click("<", 1);
        Engine.click("<", 1);
        Assert.Equal(-1, Common.bsimgindex);
        Assert.Same(ms.bsdefaultimg, material(ms.plane.transform.GetChild(0).gameObject).GetTexture("_MainTex"));
    }

    [Fact]
    public void Delete_removes_the_picked_plant_and_its_shadow()
    {
        GameObject picked = arrange();
        Engine.click(Common.LM("delete"));
        // The picked plant is destroyed and unpicked, one plant is left, and its renderer is no
        // longer in the shadow buffer.
        Assert.False(picked);
        Assert.Null(Common.pickedObj);
        Assert.Single(children("plant"));
        Assert.DoesNotContain(picked.GetComponent<Renderer>(), projector.buffer.renderers);
    }

    [Fact]
    public void Shadow_shows_hides_and_draws_the_pot_and_plants()
    {
        arrange();
        ms.showShadow(false);
        Assert.False(projector.shadow.activeSelf);
        ms.showShadow(true);
        Assert.True(projector.shadow.activeSelf);
        // The buffer holds one renderer for each child of main: the pot and both plants, three in
        // all.
        Assert.Equal(main.transform.childCount, projector.buffer.renderers.Count);
        Assert.All(projector.buffer.renderers, r => Assert.Same(main.transform, r.transform.parent));
    }

    [Fact]
    public void Grow_show_regrows_plants_orbits_camera_then_fireworks()
    {
        GameObject plant = arrange();
        Camera.main.SendMessage("startcamani", main);
        Engine.step();
        // After one frame of the show, the plant has shrunk below 0.2. The fireworks start
        // somewhere between 171 and 190 more steps, by which time the plant is back to scale one
        // and the camera is at height 3.
        Assert.True(plant.transform.localScale.x < 0.2f);
        Engine.step(170);
        Assert.False(s.fireworks.activeSelf);
        Engine.step(20);
        Assert.True(s.fireworks.activeSelf);
        near(Vector3.one, plant.transform.localScale);
        Assert.Equal(3, Camera.main.transform.position.y, 2);
    }

    [Fact]
    public void Library_hides_shadow_and_anims()
    {
        arrange();
        main.SendMessage("showlib");
        // The scene name is compared exactly as the code sets it.
        Assert.Equal("CollectonScene", Common.sceneName);
        Assert.False(ms.Anims.activeSelf || projector.shadow.activeSelf);
    }
}
