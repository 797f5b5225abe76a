// Stand-in for Tampa.Elster.MicroKernel.Contract: the preset and data objects of an ELSTER case
// (here the recapitulative statement, ZM), the stored records and the storing options.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Tampa.Elster.MicroKernel.Repository;
using Tampa.Tax.Base.ElsterList;

namespace Tampa.Elster.MicroKernel.Contract
{
    public enum ReportingTaxDataTypes
    {
        USTVA,
        USTZM,
        LSTA
    }

    public enum ReportingPhraseTypes
    {
        USTVA,
        USTZM,
        LSTA
    }

    public enum SignatureTypes
    {
        AUTOMATIC_LAST,
        SigInternetgestuetzt,
        SigSoftPse
    }

    [Flags]
    public enum ElsterStoringOptions
    {
        Store = 1,
        /// <summary>Put the case into the ELSTER order list (Auftragsliste).</summary>
        StoreAndSendToBox = 2,
        /// <summary>Send the case at once.</summary>
        StoreAndSend = 4,
        /// <summary>Earlier cases of the same period become historic.</summary>
        AsFormerAmendment = 8
    }

    public class AddressObject
    {
        public string SenderName { get; set; }

        public string SenderStreet { get; set; }

        public string SenderZipCode { get; set; }

        public string SenderCity { get; set; }
    }

    [XmlInclude(typeof(RecapitulativeStatementPresetObject))]
    public class TaxPresetObject
    {
    }

    [XmlInclude(typeof(RecapitulativeStatementDataHeaderObject))]
    [XmlInclude(typeof(RecapitulativeStatementDataObject))]
    public class TaxDataObject
    {
    }

    public class RecapitulativeStatementPresetObject : TaxPresetObject
    {
        public enum ExportTypes
        {
            Elster,
            Formserver,
            Portal
        }

        public RecapitulativeStatementPresetObject()
        {
        }

        public RecapitulativeStatementPresetObject(ExportTypes exportType)
        {
            ExportType = exportType;
        }

        public ExportTypes ExportType { get; set; }

        public ReportingTaxDataTypes TaxDataType { get; set; }

        public string Statenumber { get; set; }

        public string MandatorNumber { get; set; }

        public string OfficeNumber { get; set; }

        public SignatureTypes SignatureType { get; set; }

        /// <summary>Address of the company; not set until a caller assigns one.</summary>
        public AddressObject Address { get; set; }
    }

    public class RecapitulativeStatementFieldObject
    {
        public string Wert { get; set; }

        public string FeldName { get; set; }

        /// <summary>Row of the field (1 for the header fields).</summary>
        public int Zeile { get; set; }
    }

    public class RecapitulativeStatementDataObject : TaxDataObject
    {
        public RecapitulativeStatementDataObject()
        {
            Fields = new List<RecapitulativeStatementFieldObject>();
        }

        public string UStIdNr { get; set; }

        public List<RecapitulativeStatementFieldObject> Fields { get; set; }

        public int MaxZeilen { get; set; }

        /// <summary>Data already formatted by the caller (export files).</summary>
        public string Data { get; set; }
    }

    public class RecapitulativeStatementDataHeaderObject : TaxDataObject
    {
        public RecapitulativeStatementDataHeaderObject()
        {
            Datasets = new List<RecapitulativeStatementDataObject>();
        }

        public ReportingPhraseTypes PhraseType { get; set; }

        public string TaxOfficeNumber { get; set; }

        public string Empfaenger { get; set; }

        public string EmpfaengerTyp { get; set; }

        public string UStIdNr { get; set; }

        public AddressObject Sender { get; set; }

        public string SonstLeist { get; set; }

        public string AnzeigeWiderruf { get; set; }

        public string Zeitraum { get; set; }

        public string Mitarbeiter { get; set; }

        public List<RecapitulativeStatementDataObject> Datasets { get; set; }
    }

    /// <summary>One stored ELSTER case.</summary>
    public class ElsterRecord
    {
        public ElsterRecord(ElsterObject elsterObject, IElsterAccessBrokerList owner)
        {
            ElsterObject = elsterObject;
            Owner = owner;
        }

        public ElsterObject ElsterObject { get; private set; }

        /// <summary>The work item the case comes from; it builds the case's connector.</summary>
        public IElsterAccessBrokerList Owner { get; private set; }

        /// <summary>Id in TAX_ElsterObject, once stored.</summary>
        public int? ElsterObjectId { get; set; }

        /// <summary>The file the case was written to, once stored.</summary>
        public string FileName { get; set; }
    }

    public class ElsterRecordList : List<ElsterRecord>
    {
    }
}

namespace Tampa.Elster.MicroKernel.Repository
{
    using Tampa.Elster.MicroKernel.Contract;

    public class ElsterObjectSettings
    {
        public SignatureTypes SignatureType { get; set; }
    }

    /// <summary>An ELSTER case as it is stored: its preset, its data and the bookkeeping values.</summary>
    public class ElsterObject
    {
        public ElsterObject(int version, TaxPresetObject preset, TaxDataObject data)
        {
            Version = version;
            Preset = preset;
            Data = data;
            Settings = new ElsterObjectSettings();
        }

        public int Version { get; private set; }

        public TaxPresetObject Preset { get; private set; }

        public TaxDataObject Data { get; private set; }

        public ElsterObjectSettings Settings { get; private set; }

        public bool IsMasterRecord { get; set; }

        public int AssessmentPeriodId { get; set; }

        public int ClientId { get; set; }

        public int OfficeId { get; set; }

        public int ApplicationId { get; set; }

        public int TemplateKey { get; set; }

        public string TaxNumber { get; set; }

        public int TaxOfficeId { get; set; }

        public string TaxCaseMandator { get; set; }

        public decimal? Amount { get; set; }

        public int? SequenceId { get; set; }

        public string TaxCaseExtendedInfo { get; set; }
    }
}
