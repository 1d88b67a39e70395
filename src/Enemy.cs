/*
 * Each frame, decides whether this enemy sees the player, using range, the spotlight's cone and a
 * line cast against mask. It raises the static OnPlayerDeath event while it sees the player within
 * 2 units.
 */
using System;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public Light spotlight;
    public GameObject player;
    public LayerMask mask;
    public float SightRange = 15.0f;

    public bool canSeePlayer;
    private Vector3 playerPosition;

    public static event Action OnPlayerDeath;

    // Start is called before the first frame update
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
        canSeePlayer = HasSeenPlayer();
        HasKilledPlayer();

     


    }
    bool HasSeenPlayer()
    {
        playerPosition = player.transform.position;
        
        if (Vector3.Distance(transform.position, playerPosition) < SightRange)
        {
            Vector3 dirToPlayer = (playerPosition - transform.position).normalized;
            // The spotlight's cone doubles as the view cone: with a spotAngle of 60, the player
            // must be within 30 degrees of forward.
            float viewAngle = spotlight.spotAngle;

            if (Vector3.Angle(transform.forward, dirToPlayer) < viewAngle / 2)
            {
                // Any collider on a layer in mask lying between enemy and player blocks sight.
                if (!Physics.Linecast(transform.position, playerPosition, mask))
                {
                    return true;
                    
                }
            }
        }
        return false;
    }

    void HasKilledPlayer()
    {
        if (canSeePlayer)
        {
            // This uses the playerPosition cached by HasSeenPlayer in the same frame, and the
            // event fires on every frame the condition holds.
            if ((transform.position - playerPosition).magnitude < 2)
            {
                if (OnPlayerDeath != null)
                {
                    OnPlayerDeath();
                   
                }
            }
        }
    }
}
