using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks door and switch rooms once at start, pairs them by list position and drops a key in each
/// door room.
/// </summary>
public class MazeGame : MonoBehaviour
{
    public int NumSwitchedDoors = 3;
    public GameObject KeyPrefab;
    // Start is called before the first frame update
    void Start()
    {
        // Seeds from the tick count so each run picks different rooms.
        Random.InitState(System.Environment.TickCount);
        BuildDoorsAndSwitches();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Needs at least NumSwitchedDoors rooms allowing doors and as many more allowing switches, or
    /// a selection loop never ends.
    /// </summary>
    void BuildDoorsAndSwitches()
    {
        // find all rooms
        GameObject[] rooms = GameObject.FindGameObjectsWithTag("Room");
        // clear doors and switches (don't remove from children, because there needs to be enough doors/switches in the level (so InSpec!)
        foreach (GameObject room in rooms)
        {
            // Every tagged room must carry a RoomSizing, or this throws.
            RoomSizing roomSizing = room.GetComponent<RoomSizing>();
            roomSizing.HasDoor = false;
            roomSizing.HasSwitch = false;
            foreach (Transform child in room.transform)
            {
                if (child.name.Equals("Door") || child.name.Equals("Switch"))
                {
                    // Doors and switches are only hidden here, so each room keeps one to
                    // reactivate later.
                    child.gameObject.SetActive(false);
                }
            }
        }
        // pick NumSwitchedDoors random rooms to put a door in.
        List<int> indexesOfDoorRooms = new List<int>();
        // Retries until enough distinct allowed rooms are found; duplicates and disallowed rooms
        // are skipped, not counted.
        while (indexesOfDoorRooms.Count < NumSwitchedDoors)
        {
            int randomRoomIndex = Random.Range(0, rooms.Length);
            if (!rooms[randomRoomIndex].GetComponent<RoomSizing>().CanHaveDoor)
            {
                continue; // room cannot have door (marked by designer)
            }
            else if (!indexesOfDoorRooms.Contains(randomRoomIndex))
            {
                indexesOfDoorRooms.Add(randomRoomIndex);
            }
        }

        // pick NumSwitchedDoors random rooms to put a switch in.
        List<int> indexOfSwitchRooms = new List<int>();
        // A switch room is never a door room and never repeats, so no room holds both.
        while (indexOfSwitchRooms.Count < NumSwitchedDoors)
        {
            int randomRoomIndex = Random.Range(0, rooms.Length);
            // check if the room is a valid choice
            if (!rooms[randomRoomIndex].GetComponent<RoomSizing>().CanHaveSwitch)
            {
                continue; // room cannot have switches (marked by designer)
            }
            else if (!indexesOfDoorRooms.Contains(randomRoomIndex) && !indexOfSwitchRooms.Contains(randomRoomIndex))
            {
                indexOfSwitchRooms.Add(randomRoomIndex);
            }
        }
        // set up the doors and switches with some basic parameters
        for (int i = 0; i < indexesOfDoorRooms.Count; i++)
        {
            // Door i and switch i share the same index, which is what pairs them.
            Debug.Log("Door Room: " + indexesOfDoorRooms[i] + ", Switch Room: " + indexOfSwitchRooms[i]);
            RoomSizing doorRoomSizing = rooms[indexesOfDoorRooms[i]].GetComponent<RoomSizing>();
            RoomSizing switchRoomSizing = rooms[indexOfSwitchRooms[i]].GetComponent<RoomSizing>();
            doorRoomSizing.HasDoor = true;
            doorRoomSizing.wallWithDoor = RoomSizing.WallWithDoor.NegZ;
            switchRoomSizing.HasSwitch = true;
            switchRoomSizing.wallWithSwitch = RoomSizing.WallWithSwitch.PosX;
            // have rooms set up their doors and switches
            doorRoomSizing.BuildDoor();
            switchRoomSizing.BuildSwitch();
            // link the doors and switches together
            DoorScript doorScript = doorRoomSizing.gameObject.GetComponentInChildren<DoorScript>();
            SwitchScript switchScript = switchRoomSizing.gameObject.GetComponentInChildren<SwitchScript>();
            // The link runs both ways so either end can find its partner.
            doorScript.otherEnd = switchScript.transform;
            switchScript.otherEnd = doorScript.transform;
        }
        // put keys in the rooms with doors (must be done after building doors and switches because they are disabled if not needed)
        SpawnKeys(rooms, indexesOfDoorRooms);
    }

    // place a key in each of the rooms that has a door
    void SpawnKeys(GameObject[] rooms, List<int> roomsWithDoor)
    {
        foreach (int index in roomsWithDoor)
        {
            // The key spawns at the room's pivot, on the floor at its centre.
            Vector3 spawnPos = rooms[index].transform.position; // grabs the position of the room as the spawn pos of the key
            Instantiate(KeyPrefab, spawnPos, Quaternion.identity);
        }
    }
}
