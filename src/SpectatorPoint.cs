/*
 * Editor-placeable marker entity in the Others category, with no behavior of its own.
 */
namespace CryGameCode
{
    using CryEngine;

    [Entity(EditorHelper = "Editor/Objects/spawnpointhelper.cgf", Category = "Others")]
    public class SpectatorPoint : Entity
    {
    }
}
