using UnityEngine;

/// <summary>
/// Empty component; it holds no state and runs no logic each frame.
/// </summary>
public class HandMode : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
