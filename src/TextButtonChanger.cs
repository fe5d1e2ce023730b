/*
 * Relabels a child text reading "15" as "Endless" with auto sizing; although checked every frame,
 * it only changes the text once.
 */
using UnityEngine;
using TMPro;

public class TextButtonChanger : MonoBehaviour
{
    TextMeshProUGUI text;
    void Start()
    {
        text = GetComponentInChildren<TextMeshProUGUI>();
    }

    void Update()
    {
        if(text.text == "15")
        {
            text.text = "Endless";
            text.enableAutoSizing = true;
        }
    }
}
