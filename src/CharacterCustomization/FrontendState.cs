/*
 * Names the states the character customization frontend can be in.
 */
namespace CryGameCode.CharacterCustomization
{
    public enum FrontendState
    {
        MainMenu,
        CustomizingClothing,
        CustomizingEquipment,
        OrbitAttachment
    }
}
