/*
 * Runs a timed tutorial. It starts with only the first object shown, then pauses that train from 4
 * to 7 seconds while objects 1, 3 and 4 are shown. After 13 seconds it shows object 2 and sets
 * trainCountIndex to 2.
 */
using UnityEngine;

public class GameTutorial : MonoBehaviour
{
    LevelPass LP;
    float tutorial1Timer = 4, tutorial2Timer = 7, tutorial3Timer = 13;
    [SerializeField] private GameObject [] tutorialObject;
    public float timer;
    private float curvingSpeedTemp, straightSpeedTemp;

    private void Start()
    {
        LP = LevelPass.singleton;
        tutorialObject[0].SetActive (true);

        GameTrainManager.instance.trainCountIndex = 1;

        for(int i = 1; i < tutorialObject.Length; i++)
        {
            tutorialObject[i].SetActive(false);
        }

        straightSpeedTemp = tutorialObject[0].GetComponent<GameTrain>().straightSpeed;
    }

    private void Update() 
    {
        timer += Time.deltaTime;

        if (timer  > tutorial1Timer)
        {
            if(tutorialObject[0] != null)
            {
                tutorialObject[0].GetComponent<GameTrain>().straightSpeed = 0f;
            }

            tutorialObject[1].SetActive (true);
            tutorialObject[3].SetActive (true);
            tutorialObject[4].SetActive (true);
        }

        // Once a threshold is passed it stays passed, so after 7 seconds both blocks run every
        // frame and this later one wins; at 8 seconds the speed is zeroed and then restored, and
        // the objects end up hidden.
        if(timer  > tutorial2Timer)
        {
            if(tutorialObject[0] != null)
            {
                tutorialObject[0].GetComponent<GameTrain>().straightSpeed = straightSpeedTemp ;
            }
            
            tutorialObject[1].SetActive (false);
            tutorialObject[3].SetActive (false);
            tutorialObject[4].SetActive (false);
        }

        if(timer  > tutorial3Timer)
        {
            if(tutorialObject[2] != null)
            {
                tutorialObject[2].SetActive(true);
            }
            GameTrainManager.instance.trainCountIndex = 2;
        }
    }
}
