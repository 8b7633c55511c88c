using System;
using System.Runtime.InteropServices;

namespace BrisaZo
{
    /// <summary>
    /// The Windows calls that Functions makes: kernel32 writes the debug log, shell32 and user32
    /// give and free a file's icon.
    /// </summary>
    public class DllImport
    {
        [DllImport("kernel32")]
        public static extern bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

        /// <summary>
        /// The shell's native layout: Unicode on Windows, as SHGetFileInfo is called there.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32", CharSet = CharSet.Auto)]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32")]
        public static extern bool DestroyIcon(IntPtr hIcon);
    }
}
