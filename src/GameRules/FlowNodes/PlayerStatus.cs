/*
 * Flowgraph node that, on Get, searches started events for an active one whose participants
 * include the target entity, outputs its name if found, and then outputs whether one was found.
 */
using System;
using System.Linq;
using CryEngine;
using CryEngine.Flowgraph;
using CryEngine.Initialization;

namespace CryGameCode.GameRules.FlowNodes
{
	/// <summary>
	/// Used to query if a player is in an event, and which one
	/// </summary>
	[FlowNode(Category = "Game", TargetsEntity = true)]
	public class PlayerStatus : FlowNode
	{
		[Port]
		public void Get()
		{
			bool inEvent = false;
			// A missing or non-actor target leaves the result false.
			var actor = TargetEntity as ActorBase;
			if (actor != null)
			{
				var ev = Events.EventManager.Instance.GetStartedEvents().FirstOrDefault(x => x.Active && x.GetParticipatingActors().Contains(actor));
				if (ev != null)
				{
					inEvent = true;
					// Fires only when an event is found, and always before InEvent.
					EventName.Activate(ev.Name);
				}
			}

			InEvent.Activate(inEvent);
		}

		[Port]
		public OutputPort<bool> InEvent { get; set; }

		[Port]
		public OutputPort<string> EventName { get; set; }
	}
}
