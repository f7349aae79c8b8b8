// The start: builds the scene, runs the engine loop and takes typed commands on standard input,
// one a line (wait S, press Type.Method [arg], tap Type, drag DX DY, type Type.field TEXT, show).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Handles one command a line from standard input. It finds the live objects by type name and calls
/// their public methods, fields and pointer handlers, so a new script needs no extra wiring here.
/// </summary>
public static class Program
{
    /// <summary>
    /// Scene.Build runs and Engine.Frame is called once before the first line is read. Commands
    /// then run in input order until ReadLine gives null.
    /// </summary>
    public static void Main()
    {
        Scene.Build();
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line, Console.Out);
        }
        // 输入结束时保存并退出
        Application.Quit();
    }

    /// <summary>
    /// Looks the name up in GameManager's assembly and takes the first live object of that type. A
    /// missing type or a missing object becomes an ArgumentException, which Command reports as one
    /// line.
    /// </summary>
    static Component Live(string typeName)
    {
        var type = typeof(GameManager).Assembly.GetType(typeName) ?? throw new ArgumentException("no type " + typeName);
        return (Component)UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault() ?? throw new ArgumentException("no live " + typeName);
    }

    /// <summary>
    /// Only pointerEnter and position are set; there is no event system, so the handlers get
    /// nothing else from this data.
    /// </summary>
    static PointerEventData Pointer(GameObject target, float x, float y) =>
        new PointerEventData(eventSystem: null) { pointerEnter = target, position = new Vector2(x, y) };

    public static void Command(string line, TextWriter output)
    {
        // The line splits into at most three words, so the third keeps its spaces: "type
        // WaitingUI.nameObj Le Baron" sets the text "Le Baron".
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            // wait and show run even while the overlay hides the event system. Every later branch
            // first needs Scene.eventSystem to be active.
            if (words[0] == "wait") Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            else if (words[0] == "show") Show(output);
            else if (!Scene.eventSystem.activeSelf) output.WriteLine("input refused: the overlay is showing");
            else if (words[0] == "press") Press(words[1], words.Length > 2 ? words[2] : null);
            else if (words[0] == "tap") ((IPointerDownHandler)Live(words[1])).OnPointerDown(Pointer(Live(words[1]).gameObject, 540, 960));
            else if (words[0] == "drag") Drag(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
            else if (words[0] == "type")
            {
                // The field must hold a GameObject with an InputField. A wrong field name makes
                // GetField give null, and the NullReferenceException that follows is reported.
                var name = words[1].Split('.');
                var field = (GameObject)Live(name[0]).GetType().GetField(name[1]).GetValue(Live(name[0]));
                field.GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
            }
            else output.WriteLine("unknown command: " + words[0]);
        }
        catch (Exception e) when (e is TargetInvocationException || e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException)
        {
            // Only these exception kinds are caught. A TargetInvocationException from Press is
            // reported with the message of the exception the invoked method threw; other kinds
            // leave Command.
            output.WriteLine("cannot " + line.Trim() + ": " + (e.InnerException ?? e).Message);
        }
    }

    static void Press(string target, string argument)
    {
        var name = target.Split('.');
        var component = Live(name[0]);
        // A method name must match a public method of the live component. For example, "press
        // WaitingUI.NextSkinAction" calls it with no arguments.
        var method = component.GetType().GetMethod(name[1]) ?? throw new ArgumentException("no method " + target);
        var parameters = method.GetParameters();
        // At most the first parameter gets a value: a bool for a bool parameter, an int otherwise.
        // A missing argument makes Parse throw ArgumentNullException, which Command reports.
        object[] args = parameters.Length == 0 ? null : new[] { parameters[0].ParameterType == typeof(bool) ? (object)bool.Parse(argument) : int.Parse(argument) };
        method.Invoke(component, args);
    }

    /// <summary>A drag on the touch panel from the screen's middle by dx, dy pixels.</summary>
    static void Drag(float dx, float dy)
    {
        // The panel gets down, begin, one drag to the end point, end and up, in the order a real
        // drag sends them. Because there is a single OnDrag, the handler sees the whole offset in
        // one move.
        var panel = Scene.touchPanel.GetComponent<PlayerEvent>();
        panel.OnPointerDown(Pointer(Scene.touchPanel, 540, 960));
        panel.OnBeginDrag(Pointer(Scene.touchPanel, 540, 960));
        panel.OnDrag(Pointer(Scene.touchPanel, 540 + dx, 960 + dy));
        panel.OnEndDrag(Pointer(Scene.touchPanel, 540 + dx, 960 + dy));
        panel.OnPointerUp(Pointer(Scene.touchPanel, 540 + dx, 960 + dy));
    }

    /// <summary>
    /// Builds the path from the root down, for example "Canvas/HUD/Waiting".
    /// </summary>
    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    public static void Show(TextWriter output)
    {
        var game = GameManager.Instance;
        output.WriteLine("state " + game.gameState + ", mode " + game.gameMode + ", time " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + "s");
        // Texts with an empty string are left out of the listing.
        foreach (Text text in UnityEngine.Object.FindObjectsOfType(typeof(Text)).Where(t => ((Text)t).text != ""))
        {
            output.WriteLine("  text " + PathOf(text.transform) + ": " + text.text);
        }
        var controller = (CarsController)UnityEngine.Object.FindObjectsOfType(typeof(CarsController)).FirstOrDefault();
        // With no CarsController there are no car lines. Null entries in cars are skipped.
        foreach (var car in controller == null ? new GameObject[0] : controller.cars.Where(c => c != null).ToArray())
        {
            var c = car.GetComponent<Car>();
            // Uses the object's name when there is no info item or its Name is empty, and 0 kills
            // when there is no info item.
            output.WriteLine("  car " + (string.IsNullOrEmpty(c.carInfoItem?.Name) ? car.name : c.carInfoItem.Name) + (car.activeSelf ? "" : " (not in yet)")
                + ": position " + car.transform.position + ", scale " + car.transform.localScale.x.ToString("F2", CultureInfo.InvariantCulture)
                + ", kills " + (c.carInfoItem == null ? 0 : c.carInfoItem.killed) + ", lives " + c.leftLife + (c.GetWillDie() ? ", falling" : ""));
        }
    }
}
