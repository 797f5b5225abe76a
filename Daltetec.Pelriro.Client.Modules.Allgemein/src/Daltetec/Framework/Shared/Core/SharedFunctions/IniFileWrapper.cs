/*
 * The framework's INI file reader ([Section] Key=Value); it reads as the Basis tools' reader does.
 */
namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    public class IniFileWrapper : Basis.Tools.IniFileWrapper
    {
        public IniFileWrapper(string fileName)
            : base(fileName)
        {
        }
    }
}
