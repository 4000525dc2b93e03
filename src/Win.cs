using UnityEngine;
public class Win : MonoBehaviour
{
    public AudioClip WinSound;
    private AudioSource audio;

    // Start is called before the first frame update
    void Start()
    {
       
         // An AudioSource on this same GameObject is required; without one this call throws.
         audio = GetComponent<AudioSource>();
         // This plays once when the win scene loads.
         audio.PlayOneShot(WinSound);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
}
