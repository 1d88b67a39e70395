using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs in the editor too, so walls resize live while XSize, ZSize and Height are edited.
/// </summary>
[ExecuteInEditMode]
public class RoomSizing : MonoBehaviour
{
    // building info
    public float XSize = 1, ZSize = 1, Height = 1, WallThickness = 0.2f;
    // interactable info
    public bool HasDoor = false, HasSwitch = false;
    // flags for whether an interactable type can be in a specific room (editor marks these)
    public bool CanHaveDoor = true;
    public bool CanHaveSwitch = true;
    public enum WallWithDoor { PosX, NegX, PosZ, NegZ }
    public WallWithDoor wallWithDoor;
    public enum WallWithSwitch { PosX, NegX, PosZ, NegZ }
    public WallWithSwitch wallWithSwitch;

    // fading out ceiling

    Color roofOpaqueColor;
    // Start is called before the first frame update
    void Start()
    {
        // Outside play mode roofOpaqueColor stays at its default of clear.
        if (Application.isPlaying) //  if in the scene proper and the application is running, set the roof to be white
        {
            roofOpaqueColor = Color.white;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Application.isEditor)
        {
            // Only resizes while running in the editor; standalone builds keep the saved layout.
            SetWallSizes();
            
        }
    }
    /// <summary>
    /// Walls sit half a size from the centre, e.g. XSize 4 puts Wall 1 at x = -2 and Wall 2 at x =
    /// 2.
    /// </summary>
    void SetWallSizes()
    {
        foreach (Transform child in transform)
        {
            if (child.name.Equals("Wall 1"))
            {
                child.localPosition = new Vector3(-0.5f * XSize, Height / 2f, 0 );
                child.localScale = new Vector3(WallThickness, Height, ZSize);
            }
            if (child.name.Equals("Wall 2"))
            {
                child.localPosition = new Vector3(0.5f * XSize, Height / 2f, 0);
                child.localScale = new Vector3(WallThickness, Height, ZSize);
            }
            if (child.name.Equals("Wall 3"))
            {
                child.localPosition = new Vector3(0, Height / 2f, -0.5f * ZSize);
                // The Z walls are one thickness longer so they cover the corners where they meet
                // the X walls; XSize 4 and thickness 0.2 give 4.2.
                child.localScale = new Vector3(WallThickness, Height, XSize + WallThickness);
            }
            if (child.name.Equals("Wall 4"))
            {
                child.localPosition = new Vector3(0, Height / 2f, 0.5f * ZSize);
                child.localScale = new Vector3(WallThickness, Height, XSize + WallThickness);
            }
            if (child.name.Equals("Roof"))
            {
                // The roof's centre sits one thickness below Height.
                child.localPosition = new Vector3(0, Height - WallThickness, 0);
                child.localScale = new Vector3(XSize, WallThickness, ZSize); 
            }
        }
    }

    /// <summary>
    /// Only the first child named Door is handled once HasDoor is false, because the method returns
    /// there.
    /// </summary>
    public void BuildDoor()
    {
        foreach (Transform child in transform)
        {
            // if there is or isn't a door, scale and position the door appropriately as long as it needs to exist
            if (child.name.Equals("Door"))
            {
                if (HasDoor == false) // if this room doesn't have a door, disable the door.
                {
                    child.gameObject.SetActive(false);
                    return;
                }
                child.gameObject.SetActive(true);
                // otherwise, build the door according to the wall (posX etc) that the door is on.
                // it must also overlap adjacent walls to appear as if they are flush.
                if (wallWithDoor == WallWithDoor.PosX)
                {
                    // A door scaled 1 by 2 by 2 straddles the wall and spreads along it so it
                    // overlaps the neighbouring wall pieces.
                    child.transform.localPosition = new Vector3(XSize / 2f, 1, 0);
                    child.transform.localScale = new Vector3(1, 2, 2);
                }
                else if (wallWithDoor == WallWithDoor.NegX)
                {
                    child.transform.localPosition = new Vector3(-XSize / 2f, 1, 0);
                    child.transform.localScale = new Vector3(1, 2, 2);
                }
                else if (wallWithDoor == WallWithDoor.PosZ)
                {
                    child.transform.localPosition = new Vector3(0, 1, ZSize / 2f);
                    child.transform.localScale = new Vector3(2, 2, 1);
                }
                else if (wallWithDoor == WallWithDoor.NegZ)
                {
                    child.transform.localPosition = new Vector3(0, 1, -ZSize / 2f);
                    child.transform.localScale = new Vector3(2, 2, 1);
                }
                // The door script needs the wall so it knows which way it faces.
                child.GetComponent<DoorScript>().doorWall = wallWithDoor;
            }
        }
    }


    // exactly the same principle as above - the switches are to be on one of the four walls (doesn't need to overlap like the door does).
    public void BuildSwitch()
    {
        foreach (Transform child in transform)
        {
            if (child.name.Equals("Switch"))
            {
                if (HasSwitch == false)
                {
                    child.gameObject.SetActive(false);
                    return;
                }
                child.gameObject.SetActive(true);
                if (wallWithSwitch == WallWithSwitch.PosX)
                {
                    child.transform.localPosition = new Vector3(XSize / 2f, 1, 0);
                    child.transform.localScale = new Vector3(1, 1, 1);
                }
                else if (wallWithSwitch == WallWithSwitch.NegX)
                {
                    child.transform.localPosition = new Vector3(-XSize / 2f, 1, 0);
                    child.transform.localScale = new Vector3(1, 1, 1);
                }
                else if (wallWithSwitch == WallWithSwitch.PosZ)
                {
                    child.transform.localPosition = new Vector3(0, 1, ZSize / 2f);
                    child.transform.localScale = new Vector3(1, 1, 1);
                }
                else if (wallWithSwitch == WallWithSwitch.NegZ)
                {
                    child.transform.localPosition = new Vector3(0, 1, -ZSize / 2f);
                    child.transform.localScale = new Vector3(1, 1, 1);
                }
            }
        }
    }
    /// <summary>
    /// Fades every child with this name; showing fades in from clear and hiding fades out to clear.
    /// </summary>
    public void SetVisibility(string childName, bool visibility)
    {
        foreach (Transform child in transform)
        {
            if (child.name.Equals (childName))
            {
                if (visibility)
                {
                    StartCoroutine(Fade(child.gameObject, roofOpaqueColor, false));
                    
                }
                else
                {
                    StartCoroutine(Fade(child.gameObject, roofOpaqueColor, true));
                }

            }
        }
    }

    /// <summary>
    /// Runs about one second regardless of frame rate, and fetches the material each frame, which
    /// gives the renderer its own instance.
    /// </summary>
    public IEnumerator Fade(GameObject go, Color opaqueColor, bool fadeOut)
    {
        Color startCol = fadeOut ? opaqueColor : Color.clear; // to fade out, start with the normal color and fade to clear
        Color endCol = fadeOut ? Color.clear : opaqueColor;

        for (float t = 0f; t < 1; t += Time.deltaTime)  // fade from one color to the other over time
        {
            go.GetComponent<MeshRenderer>().material.color = Color.Lerp(startCol, endCol, t);
            yield return null;
        }
        go.GetComponent<MeshRenderer>().material.color = endCol;
        yield return null;
    }
}
