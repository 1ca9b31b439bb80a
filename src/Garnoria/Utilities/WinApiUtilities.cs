/*
 * Raises the Windows timer resolution through winmm and ntdll calls, each guarded by an
 * operating-system check read once into a static field.
 */
using System;
using System.Runtime.InteropServices;

namespace Garnoria.Utilities
{
    /// <summary>
    /// Windows timer resolution; on a system without these calls they do nothing.
    /// </summary>
    public static class WinApiUtilities
    {
        private static readonly bool isWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        [DllImport("winmm.dll")]
        private static extern uint timeBeginPeriod(uint milliseconds);

        [DllImport("ntdll.dll")]
        private static extern int NtQueryTimerResolution(out uint minimum, out uint maximum, out uint current);

        [DllImport("ntdll.dll")]
        private static extern int NtSetTimerResolution(uint desired, bool set, out uint current);

        public static void SetTimeBeginPeriod(int milliseconds)
        {
            if (isWindows)
                timeBeginPeriod((uint)milliseconds);
        }

        public static void SetMaximumTimerResolution()
        {
            // A nonzero status from the query skips the set; the true argument asks for the
            // resolution rather than releasing it.
            if (isWindows && NtQueryTimerResolution(out _, out uint maximum, out _) == 0)
                NtSetTimerResolution(maximum, true, out _);
        }
    }
}
