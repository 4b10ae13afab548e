/*
 * Toggles a pause menu on the menu key and holds time at zero while paused. The options submenu is
 * closed on every toggle and on every unpaused frame, and the pause menu reports to MenuManager
 * when it is toggled.
 */
using UnityEngine;

public class CampingManager : MonoBehaviour
{
    [Header("Menu References")]
    [SerializeField] private GameObject menuPaused;
    [SerializeField] private GameObject optionsMenu;
    [SerializeField] private bool isPaused;

    private void Start()
    {
        if(menuPaused != null)
        {
            menuPaused.SetActive(false);
            optionsMenu.SetActive(false);
        }
    }
    private void Update()
    {
        if (menuPaused != null && InputManager.GetMenuOpenCloseInput())
        {
            isPaused = !isPaused;

            optionsMenu.SetActive(false);
            menuPaused.SetActive(isPaused);
            MenuManager.Instance.OnMenuPause();
        }

        if (isPaused)
        {
            Time.timeScale = 0;
        }
        if (!isPaused)
        {
            optionsMenu.SetActive(false);
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Only clears the flag and hides the menu; the next Update sets timeScale back to 1 and closes
    /// the options menu.
    /// </summary>
    public void ResumeCamping()
    {
        isPaused = false;
        menuPaused.SetActive(false);
    }
}
