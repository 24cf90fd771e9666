using UnityEngine;

public class ExitButton : UIButton
{
	// Use this for initialization
	public override void Start () {
	    base.Start();
	}
	
	// Update is called once per frame
	public override void Update () {
	    base.Update();
	}
	
	/// <summary>
	/// Application.Quit has no effect in the Unity editor.
	/// </summary>
	public override void OnCall() {
        base.OnCall();
	    Application.Quit();
	}
}
