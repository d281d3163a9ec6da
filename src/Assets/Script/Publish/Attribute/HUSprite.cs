/*
 * Adds cropping to HUObject: it rebuilds the Image sprite from a 0..1 rect of a source texture and
 * destroys the previous crop. Unlike the gauge's Crop, it does not catch exceptions or resize the
 * Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUSprite : HUObject
{
    Sprite m_sprCropOrigin;
    Sprite m_sprCropped;

    public void Crop(Rect a_rcRect, Sprite a_sprCropOrigin, Vector2 a_vtPivot)
    {
        if (image.sprite == null || a_rcRect.width < 0 || a_rcRect.height < 0 || a_rcRect.x > 1 || a_rcRect.y > 1)
            return;
        // The source is kept between calls, so repeated crops cut from that source and not from
        // the last crop.
        if (a_sprCropOrigin != null)
            m_sprCropOrigin = a_sprCropOrigin;
        else if (m_sprCropOrigin == null)
            m_sprCropOrigin = image.sprite;
        Rect ReRect = new Rect(a_rcRect.x * m_sprCropOrigin.texture.width, a_rcRect.y * m_sprCropOrigin.texture.height, a_rcRect.width * m_sprCropOrigin.texture.width, a_rcRect.height * m_sprCropOrigin.texture.height);
        image.sprite = Sprite.Create(m_sprCropOrigin.texture, ReRect, a_vtPivot);
        if (m_sprCropped != null)
            Destroy(m_sprCropped);
        m_sprCropped = image.sprite;
    }
}
