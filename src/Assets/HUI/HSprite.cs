/*
 * Crops the sprite shown by SpriteRendererObject to a rectangle given in fractions of the source
 * texture. Each crop builds a new Sprite from a remembered origin sprite's texture and destroys
 * the sprite made by the previous crop.
 */
using UnityEngine;

public class HSprite : HObject
{
    private Sprite m_sprCropOrigin;
    private Sprite m_sprCropped;
	
	/// <summary>
	/// The rectangle is normalized: (0,0,0.5,1) on a 256x128 texture becomes pixels (0,0,128,128).
	/// Reusing the stored origin means repeated crops never compound.
	/// </summary>
	public void Crop(Rect a_rcRect, Sprite a_sprCropOrigin, Vector2 a_vtPivot)
	{
		if (SpriteRendererObject.sprite == null || a_rcRect.width < 0.0f || a_rcRect.height < 0.0f || a_rcRect.x > 1.0f || a_rcRect.y > 1.0f)
        {
            return;
        }

        if (a_sprCropOrigin != null)
        {
            m_sprCropOrigin = a_sprCropOrigin;
        }
        else if (m_sprCropOrigin == null)
        {
            m_sprCropOrigin = SpriteRendererObject.sprite;
        }

        Rect rcNewRect = new Rect( a_rcRect.x * m_sprCropOrigin.texture.width
                                 , a_rcRect.y * m_sprCropOrigin.texture.height
                                 , a_rcRect.width * m_sprCropOrigin.texture.width
                                 , a_rcRect.height * m_sprCropOrigin.texture.height
                                 );

        SpriteRendererObject.sprite = Sprite.Create(m_sprCropOrigin.texture, rcNewRect, a_vtPivot);
        // Destroys only the sprite that the previous Crop created.
        if (m_sprCropped != null)
        {
            Destroy(m_sprCropped);
        }
        m_sprCropped = SpriteRendererObject.sprite;
    }
}
