using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using CALLAZA.Base.MainAddOn;
using SAPbouiCOM;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace CALLAZA.QUAMEZO.Tests
{
    /// <summary>
    /// Starts the main add-on once, the way the start does (CALLAZA.Start.Program), on the client
    /// stand-in and the company database of the settings CALLAZA_DB_* (stubs/SAPbobsCOM/setup-db.sh).
    /// The main add-on's own tables are dropped first, so every run is a first installation. Beside
    /// it runs one segment, TESTSEG: the framework's add-on class with the data a segment's
    /// resources give (its version, its module table, one module), so that the jobs that work on
    /// segments have one whatever segment part builds.
    /// </summary>
    public sealed class QuamezoFixture : IDisposable
    {
        public static readonly string[] OwnTables = { "CALLAZA_VERXX", "CALLAZA_SEGMXX", "CALLAZA_LICXX", "CALLAZA_ABNAS", "CALLAZA_XXNAS", "CALLAZA_TMODUL" };

        public readonly Recorder Out = new Recorder();
        public readonly string StartUp = AppDomain.CurrentDomain.BaseDirectory;
        public readonly SAPbobsCOM.Company Company = new SAPbobsCOM.Company();
        public Session S;
        private readonly string callaza_i_sTaxId;

        public QuamezoFixture()
        {
            Environment.SetEnvironmentVariable("CALLAZA_INSTALLATION_NUMBER", "0020123456");
            Environment.SetEnvironmentVariable("CALLAZA_SYSTEM_NUMBER", "000000000312345678");
            Environment.SetEnvironmentVariable("CALLAZA_HARDWARE_KEY", "A1234567890");
            Assert.True(Company.Connect() == 0, Company.GetLastErrorDescription());
            foreach (string sTable in OwnTables)
            {
                Exec("DROP TABLE IF EXISTS \"@" + sTable + "\"");
                Exec("DELETE FROM \"CUFD\" WHERE \"TableID\" = @p0", "@" + sTable);
                Exec("DELETE FROM \"UFD1\" WHERE \"TableID\" = @p0", "@" + sTable);
                Exec("DELETE FROM \"OUTB\" WHERE \"TableName\" = @p0", sTable);
            }
            Exec("DROP FUNCTION IF EXISTS \"sp_CALLAZA_AB_CheckCLC\"");
            // a licence request needs the company's identification number
            callaza_i_sTaxId = Scalar("SELECT \"TaxIdNum\" FROM \"OADM\"");
            Exec("UPDATE \"OADM\" SET \"TaxIdNum\" = '12345678'");
            SAPbouiCOM.Application.Out = Out;
            S = Start();
        }

        /// <summary>Starts the client, the main add-on (as the start does) and TESTSEG.</summary>
        public Session Start()
        {
            SAPbouiCOM.Application app = new SAPbouiCOM.Application();
            app.Company.SetDICompany(Company);
            CALLAZA_MainAddOn main = new CALLAZA_MainAddOn();
            main.CALLAZA_p_SboApplication = app;
            main.CALLAZA_p_AddOnStartUpPath = StartUp;
            Assert.True(CALLAZA.Start.Program.CALLAZA_m_StartAddOns(main, StartUp), "the main add-on did not start");
            return new Session(this, app, main, new TestSegment(main, StartUp));
        }

        public void Exec(string sSql, params object[] aValues)
        {
            ((SAPbobsCOM.Recordset)Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset)).DoQuery(sSql, aValues);
        }

        /// <summary>The first value of a query as text ("" when there is no row).</summary>
        public string Scalar(string sSql, params object[] aValues)
        {
            SAPbobsCOM.Recordset rs = (SAPbobsCOM.Recordset)Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            rs.DoQuery(sSql, aValues);
            return rs.RecordCount == 0 ? "" : CALLAZA.Base.Bussiness.CALLAZA_Bussiness.CALLAZA_m_ToText(rs.Fields.Item(0).Value);
        }

        public void Dispose()
        {
            Exec("UPDATE \"OADM\" SET \"TaxIdNum\" = @p0", callaza_i_sTaxId);
            Company.Disconnect();
        }
    }

    /// <summary>One start of the client with the add-ons; actions go through the client's host part.</summary>
    public sealed class Session
    {
        private readonly QuamezoFixture callaza_i_F;

        public Session(QuamezoFixture f, SAPbouiCOM.Application app, CALLAZA_MainAddOn main, TestSegment segment)
        {
            callaza_i_F = f;
            App = app;
            Main = main;
            Segment = segment;
        }

        public SAPbouiCOM.Application App { get; private set; }
        public CALLAZA_MainAddOn Main { get; private set; }
        public CALLAZA_AddOn AddOn { get { return (CALLAZA_AddOn)Main.CALLAZA_p_MainClass; } }
        public TestSegment Segment { get; private set; }
        public Form Form { get { return App.Forms.ActiveForm; } }

        /// <summary>Performs host actions (one a line, see SAPbouiCOM.Host) as a user does.</summary>
        public void Do(params string[] asLines)
        {
            SAPbouiCOM.Host.Run(App, new StringReader(string.Join("\n", asLines)), callaza_i_F.Out);
        }

        public string Value(string sItem)
        {
            object o = Form.Items.Item(sItem).Specific;
            return o is EditText ? ((EditText)o).Value : o is CheckBox ? (((CheckBox)o).Checked ? "Y" : "N") : "";
        }

        public string Caption(string sItem)
        {
            return ((CheckBox)Form.Items.Item(sItem).Specific).Caption;
        }

        public bool Enabled(string sItem)
        {
            return Form.Items.Item(sItem).Enabled;
        }

        public string Cell(string sMatrix, string sColumn, int iRow)
        {
            return ((EditText)((Matrix)Form.Items.Item(sMatrix).Specific).Columns.Item(sColumn).Cells.Item(iRow).Specific).Value;
        }

        /// <summary>Closes the add-on forms still open (a test leaves the client as it found it).</summary>
        public void CloseForms()
        {
            while (App.Forms.ActiveForm != null && App.Forms.ActiveForm.TypeEx.StartsWith("CALLAZA_"))
            {
                App.Forms.ActiveForm.Close();
            }
        }
    }

    /// <summary>
    /// A segment: the framework's add-on class with what a segment part gives it at start-up
    /// (version TESTSEG 1.0.0, a module table CALLAZA_TMODUL with the module TMOD, the hook form
    /// CALLAZA_SAPFORM, a menu), started as the parts start: up to date when its version row has
    /// its version, active when that row says so. Its menu counts the menu events it gets.
    /// </summary>
    public sealed class TestSegment : CALLAZA.Base.AddOn.CALLAZA_AddOn
    {
        private const string callaza_c_sCompany =
            "<Company version=\"1.0.0\"><Table name=\"CALLAZA_TMODUL\" description=\"Modules of TESTSEG\" type=\"bott_NoObject\">"
            + "<Column name=\"CALLAZA_CODE\" description=\"Module\" type=\"db_Alpha\" size=\"20\" />"
            + "<Column name=\"CALLAZA_SCOD\" description=\"Sub-module\" type=\"db_Alpha\" size=\"20\" />"
            + "<Column name=\"CALLAZA_REG\" description=\"Registered\" type=\"db_Alpha\" size=\"1\" />"
            + "<Column name=\"CALLAZA_ENBL\" description=\"Switched on\" type=\"db_Alpha\" size=\"1\" />"
            + "</Table></Company>";

        public int MenuEvents;

        public TestSegment(CALLAZA_MainAddOn main, string startUp)
            : base("AB", main, "TESTSEG", "T", "", startUp, "TESTSEG/Forms", "TESTSEG/Menu", "TESTSEG/CodeList", "TESTSEG/Help", "TESTSEG/Messages",
                   "TESTSEG/Reports", "TESTSEG/Rpt", "TESTSEG/Schema", "TESTSEG/SqlSource", "TESTSEG/Images", "TESTSEG/Templates", "", "TS", 1)
        {
            CALLAZA_p_ProjectNamespace = "CALLAZA.QUAMEZO.Tests.";
            new CALLAZA.Base.Bussiness.CALLAZA_Bussiness(this);
            CALLAZA_p_AddOnVersion = "1.0.0";
            CALLAZA_p_AddOnDataset = Read("<TestSegment><Addon><addonversion>1.0.0</addonversion></Addon></TestSegment>");
            CALLAZA_p_CompanyDataset = Read(callaza_c_sCompany);
            CALLAZA_p_Moduls["TMOD"] = "N;N;Testovací modul;;;";
            CALLAZA_p_SubModuls["TMOD;"] = "N;N;Testovací modul";

            Hashtable htVersions = null;
            bool bExists = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable88(CALLAZA_p_TableSEGMXX, CALLAZA_p_AddOnCode, false, ref htVersions, false);
            CALLAZA_p_CompanyTestOK = CALLAZA_m_TestCompany(CALLAZA_p_CompanyDataset);
            CALLAZA_p_CompanySPTestOK = CALLAZA_p_CompanyOBTestOK = CALLAZA_p_CompanyCLTestOK = CALLAZA_p_CompanyUPTestOK = CALLAZA_p_CompanyTDBTestOK = CALLAZA_p_CLCTestOK = true;
            CALLAZA_p_AddonVersionChanged = htVersions["ad"].ToString() != CALLAZA_p_AddOnVersion;
            CALLAZA_p_AddOnAllOK = CALLAZA_p_AddOnWasAllOK = CALLAZA_p_CompanyTestOK && !CALLAZA_p_AddonVersionChanged;
            CALLAZA_p_AddOnWasActive = bExists && htVersions["akt"].ToString() == "Y";
            CALLAZA_p_AddOnActive = CALLAZA_p_AddOnAllOK && CALLAZA_p_AddOnWasActive;
            CALLAZA_p_RegisteredMenuEvent = true;
            CALLAZA_p_VerifyLicence = true;
            CALLAZA_m_UseDemoSetting();
            if (main.CALLAZA_p_AddOnAllOK && CALLAZA_p_AddOnActive)
            {
                CALLAZA_m_RefreshMenu();
                CALLAZA_m_CreateForm("CALLAZA_SAPFORM", this);
                CALLAZA_m_RegistryEvents(false, true, false, false, false);
            }
        }

        private static DataSet Read(string sXml)
        {
            DataSet ds = new DataSet();
            ds.ReadXml(new StringReader(sXml), XmlReadMode.Auto);
            return ds;
        }

        protected override CALLAZA.Base.Form.CALLAZA_Form CALLAZA_m_LoaderCallazaForms(string sFormName, object oParent)
        {
            // the segment's hook on the client's forms (it has no form file)
            CALLAZA_p_Form = sFormName == "CALLAZA_SAPFORM" ? new CALLAZA.Base.Form.CALLAZA_Form(this, sFormName, oParent) : null;
            return CALLAZA_p_Form;
        }

        protected override CALLAZA.Base.Menu.CALLAZA_Menu CALLAZA_m_LoaderCallazaMenu(string sMenuName)
        {
            CALLAZA_p_Menu = new CountingMenu(this, sMenuName);
            return CALLAZA_p_Menu;
        }

        private sealed class CountingMenu : CALLAZA.Base.Menu.CALLAZA_Menu
        {
            public CountingMenu(TestSegment segment, string sMenuName) : base(segment, sMenuName) { }

            protected override void CALLAZA_m_MenuEvent_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
            {
                Interlocked.Increment(ref ((TestSegment)CALLAZA_p_AddOn).MenuEvents);
                base.CALLAZA_m_MenuEvent_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
    }

    /// <summary>The client's output (message boxes, status bar, host), kept and shown.</summary>
    public sealed class Recorder : TextWriter
    {
        private readonly StringBuilder callaza_i_sb = new StringBuilder();

        public override Encoding Encoding { get { return Encoding.UTF8; } }

        public override void Write(char value)
        {
            lock (callaza_i_sb) callaza_i_sb.Append(value);
            Console.Write(value);
        }

        public override void Write(string value)
        {
            lock (callaza_i_sb) callaza_i_sb.Append(value);
            Console.Write(value);
        }

        public int Mark { get { lock (callaza_i_sb) return callaza_i_sb.Length; } }

        public string Since(int iMark)
        {
            lock (callaza_i_sb) return callaza_i_sb.ToString(iMark, callaza_i_sb.Length - iMark);
        }

        /// <summary>Waits (for the add-ons' worker threads) until a text was written after the mark.</summary>
        public bool WaitFor(int iMark, string sText, int iMs)
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(iMs); DateTime.Now < end; Thread.Sleep(100))
            {
                if (Since(iMark).Contains(sText)) return true;
            }
            return false;
        }
    }

    /// <summary>The tests of a class run in the order of their names (they follow one installation).</summary>
    public sealed class ByNameOrderer : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
        }
    }
}
