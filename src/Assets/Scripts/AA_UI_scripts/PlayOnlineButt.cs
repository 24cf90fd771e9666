using UnityEngine;

public class PlayOnlineButt : UIButton
{
    NetworkHandler nw;
    // Use this for initialization
    public override void Start()
    {
        base.Start();
        // Needs an object tagged NetworkHandler present when Start runs, or OnCall has nothing to
        // call.
        nw = GameObject.FindGameObjectWithTag("NetworkHandler").GetComponent<NetworkHandler>();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    public override void OnCall()
    {
        base.OnCall();
        nw.playOnlinePressed();
    }
}
