using UnityEngine;

public class AudioSlider : UISlider
{
    // Use this for initialization
    public override void Start()
    {
        base.Start();
        
        value = PlayerPrefs.GetFloat("audioVolume");
        
        transform.position += new Vector3(value * distance, 0, 0);
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
        // Values under 0.06 snap to 0 so the low end fully mutes; the value is saved every frame.
        if(value < 0.06f) {
            value = 0;
        }
        PlayerPrefs.SetFloat("audioVolume", value);
    }
}
