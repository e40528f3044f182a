using UnityEngine;
using UnityEngine.SceneManagement;

public class TimeOutScript : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Any key reloads the current scene.
        if(Input.anyKeyDown)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
