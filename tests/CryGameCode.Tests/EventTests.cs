/*
 * Checks the event system. Level `Events.xml` elements become event entities, and the `events_get`
 * and `event_start` console commands list and start them. `EventManager` starts, queues and resets
 * events, and Descent races are driven by their start and end triggers and shown on the HUD. The
 * `StartEvent` and `PlayerStatus` flow nodes are checked as well. Levels come from `StartGame`
 * with XML snippets such as `Race`. Results are read from the captured console `Log`, from
 * `NativeSide` flags and from entity lookups, with frames run where a removal or deferred work
 * must take effect.
 */
using System.Linq;
using CryEngine;
using CryGameCode.GameRules.Events;
using CryGameCode.GameRules.Events.FlowNodes;
using CryGameCode.GameRules.FlowNodes;
using Xunit;

namespace CryGameCode.Tests
{
    public class EventTests : GameTest
    {
        [Fact]
        public void EventsAreListedAndStartedFromTheConsole()
        {
            var actor = StartGame("Slopes", Race);
            Host.Execute("events_get");
            Assert.Contains("Name: $1North Face Type: $2Descent", Log);

            Host.Execute("event_start North Face");
            // `Single` also proves that exactly one event was started.
            var race = EventManager.Instance.GetStartedEvents().Single();
            Assert.Equal("North Face", race.Name);
            Assert.Same(race, EventManager.Instance.GetPlayerEvent(actor));
            // Starting a race moves the player onto its `Start` trigger.
            Assert.Equal(Entity.Find("Start").Position, actor.Position);
        }

        [Fact]
        public void EventStartLogsAMissingOrUnknownName()
        {
            StartGame("Slopes", Race);
            // A missing name and an unknown name each only log, and nothing is started.
            Host.Execute("event_start");
            Assert.Contains("[event_start]: Argument #1 Event name was not supplied", Log);
            Host.Execute("event_start North");
            Assert.Contains("Could not find event named 'North'", Log);
            Assert.Empty(EventManager.Instance.GetStartedEvents());
        }

        [Fact]
        public void LoadingSkipsUnknownElementsAndWarnsWithoutEventsXml()
        {
            // The unknown `Slalom` element is skipped with a message while the `Race` element
            // after it still loads.
            StartGame("Slopes", "<Slalom name=\"Gates\"/>", Race);
            Assert.Contains("Could not find event that matches element Slalom", Log);
            Assert.NotNull(Entity.Find("North Face"));

            // With no events given, `LoadLevel` deletes `Events.xml`, so the level loads with a
            // warning and no `Event` entities.
            StartGame("Flats");
            Assert.Contains("[Warning] Could not locate Events.xml for level Flats!", Log);
            Assert.Empty(Entity.GetByClass<Event>());
        }

        [Fact]
        public void StartEventForAnotherLevelStartsOnceWhenThatLevelsEventsLoad()
        {
            StartGame("Flats");
            // Slopes is not loaded yet. The start is held and applied once Slopes' events load,
            // making that event the player's.
            EventManager.Instance.StartEvent("North Face", "Slopes");
            var actor = StartGame("Slopes", Race);
            Assert.Same(Entity.Find("North Face"), EventManager.Instance.GetPlayerEvent(actor));

            EventManager.Instance.Reset();
            // `Reset` also clears the started list.
            Assert.Empty(EventManager.Instance.GetStartedEvents());
        }

        [Fact]
        public void ResetReplacesEveryEventAndAnEventDestroyedElsewhereLeavesTheList()
        {
            StartGame("Slopes", Race, Race.Replace("North", "South"));
            var north = Entity.Find("North Face");
            var south = Entity.Find("South Face");

            // `Reset` removes the old entities, which is seen after the frame, and creates two
            // fresh Descents with new ids under the same names.
            EventManager.Instance.Reset();
            Host.Frame();
            Assert.Null(Entity.Get(north.Id));
            Assert.Null(Entity.Get(south.Id));
            Assert.Equal(2, Entity.GetByClass<Descent>().Count());

            // Removing the event elsewhere, then running a frame, drops it from the manager. A
            // later start then finds nothing and warns.
            Entity.Find("South Face").Remove();
            Host.Frame();
            EventManager.Instance.StartEvent("South Face", "Slopes");
            Assert.Contains("[Warning] Failed to find event South Face for level Slopes", Log);
        }

        [Fact]
        public void DescentRunsFromItsStartToItsEndTrigger()
        {
            var actor = StartGame("Slopes", Race);
            Host.Execute("event_start North Face");
            // The race HUD shows as soon as the race starts. The objective marker appears only
            // after a frame, placed on the `End` trigger.
            Assert.True(NativeSide.RaceHudShown);
            Host.Frame();
            Assert.True(NativeSide.ObjectiveMarkerShown);
            Assert.Equal(Entity.Find("End").Position, NativeSide.ObjectiveMarkerPosition);

            // The player entering `End` ends the race. The HUD and marker hide, and one ended
            // event is reported with `true`.
            Host.EnterArea(Entity.Find("End"), actor, 1);
            Assert.False(NativeSide.RaceHudShown);
            Assert.False(NativeSide.ObjectiveMarkerShown);
            Assert.Equal(new[] { true }, NativeSide.EndedEvents);

            var status = new PlayerStatus { TargetEntity = actor };
            // After the race ends, the player is no longer in an event, so only `InEvent` fires,
            // with false.
            status.ActivateInput("Get");
            Assert.Equal(new[] { Fired("InEvent", false) }, status.Fired);
        }

        [Fact]
        public void DescentWithoutBothTriggersLogsAndIsRemoved()
        {
            // A Descent with only a start trigger logs on creation and is gone after a frame, so
            // starting it by name fails.
            StartGame("Slopes", "<Descent name=\"Half\"><Entity name=\"Start\" type=\"start\"/></Descent>");
            Assert.Contains("Event Half of type Descent was created without valid start and end triggers", Log);
            Host.Frame();
            Host.Execute("event_start Half");
            Assert.Contains("Could not find event named 'Half'", Log);

            // A queued start reaches the event before its removal takes effect.
            EventManager.Instance.StartEvent("Tail", "Flats");
            StartGame("Flats", "<Descent name=\"Tail\"><Entity name=\"End\" type=\"end\"/></Descent>");
            // Although the start was queued for Tail before it loaded, the event lacks a start
            // trigger: no race ends and no HUD shows.
            Host.Frame();
            Assert.Empty(NativeSide.EndedEvents);
            Assert.False(NativeSide.RaceHudShown);
        }

        [Fact]
        public void OnlyTheLocalPlayerEndsARaceThatIsRunning()
        {
            var actor = StartGame("Slopes", Race);
            var end = Entity.Find("End");
            // Reaching `End` before the race starts ends nothing. While the race runs, a
            // non-player entity entering also ends nothing and the HUD stays up.
            Host.EnterArea(end, actor, 1);
            Host.Execute("event_start North Face");
            Host.EnterArea(end, Host.Spawn("Entity", "Rock", Vec3.Zero), 1);
            Assert.Empty(NativeSide.EndedEvents);
            Assert.True(NativeSide.RaceHudShown);

            // A removed race no longer listens to its end trigger.
            Entity.Find("North Face").Remove();
            Host.Frame();
            // The player now reaches `End`, yet no race ends.
            Host.EnterArea(end, actor, 1);
            Assert.Empty(NativeSide.EndedEvents);
        }

        [Fact]
        public void StartEventNodeStartsTheNamedEventAndAlwaysFiresOnStart()
        {
            var actor = StartGame("Slopes", Race);
            var node = new StartEvent();
            // The level name is passed through as given, so the warning quotes `slopes` in lower
            // case.
            node.ActivateInput("EventName", "Nowhere");
            node.ActivateInput("LevelName", "slopes");
            node.ActivateInput("Start");
            Assert.Contains("[Warning] Failed to find event Nowhere for level slopes", Log);

            node.ActivateInput("EventName", "North Face");
            node.ActivateInput("Start");
            Assert.Same(Entity.Find("North Face"), EventManager.Instance.GetPlayerEvent(actor));
            // `OnStart` fires with no value both after the failed start and after the successful
            // one.
            Assert.Equal(new[] { Fired("OnStart", null), Fired("OnStart", null) }, node.Fired);
        }

        [Fact]
        public void PlayerStatusReportsTheEventOfAnActorTarget()
        {
            var actor = StartGame("Slopes", Race);
            Host.Execute("event_start North Face");
            var status = new PlayerStatus { TargetEntity = actor };
            status.ActivateInput("Get");
            // For a player in an event, `EventName` fires before `InEvent`, which is true.
            Assert.Equal(new[] { Fired("EventName", "North Face"), Fired("InEvent", true) }, status.Fired);

            var trigger = new PlayerStatus { TargetEntity = Entity.Find("Start") };
            trigger.ActivateInput("Get");
            // A target that is not a player in an event fires only `InEvent`, with false.
            Assert.Equal(new[] { Fired("InEvent", false) }, trigger.Fired);
        }
    }
}
