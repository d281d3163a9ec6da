/*
 * Once at Start, multiplies the world x scale by 16/9 divided by the screen's height/width ratio.
 */
using UnityEngine;

public class UIResizeToFullscreen : MonoBehaviour
{
    void Start()
    {
        float targetrRatio = 16f / 9f; //사이드바가 표시되지 않아야 하는 가로,세로 비율
        float screenRatio = Screen.height / (float)Screen.width;

        // World (lossy) scale values are written into localScale, so any parent scale is applied
        // again.
        transform.localScale = new Vector3(transform.lossyScale.x * targetrRatio / screenRatio, transform.lossyScale.y, transform.lossyScale.z);
    }
}
