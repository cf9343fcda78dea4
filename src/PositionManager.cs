/*
 * Holds one shared instance with the respawn point. Checkpoints overwrite this point and Respawn
 * reads it. It starts at the fixed startingPosition.
 */
using UnityEngine;

public class PositionManager : MonoBehaviour
{
    public Vector2 respawnPosition{get; set; }
    private Vector2 startingPosition = new Vector2(-7.4f,4f);
    private static PositionManager _instance;
    public static PositionManager Instance
    {
        get {return _instance;}
    }
    private void Awake()
    {
        // If player falls down save the position
        respawnPosition = startingPosition;
        // Any later copy destroys its own object and leaves Instance pointing at the first copy.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }else
        _instance = this;
    }
}
