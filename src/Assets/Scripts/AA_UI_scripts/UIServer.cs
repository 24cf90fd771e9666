/*
 * Mirrors fighter state into the HUD every frame. Values come from GameServer when
 * NetworkHandler.instance.playOffline is set and from GameClient otherwise; both are found on the
 * object tagged GameController. When a player's health has dropped since the last frame, that
 * side's background and outline play their hit animation. The bars then receive the current health
 * and stamina through BarScaler.setValue. showTrophies is separate and updates the trophy icons
 * only when it is called.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIServer : MonoBehaviour
{
    /// <summary>
    /// Last health seen for each side, used to detect a drop. They start at whatever the inspector
    /// holds, 0 by default, so the first frame normally plays no hit.
    /// </summary>
    public float health1, health2;
    public UIAnimator background1, background2, outline1, outline2;
    public Image[] trophies1, trophies2;
    public BarScaler hp1, hp2, stamina1, stamina2;
    GameServer gs;
    GameClient gc;
    // Use this for initialization
    void Start()
    {
        gs = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameServer>();
        gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameClient>();
    }

    // Update is called once per frame
    void Update()
    {
        if (NetworkHandler.instance.playOffline)
        {
            // The comparison must come before health1 is overwritten. For example, 100 last frame
            // and 90 now plays the hit, then stores 90.
            if (health1 > gs.p1Stats.health)
            {
                background1.playHit();
                outline1.playHit();
            }
            health1 = gs.p1Stats.health;
            // Player 2 follows the same drop-then-store order as player 1.
            if (health2 > gs.p2Stats.health)
            {
                background2.playHit();
                outline2.playHit();
            }
            health2 = gs.p2Stats.health;
            hp1.setValue(health1);
            hp2.setValue(health2);
            stamina1.setValue(gs.p1Stats.stamina);
            stamina2.setValue(gs.p2Stats.stamina);
        }
        else
        {
            // Same steps as above, reading GameClient's values in online play.
            if (health1 > gc.p1Stats.health)
            {
                background1.playHit();
                outline1.playHit();
            }
            health1 = gc.p1Stats.health;
            if (health2 > gc.p2Stats.health)
            {
                background2.playHit();
                outline2.playHit();
            }
            health2 = gc.p2Stats.health;
            hp1.setValue(health1);
            hp2.setValue(health2);
            stamina1.setValue(gc.p1Stats.stamina);
            stamina2.setValue(gc.p2Stats.stamina);
        }
    }	
	
	/// <summary>
	/// A score of 1 shows the first trophy, 2 shows both, and 0 or less hides both. When the score
	/// is positive the second trophy is never hidden here, so it keeps its earlier state. A score
	/// of 3 shows the first trophy only. Each trophies array needs at least two entries.
	/// </summary>
	public void showTrophies() {
	    if(NetworkHandler.instance.playOffline) {
    	    if(gs.score1 > 0) {
    	        trophies1[0].gameObject.SetActive(true);
    	        
    	        if(gs.score1 == 2) {
    	            trophies1[1].gameObject.SetActive(true);
    	        }
    	    }
    	    else {
    	        trophies1[0].gameObject.SetActive(false);
    	        trophies1[1].gameObject.SetActive(false);
    	    }
    	    
    	    if(gs.score2 > 0) {
    	        trophies2[0].gameObject.SetActive(true);
    	        
    	        if(gs.score2 == 2) {
    	            trophies2[1].gameObject.SetActive(true);
    	        }
    	    }
    	    else {
    	        trophies2[0].gameObject.SetActive(false);
    	        trophies2[1].gameObject.SetActive(false);
    	    }
	    }
	    else {
    	    // Applies the same rules to GameClient's scores for online play.
    	    if(gc.score1 > 0) {
    	        trophies1[0].gameObject.SetActive(true);
    	        
    	        if(gc.score1 == 2) {
    	            trophies1[1].gameObject.SetActive(true);
    	        }
    	    }
    	    else {
    	        trophies1[0].gameObject.SetActive(false);
    	        trophies1[1].gameObject.SetActive(false);
    	    }
    	    
    	    if(gc.score2 > 0) {
    	        trophies2[0].gameObject.SetActive(true);
    	        
    	        if(gc.score2 == 2) {
    	            trophies2[1].gameObject.SetActive(true);
    	        }
    	    }
    	    else {
    	        trophies2[0].gameObject.SetActive(false);
    	        trophies2[1].gameObject.SetActive(false);
    	    }
	    }
	}
}
