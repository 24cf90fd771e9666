/*
 * Shows one accessory as a button and applies it to a player's character. Start finds CharSettings
 * on the object tagged CharSelect and fills idle and clicked with that accessory's first sprite
 * before base.Start, because UIButton.Start draws idle[0]. OnCall passes accessoryNumber to
 * setAccessory for player and redraws the sprite.
 */
using UnityEngine;

public class AccessoryButton : UIButton
{
    public int accessoryNumber;
    CharSettings charSettings;
    public int player;
    // Use this for initialization
    public override void Start()
    {
        charSettings = GameObject.FindGameObjectWithTag("CharSelect").GetComponent<CharSettings>();
        idle = new Sprite[1];
        idle[0] = charSettings.itemCont.faces[accessoryNumber].sprites[0];
        clicked = new Sprite[1];
        clicked[0] = charSettings.itemCont.faces[accessoryNumber].sprites[0];
        
        base.Start();
    }
    
    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    public override void OnCall()
    {
        base.OnCall();
        charSettings.setAccessory(player, accessoryNumber);
        sr.sprite = charSettings.itemCont.faces[accessoryNumber].sprites[0];
        idle = new Sprite[1];
        idle[0] = sr.sprite;
        clicked = new Sprite[1];
        clicked[0] = sr.sprite;
    }
}
