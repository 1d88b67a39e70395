/*
 * Once the switch is revealed and the player stands inside its trigger, pressing E unlocks the
 * paired door. It plays its sound, marks the door unlocked, gives the door its unlocked material,
 * then deactivates itself so it acts only once.
 */
using UnityEngine;

public class SwitchScript : Interactable
{
    protected bool switchActive = false;

    public Material openPulseMat;
    public AudioClip switchSound;
    AudioSource audioSource;
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        audioSource = GetComponent<AudioSource>();
        // The sound played is whatever clip the AudioSource holds, replacing any value set on
        // switchSound.
        switchSound = audioSource.clip;
    }

    public void Update()
    {
        if (wasRevealed)
        {
            isAvailable = true;
            StartCoroutine(Flash(fadeInDuration, fadeOutDuration, stayVisibleDuration, true));
        }

        if (Input.GetKeyDown(KeyCode.E) && isAvailable && switchActive)
        {
            trailMat = openPulseMat; // send an open pulse

            StartCoroutine(Flash(fadeInDuration, fadeOutDuration, stayVisibleDuration, true));
            audioSource.PlayOneShot(switchSound, 1);
            DoorScript door = otherEnd.gameObject.GetComponent<DoorScript>();
            door.locked = false; // unlock the other door
            door.GetComponent<MeshRenderer>().material = door.unlockedMaterial;
            door.material = door.unlockedMaterial;

            gameObject.SetActive(false); // remove this switch
        }

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            // Entering and leaving the trigger toggles switchActive, which the E check needs along
            // with isAvailable.
            switchActive = true;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            switchActive = false;
        }
    }

}
