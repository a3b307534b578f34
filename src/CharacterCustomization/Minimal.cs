/*
 * Game rules for the character customization scene. On the server, each connecting client gets a
 * CustomizablePlayer. On entering the game, the player is placed at the first SpawnPoint and
 * switched to the main-menu view. The override of InitCustomizationManager also assigns the
 * character definition to the player's Model, which reloads it through Reset.
 */
using System.Linq;
using CryEngine;
using CryGameCode.Entities;

namespace CryGameCode.CharacterCustomization
{
    public class Minimal : BaseGameMode
    {
        public override void OnClientConnect(int channelId, bool isReset = false, string playerName = "Dude")
        {
            if (!Game.IsServer)
                return;

            var player = Actor.Create<CustomizablePlayer>(channelId, playerName);
            if (player == null)
            {
                Debug.Log("[Minimal.OnClientConnect] Failed to create the player. Check the log for errors.", LogType.Message);
                return;
            }

            // The Model is assigned here and again on entering the game, so the player is reset
            // both times.
            InitCustomizationManager(player);
        }

        public override void OnClientDisconnect(int channelId)
        {
            Actor.Remove(channelId);
        }

        public override void OnClientEnteredGame(int channelId, EntityId playerId, bool reset, bool loadingSaveGame)
        {
            var player = Actor.Get<CustomizablePlayer>(playerId);
            if (player == null)
            {
                Debug.LogAlways("[Minimal.OnClientEnteredGame] Failed to get the player. Check the log for errors.");
                return;
            }

            // First() throws if the level contains no SpawnPoint.
            var spawnPoint = Entity.GetByClass<SpawnPoint>().First();
            spawnPoint.Spawn(player);

            player.FrontendState = FrontendState.MainMenu;

            InitCustomizationManager(player);
        }

        protected override string InitCustomizationManager(CustomizablePlayer customizablePlayer)
        {
            var characterDefinition = base.InitCustomizationManager(customizablePlayer);
            customizablePlayer.Model = characterDefinition;

            return characterDefinition;
        }
    }
}
