using UnityEngine;

public class GameRailManagerLimit : MonoBehaviour
{
    private GameRailManager parent;

    private void Start()
    {
        parent = transform.parent.GetComponent<GameRailManager>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Train")
        {
            // While a train is inside this trigger, the parent rail cannot switch path, so a track
            // never changes under a passing train.
            parent.canChangeRailPath = false;
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Train")
        {
            parent.canChangeRailPath = true;
        }
    }
}
