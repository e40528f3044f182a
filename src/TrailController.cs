/*
 * Marks whether this trail has been drawn. Once drawn it acts as a hazard: the creature crossing
 * it restarts the level, unless the trail touches the creature's previous or destination star, or
 * all trails are already drawn.
 */
using UnityEngine;

public class TrailController : MonoBehaviour
{
    public bool drawn;
    [SerializeField] private GameObject[] connectedStars;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(!drawn)
        {
            return;
        }
        if(collision.CompareTag("Mouse"))
        {
            foreach(GameObject star in connectedStars)
            {
                // A trail touching either end of the current flight is skipped, since the creature
                // starts or lands beside it.
                if(star == FindFirstObjectByType<Mouse>().destStar || star == FindFirstObjectByType<Mouse>().prevStar)
                {
                    return;
                }   
            }
            if(!FindFirstObjectByType<TrailManager>().checkTrails())
            {
                PauseManager.RestartGameRightAway();
            }
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        drawn = false;
    }
}
