/*
 * Copies a SecureString's characters into an ordinary managed string and returns an empty string
 * for null. The characters pass through an unmanaged Unicode buffer, which the finally block
 * zeroes and frees even when reading fails. The returned managed string itself is not cleared.
 */
using System.Runtime.InteropServices;
using System.Security;
#nullable enable
namespace System.Security
{
    /// <summary>
    /// The class that contains the extension methods for the SecureString class.
    /// </summary>
    public static class DaltetecFrameworkClientCoreInfrastructureExtensionMethods
    {
        /// <summary>
        /// Converts to unsecurestring.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns>System.String.</returns>
        [SecurityCritical]
        public static string ConvertToUnsecureString(this SecureString? password)
        {
            if (password is null)
            {
                return string.Empty;
            }

            IntPtr unmanagedString = IntPtr.Zero;
            try
            {
                unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(password);
                return Marshal.PtrToStringUni(unmanagedString)!;
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }
    }
}
