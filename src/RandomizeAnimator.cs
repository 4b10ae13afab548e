/*
 * Gives each object a random animator controller and a random sprite from its lists at Start, so
 * copies of one prefab can look different.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomizeAnimator : MonoBehaviour
{
    [Header("Animator")]
    [SerializeField] private List<RuntimeAnimatorController> controller= new List<RuntimeAnimatorController>();

    [Header("Sprites")]
    [SerializeField] private List<Sprite> sprites = new  List<Sprite>();

    [SerializeField] private Sprite currentSprite;
   

    void Start()
    {
        // An empty list leaves the existing controller or sprite in place.
        if(controller.Count != 0)
        GetComponent<Animator>().runtimeAnimatorController = controller[Random.Range(0, controller.Count)];

        if (sprites.Count != 0)
        {
            currentSprite = sprites[Random.Range(0, sprites.Count)];
            GetComponent<SpriteRenderer>().sprite = currentSprite;
        }
    }

   
}
