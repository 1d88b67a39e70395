/*
 * Plays the game's scenes end to end under xUnit: each test registers and loads a scene through
 * Scenes and SceneManager, advances it with Program.Play lines, then checks the objects and
 * scripts that Scenes exposes. The helpers move the player, find keys, build standing spots beside
 * doors and switches, type keypad digits and read a guard's private state by reflection. The
 * engine's static state is shared, so each test starts by loading its scene again rather than
 * relying on an earlier one. Tests that change room or game settings do so between Load and the
 * next Play, before the scene's scripts first run, and tests that switch Application.isEditor on
 * put it back in a finally block.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, as Unity's is: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes through the stand-in's Input and frame step, as typed lines.
/// </summary>
public class GameTests
{
    /// <summary>
    /// A spot away from the doors, switches and guards the tests check; the walking test expects
    /// the player to end more than one unit past its x.
    /// </summary>
    static readonly Vector3 Far = new Vector3(-10, 1, -8);

    static void Play(string line)
    {
        Program.Play(line);
    }

    // Loads the level through SceneManager; its scripts start on the next frame.
    static void Load(bool spawnDoors = false)
    {
        Scenes.Register(spawnDoors);
        SceneManager.LoadScene(1);
        Play("1");
    }

    /// <summary>
    /// A loaded level plus one more frame, for tests that only act once the level's scripts have
    /// run their first frame.
    /// </summary>
    static void Level()
    {
        Load();
        Play("1");
    }

    static Transform Player
    {
        get { return Scenes.player.transform; }
    }

    static void Place(Vector3 at)
    {
        Player.position = at;
    }

    /// <summary>
    /// Indexes of the parts whose own object is active; the Scenes arrays line up with
    /// Scenes.rooms, so the tests use these indexes as room numbers.
    /// </summary>
    static int[] Active(Component[] parts)
    {
        return Enumerable.Range(0, parts.Length).Where(i => parts[i].gameObject.activeSelf).ToArray();
    }

    /// <summary>
    /// Only colliders named Key that FindObjectsOfType still returns, so a key that has been picked
    /// up and destroyed drops out of the list.
    /// </summary>
    static Collider[] Keys()
    {
        return UnityEngine.Object.FindObjectsOfType<Collider>().Where(c => c.name == "Key").ToArray();
    }

    static Transform Child(GameObject parent, string name)
    {
        // First throws InvalidOperationException when no child has the name, which fails the test
        // instead of returning null.
        return parent.transform.Cast<Transform>().First(t => t.name == name);
    }

    /// <summary>
    /// The failure message shows both vectors through Vector3.ToString, rounded to two decimals, so
    /// a miss smaller than 0.005 can print as two equal vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float within = 1e-4f)
    {
        Assert.True(Vector3.Distance(expected, actual) < within, expected + " != " + actual);
    }

    static string State(GameObject guard)
    {
        // GetField gives null if the private field enemyState is renamed, and the test then fails
        // with a NullReferenceException; the state is compared by its ToString name, such as
        // "Patrolling".
        return typeof(EnemyNavigation).GetField("enemyState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(guard.GetComponent<EnemyNavigation>()).ToString();
    }

    static Color Spotlight(GameObject guard)
    {
        return guard.GetComponent<Enemy>().spotlight.color;
    }

    // Stands at a switch and sends a scan that reveals it.
    static void RevealAt(Vector3 spot)
    {
        Place(spot);
        Play("Fire1");
        Play("160");
    }

    static Vector3 AtSwitch(SwitchScript button)
    {
        // For a switch at local (5, 1, 0) this stands at x 5.8, just beyond it along +x.
        return button.transform.position + new Vector3(0.8f, 0, 0);
    }

    static Vector3 AtDoor(DoorScript door)
    {
        // For a door at local (0, 1, -5) on the NegZ wall this stands at z -5.8, the side away
        // from the room's centre; entering moves the player to z -3.
        return door.transform.position + new Vector3(0, 0, -0.8f);
    }

    static void TypeCode(int[] code)
    {
        // Each digit becomes a key name, so 7 is sent as "Alpha7"; digits outside 0 to 9 would
        // name keys that do not exist.
        Array.ForEach(code, digit => Play("Alpha" + digit));
    }

    static void WalkToKeypadAndOpen()
    {
        // Walks from where the level places the player and presses E; the keypad tests expect the
        // keypad panel to be open afterwards.
        Play("Vertical=1 30");
        Play("20");
        Play("E");
    }

    [Fact]
    public void TitleScreenShowsInstructionsAndLoadsTheLevel()
    {
        Scenes.Register(false);
        SceneManager.LoadScene(0);
        // One frame lets the title scene's scripts start before P is pressed.
        Play("1");
        Play("P");
        Assert.True(Scenes.instructions.activeSelf);
        Assert.False(Scenes.mainMenu.activeSelf);
        Play("Backspace");
        Assert.True(Scenes.mainMenu.activeSelf);
        Assert.False(Scenes.instructions.activeSelf);
        Play("Space");
        // Uses the bool conversion, so a destroyed main menu counts as false, while the player has
        // to exist and be alive.
        Assert.False(Scenes.mainMenu);
        Assert.True(Scenes.player);
    }

    [Fact]
    public void MazeGameBuildsPairedDoorsAndSwitchesInSeparateRoomsWithKeys()
    {
        Level();
        // With the default settings the level puts three doors and three switches in six rooms,
        // never a door and a switch in the same room.
        int[] doorRooms = Active(Scenes.doors), switchRooms = Active(Scenes.switches);
        Assert.Equal(3, doorRooms.Length);
        Assert.Equal(3, switchRooms.Length);
        Assert.Empty(doorRooms.Intersect(switchRooms));
        Assert.Equal(3, Keys().Length);
        foreach (int room in doorRooms)
        {
            DoorScript door = Scenes.doors[room];
            Assert.Equal(new Vector3(0, 1, -5), door.transform.localPosition);
            Assert.Equal(RoomSizing.WallWithDoor.NegZ, door.doorWall);
            SwitchScript button = door.otherEnd.GetComponent<SwitchScript>();
            Assert.Same(door.transform, button.otherEnd);
            Assert.Equal(new Vector3(5, 1, 0), button.transform.localPosition);
            // Exact equality: each door room has a key at precisely its room's position.
            Assert.Contains(Keys(), key => key.transform.position.Equals(Scenes.rooms[room].transform.position));
        }
    }

    [Fact]
    public void SpawnDoorsPairsDoorIWithSwitchIAfterHalfASecondAndClearsTheOtherRooms()
    {
        Load(spawnDoors: true);
        // Every room asks for a door and a switch before the spawner's first frame, which lets it
        // choose from all six.
        Array.ForEach(Scenes.rooms, room => room.GetComponent<RoomSizing>().HasDoor = room.GetComponent<RoomSizing>().HasSwitch = true);
        Play("1");
        SpawnDoors spawner = UnityEngine.Object.FindObjectsOfType<SpawnDoors>().Single();
        // Five distinct rooms for doors and five for switches, while no door is paired until time
        // has passed.
        Assert.Equal(5, spawner.doors.Distinct().Count());
        Assert.Equal(5, spawner.switches.Distinct().Count());
        Assert.All(Scenes.doors, door => Assert.Null(door.otherEnd));
        // 26 frames, by the test's name more than half a second, after which door i and switch i
        // point at each other.
        Play("26");
        for (int i = 0; i < 5; i++)
        {
            DoorScript door = Scenes.doors[spawner.doors[i]];
            SwitchScript button = Scenes.switches[spawner.switches[i]];
            Assert.Same(button.transform, door.otherEnd);
            Assert.Same(door.transform, button.otherEnd);
        }
        // Rooms the spawner did not pick have both flags cleared, and the picked ones keep them.
        for (int room = 0; room < 6; room++)
        {
            Assert.Equal(spawner.doors.Contains(room), Scenes.rooms[room].GetComponent<RoomSizing>().HasDoor);
            Assert.Equal(spawner.switches.Contains(room), Scenes.rooms[room].GetComponent<RoomSizing>().HasSwitch);
        }
    }

    [Fact]
    public void WalkingTurnsAndMovesThePlayerAndFeedsTheAnimator()
    {
        Level();
        Rigidbody body = Scenes.player.GetComponent<Rigidbody>();
        Animator animator = Scenes.player.GetComponent<Animator>();
        // The body stays kinematic while idle and stops being so once the player moves.
        Assert.True(body.isKinematic);
        Play("Horizontal=1 30");
        Assert.True(Player.forward.x > 0.9f);
        Assert.True(Player.position.x > Far.x + 1);
        Assert.False(body.isKinematic);
        Assert.True(animator.GetFloat("velocity") > 1);
        Play("Fire1");
        Play("1");
        // The scanning flag shows one frame after Fire1.
        Assert.True(animator.GetBool("isScanning"));
    }

    [Fact]
    public void OneScanAtATimeGrowsToHalfItsRangeRevealsAndRemovesItself()
    {
        Level();
        DoorScript door = Scenes.doors[Active(Scenes.doors)[0]];
        Place(AtDoor(door));
        Play("Fire1");
        // A second Fire1 while a scan is spreading must not start another.
        Play("Fire1");
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ScanVicinity>());
        SphereCollider wave = UnityEngine.Object.FindObjectsOfType<ScanVicinity>()[0].GetComponent<SphereCollider>();
        float widest = 0;
        for (int frame = 0; frame < 200; frame++)
        {
            // The radius is read before each frame, so the largest value reached is kept even
            // after the scan removes itself.
            widest = Math.Max(widest, wave.radius);
            Play("1");
        }
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<ScanVicinity>());
        // By the test's name, half the scan's range; the bound allows 9.9 to 10.
        Assert.InRange(widest, 9.9f, 10);
        // An alpha below 1 shows the scan reached and revealed the door.
        Assert.True(door.material.color.a < 1);
    }

    [Fact]
    public void ARevealedDoorFlashesOnceAndSendsOneTrailToItsSwitch()
    {
        Level();
        DoorScript door = Scenes.doors[Active(Scenes.doors)[0]];
        Place(AtDoor(door));
        Play("Fire1");
        float brightest = 0;
        int mostAgents = 0;
        Vector3 lastSeen = Vector3.zero;
        for (int frame = 0; frame < 600; frame++)
        {
            Play("1");
            PathAgentController[] agents = UnityEngine.Object.FindObjectsOfType<PathAgentController>();
            // Counted every frame: exactly one trail agent at most, and none left at the end.
            mostAgents = Math.Max(mostAgents, agents.Length);
            lastSeen = agents.Length > 0 ? agents[0].transform.position : lastSeen;
            brightest = Math.Max(brightest, door.material.color.a);
        }
        Assert.Equal(1, mostAgents);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<PathAgentController>());
        // The agent's last seen position has to end within 0.6 of the paired switch.
        Assert.True(Vector3.Distance(lastSeen, door.otherEnd.position) < 0.6f);
        // The door's alpha has to rise above 0.95 and fall below 0.05 again: one flash that fades
        // out.
        Assert.True(brightest > 0.95f);
        Assert.True(door.material.color.a < 0.05f);
    }

    [Fact]
    public void ARevealedSwitchUnlocksItsDoorWithAnOpenPulseAndGoes()
    {
        Level();
        SwitchScript button = Scenes.switches[Active(Scenes.switches)[0]];
        DoorScript door = button.otherEnd.GetComponent<DoorScript>();
        RevealAt(AtSwitch(button));
        Play("E");
        Assert.False(door.locked);
        // Both the renderer's shared material and the door's own material have to be the unlocked
        // material.
        Assert.Same(door.unlockedMaterial, door.GetComponent<MeshRenderer>().sharedMaterial);
        Assert.Same(door.unlockedMaterial, door.material);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<TrailRenderer>(), trail => trail.sharedMaterial == button.openPulseMat);
        Assert.False(button.gameObject.activeSelf);
    }

    [Fact]
    public void AnOpenDoorMovesThePlayerExactlyTwoUnitsInAndOutAndFadesTheRoof()
    {
        Level();
        DoorScript door = Scenes.doors[Active(Scenes.doors)[0]];
        // Roofs share the door's index, so this is the roof of the room whose door is used.
        MeshRenderer roof = Scenes.roofs[Array.IndexOf(Scenes.doors, door)];
        RevealAt(AtSwitch(door.otherEnd.GetComponent<SwitchScript>()));
        Play("E");
        RevealAt(AtDoor(door));
        Play("E");
        Play("60");
        // Exact equality: entering moves the player exactly 2 units in +z from the door and fades
        // the roof below 0.05 alpha.
        Assert.Equal(door.transform.position + new Vector3(0, 0, 2), Player.position);
        Assert.True(roof.sharedMaterial.color.a < 0.05f);
        // 0.9 in +z stands inside the room, within reach of the door, to go back out.
        Place(door.transform.position + new Vector3(0, 0, 0.9f));
        Play("E");
        Play("60");
        // Leaving puts the player exactly 2 units in -z from the door and brings the roof back
        // above 0.95 alpha.
        Assert.Equal(door.transform.position + new Vector3(0, 0, -2), Player.position);
        Assert.True(roof.sharedMaterial.color.a > 0.95f);
    }

    [Fact]
    public void DoorsAndSwitchesIgnoreEBeforeARevealWhileLockedAndOutsideTheirTrigger()
    {
        Level();
        SwitchScript button = Scenes.switches[Active(Scenes.switches)[0]];
        DoorScript door = button.otherEnd.GetComponent<DoorScript>();
        Place(AtSwitch(button));
        // Before any reveal, E at the switch leaves it active.
        Play("E");
        Assert.True(button.gameObject.activeSelf);
        RevealAt(AtDoor(door));
        // The door is revealed but still locked, so E has to leave the player where it stood.
        Play("E");
        Play("60");
        Near(AtDoor(door), Player.position);
        RevealAt(AtSwitch(button));
        Place(Far);
        // The switch is revealed, but from Far E must neither unlock the door nor remove the
        // switch.
        Play("E");
        Assert.True(door.locked);
        Assert.True(button.gameObject.activeSelf);
    }

    [Fact]
    public void AKeyShowsTheNextCombinationDigitOnTheHudAndGoes()
    {
        Level();
        Collider key = Keys()[0];
        Place(key.transform.position);
        // Two frames, so the pickup happens and the destroyed key reads false through the bool
        // conversion.
        Play("2");
        Assert.False(key);
        // Single throws unless exactly one HUD digit has a sprite; its index chooses which digit
        // of the combination it has to show.
        Image shown = Scenes.hudDigits.Single(digit => digit.sprite);
        Assert.Equal(Keypad.correctCombination[Array.IndexOf(Scenes.hudDigits, shown)].ToString(), shown.sprite.name);
    }

    [Fact]
    public void TheRightCombinationAtTheKeypadWins()
    {
        Level();
        WalkToKeypadAndOpen();
        Assert.True(Scenes.keypadPanel.activeSelf);
        TypeCode(Keypad.correctCombination);
        Play("Space");
        Assert.True(UI.winScreen.activeSelf);
        Assert.False(Scenes.keypadPanel.activeSelf);
    }

    [Fact]
    public void TheKeypadChecksOnlyFourDigitsAndClearsAWrongCode()
    {
        Level();
        WalkToKeypadAndOpen();
        Text[] slots = Scenes.keypadPanel.GetComponent<Keypad>().digits;
        int[] code = Keypad.correctCombination.ToArray();
        // Backspace clears every slot to "-".
        Play("Backspace");
        Assert.All(slots, slot => Assert.Equal("-", slot.text));
        TypeCode(code.Take(3).ToArray());
        // Three digits and Space leave the last slot at "-" and bring up no win screen.
        Play("Space");
        Assert.Equal("-", slots[3].text);
        Assert.False(UI.winScreen.activeSelf);
        // Escape clears the slots and closes the panel; E reopens it since the player has not
        // moved.
        Play("Escape");
        Assert.All(slots, slot => Assert.Equal("-", slot.text));
        Assert.False(Scenes.keypadPanel.activeSelf);
        Play("E");
        // The first digit is changed by d % 9 + 1, which never equals d for 0 to 9, e.g. 9 becomes
        // 1 and 3 becomes 4; the fifth digit finds no free slot, as the next asserts show.
        TypeCode(new[] { code[0] % 9 + 1, code[1], code[2], code[3], code[0] });
        Assert.Equal((code[0] % 9 + 1).ToString(), slots[0].text);
        Assert.Equal(code[3].ToString(), slots[3].text);
        // Space with a wrong four-digit code clears all slots, and the right code then wins.
        Play("Space");
        Assert.All(slots, slot => Assert.Equal("-", slot.text));
        TypeCode(code);
        Play("Space");
        Assert.True(UI.winScreen.activeSelf);
    }

    [Fact]
    public void AGuardThatSeesThePlayerCloseCatchesIt()
    {
        Level();
        Play("5");
        GameObject guard = Scenes.guards[0];
        // 1.5 units straight ahead of guard 0, after five frames for the guards to start.
        Place(guard.transform.position + guard.transform.forward * 1.5f);
        Play("1");
        Assert.True(guard.GetComponent<Enemy>().canSeePlayer);
        Assert.True(UI.loseScreen.activeSelf);
        FieldInfo deaths = typeof(Enemy).GetField("OnPlayerDeath", BindingFlags.Static | BindingFlags.NonPublic);
        Delegate handlers = (Delegate)deaths.GetValue(null);
        // Exactly one handler on the private static OnPlayerDeath event has the player's
        // controller as its target, so reloading the level has not left a second subscription.
        Assert.Single(handlers.GetInvocationList(), handler => handler.Target == (object)Scenes.player.GetComponent<PlayerController>());
    }

    [Fact]
    public void GuardsSeeOnlyInRangeInsideHalfTheSpotlightAndPastNoWall()
    {
        Level();
        GameObject guard = Scenes.guards[1];
        // Each case gives a guard position and a player position where the guard, facing +z, must
        // not see: 15.5 ahead, beyond range; 10 away at 35 degrees off forward, about (105.74, 1,
        // -11.81), outside half the spotlight; and 10 ahead, which the test expects a wall to
        // block.
        foreach ((Vector3 at, Vector3 player) in new[]
        {
            (new Vector3(100, 1, -20), new Vector3(100, 1, -4.5f)),
            (new Vector3(100, 1, -20), new Vector3(100 + 10 * Mathf.Sin(35 / Mathf.Rad2Deg), 1, -20 + 10 * Mathf.Cos(35 / Mathf.Rad2Deg))),
            (new Vector3(0, 1, -12), new Vector3(0, 1, -2)),
        })
        {
            guard.transform.position = at;
            guard.transform.rotation = Quaternion.identity;
            Place(player);
            Play("1");
            Assert.False(guard.GetComponent<Enemy>().canSeePlayer, at + " sees " + player);
        }
    }

    [Fact]
    public void GuardsPatrolSearchAfterAPulseChaseOnSightAndReturnAfterTheSearch()
    {
        Level();
        // Ten frames let guard 0 start patrolling towards waypoint 1 and guard 1 start walking to
        // one of the waypoints.
        Play("10");
        GameObject guard = Scenes.guards[0], walker = Scenes.guards[1];
        NavMeshAgent agent = guard.GetComponent<NavMeshAgent>();
        Assert.Equal("Patrolling", State(guard));
        Assert.Equal(Color.yellow, Spotlight(guard));
        Assert.Equal(Scenes.waypoints[1].transform.position, agent.destination);
        Assert.Equal("RandomWalk", State(walker));
        Assert.Contains(walker.GetComponent<NavMeshAgent>().destination, Scenes.waypoints.Select(w => w.transform.position));

        // Four units behind the guard, where it cannot see the pulse or the player.
        Vector3 pulse = guard.transform.position - guard.transform.forward * 4;
        Place(pulse);
        Play("Fire1");
        Place(Far);
        Play("100");
        Assert.Equal("Alert", State(guard));
        Assert.Equal(new Color(1, 0.3f, 0), Spotlight(guard));
        // After 100 frames the guard is Alert with an orange light, and its destination lies
        // within PulseSearchRadius of where the pulse started.
        Assert.True(Vector3.Distance(agent.destination, pulse) < guard.GetComponent<EnemyNavigation>().PulseSearchRadius);

        Place(guard.transform.position + guard.transform.forward * 8);
        Play("1");
        Assert.Equal("HighAlert", State(guard));
        Assert.Equal(Color.red, Spotlight(guard));
        // Five units behind the chasing guard: it drops back to Alert and heads exactly to that
        // last seen position.
        Vector3 lost = guard.transform.position - guard.transform.forward * 5;
        Place(lost);
        Play("1");
        Assert.Equal("Alert", State(guard));
        Assert.Equal(lost, agent.destination);

        Place(Far);
        // 300 frames with the player at Far let the search end and the guard patrol again with a
        // yellow light.
        Play("300");
        Assert.Equal("Patrolling", State(guard));
        Assert.Equal(Color.yellow, Spotlight(guard));
    }

    [Fact]
    public void GuardSearchesGoNearTheNearestWaypointEndInTheirOwnWalkAndNeverInterruptAChase()
    {
        Level();
        GameObject guard = Scenes.guards[0], walker = Scenes.guards[1];
        GameObject[] waypoints = Scenes.waypoints;
        // A pulse at (30, 0, 0) has to send the guard exactly to waypoint 1, the nearest one by
        // the test's name.
        guard.GetComponent<EnemyNavigation>().PulseHit(new Vector3(30, 0, 0));
        Play("1");
        Assert.Equal("Alert", State(guard));
        Assert.Equal(waypoints[1].transform.position, guard.GetComponent<NavMeshAgent>().destination);

        guard.GetComponent<EnemyNavigation>().PulseHit(waypoints[0].transform.position);
        walker.GetComponent<EnemyNavigation>().PulseHit(waypoints[2].transform.position);
        Play("1");
        Assert.Equal("Alert", State(walker));
        // After 700 frames each guard returns to its own walk: the patroller to Patrolling, the
        // random walker to RandomWalk.
        Play("700");
        Assert.Equal("Patrolling", State(guard));
        Assert.Equal("RandomWalk", State(walker));

        Place(guard.transform.position + guard.transform.forward * 8);
        Play("1");
        // While the guard is chasing, a pulse must not lower it from HighAlert.
        Place(guard.transform.position - guard.transform.forward * 2.5f);
        guard.GetComponent<EnemyNavigation>().PulseHit(waypoints[0].transform.position);
        Play("1");
        Assert.Equal("HighAlert", State(guard));
    }

    [Fact]
    public void MazeGameKeepsDoorsAndSwitchesApartAndOutOfRoomsMarkedAgainstThem()
    {
        // Placement is random, so ten loads give it ten chances to break the rules.
        for (int load = 0; load < 10; load++)
        {
            Load();
            UnityEngine.Object.FindObjectsOfType<MazeGame>().Single().NumSwitchedDoors = 2;
            // Rooms 0 and 1 refuse doors and rooms 4 and 5 refuse switches, set before the first
            // script frame.
            Scenes.rooms[0].GetComponent<RoomSizing>().CanHaveDoor = Scenes.rooms[1].GetComponent<RoomSizing>().CanHaveDoor = false;
            Scenes.rooms[4].GetComponent<RoomSizing>().CanHaveSwitch = Scenes.rooms[5].GetComponent<RoomSizing>().CanHaveSwitch = false;
            Play("1");
            int[] doorRooms = Active(Scenes.doors), switchRooms = Active(Scenes.switches);
            Assert.Equal(2, doorRooms.Length);
            Assert.Equal(2, switchRooms.Length);
            Assert.Empty(doorRooms.Intersect(switchRooms));
            Assert.Empty(doorRooms.Intersect(new[] { 0, 1 }));
            Assert.Empty(switchRooms.Intersect(new[] { 4, 5 }));
        }
    }

    [Fact]
    public void SpawnDoorsCanPickTheLastRoom()
    {
        bool picked = false;
        // Stops at the first load where room 5, the last of the six, holds a door or a switch.
        for (int load = 0; load < 10 && !picked; load++)
        {
            Load(spawnDoors: true);
            Play("1");
            SpawnDoors spawner = UnityEngine.Object.FindObjectsOfType<SpawnDoors>().Single();
            picked = spawner.doors.Contains(5) || spawner.switches.Contains(5);
        }
        Assert.True(picked);
    }

    [Fact]
    public void AnEndScreenSlowsTimeToATenthAndSpaceReturnsToTheTitle()
    {
        Level();
        Play("M");
        Assert.True(UI.winScreen.activeSelf);
        Play("1");
        // After an end screen the frame step shrinks to a tenth, checked to six decimal places.
        Assert.Equal(Program.FrameTime / 10, Time.deltaTime, 6);
        Play("Space");
        Assert.True(Scenes.mainMenu);
    }

    [Fact]
    public void AfterLosingTheNextLevelRevealsFromTheFirstDigit()
    {
        Level();
        Place(Keys()[0].transform.position);
        Play("2");
        GameObject guard = Scenes.guards[0];
        Place(guard.transform.position + guard.transform.forward * 1.5f);
        Play("1");
        Assert.True(UI.loseScreen.activeSelf);
        Play("Space");
        // Two Space presses and a frame lead from the lose screen into a new level; a new pickup
        // has to show the first HUD digit again.
        Play("Space");
        Play("1");
        Place(Keys()[0].transform.position);
        Play("2");
        Assert.True(Scenes.hudDigits[0].sprite);
    }

    [Fact]
    public void TheCameraFollowsFromAnOffsetScaledByTheZoom()
    {
        Level();
        Camera camera = Scenes.cameraObject.GetComponent<Camera>();
        Play("Wheel=-1 10");
        // Scrolling one way ends at size 10 and the other way at size 2.
        Assert.Equal(10, camera.orthographicSize);
        Play("150");
        // After 150 frames the camera sits within 0.1 of the player plus (100, 200, 100) and faces
        // the player.
        Near(Player.position + new Vector3(100, 200, 100), camera.transform.position, 0.1f);
        Near((Player.position - camera.transform.position).normalized, camera.transform.forward);
        Play("Wheel=1 10");
        Assert.Equal(2, camera.orthographicSize);
    }

    [Fact]
    public void InTheEditorRoomsLayOutTheirWallsAndRoof()
    {
        Level();
        RoomSizing sizing = Scenes.rooms[0].GetComponent<RoomSizing>();
        sizing.XSize = 8;
        sizing.Height = 4;
        // Restored in finally so a failure cannot leave later tests running in editor mode.
        Application.isEditor = true;
        try
        {
            Play("1");
        }
        finally
        {
            Application.isEditor = false;
        }
        // With XSize 8 and Height 4: Wall 2 sits at half the width and half the height (4, 2, 0),
        // Wall 3 is 0.2 thick, 4 high and 8.2 long, and the roof sits 0.2 below the height at y
        // 3.8.
        Near(new Vector3(4, 2, 0), Child(Scenes.rooms[0], "Wall 2").localPosition);
        Near(new Vector3(0.2f, 4, 8.2f), Child(Scenes.rooms[0], "Wall 3").localScale);
        Near(new Vector3(0, 3.8f, 0), Child(Scenes.rooms[0], "Roof").localPosition);
    }

    [Fact]
    public void InTheEditorEachWaypointDrawsATranslucentYellowCube()
    {
        Level();
        Application.isEditor = true;
        try
        {
            Play("1");
        }
        finally
        {
            Application.isEditor = false;
        }
        foreach (GameObject waypoint in Scenes.waypoints)
        {
            // Each waypoint has to record a unit cube at its position in the stub's pure yellow at
            // half alpha.
            Assert.Contains((waypoint.transform.position, new Vector3(1, 1, 1), new Color(1, 1, 0, 0.5f)), Gizmos.drawn);
        }
    }
}
