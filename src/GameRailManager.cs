/*
 * Switches a junction between two rail path objects on each click and plays a click sound when
 * LevelPass reports sound on. Clicks do nothing while the train manager is paused. In tutorial
 * mode each click also restarts the GameTutorialTwo timer. The first click after `once` is armed
 * adds one second to that timer, which is how the tutorial moves past a paused step.
 */
using UnityEngine;

public class GameRailManager : MonoBehaviour
{

    /*------------------- DECLARATIONS -------------------*/
    public bool canChangeRailPath = true;
    [SerializeField] GameObject[] railPaths;
    int railPathIndex;
    [SerializeField] bool isTutorial;
    [SerializeField] GameTutorialTwo gameTutorialTwo;
    LevelPass LP;
    [HideInInspector] public bool once = true;

    /*------------------- START -------------------*/
    void Start()
    {
        LP = LevelPass.singleton;
        railPathIndex = 0;
        canChangeRailPath = true;
        // Index 0 starts shown and index 1 hidden, so railPaths needs at least two entries.
        railPaths[0].SetActive(true);
        railPaths[1].SetActive(false);
    }

    /*------------------- UPDATE -------------------*/
    void Update()
    {
        
    }

    /*------------------- METHODS -------------------*/

    void OnMouseDown(){
        if(!GameTrainManager.instance.isPaused){
            if (canChangeRailPath){
                LP = LevelPass.singleton;
                if(LP != null && LP.IsSound){
                    LP.audio.PlayOneShot(LP.clickSfx, 1);
                }
                railPaths[railPathIndex].SetActive(false);
                // Any index other than 0 flips back to 0.
                if(railPathIndex == 0){railPathIndex = 1;}
                else {railPathIndex = 0;}
                railPaths[railPathIndex].SetActive(true);
            }
            if(isTutorial){
                gameTutorialTwo.timerWalk = true;
                if(once){
                    gameTutorialTwo.timer ++;
                    once = false;
                }
            }
        }
    }

}
