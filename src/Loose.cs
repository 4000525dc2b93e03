using UnityEngine;

public class Loose : MonoBehaviour
{
    public AudioClip loosing;
    private AudioSource audio;

    // Start is called before the first frame update
    void Start()
    {
        
         // An AudioSource on this same GameObject is required; without one this call throws.
         audio = GetComponent<AudioSource>();
         // This plays once when the game-over scene loads.
         audio.PlayOneShot(loosing);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
