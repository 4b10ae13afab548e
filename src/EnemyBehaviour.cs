using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Represents the behavior of an enemy character.Manages enemy behavior including movement, health, damage handling, 
/// and interaction with the player. It handles enemy movement towards the player while avoiding obstacles, 
/// applies status effects like paralysis and bleeding, and manages their death and drop mechanics. Additionally, 
/// it updates the enemy's stats and HUD based on their level and the game state.
/// </summary>
public class EnemyBehaviour : Character
{

    [SerializeField] protected GameObject weapon;
    [Header("Base Stats")]
    [SerializeField] protected List<EnemySO> enemySO = new List<EnemySO>();
    private int randomIndex;
    /// <summary>
    /// Stays null when useRandomSO is off, and UpdateLevel then scales from currentEnemySO instead.
    /// </summary>
    [SerializeField] protected EnemySO randomEnemy; // Variable is used so the code won't break when there is no SO for the enemy

    [Header("Follow")]
    [SerializeField] private LayerMask layer;
    [SerializeField][Range(0, 5)] private float radius;
    protected Transform playerTransform; // Player's transform

    // Obestacle Verifier
    public float detectionDistance = 1f; // Maximum distance for raycast detection
    public LayerMask obstacleLayer; // Layer mask for detecting obstacles

    [Header("Xp")]
    [SerializeField] protected GameObject dropXp;

    [Header("Paticle System")]
    [SerializeField] protected ParticleSystem bloodParticle;

    [Header("HUD")]
    [SerializeField] protected Image healthBar;
    [SerializeField] private TextMeshProUGUI levelText;

    // Status Effect Variables
    protected bool isParalyzed;
    private float currParalyze;
    private int paralyzeChance;
    private int bleedingChance;
    private float paralyzeTimer = 5f;
    private float bleedingTimer = 4f; // Time duration for each bleed tick
    private bool isBleeding;

    protected float initialSpeed;
    private bool isDead;
    protected bool detectPlayer; // Flag to check if player is detected
    protected int xpExtra = 1;


    /// <summary>
    /// Seconds after spawn before the enemy begins chasing, counted only while the game is not
    /// paused.
    /// </summary>
    private float moveDelay = 1.5f;

    // Level Variables
    protected Vector3 initalPosition; // Initial position for respawn or reset purposes
    [Header("Stats Settings")]
    [SerializeField] protected int pointsPerLevel = 1; // The number of points updated per level(+1)
    [SerializeField] protected int nextPoints = 10; // Will update when nextPoints variable < = to Level variable

    [Header("SO Configurations")]
    [SerializeField] private bool useRandomSO;
    /// <summary>
    /// Checked in list order; the first entry whose [minTime, maxTime) holds the current game time
    /// is used.
    /// </summary>
    [SerializeField] private List<EnemySOConfig> enemySOConfigs; // List of enemySO based on time
    [SerializeField] private float changeInterval = 10f;
    private float timeSinceLastChange;
    private EnemySO currentEnemySO; // Current selected EnemySO

    [System.Serializable]
    public class EnemySOConfig
    {
        public float minTime;
        public float maxTime;
        public List<EnemySO> availableEnemies; // Enemies selected when a time is between min and max
    }

    /// <summary>
    /// Unity's Start function to initialize variables and settings.
    /// </summary>
    void Start()
    {
        // Verifies if the enemySOConfig is != than null
        if (enemySOConfigs != null && enemySOConfigs.Count > 0)
        {
            // Updates the Enemy SO config
            UpdateEnemySOBasedOnTime();
        }
        

        // Checks if the use random enemy is enabled allowing it to select any random enemyso
        if (useRandomSO)
        {
            // Shuffles the list
            for (int i = 0; i <= enemySO.Count; i ++)
            {
                // Shuffles the list Count+1 times; ApplyRandomEnemySO then picks a random entry
                // anyway.
                Shuffle(enemySO);
            }
            ApplyRandomEnemySO(); // Apply a random enemySO
        }
        
        isParalyzed = false;
        // Captured after any SO has set speed, so collisions and paralysis restore the SO speed.
        initialSpeed = speed;
        initalPosition = gameObject.transform.position;
        // Must run after the SO is applied, because the level scaling is built on the SO's base
        // stats.
        UpdateLevel(); // Update the enemy level
        ApplyUpgrade(); // Apply player upgrades on enemy
        // Set last; before this, MoveTowardsPlayer returns early.
        playerTransform = PlayerBehaviour.Instance.transform;

    }

    /// <summary>
    /// Unity's FixedUpdate function used for physics-based updates like movement.
    /// </summary>
    void FixedUpdate()
    {
        // Verification to allow enemy movement if the game is not paused and the player does have any upgrades that pause the time.
        if (!GameManager.Instance.IsPause && !PlayerBehaviour.Instance.GetComponent<UpgradeController>().IsTimePaused)
        {
            // Uses deltaTime inside FixedUpdate, which Unity reports as the fixed step here.
            moveDelay -= Time.deltaTime;
            timeSinceLastChange += Time.deltaTime;

            // Check if the player has been detected in the area to start following them
            if (detectPlayer)
            {
                // Move the enemy towards the player after the delay time has passed (adjust as needed)
                if (moveDelay <= 0f)
                {
                    MoveTowardsPlayer();
                }
            }
            else
            {
                // Move the enemy towards the starting position if the player has not been detected
                transform.position = Vector3.MoveTowards(transform.position, initalPosition, speed * Time.deltaTime);
            }


            // Verification to determine if the enemy will be frozen or not
            if (isParalyzed)
            {
                Paralyze();
            }

            // Update the Healthbar and the LevelText
            UpdateHud();

            // Detection is refreshed after movement, so the choice above uses the result from the
            // previous physics step.
            DetectPlayer();
            // Death runs before Bleeding, so a bleed tick that kills is destroyed on the following
            // step.
            Death();
            Bleeding();

        }
    }

    /// <summary>
    /// Returns the enemy's current health.
    /// </summary>
    public float GetCurrentHealth()
    {
        return currentHealth;
    }

    /// <summary>
    /// Unity's OnCollisionEnter2D - triggered when we collide with another collider (non-trigger).
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Verification to determine if the collided GameObject has a tag of "Player"
        if (collision.gameObject.tag == "Player")
        {
            // Deals enemy attack damage to player
            PlayerBehaviour.Instance.GetHit(attack);
            // Stops the enemy while touching the player; OnCollisionExit2D restores initialSpeed,
            // which overrides any paralysis or reverse still in effect.
            speed = 0;
        }
    }

    /// <summary>
    /// Unity's OnCollisionStay2D - called every frame while colliding with a non-trigger collider.
    /// </summary>
    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {

            // Stops the enemy
            speed = 0;
        }
    }

    /// <summary>
    /// Unity's OnCollisionExit2D - triggered when we stop colliding with another collider (non-trigger).
    /// </summary>
    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            speed = initialSpeed;
           
        }
    }

    /// <summary>
    /// Returns a random EnemySO from the list, if available.
    /// </summary>
    public EnemySO GetRandomEnemySO()
    {
        if (enemySO == null || enemySO.Count == 0)
        {
            return null; // Return null if the list is empty
        }
        randomIndex = Random.Range(0, enemySO.Count); // Generates a random index within the range of enemySO.

        return enemySO[randomIndex]; // Return a random EnemySO
    }

    /// <summary>
    /// Updates the EnemySO based on the current game time.
    /// </summary>
    private void UpdateEnemySOBasedOnTime()
    {
        float elapsedTime = GameManager.Instance.GameTimer;
        foreach (var config in enemySOConfigs)
        {
            // The upper bound is exclusive, so a time equal to maxTime falls into the next range.
            if (elapsedTime >= config.minTime && elapsedTime < config.maxTime)
            {
                if (config.availableEnemies.Count > 0)
                {
                    int randomIndex = Random.Range(0, config.availableEnemies.Count);
                    currentEnemySO = config.availableEnemies[randomIndex];

                    // Apply the stats from the selected EnemySO
                    maxHealth = currentEnemySO.health;
                    currentHealth = currentEnemySO.health;
                    attack = currentEnemySO.attack;
                    defense = currentEnemySO.defense;
                    speed = currentEnemySO.speed;
                    gameObject.GetComponent<ManagerAnimation>().Animator.runtimeAnimatorController = currentEnemySO.anim;
                    if(currentEnemySO.weapon != null)
                    {
                        weapon = currentEnemySO.weapon;
                    }
                
                }
                // Stops at the first matching range even when its list is empty, leaving the
                // prefab stats in place.
                break;
            }
        }
    }

    /// <summary>
    /// Applies random EnemySO stats to the enemy.
    /// </summary>
    protected void ApplyRandomEnemySO()
    {
         randomEnemy = GetRandomEnemySO();
        if (randomEnemy != null)
        {
            maxHealth = randomEnemy.health;
            currentHealth = randomEnemy.health;
            attack = randomEnemy.attack;
            defense = randomEnemy.defense;
            speed = randomEnemy.speed;
            gameObject.GetComponent<ManagerAnimation>().Animator.runtimeAnimatorController = randomEnemy.anim;
            if(randomEnemy.weapon != null)
            {
                weapon = randomEnemy.weapon;
            }      
        }
    }

    /// <summary>
    /// Allows the randomization of the enemySO
    /// </summary>
    protected void Shuffle<T>(List<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            // Fisher–Yates: k is drawn from 0..n inclusive, so every order is equally likely.
            int k = Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    /// <summary>
    /// Moves the enemy towards the player while avoiding obstacles.
    /// </summary>
    protected void MoveTowardsPlayer()
    {
        if (playerTransform == null) return;

        // Calculate the direction towards the player
        Vector3 directionToPlayer = playerTransform.position - transform.position;
        Vector3 targetDirection = directionToPlayer.normalized;

        // Check if there's an obstacle in the direction of the player
        if (!IsObstacleInDirection(targetDirection))
        {
            MoveTowards(targetDirection);
        }
        else
        {
            // Find an alternative path if there's an obstacle
            Vector3 alternativeDirection = FindPathAroundObstacle(targetDirection);

            // Check again if there's an obstacle in the alternative direction
            if (!IsObstacleInDirection(alternativeDirection))
            {
                MoveTowards(alternativeDirection);
            }
            else
            {
                // If there's still an obstacle, consider stopping or moving differently
                Vector3 oppositeDirection = -targetDirection;
                // Halving the vector halves the retreat speed, since MoveTowards scales by speed.
                MoveTowards(oppositeDirection * 0.5f); // Move back slightly if surrounded
            }
        }
    }

    /// <summary>
    /// Finds a path around an obstacle by attempting different directions.
    /// </summary>
    protected Vector3 FindPathAroundObstacle(Vector3 targetDirection)
    {
        // Attempt to go around the obstacle in different directions
        Vector3[] directionsToTry = new Vector3[]
        {
            targetDirection,
            Quaternion.Euler(0, 0, 30) * targetDirection, // Rotate 30 degrees
            Quaternion.Euler(0, 0, -30) * targetDirection, // Rotate -30 degrees
            Quaternion.Euler(0, 0, 60) * targetDirection, // Rotate 60 degrees
            Quaternion.Euler(0, 0, -60) * targetDirection // Rotate -60 degrees
        };

        foreach (Vector3 direction in directionsToTry)
        {
            if (!IsObstacleInDirection(direction))
            {
                return direction;
            }
        }
        // If every direction is blocked, the original one is returned and the caller's second
        // check sends the enemy backward.
        return targetDirection;
    }

    /// <summary>
    /// Checks for obstacles in the intended movement path of the enemy using raycasting.
    /// </summary>
    /// <param name="direction"></param>
    /// <returns></returns>
    protected bool IsObstacleInDirection(Vector3 direction)
    {

        // Perform a raycast in the given direction
        RaycastHit2D hit = Physics2D.Raycast(transform.position, direction, detectionDistance, obstacleLayer);

        // Check if the raycast hits an object with the specified obstacle layer
        return hit.collider != null;
    }

    /// <summary>
    /// Moves the enemy towards a specified direction.
    /// </summary>
    protected void MoveTowards(Vector3 direction)
    {
        // Moves the transform directly, so physics does not stop it from passing into obstacles
        // the raycast missed.
        transform.position += direction * speed * Time.deltaTime;
    }



    /// <summary>
    /// Handles enemy death, destroying the game object.
    /// </summary>
    protected void Death()
    {
        // Check if the enemy is dead (health <= 0)
        if (currentHealth <= 0)
        {
            // Destroy the enemy
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Handles logic when the enemy is destroyed, including spawning XP and updating scores.
    /// </summary>
    private void OnDestroy()
    {
        // Only enemies destroyed at zero health drop XP and score; scene unloads or other destroys
        // do not.
        if (currentHealth <= 0)
        {
            Achievement.Instance.kills++;
            Achievement.Instance.SetStat("enemies_defeat_one", Achievement.Instance.kills);
            GameObject xpDrop = Instantiate(dropXp, gameObject.transform.position, Quaternion.identity);
            // e.g. a level 5 enemy with the double-XP upgrade drops 5*8*2 = 80 XP, which selects
            // the 80 sprite.
            xpDrop.GetComponent<Xp>().XpGain = level * 8 * xpExtra; // How much XP the enemy will generate when it dies
            ScoreManager.Instance.AddPoints(100);
            ScoreManager.Instance.AddKill();
        }
    }

    /// <summary>
    /// Applies any upgrades to the enemy (e.g., doubling XP).
    /// </summary>
    public void ApplyUpgrade()
    {
        // Check the player's XP gain upgrades 
        if (PlayerPrefs.GetInt("Upgrade_DoubleXpUpgrade") > 0)
        {
            xpExtra = 2;
        }
    }

    /// <summary>
    /// Sets the enemy's level.
    /// </summary>
    public void SetLevel(int nextLevel)
    {
        // Update the enemy level
        level = nextLevel;
        
    }

    /// <summary>
    /// Updates the enemy's level based on the player's level with random variance.
    /// </summary>
    protected void UpdateLevel()
    {
        if (PlayerBehaviour.Instance.GetLevel()== 1)
        {
            // Random.Range with int is max-exclusive: at player level 1 the enemy is level 1 or 2;
            // otherwise level-1 to level+1.
            SetLevel(UnityEngine.Random.Range(PlayerBehaviour.Instance.GetLevel(), PlayerBehaviour.Instance.GetLevel() + 2));
        }
        else
        {
            SetLevel(UnityEngine.Random.Range(PlayerBehaviour.Instance.GetLevel() - 1, PlayerBehaviour.Instance.GetLevel() + 2));

        }

        // Scales the enemy stats with its level: 0.3 attack, 0.7 health, 0.2 defense per level
        for (int i = 0; i < level; i++)
        {
            if (level == nextPoints)
            {
                pointsPerLevel = pointsPerLevel + (level / 5);
            }
            float attackLevel = 1f + (level * 0.3f);
            float healthLevel = 1f + (level * 0.7f);
            float defenseLevel = 1f + (level * 0.2f);

            if (randomEnemy != null)
            {
                attack = Mathf.RoundToInt(randomEnemy.attack + attackLevel);
                defense = Mathf.RoundToInt(randomEnemy.defense + defenseLevel);
                maxHealth = Mathf.RoundToInt(randomEnemy.health + healthLevel);
                currentHealth = maxHealth;
            }
            else if (currentEnemySO != null) // This is for when there Is a SO, so the enmey don't have a Random one
            {
                attack = Mathf.RoundToInt(currentEnemySO.attack + attackLevel);
                defense = Mathf.RoundToInt(currentEnemySO.defense + defenseLevel);
                maxHealth = Mathf.RoundToInt(currentEnemySO.health + healthLevel);
                currentHealth = maxHealth;
            }
        }
    }

    /// <summary>
    /// Detects the player within a specified range using a circle overlap.
    /// </summary>
    protected void DetectPlayer()
    {
        // Check if there is a collider within the circle
        if (Physics2D.OverlapCircle(transform.position, radius, layer) is not null)
        {
            detectPlayer = true;
        }
        else
        {
            detectPlayer = false;
        }
    }

    /// <summary>
    /// Pulls the enemy towards a destination object with extra speed.
    /// </summary>
    public void Pulled(GameObject destination)
    {
        // The fixed 0.5 added per call is not scaled by time, so the pull grows with how often
        // this is called.
        transform.position = Vector3.MoveTowards(transform.position, destination.transform.position, speed * Time.deltaTime + 0.5f);
    }

    /// <summary>
    /// Draws a wire sphere to visualize the detection range.
    /// </summary>
    private void OnDrawGizmos()
    {

        Gizmos.DrawWireSphere(transform.position, radius);
    }

    /// <summary>
    /// Updates the health bar and level text based on current level and health.
    /// </summary>
    protected void UpdateHud()
    {
        // maxHealth must not be zero here or the fill becomes NaN.
        healthBar.fillAmount = currentHealth / maxHealth;
        levelText.text = "Lv : " + level.ToString();
    }

    /// <summary>
    /// Displays a damage pop-up with random force and angle.
    /// </summary>
    protected void DamagePopUp()
    {
        GameObject canvaDamegePopUp = Instantiate(HudManager.Instance.damegePopUp, gameObject.transform.position, Quaternion.identity);
        canvaDamegePopUp.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.5f, 0.5f), 1), ForceMode2D.Impulse);
        canvaDamegePopUp.GetComponentInChildren<TextMeshProUGUI>().text = currentDamage.ToString();
        // Pop-ups last 0.6 seconds.
        Destroy(canvaDamegePopUp, 0.6f);
    }

    /// <summary>
    /// Displays a critical damage pop-up with red color.
    /// </summary>
    protected void DamagePopUpCritical()
    {
        GameObject canvaDamegePopUp = Instantiate(HudManager.Instance.damegePopUp, gameObject.transform.position, Quaternion.identity);
        canvaDamegePopUp.GetComponentInChildren<TextMeshProUGUI>().color = Color.red;
        canvaDamegePopUp.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.5f, 0.5f), 1), ForceMode2D.Impulse);
        canvaDamegePopUp.GetComponentInChildren<TextMeshProUGUI>().text = currentDamage.ToString();
        Destroy(canvaDamegePopUp, 0.6f);
    }

    /// <summary>
    /// Reverses the enemy movement direction temporarily.
    /// </summary>
    public void Reverse()
    {
        StartCoroutine(ReverseCoroutine());
    }

    /// <summary>
    /// Coroutine to handle the temporary reverse of movement.
    /// </summary>
    private IEnumerator ReverseCoroutine()
    {
        // Negating speed makes MoveTowards go backwards for 3 seconds.
        speed *= -1f;

        // Wait for the specified delay
        yield return new WaitForSeconds(3);

        // Revert to the original speed; a collision or paralysis that reset speed in the meantime
        // already made it positive, so it stays so.
        speed = Mathf.Abs(speed);
    }

    /// <summary>
    /// Handles paralysis effect for the enemy.
    /// </summary>
    public void Paralyze()
    {
        isParalyzed = true;
        // Called every physics step while paralyzed, holding speed at zero until the timer passes
        // paralyzeTimer.
        speed = 0f;
        currParalyze += Time.deltaTime;
        gameObject.GetComponent<SpriteRenderer>().color = Color.yellow;

        // After 5 seconds speed returns to initialSpeed, which undoes any reverse or collision
        // stop in progress.
        if (currParalyze > paralyzeTimer)
        {
            gameObject.GetComponent<SpriteRenderer>().color = Color.white;
            speed = initialSpeed;
            isParalyzed = false;
            currParalyze = 0f;
        }
    }

    /// <summary>
    /// Handles bleeding effect over time for the enemy.
    /// </summary>
    protected void Bleeding()
    {
        // Once set, bleeding never ends; it deals 10% of maxHealth every 4 seconds until death,
        // e.g. 100 max health dies in 10 ticks, about 40 seconds.
        if (isBleeding)
        {
            gameObject.GetComponent<SpriteRenderer>().color = Color.red;
            bleedingTimer -= Time.deltaTime;
            if (bleedingTimer < 0)
            {
                bloodParticle.Play();
                currentDamage = maxHealth * 0.1f;
                currentHealth -= currentDamage;
                DamagePopUp();
                bleedingTimer = 4f; // Reset timer
            }
        }
    }

    /// <summary>
    /// Unity's OnTriggerEnter2D - called when another 2D collider enters this collider, if that collider is a trigger.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Verification to determine if the collided GameObject has a tag of "Bullet"
        if (collision.gameObject.tag == "Bullet")
        {
            // Calculates the hit damage taken of the player minus the enemy armor
            currentDamage = PlayerBehaviour.Instance.GetAttack() - defense;

            // Gets the attackCritical from the upgradecontroller
            int attackCritical = PlayerBehaviour.Instance.GetComponent<UpgradeController>().AttackCritical();

            // Multiplies the damage by the critical value
            currentDamage *= attackCritical;

            // Verification to determine if the player's attack is > the enemy's defense
            if (currentDamage > 0)
            {
                PlaySoundHit();
                bloodParticle.Play();
                PlayerBehaviour.Instance.GetComponent<UpgradeController>().GetVampirsmBullet(currentDamage); // Gives vampirism on hit
                paralyzeChance = PlayerBehaviour.Instance.GetComponent<UpgradeController>().GetParalyze(); // Paralyze Chance 
                // Upgrade rolls count only when the value is exactly 1.
                if (paralyzeChance == 1)
                {
                    isParalyzed = true;
                }
                bleedingChance = PlayerBehaviour.Instance.GetComponent<UpgradeController>().GetBleeding(); // Bleeding Chance
                if (bleedingChance == 1)
                {
                    isBleeding = true;
                }
                currentHealth -= currentDamage;
            }
            else
            {
                // Keeps Damage on 0
                currentDamage = 0;
            }

            // Verification to determine if attack is critical or not
            if (attackCritical >= 2)
            {
                DamagePopUpCritical();
            }

            if (attackCritical <= 1)
            {
                DamagePopUp();
            }
        }

    }

    /// <summary>
    /// Set Bomb Upgrade Damage and Animate
    /// </summary>
    public void SetDamege(float damege)
    {
        currentDamage = damege;
        // Bomb damage ignores defense and criticals and never applies paralysis or bleeding.
        if (currentDamage > 0)
        {
            bloodParticle.Play();
            PlayerBehaviour.Instance.GetComponent<UpgradeController>().GetVampirsmBullet(currentDamage); // Gives vampirism on hit
            currentHealth -= currentDamage;
        }
        else
        {
            // Keeps Damage on 0
            currentDamage = 0;
        }
        DamagePopUp();
    }

    /// <summary>
    /// Unity's OnParticleCollision - triggered when a particle from the Particle System collides with this GameObject.
    /// </summary>
    private void OnParticleCollision(GameObject other)
    {
        // Verification to determine if the collided GameObject has a tag of "Bullet"
        if (other.gameObject.tag == "Bullet")
        {
            // Calculates the hit damage taken of the player minus the enemy armor
            currentDamage = PlayerBehaviour.Instance.GetAttack() - defense;

            // Verification to determine if the player's attack is > the enemy's defense
            if (currentDamage > 0)
            {
                bloodParticle.Play();
                PlayerBehaviour.Instance.GetComponent<UpgradeController>().GetVampirsmBullet(currentDamage); // Gives vampirism on hit
                currentHealth -= currentDamage;
            }
            else
            {
                // Keeps Damage on 0
                currentDamage = 0;
            }

            // Unlike bullet triggers, particle hits play the hit sound even when they deal no
            // damage, and never roll paralysis or bleeding.
            PlaySoundHit();
            DamagePopUp();
        }
    }
}
