/*
 * Plays a hop for the dice player. JumpAnimation queues the shadow scaling from 1.0 toward 0.8 and
 * back, while the player moves up to 0.5 and back to 0. Each step uses 0.25 as its timing
 * argument.
 */
using UnityEngine;

public class DicePlayer : MonoBehaviour {

	public HTranslateAnimation AniTransThis;
	public HTranslateAnimation AniTransPlayer;
	public HScaleAnimation AniScaleShadow;

	public void JumpAnimation()
	{
		AniScaleShadow.AddScaleAnimation(1.0f, 1.0f, 0.8f, 0.25f, 0.0f, null);
		AniScaleShadow.AddScaleAnimation(0.8f, 0.8f, 1.0f, 0.25f, 0.0f, null);
		AniTransPlayer.AddGotoAnimation (0f, 0.5f, 0.25f, true,0,0,null);
		AniTransPlayer.AddGotoAnimation (0f, 0, 0.25f, true,0,0,null);

	}
}
