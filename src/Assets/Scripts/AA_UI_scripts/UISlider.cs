/*
 * Horizontal drag slider. value is the knob's offset from its start position divided by distance,
 * so it runs from 0 to 1. Pressing on the collider hooks the knob; while hooked it follows the
 * mouse x, held between start and start+distance, and releasing the mouse anywhere unhooks it.
 * Subclasses that restore a saved value move the transform after base.Start, because startPosition
 * is captured there.
 */
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public float distance;
    public Color idleColor, hoverColor;
    BoxCollider2D coll;
    Vector3 startPosition;
    SpriteRenderer sr;
    /// <summary>
    /// Stays true after the mouse leaves the collider, so dragging continues until the button is
    /// released.
    /// </summary>
    bool hooked;
    public float value;
    // Use this for initialization
    public virtual void Start()
    {
        coll = GetComponent<BoxCollider2D>();
        sr = GetComponent<SpriteRenderer>();
        startPosition = transform.position;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        bool hover = coll.OverlapPoint(mousePos);

        if (hover && Input.GetMouseButtonDown(0))
        {
            hooked = true;
        }

        if (hover || hooked)
        {
            sr.color = hoverColor;
        }
        else
        {
            sr.color = idleColor;
        }

        if (hooked)
        {
            // Three cases. Right of the end, the knob pins to start+distance. Between the ends, it
            // takes the mouse x. Left of start, it returns to start. With start x 0 and distance
            // 4, mouse x 5 gives 4 and value 1, while mouse x 2 gives value 0.5.
            if (Mathf.Abs(mousePos.x - startPosition.x) > distance && mousePos.x >= startPosition.x)
            {
                transform.position = startPosition + new Vector3(distance, 0);
            }
            else if (mousePos.x >= startPosition.x)
            {
                transform.position = new Vector3(mousePos.x, startPosition.y, startPosition.z);
            }
            else
            {
                transform.position = startPosition;
            }

        }

        // Checked after moving, so the release frame still applies one last drag step.
        if (Input.GetMouseButtonUp(0))
        {
            hooked = false;
        }
        // Recomputed every frame from the position, so a value written by other code lasts only if
        // the transform moved to match. distance must not be zero.
        value = (transform.position.x - startPosition.x) / distance;
    }
}
