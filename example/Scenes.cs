using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The engine's part: each scene built from the names that its scripts look up, and the prefabs they load.
/// </summary>
public static class Scenes
{
    /// <summary>Empties the engine, registers the scenes and loads the first one.</summary>
    public static void Start()
    {
        Host.Reset();
        Host.Scenes["Start"] = () => new GameObject("MainSupport").AddComponent<MainSupport>();
        Host.Scenes["LoginScreen"] = () =>
        {
            GameObject menu = new GameObject("LoginMenu");
            Field(menu, "TextFieldAccountName");
            Field(menu, "TextFieldPassword");
            Child<UIStateToggleBtn>(menu, "ToggleRememberMe").Text = "Remember me";
            menu.AddComponent<LoginMenu>();
            Button(null, "ButtonLogin", "Login", Controller(), "buttonLogin");
        };
        Host.Prefab("Support/Loader", () =>
        {
            GameObject go = new GameObject("Loader");
            LoaderIcon loader = go.AddComponent<LoaderIcon>();
            loader.feedbackText = Child<SpriteText>(go, "LoaderText");
            loader.cancelButton = Button(go, "LoaderCancel", "Cancel");
            loader.cancelButton.gameObject.SetActiveRecursively(false);
            return go;
        });
        Host.Load("Start");
        Host.Frame();
    }

    static GlobalUIController Controller()
    {
        GameObject go = new GameObject("GlobalUIController") { tag = "GlobalUIController" };
        return go.AddComponent<GlobalUIController>();
    }

    public static T Child<T>(GameObject parent, string name) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    public static UITextField Field(GameObject parent, string name)
    {
        UITextField field = Child<UITextField>(parent, name);
        field.Text = "";
        return field;
    }

    /// <summary>A button wired to a script's method, as a scene wires it.</summary>
    public static UIButton Button(GameObject parent, string name, string text, MonoBehaviour script = null, string method = null)
    {
        UIButton button = Child<UIButton>(parent, name);
        button.Text = text;
        button.scriptWithMethodToInvoke = script;
        button.methodToInvoke = method;
        return button;
    }

    /// <summary>The scene's name and each active text, field and button.</summary>
    public static string Show()
    {
        string shown = "scene " + Application.loadedLevelName;
        foreach (GameObject g in Host.Active())
        {
            UIControl control = g.GetComponent<UIControl>();
            SpriteText text = g.GetComponent<SpriteText>();
            if (control != null)
                shown += string.Format("\n  {0} {1}: \"{2}\"{3}{4}", control.GetType().Name, g.name, control.Text,
                    control is UIStateToggleBtn t ? " state " + t.StateNum : "", control.Disabled ? " (disabled)" : "");
            else if (text != null)
                shown += string.Format("\n  text {0}: \"{1}\"", g.name, text.Text);
        }
        return shown;
    }

    /// <summary>Taps the active control with that name or text.</summary>
    public static bool Press(string nameOrText)
    {
        UIControl control = Host.Active().Select(g => g.GetComponent<UIControl>())
            .FirstOrDefault(c => c != null && (c.gameObject.name == nameOrText || c.Text == nameOrText));
        control?.Tap();
        return control != null;
    }

    public static bool Type(string name, string text)
    {
        UITextField field = GameObject.Find(name)?.GetComponent<UITextField>();
        field?.Type(text);
        return field != null;
    }
}
