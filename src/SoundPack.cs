/*
 * Holds a set of clips and returns the first whose name matches exactly, or null.
 */
using UnityEngine;

public class SoundPack : MonoBehaviour{
    public AudioClip[] sounds;

   public AudioClip FindClip(string _name) {
        foreach (AudioClip a in sounds) {
            if (a.name == _name) {
                return a;
            }
        }
        return null;
    }
}
