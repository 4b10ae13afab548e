/*
 * On the EnemyBehaviour of every enemy staying in its trigger, calls Pulled with this object, only
 * when magicName is exactly BlackHole.
 */
using UnityEngine;

public class MagicGameObject : MonoBehaviour
{
    [SerializeField] private string magicName;

    private void OnTriggerEnter2D(Collider2D collision)
    {
       
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy") && magicName == "BlackHole") collision.gameObject.GetComponent<EnemyBehaviour>().Pulled(gameObject);
    }
}
