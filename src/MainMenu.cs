/*
 * Sets up the title screen. It restores or initialises the music and SFX volumes, resets the run's
 * score state through ScoreManager, and starts the first background track. Each slider value is
 * turned into mixer decibels as 20·log10(value) and saved to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    [SerializeField] private AudioMixer mixer;

    [SerializeField] private Slider musicSlider, SFXSlider;
    // Start is called before the first frame update
    void Start()
    {
        if(PlayerPrefs.HasKey("musicVolume"))
        {
            LoadVolume();
        }
        else
        {
            SetMusicVolume();
            SetSFXVolume();
        }
        ScoreManager.ResetGame();
        SoundManager.Instance.playBGM1();
    }

    public void EnterGame()
    {
        SceneManager.LoadSceneAsync("LevelSelector");
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void DeleteSave()
    {
        // Resets only the unlock progress; the high score and the volume settings stay saved.
        PlayerPrefs.SetInt("unlockedLevel", 1);
    }

    public void SetMusicVolume()
    {
        float volume = musicSlider.value;
        // A slider value of 1 gives 0 dB and 0.1 gives -20 dB; a value of 0 makes Log10 return
        // negative infinity.
        mixer.SetFloat("music", Mathf.Log10(volume) * 20);
        PlayerPrefs.SetFloat("musicVolume", volume);
    }

    public void SetSFXVolume()
    {
        float volume = SFXSlider.value;
        mixer.SetFloat("sfx",Mathf.Log10(volume)*20);
        PlayerPrefs.SetFloat("SFXVolume", volume);
        // The jump sound plays every time the SFX level is set, including the calls made from
        // Start.
        SoundManager.Instance.playJump();
    }

    private void LoadVolume() 
    {
        musicSlider.value = PlayerPrefs.GetFloat("musicVolume");
        SFXSlider.value = PlayerPrefs.GetFloat("SFXVolume");

        SetMusicVolume();
        SetSFXVolume();
    }
}
