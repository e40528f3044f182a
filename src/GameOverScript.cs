using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverScript : MonoBehaviour
{
    /// <summary>
    /// Counts up from zero so input is ignored for the first half second.
    /// </summary>
    float timer;
    // Start is called before the first frame update
    void Start()
    {
        timer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if(Input.anyKeyDown && timer >= 0.5f)
        {
            // Puts lives back to 3 before the title scene, where ResetGame sets them again.
            ScoreManager.lifeCount = 3;
            SceneManager.LoadScene("TitleScene");
        }
    }
}
