/*
 * Controls the player creature. It stays hidden until a star is chosen, then orbits that star as a
 * child of the star's transform. A left click on the right half of the screen sends it flying
 * straight along its up vector until a star's trigger calls RotateAlongStar. A left click on the
 * left half, or a right click, flips the current star's spin direction. Jumps are budgeted per
 * scene, leaving the play area triggers a restart through PauseManager, and Kill shows the dead
 * sprite and reloads the scene after a quarter second.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Mouse : MonoBehaviour
{
    [SerializeField] int movementSpeed = 30;
    bool isMoving = false;
    [SerializeField] TextMeshProUGUI jumpText;
    [SerializeField] TextMeshProUGUI lifeText;
    public int jumpCount = 10;
    [SerializeField] bool canJump = false;
    public bool canClick = true;
    public GameObject prevStar, destStar;
    /// <summary>
    /// The jump check in Update reads this flag before the block that clears it, so the frame in
    /// which the starting star is attached cannot also launch a jump.
    /// </summary>
    private bool ignoreFirstClick = true;
    [SerializeField] Sprite deadSprite, liveSprite;
    // Start is called before the first frame update
    void Start()
    {
        Init();
        UpdateJumpText();
    }

    private void Init()
    {
        isMoving = false;
        canJump = false;
        ignoreFirstClick = true;
        GetComponent<SpriteRenderer>().enabled = false;
        canClick = true;
        // The jump budget depends on the scene name; any scene not listed keeps the inspector
        // value.
        if(SceneManager.GetActiveScene().name.Equals("MainScene"))
        {
            jumpCount = 10;
        }
        else if(SceneManager.GetActiveScene().name.Equals("MainScene2"))
        {
            jumpCount = 7;
        }
        else if(SceneManager.GetActiveScene().name.Equals("MainScene3"))
        {
            jumpCount = 5;
        }    
        else if(SceneManager.GetActiveScene().name.Equals("MainScene4"))
        {
            jumpCount = 5;
        }
        else if(SceneManager.GetActiveScene().name.Equals("MainScene5"))
        {
            jumpCount = 6;
        }     
        else if(SceneManager.GetActiveScene().name.Equals("MainScene6"))
        {
            jumpCount = 7;
        }

        // The start point (25, 13) lies just inside the |x| < 28 and |y| < 15 bounds checked in
        // Update.
        transform.position = new Vector3(25, 13, 0);
    }

    bool CursorAtRightHalf()
    {
        return (Input.mousePosition.x > Screen.width / 2f);
    }
    // Update is called once per frame
    void Update()
    {
        if(Input.GetMouseButtonDown(0) && jumpCount > 0 && canJump && !ignoreFirstClick && canClick)
        {
            if (CursorAtRightHalf())
            {
            Jump();
            }
            else
            {
            // prevStar is set whenever canJump becomes true, because RotateAlongStar assigns both.
            prevStar.GetComponent<StarController>().rotateDir *= -1;
            }
        }
        if(Input.GetMouseButtonDown(1) && canJump && canClick)
        {
            prevStar.GetComponent<StarController>().rotateDir *= -1;
        }
        // On the first attach to a star, this starts the shared countdown and makes the sprite
        // visible.
        if(canJump && ignoreFirstClick && canClick)
        {
            ignoreFirstClick = false;
            Timer.timerStart = true;
            GetComponent<SpriteRenderer>().enabled = true;
        }
        if(isMoving)
        {
            transform.position += transform.up * Time.deltaTime * movementSpeed;
        }
        // Passing 28 on x or 15 on y counts as a failure: the drawn trails explode one by one and
        // then the scene reloads.
        if(Mathf.Abs(transform.position.x) >= 28)
        {
            PauseManager.RestartGameRightAway(false);
        }
        if(Mathf.Abs(transform.position.y) >= 15)
        {
            PauseManager.RestartGameRightAway(false);
        }
        lifeText.text = "Lives Left: " + ScoreManager.lifeCount;
        
    }    

    public void Kill()
    {
        isMoving = false;
        canClick = false;
        canJump = false;
        GetComponent<SpriteRenderer>().sprite = deadSprite; 

       // Coroutine 실행하여 0.25초 후 씬을 다시 로드
        StartCoroutine(RestartAfterDelay());
    }

    private IEnumerator RestartAfterDelay()
    {
        yield return new WaitForSeconds(0.25f);

        GetComponent<SpriteRenderer>().sprite = liveSprite;

        // 현재 씬 다시 로드
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    void Jump()
    {
        // While orbiting, isMoving is false, because RotateAlongStar clears it, so this toggle
        // starts the flight.
        isMoving = !isMoving;
        // Detaches from the star so that the star's spin no longer carries the creature.
        transform.SetParent(null);
        jumpCount--;
        UpdateJumpText();
        canJump = false;
        SoundManager.Instance.playJump();
        SearchDestStar();
    }

    void UpdateJumpText()
    {
        jumpText.text = "Jumps Left: " + jumpCount;
    }

    void SearchDestStar()
    {
        Debug.Log("trying raycast");
        LayerMask layerMask = LayerMask.GetMask("Star");
        // Casts a circle of radius 0.3 starting one unit ahead along the up vector, with no
        // distance limit, against the Star layer only. On a miss, destStar keeps its previous
        // value.
        RaycastHit2D hit = Physics2D.CircleCast(transform.position + transform.up * 1.0f, 0.3f, transform.up, Mathf.Infinity, layerMask);
        Debug.Log("hit1: " + hit);
        if(hit.collider != null)
        {
            Debug.Log("hit: " + hit.collider.name);
            destStar = hit.transform.gameObject;
        }
    }
    public void RotateAlongStar(StarController star)
    {
        Vector2 starPoint = star.transform.position;
        Vector2 dir = transform.position - (Vector3)starPoint; // 중심점에서 방향 벡터 계산
        float radius = star.GetRadius() ; // 별의 반지름

        isMoving = false;
        canJump = true;
        prevStar = star.gameObject;

        // Example: a star at (0,0) with radius 5 gives 10.24 from GetRadius; a creature at (3,4)
        // is moved to (6.144, 8.192) on that circle.
        transform.position = starPoint + dir.normalized * radius; // 방향 벡터를 정규화하고 반지름만큼 곱하여 회전 포인트 계산
        transform.rotation = Quaternion.Euler(0f, 0f, GetRotationAngle(dir)); // 방향 벡터의 각도를 계산하여 쥐의 회전 각도 설정
        // Parenting to the star makes the creature turn with the star's spin until the next jump.
        transform.SetParent(star.transform);
    }

    /// <summary>
    /// Subtracting 90 degrees makes the up vector point away from the star's centre. For dir (1,0)
    /// the angle is -90, which turns up from (0,1) to (1,0), so a jump heads straight outward.
    /// </summary>
    private float GetRotationAngle(Vector2 dir)
    {
        // 방향 벡터를 이용해 각도 계산
        return Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90f;
    }
}
