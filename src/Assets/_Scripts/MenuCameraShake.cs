/*
 * Shakes the menu camera for 0.1s and plays a random clip on each left click. Start writes
 * PlayerPrefs flags: menu becomes 1, and firstImpression becomes 0 so CharSettings forces its
 * fixed colours next match. On the first launch it also sets skillMode to 2.
 */
using UnityEngine;

public class MenuCameraShake : MonoBehaviour
{
    float timer;
    Vector3 startPosition;

    AudioHandler audioHandler;
    public AudioClip[] sounds;

    // Use this for initialization
    void Start ()
    {
        startPosition = transform.position;
        audioHandler = GetComponent<AudioHandler>();
        PlayerPrefs.SetInt("menu", 1);
        PlayerPrefs.SetInt("firstImpression", 0);
        // A missing key reads as 0, so this runs only until firstEver has been saved as 1.
        if (PlayerPrefs.GetInt("firstEver") == 0)
        {
            PlayerPrefs.SetInt("skillMode", 2);
            PlayerPrefs.SetInt("firstEver", 1);
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if (timer >= 0)
        {
            timer -= Time.deltaTime;
            // Each axis jitters by up to ±0.1 units around the recorded start.
            transform.position = startPosition + new Vector3(Random.value - 0.5f, Random.value - 0.5f) * 0.2f;
        }
        else
        {
            transform.position = startPosition;
        }

        if (Input.GetMouseButtonDown(0))
        {
            timer = 0.1f;
            audioHandler.playClip(sounds[Random.Range(0, sounds.Length)]);
        }
        
	}
}
