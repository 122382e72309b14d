/*
 * Shows the assigned fireworks object when sent the startFireworks message.
 */
using UnityEngine;

public class Fireworks : MonoBehaviour {

    public GameObject fireworks;

    void startFireworks()
    {
        fireworks.SetActive(true);
    }
}
