/*
 * Drives a one-button player. While alive, holding the key for its scheme pushes the body along
 * its up axis, or along down when flipMovementDirection is set; letting go spins it in place.
 * Speed is then capped at maxSpeed. Awake caches components, applies drag, freezes physics
 * rotation and picks a sprite from controlScheme. Bumping another player shoves that player away.
 * Leaving a Boundary trigger, or a HandleDeath call from a sword hit, kills the player once. Death
 * freezes its physics, disables its collider and reports it to GameManager, or destroys the player
 * when there is no GameManager.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
    [Header("Player Sprites")]
    public Sprite player1Sprite;
    public Sprite player2Sprite;
    public Sprite player3Sprite;
    public Sprite player4Sprite;

    [Header("Player Movement")]
    public float rotationSpeed = 90f;
    public float moveForce = 10f;
    public float maxSpeed = 5f;
    public float linearDrag = 2f;
    public bool flipMovementDirection = true;
    public bool isAlive = true;
    
    [Header("Player Info")]
    public int playerId;
    /// <summary>
    /// Values 1 to 4 select both the sprite and the key; any other value keeps the prefab's sprite
    /// and ignores all input.
    /// </summary>
    public int controlScheme;
    public Team team;

    public enum Team { Blue, Red }

    [Header("Push Settings")]
    public float pushForce = 3f;
    
    // Components
    private Rigidbody2D rb;
    private Collider2D col;
    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        // Get components
        rb = GetComponent<Rigidbody2D>();
        col = GetComponent<Collider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        
        // Configure Rigidbody2D for direct control
        rb.drag = linearDrag;
        // With rotation frozen, collisions cannot spin the body, so facing changes only through
        // transform.Rotate in HandleControls.
        rb.freezeRotation = true;
        
        // Set player appearance based on control scheme
        if (spriteRenderer != null)
        {
            // Awake runs when the object is created, so controlScheme must already be serialized
            // on the object; setting it from code afterwards does not change the sprite.
            switch (controlScheme)
            {
                case 1: spriteRenderer.sprite = player1Sprite; break;
                case 2: spriteRenderer.sprite = player2Sprite; break;
                case 3: spriteRenderer.sprite = player3Sprite; break;
                case 4: spriteRenderer.sprite = player4Sprite; break;
            }
        }
    }

    private void Update()
    {
        // Only process movement if player is alive
        if (!isAlive) return;
        
        HandleControls();
        LimitSpeed();
    }

    private void HandleControls()
    {
        Vector2 moveDirection = flipMovementDirection ? -transform.up : transform.up;
        
        switch (controlScheme)
        {
            case 1: // Space
                // Scaling the impulse by deltaTime makes thrust per second independent of frame
                // rate. At moveForce 10 and 60 fps, each frame adds about 0.167 units of impulse.
                // Schemes 1 and 3 turn with a positive z angle when idle, schemes 2 and 4 with a
                // negative one.
                if (Input.GetKey(KeyCode.Space))
                    rb.AddForce(moveDirection * moveForce * Time.deltaTime, ForceMode2D.Impulse); // Forward movement
                else
                    transform.Rotate(0, 0, rotationSpeed * Time.deltaTime); // Rotate when not moving
                break;

            case 2: // Return
                if (Input.GetKey(KeyCode.Return))
                    rb.AddForce(moveDirection * moveForce * Time.deltaTime, ForceMode2D.Impulse);
                else
                    transform.Rotate(0, 0, -rotationSpeed * Time.deltaTime);
                break;

            case 3: // Tab
                if (Input.GetKey(KeyCode.Tab))
                    rb.AddForce(moveDirection * moveForce * Time.deltaTime, ForceMode2D.Impulse);
                else
                    transform.Rotate(0, 0, rotationSpeed * Time.deltaTime);
                break;

            case 4: // Backspace
                if (Input.GetKey(KeyCode.Backspace))
                    rb.AddForce(moveDirection * moveForce * Time.deltaTime, ForceMode2D.Impulse);
                else
                    transform.Rotate(0, 0, -rotationSpeed * Time.deltaTime);
                break;
        }
    }

    private void LimitSpeed()
    {
        // Rescaling keeps the direction and trims only the length: velocity (6,8) has magnitude
        // 10, and with maxSpeed 5 it becomes (3,4).
        if (rb.velocity.magnitude > maxSpeed)
        {
            rb.velocity = rb.velocity.normalized * maxSpeed;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        PlayerScript otherPlayer = collision.collider.GetComponent<PlayerScript>();
        // Both players receive this callback for the same contact, so each shoves the other away
        // along the line between their centres with pushForce.
        if (otherPlayer != null && otherPlayer != this)
        {
            Vector2 pushDirection = (otherPlayer.transform.position - transform.position).normalized;
            Rigidbody2D otherRB = otherPlayer.GetComponent<Rigidbody2D>();
            if (otherRB != null)
            {
                otherRB.AddForce(pushDirection * pushForce, ForceMode2D.Impulse);
            }
        }
    }

    /// <summary>
    /// The arena edge must be a trigger collider tagged Boundary; exiting it counts as a non-laser
    /// death.
    /// </summary>
    private void OnTriggerExit2D(Collider2D other)
    {
        // Check if player left the arena boundary
        if (other.CompareTag("Boundary"))
        {
            HandleDeath(false); // Not caused by laser
        }
    }
    
    public void HandleDeath(bool killedByLaser)
    {
        // Only process if player is alive
        if (!isAlive) return;
        
        isAlive = false;
        Debug.Log($"Player {playerId} died (by laser: {killedByLaser})");
        
        // Stop the player
        if (rb != null)
        {
            rb.velocity = Vector2.zero;
            rb.isKinematic = true; // Make the player kinematic to avoid physics interactions
        }
        
        // Disable collider to avoid further collisions
        if (col != null)
        {
            col.enabled = false;
        }
        
        // Notify GameManager that a player has died
        if (GameManager.Instance != null)
        {
            // When GameManager exists, the object is left in the scene here and its fate is up to
            // that manager.
            GameManager.Instance.HandlePlayerDeath(this, killedByLaser);
        }
        else
        {
            // If no GameManager exists, destroy the player
            Destroy(gameObject);
        }
    }
    
    /// <summary>
    /// Only the sprite is hidden; the object and its scripts stay active.
    /// </summary>
    public void Hide()
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.enabled = false;
        }
    }
}
