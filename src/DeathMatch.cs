/*
 * Deathmatch game rules that inherit all SinglePlayer behavior unchanged.
 */
namespace CryGameCode
{
    public class DeathMatch : SinglePlayer
    {
    }
}
