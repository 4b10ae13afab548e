/*
 * Wraps an Animator so callers can set parameters without checking for it first, and freezes the
 * animation while the game is paused.
 */
using UnityEngine;

public class ManagerAnimation : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Animator animator;

    public Animator Animator { get => animator; set => animator = value; }

    void Update()
    {
        // Speed is rewritten every frame from GameManager's pause flag: 0 halts the current clip
        // in place and 1 resumes it; with no GameManager the speed is left alone.
        if(GameManager.Instance != null)
        {
            if(GameManager.Instance.IsPause)
            {
                Animator.speed = 0f;
            }
            else
            {
                Animator.speed = 1f;
            }
        }
    }

    public void SetBool(string name, bool value)
    {
        // Each setter is skipped without error when no Animator is assigned.
        if (Animator != null)
        {
            Animator.SetBool(name, value);
        }
    }

    public void SetTrigger(string name)
    {
        if (Animator != null)
        {
            Animator.SetTrigger(name);
        }
    }

    public void SetFloat(string name, float value)
    {
        if (Animator != null)
        {
            Animator.SetFloat(name, value);
        }
    }

    public void SetInteger(string name, int value)
    {
        if (Animator != null)
        {
            Animator.SetInteger(name, value);
        }
    }

    public void SetLayerWeight(int layerIndex, float weight)
    {
        if (Animator != null)
        {
            Animator.SetLayerWeight(layerIndex, weight);
        }
    }
}
