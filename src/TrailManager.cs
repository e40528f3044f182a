/*
 * Tracks the level's trails. checkTrails reports whether all of them are drawn, and AddTrail
 * records drawn trail renderers in drawing order. The success path swaps them to the explosion
 * sprite newest first at detonateSpeed intervals, saves the level score, loads the next build
 * index and unlocks it. The failure path does the same swap but reloads the current scene, and
 * DetonateAllTrails swaps every sprite at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TrailManager : MonoBehaviour
{
    [SerializeField] private TrailController[] trails;
    [SerializeField] private Sprite trailSprite;
    [SerializeField] private Sprite explodeSprite;
    [SerializeField] private float detonateSpeed = 0.5f;
    [SerializeField] private List<SpriteRenderer> trailContainer;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// An empty trails array returns true.
    /// </summary>
    public bool checkTrails()
    {
        foreach(TrailController t in trails)
        {
            if(t.drawn == false)
            {
                return false;
            }
        }
        return true;
    }

    public void AddTrail(SpriteRenderer newTrail)
    {
        trailContainer.Add(newTrail);
    }
    public void DetonateTrails()
    {
        StartCoroutine(DetonateOneByOne());  
    }
    
    IEnumerator DetonateOneByOne()
    {
        // 스프라이트를 표시하는 순서대로 리스트를 역순으로 순회하며 폭파 이펙트를 적용하는 코루틴
        for(int i = trailContainer.Count - 1; i >= 0; i--)
        {
            SoundManager.Instance.playGunPowder();
            trailContainer[i].sprite = explodeSprite;
            yield return new WaitForSeconds(detonateSpeed); // 매 스프라이트마다 대기시간 설정
        }
        yield return new WaitForSeconds(0.5f);
        // The score is saved before loading, so TimeScore and LifeScore still use this scene's
        // build index.
        ScoreManager.Instance.SaveScores();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        // LoadScene finishes on the next frame, so the active scene here is still the current one;
        // from build index 2 the stored unlock is 3.
        PlayerPrefs.SetInt("unlockedLevel", SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void DetonateTrailsForFail()
    {
        StartCoroutine(DetonateForFail());
    }

    IEnumerator DetonateForFail()
    {
        // 스프라이트를 표시하는 순서대로 리스트를 역순으로 순회하며 폭파 이펙트를 적용하는 코루틴
        for(int i = trailContainer.Count - 1; i >= 0; i--)
        {
            SoundManager.Instance.playGunPowder();
            trailContainer[i].sprite = explodeSprite;
            yield return new WaitForSeconds(detonateSpeed); // 매 스프라이트마다 대기시간 설정
        }
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// This runs in a single frame with no delay, sound or scene load; Mouse.Kill handles the
    /// reload.
    /// </summary>
    public void DetonateAllTrails()
    {
        foreach (SpriteRenderer s in trailContainer)
        {
            s.sprite = explodeSprite;
        }
    }
}
