// The start: stands in for Unity's player, which is not part of this source. It loads Title, runs
// frames in real time and reads typed commands from its input.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Player
{
    /// <summary>
    /// Printed at start, for an unknown or empty command, and whenever a command's arguments are
    /// missing or are not numbers.
    /// </summary>
    private const string m_strHelp = "commands: tap <path> | drag <dx> <dy> <path> | escape | wait <seconds> | show | quit";

    /// <summary>
    /// Game time, in Time.time, before which no further command is taken. It starts at 0, so
    /// commands run at once until a "wait" sets it.
    /// </summary>
    private static float m_fWait = 0f;

    public static void Main()
    {
        Scenes.Register();
        Host.Load("Title");
        // Lines cross from the reader thread to the frame loop through this queue. The loop only
        // calls TryTake, so frames keep running while no line has arrived.
        BlockingCollection<string> commands = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string strLine;
            while ((strLine = Console.ReadLine()) != null)
            {
                commands.Add(strLine);
            }
            // Once input ends, IsCompleted turns true as soon as the queued lines are used up,
            // which lets the loop end.
            commands.CompleteAdding();
        });
        // A background thread does not keep the process alive once Main returns, even if it is
        // still blocked in ReadLine.
        reader.IsBackground = true;
        reader.Start();
        Console.WriteLine(m_strHelp);
        // Frames go on while a wait is pending or more commands may come. For example, "wait 2" as
        // the last line still runs about 2 seconds of frames after input ends.
        while (Time.time < m_fWait || !commands.IsCompleted)
        {
            Host.Frame();
            // Sleeping 33 ms gives roughly 30 frames per second of real time.
            Thread.Sleep(33);
            // At most one command is taken per frame, and only after any wait has passed. A false
            // result from Run means quit and leaves the loop.
            if (Time.time >= m_fWait && commands.TryTake(out string strCommand) && !Run(strCommand))
            {
                break;
            }
        }
        Host.Quit();
    }

    // Runs one typed command; false for quit.
    public static bool Run(string strCommand)
    {
        // Splitting in two keeps the rest of the line whole. "tap /UI Root (3D)/PanelTopLeft/Back"
        // gives the path with its spaces as words[1]. For drag, args holds at most three parts, so
        // "drag 0 -50 /UI Root (3D)/PanelMusic" gives dx "0", dy "-50" and the full path.
        string[] words = strCommand.Trim().Split(' ', 2);
        string[] args = words.Length > 1 ? words[1].Split(' ', 3) : new string[0];
        try
        {
            switch (words[0])
            {
                case "tap":
                    // Find has already reported a missing object and returned null, so the message
                    // is skipped.
                    Find(words[1])?.SendMessage("OnClick");
                    break;
                case "drag":
                    // Invariant culture makes "0.5" parse the same under any locale.
                    Find(args[2])?.SendMessage("OnDrag", new Vector2(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture)));
                    break;
                case "escape":
                    Host.PressKey(KeyCode.Escape);
                    break;
                case "wait":
                    // The wait counts from the current game time, not from the end of an earlier
                    // wait.
                    m_fWait = Time.time + float.Parse(words[1], CultureInfo.InvariantCulture);
                    break;
                case "show":
                    Console.Write(Show());
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine(m_strHelp);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            Console.WriteLine(m_strHelp);
        }
        return true;
    }

    private static GameObject Find(string strPath)
    {
        // Unity's GameObject.Find reaches only active objects, so the message says "nothing
        // active".
        GameObject go = GameObject.Find(strPath);
        if (go == null)
        {
            Console.WriteLine("nothing active at " + strPath);
        }
        return go;
    }

    // The visible widgets of the scene: label text, sprite name, texture, slider value, playing
    // animation and sound, and what a tap reaches.
    public static string Show()
    {
        StringBuilder sb = new StringBuilder("scene " + Host.LoadedScene + "\n");
        foreach (GameObject go in Host.Scene())
        {
            string strPath = string.Empty;
            // Names are prepended while walking up to the root. The camera gives "/UI Root
            // (3D)/Camera", a rooted path that can be passed back to tap.
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                strPath = "/" + t.gameObject.name + strPath;
            }
            string strShow = string.Empty;
            foreach (Component c in go.GetComponents<Component>())
            {
                // A disabled widget adds nothing to the line.
                if (c is UIWidget widget && !widget.enabled)
                {
                    continue;
                }
                if (c is UILabel label)
                {
                    strShow += " label \"" + label.text + "\"";
                }
                else if (c is UISprite sprite)
                {
                    // With an empty sprite name, the trailing space is trimmed, giving " sprite".
                    strShow += (" sprite " + sprite.spriteName).TrimEnd();
                }
                else if (c is UITexture texture)
                {
                    // Unity's bool conversion of Object yields "none" when the material has no
                    // main texture.
                    strShow += " texture " + (texture.material.mainTexture ? texture.material.mainTexture.name : "none");
                }
                else if (c is UISlider slider)
                {
                    // Two decimals with a dot, for example 0.5 becomes "0.50".
                    strShow += " slider " + slider.sliderValue.ToString("0.00", CultureInfo.InvariantCulture);
                }
                else if (c is PackedSprite packed && packed.m_iAnim >= 0)
                {
                    strShow += " anim " + packed.m_iAnim;
                }
                else if (c is AudioSource source && source.isPlaying)
                {
                    strShow += " plays " + source.clip.name;
                }
                else if (c is MonoBehaviour && c.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
                {
                    strShow += " [tap]";
                }
            }
            // Objects with nothing to show are left out of the list.
            if (strShow.Length > 0)
            {
                sb.Append(strPath).Append(':').Append(strShow).Append('\n');
            }
        }
        return sb.ToString();
    }
}
