using CryEngine;

namespace CryGameCode
{
    /// <summary>
    /// Callbacks that the engine's native game rules call. Each does nothing here: the game modes
    /// give the behaviour.
    /// </summary>
    public abstract class GameRulesNativeCallbacks
    {
        public virtual void OnConnect() { }

        public virtual void OnClientConnect(int channelId, bool isReset = false, string playerName = "Dude") { }

        public virtual void OnClientDisconnect(int channelId) { }

        public virtual void OnClientEnteredGame(int channelId, EntityId playerId, bool reset, bool loadingSaveGame) { }

        public virtual void OnEditorReset(bool enterGameMode) { }
    }
}
