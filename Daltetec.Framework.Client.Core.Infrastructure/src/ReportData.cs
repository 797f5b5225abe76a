/*
 * Carries a report's inputs as two lists of key/value pairs, one for data sources and one for
 * parameters; Create builds a pair in one call.
 */
using System.Collections.Generic;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
   public class ReportData
   {
      public IList<ReportKeyValuePair> DataSources { get; set; }
      public IList<ReportKeyValuePair> Parameters { get; set; }
   }

   public struct ReportKeyValuePair
   {
      public string Key { get; set; }
      public object Value { get; set; }

      public static ReportKeyValuePair Create(string key, object val)
      {
         return new ReportKeyValuePair() { Key = key, Value = val };
      }
   }
}
