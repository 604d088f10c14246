/*
 * Plays the AudioSource on the same GameObject; without one, GetComponent gives null and Play
 * throws.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public void btnClickSound()
    {
        GetComponent<AudioSource>().Play();
    }
}
