using UnityEngine;
using System.Collections;

public class Plant : MonoBehaviour {

    public int plantindex;
    public GameObject templateobj;
    // -1 until the plant is given a planting spot.
    public int targetindex = -1;

    // Replays the growth from this share of the plant's size back to its full size.
    void playgrow(float from)
    {
        StartCoroutine(grow(from));
    }

    IEnumerator grow(float from)
    {
        Vector3 full = transform.localScale;
        for (float t = from; t < 1.0f; t += Time.deltaTime)
        {
            transform.localScale = full * t;
            yield return null;
        }
        transform.localScale = full;
    }
}
