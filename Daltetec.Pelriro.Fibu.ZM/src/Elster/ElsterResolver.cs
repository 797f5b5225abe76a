/*
 * Builds the ELSTER data for a recapitulative statement from a client object, a property broker, a
 * data source and a list of export rows. BuildPreset yields the preset with tax district, client
 * number, office number and the client address. BuildFields yields a header with sender address
 * and broker flags, plus one dataset. That dataset holds up to 1000 numbered turnover rows,
 * followed by single-value client and period fields written as row 1. Amount sums the same first
 * 1000 rows, so the reported total matches the transmitted rows. The property overrides prefer the
 * data source, client object or broker and fall back to the base values when those are null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;

using Tampa.Kernel;
using Tampa.Tax.Base.ElsterList;
using Tampa.Tax.Resources;
using Tampa.Kernel.Views;
using Tampa.Data.Cache;
using Tampa.Data.Cache.DataObjects;

using Tampa.Elster.MicroKernel;
using Tampa.Elster.MicroKernel.Contract;
using Tampa.Elster.MicroKernel.Objects;
using Daltetec.Pelriro.Fibu.ZM.Data;

namespace Daltetec.Pelriro.Fibu.ZM.Elster
{
    /// <summary>
    /// Responsible for building the data for the usage of ELSTER-Interface.
    /// </summary>
    internal class ElsterResolver : ElsterResolverBaseList
    {
        #region Members
        /// <summary>
        /// Umsatzdaten pro Kunde-Nr
        /// </summary>
        private List<ZMExportObjekt> _ExportObjekte; 
        private ZMPropertyBroker _PropertyBroker;
        private ZMMandantObjekt _MandantObjekt;
        private ZMDataBase _DataSource;
        /// <summary>
        /// AppID (bzw. teilweise in Anwendung auch TaxInfoId) laut Excel
        /// </summary>
        private const int _AppId = 3520;
        /// <summary>
        /// TemplateKey (bzw. teilweise in Anwendung auch FormNr) laut Excel
        /// </summary>
        private const int _TemplateKey = 3520;
        #endregion

        /// <summary>
        /// Initialises a new instance of the <see cref="ElsterResolver"/> class.
        /// </summary>
        public ElsterResolver(ElsterAccessList elsterAccess, ZMPropertyBroker propertybroker, ZMMandantObjekt mandantobjekt, ZMDataBase datasource,List<ZMExportObjekt> ExportObjekte)
            : base(elsterAccess)
        {
            // Only the list reference is kept, so later changes to the list show up in BuildFields
            // and Amount.
            _ExportObjekte = ExportObjekte;
            _MandantObjekt = mandantobjekt;
            _PropertyBroker = propertybroker;
            _DataSource = datasource;
        }

        #region overrides

        /// <summary>
        /// Never null: SummeMeldung returns 0 for a missing or empty list.
        /// </summary>
        public override decimal? Amount
        {
            get
            {
                return SummeMeldung();
            }
        }

        public override bool IsYearTax
        {
            get { return false; }
        }
        protected override TaxPresetObject BuildPreset()
        {
            // The tax office is looked up by the name that Finanzamt returns, usually from the
            // data source.
            Client client = this.IElsterAccess.WorkItem.Cache.Clients.Client;
            TaxOffice office = client.TaxOffices.Find(this.Finanzamt);

            // With no matching office the state number is empty. Without a responsible office, the
            // office number falls back to the client's own number.
            RecapitulativeStatementPresetObject result = new RecapitulativeStatementPresetObject()
            {
                TaxDataType = ReportingTaxDataTypes.USTZM,
                Statenumber = office != null ? office.TaxDistrictNumber.ToString() : string.Empty,
                MandatorNumber = client.PersonalData.Number.ToString(),
                OfficeNumber = client.Office != null ? client.Office.PersonalData.Number.ToString() : client.PersonalData.Number.ToString(),
                SignatureType = SignatureTypes.SigInternetgestuetzt,
            };

            // The preset address comes from the client object, unlike the header sender, which
            // FillAdressSender reads from the cache.
            result.Address = FillAdress(result.Address);

            return result;
        }


        /// <summary>
        /// Build/Finish the ELSTER-Data
        /// </summary>
        /// <returns></returns>
        protected override TaxDataObject BuildFields()
        {
            // TaxOfficeNumber is empty when the office name is null or not found in the cache.
            RecapitulativeStatementDataHeaderObject Header = new RecapitulativeStatementDataHeaderObject()
            {
                PhraseType = ReportingPhraseTypes.USTZM,
                TaxOfficeNumber = GetTaxOfficeNumber(this.Finanzamt),
                Empfaenger = "BF",
                EmpfaengerTyp = "L",
                UStIdNr = this._MandantObjekt.UStIdNr,
            };
            Header.Sender = FillAdressSender();

            // Additional tags for the xml header
            Header.SonstLeist = this._PropertyBroker.SonstLeist.ToString();
            // The header carries the raw MonAbg18a number, while the dataset fields "anzeige" and
            // "widerruf" get the derived true/false text.
            Header.AnzeigeWiderruf = this._PropertyBroker.MonAbg18a.ToString();
            Header.Zeitraum = this._PropertyBroker.Zeitraum.ToString();
            Header.Mitarbeiter = this.IElsterAccess.Context.MitId.ToString();


            RecapitulativeStatementDataObject data = new RecapitulativeStatementDataObject()
            {
                UStIdNr = this._MandantObjekt.UStIdNr,
            };

            // The counter is raised before the fields are added, so rows are numbered from 1. With
            // 1200 export rows, rows 1..1000 are written and MaxZeilen is 1000. An empty list
            // gives MaxZeilen 0.
            int rows = 0;
            foreach (ZMExportObjekt element in _ExportObjekte)
            {
                rows++;
                this.AddField(data, element.UmsatzArt_Alpha, "umsatzart", rows);
                // Country code and VAT id are joined with no separator.
                this.AddField(data, element.LaenderKennz + element.USTIdNr, "knre_UstIdNr_Erwerber", rows);
                // Up to two decimals without trailing zeros, in the current culture's format, e.g.
                // 1234.50 -> "1234.5", 100.00 -> "100".
                this.AddField(data, String.Format("{0:0.##}", element.Betrag), "betrag", rows);

                // nach 1000 Zeilen abbrechen
                if (rows == 1000) { break; }
            }

            data.MaxZeilen = rows;

            // All following single-value fields share row 1, which is also the index of the first
            // turnover row.
            rows = 1;
            // Feldlänge der vorhandenen Felder beachten und Inhalt passend machen

            AddField(data, this._MandantObjekt.UStIdNr, "knri_UStIdNr_Inland", rows);
            // Name, street and town are cleaned, then cut to 30 characters. Postal code, VAT id
            // and country code are passed unchanged.
            AddField(data, FeldMax(Tools.RemoveInvalidCharacters(this._MandantObjekt.Name), 30), "name_Unternehmen", rows);
            AddField(data, FeldMax(Tools.RemoveInvalidCharacters(this._MandantObjekt.StrasseHausnummer), 30), "strasse", rows);
            AddField(data, this._MandantObjekt.PLZ, "plz", rows);
            AddField(data, FeldMax(Tools.RemoveInvalidCharacters(this._MandantObjekt.Ort), 30), "ort", rows);
            AddField(data, this._MandantObjekt.LandKzl, "staat", rows);
            AddField(data, "N", "zulnr1_Teilnehmernummer", rows);
            AddField(data, "1111111", "zulnr2_Teilnehmernummer", rows);
            AddField(data, "1", "waehrung", rows);
            // 10 = Erstmeldung / 11 = Berichtigung
            if (_PropertyBroker.Zustand == 4)
            {
                AddField(data, this._PropertyBroker.Berichtigung ? "11" : "10", "meldeart", rows);
            }
            else
            {
                AddField(data, this._DataSource.Berichtigung.Erstellen ? "11" : "10", "meldeart", rows);
            }
            // The same helper fills both fields; the bool picks which MonAbg18a value counts as
            // true.
            AddField(data, AnzeigeWiderruf(true), "anzeige", rows);
            AddField(data, AnzeigeWiderruf(false), "widerruf", rows);
            // Alt = 1-4 oder Neu= 11 ist für die Quartal, Entschlüsselung nach ZeitraumElster
            AddField(data, ZeitraumElster(), "quart", rows);
            // The year comes from the ELSTER context, not from the broker.
            AddField(data, this.IElsterAccess.Context.Jahr.ToString(), "jahr", rows);

            // Exactly one dataset is attached to the header.
            Header.Datasets.Add(data);

            return Header;
        }
        /// <summary>
        /// prüft die Feldlängen gegen die Elster-Feldinhalte und schneidet die Feldlängen.
        /// </summary>
        /// <param name="feldinhalt"></param>
        /// <param name="maxlaenge"></param>
        /// <returns></returns>
        private string FeldMax(string feldinhalt, int maxlaenge)
        {
            // Returns the first maxlaenge characters, e.g. 35 characters cut to 30. The text must
            // not be null.
            if(feldinhalt.Length > maxlaenge)
            {
                return feldinhalt.Substring(0, maxlaenge);
            }
            else
            {
                return feldinhalt;
            }
        }

        /// <summary>
        /// Adds the a field to the data-object (RecapitulativeStatementDataObject)
        /// </summary>
        /// <param name="dataObject"></param>
        /// <param name="wert"></param>
        /// <param name="feldname"></param>        
        /// <param name="index">The index is used for the multitupel values.</param>
        private void AddField(RecapitulativeStatementDataObject dataObject, string wert, string feldname, int index)
        {
            // Fields with the same name but a different row index form the repeated entries of one
            // column.
            dataObject.Fields.Add(new RecapitulativeStatementFieldObject()
            {
                Wert = wert,
                FeldName = feldname,
                Zeile = index
            });
        }

        /// <summary>
        /// If this Property has a value it will be used. 
        /// </summary>
        public override string Finanzamt
        {
            get
            {
                // The data source's office name wins whenever a data source was passed in.
                if (this._DataSource != null)
                {
                    return this._DataSource.GetNameFinanzamt();
                }
                else
                {
                    return base.Finanzamt;
                }
            }
        }
        /// <summary>
        /// Reads the taxnumber from the current client.
        /// </summary>
        public override string TaxNumber
        {
            get
            {
                // Returns the client's VAT id whenever a client object is present.
                if (this._MandantObjekt != null)
                {
                    return this._MandantObjekt.UStIdNr;
                }
                else
                {
                    return base.TaxNumber;
                }
            }
        }
        /// <summary>
        /// Reads the client's name from the current client.
        /// </summary>
        public override string MandantName
        {
            get
            {
                // Both paths pass through the same character cleaning. The client path uses
                // NameZM, which prefers the personal designation.
                if (this._MandantObjekt != null)
                {
                    return Tools.RemoveInvalidCharacters(this._MandantObjekt.NameZM);
                }
                else
                {
                    return Tools.RemoveInvalidCharacters(base.MandantName);
                }
            }
        }

        public override string ExtendedInfo
        {
            get
            {
                return ErweiterteInfo();
            }
        }

        /// <summary>
        /// The sequence id is derived from the broker's period by ZMBasisFunktionen.
        /// </summary>
        public override int? SequenceId
        {
            get
            {
                if (this._PropertyBroker != null)
                {
                    return ZMBasisFunktionen.MeldezeitraumElsterSendeliste(_PropertyBroker.Zeitraum);
                }
                else
                {
                    return base.SequenceId;
                }
            }
        }

        /// <summary>
        /// internal unique ID for all ElsterForms
        /// </summary>
        public override int AppId
        {
            get { return _AppId; }
        }
        /// <summary>
        /// internal XSD-Formular-unique ID
        /// </summary>
        public override int TemplateKey
        {
            get { return _TemplateKey; }
        }
        /// <summary>
        /// Ergänzende Informationen für die Sendedatensätze
        /// </summary>
        /// <returns></returns>
        private string ErweiterteInfo()
        {
            // Empty text when broker or data source is missing.
            string rs = string.Empty;
            int Berichtigung = 0;
            if (this._PropertyBroker != null && this._DataSource != null)
            {
                // Outside status 4, a correction is looked up only when GetLetztenZeitraum returns
                // non-zero. Otherwise Berichtigung stays 0 and the text is "Erstmeldung".
                if (this._PropertyBroker.Zustand != 4)
                {
                    // Erst Berichtigung
                    if (_DataSource.GetLetztenZeitraum() != 0)
                    {
                        Berichtigung = _DataSource.GetBerichtigung();
                    }
                    if (Berichtigung == 0)
                    {
                        rs = "Erstmeldung";
                    }
                    else
                    {
                        rs = "Berichtigung";
                    }
                }
                else
                {
                    // Status 4 relies on the broker's flag alone.
                    if (this._PropertyBroker.Berichtigung)
                    {
                        rs = "Berichtigung";
                    }
                    else
                    {
                        rs = "Erstmeldung";
                    }
                }
            }
            return rs;
        }
        /// <summary>
        /// Übersetzt den gewählten Zeitraum in den Zeitraumschlüssel für Elster.
        /// </summary>
        /// <returns>Text</returns>
        private string ZeitraumElster()
        {
            string rs = string.Empty;

            // Period values 10, 20 ... 120 map to value / 10 + 20, e.g. 30 -> "23" and 120 ->
            // "32". Value 0 maps to "5", values 1-4 and 11-14 pass through as text, and anything
            // else gives empty text.
            switch (_PropertyBroker.Zeitraum)
            {
                // aus INILIST UstZM Zeitraum nur der monatliche Teil
                case 10:
                    rs = "21";
                    break;
                case 20:
                    rs = "22";
                    break;
                case 30:
                    rs = "23";
                    break;
                case 40:
                    rs = "24";
                    break;
                case 50:
                    rs = "25";
                    break;
                case 60:
                    rs = "26";
                    break;
                case 70:
                    rs = "27";
                    break;
                case 80:
                    rs = "28";
                    break;
                case 90:
                    rs = "29";
                    break;
                case 100:
                    rs = "30";
                    break;
                case 110:
                    rs = "31";
                    break;
                case 120:
                    rs = "32";
                    break;

                case 0:
                    rs = "5";
                    break;
                case 1:
                    rs = "1";
                    break;
                case 2:
                    rs = "2";
                    break;
                case 3:
                    rs = "3";
                    break;
                case 4:
                    rs = "4";
                    break;
                case 11:
                    rs = "11";
                    break;
                case 12:
                    rs = "12";
                    break;
                case 13:
                    rs = "13";
                    break;
                case 14:
                    rs = "14";
                    break;
            }
            return rs;
        }

        private string AnzeigeWiderruf(bool Antrag)
        {
            // Returns lower-case "true" or "false", because bool.ToString gives "True"/"False".
            // Outside reporting period 2 the answer is always "false".
            if (_PropertyBroker.MeldeZeitraum != 2)
            {
                return false.ToString().ToLower();
            }

            // For Antrag true, "true" needs MonAbg18a 1; for Antrag false, it needs MonAbg18a 2.
            // With MonAbg18a 2, "anzeige" gets "false" and "widerruf" gets "true".
            if (_PropertyBroker.MonAbg18a == 1 && Antrag == true)
            {
                return true.ToString().ToLower();
            }
            else
            {
                if (_PropertyBroker.MonAbg18a == 2 && Antrag == false)
                {
                    return true.ToString().ToLower();
                }
                else
                {
                    return false.ToString().ToLower();
                }
            }
        }
        #endregion

        #region local methods
        /// <summary>
        /// Adresse des Datenübermittlers
        /// </summary>
        private AddressObject FillAdressSender()
        {
            AddressObject address = new AddressObject();
            // The operator is built only to supply the document options for the address lookup.
            Tampa.Elster.MicroKernel.Operator op = new Operator(this.IElsterAccess.WorkItem.Services.Get<Tampa.Framework.Library.Services.Database>(), this.IElsterAccess.WorkItem.Cache, this.IElsterAccess.WorkItem.Services);

            AddressSources addressSources = AddressSources.Client;
            AddressTypes addressType = AddressTypes.Company;

            // At most two attempts: first the client's company address, then the person address.
            // The loop stops at the first non-null result, and null parts become empty text before
            // cleaning.
            for (int step = 0; step < 2; step++)
            {
                CommunicationData data = Tools.GetAddress(ref addressSources, ref addressType, this.IElsterAccess.WorkItem.Cache.Clients, this.IElsterAccess.WorkItem.Cache.Employees.DefaultEmployee, this.IElsterAccess.WorkItem.Cache.Services, op.DocumentOptions);

                if (data != null)
                {
                    address.SenderName = Tools.RemoveInvalidCharacters(data.Fullname ?? string.Empty);
                    address.SenderStreet = Tools.RemoveInvalidCharacters(data.Address.Street ?? string.Empty);
                    address.SenderZipCode = Tools.RemoveInvalidCharacters(data.Address.ZipCode ?? string.Empty);
                    address.SenderCity = Tools.RemoveInvalidCharacters(data.Address.City ?? string.Empty);

                    break;
                }

                addressType = AddressTypes.Person;
            }

            // ELSTER: Sonderzeichen in der Postleitzahl führt zu Problemen
            address.SenderZipCode = Regex.Replace(address.SenderZipCode, "[^a-zA-Z0-9]", " ");

            return address;
        }

        private AddressObject FillAdress(AddressObject adress)
        {
            // A missing address object is created. Fields are cleaned but not shortened, unlike
            // the dataset fields in BuildFields.
            if (adress == null)
            {
                adress = new AddressObject();
            }
            //set the values
            adress.SenderName = Tools.RemoveInvalidCharacters(this._MandantObjekt.Name);
            adress.SenderStreet = Tools.RemoveInvalidCharacters(this._MandantObjekt.StrasseHausnummer);
            adress.SenderZipCode = Tools.RemoveInvalidCharacters(this._MandantObjekt.PLZ);
            adress.SenderCity = Tools.RemoveInvalidCharacters(this._MandantObjekt.Ort);
            return adress;
        }

        /// <summary>
        /// Returns the number of the selected tax-office.
        /// </summary>
        /// <param name="fa">Location number</param>
        /// <returns></returns>
        private string GetTaxOfficeNumber(string fa)
        {
            // Empty text when no name is given or the cache has no matching office. This looks in
            // the global cache list, while BuildPreset searches the client's own offices.
            if (fa != null)
            {
                TaxOffice tax = this.IElsterAccess.WorkItem.Cache.TaxOffices.Find(fa);

                if (tax != null)
                {
                    return tax.Number;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Ermittlung der Summe aller gemeldeten Beträge
        /// </summary>
        /// <returns></returns>
        private decimal? SummeMeldung()
        {
            // Take(1000) mirrors the row limit in BuildFields. A null list gives 0.
            decimal rs = 0;
            if (this._ExportObjekte != null)
            {
                foreach (ZMExportObjekt item in this._ExportObjekte.Take(1000))
                {
                    rs = rs + item.Betrag;
                }
            }
            return rs;
        }
    }
    #endregion
}
