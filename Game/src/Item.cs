using UnityEngine;

/// <summary>
/// An empty component that acts only as a marker.
/// </summary>
public class Item : MonoBehaviour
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
