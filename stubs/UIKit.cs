// Stand-in for the user-interface kit (EZGUI): the controls that the scripts use. Tap and Type are the
// host's side: they do what a touch or the keyboard would.
using UnityEngine;

public interface IUIObject
{
}

public delegate void EZValueChangedDelegate(IUIObject obj);

/// <summary>What the controls share (not kit API): text, data, delegates and the scene's wiring.</summary>
public class UIControl : MonoBehaviour, IUIObject
{
    public bool controlIsEnabled = true;
    public object data;
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke;
    EZValueChangedDelegate changed;

    public void SetValueChangedDelegate(EZValueChangedDelegate d) { changed = d; }
    public void AddValueChangedDelegate(EZValueChangedDelegate d) { changed += d; }

    public SpriteText spriteText
    {
        get { return GetComponent<SpriteText>() ?? gameObject.AddComponent<SpriteText>(); }
    }

    public string Text
    {
        get { return spriteText.Text; }
        set { spriteText.Text = value; }
    }

    /// <summary>Host side: disabled itself or inside a disabled list.</summary>
    public bool Disabled
    {
        get
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
                if (t.GetComponent<UIScrollList>() is UIScrollList list && !list.controlIsEnabled)
                    return true;
            return !enabled || !controlIsEnabled;
        }
    }

    /// <summary>Host side: a tap fires the delegates and the wired method; ignored while disabled.</summary>
    public virtual void Tap()
    {
        if (Disabled)
            return;
        Changed();
        if (scriptWithMethodToInvoke != null)
            scriptWithMethodToInvoke.Call(methodToInvoke);
    }

    protected void Changed()
    {
        if (changed != null)
            Host.Safely(() => changed(this));
    }
}

public class UIButton : UIControl
{
    public enum CONTROL_STATE { NORMAL, DISABLED }

    public void SetControlState(CONTROL_STATE state)
    {
        controlIsEnabled = state != CONTROL_STATE.DISABLED;
    }
}

public class UITextField : UIControl
{
    /// <summary>Host side: typing sets the text and fires the delegates.</summary>
    public void Type(string text)
    {
        if (Disabled)
            return;
        Text = text;
        Changed();
    }
}

public class UIStateToggleBtn : UIControl
{
    public int StateNum;

    public void ToggleState()
    {
        StateNum = 1 - StateNum;
    }

    public override void Tap()
    {
        if (!Disabled)
            ToggleState();
        base.Tap();
    }
}

public class UIScrollList : MonoBehaviour
{
    public bool controlIsEnabled = true;

    public void AddItem(GameObject item)
    {
        item.transform.parent = transform;
        item.SetActiveRecursively(true);
    }

    public void ClearList(bool destroy)
    {
        foreach (Transform item in transform.children.ToArray())
            if (destroy) Destroy(item.gameObject);
            else item.parent = null;
    }
}

public class SpriteText : MonoBehaviour
{
    public string Text = "";
    public float maxWidth;
    public Color color = Color.white;
    public float lineSpacing = 1;

    public void SetColor(Color c) { color = c; }
    public void SetLineSpacing(float spacing) { lineSpacing = spacing; }
}

public class PackedSprite : MonoBehaviour
{
    public string animation;
    public int frame;
    public bool paused;

    public void PlayAnim(string name, int frame)
    {
        animation = name;
        this.frame = frame;
        paused = false;
    }

    public void PauseAnim() { paused = true; }
}
