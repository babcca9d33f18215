using System.Collections.Generic;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using ValsaNex.InputControl;
using Xunit;

public class InputTests
{
    // Screen (960, 540) is world (0, 0); 108 pixels make one world unit under the test camera.
    static Vector2 Px(float x, float y) { return new Vector2(960f + 108f * x, 540f + 108f * y); }
    static Touch Finger(int id, float x, float y, TouchPhase phase) { return new Touch { fingerId = id, position = Px(x, y), phase = phase }; }

    public InputTests()
    {
        Engine.Reset();
        GameObject cam = new GameObject("Cam");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.AddComponent<Camera>();
    }

    public class KeyProbe : InputKeyListener
    {
        public bool take;
        public List<string> log;
        public override bool KeyDown(KeyCode k) { log.Add(name + " down"); return take; }
        public override bool KeyUpdated(KeyCode k) { log.Add(name + " held"); return take; }
        public override bool KeyUp(KeyCode k) { log.Add(name + " up"); return take; }
    }

    public class TouchProbe : InputTouchListener
    {
        public bool take;
        public List<string> log;
        public override bool TouchStarted(InputTouch t) { log.Add(name + " start"); return take; }
        public override bool TouchUpdated(InputTouch t) { log.Add(name + " update"); return take; }
        public override void TouchEnded(InputTouch t) { log.Add(name + " end"); }
    }

    public class Tracker : SingleTouchController
    {
        public List<Vector3> first = new List<Vector3>(), moves = new List<Vector3>(), ends = new List<Vector3>();
        protected override void FirstInput(Vector3 p) { first.Add(p); }
        protected override void InteractOnPosition(Vector3 p) { moves.Add(p); }
        protected override void EndInput(Vector3 p) { ends.Add(p); }
    }

    static T Make<T>(string name, int priority, bool take, List<string> log) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        if (c is KeyProbe k) { k.inputPriority = priority; k.take = take; k.log = log; k.usedKeys.Add(KeyCode.Space); }
        if (c is TouchProbe t) { t.inputPriority = priority; t.take = take; t.log = log; }
        go.SetActive(true);
        return c;
    }

    static List<string> InputEvents(params InputType[] types)
    {
        GameObject go = new GameObject("Input");
        go.SetActive(false);
        go.AddComponent<InputManager>().SupportedInput = types;
        go.SetActive(true);
        List<string> events = new List<string>();
        Singleton<InputManager>.Instance.InputReceived += (a, s, d) => events.Add(a + " " + s + (d.HasValue ? " " + d.Value.value + " " + d.Value.screenPos : ""));
        return events;
    }

    static InputInteractable MakeButton()
    {
        GameObject go = new GameObject("Button");
        go.SetActive(false);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
        InputInteractable button = go.AddComponent<InputInteractable>();
        DemoButton demo = go.AddComponent<DemoButton>();
        demo.colorSpeed = 1000f;
        demo.colorIdle.Add(Color.red);
        demo.colorIdle.Add(Color.blue);
        demo.colorHovering = Color.green;
        demo.colorPressed = Color.white;
        go.SetActive(true);
        return button;
    }

    [Fact]
    public void MouseClickOnADemoButtonGivesFireEventsAndColours()
    {
        List<string> events = InputEvents(InputType.DESKTOP);
        InputInteractable button = MakeButton();
        SpriteRenderer sprite = button.GetComponent<SpriteRenderer>();
        Input.SetMousePosition(Px(0.5f, 0.5f));
        Engine.Step(0.02f);
        Assert.Equal(Color.red, sprite.color);

        Input.SetMouseButton(0, true);
        Engine.Run(0.04f);
        Assert.True(button.interacting);
        Assert.Equal(Color.white, sprite.color);
        Input.SetMouseButton(0, false);
        Engine.Run(0.04f);
        Assert.False(button.interacting);
        Assert.Equal(Color.blue, sprite.color);
        Assert.Equal(new[] { "FIRE1 PRESSED", "FIRE1 RELEASED" }, events);

        List<int> ended = new List<int>();
        button.onInteractEnd += t => ended.Add(t.fingerId);
        Input.SetMouseButton(0, true);
        Engine.Run(0.04f);
        Input.SetMouseButton(0, false);
        Engine.Run(0.04f);
        Assert.Equal(new[] { -1 }, ended);
    }

    [Fact]
    public void InputManagerMapsDesktopAndTouchAndComplainsWhenEmpty()
    {
        List<string> events = InputEvents(InputType.DESKTOP, InputType.MOBILE);
        Input.SetAxis("Mouse ScrollWheel", 0.5f);
        Input.SetKey(KeyCode.W, true);
        Input.SetKey(KeyCode.UpArrow, true);
        Input.SetMouseButton(1, true);
        Input.SetTouches(Finger(0, 1f, 1f, TouchPhase.Began), Finger(1, 2f, 2f, TouchPhase.Began));
        Engine.Step(0.02f);
        Assert.Equal(new[] { "SCROLLFORWARD PRESSED -0.5 (0.00, 0.00)", "FIRE2 PRESSED", "UP PRESSED", "UP PRESSED",
            "TAP PRESSED 0 " + Px(1f, 1f) }, events);

        events.Clear();
        Input.SetAxis("Mouse ScrollWheel", -0.25f);
        Input.SetKey(KeyCode.W, false);
        Input.SetMouseButton(1, false);
        Input.SetTouches(Finger(0, 1f, 1f, TouchPhase.Ended));
        Engine.Step(0.02f);
        Assert.Equal(new[] { "SCROLLBACKWARD PRESSED -0.25 (0.00, 0.00)", "FIRE2 RELEASED", "UP RELEASED", "TAP RELEASED" }, events);

        List<string> errors = new List<string>();
        System.Action<string> onLog = line => { if (line.Contains("no supported input")) errors.Add(line); };
        Debug.logged += onLog;
        events.Clear();
        Singleton<InputManager>.Instance.SupportedInput = new InputType[0];
        Engine.Step(0.02f);
        Engine.Step(0.02f);
        Debug.logged -= onLog;
        Assert.Equal(2, errors.Count);
        Assert.Empty(events);

        List<string> lines = new List<string>();
        System.Action<string> onLine = lines.Add;
        Debug.logged += onLine;
        Singleton<InputManager>.Instance.SupportedInput = new[] { InputType.DEFAULT, InputType.PS4 };
        Input.SetButton("Submit", true);
        Input.SetButton("PS4_P1_X", true);
        Engine.Step(0.02f);
        Debug.logged -= onLine;
        Assert.Contains("CONFIRM PRESSED", events);
        Assert.Contains(lines, line => line.Contains("PS4_P1_X"));
    }

    [Fact]
    public void X360PadsKeepStateAndRaiseEachEdgeOnce()
    {
        X360InputManager pads = Singleton<X360InputManager>.Instance;
        pads.DeadzoneBuffer = 0.2f;
        List<string> events = new List<string>();
        System.EventHandler<X360InputEventArgs> onChange = (s, e) => events.Add(e.ControllerId + " " + e.button + " " + e.down);
        X360InputManager.ButtonChanged += onChange;
        Input.SetButton("X360P1_A", true);
        Input.SetAxis("X360P2_L2", 0.5f);
        Input.SetAxis("X360P1_LeftHorizontal", 0.1f);
        Input.SetAxis("X360P2_RightHorizontal", 0.3f);
        Input.SetAxis("X360P2_RightVertical", 0.1f);
        Engine.Step(0.02f);
        Engine.Step(0.02f);
        Assert.Equal(new[] { "P1 A True", "P2 L2 True" }, events);
        Assert.True(pads.P1Input.ButtonA);
        Assert.False(pads.P2Input.ButtonA);
        Assert.True(pads.P2Input.ButtonL2);
        Assert.Equal(0.5f, pads.P2Input.L2);
        Assert.Equal(Vector2.zero, pads.P1Input.LeftThumb);
        Assert.Equal(new Vector2(0.3f, 0.1f), pads.P2Input.RightThumb);

        Input.SetButton("X360P1_A", false);
        Input.SetAxis("X360P2_L2", 0f);
        Input.SetAxis("X360P1_LeftHorizontal", 0.5f);
        Engine.Step(0.02f);
        Assert.Equal(new[] { "P1 A True", "P2 L2 True", "P1 A False", "P2 L2 False" }, events);
        Assert.False(pads.P1Input.ButtonA || pads.P2Input.ButtonL2);
        Assert.Equal(new Vector2(0.5f, 0f), pads.P1Input.LeftThumb);

        Input.SetJoystickNames("Pad", "", "Pad 2");
        pads.CheckGamePadCount();
        Assert.Equal(2, pads._gamepadsCount);
        X360InputManager.ButtonChanged -= onChange;
    }

    [Fact]
    public void KeysGoFromTheHighestPriorityDownUntilOneTakesThem()
    {
        List<string> log = new List<string>();
        Make<KeyProbe>("low", 1, true, log);
        KeyProbe mid = Make<KeyProbe>("mid", 3, true, log);
        Make<KeyProbe>("high", 5, false, log);
        Make<KeyProbe>("other", 9, true, log).usedKeys.Clear();

        Input.SetKey(KeyCode.Space, true);
        Engine.Step(0.02f);
        Engine.Step(0.02f);
        Input.SetKey(KeyCode.Space, false);
        Engine.Step(0.02f);
        Assert.Equal(new[] { "high down", "mid down", "high held", "mid held", "high held", "mid held", "high up", "mid up" }, log);

        log.Clear();
        Object.Destroy(mid.gameObject);
        Engine.Step(0.02f);
        Input.SetKey(KeyCode.Space, true);
        Engine.Step(0.02f);
        Assert.Equal(new[] { "high down", "low down", "high held", "low held" }, log);
    }

    [Fact]
    public void NewTouchesGoToListenersByPriorityAndUntakenOnesAreAnnounced()
    {
        List<string> log = new List<string>();
        List<InputTouch> announced = new List<InputTouch>();
        InputTouchControl.onTouchStarted += announced.Add;
        TouchProbe taker = Make<TouchProbe>("taker", 2, true, log);
        Make<TouchProbe>("peer", 2, false, log);
        Make<TouchProbe>("low", 1, false, log);

        Input.SetTouches(Finger(3, 0f, 0f, TouchPhase.Began));
        Engine.Step(0.02f);
        Assert.Empty(announced);
        Assert.DoesNotContain("low start", log);
        Assert.Equal(2, log.Count);

        log.Clear();
        Input.SetTouches(Finger(3, 0f, 0f, TouchPhase.Moved));
        Engine.Step(0.02f);
        Assert.Contains("low end", log);

        taker.take = false;
        Input.SetTouches(Finger(3, 0f, 0f, TouchPhase.Ended), Finger(4, 1f, 0f, TouchPhase.Began));
        Engine.Step(0.02f);
        Assert.Single(announced);
        Assert.Equal(4, announced[0].fingerId);

        Input.SetTouches();
        Input.SetMouseButton(0, true);
        Engine.Step(0.02f);
        Assert.Equal(-1, announced[1].fingerId);
        Assert.Equal(TouchPhase.Began, announced[1].phase);
        Assert.Equal(new[] { announced[1] }, InputTouchControl.instance.touches);
    }

    [Fact]
    public void InteractableHoversInteractsReleasesAndEndsOnItsCollider()
    {
        InputInteractable button = MakeButton();
        List<string> log = new List<string>();
        button.onHoverStart += t => log.Add("hover");
        button.onHoverEnd += t => log.Add("unhover");
        button.onInteractStart += t => log.Add("start");
        button.onInteractEnd += t => log.Add("end");
        button.onInteractRelease += t => log.Add("release");
        bool announced = false;
        InputTouchControl.onTouchStarted += t => announced = true;
        Input.SetTouches(Finger(0, 0.5f, 0f, TouchPhase.Began));
        Engine.Step(0.02f);
        Input.SetTouches(Finger(0, 0.5f, 0f, TouchPhase.Ended));
        Engine.Step(0.02f);
        Assert.Equal(new[] { "hover", "start", "end", "release" }, log);
        Assert.False(announced);

        Input.SetTouches();
        Engine.Run(0.1f);
        log.Clear();
        Input.SetTouches(Finger(1, 0f, 0f, TouchPhase.Began));
        Engine.Step(0.02f);
        Input.SetTouches(Finger(1, 3f, 0f, TouchPhase.Moved));
        Engine.Step(0.02f);
        Assert.Equal(new[] { "hover", "start", "unhover", "end" }, log);

        log.Clear();
        Input.SetTouches(Finger(2, 3f, 0f, TouchPhase.Began));
        Engine.Step(0.02f);
        Assert.True(announced);
        Input.SetTouches(Finger(2, 0f, 0f, TouchPhase.Moved));
        Engine.Run(0.04f);
        Assert.Equal(Color.green, button.GetComponent<SpriteRenderer>().color);
        Input.SetTouches(Finger(2, 3f, 0f, TouchPhase.Moved));
        Engine.Run(0.1f);
        Assert.Equal(new[] { "hover", "unhover" }, log);

        log.Clear();
        button.gameObject.layer = 5;
        Camera.main.cullingMask = 1;
        Input.SetTouches(Finger(3, 0f, 0f, TouchPhase.Began));
        Engine.Step(0.02f);
        Assert.Empty(log);
    }

    [Fact]
    public void SingleTouchControllerFollowsOnlyItsFirstTouchInWorldSpace()
    {
        new GameObject("Touch").AddComponent<InputTouchControl>();
        GameObject go = new GameObject("Tracker");
        go.SetActive(false);
        Tracker tracker = go.AddComponent<Tracker>();
        tracker.inputCamera = Camera.main;
        go.SetActive(true);

        Input.SetTouches(Finger(0, 1f, 2f, TouchPhase.Began));
        Engine.Step(0.02f);
        Input.SetTouches(Finger(0, 3f, -1f, TouchPhase.Moved), Finger(1, -4f, 0f, TouchPhase.Began));
        Engine.Step(0.02f);
        Input.SetTouches(Finger(0, 3f, -1f, TouchPhase.Ended), Finger(1, -4f, 0f, TouchPhase.Stationary));
        Engine.Step(0.02f);
        Engine.Step(0.02f);

        Assert.Equal(new[] { new Vector3(1f, 2f, 0f) }, tracker.first);
        Assert.Equal(new[] { new Vector3(1f, 2f, 0f), new Vector3(3f, -1f, 0f) }, tracker.moves);
        Assert.Equal(new[] { new Vector3(3f, -1f, 0f) }, tracker.ends);
        Object.Destroy(go);
        Engine.Step(0.02f);
        // A destroyed controller no longer hears new touches.
        Input.SetTouches(Finger(2, 5f, 5f, TouchPhase.Began));
        Engine.Step(0.02f);
        Assert.Single(tracker.first);
    }

    [Fact]
    public void SwarmSplitsFollowersOverHeldTouchesAndTheyMoveThere()
    {
        GameObject go = new GameObject("Swarm");
        go.SetActive(false);
        DemoSwarm swarm = go.AddComponent<DemoSwarm>();
        for (int i = 0; i < 3; i++)
        {
            DemoFollower follower = new GameObject("F" + i).AddComponent<DemoFollower>();
            follower.maxSpeed = 4f;
            follower.acceleration = 40f;
            swarm.followers.Add(follower);
        }
        go.SetActive(true);

        Input.SetTouches(Finger(0, 2f, 1f, TouchPhase.Began), Finger(1, -2f, 0f, TouchPhase.Began));
        Engine.Step(0.02f);
        List<DemoFollower> f = swarm.followers;
        Assert.Same(f[0].targetTouch, f[1].targetTouch);
        Assert.Equal(1, f[2].targetTouch.fingerId);

        Input.SetTouches(Finger(0, 2f, 1f, TouchPhase.Ended), Finger(1, -2f, 0f, TouchPhase.Stationary));
        Engine.Run(4f);
        Assert.All(f, x => Assert.Equal(1, x.targetTouch.fingerId));
        Assert.All(f, x => Assert.True((x.transform.position - new Vector3(-2f, 0f, 0f)).magnitude < 0.05f));

        Input.SetTouches(Finger(1, -2f, 0f, TouchPhase.Ended));
        Engine.Step(0.02f);
        Assert.All(f, x => Assert.Null(x.targetTouch));
    }

    [Fact]
    public void Benchmark03SpawnsTextMeshProOrTextMeshObjects()
    {
        Font font = new Font { material = new Material() };
        foreach (int type in new[] { 0, 1 })
        {
            GameObject go = new GameObject("Bench" + type);
            go.SetActive(false);
            Benchmark03 bench = go.AddComponent<Benchmark03>();
            bench.SpawnType = type;
            bench.NumberOfNPC = 3;
            bench.TheFont = font;
            go.SetActive(true);
        }
        Engine.Step(0.02f);

        TextMeshPro[] pro = Object.FindObjectsOfType<TextMeshPro>();
        TextMesh[] mesh = Object.FindObjectsOfType<TextMesh>();
        Assert.Equal(3, pro.Length);
        Assert.Equal(3, mesh.Length);
        Assert.All(pro, t => Assert.True(t.text == "@" && t.fontSize == 96 && t.color == new Color(1f, 1f, 0f) && t.alignment == TextAlignmentOptions.Center));
        Assert.All(mesh, t => Assert.True(t.text == "@" && t.fontSize == 96 && t.color == new Color(1f, 1f, 0f) && t.font == font));
        Assert.All(mesh, t => Assert.Same(font.material, t.GetComponent<Renderer>().sharedMaterial));
    }
}
