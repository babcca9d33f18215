/*
 * Builds the city part of the game scene: a street grid of path corners, inactive templates for
 * pedestrians and their messages, a pedestrian spawner with its generated level data, the
 * game-screen objects under the game panel and the intro's meeting card under the intro panel.
 * Build runs once per scene load and creates things in dependency order: the templates are made
 * first, because the pedestrian template and the spawner hold references to them. The level data
 * is made in code as ScriptableObject instances. Describe is separate from building: it reads the
 * live scene and appends the pedestrians, message bubbles, hack console and mission text to the
 * text that Program.Show prints.
 */
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using ValsaNex;
using ValsaNex.InputControl;

/// <summary>
/// Plays the host's part for the city: what the game's Unity scene and assets hold for it.
/// The world is in pixel units (a sprite's rect width is its width in the world), as the game's code expects.
/// </summary>
public static class CityBuilder
{
    /// <summary>Half the view's height in world units; the camera frames the whole street grid.</summary>
    public const float ViewHalfHeight = 300f;
    /// <summary>Distance between neighbouring street corners.</summary>
    public const float Block = 200f;

    /// <summary>Adds the city to the scene being built (called by SceneBuilder while the scene is loading).</summary>
    public static void Build(Transform gamePanel, Transform introPanel)
    {
        // The city's framing (the camera is still inactive here, so Camera.main does not see it yet).
        if (SceneBuilder.MainCamera != null)
        {
            // A half-height of 300 gives a view 600 units tall; the corners span y from -200 to
            // 200, which leaves 100 units of margin above and below. This replaces the size of 5
            // that SceneBuilder set.
            SceneBuilder.MainCamera.orthographicSize = ViewHalfHeight;
        }

        // Components on an object whose parent is inactive do not run, so the templates parented
        // here stay idle in the scene. The templates themselves are active, so copies made from
        // them start out active.
        GameObject prefabs = new GameObject("City Prefabs");
        prefabs.SetActive(false);

        // Street grid: 5 x 3 corners; the side streets and the middle of the top and bottom streets lead out of town.
        Transform streets = new GameObject("Streets").transform;
        // Corners run from (-400, -200) to (400, 200): 15 in all.
        for (int x = -2; x <= 2; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                GameObject corner = Child("Corner " + x + "," + y, streets, new Vector3(x * Block, y * Block, 0f));
                corner.AddComponent<SpriteRenderer>().sprite = Sprite.Create(16f, 16f);
                WalkPathNode node = corner.AddComponent<WalkPathNode>();
                // A range of 210 reaches the straight neighbours 200 away. It does not reach
                // diagonal neighbours (about 283 away) or corners two blocks off (400 away).
                node.maxRange = Block * 1.05f;
                node.connectionAngle = 20f;
                node.maxPathWidth = 24f;
                // Eight corners are end points: the six on the x = ±2 columns, plus (0, 1) and (0,
                // -1).
                node.endPoint = x == -2 || x == 2 || (x == 0 && y != 0);
            }
        }

        // The message and connection templates must exist before the pedestrian template, which
        // holds references to both.
        FlyingMessagePackage messagePrefab = MessagePrefab(prefabs.transform);
        ConstantConnection connectionPrefab = ConnectionPrefab(prefabs.transform);
        PedestrianIdentity pedestrianPrefab = PedestrianPrefab(prefabs.transform, messagePrefab, connectionPrefab);

        GameObject people = new GameObject("Pedestrians");
        // The spawner receives the pedestrian template and the generated level data; the game
        // screen and the intro card below both read this same spawner.
        PedestrianSpawner spawner = people.AddComponent<PedestrianSpawner>();
        spawner.pedestrianPrefab = pedestrianPrefab;
        spawner.levelSettings = LevelSetting();
        spawner.spawnOverTime = 8f;

        // After the pedestrians, so it is still there when they unregister on unload.
        new GameObject("Touch Input").AddComponent<InputTouchControl>();

        // The game screen needs the spawner so it can start spawning and fill the mission. It
        // needs the message template for the hack console's flying messages and for the hacker.
        BuildGameScreen(gamePanel, spawner, messagePrefab);

        // The intro card uses legacy Text fields, so Program.Describe lists them, unlike the
        // TextMeshPro texts on the game screen.
        GameObject evilMeeting = Child("Evil Meeting", introPanel, Vector3.zero);
        IntroEvilMeetingData intro = evilMeeting.AddComponent<IntroEvilMeetingData>();
        intro.spawner = spawner;
        intro.timeText = UiText("Time", evilMeeting.transform);
        intro.placeText = UiText("Place", evilMeeting.transform);
        intro.reasonText = UiText("Reason", evilMeeting.transform);
        intro.withWhoText = UiText("With Who", evilMeeting.transform);
        ShowOnState(evilMeeting, Gamestate.INTRO);
    }

    /// <summary>
    /// Plays the part of the scene's intro animation: the object starts off and is switched on when the state
    /// is reached (enabling StartPeopleSpawning starts the reveal; IntroEvilMeetingData needs the spawner set up).
    /// </summary>
    private static void ShowOnState(GameObject target, Gamestate state)
    {
        target.SetActive(false);
        // If this handler runs after the scene is unloaded, the destroyed target compares equal to
        // null under Unity's overloaded ==, so nothing happens.
        Singleton<GameStateManager>.Instance.StateChanged += newState =>
        {
            if (newState == state && target != null)
            {
                target.SetActive(true);
            }
        };
    }

    private static void BuildGameScreen(Transform gamePanel, PedestrianSpawner spawner, FlyingMessagePackage messagePrefab)
    {
        // This object stays off until the GAME state is entered, so its spawning only begins once
        // play starts.
        GameObject startSpawning = Child("Start People Spawning", gamePanel, Vector3.zero);
        startSpawning.AddComponent<StartPeopleSpawning>().spawner = spawner;
        ShowOnState(startSpawning, Gamestate.GAME);

        GameObject missionBox = Child("Mission Box", gamePanel, Vector3.zero);
        GameMissionBox mission = missionBox.AddComponent<GameMissionBox>();
        mission.spawner = spawner;
        // The mission template holds composite-format placeholders {0} to {3}. The sentence uses
        // them out of index order, so the order of the values that fill them matters.
        mission.text = Tmp("Mission Text", missionBox.transform,
            "Intercepted: someone meets {3} at {0} at {1} to {2}. Find them and attack.");

        GameObject clock = Child("Monolith Clock", gamePanel, Vector3.zero);
        MonolithClock monolith = clock.AddComponent<MonolithClock>();
        monolith.hourMinutesText = Tmp("Hours Minutes", clock.transform, "");
        monolith.secondsText = Tmp("Seconds", clock.transform, "");

        GameObject hackObject = Child("Hack Interface", gamePanel, Vector3.zero);
        HackInterface hack = hackObject.AddComponent<HackInterface>();
        hack.targetNameTxt = Tmp("Target Name", hackObject.transform, "");
        GameObject console = Child("Console", hackObject.transform, Vector3.zero);
        hack.scrollview = console.AddComponent<ScrollRect>();
        hack.consoleTxt = Tmp("Console Text", console.transform, "");
        hack.printDelay = 0.015f;
        hack.terminateAudioSource = hackObject.AddComponent<AudioSource>();
        // 22050 samples at 44100 Hz on one channel is a clip half a second long.
        hack.terminateAudioSource.clip = AudioClip.Create("Terminate", 22050, 1, 44100, false);
        hack.flyingMessagePrefab = messagePrefab;
        // Each button's object is named after its action, so Program's button command finds it by
        // that name ("button attack"). The TextMeshPro child named "Label" carries the visible
        // text.
        UiButton("Terminate", hackObject.transform).onClick.AddListener(hack.OnTerminateButtonClick);
        UiButton("Attack", hackObject.transform).onClick.AddListener(hack.OnAttackButtonClick);

        // The attack result: shown by HackInterface, then the round restarts by reloading the scene.
        hack.attackObj = Child("Attack Result", hackObject.transform, Vector3.zero);
        // The result branch starts hidden. CityBuilder.Describe prints an outcome only while this
        // object is active itself.
        hack.attackObj.SetActive(false);
        hack.attackObj.AddComponent<RestartSceneDelay>().delay = 4f;
        hack.goodObj = Child("Good", hack.attackObj.transform, Vector3.zero);
        Tmp("Good Text", hack.goodObj.transform, "Target down. The evil meeting will not happen.");
        // Both outcome children start off. Describe prints the good text if that child is active
        // and otherwise the bad one, reading the TMP_Text child created above.
        hack.goodObj.SetActive(false);
        hack.badObj = Child("Bad", hack.attackObj.transform, Vector3.zero);
        Tmp("Bad Text", hack.badObj.transform, "Wrong target. The evil meeting goes ahead.");
        hack.badObj.SetActive(false);

        // The hacker sits where the console is on screen (bottom right), so intercepted messages fly to it.
        GameObject hacker = Child("Hacker", gamePanel, Vector3.zero);
        // The position is set in world space after parenting: (420, -240). The y is inside the 300
        // half-height; the x shows only when the view is at least 1.4 times as wide as it is tall.
        hacker.transform.position = new Vector3(ViewHalfHeight * 1.4f, -ViewHalfHeight * 0.8f, 0f);
        hacker.AddComponent<HackerController>().package = messagePrefab;

        GameObject droneObject = Child("Police Drone", gamePanel, Vector3.zero);
        droneObject.AddComponent<SpriteRenderer>().sprite = Sprite.Create(24f, 24f);
        PoliceDrone drone = droneObject.AddComponent<PoliceDrone>();
        // The drone is given the hacker's transform as the player's location.
        drone.playerLocation = hacker.transform;
        drone.scanRadius = 60f;
        drone.alertEffect = Child("Alert", droneObject.transform, Vector3.zero);
        drone.alertEffect.AddComponent<SpriteRenderer>().sprite = Sprite.Create(64f, 64f);
        // The alert sprite is 64 by 64 and starts hidden.
        drone.alertEffect.SetActive(false);
        CameraMove circling = droneObject.AddComponent<CameraMove>();
        // The offset is one block, 200 world units.
        circling.offset = Block;
        circling.angularSpeed = 12f;
    }

    // ----- prefabs (an active object under an inactive parent) -----

    private static FlyingMessagePackage MessagePrefab(Transform prefabs)
    {
        // The flying-message template has a 4-by-4 line sprite and a 12-by-12 orb sprite as
        // separate children, so the two can be faded separately.
        GameObject root = Child("Message", prefabs, Vector3.zero);
        FlyingMessagePackage message = root.AddComponent<FlyingMessagePackage>();
        message.lineRender = SpriteChild("Line", root.transform, Vector3.zero, 4f, 4f);
        message.orbRender = SpriteChild("Orb", root.transform, Vector3.zero, 12f, 12f);
        message.speed = 160f;
        message.fadeInSpeed = 4f;
        message.fadeOutSpeed = 2f;
        message.lineAlphaMult = 0.4f;
        message.visibilitySpeed = 3f;
        // The chained assignment gives both colours the same opaque white.
        message.packageColor = message.messageColor = new Color(1f, 1f, 1f, 1f);
        return message;
    }

    private static ConstantConnection ConnectionPrefab(Transform prefabs)
    {
        // The connection template is a single 4-by-4 line sprite. It is used by the pedestrian
        // template's selection component.
        GameObject root = Child("Connection", prefabs, Vector3.zero);
        ConstantConnection connection = root.AddComponent<ConstantConnection>();
        connection.lineRender = SpriteChild("Line", root.transform, Vector3.zero, 4f, 4f);
        connection.fadeInSpeed = 3f;
        connection.fadeOutSpeed = 3f;
        connection.visibilitySpeed = 3f;
        return connection;
    }

    private static PedestrianIdentity PedestrianPrefab(Transform prefabs, FlyingMessagePackage messagePrefab, ConstantConnection connectionPrefab)
    {
        // The pedestrian template: every behaviour sits on the root. Visuals, the message point,
        // the selection box and the mark are children, offset upwards from the feet at the root.
        GameObject root = Child("Pedestrian", prefabs, Vector3.zero);
        PedestrianIdentity identity = root.AddComponent<PedestrianIdentity>();
        root.AddComponent<PedestrianAgenda>();

        PedestrianMessenger messenger = root.AddComponent<PedestrianMessenger>();
        // Messages start 40 units above the pedestrian's root.
        messenger.messagePoint = Child("Message Point", root.transform, new Vector3(0f, 40f, 0f)).transform;
        messenger.messagePrefab = messagePrefab;
        // Each Range call switches the value to random mode. For example, the conversation
        // interval is 2 to 6.
        Range(messenger.conversationInterval, 2f, 6f);
        Range(messenger.messageRandomWaitTime, 0.5f, 1.5f);
        messenger.trueConvoDeleteTime = 1.5f;
        messenger.writeCharacterTime = 0.04f;
        messenger.readCharacterTime = 0.02f;

        // Light, so the personal-space pushes are felt against the steering.
        root.AddComponent<Rigidbody2D>().mass = 0.02f;
        PedestrianMovement movement = root.AddComponent<PedestrianMovement>();
        movement.acceleration = 150f;
        movement.reachNodeRange = 64f;
        movement.offsetRange = 16f;
        movement.offsetLerpSpeed = 1f;
        Range(movement.offsetResetTime, 2f, 5f);

        PedestrianPath path = root.AddComponent<PedestrianPath>();
        Range(path.idleWaitTime, 0.5f, 2f);
        Range(path.middlePointAmount, 0, 3);

        PedestrianPersonalSpace space = root.AddComponent<PedestrianPersonalSpace>();
        space.spaceRange = 30f;
        space.minimumRange = 8f;
        space.pushForce = 50f;

        // A SortingGroup sorts the body and mark children as one unit against other pedestrians.
        root.AddComponent<SortingGroup>();
        PedestrianVisuals visuals = root.AddComponent<PedestrianVisuals>();
        // The 16-by-32 body is raised 16 units, the same offset as the selection box below.
        visuals.personRender = SpriteChild("Body", root.transform, new Vector3(0f, 16f, 0f), 16f, 32f);
        visuals.minimumWalkSpeed = 5f;
        visuals.walkFrameInterval = 0.15f;

        PedestrianSelectable selectable = root.AddComponent<PedestrianSelectable>();
        // The 24-by-40 box sits at the body's height. Describe converts this child's position to
        // the screen point it prints for clicking.
        BoxCollider2D box = Child("Selection", root.transform, new Vector3(0f, 16f, 0f)).AddComponent<BoxCollider2D>();
        box.size = new Vector2(24f, 40f);
        selectable.selectionCollider = box;
        selectable.MarkVisual = SpriteChild("Mark", root.transform, Vector3.zero, 28f, 10f).gameObject;
        // The mark starts hidden; it is a 28-by-10 sprite at the root.
        selectable.MarkVisual.SetActive(false);
        selectable.relationConnectionPrefab = connectionPrefab;
        return identity;
    }

    // ----- assets (ScriptableObjects) -----

    private static PedestrianLevelSetting LevelSetting()
    {
        // Each relation is its own reverse, so it is symmetric. The four colours tell the
        // relations apart. Only Sibling is flagged as family.
        PedestrianRelation acquaintance = Relation("Acquaintance", new Color(0.6f, 0.6f, 0.6f, 1f), 0, false);
        PedestrianRelation friend = Relation("Friend", new Color(0.3f, 0.9f, 0.3f, 1f), 3, false);
        PedestrianRelation coworker = Relation("Coworker", new Color(0.3f, 0.6f, 1f, 1f), 2, false);
        PedestrianRelation sibling = Relation("Sibling", new Color(1f, 0.8f, 0.2f, 1f), 1, true);
        // A friend's friends become acquaintances half of the time.
        friend.automaticRelations.Add(new PedestrianRelation.AutomaticRelation
        {
            relationTargetHasRelation = friend, applyRelationTo = acquaintance, chance = 0.5f
        });
        // Siblings are limited to an age difference of 0 to 15.
        sibling.minimumAgeDifference = 0;
        sibling.maximumAgeDifference = 15;

        // In each conversation, the <n> markers in the lines line up with entry n of the parameter
        // array given before them. For example, "Oh, hi <0>." pairs with "b.name".
        Convo(acquaintance, new[] { "b.name" }, "Oh, hi <0>.", "-Hi! Nice weather today.", "Isn't it?");
        Convo(acquaintance, new[] { "a.name", "b.name" }, "-Do I know you? <0>, right?", "Yes! And you are <1>.", "-Small city.");
        Convo(friend, new[] { "b.name", "a.name" }, "Hey <0>, fancy a coffee later?", "-Sure <1>, the usual place?", "See you there.");
        Convo(friend, new[] { "b.friend.name" }, "Have you heard from <0> lately?", "-Not since last week. Why?", "No reason.");
        Convo(coworker, new[] { "b.lastname" }, "Mr. <0>, the report is due tomorrow.", "-I'm on it.");
        Convo(coworker, new[] { "b.coworker.fullname", "b.name" }, "Did <0> fix the printer yet?", "-No. Nobody fixes the printer, <1>.");
        Convo(sibling, new[] { "b.name", "a.lastname" }, "<0>, mum wants all the <1>s home on Sunday.", "-Again? Fine.");

        // The meeting data holds four choices each of time, place and reason, plus the
        // conversations used for meetings.
        PedestrianMeetingData meetings = Asset<PedestrianMeetingData>("Meetings");
        meetings.times.AddRange(new[] { "midnight", "six in the morning", "noon", "nine tonight" });
        meetings.places.AddRange(new[] { "the old pier", "the Monolith", "Central Station", "the rooftop bar" });
        meetings.reasons.AddRange(new[] { "swap the briefcases", "plan the blackout", "sign the contract", "play chess" });
        // These conversations pass a null relation, so they are not added to any relation's list;
        // they are stored only in meetingConvos.
        meetings.meetingConvos.Add(Convo(null, new[] { "b.name", "a.meeting.time", "a.meeting.place" },
            "<0>, still on for <1> at <2>?", "-Yes. Come alone.", "Understood."));
        meetings.meetingConvos.Add(Convo(null, new[] { "a.meeting.reason", "a.meeting.place" },
            "Bring everything we need to <0>.", "-It's ready. I'll be at <1>."));
        meetings.meetingConvos.Add(Convo(null, new[] { "a.meeting.who.name", "a.meeting.time" },
            "Can't talk long, I'm seeing <0> at <1>.", "-Have fun!"));
        meetings.meetingConvos.Add(Convo(null, new[] { "b.name", "a.meeting.place" },
            "Sorry <0>, I'm busy. I have to be at <1> later.", "-No worries."));
        // Only the first two meeting conversations are flagged sameMeeting.
        meetings.meetingConvos[0].sameMeeting = true;
        meetings.meetingConvos[1].sameMeeting = true;

        // The city list has 20 first names and 10 last names; the elder list has 8 and 4.
        PedestrianNameCollection cityNames = Names("City Names",
            new[] { "Anna", "Boris", "Clara", "David", "Elena", "Felix", "Greta", "Hugo", "Ida", "Jonas", "Kira", "Leon",
                "Maya", "Nils", "Olga", "Paul", "Rosa", "Sven", "Tara", "Viktor" },
            new[] { "Novak", "Berg", "Costa", "Dahl", "Engel", "Fischer", "Gray", "Holm", "Ivers", "Janssen" });
        PedestrianNameCollection oldNames = Names("Old Names",
            new[] { "Agnes", "Bernard", "Cornelia", "Ernest", "Mildred", "Walter", "Harold", "Edith" },
            new[] { "Ashford", "Whitlock", "Pemberton", "Thorne" });

        // The arguments are name list, age minimum and maximum, relation-count range, speed range
        // and colour. Elders use the old-name list and the slowest speeds, 25 to 35.
        PedestrianArchetype worker = Archetype("Worker", cityNames, 25, 60, 2, 5, 40f, 60f, new Color(0.4f, 0.5f, 0.9f, 1f));
        PedestrianArchetype student = Archetype("Student", cityNames, 16, 25, 1, 4, 55f, 75f, new Color(0.9f, 0.5f, 0.3f, 1f));
        PedestrianArchetype elder = Archetype("Elder", oldNames, 65, 90, 1, 3, 25f, 35f, new Color(0.7f, 0.7f, 0.7f, 1f));
        // These calls set the archetype, the relation, the other side's archetype and a weight.
        // Workers get four options, students three, elders three.
        Option(worker, friend, worker, 3f);
        Option(worker, friend, student, 1f);
        Option(worker, coworker, worker, 3f);
        Option(worker, sibling, worker, 1f);
        Option(student, friend, student, 3f);
        Option(student, sibling, student, 1f);
        Option(student, friend, worker, 1f);
        Option(elder, friend, elder, 2f);
        Option(elder, sibling, elder, 1f);
        Option(elder, friend, worker, 1f);

        // This is the root asset handed to the spawner. Pedestrian count ranges 12 to 17, meeting
        // count 3 to 5, with archetype weights 5, 3 and 2.
        PedestrianLevelSetting level = Asset<PedestrianLevelSetting>("City Level");
        level.pedestrianAmount.useConstant = false;
        level.pedestrianAmount.minimum = 12;
        level.pedestrianAmount.maximum = 17;
        level.meetingAmount.useConstant = false;
        level.meetingAmount.minimum = 3;
        level.meetingAmount.maximum = 5;
        level.possibleMeetings = meetings;
        level.archetypeOptions.Add(new PedestrianLevelSetting.ArchetypeOption { archetype = worker, weight = 5f });
        level.archetypeOptions.Add(new PedestrianLevelSetting.ArchetypeOption { archetype = student, weight = 3f });
        level.archetypeOptions.Add(new PedestrianLevelSetting.ArchetypeOption { archetype = elder, weight = 2f });
        return level;
    }

    /// <summary>
    /// The name set here is what Describe prints as the archetype. For conversations, it becomes
    /// "Convo " plus the first line.
    /// </summary>
    private static T Asset<T>(string name) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    private static PedestrianRelation Relation(string name, Color color, int maxPerPedestrian, bool family)
    {
        PedestrianRelation relation = Asset<PedestrianRelation>(name);
        // Pointing otherRelation at itself makes the relation read the same from both sides.
        relation.otherRelation = relation;
        relation.relationColor = color;
        relation.maxPerPedestrian = maxPerPedestrian;
        relation.familyRelation = family;
        return relation;
    }

    /// <summary>Lines starting with '-' are said by the other side.</summary>
    private static PedestrianConversation Convo(PedestrianRelation relation, string[] convoParams, params string[] lines)
    {
        // lines[0] supplies the asset's name. Every call in this file passes at least two lines.
        PedestrianConversation convo = Asset<PedestrianConversation>("Convo " + lines[0]);
        convo.convoParams.AddRange(convoParams);
        foreach (string line in lines)
        {
            // "-Hi! Nice weather today." has a leading dash, so it is stored as "Hi! Nice weather
            // today." with byOwner false. Lines without a dash belong to the owner.
            bool other = line.StartsWith("-");
            convo.messages.Add(new PedestrianConversation.Message { byOwner = !other, message = other ? line.Substring(1) : line });
        }
        // The null-conditional skips registration for meeting conversations, which pass no
        // relation.
        relation?.relationConversations.Add(convo);
        return convo;
    }

    private static PedestrianNameCollection Names(string name, string[] first, string[] last)
    {
        PedestrianNameCollection names = Asset<PedestrianNameCollection>(name);
        names.firstNames.AddRange(first);
        names.lastNames.AddRange(last);
        return names;
    }

    private static PedestrianArchetype Archetype(string name, PedestrianNameCollection names, int minAge, int maxAge,
        int minRelations, int maxRelations, float minSpeed, float maxSpeed, Color color)
    {
        PedestrianArchetype archetype = Asset<PedestrianArchetype>(name);
        archetype.names = names;
        // The age range is given maxAge + 1; the worker's 25–60 becomes 25 and 61. The relation
        // count is passed as given.
        Range(archetype.age, minAge, maxAge + 1);
        Range(archetype.relationCount, minRelations, maxRelations);
        Range(archetype.speed, minSpeed, maxSpeed);
        Range(archetype.size, 0.85f, 1.15f);
        Range(archetype.personalSpace, 24f, 36f);
        archetype.archetypeColor = color;
        // Each archetype gets two looks, and each look has an idle sprite and four walking frames.
        // With three archetypes, that is six looks.
        for (int i = 0; i < 2; i++)
        {
            PedestrianLooks looks = Asset<PedestrianLooks>(name + " Looks " + i);
            looks.idleSprite = Sprite.Create(16f, 32f);
            for (int frame = 0; frame < 4; frame++)
            {
                looks.walkingSprites.Add(Sprite.Create(16f, 32f));
            }
            archetype.looks.Add(looks);
        }
        return archetype;
    }

    private static void Option(PedestrianArchetype archetype, PedestrianRelation relation, PedestrianArchetype otherType, float weight)
    {
        archetype.relationOptions.Add(new PedestrianArchetype.RelationOption { relation = relation, otherType = otherType, weight = weight });
    }

    private static void Range(RandomFloat value, float minimum, float maximum)
    {
        // Turning off useConstant makes the value use the minimum–maximum range instead of a
        // constant.
        value.useConstant = false;
        value.minimum = minimum;
        value.maximum = maximum;
    }

    private static void Range(RandomInt value, int minimum, int maximumExclusive)
    {
        value.useConstant = false;
        value.minimum = minimum;
        value.maximum = maximumExclusive;
    }

    // ----- objects -----

    private static GameObject Child(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        // Parenting with worldPositionStays false keeps the new object's local values. The local
        // position is then set relative to the parent.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    private static SpriteRenderer SpriteChild(string name, Transform parent, Vector3 localPosition, float width, float height)
    {
        SpriteRenderer render = Child(name, parent, localPosition).AddComponent<SpriteRenderer>();
        render.sprite = Sprite.Create(width, height);
        return render;
    }

    private static TextMeshProUGUI Tmp(string name, Transform parent, string text)
    {
        // Used for everything on the game screen; Program.Describe does not list TextMeshPro
        // texts, which is why Describe below reports the hack and mission texts itself.
        TextMeshProUGUI tmp = Child(name, parent, Vector3.zero).AddComponent<TextMeshProUGUI>();
        tmp.text = text;
        return tmp;
    }

    private static Text UiText(string name, Transform parent)
    {
        // Legacy Text, used only by the intro card.
        return Child(name, parent, Vector3.zero).AddComponent<Text>();
    }

    private static Button UiButton(string name, Transform parent)
    {
        GameObject go = Child(name, parent, Vector3.zero);
        // The label is added before the Button and named "Label"; the method returns the Button so
        // the caller can add click listeners.
        Tmp("Label", go.transform, name);
        return go.AddComponent<Button>();
    }

    // ----- show -----

    /// <summary>Adds what the city shows to the start's `show` output.</summary>
    public static void Describe(StringBuilder output)
    {
        // Camera.main finds the camera tagged MainCamera once SceneBuilder has activated it.
        // Before that, the whole pedestrian and bubble section is skipped.
        Camera camera = Camera.main;
        if (camera != null)
        {
            List<string> seen = new List<string>();
            foreach (PedestrianSelectable person in Object.FindObjectsOfType<PedestrianSelectable>())
            {
                // The screen point of the selection box's centre: a click there connects to the pedestrian.
                Vector3 screen = camera.WorldToScreenPoint(person.selectionCollider.transform.position);
                // Only pedestrians whose box centre is on screen, edges included, are listed. A
                // point at (-3, 100) is dropped.
                if (screen.x >= 0f && screen.y >= 0f && screen.x <= Screen.width && screen.y <= Screen.height)
                {
                    PedestrianIdentity who = person.GetComponent<PedestrianIdentity>();
                    // A line looks like "  Anna Berg (Worker, 34) at 512 300"; the coordinates are
                    // rounded so they can be typed back into a click command.
                    seen.Add("  " + who.firstName + " " + who.lastName + " (" + who.archetype.name + ", " + who.age
                        + ") at " + Mathf.RoundToInt(screen.x) + " " + Mathf.RoundToInt(screen.y));
                }
            }
            if (seen.Count > 0)
            {
                output.AppendLine("Pedestrians (click <x> <y> to connect):");
                seen.ForEach(line => output.AppendLine(line));
            }
            foreach (FlyingMessagePackage bubble in Object.FindObjectsOfType<FlyingMessagePackage>())
            {
                // A bubble flying to the hacker is labelled "hacker". Otherwise its target is read
                // as a pedestrian's messenger and shown by first name.
                string to = bubble.target is HackerController ? "hacker" : ((PedestrianMessenger)bubble.target).identity.firstName;
                output.AppendLine("  bubble " + bubble.originIdentity.firstName + " -> " + to + ": " + bubble.message);
            }
        }

        HackInterface hack = Object.FindObjectOfType<HackInterface>();
        if (hack != null)
        {
            // The target name text is shown only while the hack interface reports a current target
            // transform.
            output.AppendLine("Connected: " + (hack.GetCurrentTargetTransform() != null ? hack.targetNameTxt.text : "nobody"));
            output.AppendLine("Console:");
            // The console text is printed one line at a time, and empty lines from consecutive
            // newlines are skipped.
            foreach (string line in hack.consoleTxt.text.Split('\n'))
            {
                if (line.Length > 0)
                {
                    output.AppendLine("  " + line);
                }
            }
            if (hack.attackObj.activeSelf)
            {
                // Once the result branch is active, this prints whichever outcome text is showing.
                output.AppendLine((hack.goodObj.activeSelf ? hack.goodObj : hack.badObj).GetComponentInChildren<TMP_Text>().text);
            }
        }

        GameMissionBox mission = Object.FindObjectOfType<GameMissionBox>();
        if (mission != null)
        {
            // The mission line shows the mission box's current text, which starts as the template
            // with placeholders.
            output.AppendLine("Mission: " + mission.text.text);
        }
    }
}
