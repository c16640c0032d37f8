/*
 * Handles menu button choices: "Exit" quits, and any other name stores a player count in
 * PlayerPrefs under "NumPlayers" and then loads a game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour {

    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
        
    }

    public void StartScene(string sceneName)
    {
        if (sceneName.Equals("Exit"))
        {
            Application.Quit();
            return;
        }

        int numPlayers = 1;
        // Only "OnePlayer" gives 1; every other name gives 2, which Complete3PlayersController
        // reads as two human players.
        if (sceneName.Equals("OnePlayer")) {
            numPlayers = 1;
            sceneName = "TwoPlayers";
        }
        else {
            numPlayers = 2;
            sceneName = "NewScene";
        }
        PlayerPrefs.SetInt("NumPlayers", numPlayers);
        Debug.Log("Zaczynamy scene");
        
        sceneName = "TwoPlayers";
        SceneManager.LoadScene(sceneName);
        Debug.Log("Zaladowane");
    }
}
