using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using CALLAZA.Base.MainAddOn;
using Xunit;

namespace CALLAZA.BANKA.Tests
{
    // Starts the main add-on (QUAMEZO) and the segment BANKA once for the whole test run, the way
    // the start program does (CALLAZA.Start.Program.CALLAZA_m_StartAddOns), on the client stand-in
    // and the company database made by stubs/SAPbobsCOM/setup-db.sh on a running PostgreSQL
    // (settings CALLAZA_DB_*). When BANKA's database objects are not up to date or the segment is
    // not active, the main add-on's own upgrade (menu CALLAZA_AB_UpgradeN) and activation (menu
    // CALLAZA_AB_AktivaciaA) run first, as a user would do it, and the add-ons start again.
    // Then BANKA's settings are opened once, if they are not there yet. The licence stays as it
    // is (none: demo mode). A test class uses it with [Collection("BANKA")] and a constructor
    // parameter BankaFixture; the classes of the collection run one after the other.
    public sealed class BankaFixture : IDisposable
    {
        private readonly Tee callaza_i_out = new Tee(Console.Out);
        private SAPbobsCOM.Company callaza_i_company;

        public BankaFixture()
        {
            SAPbouiCOM.Application.Out = callaza_i_out;
            Start();
            if (!Banka.CALLAZA_p_AddOnAllOK)
            {
                RunMainAddOnForm("CALLAZA_AB_UpgradeN");
                Start();
            }
            if (!Banka.CALLAZA_p_AddOnActive && Banka.CALLAZA_p_AddOnAllOK)
            {
                RunMainAddOnForm("CALLAZA_AB_AktivaciaA");
                Start();
            }
            if (Banka.CALLAZA_p_Bussiness.p_Nastavenia == null && Banka.CALLAZA_p_AddOnActive)
            {
                // BANKA's settings row is made when its settings are first opened and kept when
                // they are saved (closed unsaved, the new row is removed again); the add-ons read
                // it when they start.
                App.ActivateMenuItem("CALLAZA_KB_NastaveniaS");
                SAPbouiCOM.Form settings = App.Forms.ActiveForm;
                if (settings != null)
                {
                    settings.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
                    settings.Items.Item("1").Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                    if (App.Forms.ActiveForm == settings)
                    {
                        settings.Close();
                    }
                }
                Start();
            }
            StartOutput = TakeOutput();
        }

        /// <summary>The add-ons' shared state; the main add-on is its CALLAZA_p_MainClass.</summary>
        public CALLAZA_MainAddOn Main { get; private set; }

        /// <summary>The client stand-in the add-ons run in.</summary>
        public SAPbouiCOM.Application App { get { return Main.CALLAZA_p_SboApplication; } }

        /// <summary>BANKA's add-on object, as the start made it.</summary>
        public CALLAZA.BANKA.CALLAZA_AddOn Banka { get; private set; }

        /// <summary>What the last start printed (start-up lines, message boxes, status bar).</summary>
        public string StartOutput { get; private set; }

        /// <summary>What the client printed since the last call (message boxes, status bar).</summary>
        public string TakeOutput()
        {
            return callaza_i_out.Take();
        }

        private void Start()
        {
            if (callaza_i_company != null)
            {
                callaza_i_company.Disconnect();
            }
            callaza_i_company = new SAPbobsCOM.Company();
            Assert.True(callaza_i_company.Connect() == 0, "the company database can not be opened: " + callaza_i_company.GetLastErrorDescription());
            SAPbouiCOM.Application app = new SAPbouiCOM.Application();
            app.Company.SetDICompany(callaza_i_company);
            Main = new CALLAZA_MainAddOn();
            Main.CALLAZA_p_SboApplication = app;
            TextWriter console = Console.Out;
            Console.SetOut(callaza_i_out);
            try
            {
                Assert.True(CALLAZA.Start.Program.CALLAZA_m_StartAddOns(Main, AppDomain.CurrentDomain.BaseDirectory), "the main add-on did not start");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.True(Main.CALLAZA_p_Segments.ContainsKey("KB"), "BANKA did not start: " + callaza_i_out.Text);
            Banka = (CALLAZA.BANKA.CALLAZA_AddOn)Main.CALLAZA_p_Segments["KB"][0].CALLAZA_p_Class;
        }

        // Opens a form of the main add-on by its menu, ticks BANKA's row, presses OK and waits for
        // the form's work to end (the upgrade runs on a thread of the form).
        private void RunMainAddOnForm(string menuUID)
        {
            App.ActivateMenuItem(menuUID);
            SAPbouiCOM.Form form = App.Forms.ActiveForm;
            CALLAZA.Base.Form.CALLAZA_Form clsForm = Main.CALLAZA_p_MainClass.CALLAZA_p_CurrentForm;
            for (int i = 1; i <= 6; i++)
            {
                if (clsForm.CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_ES" + i + "N") && ((SAPbouiCOM.EditText)form.Items.Item("CALLAZA_ES" + i + "N").Specific).Value == Banka.CALLAZA_p_AddOnName)
                {
                    SAPbouiCOM.Item option = form.Items.Item("CALLAZA_OS" + i + "A");
                    if (option.Enabled && !((SAPbouiCOM.CheckBox)option.Specific).Checked)
                    {
                        option.Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                    }
                }
            }
            if (form.Mode != SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
            {
                form.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
            }
            form.Items.Item("1").Click(SAPbouiCOM.BoCellClickType.ct_Regular);
            FieldInfo thread = clsForm.GetType().GetField("callaza_i_WorkThread", BindingFlags.Instance | BindingFlags.NonPublic);
            Thread work = thread != null ? (Thread)thread.GetValue(clsForm) : null;
            if (work != null)
            {
                Assert.True(work.Join(TimeSpan.FromMinutes(5)), menuUID + " did not end");
            }
            form.Close();
        }

        public void Dispose()
        {
            if (callaza_i_company != null)
            {
                callaza_i_company.Disconnect();
            }
        }

        // Writes through to the console and keeps what was written.
        private sealed class Tee : TextWriter
        {
            private readonly TextWriter callaza_i_console;
            private readonly StringBuilder callaza_i_text = new StringBuilder();

            public Tee(TextWriter console)
            {
                callaza_i_console = console;
            }

            public override Encoding Encoding { get { return Encoding.UTF8; } }

            public string Text { get { lock (callaza_i_text) { return callaza_i_text.ToString(); } } }

            public string Take()
            {
                lock (callaza_i_text)
                {
                    string text = callaza_i_text.ToString();
                    callaza_i_text.Clear();
                    return text;
                }
            }

            public override void Write(char value)
            {
                lock (callaza_i_text)
                {
                    callaza_i_text.Append(value);
                    callaza_i_console.Write(value);
                }
            }

            public override void Write(string value)
            {
                lock (callaza_i_text)
                {
                    callaza_i_text.Append(value);
                    callaza_i_console.Write(value);
                }
            }
        }
    }

    [CollectionDefinition("BANKA")]
    public class BankaCollection : ICollectionFixture<BankaFixture>
    {
    }
}
