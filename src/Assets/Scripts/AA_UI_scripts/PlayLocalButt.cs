/*
 * On click, calls playOfflinePressed on the NetworkHandler component of the object tagged
 * NetworkHandler. That component is found once in Start, after base.Start.
 */
using UnityEngine;

public class PlayLocalButt : UIButton
{
    NetworkHandler nw;
    public override void Start()
    {
        base.Start();
        nw = GameObject.FindGameObjectWithTag("NetworkHandler").GetComponent<NetworkHandler>();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void OnCall()
    {
        base.OnCall();
        nw.playOfflinePressed();
    }

}
