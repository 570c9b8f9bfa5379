/*
 * Runs the main menu. Start wires the Play and Quit buttons, can take the scene list and first
 * level from GameManager, and shows and unlocks the cursor. It then records each text element's
 * anchored position and starts an endless coroutine that bobs and pulses the texts around those
 * positions. Play resets scores through GameManager and loads firstLevelName. The load happens at
 * once, or after a black ScreenFlash fade lasting transitionDelay seconds. InitializeTextAnimation
 * must run before AnimateMenuText, because the coroutine reads originalPositions by the same index
 * as animatedTextElements.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using TMPro;

public class MainMenu : MonoBehaviour
{
    [Header("Menu Items")]
    public Button playButton;
    public Button quitButton;
    
    [Header("Menu Settings")]
    public string firstLevelName = "LaserLevel";
    
    [Header("Text Animation")]
    public TextMeshProUGUI[] animatedTextElements;
    public float floatSpeed = 0.5f;
    public float floatAmount = 10f;
    public float pulseSpeed = 1f;
    public float pulseAmount = 0.05f;
    public string[] gameSceneOrder;

    [Header("Effects")]
    public bool useTransitionEffect = true;
    public float transitionDelay = 1f;
    public ScreenFlash screenFlash;
    
    private Vector3[] originalPositions;

    void Start()
    {
        // Make sure the buttons are properly connected
        if (playButton != null)
        {
            playButton.onClick.AddListener(PlayGame);
        }
        else
        {
            Debug.LogError("Play button not assigned in MainMenu script!");
        }
        
        // The quit button is optional, so unlike Play its absence logs nothing.
        if (quitButton != null)
        {
            quitButton.onClick.AddListener(QuitGame);
        }
        
        // Make sure we get the scene order from GameManager if not manually assigned
        if (GameManager.Instance != null)
        {
            // An array set in the inspector takes priority; GameManager's list is consulted only
            // when this one is null or empty.
            if (gameSceneOrder == null || gameSceneOrder.Length == 0)
            {
                gameSceneOrder = GameManager.Instance.sceneOrder;
                if (gameSceneOrder != null && gameSceneOrder.Length > 0)
                {
                    firstLevelName = gameSceneOrder[0];
                }
            }
        }

        // Ensure the cursor is visible
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        
        // Set up text animation
        InitializeTextAnimation();
        StartCoroutine(AnimateMenuText());
    }
    
    private void InitializeTextAnimation()
    {
        // If no text elements specified, try to find all text components
        if (animatedTextElements == null || animatedTextElements.Length == 0)
        {
            animatedTextElements = GetComponentsInChildren<TextMeshProUGUI>();
            Debug.Log($"Found {animatedTextElements.Length} text elements for animation");
        }
        
        // Initialize arrays to store original positions
        originalPositions = new Vector3[animatedTextElements.Length];
        
        // Store original positions
        for (int i = 0; i < animatedTextElements.Length; i++)
        {
            if (animatedTextElements[i] != null)
            {
                originalPositions[i] = animatedTextElements[i].rectTransform.anchoredPosition;
            }
        }
    }
    
    private IEnumerator AnimateMenuText()
    {
        float time = 0f;
        
        while (true)
        {
            time += Time.deltaTime;
            
            for (int i = 0; i < animatedTextElements.Length; i++)
            {
                if (animatedTextElements[i] != null)
                {
                    // Calculate vertical floating offset
                    float yOffset = Mathf.Sin((time + i * 0.3f) * floatSpeed) * floatAmount;
                    
                    // Apply the offset
                    animatedTextElements[i].rectTransform.anchoredPosition = originalPositions[i] + new Vector3(0, yOffset, 0);
                    
                    // Calculate scale pulsing
                    float scale = 1f + Mathf.Sin((time + i * 0.5f) * pulseSpeed) * pulseAmount;
                    animatedTextElements[i].transform.localScale = new Vector3(scale, scale, 1f);
                }
            }
            
            // Advances once per frame on scaled Time.deltaTime, so a time scale of 0 freezes the
            // animation.
            yield return null;
        }
    }
    
    public void PlayGame()

    {
        Debug.Log("Play button clicked - starting game...");

        // Reset scores when starting a new game
        if (GameManager.Instance != null)
        {
            GameManager.Instance.ResetAllScores();
        }
        
        // The delayed path runs only when the effect is enabled and a ScreenFlash is assigned.
        // Invoke calls LoadFirstLevel by its string name after the same transitionDelay as the
        // fade, so renaming that method breaks the delayed load without a compile error.
        if (useTransitionEffect && screenFlash != null)
        {
            // Start transition effect
            StartCoroutine(screenFlash.Flash(Color.black, transitionDelay));
            
            // Delay the scene load to allow the effect to play
            Invoke("LoadFirstLevel", transitionDelay);
        }
        else
        {
            LoadFirstLevel();
        }
    }
    
    private void LoadFirstLevel()
    {
          Debug.Log("Loading first level: " + firstLevelName);
        
        // LoadScene by name needs the scene to be listed in the build settings.
        SceneManager.LoadScene(firstLevelName);
    }
    
    public void QuitGame()
    {
         Debug.Log("Quit button clicked - exiting game");
        // Application.Quit has no effect when running inside the Unity editor.
        Application.Quit();
    }

    // Optional - Additional method for pressing Play with a screen effect
    public void FlashScreen(Color color, float duration)
    {
        if (screenFlash != null)
        {
            StartCoroutine(screenFlash.Flash(color, duration));
        }
        else
        {
            Debug.LogWarning("Screen flash effect requested but no ScreenFlash component assigned!");
        }
    }
}
