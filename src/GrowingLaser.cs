using UnityEngine;

/// <summary>
/// A beam that grows from its fire point to its target; a player body its trigger touches dies.
/// </summary>
public class GrowingLaser : MonoBehaviour
{
    public float growTime = 0.3f;

    private Vector3 firePos;
    private Vector3 targetPos;
    private float elapsed;

    public void Init(Vector3 firePos, Vector3 targetPos)
    {
        this.firePos = firePos;
        this.targetPos = targetPos;
        elapsed = 0f;
        Layout(0f);
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        Layout(Mathf.Min(elapsed / growTime, 1f));
    }

    /// <summary>
    /// Laid out as LaserManager lays out the warning: centred between the fire point and the tip,
    /// turned towards the target, X scale the beam's length.
    /// </summary>
    private void Layout(float grown)
    {
        Vector3 direction = targetPos - firePos;
        Vector3 tip = firePos + direction * grown;
        transform.position = (firePos + tip) / 2f;
        transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
        transform.localScale = new Vector3(direction.magnitude * grown, 1f, 1f);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        PlayerScript player = other.GetComponent<PlayerScript>();
        if (player != null)
        {
            player.HandleDeath(true);
        }
    }
}
