/*
 * Holds one enemy kind's base stats, weapon, animator and type for EnemySpecialBehaviour to pick
 * and copy.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "enemy", menuName = "ScriptableObjects /New Enemy", order = 2)]
public class EnemySO : ScriptableObject
{
    [Header("Base Stats")]
    
    public float health;
    public float speed;
    public float attack;
    public float defense;

    [Header("Weapons")]

    public GameObject weapon;

    [Header("Animator")]
    public RuntimeAnimatorController anim;

    [Header("Type")]
    public EnemyType enemyType;

    /// <summary>
    /// Added to the XP drop of level times 6.
    /// </summary>
    public float additionalXp;
}
