/*
 * Breakable box: each bullet entering its trigger removes one health. At zero the box either
 * spawns a mimic or scatters coins in an even ring, then destroys itself. Each coin eases out to
 * its ring position over two timed phases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WoodenBox : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private GameObject coinPrefab;
    [SerializeField] private int numberOfCoins;
    [SerializeField] private GameObject mimicPrefab;

    [Header("Status")] 
    [SerializeField] private float currentDamage;
    [SerializeField] private float health;
    [SerializeField] private float currentHealth;
    [SerializeField] private ManagerAnimation anim;

    [SerializeField] private float spawnRadius = 1f;
    [SerializeField] private float coinSpeed = 5f;
    [SerializeField] private float coinFinalFallTime = 0.5f; 

    [Header("Setings")]
    [SerializeField] private float mimicChance = 0.2f;

    void Start()
    {
        // Range with ints excludes the max, so 5 to 9 coins; this replaces any inspector value.
        numberOfCoins = Random.Range(5, 10);
        anim = gameObject.GetComponent<ManagerAnimation>();
        currentHealth = health;
    }

    public void BreakBox()
    {
        // With mimicChance 0.2, about one box in five becomes a mimic and drops no coins.
        if (Random.value < mimicChance)
        {
            Instantiate(mimicPrefab, transform.position, Quaternion.identity);
        }
        else
        {
            for (int i = 0; i < numberOfCoins; i++)
            {
                // Even spacing: 6 coins sit 60 degrees apart.
                float angle = i * Mathf.PI * 2 / numberOfCoins;
                // An offset of spawnRadius length from the box, where MoveCoin ends the coin.
                Vector3 finalPosition = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * spawnRadius;
                GameObject coin = Instantiate(coinPrefab, transform.position, Quaternion.identity);
                // The move runs on the coin, so it outlives the box destroyed below.
                coin.GetComponent<Coin>().StartCoroutine(MoveCoin(coin, finalPosition));
            }
        }
           

        Destroy(gameObject);
    }

    IEnumerator MoveCoin(GameObject coin, Vector3 finalPosition)
    {
        Vector3 startPosition = coin.transform.position;
        Vector3 initialTargetPosition = startPosition + finalPosition.normalized * spawnRadius;

        
        float time = 0;
        while (time < 1)
        {
            // The first phase lasts 1 / coinSpeed seconds, which is 0.2 at speed 5.
            time += Time.deltaTime * coinSpeed;
            coin.transform.position = Vector3.Lerp(startPosition, initialTargetPosition, time);
            yield return null;
        }

        time = 0;
        while (time < 1)
        {
            // The second phase lasts coinFinalFallTime seconds. Lerp clamps its factor, so going
            // past 1 on the last frame does not overshoot the position.
            time += Time.deltaTime / coinFinalFallTime;

            coin.transform.position = Vector3.Lerp(initialTargetPosition, startPosition + finalPosition, time);
            yield return null;
        }

        // Snaps the coin to the exact end point after the timed phases.
        coin.transform.position = startPosition + finalPosition;
    }

    private void UpdateHealth()
    {
        if(currentHealth <= 0)
        {
            BreakBox();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // A broken box takes no more hits, so two bullets in one frame break it once.
        if (collision.gameObject.tag == "Bullet" && currentHealth > 0) 
        {
            // Every bullet deals 1, so a box with health 3 breaks on the third bullet.
            currentDamage = 1f;
            anim.SetBool("hit", true);
            currentHealth -= currentDamage;
            UpdateHealth();
        }
    }
}
