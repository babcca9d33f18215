/*
 * Tests sound effects, volume controls and layered music through SoundManager and MusicManager.
 * Assets are built in code, with private serialised fields set by reflection as the inspector
 * would, and persistent data is sent to a fresh temp folder that Dispose deletes, so saved volumes
 * cannot leak between tests. Sounds play on pooled players that switch off when their clip ends
 * and are reused; music tracks play on one player per depth and crossfade, and their layers can be
 * set, filled, toggled and stopped, with volumes checked after Engine.Run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ValsaNex.SoundControl;
using Xunit;

public class SoundMusicTests : System.IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "soundmusic-" + Path.GetRandomFileName());

    public SoundMusicTests()
    {
        Engine.Reset();
        Directory.CreateDirectory(dir);
        Application.SetPersistentDataPath(dir);
    }

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    // An asset's serialised field, as the inspector would hold it.
    static void Set(object o, string field, object value)
    {
        // Fields are looked up by name on the object's own type, public or not, and GetField gives
        // null when the name is not found.
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
    }

    static AudioClip Clip(string name, float seconds)
    {
        // A 1000 Hz clip with seconds * 1000 samples lasts exactly the given number of seconds.
        return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    }

    static Sound MakeSound(AudioClip clip, float volume = 1f, float pitch = 1f)
    {
        Sound s = ScriptableObject.CreateInstance<Sound>();
        s.clip = clip;
        s.volume = volume;
        s.pitch = pitch;
        return s;
    }

    static AudioSource[] Playing()
    {
        return Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying).ToArray();
    }

    static AudioSource SourceOf(AudioClip clip)
    {
        // Single throws unless exactly one playing source holds the clip, so each call also checks
        // for duplicates.
        return Object.FindObjectsOfType<AudioSource>().Single(a => a.clip == clip && a.isPlaying);
    }

    static float Mixer(AudioMixer mixer, string parameter)
    {
        // The parameter has to exist on the mixer, or the test fails here.
        Assert.True(mixer.GetFloat(parameter, out float value));
        return value;
    }

    static MusicTrack Track(int depth, AudioClip clip, AudioClip[] layers = null, bool[] defaults = null)
    {
        MusicTrack t = ScriptableObject.CreateInstance<MusicTrack>();
        Set(t, "_depth", depth);
        Set(t, "_musicClip", clip);
        // With layers given, the track is switched to multi-layer mode, and defaults has to be
        // given along with the layers.
        if (layers != null)
        {
            Set(t, "_singleLayer", false);
            Set(t, "_musicLayers", layers.ToList());
            Set(t, "_defaultActiveLayers", defaults.ToList());
        }
        return t;
    }

    static MusicCrossFadeTime Fade(MusicCrossFadeTimeType type, float value = 1f)
    {
        MusicCrossFadeTime f = new MusicCrossFadeTime { type = type };
        Set(f, "_value", value);
        return f;
    }

    static AudioMixerGroup Config(float crossfade)
    {
        MusicConfig config = ScriptableObject.CreateInstance<MusicConfig>();
        AudioMixerGroup group = new AudioMixerGroup { name = "Music" };
        Set(config, "_defaultCrossfadeTime", crossfade);
        Set(config, "_musicOutput", group);
        // The registered config is what MusicConfig.instance returns, so every music player takes
        // its crossfade time and output group from it.
        Resources.Register("MusicConfig", config);
        return group;
    }

    [Fact]
    public void SoundPlaysOnAFreePlayerWhichHandsItselfBackWhenItsClipEnds()
    {
        AudioClip clip = Clip("beep", 1f);
        // Pitch 2 makes the one-second clip end after 0.5 s.
        Sound beep = MakeSound(clip, 0.5f, 2f);
        beep.Play();
        beep.Play();

        AudioSource[] sources = Playing();
        Assert.Equal(2, sources.Length);
        Assert.All(sources, a => { Assert.Same(clip, a.clip); Assert.Equal(0.5f, a.volume); Assert.Equal(2f, a.pitch); });

        // At 0.45 s both copies are still playing; by 0.55 s both have ended.
        Engine.Run(0.45f);
        Assert.Equal(2, Playing().Length);
        Engine.Run(0.1f);
        Assert.Empty(Playing());
        SoundPlayer[] players = SoundManager.instance.GetComponentsInChildren<SoundPlayer>(true);
        // Each player is kept under the manager but switched off after its clip ends.
        Assert.Equal(2, players.Length);
        Assert.All(players, p => Assert.False(p.gameObject.activeSelf));

        beep.Play();
        // The third play reuses a switched-off player instead of making a new one.
        Assert.Equal(2, SoundManager.instance.GetComponentsInChildren<SoundPlayer>(true).Length);
        Assert.Single(Playing());
    }

    [Fact]
    public void VariationAndLiveChangesReachThePlayingSource()
    {
        Random.InitState(7);
        Sound hit = MakeSound(Clip("hit", 1f), 0.5f, 1.5f);
        // Each play scales the base volume of 0.5 by a random factor between 0.5 and 0.8, so
        // sources fall in 0.25 to 0.4.
        SoundVariation variation = new SoundVariation { useVariation = true, minimum = 0.5f, maximum = 0.8f };
        Set(hit, "_volumeVariation", variation);

        HashSet<float> volumes = new HashSet<float>();
        for (int i = 0; i < 5; i++)
        {
            hit.Play();
        }
        foreach (AudioSource a in Playing())
        {
            Assert.InRange(a.volume, 0.25f, 0.4f);
            Assert.Equal(1.5f, a.pitch);
            volumes.Add(a.volume);
        }
        // Five plays with seed 7 are expected to give more than one distinct volume.
        Assert.True(volumes.Count > 1);

        AudioSource first = Playing()[0];
        float factor = first.volume / 0.5f;
        // A playing source follows live changes to the sound: with volume 1 its volume equals its
        // own random factor, and the pitch changes to 0.5.
        hit.volume = 1f;
        hit.pitch = 0.5f;
        Assert.Equal(factor, first.volume, 4);
        Assert.Equal(0.5f, first.pitch);

        first.GetComponent<SoundPlayer>().Stop();
        hit.volume = 0.1f;
        // Once its player has stopped, the source no longer follows changes to the sound.
        Assert.Equal(factor, first.volume, 4);
    }

    [Fact]
    public void ButtonsAndEnabledObjectsPlayTheirSounds()
    {
        AudioClip click = Clip("click", 1f), hover = Clip("hover", 1f), shown = Clip("shown", 1f), demo = Clip("demo", 1f);

        GameObject go = new GameObject("Button");
        go.SetActive(false);
        Button button = go.AddComponent<Button>();
        UIButtonSound sounds = go.AddComponent<UIButtonSound>();
        sounds.clickSound = MakeSound(click);
        sounds.hoverSound = MakeSound(hover);
        SoundOnEnable onEnable = go.AddComponent<SoundOnEnable>();
        onEnable.playSound = MakeSound(shown);
        SoundDemoButton demoButton = go.AddComponent<SoundDemoButton>();
        demoButton.playSound = MakeSound(demo);
        go.SetActive(true);
        // SoundOnEnable plays its sound as soon as the object is switched on.
        Assert.Same(shown, Playing().Single().clip);

        button.onClick.Invoke();
        sounds.OnPointerEnter(new PointerEventData());
        sounds.OnPointerEnter(new PointerEventData());
        demoButton.PlayMySound();
        // The second pointer enter adds no second hover sound, so each clip plays once.
        Assert.Equal(new[] { "click", "demo", "hover", "shown" }, Playing().Select(a => a.clip.name).OrderBy(n => n));

        Engine.Run(1.1f);
        sounds.OnPointerExit(new PointerEventData());
        button.interactable = false;
        // With every clip over, a new enter on a non-interactable button plays nothing.
        sounds.OnPointerEnter(new PointerEventData());
        Assert.Empty(Playing());
        go.SetActive(false);
        go.SetActive(true);
        Assert.Same(shown, Playing().Single().clip);
    }

    [Fact]
    public void SliderToggleTextAndMixerStayInStepThroughSoundManager()
    {
        AudioMixer mixer = new AudioMixer { name = "Master" };
        GameObject go = new GameObject("Volume");
        go.SetActive(false);
        GameObject child = new GameObject("Slider");
        child.transform.parent = go.transform;
        Slider slider = child.AddComponent<Slider>();
        Text text = go.AddComponent<Text>();
        SoundVolumeSlider volume = go.AddComponent<SoundVolumeSlider>();
        volume.mixer = mixer;
        volume.volumeParameter = "SfxVolume";
        volume.volumeText = text;
        Toggle toggle = go.AddComponent<Toggle>();
        SoundMuteToggle mute = go.AddComponent<SoundMuteToggle>();
        mute.mixer = mixer;
        mute.volumeParameter = "SfxVolume";
        go.SetActive(true);

        Assert.Equal(1f, slider.value);
        Assert.Equal("100%", text.text);
        Assert.Equal(0f, Mixer(mixer, "SfxVolume"));

        slider.value = 0.5f;
        Engine.Run(0.05f);
        // The mixer gets decibels: 20 * log10(0.5) is about -6.021.
        Assert.Equal(-6.021f, Mixer(mixer, "SfxVolume"), 3);
        Assert.Equal("50%", text.text);
        Assert.True(toggle.isOn);

        toggle.isOn = false;
        Engine.Run(0.05f);
        // Muting sends the mixer to -200 dB and the slider and text to zero.
        Assert.Equal(-200f, Mixer(mixer, "SfxVolume"));
        Assert.Equal(0f, slider.value);
        Assert.Equal("0%", text.text);

        slider.value = 0.25f;
        Engine.Run(0.05f);
        // Moving the slider while muted switches the mute toggle back on.
        Assert.True(toggle.isOn);
        Assert.Equal("25%", text.text);

        toggle.isOn = false;
        Engine.Run(0.05f);
        Assert.Equal("0%", text.text);
        toggle.isOn = true;
        Engine.Run(0.05f);
        // Unmuting after the slider was zeroed puts the slider back at full, with 0 dB.
        Assert.Equal(1f, slider.value);
        Assert.Equal(0f, Mixer(mixer, "SfxVolume"));
    }

    [Fact]
    public void SavedVolumesReturnOnANewMixerAndSlowMotionBendsThePitch()
    {
        AudioMixer mixer = new AudioMixer { name = "Master" };
        SoundManager.SetVolume(mixer, "Music", 0.5f);
        SoundManager.SetVolume(mixer, "Sfx", 0f);
        // Reload reads the saved values back from storage, so the new mixer below has to get them
        // from there.
        PlayerPrefs.Reload();

        AudioMixer loaded = new AudioMixer { name = "Master" };
        GameObject go = new GameObject("Mixer");
        go.SetActive(false);
        SoundVolumeCheck check = go.AddComponent<SoundVolumeCheck>();
        check.mixer = loaded;
        check.volumeParameters.AddRange(new[] { "Music", "Sfx", "Voice" });
        SoundSlomoHandler slomo = go.AddComponent<SoundSlomoHandler>();
        slomo.mixer = loaded;
        slomo.gamePitchParameter = "Pitch";
        go.SetActive(true);

        Assert.Equal(-6.021f, Mixer(loaded, "Music"), 3);
        Assert.Equal(-200f, Mixer(loaded, "Sfx"));
        // Voice has no saved value, so it is set at full volume, 0 dB.
        Assert.Equal(0f, Mixer(loaded, "Voice"));
        Assert.Equal(1f, Mixer(loaded, "Pitch"));

        loaded.SetVolumeParameter("Voice", -1f);
        // A negative volume is sent to the mixer as silence, -200 dB.
        Assert.Equal(-200f, Mixer(loaded, "Voice"));

        Time.timeScale = 0.25f;
        Engine.Step(0.02f);
        // The pitch parameter follows Time.timeScale.
        Assert.Equal(0.25f, Mixer(loaded, "Pitch"));
    }

    [Fact]
    public void MusicPlayFadesInAndASecondTrackOnTheDepthCrossfadesTheFirstOut()
    {
        // The config's crossfade time of 1 s is used when a track is played without a fade of its
        // own.
        AudioMixerGroup output = Config(1f);
        AudioClip a = Clip("calm", 30f), b = Clip("chase", 30f);
        GameObject go = new GameObject("Music");
        go.SetActive(false);
        MusicPlay play = go.AddComponent<MusicPlay>();
        play.track = Track(0, a);
        go.SetActive(true);

        AudioSource calm = SourceOf(a);
        Assert.True(calm.loop);
        Assert.Same(output, calm.outputAudioMixerGroup);
        Engine.Run(0.5f);
        // Halfway through the one-second fade-in the volume is about 0.5.
        Assert.Equal(0.5f, calm.volume, 1);
        Engine.Run(0.6f);
        Assert.Equal(1f, calm.volume);

        // A second track on the same depth crosses over from the first on that depth's player.
        Track(0, b).Play();
        AudioSource chase = SourceOf(b);
        Engine.Run(0.5f);
        Assert.Equal(0.5f, calm.volume, 1);
        Assert.Equal(0.5f, chase.volume, 1);
        Engine.Run(0.6f);
        Assert.Equal(1f, chase.volume);
        Assert.False(calm.isPlaying);
        Assert.False(calm.gameObject.activeSelf);
        // After the crossfade the old source is switched off and the depth holds just one player.
        Assert.Single(MusicManager.GetPlayerWithDepth(0).players);
    }

    [Fact]
    public void CrossfadesTakeTheDefaultCustomOrNoTimeAndTracksPickTheirOutput()
    {
        AudioMixerGroup configured = Config(2f);
        AudioMixerGroup own = new AudioMixerGroup { name = "Own" };
        AudioClip a = Clip("a", 30f), b = Clip("b", 30f);
        MusicTrack first = Track(0, a), second = Track(0, b);
        // A track with its own output uses it; others use the output set in the config.
        Set(first, "_output", own);

        first.Play(Fade(MusicCrossFadeTimeType.instant));
        AudioSource sa = SourceOf(a);
        Assert.Equal(1f, sa.volume);
        Assert.Same(own, sa.outputAudioMixerGroup);

        MusicTrackPlayer depth0 = second.Play(Fade(MusicCrossFadeTimeType.customValue, 0.5f));
        AudioSource sb = SourceOf(b);
        Assert.Same(configured, sb.outputAudioMixerGroup);
        Engine.Run(0.25f);
        Assert.Equal(0.5f, sa.volume, 1);
        Assert.Equal(0.5f, sb.volume, 1);
        Engine.Run(0.3f);
        Assert.False(sa.isPlaying);
        Assert.Equal(1f, sb.volume);

        // Playing a track that is already playing returns the same depth player and adds no new
        // player.
        Assert.Same(depth0, second.Play());
        Assert.Single(depth0.players);
        // With no fade given, the config's 2 s applies, so after one second both tracks are at
        // half volume.
        first.Play();
        Engine.Run(1f);
        Assert.Equal(0.5f, SourceOf(a).volume, 1);
        Assert.Equal(0.5f, sb.volume, 1);
    }

    [Fact]
    public void MusicStopsByTrackOrDepthAndFreesItsPlayersForReuse()
    {
        Config(1f);
        AudioClip a = Clip("a", 30f), c = Clip("c", 30f);
        MusicTrack low = Track(0, a), high = Track(1, c);
        low.Play(Fade(MusicCrossFadeTimeType.instant));
        high.Play(Fade(MusicCrossFadeTimeType.instant));
        AudioSource sa = SourceOf(a), sc = SourceOf(c);

        // Stopping the depth 1 track leaves the depth 0 track playing.
        high.Stop(Fade(MusicCrossFadeTimeType.instant));
        Assert.False(sc.isPlaying);
        Assert.False(sc.gameObject.activeSelf);
        Assert.True(sa.isPlaying);
        Assert.False(high.GetMusicLayerActive(0));
        Assert.True(low.GetMusicLayerActive(0));

        GameObject go = new GameObject("Stop");
        go.SetActive(false);
        // MusicStop stops depth 0 when its object is switched on, fading out over the config's 1
        // s.
        go.AddComponent<MusicStop>().depth = 0;
        go.SetActive(true);
        Engine.Run(0.5f);
        Assert.Equal(0.5f, sa.volume, 1);
        Engine.Run(0.6f);
        Assert.False(sa.gameObject.activeSelf);
        // A fully stopped depth marks its player free for reuse.
        Assert.False(MusicManager.GetPlayerWithDepth(0).inUse);

        high.Play();
        low.Play();
        // Playing both tracks again reuses the two existing players.
        Assert.Equal(2, MusicManager.instance.GetComponentsInChildren<MusicPlayer>(true).Length);
        Assert.Equal(2, Playing().Length);
    }

    [Fact]
    public void LayersAreSetFilledToggledAndReadByTrackOrDepth()
    {
        Config(1f);
        AudioClip[] clips = { Clip("drums", 30f), Clip("bass", 30f), Clip("lead", 30f) };
        bool[] defaults = { true, false, false };
        // A multi-layer track has no main clip; only the defaults list marks layer 0 as active at
        // the start.
        MusicTrack track = Track(2, null, clips, defaults);
        MusicCrossFadeTime instant = Fade(MusicCrossFadeTimeType.instant);
        track.Play(instant);
        float[] Volumes() => clips.Select(c => SourceOf(c).volume).ToArray();
        Assert.Equal(new[] { 1f, 0f, 0f }, Volumes());
        Assert.True(track.GetMusicLayerActive(0));
        Assert.False(track.GetMusicLayerActive(1));
        // An explicit layer list replaces the active set, instantly here.
        track.Play(new List<bool> { true, false, true }, instant);
        Assert.Equal(new[] { 1f, 0f, 1f }, Volumes());
        track.Play(new List<bool> { true, true, false }, Fade(MusicCrossFadeTimeType.customValue, 1f));
        Engine.Run(1.1f);
        Assert.Equal(new[] { 1f, 1f, 0f }, Volumes());
        track.Play(defaults.ToList(), instant);

        // Without a fade, the layer change uses the config's 1 s crossfade.
        track.SetMusicLayer(1, true);
        Engine.Run(0.5f);
        Assert.Equal(0.5f, Volumes()[1], 1);
        Engine.Run(0.6f);
        Assert.Equal(new[] { 1f, 1f, 0f }, Volumes());
        Assert.True(track.GetMusicLayerActive(1));

        GameObject go = new GameObject("Toggle");
        ToggleMusicLayer byTrack = go.AddComponent<ToggleMusicLayer>();
        byTrack.track = track;
        byTrack.crossFadeTime = instant;
        ToggleMusicLayer byDepth = go.AddComponent<ToggleMusicLayer>();
        byDepth.depth = 2;
        byDepth.crossFadeTime = instant;
        // The toggle that targets the track and the one that targets depth 2 act on the same
        // playing track, so the second undoes the first.
        byTrack.ToggleMusic();
        Assert.Equal(new[] { 1f, 0f, 0f }, Volumes());
        byDepth.ToggleMusic();
        Assert.Equal(new[] { 1f, 1f, 0f }, Volumes());

        // Filling to an index makes every layer up to and including it active and every later one
        // inactive.
        track.SetMusicLayerFill(2, instant);
        Assert.Equal(new[] { 1f, 1f, 1f }, Volumes());
        track.SetMusicLayerFill(0, instant);
        Assert.Equal(new[] { 1f, 0f, 0f }, Volumes());

        track.Stop(instant);
        Assert.False(track.GetMusicLayerActive(0));
        // Filling a stopped track starts it again with the filled layers.
        track.SetMusicLayerFill(1, instant);
        Assert.Equal(new[] { 1f, 1f, 0f }, Volumes());
        track.Stop(instant);
        // Setting layer 2 on a stopped track starts it with the default layer 0 plus layer 2.
        track.SetMusicLayer(2, true, instant);
        Assert.Equal(new[] { 1f, 0f, 1f }, Volumes());
    }
}
