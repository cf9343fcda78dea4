using UnityEngine;

public class VerticalMovePlattform : MonoBehaviour
{
    /// <summary>
    /// Moves between y 12 and 20 at 2 units per second, so 8 units take 4 seconds each way.
    /// </summary>
    private float positionDownMax = 12f;
    private float positionUpMax = 20f;
    private bool goUp = true;
    /// <summary>
    /// Only an object named exactly "Player" is carried.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        // If the player is on platform
        if (collision.gameObject.name == "Player")
        {
            // we set the platform as parent of the player
            collision.gameObject.transform.SetParent(this.transform);
        }
    }
    void OnCollisionExit2D(Collision2D collision)
    {
        // if player is outside the platform we remove the platform as parent
        if (collision.gameObject.name == "Player")
        {
            // Detaching puts the player at the scene root, not under any earlier parent.
            collision.gameObject.transform.SetParent(null);
        }
    }
    // Update is called once per frame
    void Update()
    {
        //Set the speed of the Movement of the platform
        var speed = Time.deltaTime * 2;
        // If platform is on the dowwn point then goUp=true
        if (transform.position.y <= positionDownMax)
        {
            goUp = true;
        }
        // If platform is on the up point then goUp=false
        else if (transform.position.y >= positionUpMax)
        {
            goUp = false;
        }
        // if goUp==true then it can go up
        if (goUp)
        {
            transform.position += new Vector3(0, 1, 0) * speed;
        }
        else
        // if goUp==false then it can go down
        if(goUp == false)
        {
            transform.position -= new Vector3(0,1,0) * speed;
        }
  
    }

}
