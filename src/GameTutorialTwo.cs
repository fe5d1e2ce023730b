/*
 * Runs a scripted tutorial from one float timer. Update adds frame time while timerWalk is true
 * and compares the timer against fixed thresholds to show hint objects, stop and restart trains by
 * zeroing and restoring straightSpeed, toggle the junction's collider and sprite, and raise
 * GameTrainManager's trainCountIndex. At two steps it clears timerWalk and waits.
 * GameRailManager's click handler then sets timerWalk again and adds one to the timer, which
 * carries it past the next threshold. tutorialObject must hold at least fifteen entries, with
 * GameTrain components on entries 0, 2 and 4.
 */
using UnityEngine;

public class GameTutorialTwo : MonoBehaviour
{
    /*------------------- DECLARATIONS -------------------*/
    public GameObject[] tutorialObject;
    [SerializeField] GameObject gameRailManager;
    [SerializeField] GameObject trainStation;
    [HideInInspector] public bool timerWalk = true;
    public float timer;
    float curvingSpeedTemp;
    float straightSpeedTemp;
    float tutorial1Timer = 3f;
    float tutorial2Timer = 4f;
    float tutorial3Timer = 11f;
    float tutorial4Timer = 29.3f;
    float tutorial5Timer = 32f;
    float tutorial6Timer = 35f;
    float tutorial7Timer = 36f;
    float tutorial8Timer = 41f;
    float tutorial9Timer = 46f;
    float tutorialTambah1 = 14f;
    float tutorialTambah1End = 17f;
    float tutorialTambah2 = 23.6f;
    float tutorialTambah2End = 26.6f;
    
  
    /*------------------- START -------------------*/
    void Start()
    {
        tutorialObject[0].SetActive(true);
        GameTrainManager.instance.trainCountIndex = 1;
        for (int i = 1;i<tutorialObject.Length;i++){
            tutorialObject[i].SetActive(false);
        }
        gameRailManager.GetComponent<CircleCollider2D>().enabled = false;
        // The speed of train 0 is saved once and later restored to trains 0, 2 and 4 alike.
        straightSpeedTemp = tutorialObject[0].GetComponent<GameTrain>().straightSpeed;
    }

    /*------------------- UPDATE -------------------*/
    void Update()
    {
        if (timerWalk){
            timer += Time.deltaTime;
        }
        // Thresholds are not exclusive: every block whose time has passed runs again each frame in
        // source order, so a later block overrides an earlier one. For example, at 4.5 s the 3 s
        // block zeroes the speed and the 4 s block restores it in the same frame.
        if(timer > tutorial1Timer){
            if(tutorialObject[0] != null){
                tutorialObject[0].GetComponent<GameTrain>().straightSpeed = 0;
            }
            tutorialObject[1].SetActive(true);
            tutorialObject[10].SetActive(true);
            // The timer freezes just past 3 s with the collider enabled; a click sets it to about
            // 4.01 s, so the next block releases the train.
            timerWalk = false;
            gameRailManager.GetComponent<CircleCollider2D>().enabled = true;
        }
        if(timer > tutorial2Timer){
            if(tutorialObject[0] != null){
                gameRailManager.GetComponent<SpriteRenderer>().enabled = false;
                tutorialObject[0].GetComponent<GameTrain>().straightSpeed = straightSpeedTemp;
            }
            tutorialObject[1].SetActive(false);
            tutorialObject[10].SetActive(false);
            timerWalk = true;
            gameRailManager.GetComponent<CircleCollider2D>().enabled = false;
        }
        // Entry 2 is checked because a destroyed object compares equal to null in Unity.
        if(timer > tutorial3Timer && tutorialObject[2] != null){
            tutorialObject[2].SetActive(true);
        }
        if(timer > tutorialTambah1){
            if (tutorialObject[2] != null){
                tutorialObject[2].GetComponent<GameTrain>().straightSpeed = 0;
            }
            tutorialObject[8].SetActive(true);
            tutorialObject[11].SetActive(true);
        }
        if(timer > tutorialTambah1End){
            if (tutorialObject[2] != null){
                tutorialObject[2].GetComponent<GameTrain>().straightSpeed = straightSpeedTemp;
            }
            tutorialObject[8].SetActive(false);
            tutorialObject[11].SetActive(false);
        }
        if (timer > tutorialTambah2){
            if (tutorialObject[2] != null){
                tutorialObject[2].GetComponent<GameTrain>().straightSpeed = 0;
            }
            // BlinkRed is called every frame from 23.6 s until the station is destroyed after 26.6
            // s.
            if(trainStation != null){
                trainStation.GetComponent<GameStation>().BlinkRed();
            }
            tutorialObject[9].SetActive(true);
            tutorialObject[12].SetActive(true);
        }
        if(timer > tutorialTambah2End){
            if (tutorialObject[2] != null){
                tutorialObject[2].GetComponent<GameTrain>().straightSpeed = straightSpeedTemp;
            }
            if(trainStation != null){
                Destroy(trainStation);
            }
            tutorialObject[9].SetActive(false);
            tutorialObject[12].SetActive(false);
        }
        if(timer > tutorial4Timer){
            tutorialObject[3].SetActive(true);
            tutorialObject[13].SetActive(true);
        }
        if(timer > tutorial5Timer){
            if (tutorialObject[4] != null){
                gameRailManager.GetComponent<SpriteRenderer>().enabled = true;
                tutorialObject[4].SetActive(true);
            }
            // trainCountIndex rises 1, 2, 3, 4 as the timer passes Start, 32 s, 41 s and 46 s.
            GameTrainManager.instance.trainCountIndex = 2;
            tutorialObject[3].SetActive(false);
            tutorialObject[13].SetActive(false);
            
        }
        if(timer > tutorial6Timer){
            if (tutorialObject[4] != null){
                tutorialObject[4].GetComponent<GameTrain>().straightSpeed = 0;
            }
            tutorialObject[5].SetActive(true);
            tutorialObject[14].SetActive(true);
            timerWalk = false;
            gameRailManager.GetComponent<CircleCollider2D>().enabled = true;
            // Re-arms the click bonus for the second pause at 35 s; a click carries the timer past
            // 36 s, and that block clears once again every frame afterward.
            gameRailManager.GetComponent<GameRailManager>().once = true;
        }
        if(timer > tutorial7Timer){
            if (tutorialObject[4] != null){
                tutorialObject[4].GetComponent<GameTrain>().straightSpeed = straightSpeedTemp;
            }
            tutorialObject[5].SetActive(false);
            tutorialObject[14].SetActive(false);
            timerWalk = true;
            gameRailManager.GetComponent<GameRailManager>().once = false;
        }
        if(timer > tutorial8Timer){
            if (tutorialObject[6] != null){
                tutorialObject[6].SetActive(true);
            }
            GameTrainManager.instance.trainCountIndex = 3;
        }
        if(timer > tutorial9Timer){
            if (tutorialObject[7] != null){
                tutorialObject[7].SetActive(true);
            }
            GameTrainManager.instance.trainCountIndex = 4;
        }
    }
}
