/*
 * Picks one animator controller at random at Start and gives it to every wall object, so all walls
 * of this spawner animate alike; each wall needs an Animator.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnerRandomizeAnimator : MonoBehaviour
{
    [SerializeField] private List<GameObject> wall = new List<GameObject>();

    [SerializeField] private List<RuntimeAnimatorController> controller = new List<RuntimeAnimatorController>();

    private RuntimeAnimatorController currentRuntime;
    void Start()
    {
        currentRuntime = controller[Random.Range(0, controller.Count)];

        for (int i = 0; i < wall.Count; i++) 
        {
            wall[i].GetComponent<Animator>().runtimeAnimatorController = currentRuntime;
        }

    }
}
