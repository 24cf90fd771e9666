using UnityEngine;

/// <summary>
/// Reacts to hits with several eased effects. punchShake and blockShake raise the blackness panel,
/// shrink the pillar, grow the backdrop, start a 0.2s camera jitter, and trigger the blur and
/// colour-split children. Update moves each element toward its target; within 0.02 it snaps and
/// resets the target to rest, so every effect goes out and comes back. Punches also drift the
/// camera toward the struck side, zoom in 0.02 and ripple the BackgroundManager grid. The zoom
/// eases back toward 5 only after reset clears moved.
/// </summary>
public class CameraShake : MonoBehaviour {
    Vector3 targetPos;

    public Transform blackness;
    Vector3 blackStart;
    Vector3 blackTarget;

    public Transform c1;
    public Transform c2;
    public Transform pillar;
    Vector3 pillarTarget;
    public Transform back;
    Vector3 backTarget;
    /// <summary>
    /// This is true from the first punch until reset, and blocks the zoom from easing back.
    /// </summary>
    bool moved = false;
    

    float shakeTimer;
    float shakeIntensity;
    [Range(0f, 0.15f)]
    public float punchShakeIntensity;
    [Range(0f, 0.15f)]
    public float blockShakeIntensity;

    public BackgroundManager bm;

	// Use this for initialization
	void Start ()
    {
        targetPos = new Vector3(0, 0, -10);
        blackStart = blackness.position;
        blackTarget = blackness.position;
        pillarTarget = Vector3.one;
        backTarget = Vector3.one;
    }
	
	// Update is called once per frame
	void Update ()
    {
        transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * 12);
        if (blackness.position != blackTarget)
        {
            blackness.position = Vector3.MoveTowards(blackness.position, blackTarget, 20 * Time.deltaTime);
            // Vector2.Distance ignores z, so only x and y count toward arrival.
            if (Vector2.Distance(blackness.position, blackTarget) <= 0.02f)
            {
                blackness.position = blackTarget;
                // Once risen, the target becomes the start, so the panel moves back down and then
                // stops.
                blackTarget = blackStart;
            }
        }
        if (pillarTarget != pillar.localScale)
        {
            pillar.localScale = Vector3.MoveTowards(pillar.localScale, pillarTarget, 4 * Time.deltaTime);
            if (Vector2.Distance(pillarTarget, pillar.localScale) <= 0.02f)
            {
                pillar.localScale = pillarTarget;
                pillarTarget = Vector3.one;
            }
        }
        if (backTarget != back.localScale)
        {
            back.localScale = Vector3.MoveTowards(back.localScale, backTarget, 4 * Time.deltaTime);
            if (Vector2.Distance(backTarget, back.localScale) <= 0.02f)
            {
                back.localScale = backTarget;
                backTarget = Vector3.one;
            }
        }

        if (shakeTimer >= 0)
        {
            shakeTimer -= Time.deltaTime;
            // During the jitter, the camera sits at a random unit direction times the intensity
            // around (0,0,-10), ignoring targetPos. Afterwards it lerps back.
            transform.position = new Vector3(Random.value - 0.5f, Random.value - 0.5f).normalized * shakeIntensity + new Vector3(0, 0, -10);
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * 12);
        }
        if (!moved)
        {
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 5, Time.deltaTime);
        }
	}

    public void punchShake(Transform t)
    {
        blackTarget = blackStart + new Vector3(0, 1, 0);
        pillarTarget = Vector3.one * 0.92f;
        backTarget = Vector3.one * 1.07f;
        shakeTimer = 0.2f;
        shakeIntensity = punchShakeIntensity;
        // GetComponentInChildren also searches this object; both effects must be present or these
        // calls fail on null.
        GetComponentInChildren<CameraVerticalBlur>().OnHit(1, shakeTimer);
        GetComponentInChildren<CameraChromaticAberration>().OnHit(1, shakeTimer);
        // Each punch drifts 0.1 toward the sign of the struck transform's x, only while |x| is
        // below 1.5. For example, 15 same-side punches reach about 1.5.
        if (Mathf.Abs(targetPos.x) < 1.5f)
        {
            targetPos += new Vector3(Mathf.Sign(t.position.x), 0) * 0.1f;
        }
        moved = true;
        // These zoom steps add up across punches and stay until reset.
        Camera.main.orthographicSize -= 0.02f;
        bm.hit();
    }

    public void blockShake(Transform t)
    {
        blackTarget = blackStart + new Vector3(0, 1, 0);
        pillarTarget = Vector3.one * 0.95f;
        backTarget = Vector3.one * 1.04f;
        shakeTimer = 0.2f;
        shakeIntensity = blockShakeIntensity;
        GetComponentInChildren<CameraVerticalBlur>().OnHit(0.5f, shakeTimer);
        GetComponentInChildren<CameraChromaticAberration>().OnHit(0.5f, shakeTimer);
    }

    public void reset()
    {
        targetPos = new Vector3(0, 0, -10);
        moved = false;
    }
}
