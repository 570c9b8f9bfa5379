/*
 * Emits dust from a Rigidbody2D's speed. Above occurAfterVelocity + 0.1 (2.1 by default), it
 * replays the particle system whenever more than dustFormationPeriod seconds have passed since the
 * last replay. At or below that speed it stops the system.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour
{
     [Range(0,10)]
    [SerializeField] private int occurAfterVelocity = 2;
    [Range(0, 0.2f)]
    [SerializeField] private float dustFormationPeriod;
    [SerializeField] private ParticleSystem movementParticle;
    private float counter;
    [SerializeField] private Rigidbody2D rb;
    
    void Update()
    {
        counter += Time.deltaTime;
        
        // Use rb.velocity.magnitude to get current speed
        float currentSpeed = rb.velocity.magnitude;
        
        if (currentSpeed > occurAfterVelocity + 0.1f)
        {
            if (counter > dustFormationPeriod)
            {
                movementParticle.Play();
                counter = 0;
            }
        }
        else if (movementParticle.isPlaying)
        {
            movementParticle.Stop();
        }
    }
}
