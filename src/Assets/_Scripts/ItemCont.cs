/*
 * Maps indices to accessory assets. setItem passes a FaceHat's sprites to a HatAnimation. The
 * sound-pack methods return the clip array of the BlockSounds at that index. Every index must be
 * within its array.
 */
using UnityEngine;

public class ItemCont : MonoBehaviour {

    public FaceHat[] faces;
    public BlockSounds[] blockSounds;
    public BlockSounds[] punchSounds;

    public void setItem(int i, HatAnimation h)
    {
        h.setSprites(faces[i].sprites);
    }

    public AudioClip[] setSoundPack(int i)
    {
        return blockSounds[i].clips;
    }
    public AudioClip[] setPunchSoundPack(int i)
    {
        return punchSounds[i].clips;
    }
}
