namespace Daltetec.Framework.Client.Core.Infrastructure
{
   public class ReportTemplateType
   {
      public int ReportTemplateKey { get; set; }
      public string ResourceKey { get; set; }
      public string ResourceBaseKey { get; set; }
      /// <summary>
      /// Definiert, ob das Aktuelle Reportdocument Datenbankabhängig ist, oder ob es im Speicher generiert wird.
      /// </summary>
      public bool IsUniqueReportDocument { get; set; }
   }
}
