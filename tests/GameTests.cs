/*
 * Drives the game through text commands passed to Program.Run and checks the active scene, printed
 * output, the UI text lines from Program.Lines, the static score and timer state, and PlayerPrefs.
 * Every test begins with Open, which points saves at a new temporary folder, captures console
 * output and starts at the title. The helpers then step frames, poll until a condition holds, or
 * turn the creature toward a target and jump. Engine state is static, so tests run one at a time
 * and rely on Open to start each run over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Holds console text printed since the last Said call, so tests call Said before an action to
    /// discard earlier text.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// This is looked up on every access, so after a scene reload it finds the new Mouse rather
    /// than the previous scene's one.
    /// </summary>
    static Mouse Creature => UnityEngine.Object.FindFirstObjectByType<Mouse>();
    static List<string> Lines => Program.Lines();

    // A fresh start with its own save folder opens the title, then the game loads the scene.
    void Open(string scene, string saves = null)
    {
        // A null argument gives each call its own empty folder. Passing the previous path, as the
        // volume test does, lets a second start see what the first one saved.
        Application.persistentDataPath = saves ?? Directory.CreateTempSubdirectory().FullName;
        // This runs before Start so that anything printed during start-up is captured too.
        Console.SetOut(output);
        Program.Start("TitleScene");
        if(scene != "TitleScene")
        {
            SceneManager.LoadScene(scene);
            // One zero-length step lets the newly loaded scene's objects start before the test
            // sends input.
            Run("wait 0");
        }
    }

    static void Run(params string[] commands)
    {
        // Commands run in the given order, and each one finishes before the next starts.
        Array.ForEach(commands, Program.Run);
    }

    static void Until(Func<bool> done)
    {
        // This stops after 1200 frames without failing, so when the condition is never met, the
        // assertion that follows is what reports it.
        for(int frame = 0; frame < 1200 && !done(); frame++)
        {
            Run("wait 0");
        }
    }

    // Waits until the creature faces the target, then clicks the right half.
    static void JumpAt(Vector3 target)
    {
        Until(() =>
        {
            Transform mouse = Creature.transform;
            // The cast to Vector2 drops z before normalizing, so only the direction in the plane
            // counts.
            Vector2 to = ((Vector2)(target - mouse.position)).normalized;
            // The dot product of the creature's up vector with the unit direction is the cosine of
            // the angle between them. 0.9998 allows about 1.1 degrees of error.
            return mouse.up.x * to.x + mouse.up.y * to.y > 0.9998f;
        });
        Run("click 13 0");
    }

    /// <summary>
    /// Names must match exactly, and the first match wins. First throws if no object has that name.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.First(o => o.name == name);
    static Vector3 At(string name) => Find(name).transform.position;
    static string Scene() => SceneManager.GetActiveScene().name;

    // What was printed since the last call.
    string Said()
    {
        string said = output.ToString();
        // Clearing the writer's buffer means the next call returns only newer text.
        output.GetStringBuilder().Clear();
        return said;
    }

    [Fact]
    public void TitleScreenResetsTheRunAndPlaysTheTitleMusic()
    {
        // A score is left over before start so the test can prove that the title clears it.
        ScoreManager.levelScores.Add(50);
        Open("TitleScene");
        Assert.Equal(10, ScoreManager.lifeCount);
        Assert.Empty(ScoreManager.levelScores);
        Assert.True(Scenes.mixer.GetFloat("music", out float music));
        // On a fresh save folder the music mixer level starts at 0 dB, and the SFX preference at
        // 1.
        Assert.Equal(0, music);
        Assert.Equal(1, PlayerPrefs.GetFloat("SFXVolume"));
        Assert.True(Find("BGM1").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void VolumeIsSetInDecibelsAndLoadedAtTheNextStart()
    {
        Open("TitleScene");
        Said();
        Run("music 0.1", "sfx 0.1");
        // Setting the effects volume prints the jump sound cue.
        Assert.Contains("♪ jump", Said());
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("musicVolume"));
        Open("TitleScene", Application.persistentDataPath);
        Scenes.mixer.GetFloat("music", out float music);
        Scenes.mixer.GetFloat("sfx", out float sfx);
        // 0.1 on the linear scale is 20·log10(0.1) = -20 dB, compared to three decimal places.
        Assert.Equal(-20, music, 3);
        Assert.Equal(-20, sfx, 3);
    }

    [Fact]
    public void MenuButtonsOpenTheScreensRelockAndQuit()
    {
        Open("TitleScene");
        Run("press EnterGame");
        Assert.Equal("LevelSelector", Scene());
        Run("press Back");
        Assert.Equal("TitleScene", Scene());
        PlayerPrefs.SetInt("unlockedLevel", 4);
        Run("press DeleteSave");
        // Deleting the save sets unlockedLevel back to 1, down from the 4 set just above.
        Assert.Equal(1, PlayerPrefs.GetInt("unlockedLevel"));
        Run("press QuitGame");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void LevelSelectShowsOpenLevelsAndLoadsOnlyThose()
    {
        Open("TitleScene");
        PlayerPrefs.SetInt("unlockedLevel", 2);
        // With level 2 unlocked, the attempt to load level 3 must be refused and leave the
        // selector open.
        Run("press EnterGame", "press LoadLevel 3");
        Assert.Contains("Level2/ImageStar: shown", Lines);
        Assert.Contains("Level2/ImageBlackhole: hidden", Lines);
        Assert.Contains("Level3/ImageStar: hidden", Lines);
        Assert.Contains("Level3/ImageBlackhole: shown", Lines);
        Assert.Equal("LevelSelector", Scene());
        Run("press LoadLevel 2");
        Assert.Equal("MainScene2", Scene());
    }

    [Fact]
    public void LevelDataIsSavedAndReadBackAsJson()
    {
        Open("LevelSelector");
        string file = Path.Combine(Application.persistentDataPath, "Levels.json");
        Run("press SaveLevel");
        // The file name is the base name plus the level number plus ".json", for example
        // Levels.json1.json.
        Assert.Equal("{\"level\":1,\"timeLimit\":60}", File.ReadAllText(file + "1.json"));
        File.Delete(file + "1.json");
        File.WriteAllText(file + "3.json", "{\"level\":3,\"timeLimit\":20}");
        // After level 3 is loaded, saving must not write the level-1 file again. Loading level 2,
        // which has no file, prints the error instead.
        Run("press LoadLevelNew 3", "press SaveLevel", "press LoadLevelNew 2");
        Assert.False(File.Exists(file + "1.json"));
        Assert.Contains("Level 2 does not exist!", Said());
    }

    [Fact]
    public void FirstStarClickedTakesTheCreatureAndStartsTheTimer()
    {
        Open("MainScene");
        Assert.Contains("Mouse: hidden", Lines);
        Run("click 0 8");
        Transform mouse = Creature.transform;
        // Dividing by the orbit radius of 2.048 makes the outward vector unit length. A dot
        // product of 1 with up means the creature faces straight away from the star.
        Vector3 up = mouse.up, outward = (mouse.position - At("Star 1")) * (1 / 2.048f);
        Assert.Equal(2.048f, Engine.Distance(mouse.position, At("Star 1")), 3);
        Assert.Equal(1, up.x * outward.x + up.y * outward.y, 3);
        Run("wait 1");
        // After a second of spinning the radius is unchanged but the facing has turned, so the
        // creature orbits the star.
        Assert.Equal(2.048f, Engine.Distance(mouse.position, At("Star 1")), 3);
        Assert.NotEqual(up, mouse.up);
        Assert.Contains(Lines, line => line.StartsWith("Mouse: live") && line.EndsWith("on Star 1"));
        Assert.Contains("TimeText: Time Left: 118", Lines);
    }

    [Fact]
    public void ChoosingClickDoesNotJumpAndASecondStarIsIgnored()
    {
        Open("MainScene");
        Run("click 6.93 -4");
        // Choosing the start star does not spend a jump, so the count stays at its starting 10.
        Assert.Equal(10, Creature.jumpCount);
        Run("click -6.93 -4");
        // The second click, at the mirrored point, is ignored, and the creature stays on Star 2.
        Assert.Equal(Find("Star 2").transform, Creature.transform.parent);
    }

    [Fact]
    public void LeftHalfClickAndRightClickReverseTheSpin()
    {
        Open("MainScene");
        // After the start star is chosen, a click on the left half reverses that star's spin.
        Run("click 0 8", "click -5 0");
        StarController star = Find("Star 1").GetComponent<StarController>();
        Assert.Equal(-1, star.rotateDir);
        Run("rclick");
        Assert.Equal(1, star.rotateDir);
    }

    [Fact]
    public void JumpFliesToTheStarAheadAndDrawsTheLink()
    {
        Open("MainScene");
        Run("click 0 8");
        Said();
        JumpAt(At("Star 2"));
        Assert.Contains("JumpText: Jumps Left: 9", Lines);
        Assert.Contains("♪ jump", Said());
        Assert.Equal(Find("Star 2"), Creature.destStar);
        // After half a second in flight the creature lands on Star 2 and the link between the
        // stars is drawn.
        Run("wait 0.5");
        Assert.Contains("Link 1-2: drawn", Lines);
        Assert.Equal(Find("Star 2").transform, Creature.transform.parent);
    }

    [Fact]
    public void LastLinkClearsTheLevelKeepsItsScoreAndUnlocksTheNext()
    {
        Open("MainScene");
        Run("click 0 8");
        JumpAt(At("Star 2"));
        Run("wait 0.5");
        Said();
        JumpAt(At("Star 3"));
        Run("wait 0.4");
        // Closing the last link explodes it while the earlier link stays drawn.
        Assert.Contains("Link 2-3: exploded", Lines);
        Assert.Contains("Link 1-2: drawn", Lines);
        float left = Timer.timer;
        // A click after the clear spends no jump, and the timer has stopped.
        Run("click 13 0", "wait 0.5");
        Assert.Equal(8, Creature.jumpCount);
        Assert.Equal(left, Timer.timer);
        Run("wait 1.5");
        Assert.Equal("MainScene2", Scene());
        // Splitting on the cue counts its occurrences: two.
        Assert.Equal(2, Said().Split("♪ gunpowder").Length - 1);
        // For 100 seconds left, the score is (int)(100/120·100)·1 + 100 = 83 + 100 = 183.
        Assert.Equal(new[] { (int)(left / 120 * 100) * 1 + 10 * 1 * 10 }, ScoreManager.levelScores);
        Assert.Equal(2, PlayerPrefs.GetInt("unlockedLevel"));
    }

    [Fact]
    public void LeavingThePlayAreaCostsOneLifeAndRestarts()
    {
        Open("MainScene");
        // A jump to the right from the start position leads away from the stars, and two seconds
        // later a life is lost.
        Run("click 0 8", "click 13 0", "wait 2");
        Assert.Equal(9, ScoreManager.lifeCount);
        Assert.Contains("♪ mouse", Said());
        Assert.Contains("LifeText: Lives Left: 9", Lines);
        Assert.Contains("Mouse: hidden", Lines);
    }

    [Fact]
    public void ArrivingOverADrawnLinkFails()
    {
        Open("MainScene");
        Run("click 0 8");
        JumpAt(At("Star 2"));
        Run("wait 0.5");
        // Flying back to Star 1 lands over the drawn 1-2 link, which costs a life.
        JumpAt(At("Star 1"));
        Run("wait 0.5");
        Assert.Equal(9, ScoreManager.lifeCount);
    }

    [Fact]
    public void CrossingADrawnLinkInFlightFails()
    {
        Open("MainScene2");
        Run("click 0 8");
        JumpAt(At("Star 2"));
        Run("wait 0.5");
        JumpAt(At("Star 3"));
        Run("wait 0.5");
        // The jump aims at the drawn link's own position, so the flight crosses it.
        JumpAt(At("Link 1-2"));
        Run("wait 0.5");
        Assert.Equal(9, ScoreManager.lifeCount);
    }

    [Fact]
    public void ArrivingWithNoJumpsLeftFails()
    {
        Open("MainScene3");
        Run("click 0 8");
        // The creature bounces between Star 3 and Star 1, and it runs out of jumps within these
        // five arrivals.
        for(int jump = 0; jump < 5; jump++)
        {
            JumpAt(At(jump % 2 == 0 ? "Star 3" : "Star 1"));
            Run("wait 0.5");
        }
        Assert.Equal(9, ScoreManager.lifeCount);
    }

    [Fact]
    public void TimeRunningOutCostsOneLifeAndRestarts()
    {
        Open("MainScene4");
        // Eleven seconds is enough for this level's time to run out.
        Run("click 0 8", "wait 11");
        Assert.Equal(9, ScoreManager.lifeCount);
        Assert.Contains("Mouse: hidden", Lines);
    }

    [Fact]
    public void BlackHoleKillsTheCreatureAndRestartsSoonAfter()
    {
        Open("MainScene");
        Run("click 0 8");
        // The jump aims at the origin, which this test treats as the black hole.
        JumpAt(new Vector3(0, 0));
        // canClick turning false is the sign that the creature has died.
        Until(() => !Creature.canClick);
        Assert.Contains(Lines, line => line.StartsWith("Mouse: dead"));
        Assert.Equal(9, ScoreManager.lifeCount);
        Run("wait 0.3");
        Assert.Contains("Mouse: hidden", Lines);
    }

    [Fact]
    public void FailingWithNoLivesOpensGameOverWhichWaitsBeforeAKey()
    {
        Open("MainScene");
        // With no lives left, a failure opens Game Over, and lifeCount stays at 0.
        ScoreManager.lifeCount = 0;
        Run("click 0 8", "click 13 0");
        Until(() => Scene() == "GameOverScene");
        Assert.Equal(0, ScoreManager.lifeCount);
        // A key pressed right away is ignored. After half a second the same key returns to the
        // title.
        Run("key");
        Assert.Equal("GameOverScene", Scene());
        Run("wait 0.5", "key");
        Assert.Equal("TitleScene", Scene());
    }

    [Fact]
    public void TimerCountsDownTheLevelsTimeOnceAStarIsChosen()
    {
        Open("MainScene");
        Assert.Contains("TimeText: Time Left: 120", Lines);
        SceneManager.LoadScene("MainScene2");
        Run("wait 1");
        // Without a chosen star the timer does not run, so MainScene2 still shows its full 15.
        Assert.Contains("TimeText: Time Left: 15", Lines);
        Run("click 0 8", "wait 1.5");
        // 15 − 1.5 = 13.5 is shown as 13.
        Assert.Contains("TimeText: Time Left: 13", Lines);
    }

    [Fact]
    public void LastLevelClearedWithNoJumpsLeftShowsTheClearScreen()
    {
        Open("MainScene6");
        Run("click 0 8");
        for(int star = 2; star <= 8; star++)
        {
            JumpAt(At("Star " + star));
            Run("wait 0.3");
        }
        Assert.Equal(0, Creature.jumpCount);
        // For 9.9 seconds left, (int)(9.9/15·100)·6 + 600 = 396 + 600 = 996.
        int score = (int)(Timer.timer / 15 * 100) * 6 + 10 * 6 * 10;
        Until(() => Scene() == "ClearScene");
        Assert.Equal(new[] { score }, ScoreManager.levelScores);
        Assert.Contains("TotalScore: TOTALSCORE : " + score, Lines);
        Assert.Contains("HighScore: HIGHSCORE : " + score, Lines);
        Assert.Equal(score, PlayerPrefs.GetInt("HighScore"));
        // A single level's score goes to the right column.
        Assert.Contains("RightGroup/Score: L1: " + score, Lines);
        Run("key");
        Assert.Equal("ClearScene", Scene());
        Run("wait 0.5", "key");
        Assert.Equal("TitleScene", Scene());
    }

    [Fact]
    public void OddScoresLeaveTheLeftColumnShorterAndALowerTotalKeepsTheHighScore()
    {
        Open("TitleScene");
        PlayerPrefs.SetInt("HighScore", 100);
        // These three scores total 60, below the stored high score of 100.
        ScoreManager.levelScores.AddRange(new[] { 10, 20, 30 });
        SceneManager.LoadScene("ClearScene");
        Run("wait 0");
        Assert.Contains("TotalScore: TOTALSCORE : 60", Lines);
        Assert.Contains("HighScore: HIGHSCORE : 100", Lines);
        // With an odd count, the left column gets one score and the right gets two.
        Assert.Equal(new[] { "LeftGroup/Score: L1: 10", "RightGroup/Score: L2: 20", "RightGroup/Score: L3: 30" },
            Lines.Where(line => line.Contains("/Score")));
    }

    [Fact]
    public void PauseStopsTimeAndResumeGoesOn()
    {
        Open("MainScene");
        Run("click 0 8", "press Pause");
        Vector3 up = Creature.transform.up;
        float left = Timer.timer;
        // While paused, both the spin and the countdown stay frozen.
        Run("wait 1");
        Assert.Equal(up, Creature.transform.up);
        Assert.Equal(left, Timer.timer);
        Run("press Resume", "wait 1");
        Assert.True(Timer.timer < left);
    }

    [Fact]
    public void TimeOutScreenOpensAgainOnAKey()
    {
        Open("TitleScene");
        // The second Start goes straight to the time-out screen.
        Program.Start("TimeOutScene");
        TimeOutScript first = UnityEngine.Object.FindFirstObjectByType<TimeOutScript>();
        Run("key");
        Assert.Equal("TimeOutScene", Scene());
        // A key reloads the same scene, which is shown by a new script instance.
        Assert.True(first != UnityEngine.Object.FindFirstObjectByType<TimeOutScript>());
    }

    [Fact]
    public void SecondTrackStopsTheTitleMusic()
    {
        Open("TitleScene");
        // Starting the second track stops the title track.
        Run("press playBGM2");
        Assert.True(Find("BGM2").GetComponent<AudioSource>().isPlaying);
        Assert.False(Find("BGM1").GetComponent<AudioSource>().isPlaying);
    }
}
