using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sphere collider serves as the expanding wave front that detects what the scan reaches.
/// </summary>
[RequireComponent(typeof(SphereCollider))]
public class ScanVicinity : MonoBehaviour
{
    Transform spotLight; //spotLight child of scanner
    SphereCollider waveFront;
    public bool scanning = false;
    Vector3 currentScanPosition;
    public float maxScanRange = 20f;
    public float scanDuration = 3.0f;

    // Start is called before the first frame update
    void Start()
    {
        // constructs the scan cone
        // move the spotlight to the world origin
        spotLight = GetComponentInChildren<Light>().transform;
        // Sits at the world origin until Scan moves it to the scanner's position.
        spotLight.position = Vector3.zero;
        // change the angle of the spotlight so the path shape is somewhat hemispherical
        Light light = spotLight.GetComponent<Light>();
        // The angle is acos of half the light range over the scan range, in degrees; range 20 and
        // maxScanRange 20 give acos(0.5), which is 60 degrees.
        light.spotAngle = 180 / Mathf.PI * Mathf.Acos((light.range / maxScanRange) / 2f);

        // building the wave front collider
        waveFront = GetComponent<SphereCollider>();
        waveFront.isTrigger = true;
        // Stays off until Scan begins, so nothing is hit early.
        waveFront.enabled = false; //for now.

        StartCoroutine(Scan());
    }


    //beacuse there is a static sphere collider listening for collisions, other beings will not physically
    // collide with it because they are triggers.
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Interactable"))
        {
            // Revealing only sets the flag; the switch itself reacts on its next Update.
            other.GetComponent<Interactable>().wasRevealed = true;
        }
        else if (other.gameObject.CompareTag("Enemy"))
        {
            other.GetComponent<EnemyNavigation>().PulseHit(transform.position);

        }
    }

    /// <summary>
    /// Grows the wave front to half the scan range over scanDuration seconds, then destroys the
    /// scanner.
    /// </summary>
    public IEnumerator Scan()
    {
        scanning = true;
        waveFront.enabled = true;
        currentScanPosition = transform.position;
        for (float t = 0f; t < 1; t += Time.deltaTime / scanDuration)
        {
            spotLight.position = Vector3.Lerp(currentScanPosition, currentScanPosition + Vector3.up * spotLight.GetComponent<Light>().range, t);
            // The radius tops out at maxScanRange / 2, e.g. 10 for a range of 20.
            waveFront.radius = (maxScanRange / 2) * t; // wavefront for raising / lowering
            yield return null;
        }
        // Shrinks and disables the collider before the destroy so no further triggers fire.
        waveFront.radius = 0.1f;
        waveFront.enabled = false;
        scanning = false;
        Destroy(gameObject);
        yield return null;
    }

}
