/*
 * Plays a random footstep sound that matches the last ground layer this object's trigger entered.
 * OnTriggerEnter2D records the ground type, and Step picks a clip from the matching array and
 * plays it on the AudioSource that Start fetched.
 */
using UnityEngine;

public class FootStep : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private AudioClip[] clipsStepHard;
    [SerializeField] private AudioClip[] clipsStepSoft;
    [SerializeField] private AudioSource audioSource;
    /// <summary>
    /// 0 means hard ground and 1 means soft ground; the value stays until another ground trigger is
    /// entered.
    /// </summary>
    [SerializeField] private int groundType;
    private AudioClip clip;
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void Step()
    {
        // Any other groundType leaves clip as the last one chosen.
        switch (groundType)
        {
            case 0: //GroundHard;
                clip = GetRandomClipStepHard();
                break;
            case 1: //GroundSoft;
                clip = GetRandomClipStepSoft();
                break;
        }
        audioSource.PlayOneShot(clip);
    }
    private AudioClip GetRandomClipStepHard()
    {
        return clipsStepHard[UnityEngine.Random.Range(0, clipsStepHard.Length)];
    }

  
    private AudioClip GetRandomClipStepSoft()
    {
        return clipsStepSoft[UnityEngine.Random.Range(0, clipsStepSoft.Length)];
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.layer == LayerMask.NameToLayer("GroundHard"))
        {
            groundType = 0;
        }
        if(collision.gameObject.layer == LayerMask.NameToLayer("GroundSoft"))
        {
            groundType = 1;
        }

    }
}
