using UnityEngine;

public class GameRailManagerLimit : MonoBehaviour
{
    private GameRailManager parent;
    private int trainsInside;

    private void Start()
    {
        parent = transform.parent.GetComponent<GameRailManager>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Train")
        {
            // While a train is inside this trigger, the parent rail cannot switch path, so a track
            // never changes under a passing train. Trains inside are counted, as two can overlap it.
            trainsInside++;
            parent.canChangeRailPath = false;
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Train")
        {
            trainsInside--;
            parent.canChangeRailPath = trainsInside == 0;
        }
    }
}
