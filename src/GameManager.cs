using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Kept across scene loads: holds the scene order and each player's wins, and ends a round when
/// one player or one team is left.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// The first instance wins; later ones destroy their whole GameObject.
    /// </summary>
    public static GameManager Instance;

    public string[] sceneOrder;

    // Wins by playerId.
    public Dictionary<int, int> playerWins = new Dictionary<int, int>();

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void ResetAllScores()
    {
        playerWins.Clear();
    }

    public void HandlePlayerDeath(PlayerScript player, bool killedByLaser)
    {
        player.Hide();
        StartCoroutine(EndRoundIfOver());
    }

    /// <summary>
    /// Counts the living at the frame's end, so players who die in the same frame tie.
    /// </summary>
    private IEnumerator EndRoundIfOver()
    {
        yield return null;

        // The round is over once the panel shows; deaths after that change nothing.
        WinnerPanel panel = FindObjectOfType<WinnerPanel>(true);
        if (panel == null || panel.gameObject.activeSelf)
            yield break;

        PlayerScript[] players = FindObjectsOfType<PlayerScript>();
        PlayerScript[] alive = players.Where(p => p.isAlive).ToArray();
        bool bothTeams = players.Any(p => p.team != players[0].team);

        if (alive.Length == 0)
            panel.ShowTie();
        else if (alive.Length == 1)
            panel.ShowWinner(alive[0].playerId);
        else if (bothTeams && alive.All(p => p.team == alive[0].team))
            panel.ShowTeamWinner(alive[0].team.ToString());
        else
            yield break;

        foreach (PlayerScript winner in alive)
        {
            playerWins.TryGetValue(winner.playerId, out int wins);
            playerWins[winner.playerId] = wins + 1;
        }
    }
}
