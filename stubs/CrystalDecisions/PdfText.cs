// Stands in for the report renderer: writes lines of text as a simple PDF (A4 pages of 9 pt
// Helvetica). Letters outside ASCII lose their accents (c for č); other such characters become '?'.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace CrystalDecisions.CrystalReports.Engine
{
    internal static class CALLAZA_PdfText
    {
        private const int callaza_c_iLinesPerPage = 68;
        private const int callaza_c_iLineWidth = 100;

        /// <summary>
        /// Crystal Reports exports the designed report layout to PDF; this stub's PDF holds only
        /// plain text lines, and letters outside ASCII lose their accents.
        /// </summary>
        public static byte[] CALLAZA_m_Write(List<string> lines)
        {
            // long lines are wrapped, then the lines are cut into pages
            List<string> wrapped = new List<string>();
            foreach (string line in lines)
            {
                string rest = CALLAZA_m_Ascii(line);
                while (rest.Length > callaza_c_iLineWidth)
                {
                    wrapped.Add(rest.Substring(0, callaza_c_iLineWidth));
                    rest = "    " + rest.Substring(callaza_c_iLineWidth);
                }
                wrapped.Add(rest);
            }
            List<string> pages = new List<string>();
            for (int i = 0; i < wrapped.Count || i == 0; i += callaza_c_iLinesPerPage)
            {
                StringBuilder content = new StringBuilder("BT /F1 9 Tf 11 TL 40 800 Td\n");
                for (int j = i; j < Math.Min(i + callaza_c_iLinesPerPage, wrapped.Count); j++)
                {
                    content.Append('(').Append(wrapped[j].Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
                }
                content.Append("ET\n");
                pages.Add(content.ToString());
            }

            // objects: 1 catalog, 2 page tree, 3 font, then a page and its content per page
            List<string> objects = new List<string>();
            StringBuilder kids = new StringBuilder();
            for (int p = 0; p < pages.Count; p++) kids.Append(4 + 2 * p).Append(" 0 R ");
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add("<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            for (int p = 0; p < pages.Count; p++)
            {
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * p) + " 0 R >>");
                objects.Add("<< /Length " + pages[p].Length + " >>\nstream\n" + pages[p] + "endstream");
            }

            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int o = 0; o < objects.Count; o++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(o + 1).Append(" 0 obj\n").Append(objects[o]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets) pdf.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        private static string CALLAZA_m_Ascii(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                if (c >= ' ' && c < 127) { sb.Append(c); continue; }
                string d = c.ToString().Normalize(NormalizationForm.FormD);
                sb.Append(d[0] >= ' ' && d[0] < 127 ? d[0] : '?');
            }
            return sb.ToString();
        }
    }
}
