/*
 * Moves an on-screen cursor image with either the aim stick or the mouse. Stick input past the
 * dead zone switches to stick mode and hides the system cursor; a left click while the stick is
 * idle switches back to following the mouse.
 */
using UnityEngine;

public class JoystickCursorManager : MonoBehaviour
{
    public RectTransform cursorTransform;
    public Canvas canvas;
    public float cursorSpeed = 1000f;

    private Vector2 lastCursorPosition;
    private Vector2 currentCursorPosition;
    private bool isUsingJoystick;

    void Start()
    {
        lastCursorPosition = cursorTransform.anchoredPosition;
        currentCursorPosition = lastCursorPosition;
        Cursor.visible = false;
    }

    void Update()
    {
        float joystickX = InputManager.GetAim().x;
        float joystickY = InputManager.GetAim().y;

        // A dead zone of 0.1 on either axis keeps small stick drift from taking over the cursor.
        if (Mathf.Abs(joystickX) > 0.1f || Mathf.Abs(joystickY) > 0.1f)
        {
            isUsingJoystick = true;
            Cursor.visible = false;
            Vector2 joystickDirection = new Vector2(joystickX, joystickY);
            // Speed is in canvas units per second: a full stick held for half a second at 1000
            // moves the cursor 500 units.
            currentCursorPosition += joystickDirection * cursorSpeed * Time.deltaTime;

            // The cursor is clamped to the pixelRect around the canvas pivot, the same space the
            // mouse mode below measures it in.
            currentCursorPosition.x = Mathf.Clamp(currentCursorPosition.x, -canvas.pixelRect.width / 2, canvas.pixelRect.width / 2);
            currentCursorPosition.y = Mathf.Clamp(currentCursorPosition.y, -canvas.pixelRect.height / 2, canvas.pixelRect.height / 2);

            cursorTransform.anchoredPosition = currentCursorPosition;
            lastCursorPosition = currentCursorPosition;
        }
        else if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
        {
            isUsingJoystick = false;
            Cursor.visible = true;
        }

        // In mouse mode the mouse position is converted into the canvas's local space each frame,
        // and currentCursorPosition takes that value, so stick movement resumes from where the
        // mouse left the cursor.
        if (!isUsingJoystick)
        {
            Vector2 mousePosition = Input.mousePosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                canvas.transform as RectTransform,
                mousePosition,
                canvas.worldCamera,
                out currentCursorPosition
            );
            cursorTransform.anchoredPosition = currentCursorPosition;
        }
    }
}
