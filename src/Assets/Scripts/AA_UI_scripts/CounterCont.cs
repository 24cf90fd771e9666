/*
 * Runs the round-start banner and the per-player callouts during a fight. When
 * NetworkHandler.instance.playOffline is set it watches GameServer's countdown, and otherwise
 * GameClient's. When the countdown reaches zero it plays the hit animation and the round sound
 * once. After moveUpTimer seconds it eases this banner toward anchored (0,100); offline it also
 * scales and shifts the two player panels. The remaining public methods are called from elsewhere
 * to put text on p1 or p2 and play a clip, and reset re-arms the sequence for another round.
 */
using UnityEngine;

public class CounterCont : MonoBehaviour
{
    GameServer gs;
    GameClient gc;
    RectTransform rect;
    public RectTransform rectP1, rectP2;
    public PlayerText p1, p2;
    /// <summary>
    /// Panel positions captured in Start. Every easing target below is an offset from these.
    /// </summary>
    Vector3 rectp1SP, rectp2SP;
    /// <summary>
    /// ringedBell, then movedUp, are set in that order once per round. reset clears both.
    /// </summary>
    bool ringedBell = false;
    bool movedUp = false;
    float moveUpTimer;
    public AudioClip startSound;
    public AudioClip roundSound;
    public AudioClip[] uiSlide;
    public AudioClip goSound;
    public AudioClip criticalSound;
    public AudioClip comboSound;
    public AudioClip perfectSound;
    public AudioClip perfectBlockSound;
    public AudioClip consistentSound;
    public AudioClip leftSound;
    public AudioClip rightSound;
    public BackgroundManager bm;
    AudioHandler audio;
    /// <summary>
    /// Makes the first Update call bm.arrow once. Later rounds get that call from reset instead.
    /// </summary>
    bool initialSlide = false;
    /// <summary>
    /// Set by setFlawless so that leftWins and rightWins keep the flawless text. reset clears it.
    /// </summary>
    bool flawless = false;
    // Use this for initialization
    void Start()
    {
        gs = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameServer>();
        gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameClient>();
        audio = GameObject.FindGameObjectWithTag("AudioHandler").GetComponent<AudioHandler>();
        // Child 2 must carry a UIAnimator. It plays here, again when the bell rings, and on reset.
        transform.GetChild(2).GetComponent<UIAnimator>().playHit();
        rect = GetComponent<RectTransform>();
        moveUpTimer = 0.8f;

        audio.playClip(startSound);
        rectp1SP = rectP1.position;
        rectp2SP = rectP2.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (!initialSlide)
        {
            bm.arrow();
            initialSlide = true;
        }
        if (NetworkHandler.instance.playOffline)
        {
            // Fires on the first frame the timer is at or below zero. ringedBell stops it from
            // repeating.
            if (!ringedBell && gs.startTimer <= 0)
            {
                ringedBell = true;
                transform.GetChild(2).GetComponent<UIAnimator>().playHit();
                audio.playClip(roundSound);
                audio.playClip(goSound);
            }
            if (ringedBell && !movedUp)
            {
                moveUpTimer -= Time.deltaTime;
                if (moveUpTimer <= 0)
                {
                    movedUp = true;
                    // Random.Range with ints excludes the upper bound, so this picks any index of
                    // uiSlide. The array must hold at least one clip.
                    audio.playClip(uiSlide[Random.Range(0, uiSlide.Length)]);
                }
            }

            if (movedUp)
            {
                // Lerp with t = deltaTime*15 covers a fraction of the remaining gap each frame. At
                // 60 fps that is 0.25, so the banner approaches (0,100) smoothly instead of
                // jumping.
                rect.anchoredPosition = Vector3.Lerp(rect.anchoredPosition, new Vector3(0, 100), Time.deltaTime * 15);
                rectP1.localScale = Vector3.Lerp(rectP1.localScale, new Vector3(1.5f, 1.5f, 1.5f), Time.deltaTime * 15);
                rectP1.position = Vector3.Lerp(rectP1.position, rectp1SP + new Vector3(10, 0, 0), Time.deltaTime * 15);
                // Player 2 uses a negative x scale so its panel stays mirrored. The scale is 1.5
                // while the banner is up and 1.2 before that, and the panels move 10 units
                // outward.
                rectP2.localScale = Vector3.Lerp(rectP2.localScale, new Vector3(-1.5f, 1.5f, 1.5f), Time.deltaTime * 15);
                rectP2.position = Vector3.Lerp(rectP2.position, rectp2SP + new Vector3(-10, 0, 0), Time.deltaTime * 15);
            }
            else
            {
                rectP1.localScale = Vector3.Lerp(rectP1.localScale, new Vector3(1.2f, 1.2f, 1.2f), Time.deltaTime * 15);
                rectP1.position = Vector3.Lerp(rectP1.position, rectp1SP, Time.deltaTime * 15);
                rectP2.localScale = Vector3.Lerp(rectP2.localScale, new Vector3(-1.2f, 1.2f, 1.2f), Time.deltaTime * 15);
                rectP2.position = Vector3.Lerp(rectP2.position, rectp2SP, Time.deltaTime * 15);
            }
        }
        else
        {
            // The online path reads gc.startTimer and plays only the round sound. It has no go
            // sound, no slide sound and no panel easing.
            if (!ringedBell && gc.startTimer <= 0)
            {
                ringedBell = true;
                transform.GetChild(2).GetComponent<UIAnimator>().playHit();
                audio.playClip(roundSound);
            }
            if (ringedBell && !movedUp)
            {
                moveUpTimer -= Time.deltaTime;
                if (moveUpTimer <= 0)
                {
                    movedUp = true;
                }
            }

            if (movedUp)
            {
                rect.anchoredPosition = Vector3.Lerp(rect.anchoredPosition, new Vector3(0, 100), Time.deltaTime * 15);
            }
        }
        if (gc.startTimer <= 0)
        {
            Debug.Log("here");
        }
    }
    /// <summary>
    /// Only sets text: p1 when p is 1, p2 for any other value. No clip is played here.
    /// </summary>
    public void playCritical(int p = 1, string text = "heavy")
    {
        if (p == 1)
        {
            p1.setText(text);
        }
        else
        {
            p2.setText(text);
        }
    }
    public void playCombo(int p = 1)
    {
        audio.playClip(comboSound);
        if (p == 1)
        {
            p1.setText("combo");
        }
        else
        {
            p2.setText("combo");
        }
    }
    /// <summary>
    /// PlayerText.setCombo blanks a counter whose value is 1 or less.
    /// </summary>
    public void setCombo(int st, int nd)
    {
        p1.setCombo(st);
        p2.setCombo(nd);
    }
    public void perfectCombo(int p = 1)
    {
        audio.playClip(perfectSound);
        if (p == 1)
        {
            p1.setText("perfect");
        }
        else
        {
            p2.setText("perfect");
        }
    }
    public void perfectBlock(int p = 1)
    {
        audio.playClip(perfectBlockSound);
        if (p == 1)
        {
            p1.setText("perfect def");
        }
        else
        {
            p2.setText("perfect def");
        }
    }
    public void consistent()
    {
        audio.playClip(consistentSound);
    }
    /// <summary>
    /// The clip always plays, but the winner text is skipped after setFlawless so the flawless
    /// callout stays visible.
    /// </summary>
    public void leftWins()
    {
        audio.playClip(leftSound);
        if(!flawless)
            p1.setText("winner");
    }
    public void rightWins()
    {
        audio.playClip(rightSound);
        if (!flawless)
            p2.setText("winner");
    }
    public void setFlawless(int p)
    {
        if(p == 1)
        {
            p1.setText("flawless");
        }
        else
        {
            p2.setText("flawless");
        }
        flawless = true;
    }
    /// <summary>
    /// Rewinds the banner sequence for a new round. The banner is placed at (0,-100), and
    /// gs.startTimer is set to 3, the timer the offline branch of Update watches.
    /// </summary>
    public void reset()
    {
        moveUpTimer = 0.8f;
        movedUp = false;
        ringedBell = false;    
        
        audio.playClip(startSound);
        audio.playClip(uiSlide[Random.Range(0, uiSlide.Length)]);

        transform.GetChild(2).GetComponent<UIAnimator>().playHit();
        rect.anchoredPosition = new Vector3(0, -100, 0);
        gs.startTimer = 3;

        //reset reposition
        rectP1.localScale = Vector3.Lerp(rectP1.localScale, new Vector3(1.2f, 1.2f, 1.2f), Time.deltaTime * 15);
        // These Lerps run only once, so they move the panels only part of the way. The else branch
        // of Update finishes the easing back to the start positions while movedUp is false.
        rectP1.position = Vector3.Lerp(rectP1.position, rectp1SP, Time.deltaTime * 15);
        rectP2.localScale = Vector3.Lerp(rectP2.localScale, new Vector3(-1.2f, 1.2f, 1.2f), Time.deltaTime * 15);
        rectP2.position = Vector3.Lerp(rectP2.position, rectp2SP, Time.deltaTime * 15);

        // Needed here because the initialSlide check in Update calls bm.arrow only on the first
        // frame.
        bm.arrow();
        flawless = false;
    }
}
