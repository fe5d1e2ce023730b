/*
 * Scales a SpriteRenderer's object so its sprite fills the view of an orthographic camera, and can
 * letterbox the main camera to 9:16. Each fit resets the scale to 1. It then takes the world
 * height as orthographicSize times 2 and the world width from the screen's pixel ratio.
 * ChangeSprite runs on enable against Camera.main, while FitCamera and Resize use the object
 * tagged MyCamera. CameraAspectRatio calls FitCamera after it changes that camera's rect.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteFitter : MonoBehaviour
{

    void OnEnable()
    {
        ChangeSprite();
    }

    /// <summary>
    /// Stretches the sprite over the full view: x fills the width and y fills the height
    /// separately, so the image is distorted unless its aspect matches the screen. Without a
    /// SpriteRenderer the scale is left unchanged.
    /// </summary>
    public void ChangeSprite()
    {
        SpriteRenderer spriteRender = GetComponent<SpriteRenderer>();

        if (spriteRender == null)
            return;

        transform.localScale = new Vector3(1, 1, 1);

        float width = spriteRender.sprite.bounds.size.x;
        float height = spriteRender.sprite.bounds.size.y;

        float worldScreenHeight = Camera.main.orthographicSize * 2f;
        // With orthographicSize 5 on a 1080x1920 screen, the height is 10 and the width is
        // 10/1920*1080 = 5.625 world units.
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        Vector3 tempScale = transform.localScale;
        tempScale.x = worldScreenWidth / width;
        transform.localScale = tempScale;

        Vector3 tempScale2 = transform.localScale;
        tempScale2.y = worldScreenHeight / height;
        transform.localScale = tempScale2;
    }

    /// <summary>
    /// Needs a SpriteRenderer and a camera tagged MyCamera. Example with keepAspect: a 2x2 sprite
    /// on the 5.625x10 view gives factors 2.81 and 5, so both axes take 5 and the width overflows
    /// the view.
    /// </summary>
    public void Resize(bool keepAspect=false) {
        SpriteRenderer spriteRender = GetComponent<SpriteRenderer>(); // store the sprite renderer of the game object
        transform.localScale = new Vector3(1, 1, 1); // set the scale to 1
        Camera camera = GameObject.FindWithTag("MyCamera").GetComponent<Camera>();
        // Store value
        float width = spriteRender.sprite.bounds.size.x;
        float height = spriteRender.sprite.bounds.size.y;

        float worldScreenHeight = camera.orthographicSize * 2; // distance required to cover the screen height
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width; // distance required to cover the screen width

        Vector3 tempScale = new Vector3(1,1,1);
        // if the image should keep its aspect ratio
        if(keepAspect) {
            // the larger fill factor goes to both axes, so the image covers the screen unstretched
            if((worldScreenWidth  /width) > (worldScreenHeight / height)) {
                tempScale.x = (worldScreenWidth  /width);
                tempScale.y = tempScale.x;
            }
            else {  // if the height is too small
                tempScale.y = (worldScreenHeight / height);
                tempScale.x = tempScale.y;
            }
        }
        else {
            tempScale.x = (worldScreenWidth  /width); // required width
            tempScale.y = (worldScreenHeight / height); // required height
        }

        transform.localScale = tempScale; // update current scale

    }

    /// <summary>
    /// Sets the main camera's viewport to the largest centred 9:16 area. A 1440x1920 screen (0.75)
    /// is wider, so the width becomes 0.75 at x 0.125. A 1125x2436 screen (about 0.46) is taller,
    /// so the height becomes about 0.82 at y about 0.09.
    /// </summary>
    public void UpdateCrop() {
        Vector2 targetAspect = new Vector2(9,16);
        float currentAspect = (float)Screen.width / (float)Screen.height;

        float targetRatio = targetAspect.x / targetAspect.y;
        float currentRatio = currentAspect;

        if(Mathf.Approximately(currentRatio, targetRatio)) {
            Camera.main.rect = new Rect(0,0,1,1);
        }

        else if(currentRatio > targetRatio) {
            float widthPercent = targetRatio / currentRatio;
            float cropLeft = ((1.0f - widthPercent) / 2);
            Camera.main.rect = new Rect(cropLeft, 0, widthPercent, 1);
        }

        else {
            float heightPercent = currentRatio / targetRatio;
            float cropBottom = (1.0f - heightPercent) / 2;
            Camera.main.rect = new Rect(0, cropBottom, 1, heightPercent);
        }
    }

    /// <summary>
    /// Both axes take the height fill factor, so the sprite keeps its aspect and matches the view
    /// height; a sprite 2 units tall under orthographicSize 5 gets scale 5,5.
    /// </summary>
    public void FitCamera() {
        Camera camera = GameObject.FindWithTag("MyCamera").GetComponent<Camera>();
        SpriteRenderer spriteRender = GetComponent<SpriteRenderer>();

        if (spriteRender == null)
            return;

        transform.localScale = new Vector3(1, 1, 1);

        float width = spriteRender.sprite.bounds.size.x;
        float height = spriteRender.sprite.bounds.size.y;

        float worldScreenHeight =  camera.orthographicSize * 2f;
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        Vector3 tempScale = transform.localScale;
        tempScale.x = worldScreenHeight / height;
        transform.localScale = tempScale;

        Vector3 tempScale2 = transform.localScale;
        tempScale2.y = worldScreenHeight / height;
        transform.localScale = tempScale2;
    }
}
