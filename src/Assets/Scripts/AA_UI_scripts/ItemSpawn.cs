using UnityEngine;

public class ItemSpawn : MonoBehaviour {

    public AccessoryButton accButtonPrefab;
    public int player;
	// Use this for initialization
	void Start () {
	    for(int i = 0; i < 4; i++)
        {
            var go = accButtonPrefab.Spawn(transform, new Vector3(i - 5.5f + i * 0.1f, -2.3f, 0));
            go.accessoryNumber = i;
            go.transform.localScale *= 0.5f;
            go.player = player;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
