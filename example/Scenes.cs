using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's scenes as the engine's scene files hold them: objects, tags, layers, components with their
/// field values, button wiring and animation clips. Each scene lives in a file of its own (Scenes.*.cs);
/// this part registers them and holds the small helpers they share. Art is a blank placeholder.
/// </summary>
public static partial class Scenes
{
    public const int StationCount = 3;

    public static void Register()
    {
        Host.RegisterScene("MainMenu", MainMenu);
        Host.RegisterScene("Map", Map);
        Host.RegisterScene("Garage", Garage);
        for (int i = 1; i <= StationCount; i++)
        {
            int station = i;
            Host.RegisterScene("Station-" + station, () => Station(station));
        }
    }

    /// <summary>A blank placeholder sprite.</summary>
    static readonly Sprite Blank = new Sprite { name = "blank" };

    /// <summary>A silent placeholder clip of a set length.</summary>
    static AudioClip Clip(string name, float length = 1f) => new AudioClip { name = name, length = length };

    /// <summary>An object, optionally a child, with a tag and layer.</summary>
    static GameObject Obj(string name, Transform parent = null, string tag = null, string layer = null)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        if (tag != null) g.tag = tag;
        if (layer != null) g.layer = LayerMask.NameToLayer(layer);
        return g;
    }

    /// <summary>A UI object (with a RectTransform).</summary>
    static GameObject Ui(string name, Transform parent)
    {
        var g = new GameObject(name, typeof(RectTransform));
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>Adds a component and sets its fields, as the inspector does.</summary>
    static T Add<T>(GameObject g, Action<T> set = null) where T : Component
    {
        T c = g.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    static Text Label(Transform parent, string name, string text = "")
    {
        var t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(Transform parent, string name)
    {
        var i = Ui(name, parent).AddComponent<Image>();
        i.sprite = Blank;
        return i;
    }

    /// <summary>A button whose tap calls <paramref name="click"/>; down and up are the event trigger's lists.</summary>
    static Button Btn(Transform parent, string name, UnityAction click, UnityAction down = null, UnityAction up = null)
    {
        var g = Ui(name, parent);
        g.AddComponent<Image>().sprite = Blank;
        var b = g.AddComponent<Button>();
        if (click != null) b.onClick.AddListener(click);
        if (down != null) b.onPointerDown.AddListener(down);
        if (up != null) b.onPointerUp.AddListener(up);
        return b;
    }

    /// <summary>An animator with its states' clip lengths (and end events).</summary>
    static Animator Anim(GameObject g, params (string state, float length)[] clips)
    {
        var a = g.AddComponent<Animator>();
        foreach (var (state, length) in clips) a.SetClip(state, length);
        return a;
    }

    /// <summary>
    /// The animations every dialogue of the game has, hidden until shown: Show and Fly Down bring it in,
    /// Hide and Fly Up take it away (their keyframes set its canvas group's alpha and taps).
    /// </summary>
    static Animator DialogueAnim(GameObject g)
    {
        var group = g.GetComponent<CanvasGroup>() ?? g.AddComponent<CanvasGroup>();
        void Set(bool shown) => (group.alpha, group.interactable) = (shown ? 1 : 0, shown);
        Set(false);
        var a = g.AddComponent<Animator>();
        foreach (string state in new[] { "Show", "Fly Down" }) a.SetClip(state, 0.3f).sample = _ => Set(true);
        foreach (string state in new[] { "Hide", "Fly Up" }) a.SetClip(state, 0.3f).sample = _ => Set(false);
        return a;
    }

    /// <summary>
    /// The fade screen every scene has: tagged "Fade Screen", it reveals on start and its FadeScreen clip
    /// ends in the FadeCompleted event. It runs on unscaled time, so it also fades while the game is paused.
    /// </summary>
    static GameObject FadeScreen(Transform canvas)
    {
        var g = Ui("Fade Screen", canvas);
        g.tag = "Fade Screen";
        var a = Anim(g, ("RevealScreen", 0.5f));
        a.SetClip("FadeScreen", 0.5f, "FadeCompleted");
        a.updateMode = AnimatorUpdateMode.UnscaledTime;
        g.AddComponent<FadeScreenController>();
        return g;
    }
}
