// Stand-in for the engine's native side: binds the game's internal calls under Mono, keeps what
// they were told and logs each call.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace CryEngine
{
    public static class NativeSide
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void BoolCall([MarshalAs(UnmanagedType.U1)] bool value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void MarkerCall([MarshalAs(UnmanagedType.U1)] bool show, Vec3 position);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void PointsCall(IntPtr actor, int points);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void ModelCall(IntPtr actor, IntPtr monoString);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void SessionCall(IntPtr actor, [MarshalAs(UnmanagedType.U1)] bool end);

        [DllImport("__Internal")]
        static extern void mono_add_internal_call(string name, IntPtr method);

        [DllImport("__Internal")]
        static extern IntPtr mono_string_to_utf8(IntPtr monoString);

        [DllImport("__Internal")]
        static extern void mono_free(IntPtr memory);

        /// <summary>Kept alive: the runtime calls them through their pointers.</summary>
        static readonly List<Delegate> bound = new List<Delegate>();

        public static bool RaceHudShown { get; private set; }
        public static bool ObjectiveMarkerShown { get; private set; }
        public static Vec3 ObjectiveMarkerPosition { get; private set; }
        public static List<bool> EndedEvents { get; } = new List<bool>();
        public static Dictionary<IntPtr, int> Points { get; } = new Dictionary<IntPtr, int>();
        public static Dictionary<IntPtr, string> Models { get; } = new Dictionary<IntPtr, string>();
        public static Dictionary<IntPtr, bool> EndedSessions { get; } = new Dictionary<IntPtr, bool>();

        /// <summary>Must run before any method that calls one of these is compiled.</summary>
        internal static void Bind()
        {
            if (bound.Count > 0)
                return;

            Add("NativeGameRulesMethods::ToggleRaceHUD", new BoolCall(show =>
            {
                RaceHudShown = show;
                Debug.LogAlways("[Native] Race HUD {0}", show ? "shown" : "hidden");
            }));
            Add("NativeGameRulesMethods::ShowObjectiveMarker", new MarkerCall((show, position) =>
            {
                ObjectiveMarkerShown = show;
                ObjectiveMarkerPosition = position;
                Debug.LogAlways("[Native] Objective marker {0} at {1}", show ? "shown" : "hidden", position);
            }));
            Add("NativeGameRulesMethods::OnEndEvent", new BoolCall(success =>
            {
                EndedEvents.Add(success);
                Debug.LogAlways("[Native] Event ended, success: {0}", success);
            }));
            Add("NativeActorMethods::GivePoints", new PointsCall((actor, points) =>
            {
                int total;
                Points.TryGetValue(actor, out total);
                Points[actor] = total + points;
                Debug.LogAlways("[Native] Actor {0} given {1} points", actor, points);
            }));
            Add("NativeActorMethods::SetActorModel", new ModelCall((actor, model) =>
            {
                Models[actor] = FromMonoString(model);
                Debug.LogAlways("[Native] Actor {0} model set to {1}", actor, Models[actor]);
            }));
            Add("NativeActorMethods::EndSession", new SessionCall((actor, end) =>
            {
                EndedSessions[actor] = end;
                Debug.LogAlways("[Native] Actor {0} session end: {1}", actor, end);
            }));
        }

        internal static void Clear()
        {
            RaceHudShown = ObjectiveMarkerShown = false;
            ObjectiveMarkerPosition = Vec3.Zero;
            EndedEvents.Clear();
            Points.Clear();
            Models.Clear();
            EndedSessions.Clear();
        }

        static void Add(string name, Delegate handler)
        {
            bound.Add(handler);
            mono_add_internal_call("CryGameCode.Native." + name, Marshal.GetFunctionPointerForDelegate(handler));
        }

        static string FromMonoString(IntPtr monoString)
        {
            if (monoString == IntPtr.Zero)
                return null;

            var utf8 = mono_string_to_utf8(monoString);
            try
            {
                var length = 0;
                while (Marshal.ReadByte(utf8, length) != 0)
                    length++;

                var bytes = new byte[length];
                Marshal.Copy(utf8, bytes, 0, length);
                return Encoding.UTF8.GetString(bytes);
            }
            finally
            {
                mono_free(utf8);
            }
        }
    }
}
