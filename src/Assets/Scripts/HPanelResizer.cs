/*
 * Keeps the panel's world scale at HCamera.Scale divided by the parent canvas's plane distance,
 * and recomputes the local scale whenever the screen size changes. Start also assigns Camera.main
 * as the canvas camera.
 */
using UnityEngine;

public class HPanelResizer : MonoBehaviour
{
    public bool ApplyResizer = true;

    Canvas canvas;
    RectTransform recttransform;

    public float fDevScreenWidth = 960.0f;
    public float fDevScreenHeight = 540.0f;

    /// <summary>
    /// Screen size last applied. Because it starts at zero, the first Update always resizes.
    /// </summary>
    Vector2 m_vtCurScreenSize = new Vector2(0, 0);

	void Start ()
    {
        canvas = GetComponentInParent<Canvas>();

        recttransform = GetComponent<RectTransform>();

        float fXScale = (float)Screen.width / fDevScreenWidth;
        float fYScale = (float)Screen.height / fDevScreenHeight;

        canvas.worldCamera = Camera.main;
    }

    void Update()
    {
        if (!ApplyResizer)
            return;

        if (m_vtCurScreenSize.x != Screen.width || m_vtCurScreenSize.y != Screen.height)
        {
            Resize();
        }
    }

    void Resize()
    {
        if (canvas != null && recttransform != null)
        {
            // Dividing by lossyScale and multiplying by localScale cancels the parent scale. The
            // world scale therefore becomes HCamera.Scale / planeDistance, for example 2 / 100 =
            // 0.02 on each axis.
            float fXPosScale = ((HCamera.Scale / recttransform.lossyScale.x) / canvas.planeDistance) * recttransform.localScale.x;
            float fYPosScale = ((HCamera.Scale / recttransform.lossyScale.y) / canvas.planeDistance) * recttransform.localScale.y;

            if (recttransform.localScale.x != fXPosScale || recttransform.localScale.y != fYPosScale)
            {
                recttransform.localScale = new Vector3(fXPosScale, fYPosScale, recttransform.localScale.z);
            }
            // The size is recorded only when both canvas and rect exist, so Update retries every
            // frame until they do.
            m_vtCurScreenSize = new Vector2(Screen.width, Screen.height);
        }
    }
}
