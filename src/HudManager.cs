/*
 * Drives the end-of-stage results screen and holds references to the in-game HUD widgets for other
 * scripts. ShowEndStageHUD picks the win or lose title from GameManager, then starts one coroutine
 * that counts points, prints the time, counts kills, counts coins and finally reveals the buttons,
 * each step waiting for the one before. The count coroutines share the isSkipping flag: a left
 * click sets it, the running loop ends and jumps to its final value, and each count clears it
 * again so the next one animates normally. Other scripts reach it through the static Instance set
 * in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class HudManager : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Image lifeBar;
    [SerializeField] private TextMeshProUGUI lifeText;
    [SerializeField] private Image xpBar;
    [SerializeField] private TextMeshProUGUI xpText;
    [SerializeField] private TextMeshProUGUI levelText;
    [SerializeField] private GameObject levelUp;
    [SerializeField] private GameObject pausedMenu;
    [SerializeField] private TextMeshProUGUI timerText;
    [SerializeField] private GameObject timePausedVolume;
    public GameObject damegePopUp;
    [Header("Coins/Points")]
    [SerializeField] private GameObject hudEndGame;
    [SerializeField] private GameObject titleEndGameWin;
    [SerializeField] private GameObject titleEndGameLose;
    [SerializeField] private TextMeshProUGUI pointsText;
    [SerializeField] private TextMeshProUGUI coinsText;
    [SerializeField] private TextMeshProUGUI coinsUpdadeText;
    [SerializeField] private TextMeshProUGUI totalCoinsText;
    [SerializeField] private TextMeshProUGUI timeText;
    [SerializeField] private TextMeshProUGUI killsText;
    [SerializeField] private float countDuration;
    [SerializeField] private GameObject buttonsLose;
    [SerializeField] private GameObject buttonsWin;

    /// <summary>
    /// Set by a click during any count and read by whichever count loop is running; it is reset at
    /// the end of each count, so one click skips only the current count, which in CountCoins means
    /// both of its loops.
    /// </summary>
    private bool isSkipping = false;
    private static HudManager instance;

    /// <summary>
    /// Stays null until a HudManager has run Awake.
    /// </summary>
    public static HudManager Instance { get { return instance; } }

    public Image LifeBar { get => lifeBar; set => lifeBar = value; }
    public Image XpBar { get => xpBar; set => xpBar = value; }
    public TextMeshProUGUI LifeText { get => lifeText; set => lifeText = value; }
    public TextMeshProUGUI XpText { get => xpText; set => xpText = value; }
    public TextMeshProUGUI LevelText { get => levelText; set => levelText = value; }
    public GameObject LevelUp { get => levelUp; set => levelUp = value; }
    public TextMeshProUGUI TimerText { get => timerText; set => timerText = value; }
    public GameObject TimePausedVolume { get => timePausedVolume; set => timePausedVolume = value; }
    public GameObject PausedMenu { get => pausedMenu; set => pausedMenu = value; }
    public TextMeshProUGUI CoinsUpdadeText { get => coinsUpdadeText; set => coinsUpdadeText = value; }

    /// <summary>
    /// The first HudManager to wake becomes Instance; any later one destroys its whole GameObject
    /// and returns before touching Instance.
    /// </summary>
    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
    }

    IEnumerator CountPoints(int targetPoints)
    {
        int currentPoints = 0;

        // With targetPoints 0 or less the loop never runs, so the division below is never reached
        // and the label just shows the target.
        while (currentPoints < targetPoints && !isSkipping)
        {
            // Each step adds a tenth of what remains, at least 1: with 100 points the label reads
            // 10, 19, 27 and so on, ending in steps of 1.
            currentPoints += Mathf.Max(1, (targetPoints - currentPoints) / 10);

            pointsText.text = currentPoints.ToString();

            // The wait grows as the count nears the target: after the first step to 10 of 100 the
            // factor is 0.1, and on the last step it is 1, so the count starts fast and slows to
            // countDuration per step.
            float durationFactor = 1 - ((float)(targetPoints - currentPoints) / targetPoints);
            yield return new WaitForSeconds(countDuration * durationFactor);
            
            // The click is polled once after each wait, not during it.
            if (Input.GetMouseButtonDown(0))
            {
                isSkipping = true;
            }
        }

        // Writes the exact target whether the loop finished or was skipped, then clears the flag
        // for the next count.
        pointsText.text = targetPoints.ToString();
        isSkipping = false;
    }

    /// <summary>
    /// Animates the stage coins first, from zero, then the saved "TotalCoins" running total from its
    /// pre-stage value up to the stored value. This assumes the stage coins were already added to
    /// PlayerPrefs.
    /// </summary>
    IEnumerator CountCoins(int coinsFromPoints, int totalCoins)
    {
        int currentCoins = 0;
        // The total starts at the saved total minus this stage's coins, so with 500 saved and 120
        // earned it starts at 380.
        int currentTotalCoins = PlayerPrefs.GetInt("TotalCoins") - totalCoins;

        while (currentCoins < totalCoins && !isSkipping)
        {
            currentCoins += Mathf.Max(1, (totalCoins - currentCoins) / 10);

            coinsText.text = currentCoins.ToString();

            float durationFactor = 1 - ((float)(totalCoins - currentCoins) / totalCoins);
            yield return new WaitForSeconds(countDuration * durationFactor);

            if (Input.GetMouseButtonDown(0))
            {
                isSkipping = true;
            }
        }

        while (currentTotalCoins < PlayerPrefs.GetInt("TotalCoins") && !isSkipping)
        {
            // Same easing as the stage-coin loop, but toward the saved total, which is read from
            // PlayerPrefs again on each pass.
            currentTotalCoins += Mathf.Max(1, (PlayerPrefs.GetInt("TotalCoins") - currentTotalCoins) / 10);

            totalCoinsText.text = currentTotalCoins.ToString();

            float durationFactor = 1 - ((float)(PlayerPrefs.GetInt("TotalCoins") - currentTotalCoins) / PlayerPrefs.GetInt("TotalCoins"));
            yield return new WaitForSeconds(countDuration * durationFactor);

            if (Input.GetMouseButtonDown(0))
            {
                isSkipping = true;
            }
        }

        // On skip or finish, both labels are set to their final values here.
        coinsText.text = totalCoins.ToString();
        totalCoinsText.text = PlayerPrefs.GetInt("TotalCoins").ToString();
        isSkipping = false;
    }

    IEnumerator CountKills(int targetKills)
    {
        int currentKills = 0;

        while (currentKills < targetKills && !isSkipping)
        {
            // Same tenth-of-the-remainder step and slowing wait as CountPoints, so zero kills
            // shows 0 at once.
            currentKills += Mathf.Max(1, (targetKills - currentKills) / 10);

            killsText.text = currentKills.ToString();

            float durationFactor = 1 - ((float)(targetKills - currentKills) / targetKills);
            yield return new WaitForSeconds(countDuration * durationFactor);
            
            if (Input.GetMouseButtonDown(0))
            {
                isSkipping = true;
            }
        }

        killsText.text = targetKills.ToString();
        isSkipping = false;
    }

    void ShowTime(float elapsedTime)
    {
        // Splits seconds into whole minutes and leftover seconds, both floored: 125.7 becomes 2
        // and 5, shown as 2:05.
        int minutes = Mathf.FloorToInt(elapsedTime / 60F);
        int seconds = Mathf.FloorToInt(elapsedTime % 60F);

        string timeString = string.Format("{0:0}:{1:00}", minutes, seconds);

        timeText.text = $"{timeString}";
    }

    public void ShowEndStageHUD(int points, int coinsFromPoints, int coins, float elapsedTime, int kills)
    {
        // Only one title is switched on here; the outcome is read from GameManager at the time of
        // the call.
        if(GameManager.Instance.IsLose)
        {
            titleEndGameLose.SetActive(true);
        }
        else
        {
            titleEndGameWin.SetActive(true);
        }
        
        hudEndGame.SetActive(true);
        StartCoroutine(DisplayEndStageInfo(points, coinsFromPoints, coins, elapsedTime, kills));
    }

    IEnumerator DisplayEndStageInfo(int points, int coinsFromPoints, int coins, float elapsedTime, int kills)
    {
        // Each count is started and awaited in turn, so the labels fill one after another; the
        // time is set at once between points and kills.
        yield return StartCoroutine(CountPoints(points));
        ShowTime(elapsedTime);
        yield return StartCoroutine(CountKills(kills));
        yield return StartCoroutine(CountCoins(coinsFromPoints, coins));
        yield return StartCoroutine(ShowButtons());
    }

    /// <summary>
    /// Shows the button group of the outcome, as ShowEndStageHUD shows its title. Null checks let a
    /// scene leave out either button group or the MenuManager.
    /// </summary>
    IEnumerator ShowButtons()
    {
        // Holds the buttons back one second after the last count ends.
        yield return new WaitForSeconds(1f);

        if(buttonsLose != null && GameManager.Instance.IsLose)
        {
            buttonsLose.SetActive(true);
        }

        if(buttonsWin != null && !GameManager.Instance.IsLose)
        {
            buttonsWin.SetActive(true);
        }

        if(MenuManager.Instance != null)
        {
            MenuManager.Instance.OnEndGameHUD();
        }
    }
}
