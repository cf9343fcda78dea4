/*
 * Makes the camera follow a Player-tagged object. The camera copies that object's x, clamps its y
 * between minY and maxY, and keeps its own z.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    private Vector2 playerPos;
    private GameObject[] players;
    private float maxY = 42f;
    private float minY = 14f;
    void Start()
    {
        if (players == null)
        {
            players = GameObject.FindGameObjectsWithTag("Player");
        }
        Debug.Log(players.Length);
        if (players.Length == 0)
        {
            Debug.Log("No game objects are tagged with 'Player'");
        }
    }
    void Update()
    {
        // When several objects are tagged Player, each one overwrites playerPos, so the camera
        // follows the last one in the array.
        foreach (GameObject player in players)
        {
            playerPos = player.transform.position;
        }
        var x = playerPos.x;
        var y = playerPos.y;
        var z = transform.position.z;

        // For example, a player at y = 50 puts the camera at y = 42, and a player at y = 5 puts it
        // at 14.
        if (y > maxY)
        {
            y = maxY;
        }
        else if (y < minY)
        {
            y = minY;
        }

    

        transform.position = new Vector3(x, y, z);
    }
}
