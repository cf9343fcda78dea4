using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    [SerializeField] private LayerMask platformsLayerMask;
    [SerializeField] private float jumpForce = 5f;
    private Rigidbody2D m_Rigidbody;
    private BoxCollider2D m_boxCollider2d;
    /// <summary>
    /// Charge runs from 1 to about 10 and scales both parts of the jump. At 10 with jumpForce 5,
    /// the launch is 55 up and 50 sideways.
    /// </summary>
    private float charge = 1f;
    private SpriteRenderer spriteRenderer;
    private AudioSource jumpSound;
    private Sprite[] sprites;
    private bool isCharge = false;
    private bool lookLeft = false;

    void Start()
    {
        m_Rigidbody = transform.GetComponent<Rigidbody2D>();
        m_boxCollider2d = transform.GetComponent<BoxCollider2D>();
        spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        // The sheet needs at least seven sprites, because indices 0 to 6 are used.
        sprites = Resources.LoadAll<Sprite>("Finger_spritesheet");
        jumpSound = GetComponent<AudioSource>();
    }
    void Awake()
    {

    }
    void Update()
    {
        // Charge grows by 10 per second only while grounded. It stops once past 10, so it may
        // overshoot slightly, to about 10.1.
        if (isCharge && charge <= 10 && IsGrounded())
        {
            charge += Time.deltaTime * 10;
            this.spriteRenderer.sprite = sprites[0];
        }
        UpdateSprite(charge);
    }
    void UpdateSprite(float charge)
    {
        // Just in case
        if (!IsGrounded())
        {
            // While airborne, sprites[6] is always shown, whatever the charge.
            this.spriteRenderer.sprite = sprites[6];
            return;
        }
        // In case of player not charging the jump 
        if (!isCharge)
        {
            this.spriteRenderer.sprite = sprites[5];
            return;
        }
        // Each condition show a different sprite with diferente charge
        if(charge > 1f && charge < 2.8)
        {
            this.spriteRenderer.sprite = sprites[0];
            return;
        }

        if(charge >= 2.8 && charge < 4.6)
        {
            this.spriteRenderer.sprite = sprites[1];
            return;
        }
        if(charge >= 4.6 && charge < 6.4)
        {
            this.spriteRenderer.sprite = sprites[2];
            return;
        }

        if(charge >= 6.4 && charge < 8.2)
        {
            this.spriteRenderer.sprite = sprites[3];
            return;
        }
        if(charge >= 8.2)
        {
            this.spriteRenderer.sprite = sprites[4];
            return;
        }
    }
    // Launch the player when space key is pressed
    public void OnJump()
    {
        // Only can jump when the player is in the ground
        if (IsGrounded())
        {
            // Force the player to the up and adding charge velocity
            m_Rigidbody.velocity = Vector2.up * charge * jumpForce *1.1f;
            //This statement is to look where the jump is going (right or left)
            if (lookLeft)
            {
                // Force the player to jump to the left
                m_Rigidbody.velocity += Vector2.left * charge * jumpForce;
            }
            else
            {
                // Force the player to jump to the right
                m_Rigidbody.velocity += Vector2.right * charge * jumpForce;
            }
            // play the sound when jumping
            jumpSound.Play();
        }
        // Runs even when the jump was refused in the air, so the charge is lost if released off
        // the ground.
        isCharge = false;
        charge = 1f;
    }
    // Jump pushing down the space key
    private void OnChargeJump()
    {
        isCharge = true;
    }
    // If the player is in the ground, so he can jump
    private bool IsGrounded()
    {
        
        // Casts the full collider box 0.1 units down. Only layers in platformsLayerMask count as
        // ground.
        RaycastHit2D raycastHit2D = Physics2D.BoxCast(m_boxCollider2d.bounds.center, m_boxCollider2d.bounds.size, 0f, Vector2.down, 0.1f,platformsLayerMask);
        
         return raycastHit2D.collider != null;
    }
    private void OnLookLeft()
    {
        // The facing flag decides the sideways direction of the next jump.
        lookLeft = true;
        spriteRenderer.flipX = true;
    }
    private void OnLookRight()
    {
        lookLeft = false;
        spriteRenderer.flipX = false;
    }
}
