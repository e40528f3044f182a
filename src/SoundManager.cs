/*
 * Keeps one persistent sound player reachable through the static Instance, and any later copy
 * destroys itself in Awake. Its methods play dedicated AudioSources for the jump, mouse and
 * gunpowder effects. They also switch between two background tracks by stopping one before
 * starting the other.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] AudioClip bgm, bgm2;
    [SerializeField] private AudioSource BGM1;
    [SerializeField] private AudioSource BGM2;
    [SerializeField] private AudioSource jump;
    [SerializeField] private AudioSource mouse;
    [SerializeField] private AudioSource gunpowder;

    // Update is called once per frame
    void Update()
    {
        
    }

    void Awake()
    {
        // Made persistent before the check, so the instance found first keeps playing across scene
        // loads.
        DontDestroyOnLoad(this);
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void playBGM1()
    {
        // The other track is stopped first, so only one background track plays at a time.
        BGM2.Stop();
        BGM1.Play();
    }

    public void playBGM2()
    {
        BGM1.Stop();
        BGM2.Play();
    }

    public void playJump()
    {
        jump.Play();
    }

    public void playMouse()
    {
        mouse.Play();
    }

    public void playGunPowder()
    {
        gunpowder.Play();
    }
}
