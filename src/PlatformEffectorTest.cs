using UnityEngine;

/// <summary>
/// Holds a PlatformEffector2D reference; the methods do nothing.
/// </summary>
public class PlatformEffectorTest : MonoBehaviour
{
    public PlatformEffector2D platformEffector;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }
}
