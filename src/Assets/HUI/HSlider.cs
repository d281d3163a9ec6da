/*
 * Places ObjectCursor along one local axis, x when IsHorizontal and y otherwise, at CurrentPos
 * taken as a fraction from MinPos to MaxPos. Update clamps CurrentPos to 0..1 and moves the cursor
 * only when the value changed since it was last applied.
 */
using UnityEngine;

public class HSlider : HObject
{

    public GameObject ObjectCursor;

    public float MinPos;
    public float MaxPos;
    public float CurrentPos;
    public bool IsHorizontal = true;

    /// <summary>
    /// Starts at -1 so the first Update always places the cursor.
    /// </summary>
    private float m_fCurrentPos = -1.0f;
	
    // Update is called once per frame
    void Update()
    {
        if (m_fCurrentPos != CurrentPos)
        {
            // The clamped value is written back, so CurrentPos is never left outside 0..1.
            CurrentPos = CurrentPos < 0.0f ? 0.0f : CurrentPos;
            CurrentPos = CurrentPos > 1.0f ? 1.0f : CurrentPos;

            if (IsHorizontal)
            {
                if (ObjectCursor != null)
                {
                    // Linear interpolation: MinPos -100, MaxPos 100 and CurrentPos 0.25 give -50.
                    float fPos = MinPos + (MaxPos - MinPos) * CurrentPos;
                    ObjectCursor.transform.localPosition = new Vector3(fPos, ObjectCursor.transform.localPosition.y, ObjectCursor.transform.localPosition.z);
                }
            }
            else
            {
                if (ObjectCursor != null)
                {
                    float fPos = MinPos + (MaxPos - MinPos) * CurrentPos;
                    ObjectCursor.transform.localPosition = new Vector3(ObjectCursor.transform.localPosition.x, fPos, ObjectCursor.transform.localPosition.z);
                }
            }
            // Recorded even when ObjectCursor is null, so a cursor assigned later stays put until
            // CurrentPos changes.
            m_fCurrentPos = CurrentPos;
        }
    }
}
