/*
 * Picks numOfRooms random rooms tagged Room for doors and the same number for switches, sets each
 * chosen room's RoomSizing flags and wall side, then pairs the i-th door room with the i-th switch
 * room by pointing their DoorScript and SwitchScript otherEnd at each other. Rooms in neither list
 * have their flags cleared last. Door and switch picks are checked only against their own list, so
 * one room can hold both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnDoors : MonoBehaviour
{
    /// <summary>
    /// Filled from the Room tag when generation runs; the doors and switches lists hold indexes
    /// into this array.
    /// </summary>
    public GameObject[] rooms;

    public List<int> doors;
    public List<int> switches;
    [Range(1, 50)]
    public int numOfRooms = 5;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(GenerateInteractables());
    }

    IEnumerator GenerateInteractables()
    {
        doors = new List<int>();
        switches = new List<int>();
        // randomly place doors into the specified amount of rooms, ensuring that no two doors go into the same room
        rooms = GameObject.FindGameObjectsWithTag("Room");
        // generate doors
        for (int i = 0; i < numOfRooms; i++)
        {
            int selection = 0;
            // Redraws a room index until it is not already in doors; the switch loop below repeats
            // the pattern against switches.
            var stop = false;
            // check if the number in the list is in the same
            do
            {
                stop = false;
                selection = Random.Range(0, rooms.Length);
                foreach (int s in doors)
                {
                    if (selection == s)
                    {
                        stop = true;
                        break;
                    }
                }
            } while (stop == true);
            RoomSizing room = rooms[selection].GetComponent<RoomSizing>();
            room.HasDoor = true;
            room.wallWithDoor = RoomSizing.WallWithDoor.PosX;
            doors.Add(selection);
            Debug.Log("Created doors.");

            // generate switches
            do
            {
                stop = false;
                selection = Random.Range(0, rooms.Length);
                foreach (int s in switches)
                {
                    if (selection == s)
                    {
                        stop = true;
                        break;
                    }
                }
            } while (stop == true);
            Debug.Log("Created switches.");
            room = rooms[selection].GetComponent<RoomSizing>();
            room.HasSwitch = true;
            room.wallWithSwitch = RoomSizing.WallWithSwitch.NegZ;
            switches.Add(selection);
        }
        // The pairing below runs at least half a second after the flags are set.
        yield return new WaitForSeconds(0.5f);
        // link switches and doors together
        for (int i = 0; i < numOfRooms; i++)
        {
            // Index i pairs the two lists: with doors [2,0] and switches [4,2], room 2's door
            // links to room 4's switch and room 0's door links to room 2's switch.
            int switchIndex = switches[i];
            int doorIndex = doors[i];
            Debug.Log(switchIndex);
            SwitchScript sw = rooms[switchIndex].GetComponentInChildren<SwitchScript>();
            DoorScript d = rooms[doorIndex].GetComponentInChildren<DoorScript>();
            d.otherEnd = sw.transform;
            sw.otherEnd = d.transform;
        }

        for (int i = 0; i < rooms.Length; i++)
        {
            if (!doors.Contains(i))
            {
                rooms[i].GetComponent<RoomSizing>().HasDoor = false;
            }
            if (!switches.Contains(i))
            {
                rooms[i].GetComponent<RoomSizing>().HasSwitch = false;
            }
        }
        Debug.Log("Paired switches.");
        yield return null; 
    }



}
