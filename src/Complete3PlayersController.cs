/*
 * Runs a turn-based game with two pieces: each frame Update measures where the Player2 piece
 * stands relative to the ball and both goals, derives a kick target kickPosW, and then gives the
 * turn to touch or mouse input or, in one-player mode, to ComputerMove3. Every move goes through
 * PlayerMove, which sets the active piece's velocity toward a screen point, draws an aim line and
 * passes the turn on through switchPlayer and setTurnPlayer. Moves are gated by the PlayerPrefs
 * key "Hit": PlayerMove clears it, and collisions or a slowing ball in BallController set it
 * again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Complete3PlayersController : MonoBehaviour
{
    public float speed;
    public Text countText;
    public Text winText;
    public Text posText;
    public Text scoreText;
    private Rigidbody2D p1rb2d;
    private Rigidbody2D p2rb2d;
    private Rigidbody2D ballRb2d;

    public int count;
    private GameObject player;
    private GameObject player1;
    private GameObject ball;
    private GameObject ring;
    private GameObject spotMove;
    private Vector3 acc = Vector3.zero;
    private Vector3 velocity = Vector3.zero;
    private float moveHorizontal;
    private float moveVertical;
    /// <summary>
    /// Counts touch presses that began; being static, it is shared by every instance and kept
    /// across scene loads. realTurn goes up on every second press, so presses 2, 4 and 6 give
    /// realTurn 1, 2 and 3.
    /// </summary>
    public static int turn;
    public static int realTurn;
    private Vector3 offset;
    private string lastMovedTag;
    private Vector2 prevPos;
    /// <summary>
    /// Whose turn it is, 1 or 2; switchPlayer alternates it and setTurnPlayer moves the ring and
    /// flag markers to match.
    /// </summary>
    private int playerToPlay = 1;
    /// <summary>
    /// End the computer attacks, on the Player1 side where that piece is reset at y = -22.5;
    /// compGoalPos is the computer's own end at y = 25.
    /// </summary>
    private Vector3 goalPos = new Vector3(0, -25, 0);
    private Vector3 compGoalPos = new Vector3(0, 25, 0);
    LineRenderer newLine;

    private bool mode2Players;

    // Use this for initialization
    void Start ()
    {
        // A stored value of 1 means Player2 is driven by ComputerMove3; any other value, including
        // the 0 that GetInt returns for a missing key, gives two human players.
        int numPlayers = PlayerPrefs.GetInt("NumPlayers");
        if (numPlayers == 1) {
            mode2Players = false;
        } else {
            mode2Players = true;
        }
        spotMove = GameObject.Find("spotMove");
        ball = GameObject.FindGameObjectWithTag("Ball");
        player1 = GameObject.Find("Player1");
        player = player1;
        prevPos = Vector2.zero;
        offset = Camera.main.transform.position;
        p1rb2d = player1.GetComponent<Rigidbody2D>();
        ballRb2d = ball.GetComponent<Rigidbody2D>();
        newLine = GetComponent<LineRenderer>();
        newLine.SetWidth(0.05f, 0.2f);
        newLine.sortingLayerName = "Top";
        count = 0;
        // Starting as if Player2 moved last lets the first press in one-player mode through the
        // check in TouchMove that moves Player1.
        lastMovedTag = "Player2";
        playerToPlay = 1;
        winText.text = string.Empty;
        SetCountText();
    }

    private bool compMoveStarted = false;


    float prevAngleGoal = 0f;
    float prevBallVel = 0f;
    Vector3 compPos;
    Vector3 playerToBall;
    Vector3 playerToGoal;
    Vector3 playerToCompGoal;
    float angleGoal;
    float angleCompGoal;
    Vector3 ballVel;
    float ballSpeed;
    float angleGoalDeriv;
    float ballVelDeriv;
    Vector3 kickPosW;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("MainMenu");
        }

        speed = 20;
        moveHorizontal = Input.GetAxis("Horizontal");
        moveVertical = Input.GetAxis("Vertical");

        GameObject comp = GameObject.Find("Player2");
        Vector3 compPos = comp.transform.position;
        // These vectors run from the ball and from each goal toward the Player2 piece, so
        // Vector3.Angle, which is 0 to 180 degrees, is near 0 when the ball lies on the line
        // between that piece and the goal. Example: the piece at (0,22.5), the ball at (0,0) and
        // goalPos give (0,22.5) and (0,47.5), an angle of 0.
        Vector3 playerToBall = compPos - ball.transform.position;
        Vector3 playerToGoal = compPos - goalPos;
        Vector3 playerToCompGoal = compPos - compGoalPos;
        angleGoal = Vector3.Angle(playerToBall, playerToGoal);
        angleCompGoal = Vector3.Angle(playerToBall, playerToCompGoal);

        ballVel = ballRb2d.velocity;
        ballSpeed = ballVel.magnitude;
        angleGoalDeriv = angleGoal - prevAngleGoal;
        prevAngleGoal = angleGoal;
        // prevBallVel changes only when ComputerMove3 kicks, so this is the change in ball speed
        // since the computer's last move, not since the last frame.
        ballVelDeriv = ballVel.magnitude - prevBallVel;


        winText.text = "angG: " + angleGoal.ToString() + 
            "\nderv: " + angleGoalDeriv.ToString() + 
            "\nBlspd: " + Mathf.Abs(ballVel.x).ToString() + 
            "\nspdDer: " + ballVelDeriv.ToString() +
            "\ncompAng: " + angleCompGoal.ToString();
        // The win message, once reached, stays in place of the read-out.
        SetCountText();

        // Target for the computer's kick: the ball's position plus its velocity times distance/50,
        // moved 1.5 toward +y and shifted in x by ballX/5 times (25 - ballY)/50, then clamped to
        // ±16 by ±25. Example: a still ball at (10,0) gives (10,1.5), then x += 2 × 0.5, so
        // (11,1.5).
        kickPosW = ball.transform.position + ballVel*playerToBall.magnitude / 50;
        kickPosW.y += 1.5f;
        kickPosW.x += ball.transform.position.x/5 * (25 - ball.transform.position.y)/50;
        kickPosW.x = limit(kickPosW.x, 16f);
        kickPosW.y = limit(kickPosW.y, 25f);
       
        // Player1 is always human; Player2 is human only in two-player mode.
        if (playerToPlay == 2)
        {
            if (!mode2Players)
            {
                ComputerMove3();
            } else {
                TouchMove();
            }
        } else {
            TouchMove();
        }
    
    }

    // Gravity translation to perspective of table
    void GravityMove()
    {
        float xAxis = limit(Input.acceleration.x, 0.3f);
        float yAxis = limit(Input.acceleration.y, 0.3f);
        float zAxis = 10f;
        countText.text = "X: " + xAxis.ToString() + "\nY: " + yAxis.ToString();
        Vector2 movement = new Vector2(xAxis, yAxis) * zAxis;
        p1rb2d.AddForce(movement * zAxis);
    }


    // Axis velocity translation to perspective of table
    void VelocityMove()
    {
        speed = 50;
        
        // neutral version
        float xAxis = Input.acceleration.x;
        float yAxis = Input.acceleration.y;
        p1rb2d.velocity = new Vector2(xAxis, yAxis) * speed;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("PickUp"))
        {
            other.gameObject.SetActive(false);
            count = count + 1;
            SetCountText();
        }
    }

    /// <summary>
    /// Takes one new press per move: it waits for Hit, picks the piece whose turn it is, returns
    /// that piece to its spot if it left the table, reads a fresh press, and only then calls
    /// PlayerMove.
    /// </summary>
    void TouchMove() {

        // sleep time
        if (PlayerPrefs.GetInt("Hit") == 0)
            return;

        if (playerToPlay == 1)
            player = GameObject.Find("Player1");
        else 
            player = GameObject.Find("Player2");

        // A piece outside ±15 by ±30 is put back on its own side's spot and its velocity zeroed.
        if (Mathf.Abs(player.transform.position.x) > 15 || Mathf.Abs(player.transform.position.y) > 30)
        {
            player.transform.position = new Vector3(0, playerToPlay == 1 ? -22.5f : 22.5f);
            player.GetComponent<Rigidbody2D>().velocity = new Vector3(0, 0);
        }

        Touch touch;
        Vector2 touchPosS = Vector2.zero;
        if (Input.touchSupported) {
            // No finger on the screen: there is no touch to read.
            if (Input.touchCount == 0)
                return;
            touch = Input.GetTouch(0);
            touchPosS = touch.position;
            // A position equal to the last one read is skipped, so a finger held still does not
            // fire again; prevPos updates before the phase check below, so moving touches still
            // refresh it.
            if (prevPos == touchPosS)
                return;
            prevPos = touchPosS;
            if (touch.phase == TouchPhase.Began) {
                turn++;
                if (turn % 2 == 0) {
                    realTurn++;
                }
            }
            if (touch.phase != TouchPhase.Began)
                return;
        } else {
            if (Input.GetButtonDown("Fire1") || Input.GetButtonDown("Fire2") ||
                Input.GetButtonDown("Fire3") || Input.GetButtonDown("Jump")) {
                touchPosS = Input.mousePosition;
                if (prevPos == touchPosS)
                    return;
                prevPos = touchPosS;
            } else {
                return;
            } 
        }


        if (touchPosS.Equals(Vector2.zero))
            return;

        
        // Disable ring for last player
        if (!mode2Players) {               
            // The human may move only after the computer has; ComputerMove3 sets lastMovedTag back
            // to Player2.
            if (lastMovedTag.Equals("Player2")) { 
                player = GameObject.Find("Player1");
                PlayerMove(touchPosS);
                lastMovedTag = "Player1";
            }
            return;
        }

        try
        {
            // Shows the ring again on the piece moved last before PlayerMove hides the ring on the
            // current one; if no object has that name, lastMoved is null and this is skipped.
            GameObject lastMoved = GameObject.Find(lastMovedTag);
            if (lastMoved != null)
            {
                GameObject ring = lastMoved.transform.FindChild("ring").gameObject;
                ring.SetActive(true);
            }
        }
        catch (UnityException e)
        { }

        PlayerMove(touchPosS);
    }

    /// <summary>
    /// Turns a screen point into a move for the current piece: velocity is the pixel offset times
    /// 1.5 times 0.05, so a point 200 pixels right of the piece gives an x velocity of 15. It then
    /// draws the aim line, moves the spot marker, clears Hit and hands over the turn.
    /// </summary>
    private void PlayerMove(Vector2 touchPosS)
    {
        try
        {
            if (player != null)
            {
                GameObject ring = player.transform.FindChild("ring").gameObject;
                ring.SetActive(false);
            }
        }
        catch (UnityException e)
        {}

        Rigidbody2D rb2d = player.GetComponent<Rigidbody2D>();

        Vector3 playerPosW = player.transform.position;
        Vector3[] positions = new Vector3[2];
        positions[0] = playerPosW;
        Vector2 playerPosS = Camera.main.WorldToScreenPoint(playerPosW);
        Vector3 touchPosW = Camera.main.ScreenToWorldPoint(touchPosS);        
        newLine = player.GetComponent<LineRenderer>();
        newLine.SetWidth(0.1f, 0.3f);
        newLine.sortingLayerName = "Player";
        positions[1] = touchPosW;
        newLine.SetPositions(positions);

        GameObject.Find("spot").transform.position = new Vector3(touchPosW.x, touchPosW.y, 0);

        float sens = 1.5f;
        moveHorizontal = (touchPosS.x - playerPosS.x) * sens;
        moveVertical = (touchPosS.y - playerPosS.y) * sens;
        float speed = 0.05f;
        if (rb2d != null)
        {
            rb2d.velocity = new Vector2(moveHorizontal, moveVertical) * speed;
        }

        lastMovedTag = player.name;
        countText.text = "turn: " + turn.ToString();
        posText.text = "Screen: " + touchPosS.x + " : " + touchPosS.y + "\nWorld: " + touchPosW.x + " : " + touchPosW.y;

        PlayerPrefs.SetInt("Hit", 0);
        switchPlayer();
    }

    IEnumerator ComputerMove()
    {

        compMoveStarted = true;

        float rand = Random.Range(1, 5);

        yield return new WaitForSeconds(rand);
        Vector3 vel = ballRb2d.velocity;
        Vector2 worldPos = ball.transform.position + vel/2;
        Vector2 screenPos = Camera.main.WorldToScreenPoint(worldPos);
        PlayerMove(screenPos);

        lastMovedTag = "Player2";
        compMoveStarted = false;
    }

    IEnumerator ComputerMove2()
    {
        compMoveStarted = true;

        float rand = Random.Range(1, 5);

        Vector3 playerToBall = player.transform.position - ball.transform.position;
        Vector3 playerToGoal = player.transform.position - goalPos;
        float angle = Vector3.Angle(playerToBall, playerToGoal);
        
        Vector3 vel = ballRb2d.velocity;
        // The computer moves only when the ball is within 30 degrees of its line to the goal or
        // nearly still; otherwise the coroutine ends with no move.
        if ((angle < 30 && angle > -30) 
            || vel.magnitude < 0.1f)
        {
            Vector2 worldPos = ball.transform.position + vel/2;
            Vector2 screenPos = Camera.main.WorldToScreenPoint(worldPos);
            PlayerMove(screenPos);

            lastMovedTag = "Player2";
            compMoveStarted = false;

            yield return null;
        }
    }

    /// <summary>
    /// Runs each frame on Player2's turn but acts only once Hit is set. It kicks when the ball is
    /// lined up with the goal, when the line-up is worsening while the ball is under speed 10, when
    /// the ball is slow but moving, or when both the ball and Player1 are slow.
    /// </summary>
    private void ComputerMove3()
    {
        ballVel = ballRb2d.velocity;

        if (PlayerPrefs.GetInt("Hit") == 0 || playerToPlay != 2)
            return;

        compMoveStarted = true;
        player = GameObject.Find("Player2");
        if (Mathf.Abs(player.transform.position.x) > 15 || Mathf.Abs(player.transform.position.y) > 30)
        {
            player.transform.position = new Vector3(0, 22.5f);
            Rigidbody2D rb2d2 = player.GetComponent<Rigidbody2D>();
            rb2d2.velocity = new Vector3(0, 0);
        }
        
        compPos = player.transform.position;
        float rand = Random.Range(1, 5);

        if (angleGoal < 10f 
            || (angleGoalDeriv > 0 && ballVel.magnitude < 10)
            || (ballVel.magnitude < 1.5f && ballVel.magnitude > 0.1f)
            || (ballVel.magnitude < 1.5f && p1rb2d.velocity.magnitude < 1.5f))
        {
            // The step toward kickPosW is rescaled to between 10 and 40 world units, or between 20
            // and 40 when lined up. Example: a target 5 away becomes 10 (or 20) in the same
            // direction, and one 60 away becomes 40.
            float minMove = 10f;
            float maxMove = 40f;    
            if (angleGoal < 10f)
            {
                minMove = 20f;
            }
    
            Vector3 moveVector = kickPosW - compPos;
            float moveValue = moveVector.magnitude;

            if (moveVector.magnitude < minMove && moveVector.magnitude > 0)
            {
                moveVector.x = moveVector.x * (minMove/moveValue);
                moveVector.y = moveVector.y * (minMove/moveValue);
                moveVector.z = 0f;
            }

            moveValue = moveVector.magnitude;
            if (moveValue > maxMove && moveValue > 0)
            {
                moveVector.x = moveVector.x * (maxMove/moveValue);
                moveVector.y = moveVector.y * (maxMove/moveValue);
                moveVector.z = 0f;
            }

            Vector3 newPos = compPos + moveVector;
            // The world point goes through screen space so that PlayerMove's pixel-based scale
            // applies, making the kick speed depend on the camera view.
            Vector3 screenPos = Camera.main.WorldToScreenPoint(newPos);
            PlayerMove(screenPos);

            lastMovedTag = "Player2";
            compMoveStarted = false;
            // Saved here so that ballVelDeriv in Update measures the change since this kick.
            prevBallVel = ballVel.magnitude;
            PlayerPrefs.SetInt("Hit", 0);
            setTurnPlayer(1);
        }
    }

    /// <summary>
    /// Any collision on this object's collider sets Hit, allowing the next move.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other)
    {
        PlayerPrefs.SetInt("Hit", 1);
    }

    void SetCountText()
    {
        // Twelve pick-ups win; below that the text is left as it is.
        if (count >= 12)
        {
            winText.text = "You win!";
        }
    }

    // Translate value limit with begining and end to determined bias value
    float limit(float value, float bias)
    {
        // Clamps into [-bias, bias]: limit(20, 16) is 16, limit(-3, 16) is -3.
        return Mathf.Min(Mathf.Max(value, -bias), bias);
    }

    // not used yes
    Quaternion slowDown(Quaternion rotation, float factor)
    {
        float slowZ = rotation.z * factor;
        return Quaternion.Euler(slowZ, 0f, 0f);
    }

    /// <summary>
    /// Hides the ring on the piece held in player before reassigning it, so the ring and flag move
    /// to the side to play. It needs Player1, Player2, Flag1 and Flag2 objects and a ring child on
    /// each piece.
    /// </summary>
    private void setTurnPlayer(int id)
    {
        playerToPlay = id;
        GameObject flag;
        
        GameObject ring = player.transform.FindChild("ring").gameObject;
        ring.SetActive(false);

        if (playerToPlay == 1)
        {
            player = GameObject.Find("Player1");
            flag = GameObject.Find("Flag2");
            SpriteRenderer sprite = flag.GetComponent<SpriteRenderer>();
            sprite.enabled = false;
            flag = GameObject.Find("Flag1");
            sprite = flag.GetComponent<SpriteRenderer>();
            sprite.enabled = true;
        }
        else if (playerToPlay == 2)
        {
            player = GameObject.Find("Player2");
            flag = GameObject.Find("Flag1");
            SpriteRenderer sprite = flag.GetComponent<SpriteRenderer>();
            sprite.enabled = false;
            flag = GameObject.Find("Flag2");
            sprite = flag.GetComponent<SpriteRenderer>();
            sprite.enabled = true;
        }

        ring = player.transform.FindChild("ring").gameObject;
        ring.SetActive(true);
    }

    private void switchPlayer()
    {
        // Maps 1 to 2 and 2 to 1: 1 % 2 + 1 = 2, and 2 % 2 + 1 = 1.
        playerToPlay = (playerToPlay % 2) + 1;
        setTurnPlayer(playerToPlay);
    }
}
