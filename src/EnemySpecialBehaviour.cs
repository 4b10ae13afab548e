/*
 * Runs a regular enemy whose stats come from one EnemySO, picked at random from a shuffled list
 * and then scaled by UpdateLevel. Each unpaused physics tick it chases the player or walks back to
 * its spawn, refreshes its HUD, checks death, bleeding and facing, and applies the behaviour for
 * the picked type. Witches throw poison spells that EnemyProjectile hands back to
 * ActivatePoisonEffect, boomers explode when their life timer runs out, tanks rush at intervals,
 * and Mini and OneArm get a one-time stat change. isTypeBuffApplied is shared by these, so each
 * enemy gets at most one one-time buff or looping coroutine. On destroy it drops XP scaled by its
 * level.
 */
using System.Collections;
using UnityEngine;

public class EnemySpecialBehaviour : EnemyBehaviour
{
    [SerializeField] private bool isRushing;
    [SerializeField] private float lowSpeed;

    [SerializeField] private float rushTimer;

    [Header("Tank")]
    [SerializeField] private float rushCooldown = 5f;

    [Header("Boomer")]

    [SerializeField] private GameObject explosionPrefab; 
    [SerializeField] private float explosionRadius = 3f; 
    [SerializeField] private float explosionDamage;

    [SerializeField] private float timerLife = 20.0f;

    [Header("Witch")]

    [SerializeField] private GameObject poisonSpellPrefab;
    [SerializeField] private float poisonRadius = 0.7f; 
    [SerializeField] private float poisonDuration = 1.5f;
    [SerializeField] private float poisonTickInterval = 1.0f;
    [SerializeField] private float spellSpeed = 0.5f;
    [SerializeField] private float maxSpellDuration = 4f;
    [SerializeField] private float poisonSpellCooldown = 5.0f;
    [SerializeField] private float poisonSpellTimer;
    [SerializeField] private bool poisonActive;

    bool isCanAuidoDie = true;
    bool isTypeBuffApplied;

    void Start()
    {
        if (enemySO != null)
        {
            // The list is shuffled enemySO.Count + 1 times before the pick; a list of three assets
            // is shuffled four times.
            for (int i = 0; i <= enemySO.Count; i++)
            {
                this.Shuffle(enemySO);
            }

            // The picked asset stays in randomEnemy, which each tick reads for the type and
            // OnDestroy reads for the type and the XP bonus.
            randomEnemy = GetRandomEnemySO();
            maxHealth = randomEnemy.health;
            currentHealth = randomEnemy.health;
            attack = randomEnemy.attack;
            defense = randomEnemy.defense;
            speed = randomEnemy.speed;

            gameObject.GetComponent<ManagerAnimation>().Animator.runtimeAnimatorController = randomEnemy.anim;

            if (randomEnemy.weapon != null)
            {
                weapon = randomEnemy.weapon;
            }
        }

        isParalyzed = false;
        initialSpeed = speed;
        // The spawn point that FixedUpdate walks back to, as EnemyBehaviour.Start records it.
        initalPosition = gameObject.transform.position;

        UpdateLevel();

        playerTransform = PlayerBehaviour.Instance.transform;
        // 40% of the levelled speed, so a speed of 5 gives 2.
        lowSpeed = speed * 0.4f;
    }

    /// <summary>
    /// Called on every physics tick. The timed types add to their own timers, and the one-time
    /// types guard themselves with isTypeBuffApplied.
    /// </summary>
    private void ApplyEnemyTypeLogic(EnemyType enemyType)
    {
        switch (enemyType)
        {
            case EnemyType.Witch:
                WitchBehaviour();
                break;
            case EnemyType.Banjo:
                StartTypeLoop(BanjoBehaviour());
                break;
            case EnemyType.Miner:
                StartTypeLoop(MinerBehaviour());
                break;
            case EnemyType.Saloon:
                StartTypeLoop(SaloonBehaviour());
                break;
            case EnemyType.Mini:
                MiniBehaviour();
                break;
            case EnemyType.Mailman:
                StartTypeLoop(MailmanBehaviour());
                break;
            case EnemyType.Boomer:
                BoomerBehaviour();
                break;
            case EnemyType.OneArm:
                OneArmBehaviour();
                break;
            case EnemyType.Tank:
                TankBehaviour();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Starts the type's endless loop on the first tick only, as Mini and OneArm apply theirs once.
    /// </summary>
    private void StartTypeLoop(IEnumerator typeLoop)
    {
        if (!isTypeBuffApplied)
        {
            isTypeBuffApplied = true;
            StartCoroutine(typeLoop);
        }
    }

    /// <summary>
    /// Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step, so every timer here
    /// advances once per physics tick.
    /// </summary>
    private void FixedUpdate()
    {
        if (!GameManager.Instance.IsPause && !PlayerBehaviour.Instance.GetComponent<UpgradeController>().IsTimePaused)
        {
            if (detectPlayer)
            {
                MoveTowardsPlayer();
            }
            else
            {
                // When the player is not detected, the enemy walks back to its spawn point at
                // speed units per second.
                transform.position = Vector3.MoveTowards(transform.position, initalPosition, speed * Time.deltaTime);
            }
            if (isParalyzed)
            {
                Paralyze();
            }

            UpdateHud();
            this.DetectPlayer();
            Death();
            Bleeding();
            FlipSprite();

            if (randomEnemy != null)
            {
                ApplyEnemyTypeLogic(randomEnemy.enemyType);
            }
        }
    }

    private void FlipSprite()
    {
        Vector3 direction = PlayerBehaviour.Instance.transform.position - transform.position;

        gameObject.GetComponent<SpriteRenderer>().flipX = Mathf.Sign(direction.x) < 0;
    }

    /// <summary>
    /// Accumulates time and casts once a full cooldown has passed; with the default of 5, that is
    /// one spell every 5 s.
    /// </summary>
    private void WitchBehaviour()
    {
        poisonSpellTimer += Time.deltaTime;
        if (poisonSpellTimer >= poisonSpellCooldown)
        {
            LaunchPoisonSpell();
            poisonSpellTimer = 0;
        }
    }

    /// <summary>
    /// The spell flies straight at where the player stood at launch, at spellSpeed (0.5 units a
    /// second by default). It gets this enemy as its caster so that a trigger hit can call back
    /// into ActivatePoisonEffect.
    /// </summary>
    private void LaunchPoisonSpell()
    {
        Vector3 direction = (PlayerBehaviour.Instance.transform.position - transform.position).normalized;

        GameObject poisonSpell = Instantiate(poisonSpellPrefab, transform.position, Quaternion.identity);
        poisonSpell.GetComponent<Rigidbody2D>().velocity = direction * spellSpeed;

        poisonSpell.GetComponent<EnemyProjectile>().SetCaster(this);

        StartCoroutine(ActivatePoisonArea(poisonSpell));
    }

    /// <summary>
    /// The spell bursts when it gets within half of poisonRadius of the player, or after
    /// maxSpellDuration anyway. Only one burst happens per spell, and the coroutine ends once the
    /// spell is gone.
    /// </summary>
    private IEnumerator ActivatePoisonArea(GameObject poisonSpell)
    {
        float elapsedTime = 0f;
        bool areaActivated = false;

        while (elapsedTime < maxSpellDuration && poisonSpell != null)
        {
            elapsedTime += Time.deltaTime;

            // With the default poisonRadius of 0.7, the spell bursts once it comes within 0.35
            // units of the player.
            if (!areaActivated && Vector3.Distance(poisonSpell.transform.position, PlayerBehaviour.Instance.transform.position) <= poisonRadius / 2)
            {
                ActivatePoisonEffect(poisonSpell.transform.position, poisonSpell);
                areaActivated = true;
            }

            yield return null;
        }

        // This is the fallback: a spell that reached no player bursts where it stands after
        // maxSpellDuration.
        if (!areaActivated && poisonSpell != null)
        {
            ActivatePoisonEffect(poisonSpell.transform.position, poisonSpell);
        }
    }

    /// <summary>
    /// Stops the spell and shows its area animation. Each player caught within poisonRadius is
    /// poisoned, and the spell is removed after poisonDuration. Both the trigger and the area
    /// coroutine can call this for the same spell; only the first call bursts it, and turns its
    /// EnemyProjectile off to mark it.
    /// </summary>
    public void ActivatePoisonEffect(Vector3 position, GameObject poisonSpell)
    {
        if (!poisonSpell.GetComponent<EnemyProjectile>().enabled) return;
        poisonSpell.GetComponent<EnemyProjectile>().enabled = false;
        poisonSpell.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        poisonSpell.GetComponent<ManagerAnimation>().SetBool("area", true);

        poisonSpell.transform.position = position;

        // Only colliders within poisonRadius of the burst point are poisoned; a player farther
        // away takes nothing.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(position, poisonRadius);
        foreach (Collider2D collider in colliders)
        {
            if (collider.CompareTag("Player"))
            {
                StartCoroutine(ApplyPoisonEffect(collider.gameObject));
            }
        }

        // Once the spell is destroyed, the loop in ActivatePoisonArea sees null and stops.
        Destroy(poisonSpell, poisonDuration);
    }

    /// <summary>
    /// Hits on entry and then every poisonTickInterval until the count reaches poisonDuration. With
    /// 1.5 and 1.0, that is two hits at 0 s and 1 s, each of CeilToInt(attack / 2): an attack of 7
    /// gives 4 per hit. The player is tinted green until the last wait ends. The coroutine runs on
    /// this enemy, so OnDestroy clears the tint if the enemy dies first.
    /// </summary>
    private IEnumerator ApplyPoisonEffect(GameObject player)
    {
        float elapsedTime = 0f;
        SpriteRenderer playerRenderer = player.GetComponent<SpriteRenderer>();

        playerRenderer.color = Color.green;

        while (elapsedTime < poisonDuration)
        {
            poisonActive = true;
            
            player.GetComponent<PlayerBehaviour>().GetHit(Mathf.CeilToInt(attack / 2));
            
            elapsedTime += poisonTickInterval;
    
            yield return new WaitForSeconds(poisonTickInterval);
        }

        poisonActive = false;
        playerRenderer.color = Color.white;
    }

    private IEnumerator BanjoBehaviour()
    {
        while (true)
        {
            // WaitForSeconds uses scaled time, so these loops stall while timeScale is 0.
            yield return new WaitForSeconds(10f);
            BuffNearbyZombies();
        }
    }

    private void BuffNearbyZombies()
    {
        Debug.Log("Old man with banjo is buffing nearby zombies.");
    }
    private IEnumerator MinerBehaviour()
    {
        while (true)
        {
            yield return new WaitForSeconds(8f);
            PlaceMines();
        }
    }

    private void PlaceMines()
    {
        Debug.Log("Miner is placing mines.");
    }

    private IEnumerator SaloonBehaviour()
    {
        while (true)
        {
            yield return new WaitForSeconds(6f);
            HypnotizePlayer();
        }
    }

    private void HypnotizePlayer()
    {
        Debug.Log("Dancer is hypnotizing the player.");
    }

    /// <summary>
    /// A one-time change: half size and 1.5 times the speed, so a speed of 4 becomes 6.
    /// </summary>
    private void MiniBehaviour()
    {
        if (!isTypeBuffApplied)
        {
            isTypeBuffApplied = true;
            gameObject.transform.localScale *= 0.5f;
            speed *= 1.5f;
            // Kept as the speed that collisions and paralysis restore.
            initialSpeed *= 1.5f;
        }
    }

    private IEnumerator MailmanBehaviour()
    {
        while (true)
        {
            yield return new WaitForSeconds(7f);
            ThrowLetters();
        }
    }

    private void ThrowLetters()
    {
        Debug.Log("Postman is throwing letters.");
    }

    /// <summary>
    /// Counts down timerLife, then zeroes health, so Death explodes it on the next tick.
    /// </summary>
    private void BoomerBehaviour()
    {
        // Recomputed on every tick, so the blast always uses half the current attack.
        explosionDamage = attack / 2;

        timerLife -= Time.deltaTime;
        if (timerLife < 0)
        {
            currentHealth = 0;
        }
    }

    /// <summary>
    /// Deals explosionDamage to the player and to every other EnemyBehaviour inside
    /// explosionRadius, then removes the blast effect after 0.5 s.
    /// </summary>
    private void Explode()
    {
        GameObject explosion = Instantiate(explosionPrefab, transform.position, Quaternion.identity);

        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, explosionRadius);
        foreach (Collider2D collider in colliders)
        {
            if (collider.gameObject.CompareTag("Player"))
            {
                PlayerBehaviour.Instance.GetHit(explosionDamage);
            }

            EnemyBehaviour enemy = collider.GetComponent<EnemyBehaviour>();
            if (enemy != null && enemy != this)
            {
                enemy.SetDamege(explosionDamage);
            }
        }

        Destroy(explosion, 0.5f);
    }

    /// <summary>
    /// A one-time change that doubles the attack, so 6 becomes 12.
    /// </summary>
    private void OneArmBehaviour()
    {
        if (!isTypeBuffApplied)
        {
            isTypeBuffApplied = true;
            attack = attack * 2;
        }
    }

    /// <summary>
    /// rushTimer resets when a rush starts and keeps counting during it. With the defaults, the
    /// tank moves at four times its speed for 2 s and can rush again 5 s after the previous rush
    /// began.
    /// </summary>
    private void TankBehaviour()
    {
        rushTimer += Time.deltaTime;
        if (rushTimer >= rushCooldown && !isRushing)
        {
            rushTimer = 0;
            isRushing = true;
            RushTowardsTarget();
        }
    }

    private void RushTowardsTarget()
    {
        speed = initialSpeed * 4;
        StartCoroutine(RushingOff(2));
    }

    IEnumerator RushingOff(int delay)
    {
        yield return new WaitForSeconds(delay);
        // This restores initialSpeed, overwriting any speed a player collision set during the
        // rush.
        speed = initialSpeed;
        isRushing = false;
    }

    private void PlayAuidoExplosion()
    {
        if (isCanAuidoDie)
        {
            PlaySoundDie();
            isCanAuidoDie = false;
        }
    }

    private void Death()
    {
        if (currentHealth <= 0)
        {
            // Destroy is delayed 0.1 s, so Death runs on several more physics ticks.
            // isCanAuidoDie lets a boomer play its sound and explode only once.
            if(randomEnemy.enemyType == EnemyType.Boomer && isCanAuidoDie)
            {
                PlayAuidoExplosion();
                Explode();
            }

            Destroy(gameObject, 0.1f);
        }
    }

    /// <summary>
    /// The poison coroutine dies with this enemy, so a witch resets the player's tint here. Every
    /// enemy then drops XP of level times 6 plus the asset bonus; level 5 with a bonus of 3 gives
    /// 33.
    /// </summary>
    private void OnDestroy()
    {
        if(randomEnemy.enemyType == EnemyType.Witch && poisonActive)
        {
            poisonActive = false;
            PlayerBehaviour.Instance.GetComponent<SpriteRenderer>().color = Color.white;
        }

        GameObject dropedXp = Instantiate(dropXp, gameObject.transform.position, Quaternion.identity);

        dropedXp.GetComponent<Xp>().XpGain = Mathf.RoundToInt(level * 6 + randomEnemy.additionalXp);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // The player takes the full attack once per contact. The enemy then stands still until the
        // contact ends and initialSpeed is restored.
        if (collision.gameObject.tag == "Player")
        {
            PlayerBehaviour.Instance.GetHit(attack);
            speed = 0;
        }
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
    }
    private void OnParticleCollision(GameObject other)
    {
        if (other.gameObject.tag == "Bullet")
        {
            // Damage is the player's attack minus this enemy's defense, floored at 0; the sound
            // and popup play either way.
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
