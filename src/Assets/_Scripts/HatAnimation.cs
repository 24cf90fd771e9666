/*
 * Loops head-piece sprites at one frame every 0.125s; ItemCont swaps the array through setSprites.
 */
using UnityEngine;

public class HatAnimation : MonoBehaviour {

    public Sprite[] sprites;
    int current;

    float timer;

    SpriteRenderer sr;

	// Use this for initialization
	void Start ()
    {
        sr = GetComponent<SpriteRenderer>();
	}

    public void setSprites(Sprite[] s)
    {
        sprites = s;
    }
	// Update is called once per frame
	void Update ()
    {
	    // On the first Update, timer 0 drops below zero, resets to 0.125 and moves current from 0
	    // to 1. After that it wraps to 0 at Length.
	    if (timer >= 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                timer = 0.125f;
                current++;
                if (current == sprites.Length)
                {
                    current = 0;
                }
            }
        }
        sr.sprite = sprites[current];
	}
}
