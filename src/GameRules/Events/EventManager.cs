/*
 * Loads the current level's game events from its Events.xml, spawns one entity per element whose
 * name matches an Event type in this assembly, and tracks them in a list. A shared instance is
 * created by the static constructor, and construction also registers console commands to list and
 * start events. StartEvent activates an event at once when the named level is current; otherwise
 * it stores the name, which the next ActivateEventsForLevel tries after spawning and then clears.
 * Reset removes all tracked events before optionally loading the current level's set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using CryEngine;
using CryEngine.Extensions;
using CryEngine.Utilities;

namespace CryGameCode.GameRules.Events
{
	/// <summary>
	/// Keeps track of \ref CryGameCode.GameRules.Events.Event classes
	/// </summary>
	public class EventManager
	{
		static EventManager()
		{
			EventManager.Instance = new EventManager();
		}

		public EventManager()
		{
			// Unregistering first stops a second construction from registering the same command
			// name twice.
			ConsoleCommand.Unregister("events_get");
			ConsoleCommand.Register("events_get", x =>
			{
				if (Events == null)
					return;
							  
				Debug.LogAlways("-------------------------------");
						
				foreach (var @event in Events)
				{
					Debug.LogAlways("Name: $1{0} Type: $2{1}", @event.Name, @event.GetType().Name);
				}
						
				Debug.LogAlways("-------------------------------");
			});

			ConsoleCommand.Unregister("event_start");
			ConsoleCommand.Register("event_start", x =>
			{
				if (Events == null)
					return;

				if (x.Args == null || x.Args.Length == 0)
				{
					Debug.LogAlways("[event_start]: Argument #1 Event name was not supplied");
					return;
				}

				// Joins all arguments with single spaces so names containing spaces can be typed,
				// e.g. args Race and One give "Race One " before the trailing space is cut.
				var eventName = "";
				foreach (var s in x.Args)
					eventName += s + " ";
				eventName = eventName.Remove((eventName.Length - 1)); // Remove excess space

				var event_ = Events.FirstOrDefault(e => e.Name == eventName);
				if (event_ == null)
				{
					Debug.LogAlways("Could not find event named '{0}'", eventName);
					return;						
				}

				event_.Activate(Actor.LocalClient);
			});

			Events = new List<Event>();
		}

		/// <summary>
		/// Resets the event manager, removing all the events. 
		/// </summary>
		/// <param name="activateEvents">If true, all events for the current level will be activated</param>
		public void Reset(bool activateEvents = true)
		{
			// Each event is removed from the world before RemoveAll drops it, since the predicate
			// always returns true.
			Events.RemoveAll(x =>
			{
				x.Remove();
				return true;
			});

			if (activateEvents)
			{
				var level = Level.Current;
				if (level != null)
					ActivateEventsForLevel(level.Name);
			}
		}

		private void ActivateEventsForLevel(string levelName)
		{
			// Resolves to GameFolder/Levels/<levelName>/Events.xml.
			var eventXml = Path.Combine(CryPak.GameFolder, "Levels", levelName, "Events.xml");
			if (!File.Exists(eventXml))
			{
				Debug.LogWarning("Could not locate Events.xml for level {0}!", levelName);
				return;
			}

			var eventsElement = XDocument.Load(eventXml).Element("Events");
			
			// Candidates are all types in this assembly implementing Event; each child element's
			// local name selects the type with that simple name, e.g. an element RaceEvent picks
			// type RaceEvent.
			var eventTypes =
				Assembly.GetExecutingAssembly().GetTypes().Where(x => x.Implements<Event>());

			foreach (var eventElement in eventsElement.Elements())
			{
				var eventType = eventTypes.FirstOrDefault(x => x.Name == eventElement.Name);
				if (eventType == null)
				{
					Debug.LogAlways("Could not find event that matches element {0}", eventElement.Name);
					continue;
				}
				
				var name = eventElement.Attribute("name");
				// Without a name attribute the type name is used, so two unnamed elements of one
				// type share a name and lookups by name find the first.
				var eventName = name != null ? name.Value : eventType.Name;

				var startedEvent = (Entity.Spawn(eventName, eventType, null, null, null, true, EntityFlags.Unremovable, eventElement) as Event);
				// Keeps the list from holding events that get destroyed elsewhere.
				startedEvent.OnDestroyed += OnEventDestroyed;
				Events.Add(startedEvent);
			}

			// The queued name is tried once here, then cleared whether or not it was found.
			if (m_queuedEvent != null)
			{
				var event_ = Events.FirstOrDefault(x => x.Name == m_queuedEvent);
				if (event_ == null)
				{
					Debug.LogWarning("Failed to find queued event {0}", m_queuedEvent);
				}
				else
					event_.Activate(Actor.LocalClient);

				m_queuedEvent = null;
			}
		}
		
		/// <summary>
		/// Starts an event registered to current level
		/// </summary>
		/// <param name="eventName">Name of the event to start</param>
		/// <param name="levelName">Name of the event's level</param>
		public void StartEvent(string eventName, string levelName)
		{
			var level = Level.Current;
			// Level names compare ignoring case. If no level is loaded or another is, the name is
			// queued; only the latest call survives, and it is tried when the next level's events
			// load, whatever that level's name.
			if (level != null && level.Name.Equals(levelName, StringComparison.CurrentCultureIgnoreCase))
			{
				var event_ = Events.FirstOrDefault(x => x.Name == eventName);
				if (event_ == null)
				{
					Debug.LogWarning("Failed to find event {0} for level {1}", eventName, levelName);
				}
				else
					event_.Activate(Actor.LocalClient);
			}
			else
				m_queuedEvent = eventName;
		}

		/// <summary>
		/// Gets all the currently started events
		/// </summary>
		/// <returns>Enumerable of started events</returns>
		public IEnumerable<Event> GetStartedEvents()
		{
			foreach(var gameEvent in Events)
			{
				if (gameEvent.Active)
					yield return gameEvent;
			}
		}

		public Event GetPlayerEvent(ActorBase actor)
		{
			// Returns the first active event whose participants include the actor, or null.
			return Events.FirstOrDefault(x => x.Active && x.GetParticipatingActors().Contains(actor));
		}

		private void OnEventDestroyed(CryScriptInstance scriptInstance)
		{
			// List.Remove does nothing if the instance is not tracked.
			Events.Remove(scriptInstance as Event);
		}

		public static EventManager Instance { get; private set; }

		private List<Event> Events { get; set; }

		/// <summary>
		/// Name of an event waiting for a level's events to load; null when nothing is waiting.
		/// </summary>
		private string m_queuedEvent = null;
	}
}
