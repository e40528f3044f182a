/*
 * Runs the level-select screen. On wake it reads the highest unlocked level from PlayerPrefs, or
 * stores 1 if none is saved. It then shows the star image on unlocked buttons and the blackhole
 * image on locked ones. LoadLevel opens a scene by build index, but only up to that unlocked
 * level. A Level record, holding a level number and a time limit, can be written to and read from
 * a JSON file in the persistent data folder.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.UI;

public class Level
{
    public int level = 1;
    public float timeLimit = 60;

}
public class LevelManager : MonoBehaviour
{

    [SerializeField] private GameObject[] levelButtons;
    private string saveFilePath;

    private int unlockedLevel = 1;
    private string saveFileFormat = ".json";
    private Level level = new Level();
    private void Awake()
    {
        saveFilePath = Application.persistentDataPath + "/Levels.json";

        if(PlayerPrefs.HasKey("unlockedLevel"))
        {
            unlockedLevel = PlayerPrefs.GetInt("unlockedLevel");
        }
        else
        {
            PlayerPrefs.SetInt("unlockedLevel", 1);
        }
        // Button i counts as unlocked when i < unlockedLevel. With unlockedLevel 2, buttons 0 and
        // 1 show ImageStar and hide ImageBlackhole, and button 2 onward does the reverse; the true
        // argument also includes inactive child images.
        for(int i = 0; i < levelButtons.Length; i++)
        {
            foreach(var image in levelButtons[i].GetComponentsInChildren<Image>(true))
            {
                if(image.name == "ImageBlackhole")
                {
                    if(i < unlockedLevel)
                    {
                        image.enabled = false;
                    }
                    else
                    {
                        image.enabled = true;
                    }
                }
                 if(image.name == "ImageStar")
                {
                    if(i < unlockedLevel)
                    {
                        image.enabled = true;
                    }
                    else
                    {
                        image.enabled = false;
                    }
                }
            }
        }
    }

    public void SaveLevel()
    {
        string saveText = JsonUtility.ToJson(level);
        // The file name is the base path plus the level number plus the extension, so level 2 is
        // written to "Levels.json2.json" in the persistent data folder.
        File.WriteAllText(saveFilePath + level.level + saveFileFormat, saveText);
    }

    public void LoadLevel(int loadLevel)
    {
        // The argument is used as a build index, so loadLevel 3 loads scene 3 only when
        // unlockedLevel is at least 3; otherwise the call does nothing.
        if(loadLevel <= unlockedLevel)
        {
            SceneManager.LoadSceneAsync(loadLevel);
        }
    }

    public void LoadLevelNew(int whichlevel)
    {
        if(File.Exists(saveFilePath + whichlevel + saveFileFormat))
        {
            string save = File.ReadAllText(saveFilePath + whichlevel + saveFileFormat);
            level = JsonUtility.FromJson<Level>(save);
        }
        else
        {
            print("Level " + whichlevel + " does not exist!");
        }
    }

    public void Back()
    {
        SceneManager.LoadSceneAsync("TitleScene");
    }
}
