// The touch screen's and the screen's stand-in: runs frames with fingers down, and prints what is shown.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each command changes one finger entry and then runs exactly one frame, so Began, Moved and Ended
/// are each seen by the scripts for a single frame only.
/// </summary>
public class Runner
{
    /// <summary>Keeps 60 frames a second of real time.</summary>
    public bool paceFlg = false;
    /// <summary>
    /// Keyed by finger id: Down on an id already held replaces it, while Move or Up on an id not
    /// held throws KeyNotFoundException.
    /// </summary>
    readonly Dictionary<int, Touch> fingerList = new Dictionary<int, Touch>();
    readonly Stopwatch clock = Stopwatch.StartNew();
    long frameNum = 0;

    public void Down(int finger, float x, float y)
    {
        fingerList[finger] = new Touch { fingerId = finger, position = new Vector2(x, y), phase = TouchPhase.Began };
        Frame();
    }

    public void Move(int finger, float x, float y)
    {
        Touch t = fingerList[finger];
        // The delta is taken before the position is overwritten; moving from (100, 100) to (130,
        // 90) gives (30, -10).
        t.deltaPosition = new Vector2(x, y) - t.position;
        t.position = new Vector2(x, y);
        t.phase = TouchPhase.Moved;
        fingerList[finger] = t;
        Frame();
    }

    public void Up(int finger)
    {
        Touch t = fingerList[finger];
        t.phase = TouchPhase.Ended;
        fingerList[finger] = t;
        Frame();
    }

    public void Wait(int frames)
    {
        // Stops early once Engine.quitFlg is set.
        for (int i = 0; i < frames && !Engine.quitFlg; i++) Frame();
    }

    /// <summary>A tap: down, then up the next frame.</summary>
    public void Tap(float x, float y)
    {
        // Finger id 9 is fixed, so a tap replaces any finger already held as 9.
        Down(9, x, y);
        Up(9);
    }

    void Frame()
    {
        // Touches are copied to Input before the step, so the scripts read this frame's phases.
        Input.touches = fingerList.Values.ToArray();
        Engine.Step();
        // A copy is iterated because the dictionary changes in the loop; ended fingers are
        // dropped, and the others fall back to Stationary with no delta.
        foreach (Touch t in fingerList.Values.ToList()) {
            if (t.phase == TouchPhase.Ended) { fingerList.Remove(t.fingerId); continue; }
            Touch held = t;
            held.phase = TouchPhase.Stationary;
            held.deltaPosition = Vector2.zero;
            fingerList[t.fingerId] = held;
        }
        frameNum++;
        if (paceFlg) {
            // The target comes from the total frame count, so rounding never piles up: frame 3 is
            // due at 3 * 1000 / 60 = 50 ms, and at 40 ms elapsed the wait is 10 ms; a late frame
            // simply doesn't sleep.
            long wait = frameNum * 1000 / 60 - clock.ElapsedMilliseconds;
            if (wait > 0) System.Threading.Thread.Sleep((int)wait);
        }
    }

    /// <summary>The Slider or InputField of that name takes the value.</summary>
    public void Set(string name, string value)
    {
        // First throws when no object has that name; when names repeat, the first one listed wins.
        GameObject go = Engine.GetObjects().First(o => o.name == name);
        Slider slider = go.GetComponent<Slider>();
        if (slider != null) slider.value = float.Parse(value, CultureInfo.InvariantCulture);
        else go.GetComponent<InputField>().text = value;
    }

    /// <summary>A line for each active object whose name holds the text: path, position, text, and "off" for an image not drawn.</summary>
    public string Look(string text)
    {
        List<string> lines = new List<string>();
        foreach (GameObject go in Engine.GetObjects()) {
            if (!go.activeInHierarchy || !go.name.Contains(text)) continue;
            string line = PathOf(go) + " " + go.transform.position;
            Text label = go.GetComponent<Text>();
            // Line breaks are escaped so each object stays on one output line.
            if (label != null) line += " \"" + label.text.Replace("\n", "\\n") + "\"";
            Image image = go.GetComponent<Image>();
            if (image != null && (!image.enabled || image.color.a <= 0f)) line += " off";
            lines.Add(line);
        }
        return string.Join("\n", lines);
    }

    /// <summary>The object's name under its parents' names, e.g. "Stage1/Open".</summary>
    public static string PathOf(GameObject go)
    {
        string path = go.name;
        for (Transform p = go.transform.parent; p != null; p = p.parent) path = p.name + "/" + path;
        return path;
    }

    /// <summary>Runs one command line.</summary>
    public void Run(string line)
    {
        string[] word = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (word.Length == 0) return;
        // Numbers parse with the invariant culture, and ids and frame counts are truncated, so
        // "wait 2.7" runs 2 frames.
        Func<int, float> num = i => float.Parse(word[i], CultureInfo.InvariantCulture);
        switch (word[0]) {
            case "down": Down((int)num(1), num(2), num(3)); break;
            case "move": Move((int)num(1), num(2), num(3)); break;
            case "up": Up((int)num(1)); break;
            case "wait": Wait((int)num(1)); break;
            case "set": Set(word[1], RestOf(line, 2)); break;
            case "look": Console.WriteLine(Look(RestOf(line, 1))); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    static string RestOf(string line, int count)
    {
        // Splits at single spaces into at most count + 1 pieces, so the last piece keeps its inner
        // spaces: "set Name a b" with count 2 gives "a b", and a missing rest gives "".
        string[] word = line.Trim().Split(' ', count + 1);
        return word.Length > count ? word[count] : "";
    }
}
