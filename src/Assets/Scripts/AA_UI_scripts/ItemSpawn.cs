using UnityEngine;

public class ItemSpawn : MonoBehaviour {

    public AccessoryButton accButtonPrefab;
    public int player;
	// Use this for initialization
	void Start () {
	    for(int i = 0; i < 4; i++)
        {
            var button = accButtonPrefab.Spawn(transform, new Vector3(i - 5.5f + i * 0.1f, -2.3f, 0));
            button.accessoryNumber = i;
            button.transform.localScale *= 0.5f;
            button.player = player;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
