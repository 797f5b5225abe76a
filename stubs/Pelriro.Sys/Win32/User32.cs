// Stand-in for Daltetec.Pelriro.Sys.Win32.User32 (user32.dll). There is no Windows GUI here, so a process holds
// no GDI or USER objects and GetGuiResources reports 0.
using System;

namespace Daltetec.Pelriro.Sys.Win32
{
    public static class User32
    {
        public static uint GetGuiResources(IntPtr hProcess, uint uiFlags)
        {
            return 0;
        }
    }
}
