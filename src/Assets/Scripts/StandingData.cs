/*
 * Holds one sprite's screen position and its integer order, as filled in by SpritePositionManager.
 */
using UnityEngine;

public class StandingData
{
	public Vector2 Position;
	public int Order;
}
