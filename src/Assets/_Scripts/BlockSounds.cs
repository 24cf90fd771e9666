using UnityEngine;

public class BlockSounds : MonoBehaviour {

    public AudioClip[] clips;

}
