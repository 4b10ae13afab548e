/*
 * Drives a single boss. On start it copies stats from a BossSO asset, scales them to a level near
 * the player's, fills the boss HUD and switches the music and environment to the boss fight. Each
 * unpaused frame it refreshes the HUD, checks death and bleeding, faces the player and runs the
 * behaviour for its boss type; only IronMaiden moves, dashing at a target that a coroutine
 * refreshes every few seconds. Contact with anything but another enemy stuns it for
 * paralysisDuration, and bullet particles reduce its health after defense. Its death ends the
 * stage through GameManager.GameOver(false).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EnemyBossBehaviour : EnemyBehaviour
{
    [Header("Boss References")]
    [SerializeField] private BossSO bossSO;
    [SerializeField] private bool isColider;
    [SerializeField] private BossType type;
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private Transform player;
    [SerializeField] private Vector2 targetPosition;
    [SerializeField] private GameObject myHUD;

    [Header("HUD Boss")]
    [SerializeField] private TextMeshProUGUI lifeText;
    [SerializeField] private TextMeshProUGUI bossNameText;

    [SerializeField] private Vector3 idlePosition;

    [SerializeField] private bool isDashing;
    [SerializeField] private bool isBossParalyzed;
    [SerializeField] private bool isUpdatingTargetPosition;
    [SerializeField] private bool isPhaseTwo;
    [SerializeField] private float halfHealth;

    [SerializeField] private GameObject shockwavePrefab;
    [SerializeField] private float shockwaveInterval;

    [Header("IronMaiden")]
    [SerializeField] private float dashSpeed = 5.0f;
    [SerializeField] private float paralysisDuration = 3.0f; 
    [SerializeField] private float updateTargetInterval = 3.0f;

    /// <summary>
    /// The order matters: the player is found before SetTargetPosition reads it, ApplyBossSO sets
    /// speed before initialSpeed stores it, and halfHealth is taken only after UpdateBossLevel has
    /// scaled maxHealth.
    /// </summary>
    void Start()
    {
        player = PlayerBehaviour.Instance.transform;
        ApplyBossSO();
        isParalyzed = false;
        initialSpeed = speed;
        // The spawn point that FixedUpdate walks back to, as EnemyBehaviour.Start records it.
        initalPosition = gameObject.transform.position;

        // UpdateBossLevel reads bossSO with no null check, so the boss needs its asset assigned.
        UpdateBossLevel();
        
        rb = GetComponent<Rigidbody2D>();
        SetTargetPosition();

        // Half of the scaled health; a maxHealth of 350 gives 175.
        halfHealth = maxHealth / 2;

        bossNameText.text = name;
        playerTransform = PlayerBehaviour.Instance.transform;

        ManagerSound.Instance.ChangeMusic(EventType.BossFight);
        ManagerSound.Instance.ChangeEnvironment(EventType.BossFight);
    }

    private void ApplyBossSO()
    {
        if (bossSO != null)
        {
            maxHealth = bossSO.health;
            currentHealth = bossSO.health;
            attack = bossSO.attack;
            defense = bossSO.defense;
            speed = bossSO.speed;
            // This renames the GameObject to the asset's name, which Start then puts in the HUD
            // title.
            name = bossSO.name;
            type = bossSO.bossType;

            // The GameObject needs a ManagerAnimation component, because the asset's animator
            // controller is swapped in here.
            gameObject.GetComponent<ManagerAnimation>().Animator.runtimeAnimatorController = bossSO.anim;

            if (bossSO.weapon != null)
            {
                weapon = bossSO.weapon;
            }
        }
    }

    /// <summary>
    /// Runs every frame. For IronMaiden it takes a fresh target whenever no dash is under way, and
    /// then steers toward that target.
    /// </summary>
    private void ApplyBossTypeLogic(BossType bossType)
    {
        switch (bossType)
        {
            case BossType.IronMaiden:
                // While stunned the boss does not steer at all, and ParalyzeBoss has already
                // zeroed its velocity.
                if (!isBossParalyzed)
                {
                    if (!isDashing)
                    {
                        SetTargetPosition();
                        isDashing = true;
                    }
                    IronMaidenBehaviour();
                }
                break;
            case BossType.Firestarter:
                StartCoroutine(FirestarterBehaviour());
                break;
            case BossType.BulletForMyValentine:
                StartCoroutine(BulletForMyValentineBehaviour());
                break;
            case BossType.GunsNRoses:
                StartCoroutine(GunsNRosesBehaviour());
                break;
            case BossType.WantedDeadOrAlive:
                StartCoroutine(WantedDeadOrAliveBehaviour());
                break;
            case BossType.GhostRidersInTheSky:
                StartCoroutine(GhostRidersInTheSkyBehaviour());
                break;
            default:
                break;
        }
    }

    private void Update()
    {
        // The whole body is skipped during a menu pause or an upgrade time pause, but the HUD
        // visibility below still follows the menu pause.
        if (!GameManager.Instance.IsPause && !PlayerBehaviour.Instance.GetComponent<UpgradeController>().IsTimePaused)
        {
            if (isParalyzed)
            {
                Paralyze();
            }

            UpdateBossHud();
            Death();
            Bleeding();
            FlipSprite();

            if (bossSO != null)
            {
                ApplyBossTypeLogic(bossSO.bossType);
            }
        }

        myHUD.SetActive(!GameManager.Instance.IsPause);
    }

    private void UpdateBossLevel()
    {
        // The int overload of Random.Range excludes its max, so a player at level 15 gives a boss
        // level of 14, 15 or 16. At player level 10 or below, the boss is fixed at level 10.
        if(PlayerBehaviour.Instance.GetLevel() > 10)
        {
            SetLevel(UnityEngine.Random.Range(PlayerBehaviour.Instance.GetLevel() - 1, PlayerBehaviour.Instance.GetLevel() + 2));
        }
        else
        {
            level = 10;
        }

        // Each pass rewrites the same stats from bossSO, so only the last pass counts. The level
        // factor multiplies the base: at level 10 the attack is base x 2 and the health is
        // base x 3.5, rounded.
        for (int i = 0; i < level; i++)
        {
            if (level == nextPoints)
            {
                pointsPerLevel += level / 5;
            }

            float multiFactorAttack = 1 + level * 0.10f;
            float multiFactorHealth = 1 + level * 0.25f;
            float multiFactorDefense = 1 + level * 0.10f;

            attack = Mathf.RoundToInt(bossSO.attack * multiFactorAttack);
            defense = Mathf.RoundToInt(bossSO.defense * multiFactorDefense);
            maxHealth = Mathf.RoundToInt(bossSO.health * multiFactorHealth);
            currentHealth = maxHealth;
        }
    }

    private void FlipSprite()
    {
        Vector3 direction = PlayerBehaviour.Instance.transform.position - transform.position;

        gameObject.GetComponent<SpriteRenderer>().flipX = Mathf.Sign(direction.x) < 0;
    }

    private void UpdateBossHud()
    {
        // Shown as a fraction of the scaled maximum; 350 of 700 health fills half the bar.
        healthBar.fillAmount = currentHealth / maxHealth;
        lifeText.text = currentHealth.ToString() + " / " + maxHealth.ToString();
    }

    private void SetTargetPosition()
    {
        targetPosition = player.position;
    }

    private void IronMaidenBehaviour()
    {
        // The flag is set inside the coroutine itself, so only one refresher runs at a time.
        if (!isUpdatingTargetPosition)
        {
            StartCoroutine(UpdateTargetPositionPeriodically());
        }

        Vector2 direction = (targetPosition - rb.position).normalized;

        // Velocity is already per second, so the dash moves dashSpeed units a second.
        rb.velocity = direction * dashSpeed;

        // Reaching within 0.1 units of the target ends the dash, and the next frame picks a new
        // target.
        if (Vector2.Distance(rb.position, targetPosition) < 0.1f)
        {
            isDashing = false;
            rb.velocity = Vector2.zero;
        }
    }

    /// <summary>
    /// Stops the boss and plays the stunned animation for paralysisDuration. Afterwards, a stun
    /// from hitting a non-player object retargets and starts a new dash. A stun from the player
    /// leaves the dash state as it was, so the boss carries on toward its previous target.
    /// </summary>
    private IEnumerator ParalyzeBoss(bool collidedWithPlayer)
    {
        isBossParalyzed = true;
        rb.velocity = Vector2.zero;
        anim.SetBool("stunned", true);

        yield return new WaitForSeconds(paralysisDuration);

        isBossParalyzed = false;
        anim.SetBool("stunned", false);

        if (!collidedWithPlayer)
        {
            SetTargetPosition();
            isDashing = true;
        }
    }

    private IEnumerator UpdateTargetPositionPeriodically()
    {
        isUpdatingTargetPosition = true;

        // The loop tests the base isParalyzed flag, not isBossParalyzed, so a stun does not stop
        // the target refreshes every updateTargetInterval (3 s by default).
        while (!isParalyzed)
        {
            SetTargetPosition();
            yield return new WaitForSeconds(updateTargetInterval);
        }

        isUpdatingTargetPosition = false;
    }

    IEnumerator FirestarterBehaviour()
    {
        yield break;
    }

    IEnumerator BulletForMyValentineBehaviour()
    {
        yield break;
    }

    IEnumerator GunsNRosesBehaviour()
    {
        yield break;
    }

    IEnumerator WantedDeadOrAliveBehaviour()
    {
        yield break;
    }

    IEnumerator GhostRidersInTheSkyBehaviour()
    {
        yield break;
    }

    private void Death()
    {
        // A boss at zero or less ends the stage with IsLose false, then removes itself.
        if (currentHealth <= 0)
        {
            GameManager.Instance.GameOver(false);
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Touching the player deals the full attack, stops the boss and stuns it. Objects tagged
        // Enemy are ignored, and any other object stuns the boss without damage. isColider is set
        // on every contact, whatever was hit.
        if (collision.gameObject.tag == "Player")
        {
            PlayerBehaviour.Instance.GetHit(attack);
            speed = 0;
            StartCoroutine(ParalyzeBoss(true));
        }
        else if (!collision.gameObject.CompareTag("Enemy"))
        {
            StartCoroutine(ParalyzeBoss(false));
        }
        this.isColider = true;
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            speed = 0;
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            speed = initialSpeed;
        }
        this.isColider = false;
    }
    private void OnParticleCollision(GameObject other)
    {
        if (other.gameObject.tag == "Bullet")
        {
            // Player attack minus boss defense: an attack of 12 against a defense of 5 deals 7. An
            // attack of 4 deals 0, yet the hit sound and popup still play.
            currentDamage = PlayerBehaviour.Instance.GetAttack() - defense;

            if (currentDamage > 0)
            {

                bloodParticle.Play();

                PlayerBehaviour.Instance.GetComponent<UpgradeController>().GetVampirsmBullet(currentDamage);

                currentHealth -= currentDamage;
            }
            else
            {
                currentDamage = 0;
            }

            PlaySoundHit();
            DamagePopUp();
        }
    }
}
