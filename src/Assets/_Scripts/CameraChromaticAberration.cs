/*
 * Applies a colour-split post effect after a hit. OnHit stores a strength multiplier and duration
 * and sets hitTime to now plus that duration. Until hitTime, Update writes red, green and blue
 * offsets into this camera's copy of the material, and OnRenderImage blits through it. The offset
 * fades linearly from the full strength at the hit to zero at hitTime.
 */
using UnityEngine;

public class CameraChromaticAberration : MonoBehaviour
{
    public Material chromaticAberrationMaterial;
    public float hitTime = 0f;
    private float hitDelay = 0.2f;
    private float multiplier = 1f;
    public float aberrationIntensity = 0.015f;

    // Creates a private material used to the effect 
    void Start()
    {
        // new Material(material) makes a copy, so changing offsets leaves the shared asset
        // untouched.
        chromaticAberrationMaterial = new Material(chromaticAberrationMaterial);

        if (!chromaticAberrationMaterial.shader.isSupported)
        {
            enabled = false;
        }
    }
    void Update()
    {
        if (hitTime > Time.time)
        {
            if (chromaticAberrationMaterial != null)
            {
                // With intensity 0.015, multiplier 1 and delay 0.2, the offset 0.1s after the hit
                // has t 0.5 and f 0.0075.
                float f = Mathf.Lerp(0, aberrationIntensity * multiplier, (hitTime - Time.time) / hitDelay);
                // The three channels shift in different directions by the same amount, which
                // separates the colours.
                chromaticAberrationMaterial.SetVector("_OffsetR", new Vector4(f, -f, 0, 0));
                chromaticAberrationMaterial.SetVector("_OffsetG", new Vector4(0, f, 0, 0));
                chromaticAberrationMaterial.SetVector("_OffsetB", new Vector4(-f, -f, 0, 0));
            }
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
        if (chromaticAberrationMaterial != null && hitTime > Time.time)
        {
            Graphics.Blit(source, destination, chromaticAberrationMaterial);
        }
    }
}
