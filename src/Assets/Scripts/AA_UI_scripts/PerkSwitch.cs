/*
 * Lights a perk icon when perks.checkManual reports that perk perkNumber is on for playerNumber.
 * On the frame it turns on, child 1 is shown and timer starts at 0.6 s, and the countdown below
 * hides it again. While the perk is on, the Image keeps activeColor; switching off does not
 * restore the earlier color.
 */
using UnityEngine;
using UnityEngine.UI;
public class PerkSwitch : MonoBehaviour
{
    public int perkNumber;
    public int playerNumber;
    public PlayerPerks perks;
    public Color activeColor;
    Image image;
    bool isActive;
    float timer;
    // Use this for initialization
    void Start()
    {
        image = GetComponent<Image>();         
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (perks.checkManual(playerNumber, perkNumber))
        {
            // isActive holds last frame's result, so the flash starts only on an off-to-on change,
            // not on every frame.
            if (!isActive)
            {
                timer = 0.6f;
                transform.GetChild(1).gameObject.SetActive(true);
            }
            isActive = true;
            image.color = activeColor;
        }
        else
        {
            isActive = false;
        }
        // Runs whether or not the perk is still on, so the child always hides 0.6 s after the
        // change.
        if(timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                transform.GetChild(1).gameObject.SetActive(false);
            }
        }
    }
}
