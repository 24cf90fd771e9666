/*
 * Shows one player's callout and combo count on two TextMesh objects. setText shows the callout
 * and starts visibleTimer at 0.8 s, and Update clears the text when the timer reaches zero; a new
 * call restarts the full 0.8 s. setCombo shows "x" and the number only above 1, so 3 gives x3, and
 * blanks the counter otherwise.
 */
using UnityEngine;

public class PlayerText : MonoBehaviour
{
    public TextMesh comboCounter, mainText;
    float visibleTimer = 0f;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (visibleTimer > 0)
        {
            visibleTimer -= Time.deltaTime;
            if (visibleTimer <= 0)
            {
                mainText.text = string.Empty;
            }
        }
    }
    public void setText(string main)
    {
        mainText.text = main;
        visibleTimer = 0.8f;
    }
    public void setCombo(int number)
    {
        if (number > 1)
        {
            comboCounter.text = "x" + number;
        }
        else
        {
            comboCounter.text = string.Empty;
        }
    }
}
