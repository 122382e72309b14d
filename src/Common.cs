using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shared state of the scenes, on the MainScene object. It drives an open edit: while the mouse is held it sends
/// on_changing with the drag's offset, and on release on_changed and on_editfinished, then shows the UI again.
/// </summary>
public class Common : MonoBehaviour {

    public static string sceneName = "MainScene";
    public static GameObject pickedObj;
    public static int bkimgindex = -1;
    public static int bsimgindex = -1;
    public static bool bShowUI = true;
    public static bool bSettingShowUI = true;
    public static bool issample = false;

    public static int nEditIndex = -1;
    public static float fEditMin, fEditMax;
    public static int EditTarget;
    static float fEditScale, fEditStartX, fEditDelta;

    static Dictionary<string, string> labels = new Dictionary<string, string> {
        {"pot", "Pot"}, {"plants", "Plants"}, {"ambient", "Ambient"}, {"lum", "Brightness"}, {"sat", "Saturation"},
        {"light", "Light"}, {"dir", "Direction"}, {"hgt", "Height"}, {"texture", "Texture"}, {"delete", "Delete"}
    };

    public static string LM(string key)
    {
        string label;
        return labels.TryGetValue(key, out label) ? label : key;
    }

    public static void setEdit(int index, int target, float min, float max, float scale)
    {
        nEditIndex = index;
        EditTarget = target;
        fEditMin = min;
        fEditMax = max;
        fEditScale = scale;
        fEditStartX = Input.mousePosition.x;
        fEditDelta = 0;
    }

    void Update()
    {
        if (nEditIndex == -1)
            return;
        if (Input.GetMouseButton(0))
        {
            // The drag as a share of the screen width, over the edit's range.
            fEditDelta = (Input.mousePosition.x - fEditStartX) / Screen.width * (fEditMax - fEditMin) * fEditScale;
            SendMessage("on_changing", fEditDelta);
        }
        else
        {
            SendMessage("on_changed", fEditDelta);
            SendMessage("on_editfinished");
            nEditIndex = -1;
            bShowUI = true;
        }
    }
}
