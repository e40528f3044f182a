/*
 * Counts down a time budget held in static fields that ScoreManager also reads. Start picks
 * maxTimer by scene name and fills timer with it. Update subtracts frame time only after the first
 * star attach and while the creature can still click, shows the whole seconds left, and requests a
 * restart once time reaches zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Timer : MonoBehaviour
{
    public static float timer = 60;
    public static float maxTimer = 60;
    public static bool timerStart = false;
    [SerializeField] TextMeshProUGUI timerText;
    // Update is called once per frame
    void Update()
    {
       
        // canClick turns false during a kill or a winning detonation, which freezes the countdown.
        if(timerStart && FindFirstObjectByType<Mouse>().canClick)
        {
            timer -= Time.deltaTime;
        }
        // The cast truncates, so 9.7 seconds shows as 9.
        timerText.text = "Time Left: " + (int)timer;

        // This fires on every frame while time is at or below zero; PauseManager's isRestarting
        // guard makes only the first call take effect.
        if(timer <= 0)
        {
            PauseManager.RestartGameRightAway();
        }
    }

    private void Start() 
    {
        timerStart = false;
        // A scene not matched here keeps the static maxTimer left over from earlier.
        if(SceneManager.GetActiveScene().name == "MainScene")
        {
            maxTimer = 120;
        }
        if(SceneManager.GetActiveScene().name.Equals("MainScene2"))
        {
            maxTimer = 15;
        }
        else if(SceneManager.GetActiveScene().name.Equals("MainScene3"))
        {
            maxTimer = 15;
        }    
        else if(SceneManager.GetActiveScene().name.Equals("MainScene4"))
        {
            maxTimer = 10;
        }
        else if(SceneManager.GetActiveScene().name.Equals("MainScene6"))
        {
            maxTimer = 15;
        }    
        else if(SceneManager.GetActiveScene().name.Equals("MainScene5"))
        {
            maxTimer = 13;
        }     
        timer = maxTimer;   
    }
}
