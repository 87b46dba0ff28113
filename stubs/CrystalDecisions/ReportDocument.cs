// Stands in for the report renderer: the report document and its parts (tables, sections,
// subreports, print options). A report file here is a plain text placeholder whose lines name what
// the report holds; other lines are ignored:
//   parameter <name> [<kind>]        e.g. "parameter DatumOd DateParameter" (default StringParameter)
//   table <name>                     a table of the report
//   subreport <name> [<table> ...]   a subreport and its tables
// Export writes the report's name, its parameter values and the rows of the data it was given.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        private string callaza_i_sName = "";
        private DataSet callaza_i_dsData;

        public string FilePath { get; private set; } = "";
        public Database Database { get; private set; } = new Database();
        public ParameterFields ParameterFields { get; private set; } = new ParameterFields();
        public ReportDefinition ReportDefinition { get; private set; } = new ReportDefinition();
        public ExportOptions ExportOptions { get; private set; } = new ExportOptions();
        public PrintOptions PrintOptions { get; private set; } = new PrintOptions();

        /// <summary>
        /// Reads the report file; a missing file throws as in the renderer.
        /// </summary>
        public void Load(string filename)
        {
            // Crystal Reports loads a binary report file; this stub reads a text file and uses
            // only its parameter, table and subreport lines.
            string[] lines = File.ReadAllLines(filename);
            FilePath = filename;
            callaza_i_sName = filename.Substring(filename.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            if (callaza_i_sName.LastIndexOf('.') > 0) callaza_i_sName = callaza_i_sName.Substring(0, callaza_i_sName.LastIndexOf('.'));
            foreach (string line in lines)
            {
                string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length < 2) continue;
                if (w[0] == "parameter")
                {
                    ParameterField field = new ParameterField();
                    field.Name = w[1];
                    if (w.Length > 2) field.ParameterValueType = (ParameterValueKind)Enum.Parse(typeof(ParameterValueKind), w[2]);
                    ParameterFields.Add(field);
                }
                else if (w[0] == "table")
                {
                    Database.Tables.Add(new Table(w[1]));
                }
                else if (w[0] == "subreport")
                {
                    ReportDocument sub = new ReportDocument();
                    sub.callaza_i_sName = w[1];
                    for (int i = 2; i < w.Length; i++) sub.Database.Tables.Add(new Table(w[i]));
                    ReportDefinition.Sections[0].ReportObjects.Add(new SubreportObject(w[1], sub));
                }
            }
        }

        public void SetDataSource(DataSet dataSet)
        {
            callaza_i_dsData = dataSet;
        }

        public void Export()
        {
            Export(ExportOptions);
        }

        /// <summary>
        /// Writes the report to the disk file of the options: a PDF for PortableDocFormat, plain
        /// text otherwise. Every parameter of the report needs a value.
        /// </summary>
        public void Export(ExportOptions options)
        {
            DiskFileDestinationOptions disk = options.DestinationOptions as DiskFileDestinationOptions;
            if (options.ExportDestinationType != ExportDestinationType.DiskFile || disk == null || String.IsNullOrEmpty(disk.DiskFileName))
                throw new InvalidOperationException("Invalid export options: a disk file is needed.");
            foreach (ParameterField field in ParameterFields)
            {
                if (field.CurrentValues.Count == 0) throw new InvalidOperationException("Missing parameter values: " + field.Name);
            }
            List<string> lines = CALLAZA_m_GetLines();
            // Crystal Reports writes each format in that format's own file type; this stub writes
            // plain UTF-8 text for every format other than PDF.
            if (options.ExportFormatType == ExportFormatType.PortableDocFormat)
                File.WriteAllBytes(disk.DiskFileName, CALLAZA_PdfText.CALLAZA_m_Write(lines));
            else
                File.WriteAllLines(disk.DiskFileName, lines.ToArray(), new UTF8Encoding(false));
        }

        public void Close()
        {
            callaza_i_dsData = null;
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// The text of the report: its name, parameter values, tables with their logon and data,
        /// then the same for each subreport.
        /// </summary>
        internal List<string> CALLAZA_m_GetLines()
        {
            List<string> lines = new List<string>();
            lines.Add("Report: " + callaza_i_sName);
            if (FilePath != "") lines.Add("File: " + FilePath);
            foreach (ParameterField field in ParameterFields)
            {
                List<string> values = new List<string>();
                foreach (ParameterDiscreteValue value in field.CurrentValues) values.Add(CALLAZA_m_Format(value.Value));
                lines.Add("Parameter " + field.Name + " = " + String.Join(", ", values));
            }
            foreach (Table table in Database.Tables)
            {
                ConnectionInfo ci = table.LogOnInfo.ConnectionInfo;
                lines.Add("Table " + table.Name + (table.Location != table.Name ? " at " + table.Location : "") + (ci.DatabaseName != "" ? ", database " + ci.DatabaseName + " on " + ci.ServerName : ""));
                if (table.callaza_i_dtData != null) CALLAZA_m_AddRows(lines, table.callaza_i_dtData);
            }
            if (callaza_i_dsData != null)
            {
                foreach (DataTable dt in callaza_i_dsData.Tables) CALLAZA_m_AddRows(lines, dt);
            }
            foreach (Section section in ReportDefinition.Sections)
            {
                foreach (ReportObject ro in section.ReportObjects)
                {
                    if (ro.Kind != ReportObjectKind.SubreportObject) continue;
                    List<string> subLines = ((SubreportObject)ro).callaza_i_rdReport.CALLAZA_m_GetLines();
                    lines.Add("Subreport: " + ((SubreportObject)ro).SubreportName);
                    for (int i = 1; i < subLines.Count; i++) lines.Add("  " + subLines[i]);
                }
            }
            return lines;
        }

        private static void CALLAZA_m_AddRows(List<string> lines, DataTable dt)
        {
            lines.Add("Data " + dt.TableName + ": " + dt.Rows.Count + " rows");
            List<string> cells = new List<string>();
            foreach (DataColumn dc in dt.Columns) cells.Add(dc.ColumnName);
            lines.Add("  " + String.Join(" | ", cells));
            foreach (DataRow dr in dt.Rows)
            {
                cells.Clear();
                foreach (DataColumn dc in dt.Columns) cells.Add(CALLAZA_m_Format(dr[dc]));
                lines.Add("  " + String.Join(" | ", cells));
            }
        }

        private static string CALLAZA_m_Format(object value)
        {
            if (value is DateTime d) return d.TimeOfDay == TimeSpan.Zero ? d.ToString("yyyy-MM-dd") : d.ToString("yyyy-MM-dd HH:mm:ss");
            if (value is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
            return Convert.ToString(value);
        }
    }

    public class Database
    {
        public Tables Tables { get; private set; } = new Tables();
    }

    /// <summary>
    /// Crystal Reports' Tables collection can also be indexed by table name; this List can be
    /// indexed only by position.
    /// </summary>
    public class Tables : List<Table>
    {
    }

    public class Table
    {
        internal DataTable callaza_i_dtData;

        public Table(string name)
        {
            Name = name;
            Location = name;
        }

        public string Name { get; private set; }
        public string Location { get; set; }
        public TableLogOnInfo LogOnInfo { get; private set; } = new TableLogOnInfo();

        public void ApplyLogOnInfo(TableLogOnInfo logOnInfo)
        {
            // Crystal Reports applies the logon to the table's connection; this stub only stores
            // it and connects to nothing.
            LogOnInfo = logOnInfo;
        }

        public void SetDataSource(DataTable dataTable)
        {
            callaza_i_dtData = dataTable;
        }
    }

    /// <summary>
    /// A Crystal Reports report has several sections holding all its report objects, such as
    /// fields, text and subreports; this stub has one section that holds only subreports.
    /// </summary>
    public class ReportDefinition
    {
        // One section holds the report objects of the placeholder (its subreports).
        public List<Section> Sections { get; private set; } = new List<Section> { new Section() };
    }

    public class Section
    {
        public List<ReportObject> ReportObjects { get; private set; } = new List<ReportObject>();
    }

    public class ReportObject
    {
        public ReportObjectKind Kind { get; protected set; }
    }

    public class SubreportObject : ReportObject
    {
        internal ReportDocument callaza_i_rdReport;

        internal SubreportObject(string name, ReportDocument report)
        {
            Kind = ReportObjectKind.SubreportObject;
            SubreportName = name;
            callaza_i_rdReport = report;
        }

        public string SubreportName { get; private set; }

        public ReportDocument OpenSubreport(string subreportName)
        {
            if (subreportName != SubreportName) throw new ArgumentException("Invalid subreport name: " + subreportName);
            return callaza_i_rdReport;
        }
    }

    public class PrintOptions
    {
        public PaperSize PaperSize { get; set; }
        public PageMargins PageMargins { get; private set; }

        public void ApplyPageMargins(PageMargins margins)
        {
            PageMargins = margins;
        }
    }
}
