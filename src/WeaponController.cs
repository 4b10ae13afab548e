/*
 * At Start, when canUseWeapon is set, instantiates each weapon prefab in the list as a child of
 * this object, in list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponController : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private List<GameObject> weapons;
    [SerializeField] private bool canUseWeapon = true;

    void Start()
    {
        if(canUseWeapon)
        {
            foreach (GameObject weapon in weapons)
            {
                Instantiate(weapon, transform);
            }
        }
    }
}
