/*
 * Moves the player through a room's door when E is pressed inside the door's trigger, but only
 * once the door has been revealed and is unlocked. A coroutine slides the player two units across
 * the wall, and the parent room's roof is hidden on entry and shown again on exit. Reveals reuse
 * the inherited Flash fade, which sends a trail only while the door is locked. playerInRoom flips
 * on each crossing, and movingPlayer blocks a new crossing until the slide ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoorScript : Interactable
{
    
    bool playerInRoom;
    public RoomSizing.WallWithDoor doorWall;
    RoomSizing room;
    public bool locked = true;
    public Material lockedMaterial, unlockedMaterial;
    public AudioClip Door;
    private AudioSource audioSource;
    public bool doorActive = false;
    bool movingPlayer;
    public override void Start()
    {
        // The door must be a child of an object that carries RoomSizing, whose SetVisibility
        // drives the roof.
        room = transform.parent.gameObject.GetComponent<RoomSizing>();
        locked = true;
        GetComponent<MeshRenderer>().material = lockedMaterial;
        audioSource = GetComponent<AudioSource>();
        // The AudioSource's own clip replaces whatever was assigned to Door in the Inspector.
        Door = audioSource.clip;
        base.Start();
        
       
    }

    public void Update()
    {


        // StartCoroutine runs Flash up to its first yield straight away, and Flash clears
        // wasRevealed before that yield, so each reveal starts only one Flash. isAvailable is
        // never reset here, so a door revealed once stays usable.
        if (wasRevealed)
        {
            isAvailable = true;
            // locked is passed as sendTrail, so only a locked door sends a pulse agent toward
            // otherEnd.
            StartCoroutine(Flash(fadeInDuration,fadeOutDuration , stayVisibleDuration, locked));
            
        }

        // All four conditions must hold: player inside the trigger, door revealed at least once,
        // unlocked, and no move under way.
        if (Input.GetKeyDown(KeyCode.E) && doorActive == true && isAvailable == true && locked == false && !movingPlayer)
        {

            StartCoroutine(Flash(.25f, 1, .25f, false));
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            audioSource.PlayOneShot(Door, 1);
            // The direction comes from playerInRoom, which flips as soon as the slide starts
            // rather than when it finishes.
            if (!playerInRoom)
            {
                PutPlayerInRoom(player);
            }
            else
            {
                RemovePlayerFromRoom(player);
            }
        }
    }
    void PutPlayerInRoom(GameObject player)
    {
        // Each case lands the player 2 units on the inner side of the door's wall;
        // RemovePlayerFromRoom uses the opposite sign.
        switch (doorWall)
        {
            case RoomSizing.WallWithDoor.PosX:
                StartCoroutine(MovePlayerTo(player, player.transform.position, transform.position + new Vector3(-2, 0, 0)));
                break;
            case RoomSizing.WallWithDoor.NegX:
                StartCoroutine(MovePlayerTo(player, player.transform.position, transform.position + new Vector3(2, 0, 0)));
                break;
            case RoomSizing.WallWithDoor.NegZ:
                StartCoroutine(MovePlayerTo(player, player.transform.position, transform.position + new Vector3(0, 0, 2)));
                break;
            case RoomSizing.WallWithDoor.PosZ:
                StartCoroutine(MovePlayerTo(player, player.transform.position, transform.position + new Vector3(0, 0, -2)));
                break;
        }

        playerInRoom = true;
        room.SetVisibility("Roof", false);
    }
    //Change players transforms to their transforms when outside the print room
    void RemovePlayerFromRoom(GameObject player)
    {
        switch (doorWall)
        {
            case RoomSizing.WallWithDoor.PosX:
                StartCoroutine(MovePlayerTo(player, player.transform.position, transform.position + new Vector3(2, 0, 0)));
                break;
            case RoomSizing.WallWithDoor.NegX:
                StartCoroutine(MovePlayerTo(player, player.transform.position, transform.position + new Vector3(-2, 0, 0)));
                break;
            case RoomSizing.WallWithDoor.NegZ:
                StartCoroutine(MovePlayerTo(player, player.transform.position, transform.position + new Vector3(0, 0, -2)));
                break;
            case RoomSizing.WallWithDoor.PosZ:
                StartCoroutine(MovePlayerTo(player, player.transform.position, transform.position + new Vector3(0, 0, 2)));
                break;
        }
        playerInRoom = false;
        room.SetVisibility("Roof", true);
    }

    private void OnTriggerEnter(Collider other)
    {
         if (other.tag.Equals("Player"))
        {
           doorActive = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            doorActive = false;
        }
    }

    /// <summary>
    /// t grows by deltaTime each frame, so the slide takes about one second at any frame rate; at
    /// 50 fps t rises 0.02 a frame over about 50 frames. The loop exits before a Lerp at t of 1 or
    /// more, so the final assignment places the player exactly on end.
    /// </summary>
    IEnumerator MovePlayerTo(GameObject player, Vector3 start, Vector3 end)
    {
        //Make the player kinematic so they are moved via their transform
        Rigidbody rb = player.GetComponent<Rigidbody>();
        // Kinematic stops physics fighting the transform writes.
        rb.isKinematic = true;
        // The E check tests this flag, so a second press during the slide is ignored.
        movingPlayer = true;

        float transitionTime = 1f;
        float t = 0f;

        //Lerp the player to their new location over 1 second 
        while (t < 1)
        {
            player.transform.position = Vector3.Lerp(start, end, t);
            t += Time.deltaTime / transitionTime; yield return null;
        }
        player.transform.position = end;

        //Turn off kinematic
        rb.isKinematic = false;
        movingPlayer = false;
        yield return null;
    }

   
}
