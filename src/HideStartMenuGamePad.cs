/*
 * Hides this menu object when the bound button reads as pressed.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class HideStartMenuGamePad : MonoBehaviour
{
    public void Jump(InputAction.CallbackContext context)
    {
        if (context.ReadValueAsButton())
        {
            gameObject.SetActive(false);
        }
    }
}
