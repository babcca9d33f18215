/*
 * Reloads the active scene once delay seconds have counted down from when this component starts
 * updating.
 */
using UnityEngine;

public class RestartSceneDelay : MonoBehaviour
{
    public float delay;

    private void Update()
    {
        delay -= Time.deltaTime;
        if (delay <= 0)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(
                UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex
            );
        }
    }
}
