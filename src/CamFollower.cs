/*
 * Moves this object each frame toward the followed transform's x and y with damped motion, keeping
 * its own z.
 */
using UnityEngine;

public class CamFollower : MonoBehaviour
{
    public Transform gameObjectToFollow;

    /// <summary>
    /// Velocity that SmoothDamp carries from one frame to the next.
    /// </summary>
    Vector3 currVel;
    public float smoothTime;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.position =Vector3.SmoothDamp(transform.position, new Vector3(gameObjectToFollow.position.x, gameObjectToFollow.position.y, transform.position.z), ref currVel, smoothTime);
    }
}
