/*
 * Holds two perk ids per player and a skill mode that decides where they come from: mode 0 gives
 * no perks, mode 1 lets players pick them through setPerk and saves them in PlayerPrefs, and mode
 * 2 draws them at random. The mode is stored in PlayerPrefs under "skillMode", and the switch
 * object at the mode's index is the only one left active. The query methods let other code ask
 * whether a player holds a given perk id.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerPerks : MonoBehaviour {
	
	public List<int> player1Perks;
	public List<int> player2Perks;

	/// <summary>
	/// Count of each player's picks in mode 1; its parity chooses which slot the next pick replaces
	/// once both slots are full.
	/// </summary>
	int last1 = 0, last2 = 0;

	public int skillMode = 0;

	public PerkControl[] switches;
	public AudioClip changeSkillset, changeSkill;

	private AudioHandler audioHandler;

	void Start() {
		player1Perks = new List<int>(2);
		player2Perks = new List<int>(2);

		skillMode = PlayerPrefs.GetInt("skillMode");
		// Decremented because increaseSkillMode adds one back, which reapplies the saved mode's
		// setup. A saved 2 goes to 1 and back to 2, rolling random perks; a missing key reads 0,
		// goes to -1 and returns to 0.
		skillMode--;

		audioHandler = GameObject.FindGameObjectWithTag("AudioHandler").GetComponent<AudioHandler>();
		increaseSkillMode();
		if (skillMode == 1)
			loadSkills ();
	}

	public void reset() {
		if (skillMode == 2)
			randomizeSkills ();
	}

	/// <summary>
	/// Cycles 0, 1, 2, 0 and saves the result; switches needs at least three entries.
	/// </summary>
	public void increaseSkillMode() {
		skillMode++;
		audioHandler.playClip(changeSkillset);
		if (skillMode > 2)
			skillMode = 0;

		if (skillMode == 0) {
			player1Perks.Clear();
			player2Perks.Clear();
		} else if (skillMode == 1) {
			player1Perks.Clear();
			player2Perks.Clear();
		} else if (skillMode == 2)
			randomizeSkills ();

		PlayerPrefs.SetInt("skillMode", skillMode);
		for (int i = 0; i < 3; i++)
			switches[i].gameObject.SetActive(false);
		switches [skillMode].gameObject.SetActive (true);
	}

	void Update() {
		// The field is reloaded each frame, so keys 1 to 3 take effect through the saved value;
		// unlike increaseSkillMode, they leave the switch objects unchanged.
		skillMode = PlayerPrefs.GetInt("skillMode");
		if (Input.GetKeyDown(KeyCode.Alpha1)) {
			PlayerPrefs.SetInt("skillMode", 0);
			player1Perks.Clear();
			player2Perks.Clear();
		}
		if (Input.GetKeyDown(KeyCode.Alpha2)) { 
			PlayerPrefs.SetInt("skillMode", 1);
			player1Perks.Clear();
			player2Perks.Clear();
		}
		if (Input.GetKeyDown(KeyCode.Alpha3)) {
			PlayerPrefs.SetInt("skillMode", 2);
			randomizeSkills();
		}
	}

	private void loadSkills() {
		// If either player's two saved slots are equal, nothing is loaded for either player; unset
		// keys both read 0, so they also load nothing.
		if ((PlayerPrefs.GetInt("p1skill0") == PlayerPrefs.GetInt("p1skill1")) ||
		   PlayerPrefs.GetInt("p2skill0") == PlayerPrefs.GetInt("p2skill1"))
			return;
		player1Perks.Add(PlayerPrefs.GetInt("p1skill0"));
		player1Perks.Add(PlayerPrefs.GetInt("p1skill1"));
		player2Perks.Add(PlayerPrefs.GetInt("p2skill0"));
		player2Perks.Add(PlayerPrefs.GetInt("p2skill1"));
	}
	
	/// <summary>
	/// Pads both lists to two entries and draws ids 0 to 4, since the integer Random.Range excludes
	/// its upper bound. The second draw repeats until it differs from the first.
	/// </summary>
	public void randomizeSkills() {
		while (player1Perks.Count < 2)
			player1Perks.Add (0);
		while (player2Perks.Count < 2)
			player2Perks.Add (0);
		player1Perks[0] = Random.Range(0,5);
		player2Perks[0] = Random.Range(0,5);
		do {
			player1Perks[1] = Random.Range(0,5);
		} while (player1Perks[1] == player1Perks[0]);
		do {
			player2Perks[1] = Random.Range(0,5);
		} while (player2Perks[1] == player2Perks[0]);
	}
	
	/// <summary>
	/// Acts only in mode 1. A perk not yet held is added while fewer than two are held; otherwise
	/// it replaces slot 0 or slot 1 in turn. A perk already held is removed.
	/// </summary>
	public void setPerk(PerkSwitch perk) {
		if (skillMode == 1) {
			audioHandler.playClip(changeSkill);
			if (perk.playerNumber == 1) {
				if (player1Perks.Count < 2 && !player1Perks.Contains(perk.perkNumber)) { //wants to set first or second perk
					player1Perks.Add(perk.perkNumber);
					if (last1 == 0)
						PlayerPrefs.SetInt("p1skill0", perk.perkNumber);
					else
						PlayerPrefs.SetInt("p1skill1", perk.perkNumber);
					last1++;
				} else if (!player1Perks.Contains(perk.perkNumber)) {
					// Example: picks 3 then 1 fill both slots and leave last1 at 2; picking 4 then
					// replaces slot 0 (last1 becomes 3), and picking 0 next replaces slot 1.
					if (last1 % 2 == 0) {
						player1Perks[0] = perk.perkNumber;
						PlayerPrefs.SetInt("p1skill0", perk.perkNumber);
					} else {
						player1Perks[1] = perk.perkNumber;
						PlayerPrefs.SetInt("p1skill1", perk.perkNumber);
					}
					last1++;
				} else { //perk was already in list; an unfinished pick is saved as two equal slots, which load as none
					player1Perks.Remove(perk.perkNumber);
					// last1 follows the remaining count, so the next new pick is saved to the free
					// slot: after one of two perks is removed, last1 is 1 and the next pick goes
					// to p1skill1.
					last1 = player1Perks.Count;
					PlayerPrefs.SetInt("p1skill0", last1 > 0 ? player1Perks[0] : perk.perkNumber);
					PlayerPrefs.SetInt("p1skill1", PlayerPrefs.GetInt("p1skill0"));
				}
			} else {
				if (player2Perks.Count < 2 && !player2Perks.Contains(perk.perkNumber)) { //wants to set first or second perk
					player2Perks.Add(perk.perkNumber);
					if (last2 == 0)
						PlayerPrefs.SetInt("p2skill0", perk.perkNumber);
					else
						PlayerPrefs.SetInt("p2skill1", perk.perkNumber);
					last2++;
				} else if (!player2Perks.Contains(perk.perkNumber)) {
					if (last2 % 2 == 0) {
						player2Perks[0] = perk.perkNumber;
						PlayerPrefs.SetInt("p2skill0", perk.perkNumber);
					} else {
						player2Perks[1] = perk.perkNumber;
						PlayerPrefs.SetInt("p2skill1", perk.perkNumber);
					}
					last2++;
				} else { //perk was already in list; an unfinished pick is saved as two equal slots, which load as none
					player2Perks.Remove(perk.perkNumber);
					last2 = player2Perks.Count;
					PlayerPrefs.SetInt("p2skill0", last2 > 0 ? player2Perks[0] : perk.perkNumber);
					PlayerPrefs.SetInt("p2skill1", PlayerPrefs.GetInt("p2skill0"));
				}
			}
		}
	}

	/// <summary>
	/// Each query checks one fixed perk id: 0 here, then 1, 2, 3 and 4 below; any player value
	/// other than 1 reads player 2's list.
	/// </summary>
	public bool dmgPerk(int player) {
		if (player == 1)
			return player1Perks.Contains (0);
		else
			return player2Perks.Contains (0);
	}
	
	public bool defPerk(int player) {
		if (player == 1)
			return player1Perks.Contains (1);
		else
			return player2Perks.Contains (1);
	}
	
	public bool critPerk(int player) {
		if (player == 1)
			return player1Perks.Contains (2);
		else
			return player2Perks.Contains (2);
	}
	
	public bool regPerk(int player) {
		if (player == 1)
			return player1Perks.Contains (3);
		else
			return player2Perks.Contains (3);
	}
	
	public bool hpPerk(int player) {
		if (player == 1)
			return player1Perks.Contains (4);
		else
			return player2Perks.Contains (4);
	}
	
	public bool checkManual(int player, int perk) {
		if (player == 1)
			return player1Perks.Contains (perk);
		else
			return player2Perks.Contains (perk);
	}
}
