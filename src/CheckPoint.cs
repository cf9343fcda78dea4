using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    private AudioSource sound;
    private bool activated = false;
    // Start is called before the first frame update
    void Start()
    {
        sound = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Every entry moves the respawn point here, but the sound plays only on the first entry.
    /// </summary>
    void OnTriggerEnter2D()
    {
        PositionManager.Instance.respawnPosition = this.transform.position;
        if (!activated)
        {
            sound.Play();
            activated = true;
        }
        
    }
}
