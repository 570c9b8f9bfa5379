/*
 * Shows end-of-round results on this panel. ShowWinner, ShowTeamWinner and ShowTie write their
 * message when a text is assigned, then activate the panel. The restart button hides the panel,
 * resets scores through GameManager and reloads the "LaserLevel" scene; without a GameManager it
 * only hides the panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WinnerPanel : MonoBehaviour
{
    public TextMeshProUGUI winnerText;
    public Button restartButton;

    /// <summary>
    /// Start first runs when the panel becomes active, so a panel that starts hidden gets its
    /// listener when a Show method activates it.
    /// </summary>
    private void Start()
    {
        if (restartButton != null)
            restartButton.onClick.AddListener(OnRestartClicked);
    }

   

    public void ShowWinner(int playerIndex)
    {
        if (winnerText != null)
            winnerText.text = $"Player {playerIndex} Wins!";
        gameObject.SetActive(true);
    }

    public void ShowTeamWinner(string teamName)
    {
        Debug.Log("WinnerPanel.ShowTeamWinner called for team: " + teamName);
        if (winnerText != null)
        {
            // The comparison ignores case, so "BLUE" also gets the blue rich-text tag while the
            // shown name keeps its own casing.
            if (teamName.ToLower() == "blue")
            {
                winnerText.text = "<color=blue>Team " + teamName + "</color> Wins!";
            }
            else if (teamName.ToLower() == "red")
            {
                winnerText.text = "<color=red>Team " + teamName + "</color> Wins!";
            }
            else
            {
                winnerText.text = "Team " + teamName + " Wins!";
            }
        }
        gameObject.SetActive(true);
        Debug.Log($"WinnerPanel.ShowTeamWinner - panel active state: {gameObject.activeSelf}");
    }

    public void ShowTie()
    {
        if (winnerText != null)
            winnerText.text = "It's a Tie!";
        gameObject.SetActive(true);
    }

    private void OnRestartClicked()
    {
        gameObject.SetActive(false);
        
        if (GameManager.Instance != null)
        {
            GameManager.Instance.ResetAllScores();
            SceneManager.LoadScene("LaserLevel");
        }
    }
}
