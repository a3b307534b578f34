/*
 * Flowgraph node that, when Start fires, passes its EventName and LevelName input values to the
 * shared event manager and then fires OnStart.
 */
using CryEngine;
using CryEngine.Flowgraph;
using CryEngine.Initialization;
using CryGameCode.GameRules.Events;

namespace CryGameCode.GameRules.Events.FlowNodes
{
	[FlowNode(Category = "Game")]
	public class StartEvent : FlowNode
	{
		[Port]
		public void Start()
		{
			EventManager.Instance.StartEvent(GetPortValue<string>(EventName), GetPortValue<string>(LevelName));

			OnStart.Activate();
		}

		/// <summary>
		/// Bodies are empty; values are read through GetPortValue in Start.
		/// </summary>
		[Port]
		public void EventName(string name) { }

		[Port]
		public void LevelName(string name) { }

		[Port]
		public OutputPort OnStart { get; set; }
	}
}
