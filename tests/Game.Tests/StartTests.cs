/*
 * Tests that launch the game scene through a simulated engine, drive it with timed key presses and
 * direct button clicks, and then check the game state, which panels are shown, the audio mixer
 * values and the saved settings. Each test instance gets its own temporary persistent-data folder.
 * The constructor resets the engine and points it at that folder, and Dispose deletes the folder.
 * Launch can be called more than once in a test, so settings saved by one launch are read by the
 * next.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : IDisposable
{
    /// <summary>
    /// A GUID in the folder name keeps tests from reading each other's settings files, since xUnit
    /// builds a new instance for every test.
    /// </summary>
    private readonly string dataPath = Path.Combine(Path.GetTempPath(), "StartTests-" + Guid.NewGuid().ToString("N"));

    public StartTests()
    {
        Engine.Reset();
        Application.SetPersistentDataPath(dataPath);
        // Cleared here and in Dispose so that a quit requested by one test is not seen by the
        // next.
        Application.quitRequested = false;
    }

    public void Dispose()
    {
        Application.quitRequested = false;
        Directory.Delete(dataPath, true);
    }

    // A new launch: everything goes, unsaved PlayerPrefs are forgotten, the scene loads again.
    private void Launch()
    {
        Engine.Reset();
        // The path is set after Reset so the relaunched scene reads the same folder as the launch
        // before it; Run(1f) then lets startup finish before any assertion.
        Application.SetPersistentDataPath(dataPath);
        SceneBuilder.Launch();
        Engine.Run(1f);
    }

    private static void Press(KeyCode key)
    {
        // The key is held for exactly one 60 Hz step, so it counts as a single press, and half a
        // second then runs to let transitions settle.
        Input.SetKey(key, true);
        Engine.Step(1f / 60f);
        Input.SetKey(key, false);
        Engine.Run(0.5f);
    }

    private static void Click(string name)
    {
        // Invoking onClick directly skips pointer input; only an active button with this name is
        // used.
        SceneBuilder.FindActive<Button>(name).onClick.Invoke();
        Engine.Run(0.6f);
    }

    private static float LabelScale(int option)
    {
        // The x scale of the option's first child, its label, is 1 only when that option is not
        // highlighted.
        return SceneBuilder.Menu.MenuOptionButtons[option].transform.GetChild(0).localScale.x;
    }

    [Fact]
    public void MenuHighlightsAndStartsTheGameWhereEscapeOpensAndClosesTheExitConfirmation()
    {
        Launch();
        GameStateManager states = GameStateManager.Instance;
        Assert.Equal(Gamestate.START, states.CurrentState);
        Assert.True(SceneBuilder.Menu.gameObject.activeSelf);
        Assert.False(SceneBuilder.Game.gameObject.activeSelf);
        Assert.False(SceneBuilder.Options.gameObject.activeSelf);

        Press(KeyCode.DownArrow);
        Assert.NotEqual(1f, LabelScale(1));
        Assert.Equal(1f, LabelScale(0));
        Press(KeyCode.UpArrow);
        // The scale is sampled and checked again 0.1 s later, which shows that the deselected
        // option's animation has stopped.
        float stopped = LabelScale(1);
        Engine.Run(0.1f);
        Assert.Equal(stopped, LabelScale(1));
        Assert.NotEqual(1f, LabelScale(0));

        Press(KeyCode.Return);
        Assert.Equal(Gamestate.INTRO, states.CurrentState);
        Engine.Run(1f);
        Assert.Equal(Gamestate.GAME, states.CurrentState);
        Assert.False(SceneBuilder.Menu.gameObject.activeSelf);
        Assert.False(SceneBuilder.Intro.gameObject.activeSelf);
        Assert.Equal(1f, SceneBuilder.Game.GetComponent<CanvasGroup>().alpha);

        // Two rounds check that Escape toggles the confirmation more than once.
        for (int round = 0; round < 2; round++)
        {
            Press(KeyCode.Escape);
            Assert.Equal(Gamestate.CONFIRM, states.CurrentState);
            Assert.True(SceneBuilder.ExitConfirm.gameObject.activeSelf);
            Assert.True(SceneBuilder.Game.gameObject.activeSelf);
            Press(KeyCode.Escape);
            Assert.Equal(Gamestate.GAME, states.CurrentState);
            Assert.False(SceneBuilder.ExitConfirm.gameObject.activeSelf);
        }
    }

    [Fact]
    public void ExitConfirmationAndDebugScreenReturnToTheMenuAndConfirmQuits()
    {
        Launch();
        GameStateManager states = GameStateManager.Instance;
        // The options run 0 = start, 1 = options, 2 = exit, so two Downs reach exit, which asks
        // for confirmation instead of quitting.
        Press(KeyCode.DownArrow);
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return);
        Assert.Equal(Gamestate.CONFIRM, states.CurrentState);
        Assert.False(Application.quitRequested);
        Assert.True(SceneBuilder.Menu.gameObject.activeSelf);

        Click("Cancel");
        Assert.Equal(Gamestate.START, states.CurrentState);
        Assert.False(SceneBuilder.ExitConfirm.gameObject.activeSelf);
        Click("Debug");
        Assert.Equal(Gamestate.DEBUG, states.CurrentState);
        Click("Return");
        Assert.Equal(Gamestate.START, states.CurrentState);
        Assert.False(SceneBuilder.DebugScreen.gameObject.activeSelf);

        Click("Exit");
        Click("Confirm");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void OptionsDriveTheMixerAndLabelsAndAreSavedForTheNextLaunch()
    {
        Launch();
        Click("Options");
        OptionsPanel options = SceneBuilder.Options;
        Assert.Equal(Gamestate.OPTIONS, GameStateManager.Instance.CurrentState);

        options.MasterSlider.value = 50f;
        Assert.True(SceneBuilder.Mixer.GetFloat("masterVolume", out float master));
        Assert.Equal(-40f, master);
        Assert.Equal("50", options.MasterValueText.text);
        options.MusicToggle.isOn = true;
        Assert.True(SceneBuilder.Mixer.GetFloat("musicVolume", out float music));
        Assert.Equal(-80f, music);
        Assert.False(options.MusicSlider.interactable);

        // The menu under the options takes no keys, and takes them again once it is back.
        Press(KeyCode.DownArrow);
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return);
        // The presses were ignored, so the highlight stays on option 0, and below one Down then
        // reaches Options.
        Assert.Equal(Gamestate.OPTIONS, GameStateManager.Instance.CurrentState);
        Click("Return");
        Assert.Equal(Gamestate.START, GameStateManager.Instance.CurrentState);
        Assert.False(options.gameObject.activeSelf);
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return);
        Assert.Equal(Gamestate.OPTIONS, GameStateManager.Instance.CurrentState);

        // On the relaunch the slider, the label, the toggle and the mixer all come back with their
        // earlier values, so the changes were saved.
        Launch();
        options = SceneBuilder.Options;
        Assert.Equal(50f, options.MasterSlider.value);
        Assert.Equal("50", options.MasterValueText.text);
        Assert.True(options.MusicToggle.isOn);
        Assert.False(options.MusicSlider.interactable);
        Assert.True(SceneBuilder.Mixer.GetFloat("masterVolume", out master));
        Assert.Equal(-40f, master);
    }

    [Fact]
    public void SettingsFileIsWrittenWithDefaultsThenReadOnTheNextLaunch()
    {
        Launch();
        // The first launch writes default values to this file.
        string file = Path.Combine(dataPath, "Gamesettings.json");
        GameData written = JsonUtility.FromJson<GameData>(File.ReadAllText(file));
        Assert.Equal(0, written.MasterVolume);
        Assert.False(written.IsFullScreen);

        // The file is edited on disk between launches to check that the next launch reads it.
        written.MusicVolume = 70;
        File.WriteAllText(file, JsonUtility.ToJson(written));
        Launch();
        Assert.Equal(70, SceneBuilder.Settings.Settings.MusicVolume);
    }
}
