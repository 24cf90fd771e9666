/*
 * Reads the keyboard for the player number set on this instance and forwards presses to the
 * GameServer for offline play or to the GameClient online, both taken from the object tagged
 * GameController.
 */
using UnityEngine;

public class InputHandler : MonoBehaviour {

	public int player;
	private GameServer gs;
	private GameClient gc;

	// Use this for initialization
	void Start () {
		gs = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameServer> ();
		gc = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameClient> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (NetworkHandler.instance.playOffline == true) {
			if (gs.gameOver == false && gs.started == true) {
				// Offline both players share one keyboard, and keys are ignored before the round
				// starts, after it ends, or while the player's exhaustDelay is above zero. Block
				// keys are polled with GetKey, so blockDown is called every frame they are held.
				if (player == 1 && gs.exhaustDelay1 <= 0.0f) {
					if ((Input.GetKeyDown (KeyCode.Y) || Input.GetKeyDown (KeyCode.Z) || Input.GetKeyDown (KeyCode.A))) {
						gs.attackPressed (player);
					}
					if ((Input.GetKey (KeyCode.X) || Input.GetKey (KeyCode.S))) {
						gs.blockDown (player);
					}
					if ((Input.GetKeyUp (KeyCode.X) || Input.GetKeyUp (KeyCode.S))) {
						gs.blockUp (player);
					}
				}
				if (player == 2 && gs.exhaustDelay2 <= 0.0f) {
					if ((Input.GetKeyDown (KeyCode.N) || Input.GetKeyDown (KeyCode.K))) {
						gs.attackPressed (player);
					}
					if ((Input.GetKey (KeyCode.M) || Input.GetKey (KeyCode.L))) {
						gs.blockDown (player);
					}
					if ((Input.GetKeyUp (KeyCode.M) || Input.GetKeyUp (KeyCode.L))) {

						gs.blockUp(player);
					}
				}
			}
		} else {
			// Online only player 1 is read, and block uses GetKeyDown so each press sends one
			// BlockDown message.
			if (gc.gameOver == false && gc.started == true && player == 1 && gc.exhaustDelay1 <= 0.0f) {
				if ((Input.GetKeyDown (KeyCode.Y) || Input.GetKeyDown (KeyCode.Z))) {
					gc.attackPressed (player);
				}
				if ((Input.GetKeyDown (KeyCode.X))) {
					gc.blockDown (player);
				}
				if ((Input.GetKeyUp (KeyCode.X))) {
					gc.blockUp (player);
				}
			}
		}

	}
}
