// The host's part, and the start: opens a scene of the build list, turns typed commands into
// input and frames, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    const string help = "commands: click X Y | rclick | key | press NAME [N] | music V | sfx V | wait S | quit";
    /// <summary>
    /// The lines printed last time; Show prints only lines not among them, and Start and Frame
    /// clear it so that a newly opened scene prints in full.
    /// </summary>
    static List<string> shown = new List<string>();

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "TitleScene");
        string command;
        // Stops when a command has quit or when standard input ends, where ReadLine gives null.
        while(!Application.quitting && (command = Console.ReadLine()) != null)
        {
            Run(command);
        }
    }

    /// <summary>
    /// Engine.Start drops every object and builds the scene; the Frame then runs the scripts'
    /// Awake, Start and first Update, so the first print shows the scene as they set it up.
    /// </summary>
    internal static void Start(string scene)
    {
        shown.Clear();
        Engine.Start(Scenes.buildList, Scenes.Build, scene);
        Frame();
        Show();
    }

    // Runs the command's frames, then prints the lines of the screen that changed.
    internal static void Run(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The case already fixes the word count, so words[i] exists; a word that is not a number
        // throws FormatException, which is caught below and prints the help.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        bool known = true;
        try
        {
            // The case key is the first word and the word count, so "click 3 4" gives "click/3";
            // an empty line gives "/0" and falls to the help.
            switch(words.FirstOrDefault() + "/" + words.Length)
            {
                case "click/3":
                    // World units to screen pixels, which Engine.Frame maps back: click 3 4 gives
                    // (3 × 20 + 640, 4 × 20 + 360) = (700, 440).
                    Input.mousePosition = new Vector3(Number(1), Number(2)) * Engine.pixelsPerUnit + new Vector3(Screen.width / 2f, Screen.height / 2f);
                    Input.button = 0;
                    break;
                case "rclick/1":
                    Input.button = 1;
                    break;
                case "key/1":
                    Input.key = true;
                    break;
                case "press/2":
                case "press/3":
                    // The optional number becomes one int argument, so "press NAME 2" looks for a
                    // method NAME with one parameter and passes it 2.
                    known = Press(words[1], words.Skip(2).Select(w => (object)int.Parse(w)).ToArray());
                    break;
                case "music/2":
                    // The stub's Slider runs nothing when its value changes, so the method that
                    // reads the slider is then called by name; && skips that call when the slider
                    // is missing.
                    known = Slide("MusicSlider", Number(1)) && Press("SetMusicVolume", new object[0]);
                    break;
                case "sfx/2":
                    known = Slide("SFXSlider", Number(1)) && Press("SetSFXVolume", new object[0]);
                    break;
                case "wait/2":
                    // wait S runs round(S × 60) frames in all, the last being the Frame after the
                    // switch: wait 1 runs 59 here and 1 there, which is one second at 1/60 s a
                    // frame.
                    for(int i = 1; i < Math.Round(Number(1) * 60); i++)
                    {
                        Frame();
                    }
                    break;
                case "quit/1":
                    Application.Quit();
                    return;
                default:
                    known = false;
                    break;
            }
        }
        catch(FormatException)
        {
            known = false;
        }
        if(!known)
        {
            Console.WriteLine(help);
            return;
        }
        Frame();
        Show();
    }

    // One frame, and one more when it opened a scene, so that the new scene starts and is shown whole.
    static void Frame()
    {
        // Input was reset at the end of the first frame, so a repeat frame sees no click or key;
        // clearing shown makes every line of the new scene print.
        do
        {
            Scenes.opened = false;
            Engine.Frame();
            if(Scenes.opened)
            {
                shown.Clear();
            }
        }
        while(Scenes.opened);
    }

    // A UI button: the public method on a script in the scene or kept over loads.
    static bool Press(string name, object[] arguments)
    {
        // The first script in object order with a method of that name and as many parameters as
        // there are arguments is called; an exception inside it is printed but still counts as
        // pressed.
        foreach(MonoBehaviour script in Engine.Live<MonoBehaviour>())
        {
            MethodInfo method = script.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            if(method != null && method.GetParameters().Length == arguments.Length)
            {
                try
                {
                    method.Invoke(script, arguments);
                }
                catch(TargetInvocationException e)
                {
                    Console.Error.WriteLine(e.InnerException);
                }
                return true;
            }
        }
        return false;
    }

    static bool Slide(string name, float value)
    {
        Slider slider = Engine.Live<Slider>().FirstOrDefault(s => s.name == name);
        if(slider != null)
        {
            slider.value = value;
        }
        return slider != null;
    }

    // The labels, the level buttons' images, the links' sprites and the creature.
    internal static List<string> Lines()
    {
        List<string> lines = new List<string>();
        foreach(GameObject o in Engine.objects)
        {
            string key = (o.transform.parent is null ? "" : o.transform.parent.name + "/") + o.name + ": ";
            SpriteRenderer look = o.GetComponent<SpriteRenderer>();
            if(o.GetComponent<TextMeshProUGUI>() != null)
            {
                lines.Add(key + o.GetComponent<TextMeshProUGUI>().text);
            }
            if(o.GetComponent<Image>() != null)
            {
                lines.Add(key + (o.GetComponent<Image>().enabled ? "shown" : "hidden"));
            }
            if(o.GetComponent<TrailController>() != null)
            {
                lines.Add(key + look.sprite.name);
            }
            if(o.GetComponent<Mouse>() != null)
            {
                // The turn in 0 to 360 degrees, whatever its sign: -90 gives (-90 + 360) % 360 =
                // 270.
                float facing = (o.transform.rotation.angle % 360 + 360) % 360;
                lines.Add("Mouse: " + (!look.enabled ? "hidden" : look.sprite.name + " at " + o.transform.position + " facing " + facing.ToString("0")
                    + "° " + (o.transform.parent is null ? "in flight" : "on " + o.transform.parent.name)));
            }
        }
        return lines;
    }

    static void Show()
    {
        List<string> lines = Lines();
        // Except is a set difference, so only lines new since the last print appear, each once; a
        // line that has disappeared prints nothing.
        lines.Except(shown).ToList().ForEach(Console.WriteLine);
        shown = lines;
    }
}
