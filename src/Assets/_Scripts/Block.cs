/*
 * Models one background square. It circles its start position with a randomized speed, radius and
 * direction, and reacts to BackgroundManager's pulse and flash calls. After its delay, a pulse
 * eases the scale toward a target, snaps there, brightens the colour and then eases back to scale
 * one, where the colour resets. After its delay, a flash eases the colour toward white and then
 * back to the starting shade. The z position follows the scale, so larger squares sit at more
 * negative z.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    [Range(1, 2)]
    public float pulseIntensity;
    
    [Range(0, 23)]
    public float pulseSpeed;


    public float circleSpeed;
    public float circleDistance;
    Vector3 startPos;
    float circleOffset;
    float direction;
    


    float pulseTimer;
    float flashTimer;
    Color targetColor;
    Vector3 pulseTarget;

    public SpriteRenderer sr;
    Color startColor;

	// Use this for initialization
	void Start ()
    {
        startPos = transform.position;
        // A random phase and spin sign keep neighbouring squares out of step.
        circleOffset = Random.Range(0, 3.14159f);
        direction = Random.value > 0.5f ? -1 : 1;
        circleSpeed += Random.Range(-1f, 1f);
        circleDistance += Random.Range(-circleDistance * 0.1f,circleDistance * 0.1f);
        // Start runs after BackgroundManager has set the grey, so startColor holds that shade.
        startColor = sr.color;
        targetColor = startColor;
        pulseTarget = Vector3.one;
	}
	
	// Update is called once per frame
	void Update ()
    {
        transform.position = startPos + new Vector3(Mathf.Cos(Time.time * circleSpeed + circleOffset), Mathf.Sin(Time.time * circleSpeed + circleOffset)) * circleDistance * direction;
        if (pulseTimer > 0)
        {
            pulseTimer -= Time.deltaTime;
        }
        else
        {
            transform.localScale = Vector3.Lerp(transform.localScale, pulseTarget, Time.deltaTime * pulseSpeed);
            // The snap happens within 0.02 on x while the scale is not exactly one. At a target
            // such as 2, the colour brightens by 1.6 and the target resets to one, so the square
            // shrinks back. On reaching one, the colour returns to startColor and this branch
            // stops matching.
            if (Mathf.Abs(transform.localScale.x - pulseTarget.x) < 0.02f && transform.localScale != Vector3.one)
            {
                transform.localScale = pulseTarget;
                if (transform.localScale == Vector3.one)
                {
                    sr.color = startColor;
                }
                else
                {
                    sr.color = new Color(startColor.r * 1.6f, startColor.g * 1.6f, startColor.b * 1.6f);
                }
                pulseTarget = Vector3.one;

            }
        }
        if (flashTimer > 0)
        {
            flashTimer -= Time.deltaTime;
        }
        else
        {
            // This colour lerp runs every frame once the delay is over, so it also fades the 1.6
            // brightening back toward startColor.
            sr.color = Color.Lerp(sr.color, targetColor, Time.deltaTime * 24);
            // Near-white red flips the target back to startColor, so a flash is a rise to white
            // followed by a fall.
            if (sr.color.r > 0.96f)
            {
                targetColor = startColor;
            }
        }
        // z is set after the circular move to -scale.z, e.g. scale 2 gives z -2.
        transform.position = new Vector3(transform.position.x, transform.position.y, -transform.localScale.z);
    }

    public void pulse(float delay, float intensity)
    {
        pulseTimer = delay;
        // The inspector's Range limit does not apply to values written here; BackgroundManager can
        // pass values below 1.
        pulseIntensity = intensity;
        pulseTarget = Vector3.one * pulseIntensity;
    }

    public void flash(float delay)
    {
        targetColor = Color.white;
        flashTimer = delay;
    }
}
