/*
 * Stores each player's colour and accessory index for character select. Start picks two different
 * random colours from the first eight entries and random accessories 0 to 3. On a flagged first
 * match it forces entries 1 and 2 instead. setColor and setAccessory update both the stored value
 * and the preview sprite or hat.
 */
using UnityEngine;

public class CharSettings : MonoBehaviour {

    public Color[] colorList;
    public Color color1;
    public Color color2;
    public int acc1;
    public int acc2;

    public SpriteRenderer p1;
    public SpriteRenderer p2;
    public HatAnimation hat1;
    public HatAnimation hat2;

    public ItemCont itemCont;

    // Use this for initialization
    void Start ()
    {
	    itemCont = GameObject.FindGameObjectWithTag("ItemCont").GetComponent<ItemCont>();
        // Random.Range(0, 8) gives 0 to 7, so colorList needs at least eight entries. The loop
        // rerolls until the colours differ, so two distinct colours must exist among them.
        color1 = colorList[Random.Range(0,8)];
        do
        {
            color2 = colorList[Random.Range(0, 8)];
        }
        while (color2 == color1);
        // GetInt returns 0 for a missing key, and MenuCameraShake sets this flag to 0. The
        // override happens once, then the flag is set to 1.
        if (PlayerPrefs.GetInt("firstImpression") == 0)
        {
            color1 = colorList[1];
            color2 = colorList[2];
            PlayerPrefs.SetInt("firstImpression", 1);
        }
        // Accessory indices 0 to 3 are passed to ItemCont.setItem and index its faces array.
        acc1 = Random.Range(0, 4);
        acc2 = Random.Range(0, 4);
    }
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    /// <summary>
    /// Any player value other than 1 updates player two.
    /// </summary>
    public void setColor(int player, Color c)
    {
        if (player == 1)
        {
            color1 = c;
            p1.color = c;
        }
        else
        {
            color2 = c;
            p2.color = c;
        }
    }

    public void setAccessory(int player, int n)
    {
        if (player == 1)
        {
            acc1 = n;
            itemCont.setItem(n, hat1);
        }
        else
        {
            acc2 = n;
            itemCont.setItem(n, hat2);
        }
    }
}
