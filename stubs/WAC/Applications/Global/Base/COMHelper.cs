// Stand-in for WAC.Applications.Global.Base.COMHelper: releases a COM object, and leaves any other
// object to the garbage collector.
using System.Runtime.InteropServices;

namespace WAC.Applications.Global.Base
{
    public static class COMHelper
    {
        public static void Release(object comObject)
        {
            if (comObject != null && Marshal.IsComObject(comObject))
            {
                Marshal.ReleaseComObject(comObject);
            }
        }
    }
}
