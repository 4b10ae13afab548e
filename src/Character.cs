/*
 * Base behaviour for game characters. It holds level, experience, health and combat stats for
 * subclasses, a Status value, and three audio clips played through ManagerSound.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    [Header("Stats")]
    [SerializeField] protected int level;
    [SerializeField] protected int xp;
    [SerializeField] protected int currentXp;
    [SerializeField] protected float maxHealth;
    [SerializeField] protected float currentHealth;
    [SerializeField] protected float speed;
    [SerializeField] protected float attack;
    [SerializeField] protected float defense;
    [SerializeField] protected float currentDamage;   
    [Header("References")] 
    [SerializeField] protected ManagerAnimation anim;
    [Header("Status")]    
    [SerializeField] protected Status status;
    [Header("Clips")]
    [SerializeField] private AudioClip clipAttack;
    [SerializeField] private AudioClip clipHit;
    [SerializeField] private AudioClip clipDie;

    # region BASIC METHODS
    /// <summary>
    /// Protected, so only subclasses can set an arbitrary status; other code can only reset it to
    /// idle through SetIdle.
    /// </summary>
    protected void ChangeStatus(Status value) {
        status = value;
    }

    public void SetIdle() {
        ChangeStatus(Status.idle);
    }
    # endregion

    # region GETTERS
    public Status GetStatus() {
        return status;
    }
    # endregion

    # region SEND TO ANIMATOR
    /// <summary>
    /// All three sound methods go through PlayAudioAttack, each with its own clip; only the attack
    /// sound is public.
    /// </summary>
    public void PlaySoundAttack() {
        ManagerSound.Instance.PlayAudioAttack(clipAttack);
    }

    protected void PlaySoundHit() {
        ManagerSound.Instance.PlayAudioAttack(clipHit);
    }

        protected void PlaySoundDie() {    
        ManagerSound.Instance.PlayAudioAttack(clipDie);
    }
    # endregion
}
