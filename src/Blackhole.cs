/*
 * Triggers an immediate restart when a collider tagged Mouse enters this trigger.
 */
using UnityEngine;

public class Blackhole : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("Mouse"))
        {
            PauseManager.RestartGameRightAway(true);
        }
    }

}
