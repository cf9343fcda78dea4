using UnityEngine;

public class HorizontaMovePlatform : MonoBehaviour
{
    /// <summary>
    /// Moves between x 82 and 95 at 3 units per second, about 4.3 seconds each way.
    /// </summary>
    private float positionRightMax = 95f;
    private float positionLeftMax = 82f;
    private bool goRight = true;
    void OnCollisionEnter2D(Collision2D collision)
    {
        // Matches by exact name, not tag, so an object named "Player(Clone)" is not carried.
        if (collision.gameObject.name == "Player")
        {
            // Parenting makes the player ride along while the platform moves.
            collision.gameObject.transform.SetParent(this.transform);
        }
    }
    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.name == "Player")
        {
            collision.gameObject.transform.SetParent(null);
        }
    }
    // Update is called once per frame
    void Update()
    {
        //Set the speed of the Movement of the platform
        var speed = Time.deltaTime * 3;
        // If platform is on the righ point then goRight=false
        if (transform.position.x >= positionRightMax)
        {
            goRight = false; 
        }
        else if (transform.position.x <= positionLeftMax)
        {
            goRight = true;  
        }
        // if goRight==true then it can go right
        if (goRight)
        {    
            transform.position += new Vector3(1,0,0) * speed;
        }
        else
        // Otherwise move the platform to the left
        if(goRight == false)
        {
            transform.position -= new Vector3(1,0,0) * speed;
        }
  
    }

}
