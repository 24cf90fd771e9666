/*
 * Runs the online side of a two-player fight round. Player 1's punch and block presses are sent as
 * the strings "Punch", "BlockDown" and "BlockUp" through NetworkHandler.SendData instead of being
 * resolved here, while hits and knockouts arrive through takeDamage and Die. Each frame Update
 * ticks the cooldowns, drains stamina while blocking, refills it after a pause and, three seconds
 * after a knockout, resets the round. Each player's state is kept in paired fields suffixed 1 and
 * 2, and the two Stats components are told apart only by their order on this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameClient : MonoBehaviour {

	public Transform player1;
	public Transform player2;
	public Stats p1Stats;
	public Stats p2Stats;
	public AnimatorHandler p1Handler;
	public AnimatorHandler p2Handler;

	/// <summary>
	/// Countdowns in seconds that lowerCooldowns lowers and clamps at zero each frame; damageTimer
	/// is set to 0.25 on each unblocked hit.
	/// </summary>
	public float attackTimer1;
	public float attackTimer2;
	public float damageTimer1;
	public float damageTimer2;
	private float attackDelay1;
	private float attackDelay2;
	/// <summary>
	/// Online Awake replaces this with a three-second countdown, and started turns true when
	/// lowerCooldowns brings it to zero.
	/// </summary>
	public float startTimer = 1000.0f;

	public bool blocking1;
	public bool blocking2;

	/// <summary>
	/// staminaDelay holds off regeneration for 0.45 seconds after any stamina spend; InputHandler
	/// reads exhaustDelay and ignores input while it is above zero.
	/// </summary>
	public float staminaDelay1;
	public float staminaDelay2;
	public float exhaustDelay1;
	public float exhaustDelay2;

	public float gameOverTimer;
	public bool gameOver;
	public bool started;

	public CameraShake camShake;

	public int score1;
	public int score2;

	/// <summary>
	/// Registers with NetworkHandler whether online or not, but resolves references only online.
	/// GetComponents&lt;Stats&gt;() must return at least two components, the first for player 1 and
	/// the second for player 2.
	/// </summary>
	private void Awake() {
		NetworkHandler.instance.gc = this;
		if (NetworkHandler.instance.playOffline == false) {
			enabled = true;
			p1Stats = GetComponents<Stats> () [0];
			p2Stats = GetComponents<Stats> () [1];
			p1Handler = player1.GetComponent<AnimatorHandler> ();
			p2Handler = player2.GetComponent<AnimatorHandler> ();
			camShake = GameObject.FindGameObjectWithTag ("CameraShaker").GetComponent<CameraShake> ();
			started = false;
			startTimer = 3.0f;
		}
	}

	// Update is called once per frame
	void Update () {
		lowerCooldowns ();
		burnStamina ();
		chargeStamina ();
		checkEnd ();
	}

	/// <summary>
	/// Only player 1 is driven from this machine, so calls for any other number send nothing.
	/// </summary>
	public void attackPressed(int player) {
		if (player == 1) {
			NetworkHandler.SendData ("Punch");
		}
	}

	private void stopBlock(int player) {
		if (player == 1) {
			NetworkHandler.SendData ("BlockUp");
		}
	}

	public void blockDown(int player) {
		if (player == 1) {
			NetworkHandler.SendData ("BlockDown");
		}
	}

	public void blockUp(int player) {
		stopBlock (player);
	}

	/// <summary>
	/// Subtracts without clamping, and the 0.45-second delay pauses chargeStamina.
	/// </summary>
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
	/// A blocked hit only plays the impact reaction and ignores amount; any player number other
	/// than 1 is treated as player 2.
	/// </summary>
	public void takeDamage(int player, float amount) {
		if (player == 1 && blocking1 == false) {
			takeDamage1 (amount);
		} else if (player == 1 && blocking1 == true){
			p1Handler.impact ();
		} else if (player == 2 && blocking2 == false) {
			takeDamage2 (amount);
		} else {
			p2Handler.impact ();
		}
	}

	/// <summary>
	/// Health is not clamped here, and the 0.25-second damage timer keeps canAttack false until it
	/// runs out.
	/// </summary>
	public void takeDamage1(float amount) {
		p1Stats.health -= amount;
		camShake.punchShake (player1);
		p1Handler.playPunchSounds ();
		damageTimer1 = 0.25f;
		p1Handler.takeDamage ();
	}

	public void takeDamage2(float amount) {
		p2Stats.health -= amount;
		camShake.punchShake (player2);
		p2Handler.playPunchSounds ();
		damageTimer2 = 0.25f;
		p2Handler.takeDamage ();
	}

	/// <summary>
	/// Forces a knockout: the loser's health goes to zero, the winner's score rises and
	/// gameOverTimer starts the three seconds that checkEnd waits before resetting. Any num other
	/// than 1 knocks out player 2.
	/// </summary>
	public void Die(int num) {
		if (num == 1) {
			p1Stats.health = 0.0f;
			p1Handler.defeat();
			p2Handler.win();
			gameOver = true;
			score2++;
			gameOverTimer = 3.0f;
			GameObject.FindGameObjectWithTag("UIServer").GetComponent<UIServer>().showTrophies();
		} else {
			p2Stats.health = 0.0f;
			p2Handler.defeat();
			p1Handler.win();
			gameOver = true;
			score1++;
			gameOverTimer = 3.0f;
			GameObject.FindGameObjectWithTag("UIServer").GetComponent<UIServer>().showTrophies();

		}
	}

	/// <summary>
	/// Attack and damage timers are clamped at zero so canAttack's &lt;= 0 test holds as soon as
	/// they expire; exhaustDelay is not clamped and can end slightly below zero.
	/// </summary>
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

		// When either pending delay expires both are cleared, so only one of two overlapping
		// delays completes.
		if (attackDelay1 > 0) {
			attackDelay1 -= Time.deltaTime;
			if (attackDelay1 <= 0) {
				attackDelay1 = 0;
				attackDelay2 = 0;
			}
		}
		if (attackDelay2 > 0) {
			attackDelay2 -= Time.deltaTime;
			if (attackDelay2 <= 0) {
				attackDelay2 = 0;
				attackDelay1 = 0;
			}
		}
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
	/// Blocking costs 20 stamina per second, so a full 100 lasts five seconds; each blocking frame
	/// also restarts the 0.45-second regeneration pause, and stamina is clamped at zero.
	/// </summary>
	private void burnStamina() {
		if (blocking1 && p1Stats.stamina > 0) {
			p1Stats.stamina -= Time.deltaTime * 20.0f;
			staminaDelay1 = 0.45f;
			if (p1Stats.stamina < 0.0f) {
				p1Stats.stamina = 0.0f;
			}
		}
		if (blocking2 && p2Stats.stamina > 0) {
			p2Stats.stamina -= Time.deltaTime * 20.0f;
			staminaDelay2 = 0.45f;
			if (p2Stats.stamina < 0.0f) {
				p2Stats.stamina = 0.0f;
			}
		}
	}

	/// <summary>
	/// Once the pause has run out stamina refills at 120 per second up to 100; from 40 it is full
	/// after 0.5 seconds.
	/// </summary>
	private void chargeStamina() {
		if (staminaDelay1 > 0) {
			staminaDelay1 -= Time.deltaTime;
			if (staminaDelay1 < 0) {
				staminaDelay1 = 0;
			}
		} else {
			p1Stats.stamina += 120.0f * Time.deltaTime;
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
			p2Stats.stamina += 120.0f * Time.deltaTime;
			if (p2Stats.stamina >= 100.0f) {
				p2Stats.stamina = 100.0f;
			}
		}
	}

	/// <summary>
	/// Three seconds after a knockout, a score of two or more on either side disconnects; the round
	/// state is reset either way, with a new three-second start countdown.
	/// </summary>
	private void checkEnd() {
		if (gameOver) {
			gameOverTimer -= Time.deltaTime;
			if (gameOverTimer <= 0.0f) {
				if (score1 >= 2 || score2 >= 2) {
					NetworkHandler.instance.Disconnect();
				}
				p1Handler.reset ();
				p2Handler.reset ();
				gameOver = false;
				started = false;
				startTimer = 3.0f;
				p1Stats.stamina = 100.0f;
				p2Stats.stamina = 100.0f;
				p1Stats.health = 100.0f;
				p2Stats.health = 100.0f;
				GameObject.FindGameObjectWithTag("CounterCont").GetComponent<CounterCont>().reset();
				GameObject.FindGameObjectWithTag("UIServer").GetComponent<UIServer>().showTrophies();
			}
		}
	}

	void resetGame () {
		score1 = 0;
		score2 = 0;
	}
}
