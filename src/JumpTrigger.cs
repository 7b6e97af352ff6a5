/*
 * Makes any collider carrying a PlayerControlleur jump when it enters this trigger.
 */
using UnityEngine;

public class JumpTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<PlayerControlleur>())
        {
            other.GetComponent<PlayerControlleur>().Jump();
        }
    }
}
