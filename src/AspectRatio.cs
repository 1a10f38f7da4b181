using UnityEngine;

public class AspectRatio : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // set the desired aspect ratio (the values in this example are
        // hard-coded for 16:9, but you could make them into public
        // variables instead so you can set them at design time)
        float targetaspect = 16.0f / 9.0f;

        // determine the game window's current aspect ratio
        float windowaspect = (float)Screen.width / (float)Screen.height;

        // current viewport height should be scaled by this amount
        float scaleheight = windowaspect / targetaspect;

        // obtain camera component so we can modify its viewport

        Camera tCamera = GetComponent<Camera>();
        // if scaled height is less than current height, add letterbox
        if (scaleheight < 1.0f)
        {
            // The viewport is centred: a 4:3 window gives scaleheight 0.75, so height is 0.75 and
            // y is 0.125.
            Rect rect = tCamera.rect;

            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f - scaleheight) / 2.0f;

            tCamera.rect = rect;
        }
        else // add pillarbox
        {
            // A wider window gives scaleheight above 1; at 21:9 scalewidth is about 0.76 and x is
            // about 0.12.
            float scalewidth = 1.0f / scaleheight;

            Rect rect = tCamera.rect;

            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;

            tCamera.rect = rect;
        }
    }


}
