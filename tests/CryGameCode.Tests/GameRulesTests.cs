/*
 * Checks the game rules. A connecting client gets a Skier, or a Snowboarder when `pl_skiMode` is
 * 1. Only the server creates the channel-1 actor, only once, and removes it on disconnect.
 * Entering the game and editor reset both rebuild or clear the level's events.
 */
using CryEngine;
using CryGameCode.Actors;
using Xunit;

namespace CryGameCode.Tests
{
    public class GameRulesTests : GameTest
    {
        [Fact]
        public void ConnectingClientGetsASkierOrWithSkiModeOneASnowboarder()
        {
            LoadLevel("Slopes");
            new SinglePlayer().OnClientConnect(1);
            Assert.IsType<Skier>(Actor.LocalClient);

            LoadLevel("Slopes");
            // Setting `pl_skiMode` to 1 from the console turns the new client into a Snowboarder,
            // here under `DeathMatch` rules.
            Host.Execute("pl_skiMode 1");
            new DeathMatch().OnClientConnect(1);
            Assert.IsType<Snowboarder>(Actor.LocalClient);
        }

        [Fact]
        public void OnlyTheServerGivesAChannelOneActorUntilItDisconnects()
        {
            LoadLevel("Slopes");
            var rules = new SinglePlayer();
            // When not the server, connecting creates no actor.
            Game.IsServer = false;
            rules.OnClientConnect(1);
            Assert.Null(Actor.LocalClient);

            Game.IsServer = true;
            rules.OnClientConnect(1);
            var actor = Actor.LocalClient;
            // A second connect on the same channel logs a failure and keeps the first actor.
            rules.OnClientConnect(1);
            Assert.Contains("[SinglePlayer.OnClientConnect] Failed to create the player", Log);
            Assert.Same(actor, Actor.LocalClient);

            // Disconnecting clears the local client and removes its entity.
            rules.OnClientDisconnect(1);
            Assert.Null(Actor.LocalClient);
            Assert.Null(Entity.Get(actor.Id));
        }

        [Fact]
        public void EnteringTheGameAndEditorResetResetTheLevelsEvents()
        {
            var rules = new SinglePlayer();
            LoadLevel("Slopes", Race);
            Connect<Skier>(rules);
            var race = Entity.Find("North Face");
            Assert.NotNull(race);

            // Entering the game replaces the race with a new entity of the same name, which is
            // seen after a frame.
            rules.OnClientEnteredGame(1, Actor.LocalClient.Id, false, false);
            Host.Frame();
            Assert.Null(Entity.Get(race.Id));
            Assert.NotNull(Entity.Find("North Face"));

            // An editor reset with false leaves no `North Face` after a frame.
            rules.OnEditorReset(false);
            Host.Frame();
            Assert.Null(Entity.Find("North Face"));
        }
    }
}
