/*
 * Reports whether the running Windows is version 6.1 or later by calling the Win32 GetVersionEx
 * function through P/Invoke with the extended version structure. The structure's size field has to
 * be filled in before the call. If the call fails, the method returns false instead of throwing.
 */
using System.Runtime.InteropServices;

namespace Garlevex
{
    public static class OSVersionHelper
    {
        [DllImport("kernel32.dll")]
        private static extern bool GetVersionEx(ref OSVERSIONINFOEX osVersionInfo);

        [StructLayout(LayoutKind.Sequential)]
        private struct OSVERSIONINFOEX
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public ushort wServicePackMajor;
            public ushort wServicePackMinor;
            public short wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        public static bool IsWindows7OrLater()
        {
            var osInfo = new OSVERSIONINFOEX { dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX)) };

            if (!GetVersionEx(ref osInfo))
            {
                return false;
            }

            // Version 6.1 passes through the minor-version test. Version 6.0 fails it. Version
            // 10.0 passes because its major version is greater than 6.
            return (osInfo.dwMajorVersion > 6 || (osInfo.dwMajorVersion == 6 && osInfo.dwMinorVersion >= 1));
        }
    }
}
