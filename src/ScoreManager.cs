using System.Collections;
using UnityEngine;

/// <summary>
/// Stage singleton that counts points, kills and picked-up coins, and pays the coins out when the
/// stage ends.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    [Header("Score")]
    [SerializeField] private int points;
    [SerializeField] private int kills;
    [SerializeField] private int coins;

    [Header("Settings")]
    [SerializeField] private int pointsPerCoin = 100;

    private static ScoreManager instance;

    public static ScoreManager Instance { get { return instance; } }

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
    }

    public void AddPoints(int value)
    {
        points += value;
    }

    public void AddKill()
    {
        kills++;
    }

    public void AddCoins(int value)
    {
        coins += value;
    }

    /// <summary>
    /// Points turn into one coin per pointsPerCoin, 100 by default, the points of one kill. The
    /// stage coins are added to "TotalCoins" before the summary starts, as HudManager.CountCoins
    /// reads the total as already saved. The figures are taken a frame later, once the objects
    /// destroyed as the stage ended, such as the boss, have sent their points and kills.
    /// </summary>
    public void EndStage()
    {
        StartCoroutine(PayStage());
    }

    private IEnumerator PayStage()
    {
        yield return null;

        int coinsFromPoints = points / pointsPerCoin;
        int stageCoins = coins + coinsFromPoints;

        PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins", 0) + stageCoins);
        PlayerPrefs.Save();

        HudManager.Instance.ShowEndStageHUD(points, coinsFromPoints, stageCoins, GameManager.Instance.GameTimer, kills);
    }
}
