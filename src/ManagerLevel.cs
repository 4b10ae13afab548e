/*
 * Handles player levelling: Update and GainXP both call LevelUp once the player's current XP
 * reaches the XP threshold and no level-up is already open. LevelUp passes the level and XP
 * changes to PlayerBehaviour, then scales attack, health and defense from the base values read in
 * Start and pauses the game.
 */
using UnityEngine;

public class ManagerLevel : MonoBehaviour
{
    [Header("Base Stats")]
    [SerializeField] private int baseStrength;
    [SerializeField] private int baseHealth;
    [SerializeField] private int baseSpeed;
    [SerializeField] private int baseDefense;
    [Header("Settings")]
    [SerializeField] private int pointsPerLevel = 2;
    [SerializeField] private int nextPoints = 10;

    /// <summary>
    /// Base stats are read once and rounded, and every later level scales from these, not from the
    /// previous level's values.
    /// </summary>
    void Start()
    {
        baseStrength = Mathf.RoundToInt(PlayerBehaviour.Instance.GetAttack());
        baseHealth = Mathf.RoundToInt(PlayerBehaviour.Instance.GetHealth());
        baseSpeed = Mathf.RoundToInt(PlayerBehaviour.Instance.GetSpeed());
        baseDefense = Mathf.RoundToInt(PlayerBehaviour.Instance.GetDefense());
    }

    void Update()
    {
        if (PlayerBehaviour.Instance.GetCurrentXp() >= PlayerBehaviour.Instance.GetXp() && !GameManager.Instance.IsLevelUp)
        {
            LevelUp();
        }
    }

    private void CalculateAttributes(int level)
    {
        if (level % 5 == 0)
        {
            pointsPerLevel++;
        }
        // At level 4 the multipliers are 1.1, 1.4 and 1.1, so a base health of 100 becomes 140;
        // speed is not scaled.
        float strengthMultiplier = 1f + level * 0.025f;
        float healthMultiplier = 1f + level * 0.1f;
        float defenseMultiplier = 1f + level * 0.025f;

        PlayerBehaviour.Instance.SetNewAttack(Mathf.RoundToInt(baseStrength * strengthMultiplier));
        PlayerBehaviour.Instance.SetHealth(Mathf.RoundToInt(baseHealth * healthMultiplier));
        PlayerBehaviour.Instance.SetDefense(Mathf.RoundToInt(baseDefense * defenseMultiplier));

        PlayerBehaviour.Instance.SetCurrentHealth(PlayerBehaviour.Instance.GetHealth() - PlayerBehaviour.Instance.GetCurrentHealth());

        GameManager.Instance.IsPause = true;
        // IsLevelUp stays true after this, which keeps Update and GainXP from levelling up again
        // while it is set.
        GameManager.Instance.IsLevelUp = true;
    }

    public void GainXP(int xpAmount)
    {
        PlayerBehaviour.Instance.SetCurrentXp(xpAmount);

        if (PlayerBehaviour.Instance.GetCurrentXp() >= PlayerBehaviour.Instance.GetXp() && !GameManager.Instance.IsLevelUp)
        {
            LevelUp();
        }
    }

    private void LevelUp()
    {
        // The level change comes first so CalculateRequiredXP and CalculateAttributes read the new
        // level; at level 3 the required XP is 150, and SetXp gets 150 minus the current
        // threshold.
        PlayerBehaviour.Instance.SetLevel(1);
        PlayerBehaviour.Instance.SetCurrentXp(-Mathf.RoundToInt(PlayerBehaviour.Instance.GetXp()));
        PlayerBehaviour.Instance.SetXp(Mathf.RoundToInt(CalculateRequiredXP() - PlayerBehaviour.Instance.GetXp()));

        CalculateAttributes(PlayerBehaviour.Instance.GetLevel());
    }

    private int CalculateRequiredXP()
    {
        int requiredXP = PlayerBehaviour.Instance.GetLevel() * 50;
        return requiredXP;
    }
}
