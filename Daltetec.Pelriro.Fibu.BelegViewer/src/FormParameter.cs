using System;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
	/// <summary>
	/// Parameterklasse zum Speichern der Fensterkoordinaten z.B. im DC
	/// </summary>
    [Serializable]
    public class FormParameter
    {
        public int Height { get; set; }

        public int Left { get; set; }

        public int Top { get; set; }

        public int Width { get; set; }

        /// <summary>
        /// Standardkonstruktor setzt die internen Werte auf mögliche sichtbbare Optionen
        /// </summary>
        public FormParameter()
        {
            Height = 600;
            Left = 50;
            Top = 50;
            Width = 400;
        }

        /// <summary>
        /// Gibt den Fensters als Point Objekt zurück, ein negativer Top Wert wird zu 0 ausgeglichen
        /// </summary>
        internal System.Drawing.Point Location
        {
            get {
                int top = this.Top < 0 ? 0 : this.Top;
                return new System.Drawing.Point(this.Left, top);
            }
        }
    }
}
