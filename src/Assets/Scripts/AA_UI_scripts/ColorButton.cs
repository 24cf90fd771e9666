/*
 * On click, sends sr.color to CharSettings as the color for player. That color is the one UIButton
 * set earlier in the same Update, normally hoverColor because the button is still clicked.
 */
using UnityEngine;

public class ColorButton : UIButton
{
    CharSettings settings;
    public int player;
    // Use this for initialization
    public override void Start()
    {
        base.Start();
        settings = GameObject.FindGameObjectWithTag("CharSelect").GetComponent<CharSettings>();
    }

    public override void OnCall()
    {
        base.OnCall();
        settings.setColor(player, sr.color);
    }
}
