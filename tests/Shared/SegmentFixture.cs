using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using CALLAZA.Base.MainAddOn;
using Xunit;

namespace CALLAZA.Tests
{
    // Starts the main add-on (QUAMEZO) and one segment once for a whole test run, the way the start
    // program does (CALLAZA.Start.Program.CALLAZA_m_StartAddOns), on the client stand-in and the
    // company database made by stubs/SAPbobsCOM/setup-db.sh on a running PostgreSQL (settings
    // CALLAZA_DB_*). A segment's fixture derives from it and brings the segment up to date first.
    public abstract class SegmentFixture : IDisposable
    {
        private readonly Tee callaza_i_out = new Tee(Console.Out);
        private readonly string callaza_i_sCode;
        private SAPbobsCOM.Company callaza_i_company;

        protected SegmentFixture(string callaza_a_sCode)
        {
            callaza_i_sCode = callaza_a_sCode;
            SAPbouiCOM.Application.Out = callaza_i_out;
            Start();
        }

        /// <summary>The add-ons' shared state; the main add-on is its CALLAZA_p_MainClass.</summary>
        public CALLAZA_MainAddOn Main { get; private set; }

        /// <summary>The client stand-in the add-ons run in.</summary>
        public SAPbouiCOM.Application App { get { return Main.CALLAZA_p_SboApplication; } }

        /// <summary>The segment's add-on object, as the start made it.</summary>
        protected CALLAZA.Base.AddOn.CALLAZA_AddOn Segment { get; private set; }

        /// <summary>The company database the add-ons work on.</summary>
        public SAPbobsCOM.Company Company { get { return callaza_i_company; } }

        /// <summary>What the last start printed (start-up lines, message boxes, status bar).</summary>
        public string StartOutput { get; protected set; }

        /// <summary>Runs a command on the company database (values bound as @p0, @p1 ...).</summary>
        public void Exec(string sql, params object[] values)
        {
            ((SAPbobsCOM.Recordset)callaza_i_company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset)).DoQuery(sql, values);
        }

        /// <summary>
        /// Performs the host actions (one a line, as a person types them to the start program) on
        /// the client the add-ons run in, and gives what the client printed.
        /// </summary>
        public string Drive(params string[] actions)
        {
            StringWriter output = new StringWriter();
            TextWriter before = SAPbouiCOM.Application.Out;
            try
            {
                SAPbouiCOM.Host.Run(App, new StringReader(string.Join("\n", actions)), output);
            }
            finally
            {
                SAPbouiCOM.Application.Out = before;
            }
            Assert.False(output.ToString().Contains("[host error]"), output.ToString());
            return output.ToString();
        }

        /// <summary>The segment's text of a form and key (Messages/*.xml), as the add-on shows it.</summary>
        public string Text(string form, string key)
        {
            return CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(Segment.CALLAZA_p_AddOnCode, form, key);
        }

        /// <summary>The first value of a query on the company database ("" when there is no row).</summary>
        public string Value(string sql, params object[] values)
        {
            SAPbobsCOM.Recordset rs = (SAPbobsCOM.Recordset)Segment.CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            rs.DoQuery(sql, values);
            if (rs.RecordCount == 0)
            {
                return "";
            }
            object value = rs.Fields.Item(0).Value;
            return value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : Convert.ToString(value);
        }

        /// <summary>The rows of a query on the company database, every value as text.</summary>
        public System.Data.DataTable Query(string sql, params object[] values)
        {
            SAPbobsCOM.Recordset rs = (SAPbobsCOM.Recordset)callaza_i_company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            rs.DoQuery(sql, values);
            System.Data.DataTable dt = new System.Data.DataTable();
            for (int i = 0; i < rs.Fields.Count; i++)
            {
                dt.Columns.Add(rs.Fields.Item(i).Name);
            }
            for (rs.MoveFirst(); !rs.EoF; rs.MoveNext())
            {
                System.Data.DataRow row = dt.NewRow();
                for (int i = 0; i < rs.Fields.Count; i++)
                {
                    row[i] = Convert.ToString(rs.Fields.Item(i).Value);
                }
                dt.Rows.Add(row);
            }
            return dt;
        }

        /// <summary>
        /// A small server of the test on this machine (a free port), at the address that the
        /// setting names (the test clears the setting and stops the server when it ends): it
        /// answers each request with the body that answer gives.
        /// </summary>
        public static System.Net.HttpListener LocalServer(string setting, string path, Func<System.Net.HttpListenerContext, byte[]> answer)
        {
            System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            System.Net.HttpListener server = new System.Net.HttpListener();
            server.Prefixes.Add("http://localhost:" + port + path);
            server.Start();
            Thread serve = new Thread(() =>
            {
                try
                {
                    while (server.IsListening)
                    {
                        System.Net.HttpListenerContext context = server.GetContext();
                        byte[] body = answer(context);
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                }
            });
            serve.IsBackground = true;
            serve.Start();
            Environment.SetEnvironmentVariable(setting, "http://localhost:" + port + path);
            return server;
        }

        /// <summary>
        /// Writes a list of VAT payers' accounts into the folder as the financial administration
        /// publishes it: name.zip with name.xml (the root with the list's date, an ITEM of IC_DPH,
        /// ICO, IBAN, NAZOV_SUBJEKTU for each item) and its schema name.xsd. The replacement of
        /// the outside servers (stubs/OutsideServers) serves it and answers searches from it.
        /// </summary>
        public static void PublishedList(string folder, string name, string root, string date, params string[][] items)
        {
            string xsd = "<?xml version=\"1.0\" encoding=\"utf-8\"?><xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"" + root + "\"><xs:complexType><xs:sequence>"
                + "<xs:element name=\"ITEM\" minOccurs=\"0\" maxOccurs=\"unbounded\"><xs:complexType><xs:sequence><xs:element name=\"IC_DPH\" type=\"xs:string\"/>"
                + "<xs:element name=\"ICO\" type=\"xs:string\"/><xs:element name=\"IBAN\" type=\"xs:string\"/><xs:element name=\"NAZOV_SUBJEKTU\" type=\"xs:string\"/>"
                + "</xs:sequence></xs:complexType></xs:element></xs:sequence><xs:attribute name=\"DatumAktualizacieZoznamu\" type=\"xs:string\"/></xs:complexType></xs:element></xs:schema>";
            StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><" + root + " DatumAktualizacieZoznamu=\"" + date + "\">");
            foreach (string[] item in items)
            {
                xml.Append("<ITEM><IC_DPH>" + item[0] + "</IC_DPH><ICO>" + item[1] + "</ICO><IBAN>" + item[2] + "</IBAN><NAZOV_SUBJEKTU>" + item[3] + "</NAZOV_SUBJEKTU></ITEM>");
            }
            Directory.CreateDirectory(folder);
            using (System.IO.Compression.ZipArchive archive = new System.IO.Compression.ZipArchive(File.Create(Path.Combine(folder, name + ".zip")), System.IO.Compression.ZipArchiveMode.Create))
            {
                foreach (string[] entry in new[] { new[] { name + ".xml", xml + "</" + root + ">" }, new[] { name + ".xsd", xsd } })
                {
                    using (StreamWriter writer = new StreamWriter(archive.CreateEntry(entry[0]).Open(), new UTF8Encoding(false)))
                    {
                        writer.Write(entry[1]);
                    }
                }
            }
        }

        /// <summary>
        /// The partner account check of an add-on's hook on the client's partner form (134): a
        /// supplier (card code, VAT id) with two accounts, of which the register publishes the first
        /// (stubs/OutsideServers on a folder with the published list, setting CALLAZA_FS_API_SERVER).
        /// The form's button is behind the module check OBU, which no module passes here: it is added
        /// by the hook's own method, as its form-load handler does behind the check, and clicked.
        /// check gets the click's output while the supplier's rows are still there.
        /// </summary>
        public void PartnerAccountCheck(CALLAZA.Base.AddOn.CALLAZA_AddOn addOn, string button, string supplier, string vatId, string published, string other, Action<string> check)
        {
            Exec("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"LicTradNum\") VALUES (@p0, 'Dodávateľ s.r.o.', 'S', @p1)", supplier, vatId);
            int entry = int.Parse(Value("SELECT COALESCE(MAX(\"AbsEntry\"), 0) + 1 FROM \"OCRB\""), CultureInfo.InvariantCulture);
            Exec("INSERT INTO \"OCRB\" (\"AbsEntry\", \"CardCode\", \"Country\", \"Account\", \"IBAN\") VALUES (@p0, @p1, 'SK', @p2, @p2), (@p0 + 1, @p1, 'SK', @p3, @p3)", entry, supplier, published, other);
            string folder = Path.Combine(Path.GetTempPath(), "callaza-register-" + supplier);
            PublishedList(folder, "ds_dph_iban", "ZoznamPlatitDPHIBAN", "01042026", new[] { vatId, "12345678", published, "Dodávateľ s.r.o." }, new[] { "SK2000000000", "1", other, "Iný" });
            System.Net.HttpListener server = LocalServer("CALLAZA_FS_API_SERVER", "/api/data/", context => OutsideServers.Program.Answer(context.Request, context.Response, folder));
            try
            {
                string uid = "F134_" + supplier;
                string xml = "<Application><forms><action type=\"add\"><form FormType=\"134\" type=\"0\" uid=\"" + uid + "\" title=\"Partner\" mode=\"1\"><items><action type=\"add\">"
                    + "<item uid=\"1\" type=\"4\" left=\"5\" top=\"350\" width=\"65\" height=\"20\"><specific caption=\"OK\"/></item><item uid=\"2\" type=\"4\" left=\"75\" top=\"350\" width=\"65\" height=\"20\"><specific caption=\"Zrušiť\"/></item>"
                    + "<item uid=\"5\" type=\"16\" left=\"5\" top=\"5\" width=\"80\" height=\"15\"><specific/></item></action></items></form></action></forms></Application>";
                App.LoadBatchActions(ref xml);
                Drive("set " + uid + " 5 " + supplier, "mode " + uid + " ok");
                object hook = typeof(CALLAZA.Base.AddOn.CALLAZA_AddOn).GetField("callaza_i_clsSapForm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(addOn);
                hook.GetType().GetMethod("m_CreateButtonOverIBAN", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(hook, new object[] { new SAPbouiCOM.ItemEvent { FormUID = uid, FormTypeEx = "134" } });
                check(Drive("click " + uid + " " + button));
            }
            finally
            {
                Environment.SetEnvironmentVariable("CALLAZA_FS_API_SERVER", null);
                server.Stop();
                CloseForms();
                Exec("DELETE FROM \"OCRB\" WHERE \"CardCode\" = @p0", supplier);
                Exec("DELETE FROM \"OCRD\" WHERE \"CardCode\" = @p0", supplier);
            }
        }

        /// <summary>Closes every open form of the client, the last opened first.</summary>
        public void CloseForms()
        {
            List<SAPbouiCOM.Form> forms = new List<SAPbouiCOM.Form>(App.Forms);
            forms.Reverse();
            foreach (SAPbouiCOM.Form form in forms)
            {
                form.Close();
            }
            TakeOutput();
        }

        /// <summary>
        /// Runs client actions (one a line, as the start program reads them) and gives what the
        /// client printed meanwhile.
        /// </summary>
        public string Run(string actions)
        {
            TakeOutput();
            SAPbouiCOM.Host.Run(App, new StringReader(actions), SAPbouiCOM.Application.Out);
            return TakeOutput();
        }

        /// <summary>What the client prints until a text shows (a job that ends on its own thread), at most 20 s.</summary>
        public string WaitFor(string output, string text)
        {
            for (int i = 0; i < 200 && !output.Contains(text); i++)
            {
                Thread.Sleep(100);
                output += TakeOutput();
            }
            return output;
        }

        /// <summary>What the client printed since the last call (message boxes, status bar).</summary>
        public string TakeOutput()
        {
            return callaza_i_out.Take();
        }

        /// <summary>The add-ons start again on the company database, as the fixture starts them.</summary>
        public void Restart()
        {
            Start();
            TakeOutput();
        }

        protected void Start()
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
            Assert.True(Main.CALLAZA_p_Segments.ContainsKey(callaza_i_sCode), "segment " + callaza_i_sCode + " did not start: " + callaza_i_out.Text);
            Segment = Main.CALLAZA_p_Segments[callaza_i_sCode][0].CALLAZA_p_Class;
        }

        // Opens a form of the main add-on by its menu, ticks the segment's row, presses OK and waits
        // for the form's work to end (the upgrade runs on a thread of the form).
        public void RunMainAddOnForm(string menuUID)
        {
            App.ActivateMenuItem(menuUID);
            SAPbouiCOM.Form form = App.Forms.ActiveForm;
            CALLAZA.Base.Form.CALLAZA_Form clsForm = Main.CALLAZA_p_MainClass.CALLAZA_p_CurrentForm;
            for (int i = 1; i <= 6; i++)
            {
                if (clsForm.CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_ES" + i + "N") && ((SAPbouiCOM.EditText)form.Items.Item("CALLAZA_ES" + i + "N").Specific).Value == Segment.CALLAZA_p_AddOnName)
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
            FieldInfo threadField = clsForm.GetType().GetField("callaza_i_WorkThread", BindingFlags.Instance | BindingFlags.NonPublic);
            Thread work = threadField != null ? (Thread)threadField.GetValue(clsForm) : null;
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
}
