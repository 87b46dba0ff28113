// Stands in for the report renderer: the viewer control, a plain WinForms control that shows the
// text of its report (name, parameter values, tables and rows) in a read-only text box.
using System;
using System.Drawing;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
    public enum ToolPanelViewType { None }

    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void ExceptionEventHandler(object source, ExceptionEventArgs e);

    public class CrystalReportViewer : UserControl
    {
        private TextBox callaza_i_txtReport;

        public CrystalReportViewer()
        {
            callaza_i_txtReport = new TextBox();
            callaza_i_txtReport.Multiline = true;
            callaza_i_txtReport.ReadOnly = true;
            callaza_i_txtReport.ScrollBars = ScrollBars.Both;
            callaza_i_txtReport.WordWrap = false;
            callaza_i_txtReport.Font = new Font(FontFamily.GenericMonospace, 9);
            callaza_i_txtReport.Dock = DockStyle.Fill;
            Controls.Add(callaza_i_txtReport);
        }

        public event ExceptionEventHandler Error;

        public object ReportSource { get; set; }
        public bool ShowRefreshButton { get; set; }
        public int ActiveViewIndex { get; set; }
        public ToolPanelViewType ToolPanelView { get; set; }

        // The report is shown when the control first appears; a failure goes to the Error event.
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                callaza_i_txtReport.Lines = ((ReportDocument)ReportSource).CALLAZA_m_GetLines().ToArray();
            }
            catch (Exception ex)
            {
                ExceptionEventArgs args = new ExceptionEventArgs(ex);
                if (Error != null) Error(this, args);
                if (!args.Handled) callaza_i_txtReport.Text = ex.Message;
            }
        }
    }
}
