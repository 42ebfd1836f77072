/*
 * Spawns a hammer bullet at the shooting origin once per press.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class ShootingController : MonoBehaviour
{
    [SerializeField]
    GameObject bulletHammer;
    [SerializeField]
    Transform hammerShootingOrigin;

    public void Shoot(InputAction.CallbackContext context)
    {
        if(context.started &&context.ReadValueAsButton())
        {
            GameObject go = Instantiate(bulletHammer,hammerShootingOrigin.transform);
            // Spawning under the origin first gives it the origin's position and scale, whose x
            // sign sets the bullet's direction.
            go.transform.parent = null;
        }
    }
}
