using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ClearScript : MonoBehaviour
{
    /// <summary>
    /// Both labels are filled once in Start from the static totals in ScoreManager.
    /// </summary>
    [SerializeField] TextMeshProUGUI totalScoreText, highScoreText;
    float timer = 0;
    // Start is called before the first frame update
    void Start()
    {
        // CalculateScore adds into the static score without clearing it, so ResetGame must run
        // before a new game.
        ScoreManager.Instance.CalculateScore();
        highScoreText.text = "HIGHSCORE : " + ScoreManager.highScore;
        totalScoreText.text = "TOTALSCORE : " + ScoreManager.score;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        // The 0.5 second guard keeps a click still held from the last scene from skipping this
        // screen.
        if(Input.anyKeyDown && timer >= 0.5f)
        {
            SceneManager.LoadScene("TitleScene");
        }
    }
}
