using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Drives one pulse along the navmesh and removes itself once the pulse arrives and its trail
/// fades.
/// </summary>
public class PathAgentController : MonoBehaviour
{
    TrailRenderer pulseTrail;
    Transform player;

    NavMeshAgent agent;

    bool isGoing;

    Vector3 otherEnd;

    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        pulseTrail = GetComponentInChildren<TrailRenderer>();
        
        // Throws in Awake if no object is tagged Player.
        player = GameObject.FindWithTag("Player").transform;
    }

    void Update()
    {
        // if the path object is active, mark as going, its path found, and close enough to destination:
        if (gameObject.activeSelf && isGoing && !agent.pathPending && agent.remainingDistance < agent.radius + 0.1f )
        {
            agent.isStopped = true;

            // delete the gameobject after the trail disappears
            Destroy(gameObject, pulseTrail.time);
        }
    }
    // send out a pulse that lasts until the end position
    public void Pulse(Vector3 _endPos, Material _trailMat)
    {
        // remainingDistance may read zero before a path exists, so the arrival check waits for this
        // flag and for the path.
        isGoing = true;
        pulseTrail.material = _trailMat;
        agent.SetDestination(_endPos);
    }
}
