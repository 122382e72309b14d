using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class stream : MonoBehaviour {

    /// <summary>
    /// Writes the arrangement: the backdrop and base indices, then the pot and each plant with its name, plantindex,
    /// targetindex and position.
    /// </summary>
    public void save()
    {
        List<string> lines = new List<string> { Common.bkimgindex + " " + Common.bsimgindex };
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            Plant plant = child.GetComponent<Plant>();
            Vector3 p = child.transform.position;
            lines.Add(FormattableString.Invariant($"{child.tag} {child.name} {plant.plantindex} {plant.targetindex} {p.x} {p.y} {p.z}"));
        }
        File.WriteAllLines(Path.Combine(Application.persistentDataPath, "arrangement.txt"), lines);
    }
}
