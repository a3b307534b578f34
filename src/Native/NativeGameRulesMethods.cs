/*
 * Declares game-rules functions implemented natively and bound by InternalCall, covering the race
 * HUD, an objective marker at a world position and signalling an event's end.
 */
using CryEngine;
using System.Runtime.CompilerServices;

namespace CryGameCode.Native
{
    public class NativeGameRulesMethods
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
		public static extern void ToggleRaceHUD(bool show);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public static extern void ShowObjectiveMarker(bool show, Vec3 pos);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public static extern void OnEndEvent(bool success);
    }
}
