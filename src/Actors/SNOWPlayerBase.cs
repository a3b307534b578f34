using CryEngine;

namespace CryGameCode.Actors
{
    /// <summary>
    /// Player base that skiers and snowboarders share.
    /// </summary>
    public abstract class SNOWPlayerBase : Actor
    {
    }
}
