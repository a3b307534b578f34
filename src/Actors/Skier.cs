/*
 * Concrete player actor that adds no members to its shared base.
 */
namespace CryGameCode.Actors
{
    public class Skier : SNOWPlayerBase
    {
    }
}
