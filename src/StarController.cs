/*
 * Spins a star each frame at rotateSpeed in the direction of rotateDir, sized by radius, with a
 * trigger collider whose radius is gravityRadius. When the creature enters the trigger, the star
 * draws the trail linking it to the star the creature just left, or restarts if that trail is
 * already drawn. It then checks for a win or an empty jump budget, and finally captures the
 * creature into orbit. Clicking a star picks the starting star once per scene through a shared
 * static flag.
 */
using UnityEngine;

public class StarController : MonoBehaviour
{
    [SerializeField] private float radius = 5.0f;
    private CircleCollider2D _circleCollider;
    [SerializeField] private float gravityRadius = 0.7f;
    [SerializeField] private float rotateSpeed = 100f;
    [SerializeField] private Mouse mouse;
    [SerializeField] private GameObject[] connectedStars;
    [SerializeField] private GameObject[] connectedTrails;
    [SerializeField] private Sprite trailSprite;
    public float rotateDir = 1;
    /// <summary>
    /// This flag is shared by all stars, and every star's Start resets it to false.
    /// </summary>
    public static bool startingStarChosen;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("Mouse"))
        {
            Debug.Log("Mouse inside gravity radius");
            for(int i = 0; i < connectedStars.Length; i++)
            {
                // connectedStars and connectedTrails are parallel arrays: entry i of each
                // describes the same link.
                if(connectedStars[i] == mouse.prevStar && !connectedTrails[i].GetComponent<TrailController>().drawn)
                {
                    connectedTrails[i].GetComponent<SpriteRenderer>().sprite = trailSprite;
                    connectedTrails[i].GetComponent<TrailController>().drawn = true;
                    FindFirstObjectByType<TrailManager>().AddTrail(connectedTrails[i].GetComponent<SpriteRenderer>());
                }
                else if(connectedStars[i] == mouse.prevStar && connectedTrails[i].GetComponent<TrailController>().drawn)
                {
                    PauseManager.RestartGameRightAway();
                }
                
                
            }
            // When every trail is drawn, the level is won; otherwise, arriving with no jumps left
            // restarts the level.
            if(FindFirstObjectByType<TrailManager>().checkTrails())
            {
                DetonateTrails();
            }
            else if(FindFirstObjectByType<Mouse>().jumpCount <= 0)
            {
                PauseManager.RestartGameRightAway();
            }
            // This runs even after a restart request, so the creature still snaps into orbit while
            // the failure effect plays.
            mouse.RotateAlongStar(this);
               
        }
    }

    private void DetonateTrails()
    {
        // Clearing canClick also blocks further input and stops the Timer countdown during the
        // explosion.
        FindFirstObjectByType<Mouse>().canClick = false;
        FindFirstObjectByType<TrailManager>().DetonateTrails();
    }
    void OnMouseDown()
    {
        Debug.Log("Clicked!" + gameObject.name);
        if(!startingStarChosen)
        {
            startingStarChosen = true;
            mouse.RotateAlongStar(this);
        }
    }
    public float GetRadius()
    {
        // Example: a radius of 5 gives 10.24 as the orbit distance used by Mouse.RotateAlongStar.
        return radius * 2.048f; // 별의 반지름 반환
    }

    public float GetRotationSpeed()
    {
        return rotateSpeed; // 별의 회전 속도 반환
    }
    // Start is called before the first frame update
    void Start()
    {
        _circleCollider = GetComponent<CircleCollider2D>();
        _circleCollider.radius = gravityRadius;    
        transform.localScale = new Vector3(radius, radius);
        mouse = FindFirstObjectByType<Mouse>();
        startingStarChosen = false;
        rotateDir = 1;
    }

    void Update()
    {
        // The scale is set again every frame, so changes to radius during play take effect.
        transform.localScale = new Vector3(radius, radius);
        // rotateDir is 1 or -1, and Mouse flips its sign to reverse the spin.
        transform.Rotate(0f, 0f, Time.deltaTime * rotateSpeed * rotateDir);
    }
}
