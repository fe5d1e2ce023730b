/*
 * Moves one train and scores it at a station. Update slides it along its local up axis, or orbits
 * it around rotateCentre while isCurving is set; a Belok_Begin trigger sets the pivot and turn
 * side, and a Belok_End trigger snaps the heading and ends the curve. A Stasiun hit updates the
 * GameTrainManager.instance counters, plays a sound through LevelPass.singleton and destroys the
 * train.
 */
using UnityEngine;

public class GameTrain : MonoBehaviour
{
    private Transform rotateCentre;
    public float curvingSpeed;
    public float straightSpeed;
    public int trainIndex;
    public float progress;
    private bool isCurving;
    public bool turnRight;
    LevelPass LP;

    private void Start()
    {
        LP = LevelPass.singleton;
        isCurving = false;
        turnRight = false;
        if(LP.IsSound) LP.audio.PlayOneShot(LP.whistleSfx, .6f);
    }

    private void Update()
    {
        if(isCurving)
        {
            if(turnRight)
            {
                // A negative angle about the z axis turns clockwise in the 2D view, which is a
                // right turn.
                transform.RotateAround(rotateCentre.position, Vector3.forward, -curvingSpeed * Time.deltaTime);
            }else
            {
                transform.RotateAround(rotateCentre.position, Vector3.forward, curvingSpeed * Time.deltaTime);
            }
        }else
        {
            transform.Translate(Vector2.up * Time.deltaTime * straightSpeed);
        }

        // Mutes this train's own AudioSource while the game is paused and restores it to 0.06
        // otherwise.
        if (Time.timeScale == 0)
        {
            GetComponent<AudioSource>().volume = 0f;
        }
        else
        {
            GetComponent<AudioSource>().volume = .06f;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision) 
    {
        if(collision.gameObject.tag == "Belok_Begin")
        {
            // The pivot is the first child of the curve piece that owns this trigger.
            rotateCentre = collision.transform.parent.GetChild(0).transform;

            if(collision.transform.parent.tag == "Belok_Kanan")
            {
                turnRight = true;
            }

            isCurving = true;
        }

        if(collision.gameObject.tag == "Belok_End")
        {
            // Snaps the drift left by frame-based rotation to an exact quarter turn, so a z of
            // 92.4 becomes 90; anything outside the three windows, including values near 0 or 360,
            // becomes 0 and also clears y.
            if (transform.rotation.eulerAngles.z > 70f && transform.rotation.eulerAngles.z < 110f)
            {
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 90f);
            }
            else if (transform.rotation.eulerAngles.z > 160f && transform.rotation.eulerAngles.z < 200f)
            {
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 180f);
            }
            else if (transform.rotation.eulerAngles.z > 250f && transform.rotation.eulerAngles.z < 290f)
            {
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 270f);
            }
            else
            {
                transform.eulerAngles = new Vector3(0, 0, 0f);
            }

            isCurving = false;
            turnRight = false;
        }

         if(collision.gameObject.tag == "Stasiun")
        {
            GameTrainManager.instance.trainArrived++;
            GameStation station = collision.gameObject.GetComponent<GameStation>();
            // A match counts as correct; otherwise a life is taken, the station blinks, and on
            // level 14 three is added to the timer.
            if(trainIndex == station.stationIndex)
            {
                GameTrainManager.instance.correctTrainCount++;
                if(LP.IsSound) LP.audio.PlayOneShot(LP.rightSfx, 1f);
            }else
            {
                GameTrainManager.instance.nyawaCount --;
                collision.gameObject.GetComponent<GameStation>().BlinkRed();
                GameTrainManager.instance.wrongTrainCount++;
                if(LP.IsSound) LP.audio.PlayOneShot(LP.wrongSfx, 1f);
                if(GameTrainManager.instance.level == 14)
                {
                    GameTrainManager.instance.timer += 3;
                }
            }
            Destroy(this.gameObject);
        }
    }
}
