/*
 * Default game rules. They ensure the shared customization manager exists on connect. On the
 * server, they create a Snowboarder or a Skier for each client, depending on pl_skiMode. Entering
 * the game, or resetting in the editor, resets the EventManager singleton.
 */
using CryEngine;
using CryGameCode.Actors;
using CryGameCode.Native;
using CryGameCode.GameRules.Events;

namespace CryGameCode
{
    [GameRules(Default = true)]
    public class SinglePlayer : BaseGameMode
    {
        public override void OnConnect()
        {
            // Null is accepted because the base method never reads the player.
            this.InitCustomizationManager(null);
        }

        public override void OnClientConnect(int channelId, bool isReset = false, string playerName = "Dude")
        {
            if (!Game.IsServer)
                return;

            this.InitCustomizationManager(null);

            SNOWPlayerBase newActor;
            // 1 selects Snowboarder; 0 and any other value fall back to Skier.
            switch(CVar.Get("pl_skiMode").IVal)
            {
                case 1:
                     newActor= Actor.Create<Snowboarder>(channelId, playerName);
                    break;

                case 0:
                default:
                    newActor= Actor.Create<Skier>(channelId, playerName);
                    break;
            }
            
            if (newActor == null)
            {
                // A failure is only logged; the connection proceeds without an actor.
                Debug.LogAlways("[SinglePlayer.OnClientConnect] Failed to create the player. Check the log for errors.");
            }
            
        }

        public override void OnClientDisconnect(int channelId)
        {
            Actor.Remove(channelId);
        }

        public override void OnClientEnteredGame(int channelId, EntityId playerId, bool reset, bool loadingSaveGame)
        {
            EventManager.Instance.Reset(true);
        }

        public override void OnEditorReset(bool enterGameMode)
        {
            EventManager.Instance.Reset(enterGameMode);
        }
    }
}
