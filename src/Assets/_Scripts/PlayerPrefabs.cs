/*
 * Calls CreatePool with 5 on the blood and block prefabs that AnimatorHandler spawns on hits.
 */
using UnityEngine;

public class PlayerPrefabs : MonoBehaviour {

    public GameObject blood;
    public GameObject block;

	// Use this for initialization
	void Start ()
    {
        blood.CreatePool(5);
        block.CreatePool(5);
    }
	
}
