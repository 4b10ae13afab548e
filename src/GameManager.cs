/*
 * Keeps one shared instance that tracks run time, menu pause and stage end, and refreshes the
 * player HUD. While no level-up screen is showing, each frame advances the timer when unpaused,
 * toggles pause on menu input and sets timeScale from the pause flag. GameOver marks the stage as
 * ended, which blocks the menu toggle and leaves timeScale as it was. Health, XP, level and the
 * level-up panel are refreshed on every frame, paused or not.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    [Header("Scene")]
    [SerializeField] private string sceneName;
    [SerializeField] private bool isEnd;

    private bool isLevelUp;
    private bool isPause;

    private float gameTimer;

    private bool isWin;
    private bool isLose;

    [Header("UI Navegiton")]
    [SerializeField] private GameObject pauseMenu;
    [SerializeField] private GameObject optionsMenu;

    [Header("Clip Sounds")]
    [SerializeField] private AudioClip levelUpClip;

    private bool levelUpClipPlay = false;

    public bool IsLevelUp { get => isLevelUp; set => isLevelUp = value; }
    public bool IsPause { get => isPause; set => isPause = value; }
    public static GameManager Instance { get => instance; }
    public float GameTimer { get => gameTimer; set => gameTimer = value; }
    public bool IsWin { get => isWin; set => isWin = value; }
    public bool IsLose { get => isLose;set => isLose = value; }

    private static GameManager instance;

    /// <summary>
    /// The first instance wins; any later copy destroys its own GameObject before it can register.
    /// </summary>
    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    private void Update()
    {
        // While the level-up screen is up, the timer, the pause input and timeScale are all left
        // alone.
        if (!isLevelUp)
        {
            if (!isPause)
            {
                GameTimer += Time.deltaTime;
                UpdateTimeHud();
            }

            if (InputManager.GetMenuOpenCloseInput() && !isEnd)
            {
                isPause = !isPause;

                HudManager.Instance.PausedMenu.SetActive(isPause);

                if (isPause)
                {
                    optionsMenu.SetActive(false);
                    pauseMenu.SetActive(isPause);
                    MenuManager.Instance.OnMenuPause();
                }
                else
                {
                    MenuManager.Instance.OnNullMenu();
                }
            }

            if (isPause)
            {
                // After the stage ends the pause flag is set, but timeScale is not forced to 0.
                if (!isEnd)
                {
                    Time.timeScale = 0;
                }
            }
            else
            {
                Time.timeScale = 1;
            }
        }

        UpdateHealth();
        UpdateXp();
        UpdateLevel();
        LevelUp();
    }

    private void UpdateTimeHud()
    {
        // 125.7 s shows as "2:05".
        int minutes = Mathf.FloorToInt(gameTimer / 60);
        int seconds = Mathf.FloorToInt(gameTimer % 60);
        string formattedTime = string.Format("{0}:{1:00}", minutes, seconds);

        HudManager.Instance.TimerText.text = formattedTime;
    }

    private void OnStageEnd()
    {
        ScoreManager.Instance.EndStage();

        isPause = true;
        isEnd = true;
    }
    private void UpdateHealth()
    {
        if (PlayerBehaviour.Instance != null && HudManager.Instance.LifeBar != null)
        {
            // A fill ratio; 30 of 120 health shows a quarter of the bar.
            HudManager.Instance.LifeBar.fillAmount = PlayerBehaviour.Instance.GetCurrentHealth() / PlayerBehaviour.Instance.GetHealth();
            HudManager.Instance.LifeText.text = Mathf.RoundToInt(PlayerBehaviour.Instance.GetCurrentHealth()).ToString() + " / " + Mathf.RoundToInt(PlayerBehaviour.Instance.GetHealth()).ToString();
        }
    }

    private void UpdateXp()
    {
        if (PlayerBehaviour.Instance!=null && HudManager.Instance.XpBar != null)
        {
            HudManager.Instance.XpBar.fillAmount = PlayerBehaviour.Instance.GetCurrentXp() / PlayerBehaviour.Instance.GetXp();
            HudManager.Instance.XpText.text = PlayerBehaviour.Instance.GetCurrentXp().ToString() + " / " + PlayerBehaviour.Instance.GetXp().ToString();
        }
    }
    private void UpdateLevel()
    {
        if (PlayerBehaviour.Instance != null && HudManager.Instance.LevelText != null)
        {
            HudManager.Instance.LevelText.text = PlayerBehaviour.Instance.GetLevel().ToString();
        }
    }
    private void LevelUp()
    {
        if (PlayerBehaviour.Instance != null && HudManager.Instance.LevelUp != null)
        {
            if (isLevelUp)
            {

                // The clip plays once per level-up, and the flag rearms once isLevelUp is cleared.
                if (!levelUpClipPlay)
                {
                    ManagerSound.Instance.PlayAudioSFX(levelUpClip);
                    levelUpClipPlay = true;
                }
                HudManager.Instance.LevelUp.SetActive(true);
                return;
            }


            levelUpClipPlay = false;
            HudManager.Instance.LevelUp.SetActive(false);
        }
    }

    /// <summary>
    /// Stores the flag and ends the stage; the boss passes false when it dies.
    /// </summary>
    public void GameOver(bool isLose)
    {
        IsLose = isLose;

        OnStageEnd();
    }

    /// <summary>
    /// Reloads whichever scene is active, then clears the pause flag.
    /// </summary>
    public void RestartLevel()
    {
        sceneName = SceneManager.GetActiveScene().name;

        SceneLoader.Instance.LoadScene(sceneName);

        isPause = false;
    }

    /// <summary>
    /// Clears the pause; the next Update sets timeScale to 1 unless a level-up is showing.
    /// </summary>
    public void ResumeMenuPause()
    {
        HudManager.Instance.PausedMenu.SetActive(false);
        isPause = false;
    }
}
