using UnityEngine;

public class AudioHandler : MonoBehaviour {

    public AudioClip music;
    AudioSource effects;
    AudioSource musicSource;

    void Awake ()
    {
        effects = gameObject.AddComponent<AudioSource>();
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.clip = music;
        musicSource.loop = true;
        musicSource.volume = PlayerPrefs.GetFloat("musicVolume");
        if (music != null)
        {
            musicSource.Play();
        }
    }

    void Update ()
    {
        musicSource.volume = PlayerPrefs.GetFloat("musicVolume");
    }

    public void playClip(AudioClip clip)
    {
        effects.PlayOneShot(clip, PlayerPrefs.GetFloat("audioVolume"));
    }
}
