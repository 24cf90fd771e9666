/*
 * Base for sprite buttons. Each Update tests the mouse against a BoxCollider2D, tints the
 * SpriteRenderer, and steps through the current frames at framerate. A click switches to the
 * clicked frames, and OnCall runs when that animation wraps. A plain button then returns to idle,
 * while a switch stays clicked and calls OnCall only once until deselect. Subclasses override
 * OnCall and must fill idle before base.Start.
 */
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public Sprite[] idle;
    public Sprite[] clicked;
    /// <summary>
    /// Holds the idle or the clicked array itself. The == tests below compare references, so idle
    /// and clicked must be separate arrays.
    /// </summary>
    Sprite[] current;
    public int framerate;
    public float callDelay;
    public Color idleColor, hoverColor;
    int currentFrame;
    float timer, delay;
    public bool isSwitch;
    /// <summary>
    /// For a switch, records that OnCall already ran in the current clicked state.
    /// </summary>
    bool called;
    BoxCollider2D coll;
    public SpriteRenderer sr;
    /// <summary>
    /// When unset, hover is tested through Camera.main.
    /// </summary>
    public Camera uiCam;
    // Use this for initialization
    public virtual void Start()
    {
        currentFrame = 0;
        timer = 1f / framerate;
        delay = 0f;
        current = idle;
        sr = GetComponent<SpriteRenderer>();
        sr.sprite = current[currentFrame];
        // Adds a collider when none exists, so every button can be hit-tested.
        if (GetComponent<BoxCollider2D>() == null)
        {
            coll = gameObject.AddComponent<BoxCollider2D>();
        }
        else
        {
            coll = GetComponent<BoxCollider2D>();
        }
    }

    // Update is called once per frame
    public virtual void Update()
    {
        bool hover;
        if (uiCam != null)
        {
            hover = coll.OverlapPoint(uiCam.ScreenToWorldPoint(Input.mousePosition));
        }
        else
        {
            hover = coll.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }
        // A second click while clicked calls deselect. For a plain button this cancels the pending
        // OnCall; for a switch it turns the switch off. Either way the frames restart at 0.
        if (Input.GetMouseButtonDown(0) && hover)
        {
            if (current == clicked)
            {
                deselect();
            }
            else
            {
                current = clicked;
            }
            currentFrame = 0;
        }
        else if (hover)
        {
            sr.color = hoverColor;
        }
        else if (current == clicked)
        {
            sr.color = hoverColor;
        }
        else
        {
            sr.color = idleColor;
        }

        // The timer resets to a full frame time without carrying over the overshoot, so at most
        // one frame advances per Update.
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            timer = 1f / framerate;
            currentFrame++;
            // OnCall waits for the whole clicked animation. For example, 4 clicked frames at 8 fps
            // delay it by about 0.5 s.
            if (currentFrame == current.Length)
            {
                currentFrame = 0;
                if (current == clicked)
                {
                    if (!isSwitch)
                    {
                        current = idle;
                        OnCall();
                    }
                    else if (!called)
                    {
                        OnCall();
                        called = true;
                    }
                }
            }
            sr.sprite = current[currentFrame];
        }
    }

    public virtual void OnCall()
    {
    }

    /// <summary>
    /// Returns to the idle frames and clears called, so the next click can call OnCall again.
    /// </summary>
    public void deselect()
    {
        current = idle;
        called = false;
    }
}
