using UnityEngine;

/// <summary>
/// Represents a Boss configuration stored as a ScriptableObject.
/// This includes stats like health, attack, defense, speed, and an
/// animator controller for handling animations.
/// </summary>
[CreateAssetMenu(fileName = "NewBossSO", menuName = "ScriptableObjects/New Boss", order = 4)]
public class BossSO : ScriptableObject
{
    /// <summary>
    /// Raw values only; this asset holds no scaling logic.
    /// </summary>
    [Header("Boss Stats")]
    public float health; // The boss's max health
    public float attack; // The boss's attack power
    public float defense; // The boss's defense stat
    public float speed; // The boss's movement speed

    [Header("Animator")]
    public RuntimeAnimatorController anim; // The animator controller

    [Header("Weapon")]
    public GameObject weapon; // The boss's weapon

    /// <summary>
    /// Lets boss code pick behaviour by category apart from the stats above.
    /// </summary>
    [Header("Type")]
    public BossType bossType;
}
