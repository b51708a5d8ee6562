// The player's commands (one a line, '#' starts a comment), fed to the host as Unity would feed
// touches, clicks and keys. What the game shows, plays and opens is printed by the stand-ins.
using System;
using System.Globalization;
using UnityEngine;

public static class Session
{
    public static void Run(string line)
    {
        var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "wait":
                Host.Run(Number(1));
                break;
            case "tap":
                Swipe(Number(1), Number(2), Number(1), Number(2), 0);
                break;
            case "swipe":
                Swipe(Number(1), Number(2), Number(3), Number(4), 4);
                break;
            case "click":
                OnScreen<UIButton>(words[1], button => EventDelegate.Execute(button.onClick));
                break;
            case "press":
                OnScreen<UIEventTrigger>(words[1], trigger => EventDelegate.Execute(trigger.onPress));
                break;
            case "release":
                OnScreen<UIEventTrigger>(words[1], trigger => EventDelegate.Execute(trigger.onRelease));
                break;
            case "center":
                var item = Host.Find(words[1])?.transform;
                OnScreen(item?.parent?.GetComponent<UICenterOnChild>(), words[1], list => list.CenterOn(item));
                break;
            case "key":
                Host.Key(Enum.Parse<KeyCode>(words[1]));
                Host.Frame();
                break;
            case "apppause":
                Host.ApplicationPause(bool.Parse(words[1]));
                break;
            case "show":
                Host.output.Write(Host.Show());
                break;
            default:
                Host.output.WriteLine("unknown command: " + line);
                break;
        }
    }

    // Down at the first pixel, held for the frames between, up at the second pixel.
    static void Swipe(float x1, float y1, float x2, float y2, int heldFrames)
    {
        Host.Press(x1, y1);
        Host.Frame();
        for (int i = 0; i < heldFrames; i++) Host.Frame();
        Host.Release(x2, y2);
        Host.Frame();
    }

    // The action runs in the next frame's input step, on the component of the active object of that name.
    static void OnScreen<T>(string name, Action<T> action) where T : Component
    {
        OnScreen(Host.Find(name)?.GetComponent<T>(), name, action);
    }

    static void OnScreen<T>(T target, string name, Action<T> action) where T : Component
    {
        if (target == null)
        {
            Host.output.WriteLine("nothing to " + typeof(T).Name + " named " + name + " on the screen");
            return;
        }
        Host.Do(() => action(target));
        Host.Frame();
    }
}
