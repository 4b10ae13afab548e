using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents an object that can be collected by the player to gain experience points (XP).
/// </summary>
public class Xp : MonoBehaviour
{
    /// <summary>
    /// Base travel speed; the outward phase uses half of it, the inward phase is driven by
    /// currentSpeed alone.
    /// </summary>
    [SerializeField] private float speed = 5f;
    /// <summary>
    /// Seconds the orb spends scattering away before it turns toward the player; it is counted down
    /// in place and never reset.
    /// </summary>
    [SerializeField] private float delayTimer = 2f;
    [SerializeField] private float acceleration = 2f;
    [Header("References")]
    [SerializeField] private ParticleSystem particle;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private List<Sprite> xpSprites;

    [Header("Settings")]
    [SerializeField] private int xpGain;
    /// <summary>
    /// Pickup detection radius, drawn in the editor by OnDrawGizmos.
    /// </summary>
    [SerializeField][Range(0, 1)] private float radius;
    [SerializeField] private LayerMask layer;

    /// <summary>
    /// Shared by both phases and reset to zero when the scatter ends, so the flight toward the
    /// player starts slowly and builds up.
    /// </summary>
    private float currentSpeed;
    private bool isMovingAway;
    private bool detectPlayer;
    /// <summary>
    /// Once set it is never cleared, so the scatter-then-fly sequence runs only once per orb.
    /// </summary>
    private bool timerStarted;
    private Dictionary<int, Sprite> xpSpriteDict;

    /// <summary>
    /// Gets or sets the amount of XP gained by the player when the object is collected.
    /// </summary>
    public int XpGain
    {
        get { return xpGain; }
        set { xpGain = value; }
    }

    /// <summary>
    /// Unity's Start function called on the frame the script is enabled.
    /// </summary>
    void Start()
    {
        // Needs at least three sprites in xpSprites or this throws; the keys are the lowest XP
        // value that shows each sprite.
        xpSpriteDict = new Dictionary<int, Sprite>
        {
            { 1, xpSprites[0] },
            { 80, xpSprites[1] },
            { 160, xpSprites[2] }
        };
        // Runs in Start, so XpGain must be assigned on the frame the orb is instantiated, as
        // EnemyBehaviour.OnDestroy does, or the sprite reflects the serialized default.
        UpdateSpriteBasedOnXp();
    }

    /// <summary>
    /// Unity's Update function called once per frame.
    /// </summary>
    void Update()
    {
        DetectPlayer();

        // detectPlayer stays true once set, so the scatter starts the first frame the player comes
        // within radius and does not depend on them staying there.
        if (detectPlayer && !timerStarted)
        {
            StartMovingAway();
        }

        if (timerStarted)
        {
            if (isMovingAway)
                MoveAwayFromPlayer();
            else
                MoveTowardsPlayer();
        }
    }

    /// <summary>
    /// Starts the movement away from the player.
    /// </summary>
    void StartMovingAway()
    {
        timerStarted = true;
        isMovingAway = true;
        if (!particle.isPlaying)
        {
            particle.Play();
        }
    }

    /// <summary>
    /// Moves the XP object away from the player.
    /// </summary>
    void MoveAwayFromPlayer()
    {
        delayTimer -= Time.deltaTime;

        // When the delay runs out the orb switches to MoveTowardsPlayer on the next frame, with
        // speed built up again from zero.
        if (delayTimer <= 0f)
        {
            isMovingAway = false;
            currentSpeed = 0f;
            return;
        }

        // Speed rises at half the acceleration while moving away, e.g. acceleration 2 gives +1 per
        // second, so after the 2 second delay currentSpeed is about 2.
        currentSpeed += acceleration / 2 * Time.deltaTime;

        float effectiveSpeed = speed / 2 * Time.deltaTime;
        Vector2 direction = (transform.position - PlayerBehaviour.Instance.transform.position).normalized;
        // The step is speed/2 * dt * currentSpeed, so it grows over the scatter; with speed 5 and
        // currentSpeed 1 it is 2.5 units per second.
        transform.position += (Vector3)direction * effectiveSpeed * currentSpeed;
    }

    /// <summary>
    /// Moves the XP object towards the player.
    /// </summary>
    void MoveTowardsPlayer()
    {
        // Acceleration is never capped, so the longer the chase lasts the faster the orb closes
        // in.
        currentSpeed += acceleration * Time.deltaTime;
        // MoveTowards never overshoots, so the orb ends exactly at the player's position and the
        // trigger collision collects it.
        transform.position = Vector2.MoveTowards(transform.position, PlayerBehaviour.Instance.transform.position, currentSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Detects whether the player is within the specified radius.
    /// </summary>
    private void DetectPlayer()
    {
        if (Physics2D.OverlapCircle(transform.position, radius, layer) is not null)
        {
            detectPlayer = true;
        }
    }

    /// <summary>
    /// Updates the sprite of the XP object based on the amount of XP gained.
    /// </summary>
    private void UpdateSpriteBasedOnXp()
    {
        // The 240 tier is used only if such a key exists, and Start never adds one, so in practice
        // the highest tier is 160; xpGain below 80, including 0 or negative, uses the key 1
        // sprite.
        int xpThreshold =
            xpGain >= 240 && xpSpriteDict.ContainsKey(240) ? 240 :
            xpGain >= 160 ? 160 :
            xpGain >= 80 ? 80 :
            1;

        spriteRenderer.sprite = xpSpriteDict[xpThreshold];
    }

    /// <summary>
    /// Draws a wire sphere for visualization purposes.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, radius);
    }

    /// <summary>
    /// Unity's OnTriggerEnter2D function called when a 2D collider enters the trigger.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Pickup is refused while the game is paused by a level-up or the stage's end; the orb
        // stays on the player, and OnTriggerStay2D collects it once a level-up panel has closed.
        if (collision.gameObject.tag == "Player"&& !GameManager.Instance.IsPause)
        {
            PlayerBehaviour.Instance.GetComponent<ManagerLevel>().GainXP(XpGain);
            // Inactive, the orb gets no further trigger call before Destroy removes it.
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        OnTriggerEnter2D(collision);
    }
}
