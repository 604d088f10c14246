/*
 * Plays the instruction clips in turn, one every 12 seconds after a 3-second start delay, and
 * loops back to the first after the last. Update mutes the source while the mission is won, lost,
 * paused or a partner is dead.
 */
using UnityEngine;

public class InstructionController : MonoBehaviour
{

    public AudioClip[] instructionclip; 
    public AudioSource source;
   
    int playclip;

    // Use this for initialization
    void Start()        
    {
        InvokeRepeating("PlayInstruction", 3, 12);
    }

    void PlayInstruction()
    {
        if (GlobalConstant.isSuccess || GlobalConstant.isGameOver || GlobalConstant.isPause || GlobalConstant.isPartnerDie)
        {
            return;
        }

        // Wraps around. With 3 clips, ticks play 0, 1 and 2, then reset to 0. Ticks skipped by the
        // early return do not advance the index.
        if (playclip <= instructionclip.Length-1)
        {
            source.clip = instructionclip[playclip];
            source.Play();
            playclip++;
        }
        else
        {
            playclip = 0;
            source.clip = instructionclip[playclip];
            source.Play();
            playclip++;
            
        }

    }

    // Update is called once per frame
    void Update()
    {

        if (GlobalConstant.isSuccess || GlobalConstant.isGameOver || GlobalConstant.isPause || GlobalConstant.isPartnerDie)
        {
            source.volume = 0;
            return;
        }
        source.volume = 1;
    }

   

}
