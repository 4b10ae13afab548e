/*
 * Moves a projectile, ends it after a set lifetime, and on a solid hit can split it into a ring of
 * fragments, bounce it back, or spawn fire around it. The fragment, bounce and fire counts are
 * read from the player's UpgradeController at each hit. Upgrades bought while a bullet is in
 * flight therefore take effect on its next contact.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private float spd;
    [SerializeField] private float TimerBullet;
    private float currTimer;

    [Header("Fragmentation")]
    [SerializeField] private GameObject bulletFragmentation;
    [SerializeField] private bool isFraction;
    int fragCount;

    [Header("Rebound")]
    [SerializeField] private int maxRebound;
    [SerializeField] private int reboundCont;
    [SerializeField] private bool isRebound;

    [Header("FireBullet")]
    [SerializeField] private GameObject fireBullet;

    bool isFire;

    [SerializeField]
    int fireCount;

    private void Update()
    {
        // Fragments move by the Rigidbody2D velocity set when they spawn, so only the main bullet
        // is translated here.
        if (!isFraction)
        {
            transform.Translate(Vector3.right * Time.deltaTime * spd);
        }
        currTimer += Time.deltaTime;
        // The lifetime ends the bullet whether or not it has hit anything.
        if (currTimer >= TimerBullet)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        // Any tag not in this list counts as a solid hit, enemies included.
        if(coll.gameObject.tag != "Player" && coll.gameObject.tag != "Bullet" && coll.gameObject.tag != "Coletable"
            && coll.gameObject.tag != "Stand" && coll.gameObject.tag != "Contemptible")
        {

            if (!isFraction)
            {
                fragCount = PlayerBehaviour.Instance.GetComponent<UpgradeController>().GetFragmentationBullet();
                if (fragCount > 0)
                {
                    for (int i = 0; i < fragCount; i++)
                    {
                        // Fragments are spread evenly. With fragCount 4 the angles are 0, 90, 180
                        // and 270 degrees, and each fragment spawns 0.2 units out from the hit
                        // point.
                        float angle = i * 360f / fragCount;
                        Vector2 direction = Quaternion.Euler(0, 0, angle) * Vector2.up;
                        Vector2 spawnPosition = (Vector2)transform.position + direction * 0.2f;
                        GameObject fragBullet = Instantiate(bulletFragmentation, spawnPosition, Quaternion.identity);
                        fragBullet.GetComponent<Rigidbody2D>().velocity = direction * spd;
                    }
                }
            }

            maxRebound = PlayerBehaviour.Instance.GetComponent<UpgradeController>().GetReboundBullet();

            // With maxRebound 2, the first two hits bounce (the count goes 0 to 1, then 1 to 2)
            // and the third hit destroys the bullet.
            if (reboundCont < maxRebound)
            {
                isRebound = true;
                // Negating spd reverses the Translate direction, and a fragment's velocity is
                // reversed with it. reboundCont counts how many bounces are used.
                spd *= -1;
                if (isFraction) GetComponent<Rigidbody2D>().velocity *= -1;
                reboundCont += 1;
            }
            else if (reboundCont >= maxRebound)
            {
                isRebound = false;
            }


            if (isRebound == false)
            {
                Destroy(this.gameObject, 0.01f);
            }
        }   
        
        // This check sits outside the block above, so fire still spawns on the hit that destroys
        // the bullet.
        if (coll.CompareTag("Enemy"))
        {
            fireCount = PlayerBehaviour.Instance.GetComponent<UpgradeController>().GetFireBullet(); 
            if(fireCount > 0)
            {
                for(int i = 0; i < fireCount; i++)
                {
                    float angle = i * 360f / fireCount;
                    Vector2 direction = Quaternion.Euler(0, 0, angle) * Vector2.up;
                    Vector2 spawnPosition = (Vector2)transform.position + direction * 0.2f;
                    GameObject fire = Instantiate(fireBullet, spawnPosition, Quaternion.identity);
                    Destroy(fire, 3);
                }
            }
        }
    }
}
