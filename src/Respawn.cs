/*
 * Sends every object tagged Player back to the current respawn point whenever something collides
 * with this object.
 */
using UnityEngine;

public class Respawn : MonoBehaviour
{
    Vector2 playerPos;
    private GameObject[] players;
    void Start()
    {
        if (players == null)
        {
            players = GameObject.FindGameObjectsWithTag("Player");
        }
        if (players.Length == 0)
        {
            Debug.Log("No game objects are tagged with 'Player'");
        }
    }

    // Update is called once per frame
    void Update()
    {
           
    }
    void OnCollisionEnter2D()
    {
        // The player list is gathered once in Start, so objects tagged later are not moved, and an
        // empty list moves nothing.
        foreach (GameObject player in players)
        {
            player.transform.position = PositionManager.Instance.respawnPosition;          
        }
    }
}
