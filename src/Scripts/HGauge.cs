/*
 * Shows a fill gauge by cropping SpriteGauge to the CurrentGauge fraction and moving an optional
 * cursor to the fill's edge. Update swaps in a changed gauge sprite, clamps CurrentGauge to 0..1
 * and caches it, so frames with an unchanged value skip the crop.
 */
using UnityEngine;

public class HGauge : HSprite {

	public Sprite		SpriteGauge;
	private Sprite		m_sprCurGaugeSprite;

	public GameObject	ObjectCursor;
	
	public bool			IsInverse = false;
	public bool			IsHorizontal = true;

	public float		CurrentGauge = 0.5f;
	/// <summary>
	/// Starts at -1, outside the clamped range, so the first Update crops for any value from 0 to
	/// 1.
	/// </summary>
	private float		m_fCurrentGauge = -1;
	
	void Update() {
		if(SpriteGauge != null) {
			if(m_sprCurGaugeSprite != SpriteGauge) {
				m_sprCurGaugeSprite = SpriteGauge;

				SpriteRendererObject.sprite = SpriteGauge;
			}
		}
		
		if(m_fCurrentGauge != CurrentGauge) {
			CurrentGauge = CurrentGauge < 0 ? 0 : CurrentGauge;
			CurrentGauge = CurrentGauge > 1 ? 1 : CurrentGauge;

			if(IsHorizontal) {
				Crop(new Rect(0, 0, CurrentGauge, 1), SpriteGauge, new Vector2(IsInverse ? 1 : 0, 0.5f));
				if(ObjectCursor != null) {
					// Texture pixels divided by 100 give local units, so a 256-pixel-wide texture
					// at 0.5 puts the cursor at x 1.28.
					float fX = (SpriteGauge.texture.width / 100.0f) * CurrentGauge;
					ObjectCursor.transform.localPosition = new Vector3(fX, ObjectCursor.transform.localPosition.y, ObjectCursor.transform.localPosition.z);
				}
			} else {
				Crop(new Rect(0, 0, 1, CurrentGauge), SpriteGauge, new Vector2(0.5f, 0));
				if(ObjectCursor != null) {
					float fY = (SpriteGauge.texture.height / 100.0f) * CurrentGauge;
					ObjectCursor.transform.localPosition = new Vector3(ObjectCursor.transform.localPosition.x, fY, ObjectCursor.transform.localPosition.z);
				}
			}

			m_fCurrentGauge = CurrentGauge;
		}
	}
}
