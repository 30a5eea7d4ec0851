/*
 * Registers with Host the builder of every scene and the prefabs those builders use, then loads
 * the "Start" scene. A builder runs later, when Host loads its scene, with building raised, so no
 * component wakes while it runs. Once it returns, every active object in the scene wakes together,
 * so fields set after AddComponent are already in place when Awake runs. Prefabs are built once
 * here, kept out of any scene, and shared by the builders that close over them. Show, Press and
 * Type let the command loop read and act on whatever is active.
 */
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
        // Reset destroys every object left in the scene and clears timers, coroutines, settings
        // and errors, so Start can run again on a clean host.
        Host.Reset();
        Host.Scenes["Start"] = () => new GameObject("MainSupport").AddComponent<MainSupport>();
        // This is registered under a Resources path, so the LoginScreen builder can fetch it with
        // Resources.Load.
        Host.Prefab("Support/Loader", () =>
        {
            GameObject go = new GameObject("Loader");
            LoaderIcon loader = go.AddComponent<LoaderIcon>();
            loader.feedbackText = Child<SpriteText>(go, "LoaderText");
            loader.cancelButton = Button(go, "LoaderCancel", "Cancel");
            // The cancel button starts inactive. Objects under an inactive one are left out of
            // Active, so Show and Press do not list the button until something activates it.
            loader.cancelButton.gameObject.SetActiveRecursively(false);
            return go;
        });
        Host.Prefab("Support/PopupSmall", () => Popup("PopupSmall"));
        Host.Prefab("Support/PopupLarge", () => Popup("PopupLarge"));
        Host.Asset("Sounds/ButtonPressed", new AudioClip { name = "ButtonPressed" });
        // With a null path the object gets no asset entry, and it is taken out of the roots, so it
        // belongs to no scene and no scene load destroys it. The PackedSprite is added after
        // Prefab returns, but it does not wake, because the object is not among the active ones.
        PackedSprite effect = Host.Prefab(null, () => new GameObject("ButtonEffect")).AddComponent<PackedSprite>();
        GameObject symbol = Host.Prefab(null, () => new GameObject("DeckSymbol"));
        symbol.AddComponent<PackedSprite>();
        GameObject endLine = Host.Prefab(null, () => new GameObject("ListEndLine"));
        // Each row prefab gets its own DeckListItem, which points at the shared DeckSymbol object,
        // and a RowButton child with empty text and no script.
        GameObject row = Host.Prefab(null, () =>
        {
            GameObject go = new GameObject("ListRow");
            go.AddComponent<DeckListItem>().symbolPrefab = symbol;
            Button(go, "RowButton", "");
            return go;
        });
        GameObject rankRow = Host.Prefab(null, () =>
        {
            GameObject go = new GameObject("LeaderboardRow");
            // Two bare children, named Button and SilverLine, that carry only a Transform.
            new GameObject("Button").transform.parent = go.transform;
            new GameObject("SilverLine").transform.parent = go.transform;
            LeaderboardListItem item = go.AddComponent<LeaderboardListItem>();
            item.PlayerRankSpriteText = Child<SpriteText>(go, "PlayerRank");
            item.PlayerNameSpriteText = Child<SpriteText>(go, "PlayerName");
            item.PlayerPointsSpriteText = Child<SpriteText>(go, "PlayerPoints");
            return go;
        });

        Host.Scenes["LoginScreen"] = () =>
        {
            GameObject menu = new GameObject("LoginMenu");
            Field(menu, "TextFieldAccountName");
            Field(menu, "TextFieldPassword");
            Child<UIStateToggleBtn>(menu, "ToggleRememberMe").Text = "Remember me";
            menu.AddComponent<LoginMenu>();
            GlobalUIController controller = Controller();
            // ButtonLogin has no parent, so it is a root of the scene. Its tap target is the
            // controller's buttonLogin method.
            Button(null, "ButtonLogin", "Login", controller, "buttonLogin");
            // The assignment gives the new panel to the controller and also keeps it in panel for
            // the lines below.
            GameObject panel = controller.defaultDeckPanel = new GameObject("DefaultDeckSelection");
            Button(panel, "ChooseDeckButton", "Choose");
            // Four empty children, named FactionButtonPos1 to FactionButtonPos4.
            for (int i = 1; i <= 4; i++)
                new GameObject("FactionButtonPos" + i).transform.parent = panel.transform;
            DefaultDeckSelection selection = panel.AddComponent<DefaultDeckSelection>();
            selection.factionName = Child<SpriteText>(panel, "FactionName");
            selection.factionDescription = Child<SpriteText>(panel, "FactionDescription");
            selection.buttonEffectPrefab = effect;
            // The loader prefab is looked up when the scene is built, which is after the Loader
            // registration above, and the result is cast to GameObject before its LoaderIcon is
            // taken.
            selection.loaderPrefab = ((GameObject)Resources.Load("Support/Loader")).GetComponent<LoaderIcon>();
            // The panel is deactivated before the build ends, so the wake after the build skips it
            // and its DefaultDeckSelection. They wake only when SetActiveRecursively(true) is
            // called on them outside a build.
            panel.SetActiveRecursively(false);
        };
        Host.Scenes["AccountManagement"] = () =>
        {
            AccountMenu menu = new GameObject("AccountMenu").AddComponent<AccountMenu>();
            Field(null, "TextFieldUserName");
            Button(null, "ButtonSaveUserName", "Save", menu, "SaveUserName");
            Field(null, "TextFieldVoucher");
            Button(null, "ButtonRedeemVoucher", "Redeem", menu, "RedeemVoucher");
            Button(null, "SoundToggle", "", menu, "SoundToggleClick");
            Button(null, "MusicToggle", "", menu, "MusicToggleClick");
        };
        Host.Scenes["Leaderboard"] = () =>
        {
            Child<SpriteText>(null, "LabelSubTitle").Text = "Your rating:";
            LeaderboardScrollList list = Child<LeaderboardScrollList>(null, "LeaderboardList");
            list.listItemPrefab = rankRow;
            list.ListEndLinePrefab = endLine;
            list.scrollList = list.gameObject.AddComponent<UIScrollList>();
        };
        // Each iteration has its own scene variable, so the DeckManagement and DeckSelection
        // builders each see their own name when they run later.
        foreach (string scene in new[] { "DeckManagement", "DeckSelection" })
            Host.Scenes[scene] = () =>
            {
                DeckScrollList decks = Child<DeckScrollList>(null, "DeckList");
                decks.scrollList = decks.gameObject.AddComponent<UIScrollList>();
                decks.listItemPrefab = row;
                decks.ListEndLinePrefab = endLine;
                // Only DeckManagement gets a GlobalUIController and the DeckEditor with its title
                // child.
                if (scene == "DeckManagement")
                {
                    Controller();
                    Child<SpriteText>(Child<DeckEditor>(null, "DeckEditor").gameObject, "DeckEditorTitle");
                }
            };
        Host.Scenes["HelpMenu"] = () =>
        {
            HelpScrollList help = Child<HelpScrollList>(null, "HelpList");
            help.scrollList = help.gameObject.AddComponent<UIScrollList>();
            help.listItemPrefab = row;
            help.ListEndLinePrefab = endLine;
            GameObject images = new GameObject("TutorialImages");
            // One image per tutorial topic, numbered from 1. With three topics these are
            // TutorialImage1 to TutorialImage3, all under TutorialImages.
            help.tutorialImages = Enumerable.Range(1, HelpScrollList.tutorialTopics.Length).Select(i =>
            {
                GameObject image = new GameObject("TutorialImage" + i);
                image.transform.parent = images.transform;
                return image;
            }).ToArray();
            help.popupItems = new GameObject("PopupItems");
            help.prevButton = Button(help.popupItems, "ButtonPrev", "Prev", help, "prevTutorialPressed");
            help.nextButton = Button(help.popupItems, "ButtonNext", "Next", help, "nextTutorialPressed");
            help.pageNumber = Child<SpriteText>(help.popupItems, "PageNumber");
        };
        // Load builds and wakes the Start scene at once. The frame after it runs the Start and
        // Update methods of its scripts for the first time.
        Host.Load("Start");
        Host.Frame();
    }

    /// <summary>
    /// Both popup prefabs are built here; only the name of the root differs.
    /// </summary>
    static GameObject Popup(string name)
    {
        GameObject go = new GameObject(name);
        SimplePopup popup = go.AddComponent<SimplePopup>();
        popup.Title = Child<SpriteText>(go, "PopupTitle");
        popup.Message = Child<SpriteText>(go, "PopupMessage");
        popup.okButton = Button(go, "PopupOK", "OK");
        popup.cancelButton = Button(go, "PopupCancel", "Cancel");
        return go;
    }

    static GlobalUIController Controller()
    {
        // The tag lets FindGameObjectWithTag find the controller among the active objects.
        GameObject go = new GameObject("GlobalUIController") { tag = "GlobalUIController" };
        return go.AddComponent<GlobalUIController>();
    }

    /// <summary>
    /// With a null parent the new object stays a root of whatever is being built.
    /// </summary>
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
        // The text starts as an empty string, so it is set from the start.
        field.Text = "";
        return field;
    }

    /// <summary>A button wired to a script's method, as a scene wires it.</summary>
    public static UIButton Button(GameObject parent, string name, string text, MonoBehaviour script = null, string method = null)
    {
        // The script and method name are only stored here; what a tap does with them is up to
        // UIButton.
        UIButton button = Child<UIButton>(parent, name);
        button.Text = text;
        button.scriptWithMethodToInvoke = script;
        button.methodToInvoke = method;
        return button;
    }

    /// <summary>The scene's name and each active text, field and button.</summary>
    public static string Show()
    {
        // Active lists the roots in order, each followed depth-first by its active descendants.
        // The output follows that order and skips inactive subtrees.
        string shown = "scene " + Application.loadedLevelName;
        foreach (GameObject g in Host.Active())
        {
            // An object that has both a control and a SpriteText is shown as a control.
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
        // Matches by object name or by visible text and takes the first hit in Active order, so
        // "Login" finds ButtonLogin by its text.
        UIControl control = Host.Active().Select(g => g.GetComponent<UIControl>())
            .FirstOrDefault(c => c != null && (c.gameObject.name == nameOrText || c.Text == nameOrText));
        if (control is null)
            return false;
        control.Tap();
        return true;
    }

    public static bool Type(string name, string text)
    {
        // GameObject.Find searches only active objects, so a field under an inactive parent gives
        // false.
        UITextField field = GameObject.Find(name)?.GetComponent<UITextField>();
        if (field is null)
            return false;
        field.Type(text);
        return true;
    }
}
