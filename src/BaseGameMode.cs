/*
 * Lazily creates one shared customization manager with default parameters on the first call from
 * any game mode, then returns the character definition location from its init parameters.
 */
using CryEngine.CharacterCustomization;
using CryGameCode.CharacterCustomization;

namespace CryGameCode
{
    public abstract class BaseGameMode : GameRulesNativeCallbacks
    {
        protected virtual string InitCustomizationManager(CustomizablePlayer customizablePlayer)
        {
            if (CustomizationManager == null)
                CustomizationManager = new CustomizationManager(CustomizationInitializationParameters.GetDefault());

            return CustomizationManager.InitParameters.CharacterDefinitionLocation;
        }

        public static CustomizationManager CustomizationManager { get; set; }
    }
}
