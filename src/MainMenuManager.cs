/*
 * Tells MenuManager which main-menu button to select as panels open and close: opening credits or
 * options selects its apply button, closing selects the button that opened it, and going back
 * selects firstButton. Every call is skipped when no MenuManager exists.
 */
using UnityEngine;

public class MainMenuManager : MonoBehaviour
{
    [SerializeField] GameObject firstButton;
    [SerializeField] GameObject cretidsButton;
    [SerializeField] GameObject applyCretidsButton;
    [SerializeField] GameObject optionsButton;
    [SerializeField] GameObject applyButton;
    
    bool onGamepad;
    
    void Start()
    {
        // firstButton is also checked here, so a menu scene without one starts with nothing
        // selected by this script.
        if(firstButton != null && MenuManager.Instance != null)
        {
            MenuManager.Instance.OnSetSelectedOffGamepad(firstButton);
        }
    }

    public void OnCredits()
    {
        if(MenuManager.Instance != null)
        {
            MenuManager.Instance.OnSetSelectedOffGamepad(applyCretidsButton);
        }
    }

    public void OffCredits()
    {
        if(MenuManager.Instance != null)
        {
            MenuManager.Instance.OnSetSelectedOffGamepad(cretidsButton);
        }
    }

    public void OnOpitons()
    {
        if(MenuManager.Instance != null)
        {
            MenuManager.Instance.OnSetSelectedOffGamepad(applyButton);
        }
    }

    public void OffOpitons()
    {
        if(MenuManager.Instance != null)
        {
            MenuManager.Instance.OnSetSelectedOffGamepad(optionsButton);
        }
    }

    public void OnBackMainMenu()
    {
        if(MenuManager.Instance != null)
        {
            MenuManager.Instance.OnSetSelectedOffGamepad(firstButton);
        }
    }
}
