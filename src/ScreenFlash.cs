/*
 * Tints a UI Image for one-shot flashes and for a looping alarm pulse. The first ScreenFlash to
 * wake becomes the static Instance, and any later one destroys its own GameObject. Flash jumps to
 * a colour and fades to clear over duration seconds. StartAlarm replaces any running pulse with
 * one that fades in and out, each half taking pulseDuration / 2 seconds, until StopAlarm ends it
 * and clears the image.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScreenFlash : MonoBehaviour
{
    public static ScreenFlash Instance;

    [SerializeField] private Image flashImage;

    private Coroutine alarmCoroutine;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // Do NOT use DontDestroyOnLoad here for UI/HUD
        }
        else
        {
            Destroy(gameObject);
        }

        if (flashImage != null)
            flashImage.color = Color.clear;
    }

    public IEnumerator Flash(Color color, float duration)
    {
        if (flashImage == null)
            yield break;

        flashImage.color = color;
        float t = 0f;
        while (t < 1f)
        {
            // t reaches 1 after duration seconds: with duration 0.5 at 60 fps it rises about 0.033
            // per frame, so the fade lasts about 30 frames.
            t += Time.deltaTime / duration;
            flashImage.color = Color.Lerp(color, Color.clear, t);
            yield return null;
        }
        flashImage.color = Color.clear;
    }

    public void StartAlarm(Color color, float pulseDuration = 1f)
    {
        // Stopping the previous coroutine first leaves only one pulse driving the image's colour.
        if (alarmCoroutine != null)
            StopCoroutine(alarmCoroutine);
        alarmCoroutine = StartCoroutine(AlarmPulse(color, pulseDuration));
    }

    public void StopAlarm()
    {
        if (alarmCoroutine != null)
        {
            StopCoroutine(alarmCoroutine);
            alarmCoroutine = null;
        }
        if (flashImage != null)
            flashImage.color = Color.clear;
    }

    private IEnumerator AlarmPulse(Color color, float pulseDuration)
    {
        if (flashImage == null)
            yield break;

        while (true)
        {
            // Fade in
            float t = 0f;
            while (t < 1f)
            {
                t += Time.deltaTime / (pulseDuration / 2f);
                flashImage.color = Color.Lerp(Color.clear, color, t);
                yield return null;
            }
            // Fade out
            t = 0f;
            while (t < 1f)
            {
                t += Time.deltaTime / (pulseDuration / 2f);
                flashImage.color = Color.Lerp(color, Color.clear, t);
                yield return null;
            }
        }
    }
}
