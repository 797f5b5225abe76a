using PerpetuumSoft.Framework.Serialization;
using PerpetuumSoft.Reporting.DOM;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
   /// <summary>
   /// Repräsentiert ein im Speicher liegendes Reportdocument.
   /// </summary>
   public class UniqueReportDocument : Document
   {
      #region Konstruktoren
      public UniqueReportDocument()
      {
      }

      public UniqueReportDocument(SerializationInfo info, StreamingContext context) : base(info, context)
      {
      }
      #endregion

      #region Properties

      [XSerializable]
      [Browsable(false)]
      [DefaultValue(0)]
      public int DocumentTemplateKey { get; set; }

      [XSerializable]
      [Browsable(false)]
      [DefaultValue(0)]
      public int ApplicationId { get; set; }

      [XSerializable]
      [Browsable(false)]
      [DefaultValue(0)]
      public int ReportTemplateKey { get; set; }

      /// <summary>
      /// Definiert, ob das aktuelle Reportdocument aus Daten besteht, die ursprünglich aus der Datenbank gelesen wurden
      /// </summary>
      [XSerializable]
      [Browsable(false)]
      [DefaultValue(false)]
      public bool IsOriginal { get; set; }
      #endregion
   }
}
