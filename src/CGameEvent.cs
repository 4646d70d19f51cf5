/*
 * A fixed message passed to observers: an event type plus a name string.
 */
using System;
using UnityEngine;

public class CGameEvent
{
	public readonly GameEventType EventType;
	public readonly String Name;

	public CGameEvent(GameEventType eventType, String name)
	{
		EventType = eventType;
		Name = name;
	}
}
