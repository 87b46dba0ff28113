// Stands in for the report renderer: the shared types (logon, parameter and export settings) that the
// add-ons set on a report.
using System.Collections.Generic;

namespace CrystalDecisions.Shared
{
    public enum ParameterValueKind { StringParameter, NumberParameter, CurrencyParameter, BooleanParameter, DateParameter }
    /// <summary>
    /// Only two formats here; the library's enum also lists others, such as spreadsheet and
    /// word-processor formats.
    /// </summary>
    public enum ExportFormatType { NoFormat, PortableDocFormat }
    public enum ExportDestinationType { NoDestination, DiskFile }
    public enum ReportObjectKind { SubreportObject }
    public enum PaperSize { DefaultPaperSize, PaperA4 }

    // One logon property of a table (for example "Connection String").
    public class NameValuePair2
    {
        public string Name;
        public object Value { get; set; }
    }

    public class NameValuePairs2 : List<NameValuePair2>
    {
        public bool ContainsKey(string name)
        {
            return LookupNameValuePair(name) != null;
        }

        public NameValuePair2 LookupNameValuePair(string name)
        {
            return Find(p => p.Name == name);
        }
    }

    public class ConnectionInfo
    {
        public string ServerName { get; set; } = "";
        public string DatabaseName { get; set; } = "";
        public string UserID { get; set; } = "";
        public string Password { get; set; } = "";
        public bool IntegratedSecurity { get; set; }
        public bool AllowCustomConnection { get; set; }
        public NameValuePairs2 LogonProperties { get; } = new NameValuePairs2();
    }

    public class TableLogOnInfo
    {
        public ConnectionInfo ConnectionInfo { get; set; } = new ConnectionInfo();
    }

    public class TableLogOnInfos : List<TableLogOnInfo>
    {
    }

    public class ParameterDiscreteValue
    {
        public object Value { get; set; }
    }

    public class ParameterValues : List<ParameterDiscreteValue>
    {
    }

    public class ParameterField
    {
        public string Name { get; set; }
        public ParameterValueKind ParameterValueType { get; set; }
        public ParameterValues CurrentValues { get; set; } = new ParameterValues();
    }

    public class ParameterFields : List<ParameterField>
    {
        // A name that is not a parameter of the report gives null.
        public ParameterField this[string name]
        {
            get { return Find(p => p.Name == name); }
        }
    }

    public class DiskFileDestinationOptions
    {
        public string DiskFileName { get; set; }
    }

    /// <summary>
    /// Empty in this stub. The library's class has page-range settings (UsePageRange,
    /// FirstPageNumber, LastPageNumber).
    /// </summary>
    public class PdfRtfWordFormatOptions
    {
    }

    public class ExportOptions
    {
        public ExportFormatType ExportFormatType { get; set; }
        public ExportDestinationType ExportDestinationType { get; set; }
        public object FormatOptions { get; set; }
        public object DestinationOptions { get; set; }

        // The same destination under its other name.
        public object ExportDestinationOptions
        {
            get { return DestinationOptions; }
            set { DestinationOptions = value; }
        }

        public static DiskFileDestinationOptions CreateDiskFileDestinationOptions()
        {
            return new DiskFileDestinationOptions();
        }
    }

    // Margins in twips (1/1440 inch).
    public struct PageMargins
    {
        /// <summary>
        /// There is no rightMargin field here, unlike the library's struct, which holds all four
        /// sides.
        /// </summary>
        public int topMargin;
        public int leftMargin;
        public int bottomMargin;
    }
}
