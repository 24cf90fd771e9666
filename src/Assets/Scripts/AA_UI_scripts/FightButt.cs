/*
 * When clicked in offline play, loads the scene named main directly. Online, it hands the start
 * over to NetworkHandler.instance.playFinalPressed.
 */
using UnityEngine;

public class FightButt : UIButton
{
	public override void OnCall() {
        base.OnCall();
        
        if(NetworkHandler.instance.playOffline) {
            Application.LoadLevel("main");
        }
        else {
            NetworkHandler.instance.playFinalPressed();
        }
	}
}
