/*
 * Event arguments carrying the report template types offered with an event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
   public class ReportTemplateTypeEventArgs : EventArgs
   {
      public IEnumerable<ReportTemplateType> ReportTemplateTypes { get; private set; }

      public ReportTemplateTypeEventArgs(IEnumerable<ReportTemplateType> reportTemplateTypes)
      {
         ReportTemplateTypes = reportTemplateTypes;
      }

      /// <summary>
      /// Copies the params array into a new list, so later changes to the array are not seen;
      /// calling with no arguments gives an empty list.
      /// </summary>
      public static ReportTemplateTypeEventArgs Create(params ReportTemplateType[] types)
      {
         return new ReportTemplateTypeEventArgs(types.ToList());
      }
   }
}
