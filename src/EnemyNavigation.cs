/*
 * Drives a NavMeshAgent through four states: patrolling a fixed route, wandering between random
 * objects tagged Waypoint, searching a point on alert, and chasing the player on high alert. Each
 * Enter method sets the agent's speed, the spotlight colour and the state, and Update runs the
 * current state's method every frame. Sight reported by the sibling Enemy component forces high
 * alert on every frame it holds. Losing the player, or a pulse passed to PulseHit, drops to alert,
 * and an alert whose timer runs out returns to patrol or random walk.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class EnemyNavigation : MonoBehaviour
{
    public float WaypointRadius = 5.0f;
    public float PatrolSpeed = 1.0f;
    public float AlertSpeed = 2.0f;
    public float HighAlertSpeed = 3.0f;
    public float PulseSearchRadius = 15.0f;
    public float AlertTimerMax = 5.0f;
    public GameObject[] PatrolRoute;

    private enum EnemyState
    {
        Patrolling = 0,
        Alert = 1,
        HighAlert = 2,
        RandomWalk = 3
    }

    private EnemyState enemyState;
    private NavMeshAgent agent;
    private Enemy enemyScript;
    private GameObject[] waypoints;
    /// <summary>
    /// EnterPatrolState resumes from this index, so a patrol interrupted by an alert carries on
    /// toward the waypoint it was heading for.
    /// </summary>
    private int currentPatrolPointIndex;
    private GameObject currentDestinationWaypoint;
    private Vector3 currentDestinationVector;
    private float AlertTimer;

    // Start is called before the first frame update
    void Start()
    {
        enemyScript = GetComponent<Enemy>();
        agent = GetComponent<NavMeshAgent>();
        waypoints = GameObject.FindGameObjectsWithTag("Waypoint");
        
        if (PatrolRoute.Length == 0)
        {
            EnterRandomWalkState();
        }
        else
        {
            EnterPatrolState();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // This is checked before the switch, so seeing the player overrides any state, including
        // an alert already under way.
        if (enemyScript.canSeePlayer)
        {
            EnterHighAlertState();
        }

        switch (enemyState)
        {
            case EnemyState.Patrolling:
                UpdatePatrol();
                break;
            case EnemyState.Alert:
                UpdateAlert();
                break;
            case EnemyState.HighAlert:
                UpdateHighAlert();
                break;
            case EnemyState.RandomWalk:
                UpdateRandomWalk();
                break;
        }
    }

    /// <summary>
    /// This is a linear scan, and it returns null when there are no waypoints.
    /// </summary>
    GameObject GetNearestWaypointTo(Vector3 queryPos)
    {
        GameObject nearestWp = null;
        float nearestDist = float.MaxValue;

        foreach (var wp in waypoints)
        {
            float dist = (queryPos - wp.transform.position).magnitude;
            
            if (dist < nearestDist)
            {
                nearestDist = dist;
                nearestWp = wp;              
            }
        }

        return nearestWp;
    }

    public void PulseHit(Vector3 pulseLocation)
    {
        // A pulse never pulls a chasing enemy off the player; in any other state it restarts the
        // alert around the pulse, even if the enemy is already alerted.
        if (enemyState != EnemyState.HighAlert)
        {
            EnterAlertState(pulseLocation, false);
        }
    }

    void UpdatePatrol()
    {
        if(PatrolRoute.Length == 0)
        {
            return;
        }

        if (currentDestinationWaypoint == null)
        {
            currentDestinationWaypoint = PatrolRoute[currentPatrolPointIndex];
            agent.SetDestination(currentDestinationWaypoint.transform.position);
        }

        float distance = (transform.position - currentDestinationWaypoint.transform.position).magnitude;

        // On arrival the index advances and wraps, so a route of three waypoints is visited 0, 1,
        // 2, 0, 1 and so on.
        if (distance < WaypointRadius)
        {
            currentPatrolPointIndex++;
            
            if (currentPatrolPointIndex >= PatrolRoute.Length)
            {
                currentPatrolPointIndex = 0;
            }

            currentDestinationWaypoint = PatrolRoute[currentPatrolPointIndex];
            agent.SetDestination(currentDestinationWaypoint.transform.position);
        }
    }

    void UpdateAlert()
    {
        float distance = (transform.position - currentDestinationVector).magnitude;
        
        // The search only starts on arrival: the enemy spins at 100 degrees per second while the
        // timer drains, so with an AlertTimerMax of 5 it turns about 500 degrees before leaving
        // the alert state.
        if (distance < WaypointRadius)
        {
            AlertTimer -= Time.deltaTime;
            transform.Rotate(Vector3.up, Time.deltaTime * 100);
        }

        if (AlertTimer < 0)
        {
            if (PatrolRoute.Length > 0)
            {
                EnterPatrolState();               
            }
            else
            {
                EnterRandomWalkState();
            }
        }
    }

    void UpdateHighAlert()
    {
        NavMeshPath path = new NavMeshPath();
        // The path is checked first, so an unreachable player never becomes the destination; the
        // enemy searches where it stands instead.
        bool pathSuccess = agent.CalculatePath(enemyScript.player.transform.position, path);

        //If we cant find a path for the player enter alert state
        if (!pathSuccess)
        {
            EnterAlertState(transform.position, true);
            return;
        }
        
        agent.SetDestination(enemyScript.player.transform.position);

        float distance = (enemyScript.player.transform.position - transform.position).magnitude;
        
        // Within 3 units the chase goes on even without sight; farther away, the enemy heads for
        // the player's exact position at that moment.
        if (!enemyScript.canSeePlayer && distance > 3)//Length of enemy model - distance is how far is the player of sight 
        {
            EnterAlertState(enemyScript.player.transform.position, true);
        }
    }

    void EnterPatrolState()
    {
        enemyScript.spotlight.color = Color.yellow;

        if (PatrolRoute.Length > 0)
        {
            currentDestinationWaypoint = PatrolRoute[currentPatrolPointIndex];
            agent.SetDestination(currentDestinationWaypoint.transform.position);
            agent.speed = PatrolSpeed;
            enemyState = EnemyState.Patrolling;
        }
        else
        {
            EnterRandomWalkState();
        }
    }

    void EnterRandomWalkState()
    {
        // The state change keeps whatever currentDestinationWaypoint holds, so after an alert the
        // random walk first finishes at the stored waypoint; only a null value makes
        // UpdateRandomWalk pick a new one.
        agent.speed = PatrolSpeed;
        enemyScript.spotlight.color = Color.yellow;
        enemyState = EnemyState.RandomWalk;
    }

    void EnterAlertState(Vector3 alertPoint, bool gotoExactAlertPoint)
    {
        if (gotoExactAlertPoint)
        {
            // A pulse is mapped to a random tagged waypoint within PulseSearchRadius of it, and
            // that waypoint also becomes currentDestinationWaypoint; positions from a chase are
            // used exactly as given.
            currentDestinationVector = alertPoint;
        }
        else
        {
            currentDestinationWaypoint = GetRandomWaypointNearPosition(alertPoint, PulseSearchRadius);
            currentDestinationVector = currentDestinationWaypoint.transform.position;
        }

        enemyScript.spotlight.color = new Color(1, 0.3f, 0);
        agent.speed = AlertSpeed;
        agent.SetDestination(currentDestinationVector);
        // The timer is refilled on every entry, so repeated pulses keep the enemy searching.
        AlertTimer = AlertTimerMax;
        enemyState = EnemyState.Alert;
    }
    void EnterHighAlertState()
    {
        agent.speed = HighAlertSpeed;
        enemyScript.spotlight.color = Color.red;
        enemyState = EnemyState.HighAlert;
    }

    void UpdateRandomWalk()
    {
        if (currentDestinationWaypoint == null)
        {
            currentDestinationWaypoint = waypoints[UnityEngine.Random.Range(0, waypoints.Length)];
            agent.SetDestination(currentDestinationWaypoint.transform.position);
        }

        float distance = (transform.position - currentDestinationWaypoint.transform.position).magnitude;

        if (distance < WaypointRadius)
        {
            // Integer Random.Range excludes its upper bound, so any index from 0 to Length - 1 can
            // come up, including the waypoint just reached.
            currentDestinationWaypoint = waypoints[UnityEngine.Random.Range(0, waypoints.Length)];
            agent.SetDestination(currentDestinationWaypoint.transform.position);
        }
    }

    GameObject GetRandomWaypointNearPosition(Vector3 pos, float searchDist)
    {
        List<GameObject> wpPool = new List<GameObject>();
        
        foreach (var wp in waypoints)
        {
            float distance = (pos - wp.transform.position).magnitude;
            
            // The comparison is strict, so a waypoint exactly searchDist away is left out.
            if (distance < searchDist)
            {
                wpPool.Add(wp);
            }
        }
   
        // With no waypoint within searchDist the nearest one is searched instead.
        if (wpPool.Count == 0)
        {
            return GetNearestWaypointTo(pos);
        }
        return wpPool[UnityEngine.Random.Range(0, wpPool.Count)];
    }
}
