// The host's part that Unity's scenes play: builds the title screen and the level in code from the
// game's scripts, with blank art, and tells what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static class Scenes
{
    public const int WallsLayer = 8;
    public static GameObject mainMenu, instructions, player, keypadPanel, cameraObject;
    public static GameObject[] rooms, guards, waypoints;
    public static DoorScript[] doors;
    public static SwitchScript[] switches;
    public static MeshRenderer[] roofs;
    public static Image[] hudDigits;

    /// <summary>
    /// The build list: the title screen is scene 0, the level scene 1.
    /// </summary>
    public static void Register(bool spawnDoors)
    {
        // Scene 1 captures spawnDoors, so every later load of the level, including one from the
        // title, uses the flag of the last Register call.
        Engine.scenes[0] = Title;
        Engine.scenes[1] = () => Level(spawnDoors);
    }

    static Vector3 V(float x, float y, float z)
    {
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Position and scale are local to parent. A null parent makes a root object.
    /// </summary>
    static GameObject Part(string name, GameObject parent, Vector3 position, Vector3 scale, string tag = "Untagged")
    {
        GameObject part = new GameObject(name) { tag = tag };
        part.transform.parent = parent?.transform;
        part.transform.localPosition = position;
        part.transform.localScale = scale;
        return part;
    }

    static GameObject Part(string name, GameObject parent)
    {
        return Part(name, parent, Vector3.zero, V(1, 1, 1));
    }

    static Material Blank(string name)
    {
        return new Material { name = name };
    }

    static void Title()
    {
        MainMenu menu = Part("Menu", null).AddComponent<MainMenu>();
        menu.mainMenu = mainMenu = Part("Main Menu", menu.gameObject);
        menu.instructions = instructions = Part("Instructions", menu.gameObject);
        // Only the main menu shows at first. Describe reads mainMenu.activeSelf to tell which page
        // is up.
        instructions.SetActive(false);
    }

    // A door or switch: renderer, sound, trigger and the Interactable tag.
    static GameObject Interactive(string name, GameObject room, Vector3 position, Vector3 scale)
    {
        GameObject part = Part(name, room, position, scale, "Interactable");
        part.AddComponent<MeshRenderer>().sharedMaterial = Blank(name);
        part.AddComponent<AudioSource>().clip = new AudioClip { name = name };
        // The collider is a trigger, so the player walks into the object instead of being stopped
        // by it.
        part.AddComponent<Collider>().isTrigger = true;
        return part;
    }

    static void Wall(string name, GameObject room, Vector3 position, Vector3 scale, float turn)
    {
        GameObject wall = Part(name, room, position, scale);
        wall.transform.localRotation = Quaternion.Euler(0, turn, 0);
        // Walls sit on layer 8, and the guards' mask, 1 << 8 = 256, selects this layer alone.
        wall.layer = WallsLayer;
        wall.AddComponent<Collider>();
    }

    static GameObject Guard(string name, Vector3 position, GameObject[] route)
    {
        GameObject guard = Part(name, null, position, V(1, 2, 1), "Enemy");
        guard.AddComponent<Collider>();
        guard.AddComponent<NavMeshAgent>();
        Enemy enemy = guard.AddComponent<Enemy>();
        enemy.spotlight = Part("Spotlight", guard, V(0, 1, 0), V(1, 1, 1)).AddComponent<Light>();
        enemy.spotlight.spotAngle = 60;
        // This copies Scenes.player as it is now, so Level must build the player before any guard.
        enemy.player = player;
        enemy.mask = 1 << WallsLayer;
        guard.AddComponent<EnemyNavigation>().PatrolRoute = route;
        return guard;
    }

    /// <summary>
    /// Six rooms in a row, the player and the keypad west of them, the guards' ground to the south.
    /// Bodies are 2 high and stand on the floor, so their centres are at y = 1.
    /// </summary>
    static void Level(bool spawnDoors)
    {
        GameObject pulse = Part("Pulse", null);
        pulse.AddComponent<NavMeshAgent>().speed = 10;
        pulse.AddComponent<PathAgentController>();
        TrailRenderer trail = Part("Trail", pulse).AddComponent<TrailRenderer>();
        trail.time = 1;
        trail.sharedMaterial = Blank("Trail");
        Engine.Prefab(pulse);
        GameObject scan = Part("Scan", null);
        scan.AddComponent<SphereCollider>();
        scan.AddComponent<ScanVicinity>();
        Part("Spotlight", scan).AddComponent<Light>().range = 20;
        Engine.Prefab(scan);
        GameObject key = Engine.Prefab(Part("Key", null));
        key.AddComponent<Collider>().isTrigger = true;

        // Room i is centred at x = 14·i. With rooms 10 wide, that leaves a 4-unit gap between
        // neighbours, and Room 6 sits at x = 70.
        rooms = new GameObject[6];
        doors = new DoorScript[6];
        switches = new SwitchScript[6];
        roofs = new MeshRenderer[6];
        for (int i = 0; i < 6; i++)
        {
            GameObject room = rooms[i] = Part("Room " + (i + 1), null, V(14 * i, 0, 0), V(1, 1, 1), "Room");
            RoomSizing sizing = room.AddComponent<RoomSizing>();
            sizing.XSize = sizing.ZSize = 10;
            sizing.Height = 3;
            // Walls are 3 high and centred at half that, y = 1.5. The end walls are 10.2 long and
            // turned 90 degrees, so they also cover the corners of the 0.2-thick side walls.
            Wall("Wall 1", room, V(-5, 1.5f, 0), V(0.2f, 3, 10), 0);
            Wall("Wall 2", room, V(5, 1.5f, 0), V(0.2f, 3, 10), 0);
            Wall("Wall 3", room, V(0, 1.5f, -5), V(0.2f, 3, 10.2f), 90);
            Wall("Wall 4", room, V(0, 1.5f, 5), V(0.2f, 3, 10.2f), 90);
            // The roof is centred 0.2 below the room height: 3 − 0.2 = 2.8.
            roofs[i] = Part("Roof", room, V(0, 2.8f, 0), V(10, 0.2f, 10)).AddComponent<MeshRenderer>();
            roofs[i].sharedMaterial = Blank("Roof");
            // Every room starts with a door and a switch, and the game script added below decides
            // which stay and where. All doors and switches share the one pulse object.
            DoorScript door = doors[i] = Interactive("Door", room, V(5, 1, 0), V(1, 2, 2)).AddComponent<DoorScript>();
            door.lockedMaterial = Blank("Locked");
            door.unlockedMaterial = Blank("Unlocked");
            door.pulseAgent = pulse;
            SwitchScript button = switches[i] = Interactive("Switch", room, V(0, 1, -5), V(1, 1, 1)).AddComponent<SwitchScript>();
            button.openPulseMat = Blank("Open Pulse");
            button.pulseAgent = pulse;
        }
        if (spawnDoors)
        {
            Part("Spawn Doors", null).AddComponent<SpawnDoors>();
        }
        else
        {
            Part("Maze", null).AddComponent<MazeGame>().KeyPrefab = key;
        }

        // The HUD comes before the keypad, so the Space that wins is not also read as the end
        // screen's Space.
        GameObject ui = Part("UI", null);
        UI hud = ui.AddComponent<UI>();
        Part("Lose Screen", ui);
        Part("Win Screen", ui);
        GameObject digitsPanel = Part("Digits Panel", ui, Vector3.zero, V(1, 1, 1), "DigitsPanel");
        hudDigits = Enumerable.Range(1, 4).Select(i => Part("DigitsImg" + i, digitsPanel).AddComponent<Image>()).ToArray();
        // Sprite i is named by its digit, so a HUD image's sprite name reads as the digit it
        // shows.
        hud.DigitImages = Enumerable.Range(0, 10).Select(i => new Sprite { name = i.ToString() }).ToArray();
        hud.DisplayableDigits = Enumerable.Range(1, 4).Select(i => Part("Digit " + i, ui).AddComponent<Text>()).ToArray();

        keypadPanel = Part("Keypad Panel", null);
        Keypad keypad = keypadPanel.AddComponent<Keypad>();
        keypad.keypad = keypadPanel;
        keypad.digits = Enumerable.Range(1, 4).Select(i => Part("Slot " + i, keypadPanel).AddComponent<Text>()).ToArray();
        // A dash marks an empty slot.
        Array.ForEach(keypad.digits, digit => digit.text = "-");

        // The player starts 4 units south of the keypad trigger at (-10, 1, -4).
        player = Part("Player", null, V(-10, 1, -8), V(1, 2, 1), "Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>().clip = new AudioClip { name = "Pulse" };
        player.AddComponent<Collider>();
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.scanPrefab = scan;
        controller.keypadUI = keypadPanel;
        GameObject keypadTrigger = Part("Keypad", null, V(-10, 1, -4), V(1, 1, 1));
        keypadTrigger.AddComponent<Collider>().isTrigger = true;

        // Guard 1 starts on Waypoint 1 and walks between Waypoints 1 and 2. Guard 2 starts on none
        // of them and gets an empty route.
        Vector3[] spots = { V(0, 1, -40), V(30, 1, -40), V(60, 1, -40), V(30, 1, -60) };
        waypoints = spots.Select((spot, i) => Part("Waypoint " + (i + 1), null, spot, V(1, 1, 1), "Waypoint")).ToArray();
        Array.ForEach(waypoints, waypoint => waypoint.AddComponent<Waypoint>());
        guards = new[] { Guard("Guard 1", V(0, 1, -40), new[] { waypoints[0], waypoints[1] }), Guard("Guard 2", V(60, 1, -60), new GameObject[0]) };

        cameraObject = Part("Main Camera", null, player.transform.position + V(50, 100, 50), V(1, 1, 1));
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<CameraFollow>().target = player.transform;

        for (int i = 0; i < 6; i++)
        {
            Debug.Log("room " + i + " at " + rooms[i].transform.position);
        }
        Debug.Log("player at " + player.transform.position + ", Keypad at " + keypadTrigger.transform.position
            + ", guards at " + string.Join(", ", guards.Select(guard => guard.transform.position)));
    }

    static string Flat(Vector3 v)
    {
        // This drops y and formats with the invariant culture, so the decimal mark is a dot in any
        // locale: (-10, 1, -8) gives "(-10.0, -8.0)".
        return FormattableString.Invariant($"({v.x:F1}, {v.z:F1})");
    }

    static string Colour(Color c)
    {
        // Only the green channel is read: 1 is yellow, 0.3 orange and 0 red. Unity's own yellow
        // has green 0.92, which still passes 0.9.
        return c.g > 0.9f ? "yellow" : c.g > 0.1f ? "orange" : "red";
    }

    static string List(IEnumerable<string> items)
    {
        // An empty list reads "none".
        return items.Any() ? string.Join(", ", items) : "none";
    }

    // The rooms, by index, that pass the test, as the words say them.
    static string Rooms(Func<int, bool> which, Func<int, string> say)
    {
        return List(Enumerable.Range(0, rooms.Length).Where(which).Select(say));
    }

    /// <summary>
    /// One line of what the screen shows.
    /// </summary>
    public static string Describe()
    {
        // mainMenu tests false once the level has replaced the title, which tells the two scenes
        // apart.
        if (mainMenu)
        {
            return "title: " + (mainMenu.activeSelf ? "Main Menu" : "Instructions");
        }
        Keypad keypad = keypadPanel.GetComponent<Keypad>();
        // Room numbers here are indexes from 0, unlike the names Room 1 to Room 6. A roof counts
        // as faded below alpha 0.5. Either end screen may be unset, so each one is tested before
        // activeSelf is read.
        return "level: player " + Flat(player.transform.position)
            + FormattableString.Invariant($" | zoom {cameraObject.GetComponent<Camera>().orthographicSize:F1}")
            + " | doors " + Rooms(i => doors[i].gameObject.activeSelf, i => i + (doors[i].locked ? " locked" : " open") + (doors[i].otherEnd ? " paired" : ""))
            + " | switches " + Rooms(i => switches[i].gameObject.activeSelf, i => i.ToString())
            + " | guards " + List(guards.Select(g => Flat(g.transform.position) + " " + Colour(g.GetComponent<Enemy>().spotlight.color)))
            + " | roofs faded " + Rooms(i => roofs[i].sharedMaterial.color.a < 0.5f, i => i.ToString())
            + " | keypad " + (keypadPanel.activeSelf ? "open " : "closed ") + string.Join(" ", keypad.digits.Select(d => d.text))
            + " | hud " + string.Join(" ", hudDigits.Select(d => d.sprite ? d.sprite.name : "-"))
            + " | screen " + (UI.winScreen && UI.winScreen.activeSelf ? "win" : UI.loseScreen && UI.loseScreen.activeSelf ? "lose" : "none");
    }
}
