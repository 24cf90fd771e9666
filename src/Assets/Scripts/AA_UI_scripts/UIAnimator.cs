/*
 * Animates an Image through sprite frames at framerate frames per second. It loops spritesIdle
 * until playHit swaps in spritesHit, which plays through once and then falls back to the idle
 * loop. playHit restarts the hit sequence from frame 0 every time it is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAnimator : MonoBehaviour
{
    public Sprite[] spritesIdle;
    public Sprite[] spritesHit;
    public int framerate;
    float timer;
    int currentSprite;
    Image image;
    Sprite[] sprites;
    bool playingHit = false;

    // Use this for initialization
    void Start()
    {
        // Timer holds seconds per frame; 12 gives about 0.083 s. A framerate of 0 makes it
        // infinite, so the frame never advances.
        timer = 1f / framerate;
        currentSprite = 0;
        image = GetComponent<Image>();

        // playHit can run before Start. This keeps that hit sequence from being replaced by the
        // idle frames, and the chosen array must not be empty.
        if (!playingHit)
        {
            sprites = spritesIdle;
        }
        image.sprite = sprites[currentSprite];
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            timer = 1f / framerate;
            currentSprite++;
            if (currentSprite == sprites.Length)
            {
                currentSprite = 0;
                // playingHit is never cleared, so each later wrap of the idle loop just assigns
                // spritesIdle again.
                if (playingHit)
                {
                    sprites = spritesIdle;
                }
            }
            image.sprite = sprites[currentSprite];
        }
    }

    public void playHit()
    {
        timer = 1f / framerate;
        playingHit = true;
        sprites = spritesHit;
        currentSprite = 0;
    }
}
