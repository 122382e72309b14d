using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// The shadow projector on ShadowPrj: it draws the shadow of the MainScene object's children.
/// </summary>
public class ShadowProjector : MonoBehaviour {

    public GameObject shadow;
    public GameObject mainscene;
    public CommandBuffer buffer = new CommandBuffer();

    void OnVisibilityChanged(bool vis)
    {
        shadow.SetActive(vis);
    }

    void UpdateCommandBuffer()
    {
        buffer.Clear();
        for (int i = 0; i < mainscene.transform.childCount; i++)
        {
            Renderer cr = mainscene.transform.GetChild(i).gameObject.GetComponent<Renderer>();
            if (cr)
                buffer.DrawRenderer(cr, shadow.GetComponent<Renderer>().material);
        }
    }
}
