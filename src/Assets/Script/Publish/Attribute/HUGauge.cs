/*
 * Shows a fill gauge by cropping a source sprite to a fraction of its width or height and moving
 * an optional cursor object to the fill edge. Update compares the public SpriteGauge and
 * CurrentGauge fields with cached copies and rebuilds the sprite only when the fill value changes.
 * Crop makes a new sprite from the source texture, destroys the previous crop and resizes the
 * Image to it. Exceptions in either method are logged, not thrown.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUGauge : MonoBehaviour
{
    public Image imgGauge;
    public bool IsHorizontal = true;
    public float CurrentGauge = 0.5f; //게이지의 퍼센티지 표시
    public Sprite SpriteGauge;
    public GameObject ObjectCursor;
    public bool IsInverse = false;
    /// <summary>
    /// Last applied fill value; it starts at -1 so the first Update always crops, because
    /// CurrentGauge is clamped into 0..1.
    /// </summary>
    float m_fCurrentGauge = -1;
    Sprite m_sprCurGaugeSprite;
    Sprite m_sprCropOrigin;
    Sprite m_sprCropped;

	// Update is called once per frame
	void Update ()
    {
        try
        {
            if (SpriteGauge != null && m_sprCurGaugeSprite != SpriteGauge)
            {
                m_sprCurGaugeSprite = SpriteGauge;
                imgGauge.sprite = SpriteGauge;
            }
            if (m_fCurrentGauge != CurrentGauge) // 게이지 퍼센티지가 바뀌면 게이지 스프라이트 상태 갱신
            {
                // The clamped value is written back to the public field, so 1.3 becomes 1 and -0.2
                // becomes 0.
                CurrentGauge = CurrentGauge < 0 ? 0 : CurrentGauge;
                CurrentGauge = CurrentGauge > 1 ? 1 : CurrentGauge;
                // If the crop would be 1 pixel wide or less, the image is hidden instead of built;
                // for a 200-pixel texture the fill must be above 0.005.
                if (CurrentGauge * SpriteGauge.texture.width > 1)
                {
                    if (IsHorizontal)
                    {
                        // Keeps the part of the texture starting at x = 0; a pivot x of 0 or 1
                        // picks which edge stays put while the width changes.
                        Crop(new Rect(0, 0, CurrentGauge, 1), SpriteGauge, new Vector2(IsInverse == false ? 0.0f : 1.0f, 0.5f));
                        if (ObjectCursor != null)
                        {
                            // Cursor x is texture width / 100 times the fill; a 400-pixel texture
                            // at 0.25 gives (400 / 100) * 0.25 = 1.0.
                            float CursorPosX = ((float)SpriteGauge.texture.width / 100.0f) * CurrentGauge;
                            ObjectCursor.transform.localPosition = new Vector3(CursorPosX, ObjectCursor.transform.localPosition.y, ObjectCursor.transform.localPosition.z);
                        }
                    }
                    else
                    {
                        // Vertical mode keeps the bottom part of the texture, with the pivot at
                        // the bottom centre.
                        Crop(new Rect(0, 0, 1, CurrentGauge), SpriteGauge, new Vector2(0.5f, 0));
                        if (ObjectCursor != null)
                        {
                            float CursorPosY = ((float)SpriteGauge.texture.height / 100.0f) * CurrentGauge;
                            ObjectCursor.transform.localPosition = new Vector3(ObjectCursor.transform.localPosition.x, CursorPosY, ObjectCursor.transform.localPosition.z);
                        }
                    }
                    imgGauge.enabled = true;
                }
                else
                {
                    imgGauge.enabled = false;
                }

                // The cache is updated only after a successful pass, so a frame that throws is
                // retried on the next frame.
                m_fCurrentGauge = CurrentGauge;
            }
        }
        catch (System.Exception stException)
        {
            Debug.Log(stException.ToString());
        }
    }

    /// <summary>
    /// a_rcRect is in 0..1 texture fractions. The source is the given sprite, else the one
    /// remembered from an earlier call, else the current image sprite.
    /// </summary>
    public void Crop(Rect a_rcRect, Sprite a_sprCropOrigin, Vector2 a_vtPivot)
    {
        try
        {
            // A rect failing these checks leaves the current sprite in place.
            if (imgGauge.sprite == null || a_rcRect.width < 0 || a_rcRect.height < 0 || a_rcRect.x > 1 || a_rcRect.y > 1)
                return;
            if (a_sprCropOrigin != null)
                m_sprCropOrigin = a_sprCropOrigin;
            else if (m_sprCropOrigin == null)
                m_sprCropOrigin = imgGauge.sprite;
            // For a 200x40 texture, (0, 0, 0.5, 1) becomes the pixel rect (0, 0, 100, 40).
            Rect ReRect = new Rect(a_rcRect.x * m_sprCropOrigin.texture.width, a_rcRect.y * m_sprCropOrigin.texture.height, a_rcRect.width * m_sprCropOrigin.texture.width, a_rcRect.height * m_sprCropOrigin.texture.height);
            imgGauge.sprite = Sprite.Create(m_sprCropOrigin.texture, ReRect, a_vtPivot);
            // The previous crop is destroyed only after the new one is assigned, so each call
            // leaves one live cropped sprite.
            if (m_sprCropped != null)
                Destroy(m_sprCropped);
            m_sprCropped = imgGauge.sprite;
            // Resizing the Image to the cropped pixel size is what makes the gauge look shorter or
            // longer.
            imgGauge.SetNativeSize();
        }
        catch (System.Exception stException)
        {
            Debug.Log(stException.ToString());
        }
    }
}
