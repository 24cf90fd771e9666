/*
 * Drives one fighter's sprite. On Start it finds scene objects by tag, records its home position,
 * and applies the hat, sound packs and colour chosen for its player number by the game server and
 * character settings. Other code then calls the public methods to fire Animator triggers, spawn
 * pooled blood or block effects, and play random clips from the loaded packs. Each frame it snaps
 * the fighter back home whenever the game server's attack timer for its player has run out, which
 * undoes the forward step an attack adds.
 */
using UnityEngine;

public class AnimatorHandler : MonoBehaviour {

    /// <summary>
    /// A value of 1 selects player one's settings, timer, colour key and mirroring; every other
    /// value takes the player-two branches.
    /// </summary>
    public int playerNum;
    Animator anim;
    Vector3 startPosition;
    float attackMoveTimer;
    GameServer gs;
    PlayerPrefabs prefabs;
    AudioHandler audio;
    SpriteRenderer sr;
    public AudioClip[] blockSounds;
    public AudioClip[] punchSounds;
    public AudioClip[] playWinSound;
    public AudioClip flawlessSound;

    CharSettings charSettings;

    // Use this for initialization
    void Start ()
    {
        anim = GetComponent<Animator>();
        prefabs = GetComponent<PlayerPrefabs>();
        sr = GetComponent<SpriteRenderer>();
        // Each tag must exist in the scene, or GetComponent is called on null and Start fails
        // before equipAccessories runs.
        audio = GameObject.FindGameObjectWithTag("AudioHandler").GetComponent<AudioHandler>();
        gs = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameServer>();
        charSettings = GameObject.FindGameObjectWithTag("CharSelect").GetComponent<CharSettings>();
        // The home spot is used by checkPosition and as the spawn point for blood and block
        // effects, so effects appear here even while the fighter is stepped forward.
        startPosition = transform.position;
        // This runs last because it needs gs, sr and charSettings from the lookups above.
        equipAccessories();
    }

    void equipAccessories()
    {
        ItemCont ic = gs.GetComponent<ItemCont>();
        if (playerNum == 1)
        {
            // The hat must sit on child index 1; headPiece and soundPack values are indices into
            // ItemCont's arrays and must be in range.
            ic.setItem(gs.headPiece1, transform.GetChild(1).GetComponent<HatAnimation>());
            blockSounds = ic.setSoundPack(gs.soundPack1);
            punchSounds = ic.setPunchSoundPack(gs.soundPack1);
            sr.color = charSettings.color1;
            Debug.Log("loadedSoundPack1");
        }
        else
        {
            ic.setItem(gs.headPiece2, transform.GetChild(1).GetComponent<HatAnimation>());
            blockSounds = ic.setSoundPack(gs.soundPack2);
            punchSounds = ic.setPunchSoundPack(gs.soundPack2);
            sr.color = charSettings.color2;
            Debug.Log("loadedSoundPack2");
        }
    }

    // Update is called once per frame
    void Update ()
    {
        checkPosition();
        // UpArrow rerolls player one's colour and DownArrow rerolls player two's; the integer
        // Random.Range excludes its maximum, so any colorList entry can be picked.
        if (Input.GetKeyDown(KeyCode.UpArrow) && playerNum == 1)
        {
            sr.color = charSettings.colorList[Random.Range(0, charSettings.colorList.Length)];
        }
        if (Input.GetKeyDown(KeyCode.DownArrow) && playerNum == 2)
        {
            sr.color = charSettings.colorList[Random.Range(0, charSettings.colorList.Length)];
        }
    }

    public void reset()
    {
        anim.SetTrigger("reset");
    }

    public void attackSuccessful()
    {
        // A random value in [0,1] is written to attackNum before the trigger fires, so the
        // transition sees the new value.
        anim.SetFloat("attackNum", Random.value);
        anim.SetTrigger("attack");
        // The step is 0.5 units times the x scale, so a mirrored fighter moves the other way:
        // scale -1 gives -0.5. checkPosition restores the home position once the attack timer
        // drops to zero.
        transform.position += new Vector3(0.5f*transform.localScale.x,0,0);
    }

    public void exhaust()
    {
        anim.SetTrigger("exhaust");
    }

    public void takeDamage()
    {
        if (playerNum == 1)
        {
            // Player one's blood is flipped with x scale -1.6; both copies are lifted between 0.45
            // and 1.0 units (0.6 plus -0.15 to 0.4).
            Transform bt = prefabs.blood.Spawn(startPosition).transform;
            bt.localScale = new Vector3(-1.6f, 1.6f, 1.6f);
            bt.position += new Vector3(0, 0.6f+Random.Range(-0.15f,0.4f), 0);
        }
        else
        {
            Transform bt = prefabs.blood.Spawn(startPosition).transform;
            bt.localScale = new Vector3(1.6f, 1.6f, 1.6f);
            bt.position += new Vector3(0, 0.6f + Random.Range(-0.15f, 0.4f), 0);
        }
        anim.SetTrigger("takeDamage");
        attackMoveTimer = 0;
    }

    void checkPosition()
    {
        if (playerNum == 1)
        {
            // This runs every frame, so the position stays pinned home for as long as the timer is
            // at or below zero.
            if (gs.attackTimer1 <= 0)
            {
                transform.position = startPosition;
            }
        }
        else
        {
            if (gs.attackTimer2 <= 0)
            {
                transform.position = startPosition;
            }
        }
    }

    public void impact()
    {
        anim.SetTrigger("impact");
        if (playerNum == 1)
        {
            // Block sparks shift 0.6 toward +x for player one and toward -x for player two, with
            // the same vertical jitter as blood.
            Transform bt = prefabs.block.Spawn(startPosition).transform;
            bt.localScale = new Vector3(-1.6f, 1.6f, 1.6f);
            bt.position += new Vector3(0.6f, 0.6f + Random.Range(-0.15f, 0.4f), 0);
        }
        else
        {
            Transform bt = prefabs.block.Spawn(startPosition).transform;
            bt.localScale = new Vector3(1.6f, 1.6f, 1.6f);
            bt.position += new Vector3(-0.6f, 0.6f + Random.Range(-0.15f, 0.4f), 0);
        }
    }

    public void win()
    {
        anim.SetTrigger("win");
        playWin();
        // A flawless win needs the winner's health to be exactly 100; its sound plays after the
        // win clip.
        if (gs.p1Stats.health == 100 && playerNum == 1)
        {
            playFlawless(1);
        }
        if (gs.p2Stats.health == 100 && playerNum == 2)
        {
            playFlawless(2);
        }
    }

    public void defeat()
    {
        anim.SetTrigger("die");
    }

    public void startBlocking()
    {
        anim.SetBool("blocking", true); 
    }

    public void stopBlocking()
    {
        anim.SetBool("blocking", false);
    }

    public void playBlockSound()
    {
        // With an empty pack, Random.Range(0, 0) returns 0 and indexing the array throws.
        audio.playClip(blockSounds[Random.Range(0, blockSounds.Length)]);
    }
    public void playPunchSounds()
    {
        audio.playClip(punchSounds[Random.Range(0, punchSounds.Length)]);
    }

    public void playWin()
    {
        audio.playClip(playWinSound[Random.Range(0, playWinSound.Length)]);
    }
    public void playFlawless(int p)
    {
        audio.playClip(flawlessSound);
        // CounterCont is looked up by tag on every call and told which player won flawlessly.
        GameObject.FindGameObjectWithTag("CounterCont").GetComponent<CounterCont>().setFlawless(p);
    }
}
