/*
 * Forwards a player touch to the EnemySpecialBehaviour that cast this spell; SetCaster must run
 * before any trigger.
 */
using UnityEngine;

public class EnemyProjectile : MonoBehaviour
{
    private EnemySpecialBehaviour caster;

    public void SetCaster(EnemySpecialBehaviour caster)
    {
        this.caster = caster;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            caster.ActivatePoisonEffect(transform.position, gameObject);
        }
    }
}
