using System.Collections;
using UnityEngine;

/// <summary>
/// Stops time for a moment on a hit; a freeze during a freeze does not stack.
/// </summary>
public class HitStop : MonoBehaviour
{
    public static HitStop Instance;

    private bool frozen;

    void Awake()
    {
        Instance = this;
        // A freeze cut short by a scene load must not carry over into the new scene.
        Time.timeScale = 1f;
    }

    public void Freeze(float duration)
    {
        if (!frozen)
        {
            StartCoroutine(FreezeRoutine(duration));
        }
    }

    private IEnumerator FreezeRoutine(float duration)
    {
        frozen = true;
        Time.timeScale = 0f;
        yield return new WaitForSecondsRealtime(duration);
        Time.timeScale = 1f;
        frozen = false;
    }
}
