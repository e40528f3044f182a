// The host's part: builds each scene of the build list from the game's scripts, setting their
// serialized fields by reflection as the engine's scene loader would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// A scene's place here is its buildIndex; MainScene to MainScene6 sit at 1 to 6, which Build
    /// passes on as the level number.
    /// </summary>
    internal static readonly string[] buildList = { "TitleScene", "MainScene", "MainScene2", "MainScene3", "MainScene4",
        "MainScene5", "MainScene6", "ClearScene", "LevelSelector", "GameOverScene", "TimeOutScene" };
    internal static AudioMixer mixer;
    /// <summary>
    /// Build sets this, and Program's Frame reads and resets it to learn that the frame opened a
    /// scene.
    /// </summary>
    internal static bool opened;

    /// <summary>
    /// Engine calls this for each scene it opens, after removing every object not kept; each build
    /// adds a SoundManager and a ScoreManager beside any kept from earlier scenes.
    /// </summary>
    internal static void Build(string scene)
    {
        opened = true;
        Console.WriteLine("== " + scene + " ==");
        GameObject sound = new GameObject("SoundManager");
        // The arguments after the object pair a field name with its value, here each clip field
        // with the source on a child of that name.
        Add<SoundManager>(sound, "BGM1", Source(sound, "BGM1"), "BGM2", Source(sound, "BGM2"), "jump", Source(sound, "jump"),
            "mouse", Source(sound, "mouse"), "gunpowder", Source(sound, "gunpowder"));
        Add<ScoreManager>(new GameObject("ScoreManager"));
        switch(scene)
        {
            case "TitleScene":
                Add<MainMenu>(new GameObject("MainMenu"), "mixer", mixer = new AudioMixer(), "musicSlider", Add<Slider>(new GameObject("MusicSlider"), "value", 1f),
                    "SFXSlider", Add<Slider>(new GameObject("SFXSlider"), "value", 1f));
                break;
            case "LevelSelector":
                // Six buttons, Level1 to Level6, each with two child images that Program prints as
                // shown or hidden.
                GameObject[] buttons = new GameObject[6];
                for(int k = 0; k < buttons.Length; k++)
                {
                    buttons[k] = new GameObject("Level" + (k + 1));
                    Add<Image>(Child(buttons[k], "ImageStar"));
                    Add<Image>(Child(buttons[k], "ImageBlackhole"));
                }
                Add<LevelManager>(new GameObject("LevelManager"), "levelButtons", buttons);
                break;
            case "ClearScene":
                // A prefab is an asset, not an object of the scene.
                GameObject prefab = new GameObject("Score");
                Add<TextMeshProUGUI>(prefab);
                // The constructor registers every object with the engine, so the prefab is taken
                // out again; only the copies Instantiate makes of it join the scene.
                Engine.objects.Remove(prefab);
                Add<ShowScoresScript>(new GameObject("ShowScores"), "leftGroup", new GameObject("LeftGroup"),
                    "rightGroup", new GameObject("RightGroup"), "textPrefab", prefab);
                Add<ClearScript>(new GameObject("ClearScript"), "totalScoreText", Label("TotalScore"), "highScoreText", Label("HighScore"));
                break;
            case "GameOverScene":
                Add<GameOverScript>(new GameObject("GameOver"));
                break;
            case "TimeOutScene":
                Add<TimeOutScript>(new GameObject("TimeOut"));
                break;
            default:
                // MainScene to MainScene6 give levels 1 to 6; a name not in the list gives -1,
                // which makes a single star with no links.
                Level(Array.IndexOf(buildList, scene));
                break;
        }
    }

    // Level n: n + 2 stars clockwise on a ring of radius 8, linked 1-2, 2-3 and so on.
    static void Level(int n)
    {
        Sprite drawn = new Sprite("drawn"), live = new Sprite("live");
        List<StarController> stars = new List<StarController>();
        List<TrailController> links = new List<TrailController>();
        for(int k = 0; k < n + 2; k++)
        {
            // Star 1 is at the top and each next one a step clockwise: for n = 1 the three stars
            // are at 90°, -30° and -150°, that is (0, 8), (6.93, -4) and (-6.93, -4).
            float angle = MathF.PI / 2 - 2 * MathF.PI * k / (n + 2);
            // The stub's layer list makes Star layer 1; every other circle stays on layer 0,
            // Default.
            GameObject star = new GameObject("Star " + (k + 1)) { layer = LayerMask.NameToLayer("Star") };
            star.transform.position = new Vector3(8 * MathF.Cos(angle), 8 * MathF.Sin(angle));
            Add<CircleCollider2D>(star);
            stars.Add(Add<StarController>(star, "radius", 1f, "trailSprite", drawn));
            Console.WriteLine(star.name + " at " + star.transform.position);
        }
        for(int k = 1; k < stars.Count; k++)
        {
            GameObject link = new GameObject("Link " + k + "-" + (k + 1));
            // Each link sits halfway between its stars; for n = 1, link 1-2 is at (3.46, 2).
            link.transform.position = (stars[k - 1].transform.position + stars[k].transform.position) * 0.5f;
            Add<CircleCollider2D>(link, "radius", 0.5f);
            Add<SpriteRenderer>(link, "sprite", new Sprite("undrawn"));
            // A link's stars are in build order, with the lower-numbered star first.
            links.Add(Add<TrailController>(link, "connectedStars", new[] { stars[k - 1].gameObject, stars[k].gameObject }));
        }
        // Star k has link k - 1 (to star k - 1) and link k (to star k + 1), both in the same order.
        for(int k = 0; k < stars.Count; k++)
        {
            // Only links that exist: the first star has just link 0, and the last star has just
            // the link before it.
            int[] own = new[] { k - 1, k }.Where(i => i >= 0 && i < links.Count).ToArray();
            // Link i joins stars i and i + 1, so 2i + 1 - k picks the end that is not k: for k =
            // 2, i = 1 gives star 1 and i = 2 gives star 3.
            Set(stars[k], "connectedStars", own.Select(i => stars[2 * i + 1 - k].gameObject).ToArray(),
                "connectedTrails", own.Select(i => links[i].gameObject).ToArray());
        }
        GameObject mouse = new GameObject("Mouse") { tag = "Mouse" };
        Add<SpriteRenderer>(mouse, "sprite", live);
        Add<CircleCollider2D>(mouse, "radius", 0.25f);
        TextMeshProUGUI lifeText = Label("LifeText");
        Add<Mouse>(mouse, "jumpText", Label("JumpText"), "lifeText", lifeText, "deadSprite", new Sprite("dead"), "liveSprite", live);
        Add<TrailManager>(new GameObject("TrailManager"), "trails", links.ToArray(), "trailSprite", drawn,
            "explodeSprite", new Sprite("exploded"), "trailContainer", new List<SpriteRenderer>());
        Add<Timer>(new GameObject("Timer"), "timerText", Label("TimeText"));
        Add<PauseManager>(new GameObject("PauseManager"), "lifeText", lifeText);
        GameObject hole = new GameObject("Blackhole");
        Add<CircleCollider2D>(hole, "radius", 1f);
        Add<Blackhole>(hole);
        Add<Constellation>(new GameObject("Constellation"), "stars", stars);
    }

    static T Add<T>(GameObject owner, params object[] fields) where T : Component, new()
    {
        return Set(owner.AddComponent<T>(), fields);
    }

    // fields: name, value, name, value ...
    static T Set<T>(T component, params object[] fields)
    {
        // Each name is looked up by reflection as a field of T, public or private, and is given
        // its value as passed; names and values must alternate.
        for(int i = 0; i < fields.Length; i += 2)
        {
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        }
        return component;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        // SetParent keeps the world position, so the new child stays at the world origin wherever
        // the parent is.
        child.transform.SetParent(parent.transform);
        return child;
    }

    static AudioSource Source(GameObject parent, string name)
    {
        // The source takes the child's name, so Play prints that name, as in "♪ BGM1".
        return Add<AudioSource>(Child(parent, name));
    }

    static TextMeshProUGUI Label(string name)
    {
        return Add<TextMeshProUGUI>(new GameObject(name));
    }
}
