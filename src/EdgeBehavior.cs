/*
 * Holds the link an edge object stands for and swaps its renderer between the edge and
 * selected-edge materials that EdgesManager supplies.
 */
using UnityEngine;

public class EdgeBehavior : MonoBehaviour
{
    public Link Link;
    public bool Linked;
    public string coordinates;
    public float tubeRadius;
    public EdgeBehavior(Link l) {
        Link = l;
    }

    public void ControllerInRangeFeedback()
    {
        GetComponent<Renderer>().material = EdgesManager.Instance.GetEdgeSelectedMaterial();
    }

    public void ReturnToDefaultFeedback()
    {
        GetComponent<Renderer>().material = EdgesManager.Instance.GetEdgeMaterial();
    }
}
