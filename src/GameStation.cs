/*
 * Stores a station index and plays its Animator's "blink" trigger whenever BlinkRed is called.
 */
using UnityEngine;

public class GameStation : MonoBehaviour
{
    public int stationIndex;

    private Animator mechanim;

    private void Start()
    {
        mechanim = GetComponent<Animator>();
    }

    public void BlinkRed()
    {
        mechanim.SetTrigger("blink");
    }
}
