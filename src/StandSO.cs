/*
 * Asset holding a stand's type, its normal and shiny animator controllers, and the projectile
 * prefabs and delays that StandBehaviour copies in order when it starts.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Stand", menuName = "ScriptableObjects/New Stand", order = 1)]
public class StandSO : ScriptableObject
{
    [Header("Stats")]
    public StandBehaviour.StandType standType;


    [Header("Animation")]
    public RuntimeAnimatorController controller;
    public RuntimeAnimatorController controllerShiny;
    public List<GameObject> magicProjectiles = new List<GameObject>();
    public List<float> delays = new List<float>();

}
