/*
 * Builds the game's scene with Random seeded to 4, runs it through INTRO into GAME on the Engine's
 * simulated frames, and then checks four areas: the population and its two-way relations, walking
 * routes and personal-space pushing, message bubbles between related pedestrians, and the hacking
 * interface with the police drone and the final attack. xUnit makes a new instance for each test,
 * so the constructor's reset and launch run before every test, and Dispose deletes that test's
 * data folder. All waiting is counted in simulated seconds through Engine.Step and Engine.Run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CityTests : System.IDisposable
{
    /// <summary>
    /// A new GUID per instance, formatted as 32 hex digits without hyphens, gives each test its own
    /// empty folder.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "CityTests-" + System.Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Used with reflection to read the private fields pathSteps and targetNode.
    /// </summary>
    private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
    private readonly PedestrianSpawner spawner;

    // The start's scene with a fixed seed, through INTRO into GAME, until every pedestrian is revealed.
    public CityTests()
    {
        // Reset comes first, so nothing from an earlier test's scene is still there when the new
        // one is launched.
        Engine.Reset();
        Directory.CreateDirectory(dir);
        // Set before Launch, so whatever the scene reads or writes under the persistent data path
        // already uses the temporary folder.
        Application.SetPersistentDataPath(dir);
        Random.InitState(4);
        SceneBuilder.Launch();
        Engine.Run(1f);
        GameStateManager.Instance.ChangeState(Gamestate.INTRO);
        spawner = Object.FindObjectOfType<PedestrianSpawner>();
        // The extra second is a margin over spawnOverTime: with spawnOverTime 5, this runs 6
        // simulated seconds.
        Engine.Run(spawner.spawnOverTime + 1f);
    }

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    [Fact]
    public void Job4_PopulationRelationsAndTheEvilMeeting()
    {
        Assert.Equal(Gamestate.GAME, GameStateManager.Instance.CurrentState);
        List<PedestrianIdentity> people = PedestrianIdentity.identities;
        Assert.Equal(spawner.levelSettings.pedestrianAmount.lastValue, people.Count);
        // The static list must match the live components exactly, so no entry is missing or left
        // over.
        Assert.Equal(people.Count, Object.FindObjectsOfType<PedestrianIdentity>().Length);
        Assert.InRange(people.Count, 12, 16);

        List<PedestrianIdentity.Relation> all = people.SelectMany(p => p.relations).ToList();
        Assert.Contains(all, r => r.type.familyRelation);
        Assert.Contains(all, r => r.type.name == "Acquaintance"); // only made by the AutomaticRelation
        foreach (PedestrianIdentity p in people)
        {
            foreach (PedestrianIdentity.Relation r in p.relations)
            {
                // Relations are mirrored: if p holds a relation to q of some type, q must hold one
                // back to p whose type is that type's otherRelation.
                Assert.Contains(r.other.relations, back => back.other == p && back.type == r.type.otherRelation);
                if (r.type.familyRelation)
                {
                    Assert.Equal(p.lastName, r.other.lastName);
                }
            }
        }

        PedestrianAgenda evil = spawner.evilAgenda;
        Assert.Single(people, p => p.agenda.isEvil);
        // There is exactly one evil agenda, and the person it meets names the evil agenda as its
        // own meeting partner.
        Assert.True(evil.isEvil && evil.meetingWho.meetingWho == evil);
        string who = evil.meetingWho.identity.firstName + " " + evil.meetingWho.identity.lastName;
        string mission = Object.FindObjectOfType<GameMissionBox>().text.text;
        // A brace still in the text would mean a placeholder was not filled.
        Assert.DoesNotContain("{", mission);
        Assert.Contains(evil.time, mission);
        Assert.Contains(evil.place, mission);
        Assert.Contains(evil.reason, mission);
        Assert.Contains(who, mission);
        IntroEvilMeetingData intro = SceneBuilder.Intro.GetComponentInChildren<IntroEvilMeetingData>(true);
        Assert.Equal("With who: " + who, intro.withWhoText.text);
    }

    [Fact]
    public void Job5_RoutesFollowTheShortestPathAndReachTheirNodes()
    {
        // Single matches through the Vector3 == operator, which accepts a squared difference below
        // 1e-10, so small float error still finds the node.
        WalkPathNode corner = WalkPathNode.nodes.Single(n => n.transform.position == new Vector3(-400f, -200f, 0f));
        WalkPathNode far = WalkPathNode.nodes.Single(n => n.transform.position == new Vector3(400f, 200f, 0f));
        PedestrianPath path = Object.FindObjectOfType<PedestrianPath>();
        List<WalkPathNode> route = path.GetShortestPath(corner, far);
        // Seven nodes make six legs, and the loop checks that each leg joins adjacent nodes
        // exactly one Block apart, to two decimal places.
        Assert.Equal(7, route.Count);
        for (int i = 1; i < route.Count; i++)
        {
            Assert.True(route[i - 1].adjacent.ContainsKey(route[i]));
            Assert.Equal(CityBuilder.Block, Vector3.Distance(route[i - 1].transform.position, route[i].transform.position), 2);
        }

        // Every leg of the walker's own route is the shortest path between its ends.
        foreach (PedestrianPath.PathStep leg in (List<PedestrianPath.PathStep>)typeof(PedestrianPath).GetField("pathSteps", Hidden).GetValue(path))
        {
            Assert.Equal(path.GetShortestPath(leg.path[0], leg.path[leg.path.Count - 1]), leg.path);
        }

        // From the moment a next node is set, it is reached in about distance / speed.
        PedestrianMovement movement = path.GetComponent<PedestrianMovement>();
        FieldInfo target = typeof(PedestrianMovement).GetField("targetNode", Hidden);
        WalkPathNode next = null;
        float distance = 0f, setAt = 0f;
        for (int frame = 0; frame < 60 * 30; frame++)
        {
            WalkPathNode now = (WalkPathNode)target.GetValue(movement);
            // Timing starts only for a target more than 100 units away, so a node that is almost
            // reached is not measured. The loop ends when the target changes and gives up after 30
            // simulated seconds.
            if (next == null && now != null && (now.transform.position - movement.transform.position).magnitude > 100f)
            {
                next = now;
                setAt = Time.time;
                distance = (now.transform.position - movement.transform.position).magnitude;
            }
            else if (next != null && now != next)
            {
                break;
            }
            Engine.Step(1f / 60f);
        }
        Assert.NotNull(next);
        Assert.True(Vector3.Distance(movement.transform.position, next.transform.position) < 30f);
        // Allows 30 units of slack each way plus one second: for a distance of 230 and a speed of
        // 100, arrival must take between 2.0 and 3.6 seconds.
        Assert.InRange(Time.time - setAt, (distance - 30f) / movement.speed, (distance + 30f) / movement.speed + 1f);

        // Two walkers alone push each other apart, harder the closer they stand.
        PedestrianPersonalSpace[] pair = Object.FindObjectsOfType<PedestrianPersonalSpace>().Take(2).ToArray();
        // Turning movement off and zeroing velocity leaves only the personal-space push. The
        // second walker stands to the right of the first, so after one frame the first walker's
        // leftward speed is the push it received.
        float Push(float apart)
        {
            foreach (PedestrianPersonalSpace space in pair)
            {
                space.movement.enabled = false;
                space.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            }
            pair[0].transform.position = new Vector3(5000f, 5000f, 0f);
            pair[1].transform.position = new Vector3(5000f + apart, 5000f, 0f);
            Engine.Step(1f / 60f);
            return -pair[0].GetComponent<Rigidbody2D>().velocity.x;
        }
        float apart20 = Push(20f);
        Assert.True(apart20 > 0f);
        Assert.True(Push(2f) > apart20);
    }

    [Fact]
    public void Job6_BubblesArriveAtThePartnerWithTheirParametersFilled()
    {
        List<string> arrived = new List<string>();
        foreach (PedestrianMessenger messenger in Object.FindObjectsOfType<PedestrianMessenger>())
        {
            messenger.onMessageReceived += package =>
            {
                // Only packages addressed to this messenger count, and their sender must be
                // related to it.
                if (package.target == (IFlyingMessageReceiver)messenger)
                {
                    Assert.True(messenger.identity.HasRelationWith(package.originIdentity));
                    arrived.Add(package.message);
                }
            };
        }
        Engine.Run(20f);
        Assert.True(arrived.Count > 5);
        // A leftover marker such as <1>, or the word ERROR, fails the test.
        Assert.All(arrived, message => Assert.DoesNotMatch("<\\d>|ERROR", message));

        // With only partner talk in the meetings, a talk with someone else is tried again later.
        PedestrianMessenger planner = Object.FindObjectsOfType<PedestrianMessenger>()
            .First(m => m.identity.agenda.hasMeeting && m.identity.relations.Count > 1);
        // Marking every meeting conversation sameMeeting and then asking for a talk with a
        // relation other than the meeting partner must leave conversationTimer running.
        spawner.levelSettings.possibleMeetings.meetingConvos.ForEach(c => c.sameMeeting = true);
        planner.StartConversationWithRelation(planner.identity.relations.First(r => r.other != planner.identity.agenda.meetingWho.identity));
        Assert.True(planner.conversationTimer.isRunning);
    }

    [Fact]
    public void Job7_ConnectReadTerminateDroneAndAttack()
    {
        HackInterface hack = HackInterface.instance;
        PoliceDrone drone = Object.FindObjectOfType<PoliceDrone>();
        // The drone stays off until the connection and reading checks are done, so it cannot cut
        // the connection early.
        drone.enabled = false;
        PedestrianSelectable person = Object.FindObjectsOfType<PedestrianSelectable>()
            .First(p => p.GetComponent<PedestrianIdentity>().relations.Count > 0);
        PedestrianIdentity identity = person.GetComponent<PedestrianIdentity>();
        Click(person);
        Assert.Equal(identity.firstName + " " + identity.lastName, hack.targetNameTxt.text);
        Assert.Equal(identity.relations.Count, Object.FindObjectsOfType<ConstantConnection>().Length);

        // A message it sends or receives flies on to the hacker and is typed out there.
        FlyingMessagePackage copy = null;
        // Steps until the console shows its first character, for at most 30 simulated seconds. The
        // ?? keeps the last message seen flying to the hacker during frames when none is in
        // flight.
        for (int frame = 0; frame < 60 * 30 && hack.consoleTxt.text.Length == 0; frame++)
        {
            copy = Object.FindObjectsOfType<FlyingMessagePackage>().FirstOrDefault(m => m.target is HackerController) ?? copy;
            Engine.Step(1f / 60f);
        }
        // One or two characters means the typing has just begun and the text did not appear all at
        // once.
        Assert.InRange(hack.consoleTxt.text.Length, 1, 2);
        Engine.Run(hack.printDelay * 80f);
        Assert.StartsWith("<color=#", hack.consoleTxt.text);
        Assert.True(hack.consoleTxt.text.Length > 20);
        // Two print delays per character of the copied message leave room for all of it to be
        // typed.
        Engine.Run(hack.printDelay * copy.message.Length * 2f);
        Assert.Contains(copy.message, hack.consoleTxt.text);

        // Terminating clears the target and the name and starts the sound at once; the connections
        // are checked only after one more second.
        hack.OnTerminateButtonClick();
        Assert.Null(hack.GetCurrentTargetTransform());
        Assert.Equal("", hack.targetNameTxt.text);
        Assert.True(hack.terminateAudioSource.isPlaying);
        Engine.Run(1f);
        Assert.Empty(Object.FindObjectsOfType<ConstantConnection>());

        // The drone cuts a connection within its scan radius a second later, unless it leaves first.
        Click(person);
        drone.enabled = true;
        // The target sits on the drone for frames 0 to 29, is 600 units away for frames 30 to 89,
        // and is back on it from frame 90. At frame 89 there is no alert and the target is held;
        // at frame 90 the alert is on. After the remaining 67 frames, about 1.12 seconds, the
        // target is gone.
        for (int frame = 0; frame < 157; frame++)
        {
            person.transform.position = drone.transform.position + (frame >= 30 && frame < 90 ? new Vector3(600f, 0f, 0f) : Vector3.zero);
            Engine.Step(1f / 60f);
            if (frame == 89)
            {
                Assert.False(drone.alertEffect.activeSelf);
                Assert.NotNull(hack.GetCurrentTargetTransform());
            }
            if (frame == 90)
            {
                Assert.True(drone.alertEffect.activeSelf);
                Assert.NotNull(hack.GetCurrentTargetTransform());
            }
        }
        Assert.Null(hack.GetCurrentTargetTransform());

        // Selecting the evil pedestrian and pressing Attack must show the good result and hide the
        // bad one.
        hack.TargetSelected(spawner.evilAgenda.identity);
        SceneBuilder.FindActive<Button>("Attack").onClick.Invoke();
        Assert.True(hack.goodObj.activeSelf);
        Assert.False(hack.badObj.activeSelf);
        Engine.Run(hack.attackObj.GetComponent<RestartSceneDelay>().delay + 0.2f);
        // The old spawner and interface compare equal to null and a new spawner exists, so the
        // scene restarted within the delay plus 0.2 seconds.
        Assert.True(spawner == null && hack == null);
        Assert.NotNull(Object.FindObjectOfType<PedestrianSpawner>());
    }

    // Clicks the pedestrian's screen position, as the start's `click` does.
    private static void Click(PedestrianSelectable person)
    {
        // The collider's world position is turned into screen coordinates through the main camera.
        // The button is held for one frame and released on the next, so a click takes two frames.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(person.selectionCollider.transform.position));
        Input.SetMouseButton(0, true);
        Engine.Step(1f / 60f);
        Input.SetMouseButton(0, false);
        Engine.Step(1f / 60f);
    }
}
