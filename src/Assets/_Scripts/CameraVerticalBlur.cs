/*
 * Applies a vertical blur after a hit. OnHit sets the multiplier, duration and end time as the
 * colour-split effect does. Update turns the remaining share of blurIntensity times the multiplier
 * into a sample count scaled by screen height, with a minimum of 1. OnRenderImage blits only while
 * the hit is active.
 */
using UnityEngine;

public class CameraVerticalBlur : MonoBehaviour
{
    public Material blurMaterial;
    public float hitTime;
    private float hitDelay = 0.2f;
    private float multiplier = 1f;
    public float blurIntensity = 0.03f;

    void Start()
    {
        // The material is copied so the sample count is set per camera, not on the shared asset.
        blurMaterial = new Material(blurMaterial);

        if (!blurMaterial.shader.isSupported)
        {
            enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (blurMaterial != null)
        {
            // Mathf.Lerp clamps t, so after hitTime f is 0 and is raised to 1. Halfway through on
            // a 1080-pixel screen, 0.015 × 1080 = 16.2 becomes 16 samples.
            float f = Mathf.Lerp(0, blurIntensity * multiplier, (hitTime - Time.time) / hitDelay);
            f *= Screen.height;
            if (f < 1)
            {
                f = 1;
            }
            blurMaterial.SetInt("_Samples", (int)f);
        }
    }

    public void OnHit(float multiplier, float hitDelay)
    {
        this.multiplier = multiplier;
        this.hitDelay = hitDelay;
        hitTime = Time.time + hitDelay;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (blurMaterial != null && hitTime > Time.time)
        {
            Graphics.Blit(source, destination, blurMaterial);
        }
    }
}
