using UnityEngine;

/// <summary>
/// Per-player values; NetworkHandler sets stamina from server messages.
/// </summary>
public class Stats : MonoBehaviour {
	
	public int playerNumber;
	public float health;
	public float stamina;

	// Use this for initialization
	void Start() {}
	
	// Update is called once per frame
	void Update() {}
	
}
