/*
 * Builds the main menu scene. It creates a Managers object holding the game-wide components, a
 * sound controller with its clips and two audio sources, and a canvas. The canvas holds a title,
 * Play and Settings buttons, the settings and credits dialogues, and a fade screen. Dialogues are
 * built before the buttons that open them, so their methods can be bound directly.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void MainMenu()
    {
        var managers = Obj("Managers");
        Add<GameStateManager>(managers);
        Add<GamePreferences>(managers);
        Add<AdManager>(managers, a => { a.testingToggle = true; a.loggingToggle = false; });
        Add<Purchaser>(managers);
        Add<AnalyticsManager>(managers);
        Add<UnityMainThreadDispatcher>(managers);
        Add<FPSMeter>(managers);

        var sound = Obj("UISoundEffectController");
        Add<UISoundEffectController>(sound, s =>
        {
            s.menuThemeSong = Clip("Menu Theme", 95f);
            s.gameplayThemeSong = Clip("Gameplay Theme", 120f);
            s.buttonClick = Clip("Button Click", 0.15f);
            s.purchaseSound = Clip("Purchase", 1.2f);
            s.upgradeSound = Clip("Upgrade", 1f);
            // The theme source loops at half volume, and purchase sounds get a source of their
            // own.
            s.themeSource = Add<AudioSource>(sound, a => { a.loop = true; a.volume = 0.5f; });
            s.purchaseSource = Add<AudioSource>(sound);
        });

        var canvas = Obj("Canvas").transform;
        Label(canvas, "Title", "MAIN MENU");
        // The lambda reads the static instance and manager fields when tapped, so they need to be
        // set by then, not while the scene is built.
        Btn(canvas, "Play", () => { UISoundEffectController.instance.PlayButtonClick(); GameStateManager.manager.LaunchMapScene(); });

        var credits = Ui("CreditsDialogue", canvas);
        DialogueAnim(credits);
        Label(credits.transform, "Title", "CREDITS");
        var creditsDialogue = Add<CreditsDialogue>(credits, c => c.buildVersionCode = Label(credits.transform, "Version"));
        Btn(credits.transform, "Close", creditsDialogue.OnHidePressed);
        credits.SetActive(false);

        var settings = Ui("SettingsDialogue", canvas);
        DialogueAnim(settings);
        // Settings holds the credits dialogue, so credits is built first.
        var settingsDialogue = Add<SettingsDialogue>(settings, s => s.credits = creditsDialogue);
        Label(settings.transform, "Title", "SETTINGS");
        // Each SettingsToggle call reuses on and off, and the setup lambdas capture the variables,
        // not their values. Each Add must therefore come right after its own SettingsToggle call.
        var soundToggle = SettingsToggle(settings.transform, "Sound", "SOUND", out var on, out var off);
        Add<SoundToggle>(soundToggle.gameObject, t => { t.type = SoundToggle.Type.SOUND; t.onState = on; t.offState = off; });
        var musicToggle = SettingsToggle(settings.transform, "Music", "MUSIC", out on, out off);
        Add<SoundToggle>(musicToggle.gameObject, t => { t.type = SoundToggle.Type.MUSIC; t.onState = on; t.offState = off; });
        var fpsToggle = SettingsToggle(settings.transform, "Fps", "FPS METER", out on, out off);
        Add<FpsToggle>(fpsToggle.gameObject, t => { t.onState = on; t.offState = off; });
        // The toggles were made without a click handler, so OnButtonPressed is wired here, after
        // their components exist.
        soundToggle.onClick.AddListener(soundToggle.GetComponent<SoundToggle>().OnButtonPressed);
        musicToggle.onClick.AddListener(musicToggle.GetComponent<SoundToggle>().OnButtonPressed);
        fpsToggle.onClick.AddListener(fpsToggle.GetComponent<FpsToggle>().OnButtonPressed);
        Btn(settings.transform, "Credits", settingsDialogue.OnCreditsPressed);
        Btn(settings.transform, "Privacy", () => settingsDialogue.OnPrivacyPolicyPressed("https://studio.example/privacy-policy"));
        Btn(settings.transform, "Close", () => settingsDialogue.OnHidePressed());
        settings.SetActive(false);

        Btn(canvas, "Settings", settingsDialogue.OnShowPressed);
        FadeScreen(canvas);
    }

    /// <summary>A settings toggle: a button with its caption and its ON and OFF state objects.</summary>
    static Button SettingsToggle(Transform parent, string name, string caption, out GameObject on, out GameObject off)
    {
        // The click handler is left empty; the caller adds it once the toggle component exists.
        var b = Btn(parent, name, null);
        Label(b.transform, "Label", caption);
        on = Label(b.transform, "On", "ON").gameObject;
        off = Label(b.transform, "Off", "OFF").gameObject;
        return b;
    }
}
