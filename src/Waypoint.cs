using UnityEngine;

public class Waypoint : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Draws a translucent yellow unit cube in the editor so the waypoint can be seen.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(1f, 1f, 0.0f, .5f);
        Gizmos.DrawCube(this.transform.position, new Vector3(1, 1, 1));
    }
}
