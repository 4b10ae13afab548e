/*
 * Drives a companion that glides toward one of the player's stand points and, every frame, runs
 * its type's abilities up to its current tier. At start it takes a point by
 * ManagerCards.Instance.StandCont and copies the type, delays and projectile prefabs from its
 * StandSO, so StandSO must be set before Start. Abilities read those lists by index and keep their
 * own timers or flags. Repeating abilities run as coroutines guarded by a bool, so only one copy
 * of each runs. The tier climbs by one per frame toward CardTier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StandBehaviour : MonoBehaviour
{
    [Header("Stats")]
    [SerializeField] private StandSO standSO;
    public enum StandType { PhoenixRiffs, ShadowWhisper, ThunderRose, DragonZeppelin, QueenClock }

    StandType stand_Type;

    /// <summary>
    /// currentTier trails cardTier and is raised only by UpgradeStand; every ability handler
    /// compares against currentTier.
    /// </summary>
    int currentTier = 1;
    int cardTier = 1;

    [SerializeField] List<GameObject> magicProjectile = new List<GameObject>();
    [SerializeField] List<float> delay = new List<float>();
    /// <summary>
    /// currDelay paces the tier-1 attack. currDelayUltimate is shared by the one timed ultimate
    /// each stand type uses: explosion, smoke, shock wave, dragon explosion or time pause.
    /// </summary>
    float currDelay = 0;
    float currDelayUltimate = 0;

    [Header("References")]
    [SerializeField] private SpriteRenderer sprite;
    [Header("Settings")]
    [SerializeField] private Vector3 mousePosition;
    [SerializeField] private Vector3 targetMousePosition;

    [Header("Shiny System")]
    [SerializeField] private AudioClip clipShiny;
    [SerializeField] private ParticleSystem particleShiny;
    int shinyChance;

    [Header("Follow Player")]
    [SerializeField] private Transform point;
    [SerializeField] private float speed;
    [SerializeField] private float minDistance = 0.1f;

    [Header("Phoneix Riffs")]
    [SerializeField] private float regenerationTimer;
    [SerializeField] private float currRegenerationTimer;
    [SerializeField] private float fireTrailSpacing;
    int numFireTrails;
    Vector3 directionWall;

    [Header("Thuder Rose")]
    [SerializeField] bool canAxel = true;

    [Header("Shadow Whisper")]
    [SerializeField] private bool isShadowMode;
    [SerializeField] private bool isBlackHole;

    [Header("Dragon Zeppelin")]
    int numDragonBreath = 10;
    bool canBreath = true;
    int numDragonRoar = 3;
    bool canRoar = true;
    bool isDragonMode;

    [Header("Queen Clock")]

    [SerializeField] private ParticleSystem timePausedParticle;

    public StandType standType
    {
        get { return stand_Type; }
        set { stand_Type = value; }
    }

    public int CardTier
    {
        get { return cardTier; }
        set { cardTier = value; }
    }

    public StandSO StandSO
    {
        get { return standSO; }
        set { standSO = value; }
    }

    private void InitializeStand()
    {

        standType = StandSO.standType;


        // Entries are appended after any already set in the Inspector, so later reads by index
        // count from those entries.
        for (int i = 0; i < StandSO.delays.Count; i++)
        {
            delay.Add(StandSO.delays[i]);
        }

        for (int i = 0; i < StandSO.magicProjectiles.Count; i++)
        {
            magicProjectile.Add(StandSO.magicProjectiles[i]);
        }

        // Random.Range with ints excludes the upper bound, giving 0 to 9. The values 7, 8 and 9
        // pick the shiny controller, a 3 in 10 chance.
        shinyChance = Random.Range(0, 10);

        if (shinyChance > 6)
        {
            GetComponent<ManagerAnimation>().Animator.runtimeAnimatorController = StandSO.controllerShiny;
            ManagerSound.Instance.PlayAudioSFX(clipShiny);
            particleShiny.Play();
            Debug.Log("SHINY" + shinyChance);
        }
        else
        {
            Debug.Log(shinyChance);
            GetComponent<ManagerAnimation>().Animator.runtimeAnimatorController = StandSO.controller;
        }

    }
    private void Start()
    {
        // StandCont counts from 1, so a value of 2 takes standPoint[1]. When it is out of range,
        // point keeps its serialized value.
        if (ManagerCards.Instance.StandCont > 0 && ManagerCards.Instance.StandCont <= PlayerBehaviour.Instance.standPoint.Count)
        {
            point = PlayerBehaviour.Instance.standPoint[ManagerCards.Instance.StandCont - 1];
        }
        else
        {
            Debug.LogError("StandCont fora dos limites da lista standPoint.");
        }
        Debug.Log("Stand Cont" + ManagerCards.Instance.StandCont + " Point " + (ManagerCards.Instance.StandCont - 1));
        InitializeStand();
    }
    private void Update()
    {
        mousePosition = Input.mousePosition;
        targetMousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
        // The point takes the camera's depth; on the game's plane, z 0, it aims in 2D.
        targetMousePosition.z = 0f;

        // Follow speed is derived from the player's speed: a player speed of 5.25 gives (5.25 -
        // 0.25) * 0.05 = 0.25.
        speed = ((PlayerBehaviour.Instance.GetSpeed() - 0.25f) * 0.05f);

        HandleStandAbilities();

        UpgradeStand();

        if (PlayerBehaviour.Instance.direction.x > 0)
            sprite.flipX = false;

        if (PlayerBehaviour.Instance.direction.x < 0)
            sprite.flipX = true;

        // Pausing stops only the following; the abilities and tier upgrades above still run.
        if (!GameManager.Instance.IsPause)
            FollowPlayer();

    }

    void HandleStandAbilities()
    {
        switch (standType)
        {
            case StandType.PhoenixRiffs:
                HandlePhoenixRiffsAbilities();
                break;
            case StandType.ShadowWhisper:
                HandleShadowWhisperAbilities();
                break;
            case StandType.ThunderRose:
                HandleThunderRoseAbilities();
                break;
            case StandType.DragonZeppelin:
                HandleDragonZeppelinAbilities();
                break;
            case StandType.QueenClock:
                HandleQueenClockAbilities();
                break;
        }
    }

    /// <summary>
    /// Phoenix Riffs reads projectiles 0 to 3 and delays 0 and 1. From tier 3, the wall is cast
    /// only on a frame with a left click.
    /// </summary>
    void HandlePhoenixRiffsAbilities()
    {
        if (currentTier >= 1)
        {
            ThrowAttack();
        }

        if (currentTier >= 2)
        {
            Regeneration();
        }

        if (currentTier >= 3)
        {
            if (Input.GetMouseButtonDown(0))
                CreateFireWall();
        }

        if (currentTier >= 4)
        {
            Explosion(6);
        }
    }

    /// <summary>
    /// Shadow Whisper reads projectiles 0 to 2 and delays 0 and 1. Tiers 3 and 4 start coroutines
    /// that clear their own flags, so each one repeats.
    /// </summary>
    void HandleShadowWhisperAbilities()
    {
        if (currentTier >= 1)
        {
            ThrowAttack();
        }

        if (currentTier >= 2)
        {
            ShadowSmoke();
        }

        if (currentTier >= 3)
        {
            if (!isShadowMode)
            {
                // Set at once, as for the black hole, so only one mode coroutine runs at a time.
                isShadowMode = true;
                StartCoroutine(ShadowModeOn());
            }
        }

        if (currentTier >= 4)
        {
            if (!isBlackHole)
            {
                StartCoroutine(ThrowBlackHole());
                isBlackHole = true;
            }
        }
    }

    /// <summary>
    /// Thunder Rose reads projectiles 0 to 2 and delays 0 and 1, and has no tier-4 ability.
    /// </summary>
    void HandleThunderRoseAbilities()
    {
        if (currentTier >= 1)
        {
            ThrowAttack();
        }

        if (currentTier >= 2)
        {
            ShockWave(6);
        }

        if (currentTier >= 3)
        {
            if (canAxel)
            {
                canAxel = false;
                StartCoroutine(ThrowAxel());
            }
        }
    }


    /// <summary>
    /// Dragon Zeppelin reads projectiles 0 to 2 and delays 0 to 3. Breath and roar pace themselves
    /// inside coroutines rather than per-frame timers.
    /// </summary>
    void HandleDragonZeppelinAbilities()
    {
        if (currentTier >= 1)
        {
            if (canBreath)
            {
                canBreath = false;
                StartCoroutine(DragonBreath());
            }
        }

        if (currentTier >= 2)
        {
            if (canRoar)
            {
                canRoar = false;
                StartCoroutine(DragonRoar());
            }
        }

        if (currentTier >= 3)
        {
            if (!isDragonMode)
            {
                // Set at once, as for the black hole, so only one mode coroutine runs at a time.
                isDragonMode = true;
                StartCoroutine(DragonModeOn());
            }
        }

        if (currentTier >= 4)
        {
            DragonExplosion(10);
        }
    }

    /// <summary>
    /// Queen Clock reads projectile 0 and delays 0 and 1.
    /// </summary>
    void HandleQueenClockAbilities()
    {
        if (currentTier >= 1)
        {
            ThrowAttack();
        }

        if (currentTier >= 2)
        {
            TimePaused();
        }

    }
    void FollowPlayer()
    {
        // Lerp covers a fraction speed * deltaTime of the remaining gap each frame, so the stand
        // eases in and slows near the point. Assigning a Vector2 sets z to 0.
        if (Vector2.Distance(transform.position, point.position) > minDistance)
        {
            transform.position = Vector2.Lerp(transform.position, point.position, (speed * Time.deltaTime));
        }
    }

    void ThrowAttack()
    {
        currDelay += Time.deltaTime;

        // The projectile spawns as a child of the stand. The timer is reset to zero rather than
        // reduced by the delay, so any overshoot past delay[0] is dropped.
        if (currDelay >= delay[0])
        {
            Instantiate(magicProjectile[0], transform);
            currDelay = 0;
        }
    }

    void Explosion(int magicCont)
    {
        currDelayUltimate += Time.deltaTime;
        if (currDelayUltimate >= delay[1])
        {
            // With magicCont 6 the projectiles go out every 60 degrees, each rotated 75 degrees
            // past its direction.
            for (int i = 0; i < magicCont; i++)
            {
                float angle = i * 360f / magicCont;
                Vector2 direction = Quaternion.Euler(0, 0, angle) * Vector2.up;
                Vector2 spawnPosition = (Vector2)transform.position + direction * 0.2f;
                GameObject fire = Instantiate(magicProjectile[1], spawnPosition, Quaternion.Euler(0, 0, angle + 75));
                // Scaled by the fixed physics step, not the frame time, so the speed does not
                // depend on the frame rate.
                fire.GetComponent<Rigidbody2D>().velocity = direction * (50f * Time.fixedDeltaTime);
            }
            currDelayUltimate = 0;
        }
    }

    void Regeneration()
    {
        // The countdown runs only while the player is hurt, and it starts from the serialized
        // currRegenerationTimer. Each time it drops below zero, a tenth of max health is passed to
        // SetCurrentHealth and the countdown restarts from regenerationTimer.
        if (PlayerBehaviour.Instance.GetCurrentHealth() < PlayerBehaviour.Instance.GetHealth())
        {
            currRegenerationTimer -= Time.deltaTime;
            if (currRegenerationTimer < 0)
            {
                PlayerBehaviour.Instance.SetCurrentHealth((PlayerBehaviour.Instance.GetHealth() * 0.1f));
                currRegenerationTimer = regenerationTimer;
            }
        }
    }

    void CreateFireWall()
    {
        GameObject wall = Instantiate(magicProjectile[2], transform.position, Quaternion.identity);

        // directionWall and numFireTrails are fields. A second wall cast while a trail coroutine
        // runs changes the direction and count that coroutine reads.
        directionWall = (targetMousePosition - transform.position).normalized;

        // Scaled by the fixed physics step, not the frame time, so the speed does not depend on
        // the frame rate.
        wall.GetComponent<Rigidbody2D>().velocity = directionWall * (80f * Time.fixedDeltaTime);

        Destroy(wall, 5f);

        float totalDistance = Vector3.Distance(transform.position, targetMousePosition);
        // Trails cover the distance to the cursor: 5 units with spacing 2 gives CeilToInt(2.5) = 3
        // trails, at 2, 4 and 6 units.
        numFireTrails = Mathf.CeilToInt(totalDistance / fireTrailSpacing);

        StartCoroutine(CreatFireWallTail());
    }

    IEnumerator CreatFireWallTail()
    {
        for (int i = 1; i <= numFireTrails; i++)
        {
            // Each trail is placed from the stand's position at that moment, so the trails follow
            // the stand as it moves during the half-second gaps.
            Vector3 trailPosition = transform.position + directionWall * (i * fireTrailSpacing);
            GameObject fire = Instantiate(magicProjectile[3], trailPosition, Quaternion.identity);
            Destroy(fire, 2f);
            yield return new WaitForSeconds(0.5f);
        }
    }

    void ShadowSmoke()
    {
        currDelayUltimate += Time.deltaTime;
        if (currDelayUltimate >= delay[1])
        {
            Instantiate(magicProjectile[1], transform);
            currDelayUltimate = 0;
        }
    }

    IEnumerator ThrowBlackHole()
    {
        // isBlackHole stays true through the 10-second wait, so at most one black hole is cast per
        // 10 seconds.
        GameObject blackHole = Instantiate(magicProjectile[2], transform.position, Quaternion.identity);
        blackHole.gameObject.GetComponent<Magic>().SetStandName(name);
        yield return new WaitForSeconds(10);
        isBlackHole = false;
    }

    /// <summary>
    /// One cycle runs 25 seconds of waiting, 5 seconds with shadow mode on, then 5 more seconds
    /// before the handler may start the next cycle: 35 seconds in all.
    /// </summary>
    IEnumerator ShadowModeOn()
    {
        yield return new WaitForSeconds(25);

        PlayerBehaviour.Instance.GetComponent<UpgradeController>().ShadowMode(10, 1000, true);

        isShadowMode = true;

        yield return new WaitForSeconds(5);

        StartCoroutine(ShadowModeOff());
    }

    IEnumerator ShadowModeOff()
    {
        PlayerBehaviour.Instance.GetComponent<UpgradeController>().ShadowMode(0, 0, false);

        yield return new WaitForSeconds(5);

        isShadowMode = false;
    }

    void ShockWave(int magicCont)
    {
        currDelayUltimate += Time.deltaTime;
        if (currDelayUltimate >= delay[1])
        {
            for (int i = 0; i < magicCont; i++)
            {
                float angle = i * 360f / magicCont;
                Vector2 direction = Quaternion.Euler(0, 0, angle) * Vector2.up;
                Vector2 spawnPosition = (Vector2)transform.position + direction * 0.6f;
                // With the count of 6 the handler passes, six waves sit 0.6 units out at 60-degree
                // steps. Each is shifted up 2 units, tilted 90 degrees about x, and lasts 2
                // seconds.
                GameObject shockWave = Instantiate(magicProjectile[1], spawnPosition + new Vector2(0, 2), Quaternion.Euler(90f,0,angle));
                Destroy(shockWave, 2);
            }
            currDelayUltimate = 0;
        }
    }

    /// <summary>
    /// canAxel is cleared before this starts and set again after 25 seconds, so one axel spawns per
    /// cycle, 15 seconds into it.
    /// </summary>
    IEnumerator ThrowAxel()
    {

        yield return new WaitForSeconds(15);

        Instantiate(magicProjectile[2], transform);

        yield return new WaitForSeconds(10);

        canAxel = true;
    }
    void DragonExplosion(int fireCont)
    {
        currDelayUltimate += Time.deltaTime;
        // Unlike the other ultimates this reads delay[2]. With the count of 10 passed in, the
        // fires sit 36 degrees apart, 0.4 units out, and each lasts 3 seconds.
        if (currDelayUltimate >= delay[2])
        {
            for (int i = 0; i < fireCont; i++)
            {
                float angle = i * 360f / fireCont;
                Vector2 direction = Quaternion.Euler(0, 0, angle) * Vector2.up;
                Vector2 spawnPosition = (Vector2)transform.position + direction * 0.4f;
                GameObject fire = Instantiate(magicProjectile[1], spawnPosition, Quaternion.identity);
                Destroy(fire, 3);
            }
            currDelayUltimate = 0;
        }
    }

    IEnumerator DragonBreath()
    {
        // Ten shots fire 0.1 seconds apart, followed by a pause of delay[0], so a cycle lasts
        // about 1 second plus delay[0].
        for (int i = 1; i <= numDragonBreath; i++)
        {
            Instantiate(magicProjectile[0], transform);

            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(delay[0]);

        canBreath = true;
    }

    IEnumerator DragonRoar()
    {
        // Three roars fire one second apart, each turned -90 degrees about x and removed after 2
        // seconds. A pause of delay[3] follows before canRoar allows the next cycle.
        for (int i = 0; i < numDragonRoar; i++)
        {
            GameObject fire = Instantiate(magicProjectile[2], transform);

            fire.transform.rotation = Quaternion.Euler(-90, 0, 0);

            Destroy(fire, 2f);

            yield return new WaitForSeconds(1f);
        }

        yield return new WaitForSeconds(delay[3]);

        canRoar = true;
    }

    /// <summary>
    /// This is the same 35-second cycle as shadow mode, but it calls DragonMode.
    /// </summary>
    IEnumerator DragonModeOn()
    {
        yield return new WaitForSeconds(25);

        PlayerBehaviour.Instance.GetComponent<UpgradeController>().DragonMode(10, 100, true);

        isDragonMode = true;

        yield return new WaitForSeconds(5);

        StartCoroutine(DragonModeOff());
    }

    IEnumerator DragonModeOff()
    {
        PlayerBehaviour.Instance.GetComponent<UpgradeController>().DragonMode(0, 0, false);

        yield return new WaitForSeconds(5);

        isDragonMode = false;
    }

    public void TimePaused()
    {
        // Once the timer reaches delay[1], the coroutine sets the pause flag and shows the volume;
        // later frames keep adding time but do not restart it while the flag is set. After 5
        // seconds the coroutine zeroes the timer. The next frame then takes the else branch, which
        // clears the flag and hides the volume until delay[1] is reached again.
        currDelayUltimate += Time.deltaTime;

        if (currDelayUltimate >= delay[1])
        {
            if (PlayerBehaviour.Instance.GetComponent<UpgradeController>().IsTimePaused == false)
                StartCoroutine(TimePausedCoroutine());
        }
        else
        {
            PlayerBehaviour.Instance.GetComponent<UpgradeController>().IsTimePaused = false;
            HudManager.Instance.TimePausedVolume.SetActive(false);
        }
    }
    IEnumerator TimePausedCoroutine()
    {
        PlayerBehaviour.Instance.GetComponent<UpgradeController>().IsTimePaused = true;
        timePausedParticle.Play();
        HudManager.Instance.TimePausedVolume.SetActive(true);
        yield return new WaitForSeconds(5);
        currDelayUltimate = 0;
    }

    public void UpgradeStand()
    {
        // The tier rises by at most one per frame: with CardTier 3 and tier 1, tier 2 unlocks on
        // one frame and tier 3 on the next.
        if (currentTier < CardTier)
        {
            currentTier += 1;
        }
    }


}
