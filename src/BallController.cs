using UnityEngine;
using UnityEngine.UI;
#if UNITY_ANDROID || UNITY_IOS || UNITY_WP8
using UnityEngine.Advertisements;
#endif

public class BallController : MonoBehaviour
{
    private GameObject player;

    public Text scoreText;
    public Text winText;
    public Text goalText;

    public int scoreUp;
    public int scoreDown;
    Rigidbody2D rgbd;
    AudioSource sound;

    void Start()
    {
        rgbd = gameObject.GetComponent<Rigidbody2D>();
        SetCountText();
#if UNITY_ANDROID || UNITY_IOS || UNITY_WP8
        if(Advertisement.isSupported){
            Advertisement.Initialize ("YOUR_GAME_ID", false);  
        }
#endif
    }

    void FixedUpdate()
    {
        rgbd.velocity = rgbd.velocity * 0.995f;
        rgbd.angularVelocity = rgbd.angularVelocity * 0.995f;

        if (rgbd.velocity.magnitude < 0.5)
        {
            PlayerPrefs.SetInt("Hit", 1);
        }

        if ( Mathf.Abs(rgbd.position.x)>60 || Mathf.Abs(rgbd.position.y)>100){
            restartGame();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only the nets are goals; other triggers, such as pick-ups, are passed over.
        if (!other.CompareTag("NetUp") && !other.CompareTag("NetDown"))
            return;
        PlaySound("Goal");
        goalText.text = "G O A L !!!";

        showAd();

        restartGame();
        if (other.CompareTag("NetUp"))
        {
            scoreUp = scoreUp+1;
        } if (other.CompareTag("NetDown"))
        {
            scoreDown = scoreDown + 1;
        }
        SetCountText();
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag.Equals("Player")){
            PlaySound("Kick");
        } else {
            PlaySound("Bounce");
        }

        PlayerPrefs.SetInt("Hit", 1);
        goalText.text  = string.Empty;
    }

    void PlaySound(string type)
    {
        GameObject[] go = GameObject.FindGameObjectsWithTag(type);
        int index = Random.Range(0, go.Length);
        sound = go[index].GetComponent<AudioSource>();
        sound.Play();
    }

    void SetCountText()
    {
        scoreText.text = "Score: " + scoreUp.ToString() + " : " + scoreDown.ToString();
        if (scoreUp >= 5)
        {
            winText.text = "You win!";
        }
    }

    void restartGame()
    {
        rgbd.velocity = new Vector3(0,0);
        float rand = Random.Range(-5f, 5f);
        float rand2 = Random.Range(-3f, 3f);
        gameObject.transform.position = new Vector3(rand, rand2);
    }


    void showAd(){
     
        int rand = Random.Range(0,10);
        if (rand > 2)
             return;

#if UNITY_ANDROID || UNITY_IOS || UNITY_WP8
        if( Advertisement.IsReady()){
            Advertisement.Show();
        }
#endif
    }
}
