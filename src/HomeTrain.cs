/*
 * Swaps the sprite on the first child's SpriteRenderer for a random headSprite entry whenever
 * RandomizeTrain is called after Start.
 */
using UnityEngine;

public class HomeTrain : MonoBehaviour
{
    SpriteRenderer trainHead;

    [SerializeField] private Sprite[] headSprite;

    private void Start() 
    {
        trainHead = transform.GetChild(0).GetComponent<SpriteRenderer>();
    }

    private void Update() 
    {
    }

    public void RandomizeTrain()
    {
        int random = Random.Range(0, headSprite.Length);
        trainHead.sprite = headSprite[random];
    }
}
