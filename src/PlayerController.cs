/*
 * Moves and turns a rigidbody player from the movement axes, spawns a scan prefab on Fire1 when
 * none is active, and feeds the animator. Update computes turnAngle and velocity, and FixedUpdate
 * applies them. Standing in the trigger named Keypad and pressing E shows keypadUI, and leaving
 * that trigger hides it. Touching a trigger named Key reveals the next code digit through UI and
 * destroys the key.
 */
using System;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float speed = 7f;
    public float smoothMoveTime = .1f;
    public float turnSpeed = 8;
    public GameObject keypadUI;

    Rigidbody myRigidbody;
    float turnAngle;
    float smoothInputMagnitude;
    float smoothMoveVelocity;
    bool playerIsDead = false;
    Vector3 velocity;
    bool keypadTriggered = false;
    bool keyTriggered = false;
    Animator anim;
    ScanVicinity scanScript;
    GameObject currentScanInstance;
    public AudioClip pulseSound;
    private AudioSource audioSource;
    public static event Action PlayerhasWon;
    public GameObject scanPrefab;

    void Start()
    {
        myRigidbody = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        pulseSound = audioSource.clip;
        Enemy.OnPlayerDeath += PlayerDeath;
    }

    void Update()
    {
        CheckInput();
        CheckForKeypad();
        UpdateAnimation();
    }

    void CheckInput()
    {
        Vector3 inputDirection = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical"));
        // Normalising gives a magnitude of 0 with no input and 1 otherwise, so diagonals are no
        // faster and any easing comes only from the smoothing.
        float inputMagnitude = inputDirection.normalized.magnitude;

        smoothInputMagnitude = Mathf.SmoothDamp(smoothInputMagnitude, inputMagnitude, ref smoothMoveVelocity, smoothMoveTime);

        // Atan2(x, z) measures degrees from +Z: right is 90 and back is 180.
        float targetAngle = Mathf.Atan2(inputDirection.x, inputDirection.z) * Mathf.Rad2Deg;
        // Scaling the blend by inputMagnitude freezes turnAngle while no key is held, so the
        // player keeps its last heading instead of swinging back to 0.
        turnAngle = Mathf.LerpAngle(turnAngle, targetAngle, Time.deltaTime * turnSpeed * inputMagnitude);

        velocity = transform.forward * speed * smoothInputMagnitude;

        if (Mathf.Approximately(0, velocity.magnitude))
        {
            myRigidbody.isKinematic = true;
        }
        else
        {
            myRigidbody.isKinematic = false;
        }

        CheckForDigitUpdate();
        // A destroyed scan instance compares equal to null in Unity, so a new scan is allowed only
        // once the previous one is gone.
        if (Input.GetButtonDown("Fire1") && currentScanInstance == null)
        {
            audioSource.PlayOneShot(pulseSound, 1);
            currentScanInstance = Instantiate(scanPrefab, transform.position, Quaternion.identity);
            scanScript = currentScanInstance.GetComponent<ScanVicinity>();
        }
    }

    void FixedUpdate()
    {
        myRigidbody.MoveRotation(Quaternion.Euler(Vector3.up * turnAngle));
        // Time.deltaTime inside FixedUpdate returns the fixed timestep, so each step moves the
        // body by speed times that step.
        myRigidbody.MovePosition(myRigidbody.position + velocity * Time.deltaTime);
    }

    void UpdateAnimation()
    {
        anim.SetFloat("velocity", velocity.magnitude);
        if (currentScanInstance != null)
        {
            anim.SetBool("isScanning", scanScript.scanning);
        }
        else
        {
            anim.SetBool("isScanning", false);
        }

    }

    void PlayerDeath()
    {

    }

    void OnDestroy()
    {
        // The event is static, so without this the handler would stay registered and keep a
        // reference to the destroyed player.
        Enemy.OnPlayerDeath -= PlayerDeath;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Keypad")
        {
            keypadTriggered = true;
        }
        else if (other.gameObject.name == "Key")
        {
            print("Key Triggered");
            UI.RevealDigit();
            Destroy(other.gameObject);
        }

    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name == "Keypad")
        {
            keypadTriggered = false;
        }
        if (other.gameObject.name == "Key")
        {
            keyTriggered = false;
        }
    }

    void CheckForKeypad()
    {
        if (keypadTriggered)
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
                keypadUI.SetActive(true);
            }
        }
        else if (!keypadTriggered)
        {
            keypadUI.SetActive(false);
        }
    }

    void CheckForDigitUpdate()
    {
        if (keyTriggered)
        {

        }
    }
}
