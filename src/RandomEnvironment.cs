/*
 * On Awake, activates every object of one randomly chosen option, then activates the delayed
 * objects once delayedActivation seconds have passed.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomEnvironment : MonoBehaviour
{
    public List<RandomOption> options;

    public float delayedActivation; // add objects 
    public List<GameObject> delayedObjs;

    private void Awake()
    {
        // Options needs at least one entry; each option is equally likely.
        RandomOption option = options[Random.Range(0, options.Count)];

        for (int j = 0; j < option.objs.Count; j++)
        {
            option.objs[j].SetActive(true);
        }
    }

    private void Update()
    {
        // A starting delay of zero or less never activates the delayed objects.
        if (delayedActivation > 0)
        {
            delayedActivation -= Time.deltaTime;
            if (delayedActivation <= 0)
            {
                for (int i = 0; i < delayedObjs.Count; i++)
                {
                    delayedObjs[i].SetActive(true);
                }
            }
        }
    }

    [System.Serializable]
    public class RandomOption
    {
        public List<GameObject> objs;
    }
}
