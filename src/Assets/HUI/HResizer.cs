/*
 * Keeps this object's world scale equal to HCamera.Scale times the per-axis FixedScale factors by
 * adjusting localScale, once in Start and again every frame while ApplyResizer is set. Resize
 * leaves localScale alone when the scales already match.
 */
using UnityEngine;

public class HResizer : MonoBehaviour
{
    public bool ApplyResizer = true;
    public float fDevScreenWidth = 960.0f;
    public float fDevScreenHeight = 540.0f;
    public float FixedScaleX = 1.0f;
    public float FixedScaleY = 1.0f;
    public float FixedScaleZ = 1.0f;

    // Use this for initialization
    void Start()
    {
        if (this.ApplyResizer)
        {
            this.Resize();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame, so turning ApplyResizer off stops further rescaling without undoing
        // earlier changes.
        if (!ApplyResizer) return;

		this.Resize();
    }

    void Resize()
    {
        if (transform.lossyScale.x != HCamera.Scale * FixedScaleX
            || transform.lossyScale.y != HCamera.Scale * FixedScaleY 
            || transform.lossyScale.z != HCamera.Scale * FixedScaleZ)
        {
            // A zero world scale would make the ratios below divide by zero.
            if (transform.lossyScale.x == 0 || transform.lossyScale.y == 0 || transform.lossyScale.z == 0) return;

            // Ratio of target to current world scale. For example, HCamera.Scale 2, FixedScaleX 1
            // and lossyScale.x 4 give 0.5, so localScale.x 1 becomes 0.5.
            float divScale_x = HCamera.Scale / transform.lossyScale.x * FixedScaleX;
            float divScale_y = HCamera.Scale / transform.lossyScale.y * FixedScaleY;
            float divScale_z = HCamera.Scale / transform.lossyScale.z * FixedScaleZ;
            transform.localScale = new Vector3(transform.localScale.x * divScale_x, transform.localScale.y * divScale_y, transform.localScale.z * divScale_z);
        }
    }
}
