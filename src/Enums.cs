using UnityEngine;


//Actual enums begin here
/// <summary>
/// Which direction traffic may go through an intersection; Block stops it.
/// </summary>
public enum TrafficDirection
{
	Horizontal = 0,   // East-West pointing
	Vertical = 1,  // North-South pointing
	Block = 2   // Horizontal and Vertical both restricted, Disaster assumed.
}

/// <summary>
/// Every Add type has a Remove type; the crim events have none.
/// </summary>
public enum UIEventType
{
    BlockedIntersection,
    RemoveBlockedIntersection,
    AngryCars,
    RemoveAngryCars,
    CapturedCrim,
    EnteringCrim,
    EscapedCrim
}
