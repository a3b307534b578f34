/*
 * Another concrete player actor, also adding nothing to the shared base.
 */
namespace CryGameCode.Actors
{
    public class Snowboarder : SNOWPlayerBase
    {
    }
}
