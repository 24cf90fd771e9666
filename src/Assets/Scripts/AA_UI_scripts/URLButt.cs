/*
 * Opens the address in url through Application.OpenURL when the click animation completes and
 * OnCall runs.
 */
using UnityEngine;

public class URLButt : UIButton
{
    public string url;
    public override void Start()
    {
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
        Application.OpenURL(url);
    }
}
