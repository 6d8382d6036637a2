// Stand-in for the EasyTouch gesture package: its static gesture events and the Gesture data; the host raises them.
using System;
using UnityEngine;

public class Gesture
{
	public Vector2 position;
	public Vector2 swipeVector;
	public Vector2 deltaPosition;
	public int touchCount;
	public GameObject pickObject;
	public float deltaPinch;
	public float twoFingerDistance;
	public float twistAngle;
}

public static class EasyTouch
{
	public static event Action<Gesture> On_Drag, On_SimpleTap, On_PinchIn, On_PinchOut, On_Twist, On_Swipe, On_TouchUp;

	/// <summary>Raises the event with that name ("On_Drag", "On_SimpleTap", ...) for its subscribers.</summary>
	public static void Raise(string eventName, Gesture g)
	{
		Action<Gesture> handler;
		switch (eventName)
		{
			case "On_Drag": handler = On_Drag; break;
			case "On_SimpleTap": handler = On_SimpleTap; break;
			case "On_PinchIn": handler = On_PinchIn; break;
			case "On_PinchOut": handler = On_PinchOut; break;
			case "On_Twist": handler = On_Twist; break;
			case "On_Swipe": handler = On_Swipe; break;
			case "On_TouchUp": handler = On_TouchUp; break;
			default: throw new ArgumentException("Unknown EasyTouch event " + eventName);
		}
		if (handler != null) handler(g);
	}
}
