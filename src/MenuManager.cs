using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Scene singleton that moves the UI selection for gamepad players and tracks which device is in
/// use; a second copy destroys its own GameObject in Awake and the first one stays as Instance.
/// </summary>
public class MenuManager : MonoBehaviour
{
    [Header("First Buttons")]
    [SerializeField] private GameObject firstButtonPause;
    [SerializeField] private GameObject firstButtonEndGame;

    private bool onGamepad;
    private static MenuManager instance;

    public static MenuManager Instance { get { return instance; } }

    public bool OnGamepad { get => onGamepad; }

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
    }

    /// <summary>
    /// Movement or aim past the 0.1 dead zone that Weapon, Magic and JoystickCursorManager use
    /// switches to the gamepad; moving or clicking the mouse switches back.
    /// </summary>
    private void Update()
    {
        Vector2 move = InputManager.GetMovementInput();
        Vector2 aim = InputManager.GetAim();

        if (Mathf.Abs(move.x) > 0.1f || Mathf.Abs(move.y) > 0.1f || Mathf.Abs(aim.x) > 0.1f || Mathf.Abs(aim.y) > 0.1f)
        {
            onGamepad = true;
        }
        else if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0 || Input.GetMouseButtonDown(0))
        {
            onGamepad = false;
        }
    }

    /// <summary>
    /// Selects the button whatever the device, so menus opened with the mouse still have focus.
    /// </summary>
    public void OnSetSelectedOffGamepad(GameObject button)
    {
        EventSystem.current.SetSelectedGameObject(button);
    }

    /// <summary>
    /// Selects only while on the gamepad; mouse players keep their pointer.
    /// </summary>
    public void OnSetSelected(GameObject obj)
    {
        if (onGamepad)
        {
            EventSystem.current.SetSelectedGameObject(obj);
        }
    }

    public void OnCardSelect(GameObject card)
    {
        if (onGamepad)
        {
            EventSystem.current.SetSelectedGameObject(card);
        }
    }

    public void OnMenuPause()
    {
        EventSystem.current.SetSelectedGameObject(firstButtonPause);
    }

    public void OnEndGameHUD()
    {
        EventSystem.current.SetSelectedGameObject(firstButtonEndGame);
    }

    public void OnNullMenu()
    {
        EventSystem.current.SetSelectedGameObject(null);
    }
}
