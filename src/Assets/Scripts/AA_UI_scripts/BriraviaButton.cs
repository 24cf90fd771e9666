/*
 * Each completed click flips child objects 1 and 2 between shown and hidden, then closes every
 * button in others. cancelOthers reaches them by SendMessage, which calls any method named cancel
 * on the target object. The name must therefore stay exactly cancel, with no parameters.
 */
using UnityEngine;

public class BriraviaButton : UIButton
{
    public UIButton[] others;
    // Use this for initialization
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
        transform.GetChild(1).gameObject.SetActive(!transform.GetChild(1).gameObject.activeSelf);
        transform.GetChild(2).gameObject.SetActive(!transform.GetChild(2).gameObject.activeSelf);

        cancelOthers();
    }
    void cancelOthers()
    {
        foreach (UIButton other in others)
        {
            // The message goes to the whole GameObject of each entry, so every component there
            // with a cancel method runs it.
            other.SendMessage("cancel");
        }
    }    
    void cancel()
    {
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(false);
    }
}
