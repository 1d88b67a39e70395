/*
 * Keeps an orthographic camera trailing the target from a diagonal offset, easing toward it with
 * SmoothDamp and turning to face it on each physics step.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform target;            // Player will suit
    Camera camera;
    Vector3 velocity;
    public float height = 20f;
    public float xOffset = 10f;
    public float zOffset = 10f;
    [Tooltip("Smoothing for the camera follow behaiour. Higher = slower")][Range(0, 2)]
    public float smoothing = .1f;
    private float zoom = 5;
    private void Start()
    {
        camera = GetComponent<Camera>();
    }
    private void FixedUpdate()
    {
        zoom -= Input.GetAxis("Mouse ScrollWheel");
        zoom = Mathf.Clamp(zoom, 2, 10);
        camera.orthographicSize = zoom;
        // The offset is multiplied by zoom, so with the default offsets and a zoom of 5 the camera
        // sits 50, 100 and 50 units from the target.
        Vector3 targetPosition = target.position + new Vector3(xOffset, height, zOffset) * zoom;

        transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, smoothing);

       
        transform.LookAt(target);
    }
}
