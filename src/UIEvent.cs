using UnityEngine;

/// <summary>
/// A value type, so every event that is passed along is a copy.
/// </summary>
public struct UIEvent
{
	public UIEventType type;
	//Current position of event
	public Vector3 location;
}
