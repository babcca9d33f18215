using UnityEngine;
using ValsaNex;

/// <summary>
/// One instance per type: found in the scene, or made on a new GameObject when there is none, and
/// set up once before it is first used.
/// </summary>
public class Singleton<T> : MonoBehaviour, ISingleton where T : MonoBehaviour
{
    private bool setupDone;

    public static T instance
    {
        get
        {
            // SingletonMono needs an ISingleton type argument, so the instance is looked up as
            // Singleton<T>, which every T used here derives from.
            Singleton<T> single = SingletonMono.Get<Singleton<T>>(false);

            if (single == null)
            {
                MonoBehaviour made = new GameObject(typeof(T).Name).AddComponent<T>();
                single = made as Singleton<T>;
            }

            single.SetupOnce();

            return single as T;
        }
    }

    public static T Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// A subclass declaring its own Awake hides this one; the getter still runs Setup then.
    /// </summary>
    private void Awake()
    {
        SetupOnce();
    }

    private void SetupOnce()
    {
        // Flagged before Setup, so a Setup that reads instance does not run itself again.
        if (!setupDone)
        {
            setupDone = true;
            Setup();
        }
    }

    protected virtual void Setup()
    {
    }
}

/// <summary>
/// Singleton with a config asset, fetched once and kept.
/// </summary>
public class Singleton<T, C> : Singleton<T> where T : MonoBehaviour where C : SingletonConfig<C>
{
    private C _config;

    public C config
    {
        get
        {
            if (_config == null)
            {
                _config = SingletonConfig<C>.instance;
            }

            return _config;
        }
    }
}
