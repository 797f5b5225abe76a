/*
 * Keeps the summary-report settings in a property container and exposes them as typed properties.
 * GetDefaultProperties seeds the list with a default for each setting, and the settings accessors
 * read or write the entry of the same key through GetOrCreateProperty. Booking state, calendar
 * months and booking form come from inherited values. When the base's InheritedProperties flag is
 * set, Zeitraum and Abschluss are derived from these inherited values instead of their own
 * entries. MonatVon and MonatBis turn MeldeZeitraum and Zeitraum into the first and last calendar
 * month of the period.
 */
using System.Xml.Linq;
using Tampa.Framework.Library.WorkItemProperties;

namespace Daltetec.Pelriro.Fibu.ZM
{
    public class ZMPropertyBroker : PropertyBrokerBase
    {
        /// <summary>
        /// Backing field for AktMeldeZeitraum. The value 99 marks that no current interval was set,
        /// which makes ZeitraumInherited fall back to the stored MeldeZeitraum.
        /// </summary>
        private int _AktMeldeZeitraum;

        /// <summary>
        /// Initialisiert eine neue Instanz der ZMPropertyBroker-Klasse.
        /// </summary>
        /// <param name="PropertyContainer">Containerklasse mit Eigenschaften.</param>
        public ZMPropertyBroker(PropertyContainer PropertyContainer)
            : base(PropertyContainer)
        {
            // Starts at the 99 marker, so ZeitraumInherited uses MeldeZeitraum until a caller
            // assigns an actual interval.
            AktMeldeZeitraum = 99;
        }

        /// <summary>
        /// Gibt die Eigenschaftenliste zurück.
        /// </summary>
        private PropertyList PropertyContainer { get; set; }

        /// <summary>
        /// Liefert die Defaulteigenschaften und gibt die ergänzte Liste zurück.
        /// </summary>
        /// <param name="propertyList"></param>
        public override PropertyList GetDefaultProperties(PropertyList propertyList)
        {
            // Meldeabschnitt
            // 0 = Januar - Dezember
            // 1 = Quartal
            // 2 = Monat
            propertyList.Add(new PropertyElement<int>(Eigenschaften.PropertyItem_MeldeZeitraum, null, 0, 0, 0));

            // Zeitraum
            propertyList.Add(new PropertyElement<int>(Eigenschaften.PropertyItem_Zeitraum, null, 0, 0, 0));

            // Ausgabe Sonst. Leistungen (1 = letzter Monat des Quartals, 2 = monatlich) 
            propertyList.Add(new PropertyElement<int>(Eigenschaften.PropertyItem_SonstLeist, null, 1, 1, 1));

            // monatliche Abgabe 18a (1 = Antrag, 2 = Widerruf, 3 = kein Antrag) 
            propertyList.Add(new PropertyElement<int>(Eigenschaften.PropertyItem_MonAbg18a, null, 3, 3, 3));

            // Anzeige (1 = Einzelansicht, 2 = nur USt-IdNr., 3 = nur zu meldende USt-IdNr., 4 = manuelle Erfassung) 
            propertyList.Add(new PropertyElement<int>(Eigenschaften.PropertyItem_Anzeige, null, 1, 1, 1));

            // mit Beleg 2
            propertyList.Add(new PropertyElement<bool>(Eigenschaften.PropertyItem_Beleg2, null, false, false, false));

            // Abschluss
            propertyList.Add(new PropertyElement<bool>(Eigenschaften.PropertyItem_Abschluss, null, true, true, true));

            // Berichtigung wurde früher als Int gespeichert. Wenn altes DefaultFile vorhanden ist, dann existiert dort diese Eigenschaft.
            // Diese muss gelöscht und neu erstellt werden.
            if ((propertyList[Eigenschaften.PropertyItem_Berichtigung] != null) && (propertyList[Eigenschaften.PropertyItem_Berichtigung].Type.Name == "Int32"))
            {
                // An Int32 entry under this key cannot carry the bool default, so it is removed
                // first. The removal passes a new int element that has only that key.
                propertyList.Remove(new PropertyElement<int>(Eigenschaften.PropertyItem_Berichtigung));
            }
            // Added after the possible removal, so the key ends up with a bool default of false.
            propertyList.Add(new PropertyElement<bool>(Eigenschaften.PropertyItem_Berichtigung, null, false, false, false));

            // bei Abgleich UStVa
            propertyList.Add(new PropertyElement<string>(Eigenschaften.PropertyItem_CompanyCode, null, "", "", ""));
            // Like CompanyCode, the BK entries start as empty strings rather than null.
            propertyList.Add(new PropertyElement<string>(Eigenschaften.PropertyItem_BK_SQL, null, "", "", ""));
            propertyList.Add(new PropertyElement<string>(Eigenschaften.PropertyItem_BK_Buchen, null, "", "", ""));

            // The two KumKreis entries also start as empty strings.
            propertyList.Add(new PropertyElement<string>(Eigenschaften.PropertyItem_KumKreisSQL, null, "", "", ""));
            propertyList.Add(new PropertyElement<string>(Eigenschaften.PropertyItem_KumKreisXML, null, "", "", ""));

            // Returns the same list it was given, now extended.
            return propertyList;
        }

        /// <summary>
        /// Zugriff auf die Eigenschaft "Property_MeldeZeitraum" in PropertyContainer.
        /// Liefert den Meldezeitraum.
        /// </summary>
        public int MeldeZeitraum
        {
            // Holds 0, 1 or 2 as in MeldezeitraumEnum; MonatVon, MonatBis and ZeitraumInherited
            // branch on it.
            get { return GetOrCreateProperty<int>(Eigenschaften.PropertyItem_MeldeZeitraum).Value; }
            set { GetOrCreateProperty<int>(Eigenschaften.PropertyItem_MeldeZeitraum).Value = value; }
        }

        /// <summary>
        /// Kept only in this instance's field, not in the property container.
        /// </summary>
        public int AktMeldeZeitraum
        {
            get { return _AktMeldeZeitraum; }
            set { _AktMeldeZeitraum = value; }
        }

        public int Zeitraum
        {
            get
            {
                // In inherited mode the period is derived from the inherited calendar months. The
                // setter still writes the container's own entry, so in this mode a value just set
                // is not what the getter returns.
                if (InheritedProperties.Value)
                {
                    return ZeitraumInherited();
                }
                else
                {
                    return GetOrCreateProperty<int>(Eigenschaften.PropertyItem_Zeitraum).Value;
                }
            }
            set { GetOrCreateProperty<int>(Eigenschaften.PropertyItem_Zeitraum).Value = value; }
        }

        public int SonstLeist
        {
            get { return GetOrCreateProperty<int>(Eigenschaften.PropertyItem_SonstLeist).Value; }
            set { GetOrCreateProperty<int>(Eigenschaften.PropertyItem_SonstLeist).Value = value; }
        }

        public int MonAbg18a
        {
            get { return GetOrCreateProperty<int>(Eigenschaften.PropertyItem_MonAbg18a).Value; }
            set { GetOrCreateProperty<int>(Eigenschaften.PropertyItem_MonAbg18a).Value = value; }
        }

        public int Anzeige
        {
            get { return GetOrCreateProperty<int>(Eigenschaften.PropertyItem_Anzeige).Value; }
            set { GetOrCreateProperty<int>(Eigenschaften.PropertyItem_Anzeige).Value = value; }
        }

        public bool Beleg2
        {
            get { return GetOrCreateProperty<bool>(Eigenschaften.PropertyItem_Beleg2).Value; }
            set { GetOrCreateProperty<bool>(Eigenschaften.PropertyItem_Beleg2).Value = value; }
        }

        public bool Abschluss
        {
            get
            {
                if (InheritedProperties.Value)
                {
                    // In inherited mode only BuchungsForm decides; see AbschlussInherited.
                    return AbschlussInherited;
                }
                else
                {
                    return GetOrCreateProperty<bool>(Eigenschaften.PropertyItem_Abschluss).Value;
                }
            }
            set { GetOrCreateProperty<bool>(Eigenschaften.PropertyItem_Abschluss).Value = value; }
        }

        public bool Berichtigung
        {
            get { return GetOrCreateProperty<bool>(Eigenschaften.PropertyItem_Berichtigung).Value; }
            set { GetOrCreateProperty<bool>(Eigenschaften.PropertyItem_Berichtigung).Value = value; }
        }

        public byte Zustand
        {
            // Reads the inherited value under byBuchungszustand but writes the container's own
            // entry with that key.
            get { return GetOrCreateInheritedPropertyValue<byte>("byBuchungszustand"); }
            set { GetOrCreateProperty<byte>("byBuchungszustand").Value = value; }
        }


        private byte KalenderMonatVon
        {
            // The inherited months arrive as bytes; ZeitraumInherited reads KalenderMonatBis to
            // choose the period.
            get { return GetOrCreateInheritedPropertyValue<byte>("byVonMonat"); }
            set { GetOrCreateProperty<byte>("byVonMonat").Value = value; }
        }

        private byte KalenderMonatBis
        {
            get { return GetOrCreateInheritedPropertyValue<byte>("byBisMonat"); }
            set { GetOrCreateProperty<byte>("byBisMonat").Value = value; }
        }

        private int WirtschaftsjahrId
        {
            get { return GetOrCreateInheritedPropertyValue<int>("lWJId"); }
            set { GetOrCreateProperty<int>("lWJId").Value = value; }
        }

        private int BuchungsForm
        {
            get { return GetOrCreateInheritedPropertyValue<int>("byBuchungsform"); }
            set { GetOrCreateProperty<int>("byBuchungsform").Value = value; }
        }

        public string CompanyCode
        {
            get { return GetOrCreateProperty<string>(Eigenschaften.PropertyItem_CompanyCode).Value; }
            set { GetOrCreateProperty<string>(Eigenschaften.PropertyItem_CompanyCode).Value = value; }
        }

        public string BuchungsKreiseSQL
        {
            get { return GetOrCreateProperty<string>(Eigenschaften.PropertyItem_BK_SQL).Value; }
            set { GetOrCreateProperty<string>(Eigenschaften.PropertyItem_BK_SQL).Value = value; }
        }

        public string BuchungsKreisBuchen
        {
            get { return GetOrCreateProperty<string>(Eigenschaften.PropertyItem_BK_Buchen).Value; }
            set { GetOrCreateProperty<string>(Eigenschaften.PropertyItem_BK_Buchen).Value = value; }
        }

        public string KumKreisSQL
        {
            get { return GetOrCreateProperty<string>(Eigenschaften.PropertyItem_KumKreisSQL).Value; }
            set { GetOrCreateProperty<string>(Eigenschaften.PropertyItem_KumKreisSQL).Value = value; }
        }

        public string KumKreisXML
        {
            get { return GetOrCreateProperty<string>(Eigenschaften.PropertyItem_KumKreisXML).Value; }
            set { GetOrCreateProperty<string>(Eigenschaften.PropertyItem_KumKreisXML).Value = value; }
        }

        public int MonatVon
        {
            get
            {
                // Starts at 0, which stays the result for the whole year (MeldeZeitraum 0) and for
                // any interval other than 1 or 2.
                var monVon = 0;
                if (MeldeZeitraum == 1)
                {
                    // Quarter q starts in month 3q - 2, e.g. quarter 2 gives 4 (April).
                    monVon = Zeitraum * 3 - 2;
                }
                if (MeldeZeitraum == 2)
                {
                    // The two-month codes 11 to 14 get their first month directly. Any other
                    // Zeitraum is read as a month code of ten times the month, e.g. 50 gives 5.
                    switch (Zeitraum)
                    {
                        case 11: // Jan/Feb
                            monVon = 1;
                            break;
                        case 12: // Apr/Mai
                            monVon = 4;
                            break;
                        case 13: // Jul/Aug
                            monVon = 7;
                            break;
                        case 14: // Okt/Nov
                            monVon = 10;
                            break;
                        default:
                            monVon = Zeitraum / 10;
                            break;
                    }
                }

                return monVon;
            }
        }

        public int MonatBis
        {
            get
            {
                // Stays 0 for the whole year, matching MonatVon.
                var monTo = 0;
                if (MeldeZeitraum == 1)
                {
                    // A quarter ends two months after it starts, e.g. quarter 2 gives 4 + 2 = 6.
                    monTo = MonatVon + 2;
                }

                if (MeldeZeitraum == 2)
                {
                    // Two-month periods end one month after MonatVon, e.g. 12 gives 4 + 1 = 5. A
                    // single month starts and ends in the same month.
                    switch (Zeitraum)
                    {
                        case 11: // Jan/Feb
                        case 12: // Apr/Mai
                        case 13: // Jul/Aug
                        case 14: // Okt/Nov
                            monTo = MonatVon + 1;
                            break;
                        default:
                            monTo = MonatVon;
                            break;
                    }
                }

                return monTo;
            }
        }

        /// <summary>
        /// Gibt true zurück, wenn es sich um eine abgeschlossene Buchung handelt.
        /// </summary>
        private bool AbschlussInherited
        {
            get
            {
                // Only form 1 counts as closed; every other value, including 0, returns false.
                if (BuchungsForm == 1)
                { // 1=BuchungsForm_Abgeschlossen
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        private int ZeitraumInherited()
        {
            var iZeitraum = 0;
            // The current interval takes precedence over the stored one unless it still holds the
            // 99 marker from the constructor.
            var MeldezeitraumForm = _AktMeldeZeitraum;

            if (_AktMeldeZeitraum == 99)
            {
                MeldezeitraumForm = MeldeZeitraum;
            }

            switch (MeldezeitraumForm)
            {
                case 0:
                    {
                        iZeitraum = 0;
                        break;
                    }
                case 1:
                    {
                        // The quarter is chosen from the last month of the inherited range. Months
                        // 1 to 3 give 1, 4 to 6 give 2 and 7 to 9 give 3. Any other value, 10 to
                        // 12 included, gives 4.
                        switch (KalenderMonatBis)
                        {
                            case 1:
                            case 2:
                            case 3:
                                {
                                    iZeitraum = 1;
                                    break;
                                }
                            case 4:
                            case 5:
                            case 6:
                                {
                                    iZeitraum = 2;
                                    break;
                                }
                            case 7:
                            case 8:
                            case 9:
                                {
                                    iZeitraum = 3;
                                    break;
                                }
                            default:
                                {
                                    iZeitraum = 4;
                                    break;
                                }
                        }
                        break;
                    }
                case 2:
                    {
                        // The last month is encoded as month times ten, e.g. KalenderMonatBis 5
                        // gives 50. The two-month codes 11 to 14 are never produced here.
                        iZeitraum = KalenderMonatBis * 10;
                        break;
                    }
            }

            // Interval values other than 0, 1 and 2 match no case and return 0.
            return iZeitraum;
        }
    }
}
