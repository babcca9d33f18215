/*
 * Exercises camera rigs, motion rigs, transform and colour effects, screen shake, sprite
 * animation, text printing and tween chains by driving a simulated frame loop. Each test builds
 * components on inactive objects with Add, sets their fields, then switches them on with On so
 * their startup runs on fully wired objects, as a scene load would. Time then advances through
 * Engine.Step (one frame) or Engine.Run (many frames), and poses, colours and events are checked
 * against values worked out from the set fields. Several rigs read the shared GameStateManager, so
 * a test changes its state to switch behaviour between intro and gameplay.
 */
using System;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using DorsaNix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ValsaNex;
using ValsaNex.GameEffects;
using ValsaNex.TweenChains;
using Xunit;

// Jobs 8-10: camera and motion rigs, effects, tweens.
public class RigEffectTweenTests
{
    public RigEffectTweenTests()
    {
        // xUnit builds a new instance of the class for every test, so this reset runs before each
        // test.
        Engine.Reset();
    }

    // A component on a new inactive object, to be wired and then activated as a scene load does.
    private static T Add<T>(string name, Transform parent = null) where T : Component
    {
        // The object starts inactive so the component's enable-time code waits until its fields
        // are set and On is called.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    private static void On(params Component[] parts)
    {
        foreach (Component c in parts)
        {
            c.gameObject.SetActive(true);
        }
    }

    private static AnimationCurve Linear()
    {
        // Both tangents are 1, so the curve is the straight line y = t on [0, 1] and a
        // curve-driven effect moves at a constant rate.
        return new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
    }

    private static Vector3 V(double x, double y, double z)
    {
        return new Vector3((float)x, (float)y, (float)z);
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        // The tolerance of 1e-3 allows for float drift after many small frame steps.
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void CameraIntroBlendsAlongItsCurveOnIntroAndEndsOnTheGamePose()
    {
        GameStateManager states = Singleton<GameStateManager>.Instance;
        Transform game = new GameObject("GameCamPose").transform;
        game.position = V(0, 10, 0); game.rotation = Quaternion.Euler(90f, 0f, 0f);
        CameraIntro intro = Add<CameraIntro>("Camera");
        Vector3 start = V(0, 2, -8);
        intro.transform.position = start; intro.GameCamTransform = game; intro.Duration = 2f;
        intro.IntroCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        On(intro);

        // The state is not yet INTRO, so half a second passes with the camera still on its start
        // pose.
        Engine.Run(0.5f);
        Near(start, intro.transform.position);
        states.ChangeState(Gamestate.INTRO);
        // Half a second of the 2 s Duration is t = 0.25, which the curve eases to 0.15625.
        Engine.Step(0.5f);
        // A quarter of the way in time; the eased curve gives 3t^2 - 2t^3 = 0.15625.
        Near(Vector3.Lerp(start, game.position, 0.15625f), intro.transform.position);
        // Rotation gets the same eased fraction as position, checked to within one degree.
        Assert.Equal(0f, Quaternion.Angle(Quaternion.Lerp(Quaternion.identity, game.rotation, 0.15625f), intro.transform.rotation), 1);
        // The 0.4 s frames overshoot the remaining 1.5 s, so the blend has to clamp at 1 and land
        // exactly on the game pose, which is why an exact == compare works.
        Engine.Run(2f, 0.4f);
        Assert.True(game.position == intro.transform.position && game.rotation == intro.transform.rotation);
    }

    [Fact]
    public void StateDrivenRigsActOnlyInGame()
    {
        GameStateManager states = Singleton<GameStateManager>.Instance;
        Transform rig = new GameObject("Rig").transform;
        rig.position = V(1, 0, 1);
        CameraOffset offset = Add<CameraOffset>("Offset", rig);
        CameraForce force = Add<CameraForce>("Force", rig);
        force.ForceResetSpeed = 1f;
        LookatMouse look = Add<LookatMouse>("Look");
        Camera cam = Add<Camera>("Main");
        cam.gameObject.tag = "MainCamera"; cam.transform.position = V(0, 10, 0);
        cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        On(offset, force, look, cam);
        // Right edge, mid height: beyond the offset band, so clamped to OffsetAmount on x only.
        Input.SetMousePosition(V(1920, 540, 0));

        states.ChangeState(Gamestate.INTRO);
        // The force shifts the object right away, before any frame runs, which gives the (-1, 0,
        // 1) checked next.
        force.AddForce(V(4, 0, 1), 2f);
        Near(V(-1, 0, 1), force.transform.position);
        // During INTRO the offset rig stays on its parent, the pushed rig does not move back, and
        // the mouse look keeps facing forward.
        Engine.Run(1f);
        Near(rig.position, offset.transform.position);
        Near(V(-1, 0, 1), force.transform.position);
        Near(Vector3.forward, look.transform.forward);

        states.ChangeState(Gamestate.GAME);
        // Three seconds at ForceResetSpeed 1 is enough for the push to fully return, so the rig is
        // checked with exact equality.
        Engine.Run(3f);
        Near(V(4, 0, 1), offset.transform.position);
        Assert.True(rig.position == force.transform.position);
        // With the camera looking straight down and the mouse on the right edge, the look
        // direction turns to world right.
        Near(Vector3.right, look.transform.forward);
    }

    [Fact]
    public void FollowRigsTrackTheirTarget()
    {
        GameStateManager states = Singleton<GameStateManager>.Instance;
        Transform target = new GameObject("Target").transform;
        SmoothFollow chase = Add<SmoothFollow>("Follow");
        chase.Target = target; chase.DistanceBirdeye = 10f; chase.HeightBirdeye = 20f;
        chase.DistanceCloseup = 2f; chase.HeightCloseup = 1f;
        // The damping values are large, so one 0.02 s frame is enough for the follow to reach its
        // goal pose, as the next asserts expect.
        chase.HeightDampBirdeye = chase.RotationDampBirdeye = chase.HeightDampCloseup = chase.RotationDampCloseup = 100f;
        PlayerFollow hard = Add<PlayerFollow>("Hard");
        PlayerFollow soft = Add<PlayerFollow>("Soft");
        ObjectMimic copy = Add<ObjectMimic>("Copy");
        ObjectMimic lag = Add<ObjectMimic>("Lag");
        foreach (PlayerFollow p in new[] { hard, soft })
        {
            p.Player = target; p.transform.position = V(0, 5, -5);
        }
        soft.Smooth = true; soft.Smoothing = 5f;
        foreach (ObjectMimic m in new[] { copy, lag })
        {
            m.ObjectToMimic = target.gameObject; m.transform.position = V(2, 0, 0);
            m.MimicMovement = m.MimicRotation = true; m.Smoothing = 6f;
        }
        // copy keeps the default mode and lands on its goal at once; lag uses follow.smooth and
        // closes only part of the gap each frame.
        lag.MovementMode = lag.RotationMode = follow.smooth;
        On(chase, hard, soft, copy, lag);

        // Outside GAME the follow uses the bird's-eye distance and height: 10 behind and 20 above
        // a target at the origin.
        Engine.Step(0.02f);
        Near(V(0, 20, -10), chase.transform.position);
        Near(V(0, -20, 10).normalized, chase.transform.forward);

        target.position = V(3, 0, 0); target.rotation = Quaternion.Euler(0f, 90f, 0f);
        // Entering GAME switches the follow to its close-up distance and height.
        states.ChangeState(Gamestate.GAME);
        Engine.Step(0.02f);
        // Close-up: 2 behind the target's yaw, 1 up, looking at it.
        Near(V(1, 1, 0), chase.transform.position);
        Near(V(2, -1, 0).normalized, chase.transform.forward);
        // The hard follow copies the target's x of 3 at once and keeps its own y and z.
        Near(V(3, 5, -5), hard.transform.position);
        // Smoothing 5 over a 0.02 s frame closes 0.1 of the gap: 3 * 0.1 = 0.3.
        Near(V(0.3, 5, -5), soft.transform.position);
        // The start gap of (2, 0, 0) is kept, so the target moving to x = 3 puts the copy at 5.
        Near(V(5, 0, 0), copy.transform.position);
        Assert.True(target.rotation == copy.transform.rotation);
        // Smoothing 6 times 0.02 is 0.12 of the 3-unit gap, so 2 + 0.36; the rotation is checked
        // against the same 0.12 step.
        Near(V(2.36, 0, 0), lag.transform.position);
        Assert.Equal(0f, Quaternion.Angle(Quaternion.Lerp(Quaternion.identity, target.rotation, 0.12f), lag.transform.rotation), 1);

        // Rotation is checked on its own here: turn starts at 50 degrees about z while the target
        // is at 20.
        ObjectMimic turn = Add<ObjectMimic>("Turn");
        turn.ObjectToMimic = target.gameObject; turn.MimicRotation = true;
        turn.transform.rotation = Quaternion.Euler(0f, 0f, 50f);
        target.rotation = Quaternion.Euler(0f, 0f, 20f);
        On(turn);
        Engine.Step(0.02f);
        // The first frame leaves turn at 50 degrees, so the target's absolute rotation is not
        // copied.
        Assert.True(Quaternion.Euler(0f, 0f, 50f) == turn.transform.rotation);
        target.rotation = Quaternion.Euler(0f, 0f, 40f);
        Engine.Step(0.02f);
        // The target moves 20 degrees, from 20 to 40, and turn follows by the same 20 degrees to
        // 70, so only the target's change between frames is applied.
        Assert.True(Quaternion.Euler(0f, 0f, 70f) == turn.transform.rotation);
    }

    [Fact]
    public void MotionRigsCircleSpinOrbitAndPull()
    {
        CameraMove move = Add<CameraMove>("Move");
        move.offset = 2f; move.angularSpeed = 90f;
        RotationLoop spin = Add<RotationLoop>("Spin");
        spin.rotateSpeed = 45f;
        GameObject center = new GameObject("Center");
        center.transform.position = V(1, 2, 3);
        RandomOrbit orbit = Add<RandomOrbit>("Orbit");
        RandomOrbit far = Add<RandomOrbit>("Far");
        orbit.ObjectToOrbit = far.ObjectToOrbit = center;
        far.RandomizeOrbitDistance = true;
        MagnetBehaviour magnet = Add<MagnetBehaviour>("Body");
        magnet.Magnet = center; magnet.Force = 5f;
        On(move, spin, orbit, far, magnet);

        Engine.Step(0.02f);
        // The pull (1,2,3)*5*dt, applied as a force over one fixed step.
        Near(V(1, 2, 3) * (5f * 0.02f * 0.02f), magnet.GetComponent<Rigidbody>().velocity);
        Vector3 before = orbit.transform.position;
        // Together with the first step this runs one second in 0.02 s frames.
        Engine.Run(0.98f, 0.02f);
        // After one second of the circling move at 90 degrees per second with offset 2, the rig is
        // expected at (-2, 0, 0).
        Near(V(-2, 0, 0), move.transform.position);
        // 45 degrees per second for one second gives 45 degrees about z.
        Assert.Equal(45f, spin.transform.eulerAngles.z, 2);
        // The plain orbit stays 10 from the world origin while its position changes and it faces
        // the centre object.
        Assert.Equal(10f, orbit.transform.position.magnitude, 3);
        Assert.NotEqual(before, orbit.transform.position);
        Near((center.transform.position - orbit.transform.position).normalized, orbit.transform.forward);
        // The randomised orbit distance is expected to grow from 10 by 35 times the cube of a
        // cosine wave of Time.time with a 30-second period, running between 0 and 1.
        float grown = 10f + Mathf.Pow(Mathf.Cos(Time.time * Mathf.PI / 15f) * 0.5f + 0.5f, 3f) * 35f;
        Assert.Equal(grown, far.transform.position.magnitude, 3);
    }

    [Fact]
    public void HeartbeatGrowsAndShrinksOnItsCurveAndLoops()
    {
        HeartbeatEffect beat = Add<HeartbeatEffect>("Heart");
        // GrowthFactor 2 on a linear curve makes the beat rise from 1 to 2 over the first half of
        // BeatDuration and fall back over the second half.
        beat.PlayOnEnable = true; beat.GrowthFactor = 2f; beat.BeatDuration = 1f; beat.BeatCurve = Linear();
        // constrainY keeps y at 1, so only x and z grow.
        beat.constrainY = true;
        On(beat);

        Engine.Step(0.25f);
        // 0.25 s is halfway up the rising half: 1 + 0.25 / 0.5 = 1.5.
        Near(V(1.5, 1, 1.5), beat.transform.localScale);
        Engine.Step(0.375f);
        // At 0.625 s the beat is a quarter into the falling half: 2 - 0.125 / 0.5 = 1.75.
        Near(V(1.75, 1, 1.75), beat.transform.localScale);
        // This 0.5 s step passes the 1 s end of the beat; the next check shows the loop starting
        // again from zero, without the 0.125 s overshoot carried over.
        Engine.Step(0.5f);
        Engine.Step(0.125f);
        // 0.125 s into the new beat gives 1 + 0.125 / 0.5 = 1.25.
        Near(V(1.25, 1, 1.25), beat.transform.localScale);
    }

    [Fact]
    public void TransformEffectsOneShotResetAndUnscaledTime()
    {
        HeartbeatEffect beat = Add<HeartbeatEffect>("Heart");
        beat.PlayOnEnable = beat.OneShot = true; beat.GrowthFactor = 2f; beat.BeatDuration = 1f;
        beat.BeatCurve = Linear();
        HoverEffect hover = Add<HoverEffect>("Hover");
        hover.transform.position = V(1, 2, 0); hover.PlayOnEnable = hover.IgnoreTimescale = true;
        hover.HoverMagnitude = 1.5f; hover.HoverDuration = 1f; hover.HoverCurve = Linear();
        On(beat, hover);

        // With time scale 0, only the hover, which ignores the time scale, moves; the scaled beat
        // stays at scale 1.
        Time.timeScale = 0f;
        Engine.Step(0.25f);
        Near(V(1, 2.5, 0), hover.transform.position);
        Near(Vector3.one, beat.transform.localScale);
        Time.timeScale = 1f;
        Engine.Step(0.4f);
        Near(V(1, 2.7, 0), hover.transform.position);
        // 0.4 s of scaled time is 0.8 of the rising half, so 1 + 0.8 = 1.8, and with no constraint
        // every axis grows.
        Near(V(1.8, 1.8, 1.8), beat.transform.localScale);
        Engine.Step(0.7f);
        Engine.Step(0.125f);
        // The one-shot beat is back at its start and stays there; the hover loops on.
        Near(Vector3.one, beat.transform.localScale);
        Near(V(1, 2.25, 0), hover.transform.position);
        // After the reset the next quarter second is expected to leave the hover on its start
        // position of (1, 2, 0).
        hover.ResetEffect();
        Engine.Step(0.25f);
        Near(V(1, 2, 0), hover.transform.position);
    }

    [Fact]
    public void ColourEffectsFadeFlashCycleAndShift()
    {
        ObjectFadeAwayEffect fade = Add<ObjectFadeAwayEffect>("Fade");
        MeshRenderer mesh = fade.gameObject.AddComponent<MeshRenderer>();
        // DisableOnDone makes the fade switch its object off once the one-second fade ends, which
        // is checked near the end.
        fade.FadeDuration = 1f; fade.FadeCurve = Linear(); fade.DisableOnDone = true;
        Text flashText = Add<Text>("Flash");
        TextAlphaFlashEffect flash = flashText.gameObject.AddComponent<TextAlphaFlashEffect>();
        flash.PlayOnEnable = true; flash.FadeDuration = 1f; flash.FadePause = 0.5f;
        TextColorRouletteEffect roulette = Add<TextColorRouletteEffect>("Roulette");
        roulette.TextTarget = roulette.gameObject.AddComponent<Text>(); roulette.TextTarget.color = Color.red;
        // The roulette blends from red toward a random colour over ChangeDuration on a linear
        // curve.
        roulette.PlayOnEnable = true; roulette.ChangeDuration = 1f; roulette.ChangeSmoothnes = Linear();
        ColorShifter shifter = Add<ColorShifter>("Shifter");
        shifter.transform.position = V(Mathf.PI / 2, 0, 0); shifter.divideX = 1f; shifter.a = Color.black;
        shifter.b = Color.white; shifter.wave.frequency.value = shifter.wave.frequency.valueTarget = Mathf.PI;
        shifter.wave.strength.value = shifter.wave.strength.valueTarget = 1f;
        shifter.sprites.Add(shifter.gameObject.AddComponent<SpriteRenderer>());
        shifter.sprites[0].color = new Color(1f, 0f, 0f, 0.5f);
        // Seeding 5, reading a colour and reseeding 5 makes the roulette's first draw equal next.
        Random.InitState(5);
        Color next = new Color(Random.value, Random.value, Random.value);
        Random.InitState(5);
        List<string> errors = new List<string>();
        // Every Error line logged while the effects start up is collected, and none is expected.
        System.Action<string> onLog = line => { if (line.StartsWith("Error")) errors.Add(line); };
        Debug.logged += onLog;
        On(fade, flashText, roulette, shifter);

        Engine.Step(0.05f);
        Engine.Step(0.05f);
        Debug.logged -= onLog;
        Assert.Empty(errors);
        fade.StartEffect();
        // The flash starts fully faded out.
        Assert.Equal(0f, flashText.crossFadeAlpha);
        Engine.Run(0.4f, 0.1f);
        // The first pass adds the frame time before StartEffect: 0.05 + 4 * 0.1.
        Assert.Equal(0.55f, mesh.material.color.a, 3);
        // Four 0.1 s frames after the two 0.05 s frames make 0.5 s, halfway through the one-second
        // colour change.
        Assert.True(Color.Lerp(Color.red, next, 0.5f) == roulette.TextTarget.color);
        // The wave starts a quarter turn on from x and moves half a turn a second: now at its zero.
        Assert.True(new Color(0.5f, 0.5f, 0.5f, 0.5f) == shifter.sprites[0].color);
        Engine.Run(0.5f, 0.1f);
        // One second in, the colour change ends exactly on next with full alpha.
        Assert.True(next == roulette.TextTarget.color && next.a == 1f);
        Assert.Equal(1f, flashText.crossFadeAlpha);
        // Half out, half back in, then FadePause before the next cycle.
        Engine.Run(0.7f, 0.1f);
        Assert.Equal(0f, flashText.crossFadeAlpha);
        // The fade has passed its one-second duration, so DisableOnDone has switched its object
        // off.
        Assert.False(fade.gameObject.activeSelf);
        flash.StopEffect();
        flash.ResetEffect();
        // Resetting the stopped flash puts the text back at full alpha.
        Assert.Equal(1f, flashText.crossFadeAlpha);
    }

    [Fact]
    public void ScreenShakeShakesAndKnocksBackThenSettles()
    {
        ScreenShake shaker = Add<ScreenShake>("Camera");
        // Knockback restores its offset both by a lerp at rate 5 and by a straight move at rate 1
        // per second.
        shaker.transform.localPosition = V(0, 0, -10); shaker.knockbackEnabled = true;
        shaker.knockBackRestoreLerp = 5f; shaker.knockBackRestoreMove = 1f;
        On(shaker);

        ScreenShake.ShakeAll(4f);
        Engine.Step(0.05f);
        Vector3 shaken = shaker.transform.localPosition;
        // The shake offsets only x and y, so z stays at -10 while the distance from the origin
        // grows.
        Assert.True(shaken.z == -10f && shaken.magnitude > 10f);
        // The size of the xy offset is bounded by this product based on the shake strength of 4.
        Assert.True(new Vector2(shaken.x, shaken.y).magnitude <= 4f * 0.8f * 1.4143f);
        Engine.Run(0.3f, 0.05f);
        // Six more 0.05 s frames are enough for the shake to die out completely.
        Near(V(0, 0, -10), shaker.transform.localPosition);

        // Each frame the offset is lerped by 5*dt toward zero, then moved 1*dt toward it.
        ScreenShake.KnockbackAll(2f, 0f);
        Engine.Step(0.02f);
        // 2 lerped by 5 * 0.02 = 0.1 gives 1.8, then moved 0.02 toward zero gives 1.78.
        Near(V(1.78, 0, -10), shaker.transform.localPosition);
        ScreenShake.KnockbackAll2DNormalized(3f, 4f, 2f);
        Engine.Step(0.02f);
        // The new knockback replaces the old offset: (3, 4) normalised times 2 is (1.2, 1.6),
        // times 0.9 is (1.08, 1.44), then moved 0.02 along (0.6, 0.8).
        Near(V(1.068, 1.424, -10), shaker.transform.localPosition);
        ScreenShake.KnockbackAll2DAngular(2f, 90f);
        Engine.Step(0.02f);
        // An angle of 90 degrees points the strength 2 along +y, which goes through the same 1.8
        // and 1.78 steps.
        Near(V(0, 1.78, -10), shaker.transform.localPosition);
        Engine.Run(2f, 0.02f);
        Assert.True(V(0, 0, -10) == shaker.transform.localPosition);
        // With knockback switched off, a new knockback leaves the camera where it is.
        shaker.knockbackEnabled = false;
        ScreenShake.KnockbackAll(2f, 0f);
        Engine.Step(0.02f);
        Assert.True(V(0, 0, -10) == shaker.transform.localPosition);
    }

    [Fact]
    public void SpriteAnimatorStepsFramesForwardLoopedAndBackward()
    {
        SpriteAnimator anim = Add<SpriteAnimator>("Anim");
        SpriteRenderer view = anim.gameObject.AddComponent<SpriteRenderer>();
        for (int i = 0; i < 3; i++)
        {
            anim.frames.Add(Sprite.Create(8f, 8f));
        }
        // frameInterval is in milliseconds, so each sprite is shown for 100 ms.
        anim.frameInterval = 100f; anim.animateOnStart = true;
        List<string> events = new List<string>();
        anim.onStarted += () => events.Add("start");
        anim.onFrame += i => events.Add(i.ToString());
        anim.onStopped += () => events.Add("stop");
        On(anim);

        // 130 ms a frame against 100 ms per sprite.
        Engine.Step(0.13f);
        // The first 130 ms passes one interval, leaving 30 ms over.
        Assert.Same(anim.frames[1], view.sprite);
        Engine.Step(0.13f);
        Engine.Step(0.13f);
        // The next two frames bring the time past the last sprite; without looping the animator
        // stays on the last sprite and stops.
        Assert.Same(anim.frames[2], view.sprite);
        Assert.False(anim.isAnimating);
        // The expected order has onStopped raised before onFrame reports index 3, one past the
        // last sprite.
        Assert.Equal(new[] { "start", "1", "2", "stop", "3" }, events);

        anim.loop = true;
        // Animate(2) shows sprite 2 at once, before any frame passes.
        anim.Animate(2);
        Assert.Same(anim.frames[2], view.sprite);
        Engine.Step(0.13f);
        // With looping on, stepping past the last sprite wraps to index 0.
        Assert.Same(anim.frames[0], view.sprite);
        anim.playBackSpeed = -1f;
        // A negative playback speed counts frames down and wraps from index 0 back to 2.
        Engine.Step(0.13f);
        Assert.Same(anim.frames[2], view.sprite);
        // 100 ms left over plus 130: two frames back in one update.
        Engine.Step(0.13f);
        Assert.Same(anim.frames[0], view.sprite);
        Assert.True(anim.isAnimating);

        // A hitch that spans the whole unlooped run stops it once.
        anim.loop = false;
        anim.playBackSpeed = 1f;
        anim.Animate(0);
        events.Clear();
        Engine.Step(0.5f);
        Assert.Equal(new[] { "1", "2", "stop", "3" }, events);
    }

    [Fact]
    public void PrintClockAndAmbientVolume()
    {
        Text console = Add<Text>("Console");
        // The clock fills an hour-minute text and a separate seconds text.
        MonolithClock clock = Add<MonolithClock>("Clock");
        clock.hourMinutesText = clock.gameObject.AddComponent<TextMeshProUGUI>();
        clock.secondsText = Add<TextMeshProUGUI>("Seconds");
        AmbientSound ambient = Add<AmbientSound>("Ambient");
        ambient.source = ambient.gameObject.AddComponent<AudioSource>(); ambient.source.volume = 0f;
        // The ambient volume climbs from 0 toward 0.5 at volumeSpeed 1 per second.
        ambient.desiredVolume = 0.5f; ambient.volumeSpeed = 1f;
        On(console, clock, clock.secondsText, ambient);

        Singleton<TextPrintService>.Instance.PrintText(console, "abc");
        // The first character is printed at once, before any frame runs.
        Assert.Equal("a", console.text);
        DateTime before = DateTime.Now;
        Engine.Step(0.1f);
        DateTime after = DateTime.Now;
        Assert.Equal("ab", console.text);
        // The clock is compared with the time both before and after the step, so a minute or
        // second changing during the step still passes.
        Assert.Contains(clock.hourMinutesText.text, new[] { before.ToString("HH:mm"), after.ToString("HH:mm") });
        Assert.Contains(clock.secondsText.text, new[] { before.Second.ToString(), after.Second.ToString() });
        // One 0.1 s frame at speed 1 raises the volume by 0.1.
        Assert.Equal(0.1f, ambient.source.volume, 4);
        Engine.Run(0.5f, 0.1f);
        Assert.Equal("abc", console.text);
        // The volume stops exactly at desiredVolume rather than going past it.
        Assert.Equal(0.5f, ambient.source.volume);
        // The extra true argument makes the new text go on a new line after the old text.
        Singleton<TextPrintService>.Instance.PrintText(console, "de", true);
        Engine.Step(0.1f);
        Assert.Equal("abc\nde", console.text);
    }

    [Fact]
    public void GameEventRunsAGrowAndWobbleChainOnAMultiScale()
    {
        GameEvent popped = ScriptableObject.CreateInstance<GameEvent>();
        MultiScale body = Add<MultiScale>("Bubble");
        body.transform.localScale = V(2, 2, 1);
        GameObject go = body.gameObject;
        Tween_Grow grow = go.AddComponent<Tween_Grow>();
        // The grow tween here has grow set to false, with overgrow and regain values and a move
        // speed of 4.
        grow.grow.grow = false; grow.grow.overgrow = 1.2f; grow.grow.overgrowRegain = 1f;
        grow.grow.speed.moveSpeed = 4f;
        Tween_Wobble wobble = go.AddComponent<Tween_Wobble>();
        wobble.wobbleStrength = 0.1f;
        wobble.wobble.frequency.value = wobble.wobble.frequency.valueTarget = 20f;
        wobble.wobble.strength.speed.moveSpeed = 0.1f;
        TweenChain chain = go.AddComponent<TweenChain>();
        chain.tweens.Add(grow);
        chain.tweens.Add(wobble);
        TweenTriggerGameEvent trigger = go.AddComponent<TweenTriggerGameEvent>();
        trigger.gameEvent = popped; trigger.tween = chain;
        On(body);
        Engine.Step(0.1f);
        // A frame with no event raised leaves the scale unchanged.
        Assert.Equal(V(2, 2, 1), body.transform.localScale);

        popped.Trigger();
        // Raising the event does not start the chain before the next frame runs.
        Assert.False(chain.isRunning);
        Engine.Step(0.1f);
        // The MultiScale's scale is its base scale times the grow value times one plus the wobble
        // value.
        float size = grow.grow.value * (1f + wobble.wobble.value);
        // After one 0.1 s frame at move speed 4 the grow value is 0.4, and the wobble has started
        // moving.
        Assert.True(Math.Abs(grow.grow.value - 0.4f) < 1e-5f && wobble.wobble.value != 0f);
        Near(V(2, 2, 1) * size, body.transform.localScale);
        Engine.Run(2.5f, 0.1f);
        // After 2.5 s the chain has settled and the scale is exactly back on its base.
        Assert.True(V(2, 2, 1) == body.transform.localScale);
    }

    [Fact]
    public void TweenCallbacksAndChainsCompleteAfterTheirChildren()
    {
        GameObject go = new GameObject("Tweens");
        Tween a = go.AddComponent<Tween>();
        Tween b = go.AddComponent<Tween>();
        TweenChain seq = go.AddComponent<TweenChain>();
        TweenChain par = go.AddComponent<TweenChain>();
        seq.tweens.AddRange(new[] { a, b });
        par.tweens.AddRange(new[] { a, b });
        par.chainType = TweenChainType.parallel;
        int done = 0;

        a.Run(() => done++);
        a.Run(() => done += 10);
        // Both callbacks given before the tween completed fire on the first Complete, 1 + 10 = 11;
        // the second Complete adds nothing.
        a.Complete();
        a.Complete();
        Assert.Equal(11, done);

        seq.Run(() => done = -1);
        // A sequential chain runs only its first tween until that tween completes.
        Assert.True(a.isRunning && !b.isRunning);
        a.Complete();
        Assert.True(b.isRunning && seq.isRunning);
        b.Complete();
        Assert.True(!seq.isRunning && done == -1);

        par.Run(() => done = -2);
        Assert.True(a.isRunning && b.isRunning);
        // A parallel chain keeps running until every child has completed, in whatever order they
        // finish.
        b.Complete();
        Assert.True(par.isRunning);
        a.Complete();
        Assert.True(!par.isRunning && done == -2);

        par.Run();
        // Completing a chain directly also ends its running children.
        par.Complete();
        Assert.False(a.isRunning || b.isRunning);
    }

    [Fact]
    public void TweenOnEnableRunsAPlainScaleTweenEachTime()
    {
        Tween_Wobble wobble = Add<Tween_Wobble>("Wobbly");
        // TweenOnEnable runs the wobble each time the object is switched on.
        wobble.gameObject.AddComponent<TweenOnEnable>();
        wobble.wobbleStrength = 0.5f;
        wobble.wobble.frequency.value = wobble.wobble.frequency.valueTarget = Mathf.PI;
        wobble.wobble.strength.valueTarget = 0.5f;
        On(wobble);

        // Without a MultiScale the wobble drives the plain scale: 1 + 0.5 sin(pi/2).
        Engine.Step(0.5f);
        Near(Vector3.one * 1.5f, wobble.transform.localScale);
        Engine.Step(0.5f);
        // At one second, sin(pi) = 0 brings the scale back to 1.
        Near(Vector3.one, wobble.transform.localScale);
        wobble.gameObject.SetActive(false);
        // Switching the object off and on again runs the wobble again from zero, so 0.5 s gives
        // 1.5 once more.
        wobble.gameObject.SetActive(true);
        Engine.Step(0.5f);
        Near(Vector3.one * 1.5f, wobble.transform.localScale);
    }
}
