/*
 * Shows the PlayerPrefs Highscore value in this text, re-read every frame so a new value appears
 * at once.
 */
using UnityEngine;
using TMPro;

public class GetHighscore : MonoBehaviour
{
    private TextMeshProUGUI txt;

    private void Start() 
    {
        txt = GetComponent<TextMeshProUGUI>();
        txt.text = "Highscore : " + PlayerPrefs.GetInt("Highscore");
    }

    private void Update() 
    {
        txt.text = "Highscore : " + PlayerPrefs.GetInt("Highscore");
    }
}
