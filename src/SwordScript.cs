using UnityEngine;


/// <summary>
/// Sword trigger: sword contact is a clash with knockback, contact with a player body kills that
/// player.
/// </summary>
public class SwordScript : MonoBehaviour
{
    [Header("Combat Settings")]
    public float knockbackForce = 0.5f;
    /// <summary>
    /// Both swords get this callback; the timer is shared, so the first one handles the clash and
    /// each player is knocked back once.
    /// </summary>
    public float clashCooldown = 0.2f; // Prevent multiple clashes

    [Header("Visual Effects")]
    public ParticleSystem sparkParticleSystem;

    private static float lastClashTime;

    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("Sword collision detected with: " + other.name + ", Tag: " + other.tag);
        
        // Check for collision with another player's sword
        if (other.CompareTag("Sword"))
        {
            // Prevent multiple clashes in quick succession
            if (Time.time - lastClashTime < clashCooldown)
                return;

            lastClashTime = Time.time;

            // Get player scripts
            PlayerScript thisPlayer = GetComponentInParent<PlayerScript>();
            PlayerScript otherPlayer = other.GetComponentInParent<PlayerScript>();

            if (thisPlayer != null && otherPlayer != null)
            {
                Debug.Log("Swords clashed!");
                
                // Trigger spark effect at the collision point
                SpawnSparkEffect(other);
                
                // Add knockback in opposite directions
                Rigidbody2D thisRb = thisPlayer.GetComponent<Rigidbody2D>();
                Rigidbody2D otherRb = otherPlayer.GetComponent<Rigidbody2D>();
                
                if (thisRb != null && otherRb != null)
                {
                    // Calculate knockback direction
                    Vector2 knockbackDirection = (thisPlayer.transform.position - otherPlayer.transform.position).normalized;
                    Vector2 oppositeDirection = -knockbackDirection;

                    thisRb.AddForce(knockbackDirection * knockbackForce, ForceMode2D.Impulse);
                    otherRb.AddForce(oppositeDirection * knockbackForce, ForceMode2D.Impulse);
                    
                    Debug.Log($"Applied knockback: {knockbackForce} in directions {knockbackDirection} and {oppositeDirection}");
                }
                
                // Shake the screen
                if (CameraShake.Instance != null)
                {
                    CameraShake.Instance.Shake(0.1f, 0.1f);
                }
                if (HitStop.Instance != null)
                {
                    HitStop.Instance.Freeze(0.05f); // Small freeze on sword clash
                }
            }
        }
        // Check for collision with a player
        else 
        {
            PlayerScript player = other.GetComponent<PlayerScript>();
            
            // Ensure it's not the current player's own collider
            if (player != null && player.gameObject != transform.parent.gameObject)
            {
                Debug.Log("Sword hit Player " + player.controlScheme);
                
                // Handle player death
                OnPlayerHitBySword(player);
            }
        }
    }

    private void SpawnSparkEffect(Collider2D otherSword)
    {
        // Calculate midpoint between the two swords
        Vector3 sparkPosition = (transform.position + otherSword.transform.position) * 0.5f;
        
        if (sparkParticleSystem != null)
        {
            // Instantiate and play spark effect
            ParticleSystem sparks = Instantiate(sparkParticleSystem, sparkPosition, Quaternion.identity);
            sparks.Play();
            
            // Auto destroy the spark system after its duration
            float sparkDuration = sparks.main.duration + sparks.main.startLifetime.constantMax;
            Destroy(sparks.gameObject, sparkDuration);
            
            Debug.Log($"Spark effect spawned at {sparkPosition}");
        }
        else
        {
            Debug.LogWarning("Spark particle system not assigned to SwordScript!");
        }
    }

    private void OnPlayerHitBySword(PlayerScript player)
    {
        // Add camera shake for the death
        if (CameraShake.Instance != null)
        {
            CameraShake.Instance.Shake(0.25f, 0.2f);
        }

       if (HitStop.Instance != null)
        {
            HitStop.Instance.Freeze(0.3f);
        }

        // Explicitly indicate this is not a laser death
        player.HandleDeath(false);
    }
}
