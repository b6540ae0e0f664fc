/*
 * Reads the player's keyboard shortcuts. M toggles the minimap, and F5 and F6 order every wingman
 * to follow or attack and print a matching dialog line. OnPauseGame shows or hides the pause
 * screen and sets the game time scale.
 */
using UnityEngine;
using InControl;

public class PlayerControls : MonoBehaviour
{
    public Transform pausedScreen;
    public Transform minimapRoot;
    public int playerNumber = 1;

    public Fighter[] wingmen;

    FlightController controls;

    // Use this for initialization
    void Start()
    {
        pausedScreen.gameObject.SetActive(false);
        controls = GetComponent<FlightController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.M))
		{
			if (minimapRoot.gameObject.activeSelf)
			{
				OnEnableMap(false);
			}
			else
			{
				OnEnableMap(true);
			}
		}
        //Wingman Commands
        if (Input.GetKeyDown(KeyCode.F5))
        {
            foreach (var item in wingmen)
            {
                Debug.Log("Command: Follow");
                // Commands reach the AI as messages sent down each wingman's hierarchy; Follow
                // passes this object's root transform.
                item.gameObject.BroadcastMessage("OnAICommandFollow", this.transform.root);
            }
            
            Director.Instance.GetComponent<TweenText>().PrintDialog("PORKINS: I got yer wing, boss.", 2);
        }
        else if (Input.GetKeyDown(KeyCode.F6))
        {
            foreach (var item in wingmen)
            {
                Debug.Log("Command: Attack");
                item.gameObject.BroadcastMessage("OnAICommandAttack");
            }
            
            Director.Instance.GetComponent<TweenText>().PrintDialog("PORKINS: Let's vape em!", 2);
        }
    }

    void OnPauseGame(bool paused)
    {
        if (paused)
        {
            pausedScreen.gameObject.SetActive(true);
            // A time scale of zero freezes time-scaled updates and physics until unpausing sets it
            // back to 1.
            Time.timeScale = 0f;
        }
        else
        {
            pausedScreen.gameObject.SetActive(false);
            Time.timeScale = 1f;
        }
    }

    void OnEnableMap(bool show)
    {
        minimapRoot.gameObject.SetActive(show);
    }
}
