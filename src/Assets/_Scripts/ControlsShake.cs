/*
 * Jitters four UI rects, p1, p2, p1Def and p2Def, each with its own timer. While a timer is
 * positive, Update offsets that rect from the position recorded in Start. Once it expires, the
 * rect is put back exactly.
 */
using UnityEngine;

public class ControlsShake : MonoBehaviour {
    public RectTransform p1;
    public RectTransform p2;
    Vector2 posP1;
    Vector2 posP2;    
    public RectTransform p1Def;
    public RectTransform p2Def;
    Vector2 posP1Def;
    Vector2 posP2Def;    

    float timer1;
    float timer2;
    float timerDef1;
    float timerDef2;

	// Use this for initialization
	void Start ()
    {
        posP1 = p1.anchoredPosition;
        posP2 = p2.anchoredPosition;
        posP1Def = p1Def.anchoredPosition;
        posP2Def = p2Def.anchoredPosition;
        timer1 = 0;
        timer2 = 0;
        timerDef1 = 0;
        timerDef2 = 0;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (timer1 > 0)
        {
            timer1 -= Time.deltaTime;
            // (Random.value - 0.5) × 10 moves each axis by up to ±5 units.
            p1.anchoredPosition = posP1 + new Vector2(Random.value - 0.5f, Random.value - 0.5f) * 10;
        }
        else
        {
            // The rect is reset every idle frame, so any other code moving these rects is
            // overridden.
            p1.anchoredPosition = posP1;
        }
        if (timerDef1 > 0)
        {
            timerDef1 -= Time.deltaTime;
            p1Def.anchoredPosition = posP1Def + new Vector2(Random.value - 0.5f, Random.value - 0.5f) * 10;
        }
        else
        {
            p1Def.anchoredPosition = posP1Def;
        }

        if (timer2 > 0)
        {
            timer2 -= Time.deltaTime;
            p2.anchoredPosition = posP2 + new Vector2(Random.value - 0.5f, Random.value - 0.5f) * 10;
        }
        else
        {
            p2.anchoredPosition = posP2;
        }
        if (timerDef2 > 0)
        {
            timerDef2 -= Time.deltaTime;
            p2Def.anchoredPosition = posP2Def + new Vector2(Random.value - 0.5f, Random.value - 0.5f) * 10;
        }
        else
        {
            p2Def.anchoredPosition = posP2Def;
        }
    }

    /// <summary>
    /// Repeated calls restart the 0.2s shake rather than adding to it.
    /// </summary>
    public void shakeP1()
    {
        timer1 = 0.2f;
    }
    public void shakeP2()
    {
        timer2 = 0.2f;
    }
    public void shakeP1Def()
    {
        timerDef1 = 0.2f;
    }
    public void shakeP2Def()
    {
        timerDef2 = 0.2f;
    }
}
