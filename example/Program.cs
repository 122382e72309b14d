// The start: runs one session through the engine stand-in as a user would, one line a step.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program {

    static void say(string step, string what) { Console.WriteLine(step + ": " + what); }

    /// <summary>
    /// Labels of the GUI controls recorded in the latest frame's OnGUI pass, since Engine.step
    /// clears the list each frame.
    /// </summary>
    static string labels() => string.Join(" ", Engine.controls.Select(c => c.label));

    /// <summary>
    /// Lists direct children of the MainScene object tagged plant, with their Plant spot index and
    /// world position; each such child needs a Plant component.
    /// </summary>
    static string plants(MainScene ms) => string.Join(", ", Enumerable.Range(0, ms.transform.childCount)
        .Select(i => ms.transform.GetChild(i).gameObject).Where(g => g.CompareTag("plant"))
        .Select(g => g.name + " on spot " + g.GetComponent<Plant>().targetindex + " at " + g.transform.position));

    /// <summary>
    /// The HSV value is the largest channel, so the starting background (0.45, 0.65, 0.85) gives
    /// 0.85.
    /// </summary>
    static float value(Color c) { float h, s, v; Color.RGBToHSV(c, out h, out s, out v); return v; }

    public static void Main()
    {
        Scene s = Scene.build();
        MainScene ms = s.main;
        GameObject main = ms.gameObject;
        // The first frame runs Start on each behaviour of an active object and a first OnGUI pass
        // before anything is read.
        Engine.step();
        say("start", "Canvas shown " + ms.Canvas.activeSelf + "; buttons: " + labels());

        // The pot preview scene hands back the chosen pot, the plant preview scene two plants.
        ms.CreateContainerInstance(s.pots[1], 1);
        Engine.step();
        ms.CreateInstance(s.plants[0], 0);
        ms.CreateInstance(s.plants[1], 1);
        Engine.step();
        say("pot and plants", plants(ms) + "; Anims shown " + ms.Anims.activeSelf + "; buttons: " + labels());

        // Common.LM turns the key into its shown label (ambient gives Ambient); click spends two
        // frames, a press and a release, and throws if the last frame recorded no such control.
        Engine.click(Common.LM("ambient"));
        say("ambient", "buttons: " + labels());
        Engine.press(Common.LM("lum"));
        // Moves 160 of 1280 pixels; while an edit is open, Common.Update turns that into 0.125 of
        // the edit's range times its scale.
        Engine.drag(Screen.width / 8);
        say("lum drag", "UI shown " + Common.bShowUI + ", background value " + value(Camera.main.backgroundColor));
        Engine.release();
        say("lum release", "UI shown " + Common.bShowUI + ", background value " + value(Camera.main.backgroundColor));

        Engine.click(Common.LM("light"));
        // Read before the press so the print shows what a 128-pixel drag, a tenth of the width,
        // does to the light.
        Vector3 before = ms.dirlight.transform.forward;
        Engine.press(Common.LM("dir"));
        Engine.drag(Screen.width / 10);
        Engine.release();
        say("light dir", "light forward " + before + " -> " + ms.dirlight.transform.forward);

        Engine.click(Common.LM("texture"));
        Engine.click(">");
        Engine.click(">", 1);
        // The print indexes bkimgs with bkimgindex, which starts at -1 in Common; it must hold 0
        // to 2 by now or the read throws.
        say("texture", "backdrop " + Common.bkimgindex + " shown " + ms.bkimgs[Common.bkimgindex].activeSelf + ", base " + ms.plane.GetComponent<Renderer>().material.GetTexture("_MainTex").name);

        // The picking code selects the fern.
        GameObject fern = Enumerable.Range(0, main.transform.childCount).Select(i => main.transform.GetChild(i).gameObject).First(g => g.name == "fern");
        Common.pickedObj = fern;
        // SendMessage reaches every component on the MainScene object with a one-argument
        // onselectplant, and logs an error if none has one.
        main.SendMessage("onselectplant", fern);
        say("select", "fern has Mat0's material " + (fern.GetComponent<Renderer>().material == ms.Mat0.GetComponent<Renderer>().material));
        Engine.click(Common.LM("delete"));
        say("delete", "left: " + plants(ms));

        Engine.key(KeyCode.Escape);
        Engine.step();
        say("escape", "scene " + Common.sceneName + ", Setting shown " + ms.Setting.activeSelf);
        // The Setting panel brings the main scene back.
        Common.sceneName = "MainScene";
        Engine.step();
        say("setting closed", "Setting shown " + ms.Setting.activeSelf);

        // Reads the file stream.save writes under persistentDataPath; ReadAllLines throws if it is
        // missing.
        Engine.click(Common.LM("pot"));
        say("pot button", "scene " + Common.sceneName + ", MainScene shown " + main.activeSelf + "; saved: "
            + string.Join(" | ", File.ReadAllLines(Path.Combine(Application.persistentDataPath, "arrangement.txt"))));

        // The pot preview scene brings MainScene back with the other pot.
        Common.sceneName = "MainScene";
        // Inactive objects get no Start, Update or OnGUI in Engine.step, so the MainScene object
        // is switched back on here.
        main.SetActive(true);
        ms.CreateContainerInstance(s.pots[0], 0);
        Engine.step();
        say("pot swap", plants(ms));

        // The Anims panel's button starts the grow show.
        Camera.main.SendMessage("startcamani", main);
        // 200 frames of 1/60 s move game time about 3.33 s, so coroutines and their waits can run.
        Engine.step(200);
        say("grow show", "camera height " + Camera.main.transform.position.y.ToString("F2") + ", fireworks " + s.fireworks.activeSelf + "; " + plants(ms));
    }
}
