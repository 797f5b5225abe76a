/*
 * Holds a document state's filter status as a freely settable string, without any logic.
 */
using Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties;
using System.Diagnostics.CodeAnalysis;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
   public class Dokumentzustand
   {
      public string FilterStatus { get; set; }
   }
}
