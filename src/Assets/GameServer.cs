/*
 * Resolves a two-player fight locally for offline play, keeping each player's state in paired
 * fields suffixed 1 and 2. InputHandler calls attackPressed, blockDown and blockUp; a punch spends
 * stamina and starts a 0.2-second attack delay, and when lowerCooldowns sees it expire it calls
 * takeDamage on the opponent, which chooses between a hit and a block. Hits roll damage, apply
 * perks, count combos and report them to the CounterCont in bell, and a knockout sets gameOver,
 * after which checkEnd resets the round three seconds later. Update also drains stamina while
 * blocking, refills stamina and health, and clears combos five seconds after the last hit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameServer : MonoBehaviour {

	public Transform player1;
	public Transform player2;
	public Stats p1Stats;
	public Stats p2Stats;
	public PlayerPerks perks;

	public int headPiece1;
	public int headPiece2;

	public int soundPack1;
	public int soundPack2;

	private AnimatorHandler p1Handler;
	private AnimatorHandler p2Handler;

	private CameraShake camShake;

	public float attackTimer1;
	public float attackTimer2;
	public float damageTimer1;
	public float damageTimer2;
	private float attackDelay1;
	private float attackDelay2;
	public float startTimer;

	private bool blocking1;
	private bool blocking2;

	private float staminaDelay1;
	private float staminaDelay2;
	public float exhaustDelay1;
	public float exhaustDelay2;

	private float gameOverTimer;
	public ControlsShake controlsShake;
	public bool gameOver;
	public bool started;

	public int score1;
	public int score2;

	public List<int> accessoriesUnlocked1;
	public List<int> accessoriesUnlocked2;

	public CounterCont bell;
	/// <summary>
	/// attCombo counts a player's consecutive landed hits and is cleared when that player is hit or
	/// comboTimer runs out; defCombo counts consecutive blocks and is cleared when that player is
	/// hit.
	/// </summary>
	private int attCombo1;
	private int attCombo2;
	private int defCombo1;
	private int defCombo2;
	private float comboTimer;

	/// <summary>
	/// Only sets enabled for offline play; nothing here disables the component when online.
	/// </summary>
	private void Awake () {
		if (NetworkHandler.instance.playOffline == true) {
			enabled = true;
		}
	}

	// Use this for initialization
	void Start () {

		// Both Stats components must be on this object, the first for player 1 and the second for
		// player 2.
		p1Stats = GetComponents<Stats> ()[0];
		p2Stats = GetComponents<Stats> () [1];
		p1Handler = player1.GetComponent<AnimatorHandler> ();
		p2Handler = player2.GetComponent<AnimatorHandler> ();
		camShake = GameObject.FindGameObjectWithTag ("CameraShaker").GetComponent<CameraShake> ();
		started = false;
		startTimer = 3.0f;
		score1 = 0;
		score2 = 0;

		// Both unlock lists start with the values 0 to 3.
		accessoriesUnlocked1 = new List<int>();
		accessoriesUnlocked2 = new List<int>();
		for(int i = 0; i < 4; i++){
			accessoriesUnlocked1.Add(i);
			accessoriesUnlocked2.Add(i);
		}

		CharSettings cs = GameObject.FindGameObjectWithTag ("CharSelect").GetComponent<CharSettings> ();
		headPiece1 = cs.acc1;
		headPiece2 = cs.acc2;

		PlayerPrefs.SetInt ("menu", 0);
	}
	
	// Update is called once per frame
	void Update () {
		lowerCooldowns ();
		burnStamina ();
		chargeStamina ();
		chargeHealth ();
		checkEnd ();

		// Application.LoadLevel with loadedLevel restarts the current scene from scratch, so all
		// round and score state here is rebuilt by Start.
		if (Input.GetKeyDown (KeyCode.R) || Input.GetKeyDown (KeyCode.F5)) {
			Application.LoadLevel(Application.loadedLevel);
		}
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.LoadLevel("menu");
		}

		// Each landed hit restarts comboTimer at five seconds, so combos are cleared five seconds
		// after the last hit.
		if (comboTimer > 0.0f) {
			comboTimer -= Time.deltaTime;
			if (comboTimer <= 0.0f) {
				resetCombo();
			}
		}

	}

	/// <summary>
	/// A punch needs both the attack and damage timers to have expired. The 20 stamina is spent
	/// first and the punch goes ahead only if the result is zero or above: from 20 it goes to 0 and
	/// succeeds, from 15 it goes to -5, is clamped to 0 and the player is exhausted for 0.85
	/// seconds. A successful punch lands 0.2 seconds later through attackDelay and blocks further
	/// punches for 0.32 seconds.
	/// </summary>
	public void attackPressed(int player) {
		if (player == 1 && canAttack (1)) {
			reduceStamina (1, 20.0f);
			controlsShake.shakeP1 ();
			if (p1Stats.stamina >= 0.0f) {
				attackDelay1 = 0.2f;
				p1Handler.attackSuccessful ();
				attackTimer1 = 0.32f;
			} else {
				p1Stats.stamina = 0.0f;
				p1Handler.exhaust ();
				exhaustDelay1 = 0.85f;
			}
		} else if (player == 2 && canAttack (2)) {
			reduceStamina (2, 20.0f);
			controlsShake.shakeP2 ();
			if (p2Stats.stamina >= 0.0f) {
				attackDelay2 = 0.2f;
				p2Handler.attackSuccessful ();
				attackTimer2 = 0.32f;
			} else {
				p2Stats.stamina = 0.0f;
				p2Handler.exhaust ();
				exhaustDelay2 = 0.85f;
			}
		}
	}

	private void stopBlock(int player) {
		if (player == 1) {
			blocking1 = false;
			p1Handler.stopBlocking ();
		} else {
			blocking2 = false;
			p2Handler.stopBlocking ();
		}
	}

	public void blockDown(int player) {
		// Blocking is gated by canAttack, so no guard can be raised while recovering from a punch
		// or a hit. InputHandler calls this every frame the key is held, so startBlocking runs
		// only on the change from not blocking.
		if (canAttack (player)) {
			if (player == 1) {
				controlsShake.shakeP1Def ();
				if (blocking1 == false) {
					p1Handler.startBlocking();
				}
				blocking1 = true;
			} else {
				if (blocking2 == false) {
					p2Handler.startBlocking();
				}
				controlsShake.shakeP2Def ();
				blocking2 = true;
			}		
		}
	}

	void resetCombo() {
		bell.setCombo (0, 0);
		attCombo1 = 0;
		attCombo2 = 0;
	}

	public void blockUp(int player) {
		stopBlock (player);
	}

	private void reduceStamina(int player, float amount) {
		if (player == 1) {
			p1Stats.stamina -= amount;
			staminaDelay1 = 0.45f;
		} else {
			p2Stats.stamina -= amount;
			staminaDelay2 = 0.45f;
		}
	}

	/// <summary>
	/// player is the one being hit. Random.Range's integer form excludes its upper bound, so the
	/// roll is 6 to 12, or 10 to 12 when perks.dmgPerk is true for the attacker, and the 12 that
	/// takeDamage1 and takeDamage2 single out is the top roll.
	/// </summary>
	public void takeDamage(int player) {
		float amount;
		if (player == 1) {
			if (perks.dmgPerk (2)) {
				amount = Random.Range (10, 13);
			} else {
				amount = Random.Range (6, 13);
			}
		} else {
			if (perks.dmgPerk (1)) {
				amount = Random.Range (10, 13);
			} else {
				amount = Random.Range (6, 13);
			}
		}
		// A guard stops the hit only while the defender has at least 3 stamina; below that the hit
		// goes through as if unguarded. A landed hit resets the defender's block streak, restarts
		// the five-second combo window, and calls bell.playCombo or bell.perfectCombo when the
		// attacker's streak is exactly 5 or 10.
		if (player == 1 && blocking1 == false || player == 1 && p1Stats.stamina < 3) {
			takeDamage1 (amount);
			camShake.punchShake (player1);
			p1Handler.playPunchSounds ();
			defCombo1 = 0;
			comboTimer = 5.0f;
			if (attCombo2 == 5) {
				bell.playCombo(2);
			}
			if (attCombo2 == 10) {
				bell.perfectCombo(2);
			}
		} else if (player == 1 && blocking1 == true) {
			// A blocked hit deals no damage, extends the defender's block streak and calls
			// bell.perfectBlock at exactly 10.
			p1Handler.impact ();
			p1Handler.playBlockSound ();
			defCombo1++;
			camShake.blockShake (player2);
			if (defCombo1 == 10) {
				bell.perfectBlock(1);
			}
		} else if (player == 2 && blocking2 == false || player == 2 && p2Stats.stamina < 3) {
			takeDamage2 (amount);
			camShake.punchShake (player2);
			p2Handler.playPunchSounds ();
			defCombo2 = 0;
			comboTimer = 5.0f;
			if (attCombo1 == 5) {
				bell.playCombo(1);
			}
			if (attCombo1 == 10) {
				bell.perfectCombo(1);
			}
		} else {
			p2Handler.impact ();
			p2Handler.playBlockSound ();
			camShake.blockShake (player2);
			defCombo2++;
			if (defCombo2 == 10) {
				bell.perfectBlock(2);
			}
		}
		// Combo counts are pushed to bell after every resolved punch, and bell.consistent needs
		// both block streaks at exactly 5 at once.
		bell.setCombo (attCombo1, attCombo2);
		if (defCombo1 == 5 && defCombo2 == 5) {
			bell.consistent ();
		}
	}

	/// <summary>
	/// Health drops by the roll, then a third is given back when perks.hpPerk(1) is true, so a roll
	/// of 9 costs 6. A top roll of 12 costs a further 24 when perks.critPerk(2) is true, 36 in all,
	/// or 32 with the refund, since the refund uses the roll before the extra 24.
	/// </summary>
	void takeDamage1(float amount) {
		p1Stats.health -= amount;
		if (perks.hpPerk (1)) {
			p1Stats.health += amount / 3.0f;	
		}
		attCombo1 = 0;
		attCombo2++;
		if (amount == 12) {
			if (perks.critPerk (2)) {
				amount = 24.0f;
				bell.playCritical (2, "critical");
				p1Stats.health -= amount;
			} else {
				bell.playCritical(2, "heavy");
			
			}
		}
		// A knockout clamps health at zero, scores for player 2, clears both combos and starts the
		// three-second gameOverTimer that checkEnd waits on.
		if (p1Stats.health <= 0) {
			p1Stats.health = 0.0f;
			p1Handler.defeat();
			p2Handler.win();
			gameOver = true;
			bell.rightWins();
			bell.setCombo(0, 0);
			score2++;
			attCombo1 = 0;
			attCombo2 = 0;
			bell.setCombo (attCombo1, attCombo2);
			gameOverTimer = 3.0f;
			GameObject.FindGameObjectWithTag("UIServer").GetComponent<UIServer>().showTrophies();

		}
		damageTimer1 = 0.25f;
		p1Handler.takeDamage ();
	}

	/// <summary>
	/// Mirrors takeDamage1 with the roles swapped: player 2 loses health, player 1's hit streak
	/// grows, and a knockout scores for player 1.
	/// </summary>
	void takeDamage2(float amount) {
		p2Stats.health -= amount;
		if (perks.hpPerk (2)) {
			p2Stats.health += amount / 3.0f;
		}
		attCombo2 = 0;
		attCombo1++;
		if (amount == 12) {
			if (perks.critPerk (1)) {
				amount = 24.0f;
				p2Stats.health -= amount;
				bell.playCritical (1, "critical");
			} else {
				bell.playCritical(1, "heavy");
			}
		}
		if (p2Stats.health <= 0) {
			p2Stats.health = 0.0f;
			p2Handler.defeat();
			p1Handler.win();
			gameOver = true;
			bell.leftWins();
			score1++;
			attCombo1 = 0;
			attCombo1 = 0;
			bell.setCombo (attCombo1, attCombo2);
			gameOverTimer = 3.0f;
			GameObject.FindGameObjectWithTag("UIServer").GetComponent<UIServer>().showTrophies();
		}
		damageTimer2 = 0.25f;
		p2Handler.takeDamage ();
	}

	/// <summary>
	/// Scores are zeroed whenever either equals two when checkEnd runs.
	/// </summary>
	void checkEnd() {
		if (score1 == 2 || score2 == 2) {
			resetGame();
		}
		// Three seconds after a knockout the round restarts: animators, perks and camera shake are
		// reset, health and stamina go back to 100, and a new three-second start countdown begins.
		if (gameOver) {
			gameOverTimer -= Time.deltaTime;
			if (gameOverTimer <= 0.0f) {

				p1Handler.reset ();
				p2Handler.reset ();
				perks.reset();
				gameOver = false;
				started = false;
				startTimer = 3.0f;
				p1Stats.stamina = 100.0f;
				p2Stats.stamina = 100.0f;
				p1Stats.health = 100.0f;
				p2Stats.health = 100.0f;
				GameObject.FindGameObjectWithTag("CounterCont").GetComponent<CounterCont>().reset();
				GameObject.FindGameObjectWithTag("UIServer").GetComponent<UIServer>().showTrophies();
				camShake.reset();
			}
		}
	}

	void resetGame () {
		score1 = 0;
		score2 = 0;
	}

	private void lowerCooldowns() {
		attackTimer1 -= Time.deltaTime;
		attackTimer2 -= Time.deltaTime;
		damageTimer1 -= Time.deltaTime;
		damageTimer2 -= Time.deltaTime;

		if (attackTimer1 <= 0) {
			attackTimer1 = 0;
		}
		if (attackTimer2 <= 0) {
			attackTimer2 = 0;
		}
		if (damageTimer1 <= 0) {
			damageTimer1 = 0;
		}
		if (damageTimer2 <= 0) {
			damageTimer2 = 0;
		}

		// A pending punch lands when its 0.2-second delay expires: attackDelay1 hits player 2 and
		// attackDelay2 hits player 1. Clearing both delays means that when both punches are
		// pending the first to expire cancels the other, and if both expire in the same frame
		// player 1's lands because it is checked first.
		if (attackDelay1 > 0) {
			attackDelay1 -= Time.deltaTime;
			if (attackDelay1 <= 0) {
				takeDamage(2);
				attackDelay1 = 0;
				attackDelay2 = 0;
			}
		}
		if (attackDelay2 > 0) {
			attackDelay2 -= Time.deltaTime;
			if (attackDelay2 <= 0) {
				takeDamage(1);
				attackDelay2 = 0;
				attackDelay1 = 0;
			}
		}
		// started stays false for the three seconds after a round begins, and InputHandler ignores
		// all keys until it turns true.
		if (startTimer > 0) {
			startTimer -= Time.deltaTime;
			if (startTimer <= 0) {
				startTimer = 0;
				started = true;
			}
		}
		if (exhaustDelay1 > 0) {
			exhaustDelay1 -= Time.deltaTime;
		}
		if (exhaustDelay2 > 0) {
			exhaustDelay2 -= Time.deltaTime;
		}
	}

	private bool canAttack(int p) {
		if (p == 1) {
			return attackTimer1 <= 0 && damageTimer1 <= 0;
		} else {
			return attackTimer2 <= 0 && damageTimer2 <= 0;
		}
	}

	/// <summary>
	/// Blocking costs 20 stamina per second, or 10 when perks.defPerk is true, so a full 100 lasts
	/// five or ten seconds. Running out drops the guard and exhausts the player for 0.85 seconds.
	/// </summary>
	private void burnStamina() {
		if (blocking1 && p1Stats.stamina > 0) {
			if(perks.defPerk(1)){
				p1Stats.stamina -= Time.deltaTime * 10.0f;
			} else {
				p1Stats.stamina -= Time.deltaTime * 20.0f;
			}
			staminaDelay1 = 0.45f;
			if (p1Stats.stamina <= 0.0f) {
				blocking1 = false;
				p1Stats.stamina = 0.0f;
				p1Handler.exhaust ();
				exhaustDelay1 = 0.85f;
				p1Handler.stopBlocking ();
			}
		}
		if (blocking2 && p2Stats.stamina > 0) {
			if(perks.defPerk(2)){
				p2Stats.stamina -= Time.deltaTime * 10.0f;
			} else {
				p2Stats.stamina -= Time.deltaTime * 20.0f;
			}
			staminaDelay2 = 0.45f;
			if (p2Stats.stamina <= 0.0f) {
				p2Stats.stamina = 0.0f;
				blocking2 = false;
				p2Handler.exhaust ();
				exhaustDelay2 = 0.85f;
				p2Handler.stopBlocking ();
			}
		}
	}

	/// <summary>
	/// After the 0.45-second pause stamina refills up to 100. The 300-per-second rate applies while
	/// exhaustDelay is zero or above, which includes its starting value of zero; once an exhaust
	/// countdown has run past zero the value stays slightly negative and 120 per second applies.
	/// </summary>
	private void chargeStamina() {
		if (staminaDelay1 > 0) {
			staminaDelay1 -= Time.deltaTime;
			if (staminaDelay1 < 0) {
				staminaDelay1 = 0;
			}
		} else {
			if (exhaustDelay1 >= 0) {
				p1Stats.stamina += 300.0f * Time.deltaTime;
			} else {
				p1Stats.stamina += 120.0f * Time.deltaTime;
			}
			if (p1Stats.stamina >= 100.0f) {
				p1Stats.stamina = 100.0f;
			}
		}
		if (staminaDelay2 > 0) {
			staminaDelay2 -= Time.deltaTime;
			if (staminaDelay2 < 0) {
				staminaDelay2 = 0;
			}
		} else {
			if (exhaustDelay2 >= 0) {
				p2Stats.stamina += 300.0f * Time.deltaTime;
			} else {
				p2Stats.stamina += 120.0f * Time.deltaTime;
			}
			if (p2Stats.stamina >= 100.0f) {
				p2Stats.stamina = 100.0f;
			}
		}
	}

	/// <summary>
	/// Health regenerates at one point per second, or two when perks.regPerk is true, capped at
	/// 100.
	/// </summary>
	private void chargeHealth() {
		p1Stats.health += Time.deltaTime;
		if (perks.regPerk (1)) {
			p1Stats.health += Time.deltaTime;
		}
		if (p1Stats.health > 100.0f) {
			p1Stats.health = 100.0f;
		}
		p2Stats.health += Time.deltaTime;
		if (perks.regPerk (2)) {
			p2Stats.health += Time.deltaTime;
		}
		if (p2Stats.health > 100.0f) {
			p2Stats.health = 100.0f;
		}
	}
}
