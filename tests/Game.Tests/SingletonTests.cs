/*
 * Covers singleton access: a game state manager made on first use that keeps a history of states,
 * components kept alive through SingletonMono, a setup object whose second copy removes itself, a
 * config that falls back to a default when no resource is registered, and small scene helpers for
 * random environments, intros and buttons. Objects are destroyed or activated and then checked
 * after an Engine.Step or Engine.Run, since destruction and delayed activation only show up once a
 * frame has run.
 */
using System.Collections.Generic;
using UnityEngine;
using ValsaNex;
using ValsaNex.SoundControl;
using Xunit;

public class SingletonTests
{
    public SingletonTests()
    {
        // xUnit builds a new instance of the class for each test, so the engine is reset before
        // every test.
        Engine.Reset();
    }

    public class Kept : MonoBehaviour, ISingleton
    {
        /// <summary>
        /// Registers itself at Awake, so SingletonMono.Get can later return it.
        /// </summary>
        private void Awake() { SingletonMono.KeepAlive(this); }
    }

    [Fact]
    public void GameStateManagerIsMadeOnDemandAndKeepsItsBackStack()
    {
        GameStateManager states = Singleton<GameStateManager>.Instance;
        Assert.NotNull(states);
        Assert.Same(states, Singleton<GameStateManager>.instance);

        List<Gamestate> seen = new List<Gamestate>();
        // StateChanged is expected to fire for every change, including the one made by
        // GoToPreviousState.
        states.StateChanged += seen.Add;
        states.ChangeState(Gamestate.START);
        states.ChangeState(Gamestate.OPTIONS);
        states.GoToPreviousState();
        Assert.Equal(Gamestate.START, states.CurrentState);
        Assert.Equal(new[] { Gamestate.START, Gamestate.OPTIONS, Gamestate.START }, seen);

        Kept first = new GameObject("Kept").AddComponent<Kept>();
        // Destroying both singletons takes effect at the next frame; afterwards Instance has to
        // build a new manager.
        Object.Destroy(states.gameObject);
        Object.Destroy(first.gameObject);
        Engine.Step(0.02f);
        Assert.NotSame(states, Singleton<GameStateManager>.Instance);
        // Passing true asks Get to create a Kept when none exists; the next Get returns that same
        // object.
        Kept second = SingletonMono.Get<Kept>(true);
        Engine.Step(0.02f);
        Assert.True(second);
        Assert.Same(second, SingletonMono.Get<Kept>());
    }

    [Fact]
    public void SecondSingletonSetupDestroysItselfWithoutSpawningItsListAgain()
    {
        GameObject prefabRoot = new GameObject("Prefabs");
        prefabRoot.SetActive(false);
        GameObject listed = new GameObject("Listed");
        // The listed object lives under an inactive root, so FindObjectsOfType later counts only
        // copies spawned from the list.
        listed.transform.parent = prefabRoot.transform;

        GameObject first = new GameObject("Setup");
        first.SetActive(false);
        first.AddComponent<SingletonSetup>().initializeObjects.Add(listed);
        first.SetActive(true);
        // The copy is made after the first setup is active, so it is the second setup and is
        // expected to destroy itself by the next frame without spawning the list a second time.
        Object duplicate = Object.Instantiate(first);
        Engine.Step(0.02f);

        Assert.False(duplicate);
        Assert.True(first);
        Assert.Single(System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "Listed"));
    }

    [Fact]
    public void SingletonConfigFallsBackToADefaultWithoutAResource()
    {
        // With no MusicConfig resource registered, the fallback config gives a crossfade time of
        // 2.
        Assert.Equal(2f, MusicConfig.instance.defaultCrossfadeTime);

        MusicConfig saved = ScriptableObject.CreateInstance<MusicConfig>();
        Resources.Register("MusicConfig", saved);
        Assert.Same(saved, MusicConfig.instance);
    }

    [Fact]
    public void SceneSetUpHelpers()
    {
        GameObject a = new GameObject("A");
        a.SetActive(false);
        GameObject delayed = new GameObject("Delayed");
        delayed.SetActive(false);
        GameObject env = new GameObject("Env");
        env.SetActive(false);
        RandomEnvironment random = env.AddComponent<RandomEnvironment>();
        // There is only one option, so activating the environment has to switch on a.
        random.options.Add(new RandomEnvironment.RandomOption { objs = new List<GameObject> { a } });
        random.delayedActivation = 0.5f;
        random.delayedObjs.Add(delayed);
        env.SetActive(true);
        Assert.True(a.activeSelf);
        // 0.3 s is short of the 0.5 s delay; the second 0.3 s goes past it.
        Engine.Run(0.3f);
        Assert.False(delayed.activeSelf);
        Engine.Run(0.3f);
        Assert.True(delayed.activeSelf);

        Rigidbody2D body = env.transform.GetOrAddComponent<Rigidbody2D>();
        // A second call returns the component the first call added.
        Assert.Same(body, env.transform.GetOrAddComponent<Rigidbody2D>());

        GameObject intro = new GameObject("Intro");
        intro.SetActive(false);
        IntroHandler handler = intro.AddComponent<IntroHandler>();
        handler.introAnim = intro.AddComponent<Animator>();
        handler.deactivateObjs.Add(a);
        handler.gameplayObject = delayed;
        delayed.SetActive(false);
        // On activation the intro handler switches off its listed objects and sends the Play
        // trigger to its animator.
        intro.SetActive(true);
        Assert.False(a.activeSelf);
        Assert.Equal("Play", handler.introAnim.lastTrigger);
        handler.OnAnimationDone();
        Assert.True(delayed.activeSelf);

        GameObject buttons = new GameObject("Buttons");
        buttons.SetActive(false);
        UnityEngine.UI.Button button = buttons.AddComponent<UnityEngine.UI.Button>();
        UISwapButton swap = buttons.AddComponent<UISwapButton>();
        swap.activateObj = a;
        swap.deactivateObj = delayed;
        buttons.AddComponent<UIQuitButton>();
        buttons.SetActive(true);
        Application.quitRequested = false;
        // One click runs both button behaviours: the swap and the quit request.
        button.onClick.Invoke();
        Assert.True(a.activeSelf);
        Assert.False(delayed.activeSelf);
        Assert.True(Application.quitRequested);
    }
}
