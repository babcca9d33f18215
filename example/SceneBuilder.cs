/*
 * Stands in for the game's Unity scene. Build creates the camera, the canvas with all its panels,
 * the input and settings managers, and the city, each root starting inactive and wired with its
 * fields. Only then does Build switch the roots on in a fixed order, so the components start up
 * with their references already set. Register ties Build to build index 0, so a scene reload runs
 * it again. The static fields are then reassigned to the new objects. FindActive lets the command
 * loop reach UI controls by their object names.
 */
using System;
using DorsaNix;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the part of the game's Unity scene and assets: makes the camera, the managers and the
/// canvas with every panel, wired while inactive and then activated, as a scene load does.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// These are set on every Build, so after a reload they refer to the newly built objects.
    /// </summary>
    public static Camera MainCamera;
    public static InputManager Inputs;
    public static GameSettingsManager Settings;
    public static AudioMixer Mixer;
    public static CanvasManager CanvasRoot;
    public static MenuPanel Menu;
    public static IntroPanel Intro;
    public static GamePanel Game;
    public static OptionsPanel Options;
    public static ExitconfirmPanel ExitConfirm;
    public static DebugPanel DebugScreen;
    public static PausePanel Pause;
    public static GameoverPanel Gameover;
    public static CreditsPanel Credits;

    /// <summary>Registers the scene as build index 0, so SceneManager.LoadScene(0) rebuilds it.</summary>
    public static void Register()
    {
        // Build is registered as the scene's build function for index 0.
        SceneManager.Register(0, "Game", Build);
    }

    /// <summary>Registers and loads the scene, as launching the game does.</summary>
    public static void Launch()
    {
        Register();
        // The scene is loaded immediately instead of on a later frame.
        SceneManager.LoadSceneNow(0);
    }

    /// <summary>Makes the scene's objects (called by SceneManager while the scene loads).</summary>
    public static void Build()
    {
        GameObject cameraObject = new GameObject("Main Camera");
        // The camera starts inactive, which is why CityBuilder sets its size through this field
        // rather than through Camera.main.
        cameraObject.SetActive(false);
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        MainCamera = cameraObject.AddComponent<Camera>();
        MainCamera.orthographic = true;
        // CityBuilder changes this to 300 while the city is built.
        MainCamera.orthographicSize = 5f;

        // The canvas comes before the managers, so on unload its panels still find the InputManager.
        GameObject canvasObject = new GameObject("Canvas");
        canvasObject.SetActive(false);
        canvasObject.AddComponent<Canvas>();
        CanvasRoot = canvasObject.AddComponent<CanvasManager>();
        Transform canvas = canvasObject.transform;

        // Panels are created in this order, and Program.Show lists the visible ones in the same
        // order.
        Menu = AddPanel<MenuPanel>(canvas, "MenuPanel", PanelType.BASE, Gamestate.START, "HACK CITY");
        // Each option gets a heartbeat effect on its label, through MenuButton.
        Menu.MenuOptionButtons = new[]
        {
            MenuButton(Menu.transform, "Start", Menu.OnStartButtonClick),
            MenuButton(Menu.transform, "Options", Menu.OnOptionsButtonClick),
            MenuButton(Menu.transform, "Exit", Menu.OnExitButtonClick),
            MenuButton(Menu.transform, "Debug", Menu.OnDebugButtonClick),
        };

        Intro = AddPanel<IntroPanel>(canvas, "IntroPanel", PanelType.BASE, Gamestate.INTRO, "Intro");
        // The game panel has no title; its content comes from CityBuilder.
        Game = AddPanel<GamePanel>(canvas, "GamePanel", PanelType.BASE, Gamestate.GAME, null);

        Options = AddPanel<OptionsPanel>(canvas, "OptionsPanel", PanelType.OVERLAY, Gamestate.OPTIONS, "Options");
        // o is a short alias so the options wiring below stays readable.
        OptionsPanel o = Options;
        Mixer = new AudioMixer();
        o.MasterMixer = Mixer;
        // Each slider hands its value label back through the out parameter, so the panel can
        // update the displayed number.
        o.MasterSlider = AddSlider(o.transform, "MasterVolume", o.OnMasterVolumeChange, out o.MasterValueText);
        o.MusicSlider = AddSlider(o.transform, "MusicVolume", o.OnMusicVolumeChange, out o.MusicValueText);
        o.SfxSlider = AddSlider(o.transform, "SfxVolume", o.OnSFXVolumeChange, out o.SFXValueText);
        o.UiSlider = AddSlider(o.transform, "UiVolume", o.OnUIVolumeChange, out o.UIValueText);
        o.MasterToggle = AddToggle(o.transform, "MuteMaster", false, o.OnMasterToggle);
        o.MusicToggle = AddToggle(o.transform, "MuteMusic", false, o.OnMusicToggle);
        o.SfxToggle = AddToggle(o.transform, "MuteSfx", false, o.OnSfxToggle);
        o.UiToggle = AddToggle(o.transform, "MuteUi", false, o.OnUiToggle);
        // OptionsPanel has no fullscreen handler; the toggle is only saved and loaded.
        o.FullScreenToggle = AddToggle(o.transform, "Fullscreen", true, null);
        // Options and Debug both have a button named "Return". FindActive returns the first active
        // match it finds, so which panel is active decides which one is used.
        AddButton(o.transform, "Return", o.OnReturnButtonClick);

        ExitConfirm = AddPanel<ExitconfirmPanel>(canvas, "ExitconfirmPanel", PanelType.OVERLAY, Gamestate.CONFIRM, "Quit the game?");
        AddButton(ExitConfirm.transform, "Confirm", ExitConfirm.OnConfirmButtonClick);
        AddButton(ExitConfirm.transform, "Cancel", ExitConfirm.OnCancelButtonClick);

        DebugScreen = AddPanel<DebugPanel>(canvas, "DebugPanel", PanelType.OVERLAY, Gamestate.DEBUG, "Debug");
        AddButton(DebugScreen.transform, "Return", DebugScreen.OnReturnButtonClick);

        Pause = AddPanel<PausePanel>(canvas, "PausePanel", PanelType.OVERLAY, Gamestate.GAMEPAUSED, "Paused");

        Gameover = AddPanel<GameoverPanel>(canvas, "GameoverPanel", PanelType.BASE, Gamestate.GAMEOVER, "Game over");
        Gameover.FinalScoreText = AddText(Gameover.transform, "FinalScore", "0");
        AddButton(Gameover.transform, "Retry", Gameover.OnRetryButtonClick);
        AddButton(Gameover.transform, "Menu", Gameover.OnMenuButtonClick);

        Credits = AddPanel<CreditsPanel>(canvas, "CreditsPanel", PanelType.BASE, Gamestate.CREDITSPAGE, "Credits");

        GameObject inputObject = new GameObject("InputManager");
        inputObject.SetActive(false);
        Inputs = inputObject.AddComponent<InputManager>();
        // Only desktop input is listed as supported.
        Inputs.SupportedInput = new[] { InputType.DESKTOP };

        GameObject settingsObject = new GameObject("GameSettingsManager");
        settingsObject.SetActive(false);
        Settings = settingsObject.AddComponent<GameSettingsManager>();

        // The city is built while every root is still inactive, so its objects are wired before
        // anything starts.
        CityBuilder.Build(Game.transform, Intro.transform);

        // The roots are activated in creation order: camera, canvas, input, settings. Each
        // component's startup runs with its fields already set.
        cameraObject.SetActive(true);
        canvasObject.SetActive(true);
        inputObject.SetActive(true);
        settingsObject.SetActive(true);
    }

    /// <summary>The first active object named name with a T on it, or null.</summary>
    public static T FindActive<T>(string name) where T : Component
    {
        // FindObjectsOfType returns only active objects. Names are compared ignoring case, and the
        // first match wins.
        foreach (T found in UnityEngine.Object.FindObjectsOfType<T>())
        {
            if (string.Equals(found.gameObject.name, name, StringComparison.OrdinalIgnoreCase))
            {
                return found;
            }
        }
        return null;
    }

    private static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    private static AnimationCurve EaseCurve()
    {
        // Two keyframes map 0 to 0 and 1 to 1. One curve is used for the panel fades and another
        // for the heartbeat.
        return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    }

    private static T AddPanel<T>(Transform canvas, string name, PanelType type, Gamestate state, string title) where T : Panel
    {
        // Each panel gets a CanvasGroup and a PanelFade with 0.5-second fades; Program.Show relies
        // on that group's alpha.
        GameObject go = Child(canvas, name);
        CanvasGroup group = go.AddComponent<CanvasGroup>();
        PanelFade fade = go.AddComponent<PanelFade>();
        fade.CanvasGroupComponent = group;
        fade.FadeInDuration = 0.5f;
        fade.FadeOutDuration = 0.5f;
        fade.FadeSmoothness = EaseCurve();
        T panel = go.AddComponent<T>();
        panel.Type = type;
        panel.State = state;
        panel.FadeScript = fade;
        // A null title skips the Title text, which is how the game panel is built.
        if (title != null)
        {
            AddText(go.transform, "Title", title);
        }
        return panel;
    }

    private static Text AddText(Transform parent, string name, string text)
    {
        Text label = Child(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static Button AddButton(Transform parent, string name, UnityAction onClick)
    {
        GameObject go = Child(parent, name);
        Button button = go.AddComponent<Button>();
        // The listener is added before the "Label" text child, which carries the button's name.
        button.onClick.AddListener(onClick);
        AddText(go.transform, "Label", name);
        return button;
    }

    // A menu option: its label carries the highlight effect the menu starts and stops.
    private static GameObject MenuButton(Transform parent, string name, UnityAction onClick)
    {
        Button button = AddButton(parent, name, onClick);
        // The search includes inactive objects and finds the "Label" text made by AddButton, so
        // the heartbeat scales the label rather than the button.
        HeartbeatEffect highlight = button.GetComponentInChildren<Text>(true).gameObject.AddComponent<HeartbeatEffect>();
        highlight.GrowthFactor = 1.2f;
        highlight.BeatDuration = 1f;
        highlight.BeatCurve = EaseCurve();
        return button.gameObject;
    }

    private static Slider AddSlider(Transform parent, string name, Action onChange, out Text valueText)
    {
        // The slider runs from 0 to 100 in whole numbers and starts at 100. The value is set
        // before the listener is added, so building it triggers no handler. The listener ignores
        // the new value.
        Slider slider = Child(parent, name).AddComponent<Slider>();
        slider.minValue = 0f;
        slider.maxValue = 100f;
        slider.wholeNumbers = true;
        slider.value = 100f;
        slider.onValueChanged.AddListener(v => onChange());
        valueText = AddText(slider.transform, "Value", "100");
        return slider;
    }

    private static Toggle AddToggle(Transform parent, string name, bool isOn, Action onChange)
    {
        Toggle toggle = Child(parent, name).AddComponent<Toggle>();
        // The initial state is set before any listener, so it triggers nothing. With a null
        // handler, as for Fullscreen, no listener is added at all.
        toggle.isOn = isOn;
        if (onChange != null)
        {
            toggle.onValueChanged.AddListener(v => onChange());
        }
        return toggle;
    }
}
