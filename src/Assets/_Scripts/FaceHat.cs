/*
 * Holds one head piece's animation frames, which ItemCont hands to HatAnimation.
 */
using UnityEngine;

public class FaceHat : MonoBehaviour {

    public Sprite[] sprites;

}
