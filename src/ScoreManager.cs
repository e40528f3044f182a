/*
 * Holds the run's score state in static fields, plus one persistent instance. Each cleared level
 * appends a score built from remaining time and lives, weighted by the scene's build index.
 * CalculateScore sums those scores into the total, updates the saved high score, and passes the
 * list to ShowScoresScript.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScoreManager : MonoBehaviour
{
    public static ScoreManager Instance;
    public static int highScore = 0;
    public static int score;
    public static int lifeCount = 3;
    public static int timeScore;
    public static List<int> levelScores = new List<int>();

    [SerializeField]
    private int timeMultiplier, jumpMultiplier, lifeMultiplier;
    
    // Start is called before the first frame update
    void Start()
    {
        // The object is made persistent before the duplicate check, so a second copy survives
        // scene loads only until it destroys itself on the next lines.
        DontDestroyOnLoad(this);
        if (!Instance)
        {
            Instance = this;
        }
        else if(Instance != this)
        {
            Destroy(gameObject);
        }
        highScore = PlayerPrefs.GetInt("HighScore", 0);
    }

    public static void ResetGame()
    {
        // A new run starts with 10 lives.
        lifeCount = 10;
        timeScore = 0;
        levelScores.Clear();
        score = 0;
    }

    public void SaveScores()
    {
        levelScores.Add(TimeScore() + LifeScore());
    }
    int TimeScore()
    {
        // The cast truncates before weighting. With 30 of 60 seconds left the ratio gives 50, and
        // at build index 2 the result is 100.
        return (int)(Timer.timer / Timer.maxTimer * 100) * SceneManager.GetActiveScene().buildIndex;
    }
    int LifeScore()
    {
        // Example: 3 lives at build index 2 give 60.
        return lifeCount * SceneManager.GetActiveScene().buildIndex * 10;
    }
    public void CalculateScore()
    {
        // score is not zeroed here, so the sums build on whatever total is already held; ResetGame
        // is what sets it back to 0.
        foreach(var s in levelScores)
        {
            score += s;
        }
        if(score > highScore)
        {
            highScore = score;
            PlayerPrefs.SetInt("HighScore", highScore);
        }
        FindFirstObjectByType<ShowScoresScript>().ShowScores(levelScores);
    }
}
