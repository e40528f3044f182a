using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Static pause and restart state shared by every scene; isRestarting is cleared only in Start,
/// that is, after a scene load.
/// </summary>
public class PauseManager : MonoBehaviour
{
    public static bool isPaused;
    public static bool isRestarting;
    [SerializeField] TextMeshProUGUI lifeText;
    // Start is called before the first frame update
    void Start()
    {
        Resume();
        isRestarting = false;
    }

    public static void Pause()
    {
        Time.timeScale = 0.0f;
        isPaused = true;
    }
    public static void Resume()
    {
        Time.timeScale = 1.0f;
        isPaused = false;
    }

    /// <summary>
    /// Costs one life and plays the failure effect, or at zero lives opens GameOverScene; rightAway
    /// kills the creature at once, otherwise the drawn trails explode one by one before the reload.
    /// </summary>
    public static void RestartGameRightAway(bool rightAway = false)
    {
        // Several fail triggers can fire in the same frame, and this flag lets only the first one
        // count.
        if(isRestarting)
        return;

        isRestarting = true;
        // At zero lives GameOverScene loads, and no life is lost or failure effect played.
        if(ScoreManager.lifeCount == 0)
        {
            SceneManager.LoadScene("GameOverScene");
            return;
        }
        ScoreManager.lifeCount --;
        SoundManager.Instance.playMouse();
        if(rightAway)
        {
            FindFirstObjectByType<TrailManager>().DetonateAllTrails();
            FindFirstObjectByType<Mouse>().Kill();
        }
        else
        {
            FindFirstObjectByType<TrailManager>().DetonateTrailsForFail();
        }
    }

    
}
