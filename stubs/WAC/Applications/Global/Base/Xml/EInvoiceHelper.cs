// Stand-in for WAC.Applications.Global.Base.Xml.EInvoiceHelper, the host's e-invoice check: an XML file
// is an e-invoice (XRechnung) when its root is a UBL Invoice/CreditNote or a CII CrossIndustryInvoice;
// a PDF is a ZUGFeRD / Factur-X invoice when it carries such an XML as an embedded file.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace WAC.Applications.Global.Base.Xml
{
    public class EInvoiceHelper
    {
        private static readonly string[] EmbeddedInvoiceNames = { "factur-x.xml", "zugferd-invoice.xml", "xrechnung.xml", "order-x.xml" };

        public bool IsXInvoice(string fileName)
        {
            if (!HasExtension(fileName, ".xml") || !File.Exists(fileName)) return false;
            try
            {
                using (XmlReader reader = XmlReader.Create(fileName, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
                {
                    reader.MoveToContent();
                    return reader.LocalName == "CrossIndustryInvoice"
                        || ((reader.LocalName == "Invoice" || reader.LocalName == "CreditNote") && reader.NamespaceURI.StartsWith("urn:oasis:names:specification:ubl:schema:xsd:", StringComparison.Ordinal));
                }
            }
            catch (XmlException)
            {
                return false;
            }
        }

        public bool IsZugferdPdf(string fileName)
        {
            if (!HasExtension(fileName, ".pdf") || !File.Exists(fileName)) return false;
            string pdf = Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(fileName));
            if (NamesEmbeddedInvoice(pdf)) return true;
            // File specifications may sit in compressed object streams.
            foreach (Match stream in Regex.Matches(pdf, @"/Type\s*/ObjStm[^>]*>>\s*stream\r?\n", RegexOptions.Singleline))
            {
                int start = stream.Index + stream.Length;
                int end = pdf.IndexOf("endstream", start, StringComparison.Ordinal);
                if (end > start + 2 && NamesEmbeddedInvoice(Inflate(pdf.Substring(start + 2, end - start - 2)))) return true;
            }
            return false;
        }

        private static bool NamesEmbeddedInvoice(string text)
        {
            if (text.IndexOf("/EmbeddedFile", StringComparison.Ordinal) < 0 && text.IndexOf("/Filespec", StringComparison.Ordinal) < 0) return false;
            foreach (string name in EmbeddedInvoiceNames)
            {
                if (text.IndexOf("(" + name + ")", StringComparison.OrdinalIgnoreCase) >= 0) return true;
            }
            return false;
        }

        private static string Inflate(string latin1)
        {
            try
            {
                byte[] data = Encoding.GetEncoding("ISO-8859-1").GetBytes(latin1);
                using (var input = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
                using (var output = new MemoryStream())
                {
                    input.CopyTo(output);
                    return Encoding.GetEncoding("ISO-8859-1").GetString(output.ToArray());
                }
            }
            catch (InvalidDataException)
            {
                return string.Empty;
            }
        }

        private static bool HasExtension(string fileName, string extension)
        {
            return !string.IsNullOrEmpty(fileName) && string.Equals(Path.GetExtension(fileName), extension, StringComparison.OrdinalIgnoreCase);
        }
    }
}
