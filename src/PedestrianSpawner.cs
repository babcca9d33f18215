/*
 * Builds a crowd at start and reveals it gradually. StartPedestrians creates hidden pedestrians at
 * random end-point nodes, grows their relations in rounds until none makes progress, assigns
 * meetings with the first one evil, then raises onSetupComplete. Once startShowing is set, Update
 * activates pedestrians in creation order, one per spawnInterval, so all of them appear over
 * spawnOverTime seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using ValsaNex;

public class PedestrianSpawner : MonoBehaviour
{
    public PedestrianIdentity pedestrianPrefab;
    public PedestrianLevelSetting levelSettings;
    protected List<PedestrianIdentity> pedestrians;

    public PedestrianAgenda evilAgenda;

    protected int activatedCount;
    public float spawnOverTime;
    /// <summary>
    /// Seconds between reveals: spawnOverTime divided by the pedestrian count, so 10 seconds over
    /// 20 pedestrians gives 0.5 seconds.
    /// </summary>
    protected float spawnInterval;
    protected float spawnIntervalTimer;

    public bool startShowing;

    /// <summary>
    /// Starts with an empty handler, so it can be raised even with no subscribers.
    /// </summary>
    public event System.Action onSetupComplete = () =>
    {
    };

    private void Start()
    {
        StartPedestrians();
    }

    public void StartPedestrians()
    {
        pedestrians = new List<PedestrianIdentity>();
        int amount = levelSettings.pedestrianAmount.value;
        for (int i = 0; i < amount; i++)
        {
            // At least one WalkPathNode must be an end point, because GetRandomEndPoint returns
            // null when none is. Running in Start lets every node's Awake register first.
            WalkPathNode endPoint = WalkPathNode.GetRandomEndPoint();
            CreatePedestrian(endPoint);
        }
        activatedCount = 0;
        // With zero pedestrians this division is not finite, but Update then reveals nothing
        // because the count is zero.
        spawnInterval = spawnOverTime / amount;

        // relations setup
        for (int i = 0; i < pedestrians.Count; i++)
        {
            pedestrians[i].StartGenerateRelations();
        }

        // Steps every pedestrian in rounds, so relations form interleaved rather than one
        // pedestrian at a time. The loop ends only when a full round has GenerateRelationStep
        // return false for everyone.
        bool running = true;
        while (running)
        {
            running = false;
            for (int i = 0; i < pedestrians.Count; i++)
            {
                if (pedestrians[i].GenerateRelationStep())
                {
                    running = true;
                }
            }
        }

        // agenda setup
        int meetingAmount = levelSettings.meetingAmount.value;
        for (int i = 0; i < meetingAmount; i++)
        {
            // Only the first meeting is evil; if no pedestrian can form a meeting, evilAgenda
            // stays unset.
            CreateMeeting(i == 0);
        }

        onSetupComplete();
    }

    protected void CreatePedestrian(WalkPathNode endPoint)
    {
        PedestrianIdentity inst = Instantiate<PedestrianIdentity>(pedestrianPrefab, endPoint.transform.position, Quaternion.identity, transform);
        inst.gameObject.SetActive(false); // hide until he tells the spawn itself it's ok to be seen :)
        pedestrians.Add(inst);
        inst.SetArchetype(levelSettings.archetypeOptions.GetOption().archetype);
        inst.SetLevelSettings(levelSettings);
    }

    protected void CreateMeeting(bool evil)
    {
        List<PedestrianIdentity> options = new List<PedestrianIdentity>();
        for (int i = 0; i < pedestrians.Count; i++)
        {
            if (pedestrians[i].agenda.CanFormMeeting())
            {
                options.Add(pedestrians[i]);
            }
        }

        if (options.Count > 0)
        {
            // Picks uniformly among the eligible pedestrians; integer Random.Range excludes the
            // upper bound.
            PedestrianIdentity person = options[Random.Range(0, options.Count)];

            string time = levelSettings.possibleMeetings.GetTime();
            string place = levelSettings.possibleMeetings.GetPlace();
            string reason = levelSettings.possibleMeetings.GetReason();

            // A clash with an existing meeting draws time, place and reason again.
            bool fine = false;
            // Allows up to 10000 draws. A clash means an identical time, place and reason
            // together, so two meetings may share any one or two of them.
            for (int iteration = 10000; !fine && iteration > 0; iteration--)
            {
                fine = true;
                for (int i = 0; i < pedestrians.Count; i++)
                {
                    PedestrianAgenda other = pedestrians[i].agenda;
                    if (!other.hasMeeting) continue;

                    if (other.time == time && other.place == place && other.reason == reason)
                    {
                        fine = false;
                        time = levelSettings.possibleMeetings.GetTime();
                        place = levelSettings.possibleMeetings.GetPlace();
                        reason = levelSettings.possibleMeetings.GetReason();
                        break;
                    }
                }
            }

            // When every draw clashes, the meeting is dropped silently and the evil agenda may
            // stay unset.
            if (fine)
            {
                person.agenda.SetupMeeting(evil, time, place, reason, null);
                if (evil) evilAgenda = person.agenda;
            }
        }
    }

    void Update()
    {
        if (startShowing && activatedCount < pedestrians.Count)
        {
            spawnIntervalTimer -= Time.deltaTime;
            // The while loop lets a long frame reveal several pedestrians. With a 0.5 second
            // interval and a 1.2 second first frame, the timer goes from -1.2 to -0.7, -0.2 and
            // 0.3, giving three reveals. The first reveal is immediate because the timer starts at
            // 0.
            while (spawnIntervalTimer <= 0 && activatedCount < pedestrians.Count)
            {
                pedestrians[activatedCount].gameObject.SetActive(true);
                activatedCount++;
                spawnIntervalTimer += spawnInterval;
            }
        } 
    }

    /// <summary>
    /// Editor only: while the spawner is selected, draws one line per relation in that relation's
    /// color.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (pedestrians != null)
        {
            // draw relation debug
            for (int i = 0; i < pedestrians.Count; i++)
            {
                PedestrianIdentity person = pedestrians[i];
                for (int j = 0; j < person.relations.Count; j++)
                {
                    Gizmos.color = person.relations[j].type.relationColor;
                    Gizmos.DrawLine(person.transform.position, person.relations[j].other.transform.position);
                }
            }
        }
    }
}
