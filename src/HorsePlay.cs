/*
 * Drives a sequence of horses through a shared static reachCount that indexes the parallel horse,
 * parkedHorse, destinationArray and arrow arrays. Each frame it points the joystick's axes at the
 * current horse, moves the destination in level3 and level5, shows that horse's arrow when not
 * paused and disables its MoveTowards. Reaching a "destination" trigger parks the horse, hides its
 * arrow and plays an idle animation. It then finishes the level, hands control to the truck in
 * level4, or advances reachCount; GameSetup reads reachCount to pick its arrow.
 */
using UnityEngine;

public class HorsePlay : MonoBehaviour
{
    public GameObject[] horse;
    public GameObject[] parkedHorse;
    public GameObject[] destinationArray;
    public GameObject[] arrow;
    public GameObject destination;
    public GameObject truckDestination; //used at Level 4
    public GameObject joystick;
    /// <summary>
    /// Static, so every instance and GameSetup share one value.
    /// </summary>
    public static int reachCount;

	// Use this for initialization
	void Start () 
    {
        // Each instance's Start sets the shared count back to the first horse.
        reachCount = 0;
	}

	// Update is called once per frame
	void Update () 
    {
        joystick.GetComponent<EasyJoystick>().XAxisTransform = horse[reachCount].transform;
        joystick.GetComponent<EasyJoystick>().YAxisTransform = horse[reachCount].transform;

        if(Application.loadedLevelName == "level3" || Application.loadedLevelName == "level5")
        {
            destination.transform.position = destinationArray[reachCount].transform.position;
        }
        
        if (!GameObject.Find("MainCamera").GetComponent<GameSetup>().pauseActive)
        {
            arrow[reachCount].SetActive(true);
        }
        horse[reachCount].GetComponent<MoveTowards>().enabled = false;
        if (reachCount == horse.Length)
        {
            reachCount = 0;
        }
         Debug.Log("reachCount" + reachCount);
	}

     void OnTriggerEnter(Collider colInfo)
    {
        if (colInfo.gameObject.tag == "destination")
        {
            horse[reachCount].transform.position = parkedHorse[reachCount].transform.position;
            arrow[reachCount].SetActive(false);
            horse[reachCount].animation.CrossFade("Idle03");
            // The finishing horse is chosen by this object's name. In level4, "Horse5" enables the
            // truck destination instead, and any other horse moves the count on to the next entry.
            if ((Application.loadedLevelName == "level3" || Application.loadedLevelName == "level1") && gameObject.name == "Horse3")
            {
                GameObject.Find("MainCamera").GetComponent<GameSetup>().isLevelFinish = true;
            }
            else if(Application.loadedLevelName == "level5" && gameObject.name == "Horse5")
            {
                GameObject.Find("MainCamera").GetComponent<GameSetup>().isLevelFinish = true;
            }
            else if (Application.loadedLevelName == "level4" && gameObject.name == "Horse5")
            {
                truckDestination.SetActive(true);
                destination.SetActive(false);
                GameObject.Find("MainCamera").GetComponent<GameSetup>().switchControl = true;
            }
            else
            {
                reachCount++;
            }
        } 
    }
}
