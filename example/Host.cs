// The host's part: what the Unity player does around the scripts. Starts the download server stand-in,
// points the proxy setting at it, loads the first scene, and runs the user's commands, one a line.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Null until the first Start; the check on it keeps later Starts from launching another server
    /// or resetting the proxy, though they still register and reload the scenes.
    /// </summary>
    static DownloadServer.DownloadServer server;

    /// <summary>Starts the server stand-in once, registers the scenes and loads the loading scene.</summary>
    public static void Start()
    {
        if (server == null)
        {
            server = DownloadServer.DownloadServer.Start(Path.Combine(AppContext.BaseDirectory, "ServerData"));
            // DefaultProxy is process-wide, so every HttpClient created without its own proxy from
            // here on sends its requests through server.proxyUrl.
            HttpClient.DefaultProxy = new WebProxy(server.proxyUrl);
        }
        // Register comes first because it adds the "Loading" and "Main" builders under the names
        // LoadScene is given.
        Scenes.Register();
        SceneManager.LoadScene("Loading");
        PlayerLoop.RunUntilIdle();
    }

    /// <summary>The newest active object of that name.</summary>
    public static GameObject Find(string name)
    {
        // Takes the last match in PlayerLoop.Objects and skips inactive ones; null when none
        // matches, which Execute reports for the object commands.
        return PlayerLoop.Objects.LastOrDefault(go => go.name == name && go.activeInHierarchy);
    }

    /// <summary>Runs one command, then frames until nothing is pending; false for quit.</summary>
    public static bool Execute(string line)
    {
        string[] words = line.Trim().Split(' ');
        string command = words[0];
        // For choose the last word is the index, not part of the name: "choose VersionDropdown 2"
        // has 3 words, takes 1 and gives "VersionDropdown"; other commands take every remaining
        // word, so "wait 1.5" gives name "1.5".
        string name = string.Join(" ", words.Skip(1).Take(command == "choose" ? words.Length - 2 : words.Length));
        GameObject go = Find(name);
        // Only these four commands need the object; they return before any frame runs, while key
        // and wait ignore the lookup.
        if (go == null && new[] { "click", "choose", "options", "inspect" }.Contains(command))
        {
            Console.WriteLine("[host] no active object named " + name);
            return true;
        }
        switch (command)
        {
            case "quit":
                return false;
            case "click":
                Click(go);
                break;
            case "choose":
                // A last word that is not an integer makes int.Parse throw out of Execute.
                go.GetComponent<Dropdown>().value = int.Parse(words.Last());
                break;
            case "options":
                Dropdown dropdown = go.GetComponent<Dropdown>();
                for (int i = 0; i < dropdown.options.Count; i++)
                {
                    Console.WriteLine("[option] " + i + (i == dropdown.value ? " * " : "   ") + dropdown.options[i].text);
                }
                break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(name));
                break;
            case "wait":
                // Parsed with the invariant culture, so the decimal sign is a dot; with a steady
                // deltaTime of 0.25, "wait 1" runs four frames here.
                for (float t = 0; t < float.Parse(name, CultureInfo.InvariantCulture); t += Time.deltaTime)
                {
                    PlayerLoop.RunFrame();
                }
                break;
            case "inspect":
                Inspect(go);
                break;
            case "":
                break;
            default:
                Console.WriteLine("[host] unknown command: " + command);
                break;
        }
        // Every command that gets this far, even an empty line, advances at least one frame before
        // draining pending work.
        PlayerLoop.RunFrame();
        PlayerLoop.RunUntilIdle();
        return true;
    }

    /// <summary>A Button's onClick, else each click handler of the object.</summary>
    public static void Click(GameObject go)
    {
        Button button = go.GetComponent<Button>();
        // A Button wins: the object's click handlers are not called when it has one.
        if (button != null)
        {
            button.onClick.Invoke();
            return;
        }
        foreach (IPointerClickHandler handler in go.GetComponents<IPointerClickHandler>())
        {
            handler.OnPointerClick(new PointerEventData());
        }
    }

    static void Inspect(GameObject go)
    {
        Console.WriteLine("[inspect] " + go.name + " position " + go.transform.position + " active " + go.activeSelf);
        foreach (Component component in go.GetComponents<Component>())
        {
            Console.WriteLine("  " + component.GetType().Name);
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Console.WriteLine("    " + field.Name + " = " + Show(field.GetValue(component)));
            }
        }
    }

    static string Show(object value)
    {
        // Unity's == treats destroyed objects as null, so they print null instead of throwing when
        // name is read.
        if (value is UnityEngine.Object o)
        {
            return o == null ? "null" : o.name;
        }
        // Collections print only their count; other values have newlines replaced, so each field
        // stays on one output line.
        if (value is System.Collections.ICollection collection)
        {
            return collection.Count + " entries";
        }
        return value == null ? "null" : value.ToString().Replace("\n", " ");
    }
}
