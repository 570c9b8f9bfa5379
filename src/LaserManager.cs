/*
 * Fires a laser hazard over and over, each time between a randomly picked fire point and a
 * randomly picked target point. A coroutine started in Start loops forever. Each pass shows a
 * warning sprite midway between the two points, rotated and stretched along the line between them.
 * After warningDuration it replaces the warning with a laser prefab and passes both endpoints to
 * its GrowingLaser. It destroys the laser after laserDuration, then waits a random interval. Both
 * points are flattened to z = 0 before any of this.
 */
using System.Collections;
using UnityEngine;

public class LaserManager : MonoBehaviour
{
    [Header("Setup")]
    public Transform[] firePoints; // e.g., [TopLeft, TopRight, BottomLeft, BottomRight]
    public Transform[] targetPoints; // e.g., [TopStart, TopEnd, BottomStart, BottomEnd]
    public GameObject warningPrefab;

    public GameObject laserPrefab;  // Prefab with GrowingLaser

    [Header("Timing")]
    public float warningDuration = 1.5f;
    public float laserDuration = 1.0f;
    /// <summary>
    /// All timings are in seconds; the float Random.Range overload can return either bound, so each
    /// pause lies between 4 and 8 seconds by default.
    /// </summary>
    public float minSpawnInterval = 4f;
    public float maxSpawnInterval = 8f;

    void Start()
    {
        StartCoroutine(LaserRoutine());
    }

    IEnumerator LaserRoutine()
    {
        while (true)
        {
            // Randomly choose a fire point and a target
            int fireIndex = Random.Range(0, firePoints.Length);
            int targetIndex = Random.Range(0, targetPoints.Length);

            // Dropping z puts both ends in the 2D plane, so the direction, angle and length below
            // ignore any depth difference between the markers.
            Vector3 firePos = new Vector3(firePoints[fireIndex].position.x, firePoints[fireIndex].position.y, 0f);
            Vector3 targetPos = new Vector3(targetPoints[targetIndex].position.x, targetPoints[targetIndex].position.y, 0f);

            // Instantiate warning before the laser
            GameObject warning = Instantiate(warningPrefab, (firePos + targetPos) / 2f, Quaternion.identity);

            SpriteRenderer warningRenderer = warning.GetComponent<SpriteRenderer>();

            if (warningRenderer != null)
            {
                // The warning is placed on the "Hazards" sorting layer at order 10 so it draws on
                // that layer's ordering rather than the prefab's own.
                warningRenderer.sortingLayerName = "Hazards";
                warningRenderer.sortingOrder = 10;
            }

            Vector3 direction = targetPos - firePos;
            // Example: fire point (0,0) and target (3,3) give direction (3,3), an angle of 45
            // degrees and a length of about 4.24, so the sprite turns 45 degrees and stretches
            // 4.24 times along its local x axis.
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            warning.transform.rotation = Quaternion.Euler(0, 0, angle);
            warning.transform.localScale = new Vector3(direction.magnitude, 1f, 1f);

            yield return new WaitForSeconds(warningDuration);
            Destroy(warning);

            // Instantiate laser at origin with no rotation
            GameObject laser = Instantiate(laserPrefab, Vector3.zero, Quaternion.identity);
            
            // Initialize laser script
            GrowingLaser laserScript = laser.GetComponent<GrowingLaser>();
            if (laserScript != null)
            {
                // The laser is spawned at the world origin with no rotation; the two endpoints
                // passed here are the only placement data it receives.
                laserScript.Init(firePos, targetPos);
            }
            else
            {
                Debug.LogError("Laser prefab is missing GrowingLaser script!");
            }

            yield return new WaitForSeconds(laserDuration);
            Destroy(laser);

            // Wait before firing again
            float wait = Random.Range(minSpawnInterval, maxSpawnInterval);
            yield return new WaitForSeconds(wait);
        }
    }
}
