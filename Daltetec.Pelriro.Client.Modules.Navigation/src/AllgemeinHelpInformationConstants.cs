/*
 * Holds the navigation's help topics as shared read-only pairs of help file name and topic; all
 * three point into the same help file.
 */
using System;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    /// <summary>
    /// Hilfethemen (Hilfedatei, Thema) der Navigation.
    /// </summary>
    public static class AllgemeinHelpInformationConstants
    {
        public static readonly Tuple<string, string> Aktenmanager = Tuple.Create("Pelriro.chm", "Aktenmanager");

        public static readonly Tuple<string, string> Filtergruppen = Tuple.Create("Pelriro.chm", "Filtergruppen");

        public static readonly Tuple<string, string> Zuletztverwendet = Tuple.Create("Pelriro.chm", "Zuletztverwendet");
    }
}
