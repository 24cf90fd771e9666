using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Only caches its Image; nothing runs per frame.
/// </summary>
public class PerkControl : MonoBehaviour
{
    public int state;
    public PlayerPerks perks;
    public Color activeColor;
    Image image;
    // Use this for initialization
    void Start()
    {
        image = GetComponent<Image>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
    }
}
