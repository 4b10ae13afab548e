/*
 * Spawns waves of enemies at spawn points while the player is inside this object's trigger. After
 * an initial delay, a timer runs while no tracked enemy remains. When the timer passes
 * delaySpawnTimer, a coroutine spawns at each point with a chance that grows with game time. A
 * special enemy has its own timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnerController : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private List<GameObject> enemies = new List<GameObject>();
    [SerializeField] private List<GameObject> currentEnemies = new List<GameObject>();
    [SerializeField] private List<Transform> spawners = new List<Transform>();

    [Header("Timer")]
    [SerializeField] private float zumbiSpecialCurrTimer = 0.0f;
    [SerializeField] private float zumbiSpecialTimer = 10f;
    [SerializeField] private float delaySpawnCurrTimer = 0.0f;
    [SerializeField] private float delaySpawnTimer = 2f;
    [SerializeField] private float respawnDelay = 10f;
    [SerializeField] private float initialSpawnDelay = 5f;
    [SerializeField] private bool canInitialSpawn = false;

    [SerializeField] private float nextThreshold = 30f;
    [SerializeField] private int spawnIndexTimer = 1;
    /// <summary>
    /// Each threshold crossing raises the spawn index and moves the next threshold this many
    /// seconds later.
    /// </summary>
    [SerializeField] private const float incrementValue = 30f;

    [SerializeField] private bool canSpawn = false;
    [SerializeField] private bool canSpecialEnemy = false;
    private bool initialSpawnDone = false;
    private bool playerInRange = false;

    private void Start()
    {
        StartCoroutine(InitialSpawnDelay());
    }

    private void Update() 
    {
        if (canInitialSpawn && playerInRange)
        {
            // The respawn timer runs only after the last tracked enemy is gone and while the
            // player is in range; leaving keeps its value.
            if (currentEnemies.Count == 0)
                delaySpawnCurrTimer += Time.deltaTime;

            RemoveDeadEnemies();
            DelaySpawn();
        }

    }

    IEnumerator InitialSpawnDelay() {
        yield return new WaitForSeconds(initialSpawnDelay);
        canInitialSpawn = true;
    }

    private int TimeIndexSpwan()
    {
        // At most one step per call. With GameTimer 65 and threshold 30, one call gives index 2
        // and threshold 60, and the next gives 3 and 90.
        if (GameManager.Instance.GameTimer >= nextThreshold)
        {
            spawnIndexTimer++;
            nextThreshold += incrementValue;
        }

        return spawnIndexTimer;
    }


    private void DelaySpawn()
    {
        if (delaySpawnCurrTimer > delaySpawnTimer && currentEnemies.Count == 0)
        {
            canSpawn = true;
            delaySpawnCurrTimer = 0;
            StartCoroutine(SpawnEnemiesWithDelay());
        }
    }

    private IEnumerator SpawnEnemiesWithDelay() {
        for (int i = 0; i < spawners.Count; i++) {
            // Range(0, 10) gives 0 to 9, so the chance is (index + 1) in 10: 20% at index 1 and
            // certain from index 9.
            if(Random.Range(0, 10) <= TimeIndexSpwan())
            {
            GameObject newEnemy = Instantiate(enemies[0], spawners[i].transform.position, Quaternion.identity);
            currentEnemies.Add(newEnemy);
            // The wait follows only a spawn, so skipped points add no delay.
            yield return new WaitForSeconds(Random.Range(0.5f, 1f));
            }
        }
        canSpawn = false;
        initialSpawnDone = true; 
        // Later waves wait respawnDelay instead of the shorter first delay.
        delaySpawnTimer = respawnDelay;

    }

    private void SpawningSpecialEnemy()
    {
        zumbiSpecialCurrTimer += Time.deltaTime;

        if (zumbiSpecialCurrTimer >= zumbiSpecialTimer)
        {
            for (int i = 0; i < spawners.Count; i++)
            {
                // Each point gets a 50% roll, and the first success spawns one special enemy and
                // ends the pass. The timer resets even if none spawned, and special enemies are
                // not tracked, so they never hold back waves.
                if (Random.Range(0, 10) < 5)
                {
                    Instantiate(enemies[1], spawners[i].transform.position, Quaternion.identity);
                    zumbiSpecialCurrTimer = 0.0f;
                    return;
                }
            }
            zumbiSpecialCurrTimer = 0.0f;
        } 
    }


    private void RemoveDeadEnemies()
    {
        // Walking backward keeps RemoveAt from skipping entries, and Unity's null check also
        // catches enemies destroyed elsewhere.
        for(int i = currentEnemies.Count - 1; i >= 0; i-- )
        {
            if (currentEnemies[i] == null || currentEnemies[i].GetComponent<EnemyBehaviour>().GetCurrentHealth() <= 0)
            {
                Destroy(currentEnemies[i]);
                currentEnemies.RemoveAt(i);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.tag == "Player") {
            playerInRange = true;
            // Before the first wave, this presets the timer to initialSpawnDelay, which with the
            // default values is above delaySpawnTimer, so the first wave starts at once.
            if (!initialSpawnDone)
                delaySpawnCurrTimer = initialSpawnDelay;
        }
    }
    void OnTriggerExit2D(Collider2D collision) {
        if (collision.gameObject.tag == "Player") {
            playerInRange = false;
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            if (canSpecialEnemy)
                SpawningSpecialEnemy();
        }
    }
}
