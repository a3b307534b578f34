/*
 * Declares actor functions implemented natively; InternalCall binds each extern method to an
 * engine function that receives the actor's native pointer.
 */
using System;
using System.Runtime.CompilerServices;
using CryEngine.Flowgraph;

namespace CryGameCode.Native
{
	public class NativeActorMethods
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		public static extern void GivePoints(IntPtr pActor, int points);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public static extern void SetActorModel(IntPtr pActor, string model);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public static extern void EndSession(IntPtr pActor, bool end);
	}
}
