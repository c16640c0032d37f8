using UnityEngine;

public class CompleteCameraController : MonoBehaviour
{

    public GameObject player;        //Public variable to store a reference to the player game object
    public GameObject ball;

    private Vector3 offset;            //Private variable to store the offset distance between the ball and camera
    private Vector2 sizeWorld;
    private int height;
    private int width;


    // Use this for initialization
    void Start ()
    {
        ball = GameObject.FindGameObjectWithTag ("Ball");
        // The offset is captured once, before any following, so the camera keeps its starting
        // depth and relative placement. LateUpdate adds it back after clamping.
        offset = transform.position - ball.transform.position;
        height = Screen.height/2;
        width = Screen.width/2;
        Camera camera = Camera.main;
        float height_world = camera.orthographicSize;

        GameObject flag2 = GameObject.Find("Flag2");
        flag2.transform.position = new Vector3(height_world*0.55f, height_world*1.05f, 30.5f);
        GameObject flag1 = GameObject.Find("Flag1");
        flag1.transform.position = new Vector3(height_world*0.55f, -height_world*1.05f, 30.5f);
    }

    // LateUpdate is called after Update each frame
    void LateUpdate()
    {
        // Follow the ball within limits, offset by the calculated offset distance.
        Vector3 newPos = new Vector3(limit(ball.transform.position.x/2, 6.5f), 
                                     limit(ball.transform.position.y*0.75f, 12.5f));
        // Runs in LateUpdate so it uses the ball position from this frame. Target x is half the
        // ball x, clamped to ±6.5, and y is 0.75 of the ball y, clamped to ±12.5. A ball at (20,
        // 10) gives (6.5, 7.5) before the offset.
        transform.position = newPos + offset;
    }

    /// <summary>
    /// Clamps value into [-bias, bias], so 9 with bias 6.5 gives 6.5. With a negative bias the
    /// result is always bias.
    /// </summary>
    public float limit(float value, float bias){
        return Mathf.Min(Mathf.Max(value, -bias), bias);
    }
}
