// Stand-in for TubeRenderer, the tube mesh component: it keeps the tube's radius and world
// positions; its object gets a Renderer that shows the tube's material. No mesh is built.
using UnityEngine;

public class TubeRenderer : MonoBehaviour
{
    [SerializeField] float radius = 0.01f;
    [SerializeField] Vector3[] positions = new Vector3[0];

    void Awake()
    {
        if (GetComponent<Renderer>() == null)
        {
            gameObject.AddComponent<MeshRenderer>();
        }
    }

    public Material material
    {
        get => GetComponent<Renderer>().material;
        set => GetComponent<Renderer>().material = value;
    }

    public void SetRadius(float value) => radius = value;

    public float GetRadius() => radius;

    public void SetPositions(Vector3[] worldPositions) => positions = (Vector3[])worldPositions.Clone();

    public Vector3 GetPosition(int index) => positions[index];
}
