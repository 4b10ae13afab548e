/*
 * Keeps the latest player input in fields filled by Input System callbacks and exposes them
 * through static getters, so other scripts read input without holding a reference.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputManager : MonoBehaviour
{
    public static InputManager Instance;

    [SerializeField] Vector2 movementInput;
    [SerializeField] Vector2 aimInput;
    [SerializeField] bool fireInput;
    [SerializeField] bool actionInput;
    [SerializeField] bool menuOpenCloseInput;

    /// <summary>
    /// The first instance claims Instance and later ones destroy their GameObject; the static
    /// getters assume one has woken.
    /// </summary>
    private void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Fire and menu are cleared after every Update has run, so they read true only on the frame a
    /// press arrives; movement, aim and action keep their last value until the next callback.
    /// </summary>
    private void LateUpdate()
    {
        fireInput = false;
        menuOpenCloseInput = false;
    }

    public void OnMove(InputValue value)
    {
        movementInput = value.Get<Vector2>();
    }

    public void OnAim(InputValue value)
    {
        aimInput = value.Get<Vector2>();
    }

    public void OnFire(InputValue value)
    {
        fireInput = value.isPressed;
    }

    public void OnAction(InputValue value)
    {
        actionInput = value.isPressed;
    }

    public void OnMenuOpenClose(InputValue value)
    {
        menuOpenCloseInput = value.isPressed;
    }

    public static Vector2 GetMovementInput() => Instance.movementInput;
    public static Vector2 GetAim() => Instance.aimInput;
    public static bool GetFireInput() => Instance.fireInput;
    public static bool GetActionInput() => Instance.actionInput;
    public static bool GetMenuOpenCloseInput() => Instance.menuOpenCloseInput;
}
