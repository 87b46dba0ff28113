using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // LEGVYKAZY's statutory reports. The computing stored procedures are not shipped, so
    // each job runs up to them and shows their error; the detail forms are then made through the
    // add-on's own loader (behind the demo check, with the parameter form that opens them in the
    // code as their parent) and given the values their load step would take from the procedure,
    // and their own work is checked: the FDF and XML files written from the templates, the XML
    // written from their data set and schema, saving and reloading.
    [Collection("LEGVYKAZY")]
    public partial class ReportJobsTests : IDisposable
    {
        private readonly LegvFixture callaza_i_fixture;
        private readonly string callaza_i_sDir;
        private readonly DataTable callaza_i_dtSettings;
        private readonly List<string> callaza_i_alTemplates = new List<string>();
        private volatile bool callaza_i_bDisposed;

        public ReportJobsTests(LegvFixture fixture)
        {
            callaza_i_fixture = fixture;
            callaza_i_sDir = Path.Combine(Path.GetTempPath(), "legv-reports-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(callaza_i_sDir);
            // the segment's output folder is the test's own (a settings row is made when there is none)
            callaza_i_dtSettings = fixture.Query("SELECT \"Code\", \"U_CALLAZA_OUT\" FROM \"@CALLAZA_VNAS\"");
            fixture.Exec("UPDATE \"@CALLAZA_VNAS\" SET \"U_CALLAZA_OUT\" = @p0", callaza_i_sDir);
            if (callaza_i_dtSettings.Rows.Count == 0)
            {
                fixture.Exec("INSERT INTO \"@CALLAZA_VNAS\" (\"Code\", \"Name\", \"U_CALLAZA_OUT\") VALUES ('LVRJ', 'LVRJ', @p0)", callaza_i_sDir);
            }
        }

        public void Dispose()
        {
            callaza_i_bDisposed = true;
            callaza_i_fixture.CloseForms();
            foreach (string code in callaza_i_alTemplates)
            {
                callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VSAB\" WHERE \"Code\" = @p0", code);
            }
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VNAS\" WHERE \"Code\" = 'LVRJ'");
            foreach (DataRow row in callaza_i_dtSettings.Rows)
            {
                callaza_i_fixture.Exec("UPDATE \"@CALLAZA_VNAS\" SET \"U_CALLAZA_OUT\" = @p0 WHERE \"Code\" = @p1", row[1], row[0]);
            }
            try
            {
                Directory.Delete(callaza_i_sDir, true);
            }
            catch (IOException)
            {
            }
        }

        private CALLAZA.LEGVYKAZY.CALLAZA_AddOn Legv { get { return callaza_i_fixture.Legv; } }

        // Runs client actions (one a line, as the start program reads them) and gives what the
        // client printed meanwhile.
        private string Run(string actions)
        {
            return callaza_i_fixture.Run(actions);
        }

        // What the client prints until a text shows (a job that ends on its own thread), at most 20 s.
        private string WaitFor(string output, string text)
        {
            return callaza_i_fixture.WaitFor(output, text);
        }

        // Makes a form through the add-on's own loader with the parent that opens it in the code.
        private T Open<T>(string formName, object parent) where T : CALLAZA.Base.Form.CALLAZA_Form
        {
            return (T)Legv.CALLAZA_m_CreateForm(formName, parent ?? Legv.CALLAZA_p_Menu);
        }

        // Gives a form what a stored procedure (not shipped) would have left in its field: the
        // result the load step reads, or the box formulas.
        private static void Give(object form, string field, object value)
        {
            System.Reflection.FieldInfo info = form.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Assert.True(info != null, form.GetType().Name + " has no " + field);
            info.SetValue(form, value);
        }

        // A result row of a procedure: column name = item of the detail form, with its value.
        private static DataTable Row(params string[] columnsAndValues)
        {
            DataTable table = new DataTable("Result");
            for (int i = 0; i < columnsAndValues.Length; i += 2)
            {
                table.Columns.Add(columnsAndValues[i]);
            }
            DataRow row = table.NewRow();
            for (int i = 0; i < columnsAndValues.Length; i += 2)
            {
                row[i / 2] = columnsAndValues[i + 1];
            }
            table.Rows.Add(row);
            return table;
        }

        // The box formulas of a template (the _Ptab procedure's result): a box ItemIN changes box
        // ItemOUT by the SQL Vzorec (ItemIN, ItemOUT stand for the boxes' values).
        private static DataTable Formulas(params string[] inOutFormula)
        {
            DataTable table = new DataTable("Ptab");
            foreach (string column in new[] { "IDRiadku", "ItemIN", "ItemOUT", "Vzorec", "Subst1", "Subst2", "Subst3", "Subst4", "Subst5", "Subst6", "Subst7", "Subst8", "Subst9" })
            {
                table.Columns.Add(column, column == "IDRiadku" ? typeof(int) : typeof(string));
            }
            for (int i = 0; i < inOutFormula.Length; i += 3)
            {
                table.Rows.Add(i / 3 + 1, inOutFormula[i], inOutFormula[i + 1], inOutFormula[i + 2], "", "", "", "", "", "", "", "", "");
            }
            return table;
        }

        // A template row of the registry that the parameter forms read (which detail form opens);
        // the test's rows go when it ends.
        // (A statement's template names its return's template and the day it is valid from.)
        private void Template(string code, int kind, string country, string form, string ofReturn = "", string validFrom = "")
        {
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VSAB\" WHERE \"Code\" = @p0", code);
            callaza_i_alTemplates.Add(code);
            callaza_i_fixture.Exec("INSERT INTO \"@CALLAZA_VSAB\" (\"Code\", \"Name\", \"U_CALLAZA_TLAC\", \"U_CALLAZA_STAT\", \"U_CALLAZA_MENA\", \"U_CALLAZA_FORM\", \"U_CALLAZA_SAB\", \"U_CALLAZA_OD\") VALUES (@p0, @p0, @p1, @p2, 'EUR', @p3, @p4, @p5)",
                code, kind, country, form, ofReturn, validFrom);
        }

        // Where the reports are written: the settings' output folder, else the add-on's reports
        // folder; given a template, without the files of its earlier prints (template_... and
        // CALLAZA_template...).
        private string OutputDir(string template = null)
        {
            string dir = Legv.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir().Replace('\\', '/');
            dir = dir == "" ? Legv.CALLAZA_p_ReportsDirectoryPath : dir;
            Directory.CreateDirectory(dir);
            foreach (string old in Directory.GetFiles(dir).Where(f => template != null && (Path.GetFileName(f).StartsWith(template + "_", StringComparison.OrdinalIgnoreCase)
                || Path.GetFileName(f).StartsWith("CALLAZA_" + template, StringComparison.OrdinalIgnoreCase))))
            {
                File.Delete(old);
            }
            return dir;
        }

        // Answers the next file dialog (save or open) that the add-on shows (its own window, not
        // the client's) as a user does: types the file name and presses the dialog's button; a
        // dialog that the test doesn't reach before it ends is left to the next test.
        private Thread AnswerFileDialog(string path)
        {
            Thread answer = new Thread(() =>
            {
                for (int i = 0; i < 300 && !callaza_i_bDisposed; i++)
                {
                    Thread.Sleep(100);
                    System.Windows.Forms.Form dialog = null;
                    try
                    {
                        dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(f => f.GetType().FullName.Contains("DialogForm"));
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    if (dialog == null || !dialog.IsHandleCreated)
                    {
                        continue;
                    }
                    dialog.Invoke((System.Windows.Forms.MethodInvoker)(() =>
                    {
                        List<System.Windows.Forms.Control> controls = new List<System.Windows.Forms.Control>();
                        Action<System.Windows.Forms.Control> walk = null;
                        walk = c => { foreach (System.Windows.Forms.Control x in c.Controls) { controls.Add(x); walk(x); } };
                        walk(dialog);
                        System.Windows.Forms.ComboBox name = (System.Windows.Forms.ComboBox)controls.First(c => c.GetType() == typeof(System.Windows.Forms.ComboBox) && ((System.Windows.Forms.ComboBox)c).DropDownStyle == System.Windows.Forms.ComboBoxStyle.DropDown);
                        name.Text = path;
                        System.Windows.Forms.Button ok = dialog.AcceptButton as System.Windows.Forms.Button
                            ?? (System.Windows.Forms.Button)controls.First(c => c is System.Windows.Forms.Button && (c.Text == "Save" || c.Text == "Open"));
                        ok.PerformClick();
                    }));
                    return;
                }
            });
            answer.IsBackground = true;
            answer.Start();
            return answer;
        }

        // The text of a file that a job writes on its own thread (a name with wildcards: the one
        // file that matches), at most 20 s; given its end (an XML's end tag), once whole.
        private static string WaitForFile(string path, string end = "")
        {
            string dir = Path.GetDirectoryName(path);
            string name = Path.GetFileName(path);
            for (int i = 0; i < 200 && Directory.GetFiles(dir, name).Length == 0; i++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(200);
            Assert.True(Directory.GetFiles(dir, name).Length > 0, path + " was not written");
            string file = Directory.GetFiles(dir, name).Single();
            string text = File.ReadAllText(file);
            for (int i = 0; i < 50 && !text.Contains(end); i++)
            {
                Thread.Sleep(100);
                text = File.ReadAllText(file);
            }
            return text;
        }

        // The file meets the template's schema (its data set's own element put back).
        private void MeetsSchema(XmlDocument xml, string template)
        {
            System.Xml.Schema.XmlSchemaSet schemas = new System.Xml.Schema.XmlSchemaSet();
            schemas.Add("", Path.Combine(Legv.CALLAZA_p_SchemaDirectoryPath, "CALLAZA_" + template + ".xsd"));
            XmlDocument wrapped = new XmlDocument();
            wrapped.LoadXml("<Pisemnost>" + xml.DocumentElement.OuterXml + "</Pisemnost>");
            wrapped.Schemas = schemas;
            wrapped.Validate(null);
        }

        // Until a form's save or load thread has ended (its flag callaza_i_bThread), at most 5 s.
        private static void WaitForThread(object form)
        {
            System.Reflection.FieldInfo info = form.GetType().GetField("callaza_i_bThread", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Thread.Sleep(200);
            for (int i = 0; i < 50 && info != null && (bool)info.GetValue(form); i++)
            {
                Thread.Sleep(100);
            }
        }

        // Saves the open form's report (the actions end with the click of its save button) where
        // the user says in the save dialog, and gives the file's text (given its end, once whole)
        // once the save thread has ended.
        private string Save(object form, string fileName, string actions, string end = "")
        {
            string xmlFile = Path.Combine(callaza_i_sDir, fileName);
            AnswerFileDialog(xmlFile);
            Run(actions);
            string text = WaitForFile(xmlFile, end);
            WaitForThread(form);
            return text;
        }

        // Loads a statement again from the file (button CALLAZA_BNS) until the item shows the value.
        private void Load(CALLAZA.Base.Form.CALLAZA_Form form, string fileName, string item, string value)
        {
            AnswerFileDialog(Path.Combine(callaza_i_sDir, fileName));
            Run("click active CALLAZA_BNS\n");
            for (int i = 0; i < 100 && form.CALLAZA_p_Items[item].CALLAZA_p_Value != value; i++)
            {
                Thread.Sleep(100);
            }
            WaitForThread(form);
        }

        // Prints a report through the template's FDF (the actions end with the click of the print
        // button; the template's earlier prints go first): the user is told that the PDF viewer is
        // missing; gives the text of the FDF written (its name's pattern given).
        private string Print(string template, string actions, string fdfFile)
        {
            string outputDir = OutputDir(template);
            Assert.Contains("[message] Program na zobrazenie PDF (Adobe Reader) sa nenašiel.", Run(actions));
            return File.ReadAllText(Directory.GetFiles(outputDir, fdfFile).Single());
        }

        // The parameter form of the balance sheet (templates suvaha...) or of the profit and loss
        // statement, given what its run of the statement's procedure would have left: the
        // template, rounding and the result row.
        private CALLAZA.Base.Form.CALLAZA_Form Parameters(string template, bool rounded, DataTable result)
        {
            bool balanceSheet = template.StartsWith("suvaha", StringComparison.Ordinal);
            string statement = balanceSheet ? "Suvaha" : "VZS";
            CALLAZA.Base.Form.CALLAZA_Form parameters = Open<CALLAZA.Base.Form.CALLAZA_Form>(balanceSheet ? "CALLAZA_FDPSUV" : "CALLAZA_FDPVZS", null);
            Give(parameters, "callaza_i_sTemplate" + statement, template);
            Give(parameters, "callaza_i_bZaokruhlovanie", rounded);
            Give(parameters, "callaza_i_dtResult" + statement, result);
            return parameters;
        }

        // The VAT return's parameter form with a template and a period chosen (January 2024).
        private CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH OpenVatReturnParameters(string template)
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH parameters = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH>("CALLAZA_FDPDPH", null);
            Run("set active CALLAZA_CSAB " + template + "\nset active CALLAZA_COB M\nset active CALLAZA_CM 01\nset active CALLAZA_CR 2024\n");
            return parameters;
        }

        // VAT return: the parameter form finds the template's detail form in the template
        // registry and computes the return by the stored procedure of the template's currency,
        // which is not shipped: the job stops there with its error and no detail form opens.
        [Fact]
        public void VatReturnStopsAtItsStoredProcedure()
        {
            Template("dph2021sk_1", 1, "SK", "CALLAZA_FDDPH21");
            OpenVatReturnParameters("dph2021sk_1");
            string output = Run("click active CALLAZA_BGZ\n");
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_DPH_1.* does not exist", output);
            Assert.Equal("CALLAZA_FDPDPH", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
        }

        // VAT return: a template that the registry doesn't know is refused.
        [Fact]
        public void VatReturnNeedsARegisteredTemplate()
        {
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VSAB\" WHERE \"Code\" = 'dph2020sk_1'");
            OpenVatReturnParameters("dph2020sk_1");
            string output = Run("click active CALLAZA_BGZ\n");
            Assert.Contains("[message] Šablóna priznania nie je zaregistrovaná.", output);
        }

        // A VAT return for January 2024: its template registered, the parameter form (the actions
        // given done first) stops at the return's procedure (not shipped; output: what the client
        // printed), and the template's detail form is given the values of the procedure's result
        // row (its columns are the detail form's items) as its load step takes them.
        private CALLAZA.Base.Form.CALLAZA_Form OpenVatReturn(string template, string country, string formName, DataTable result, out string output, string actions = "")
        {
            Template(template, 1, country, formName);
            CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH parameters = OpenVatReturnParameters(template);
            output = Run(actions + "click active CALLAZA_BGZ\n");
            Give(parameters, "callaza_i_dtResultDPH", result);
            return Open<CALLAZA.Base.Form.CALLAZA_Form>(formName, parameters);
        }

        // The SK VAT return 2021 for January 2024.
        private CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21 OpenVatReturn()
        {
            return (CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21)OpenVatReturn("dph2021sk_1", "SK", "CALLAZA_FDDPH21", Row("CALLAZA_ECN", "Firma & syn s.r.o.", "CALLAZA_EZOM", "01", "CALLAZA_EZOR", "2024",
                "CALLAZA_EIC", "SK2020000001", "CALLAZA_EK01", "1000", "CALLAZA_EK02", "150", "CALLAZA_EK37", "-12.345"), out _);
        }

        // VAT return (SK, 2021): the detail form given the procedure's values recomputes its
        // boxes by the template's formulas, prints the return through the template (FDF filled
        // from the map, the PDF copied beside it) and writes the XML for the tax office from the
        // same map.
        [Fact]
        public void VatReturnFormWritesItsFdfAndXml()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21 form = OpenVatReturn();
            Assert.Equal("dph2021sk_1", form.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
            Assert.Equal("1000", form.CALLAZA_p_Items["CALLAZA_EK01"].CALLAZA_p_Value);

            // the box formulas: box 2 is a fifth of box 1; a changed box 1 recomputes box 2
            Give(form, "callaza_i_dtValuesPtab", Formulas("CALLAZA_EK01", "CALLAZA_EK02", "SELECT CAST(ItemIN AS DECIMAL(19,2)) / 5 AS \"OutValue\", '' AS \"Message\", '' AS \"Znamienko\" FROM \"DUMMY\""));
            Give(form, "callaza_i_bValuesPtab", true);
            Run("set active CALLAZA_EK01 1002.5\n");
            Assert.Equal(200.5m, decimal.Parse(form.CALLAZA_p_Items["CALLAZA_EK02"].CALLAZA_p_Value, System.Globalization.CultureInfo.InvariantCulture));
            string outputDir = OutputDir("dph2021sk_1");

            // the print: a kind of return must be chosen first
            string output = Run("click active CALLAZA_BNH\n");
            Assert.Contains("[message] Vyberte, kto podáva priznanie.", output);
            string fdf = Print("dph2021sk_1", "click active CALLAZA_OPD\nclick active CALLAZA_ODPO\nclick active CALLAZA_BNH\n", "dph2021sk_1_*.fdf");
            Assert.Contains("<< /T (R01) /V (1002) >>", fdf);
            Assert.Contains("<< /T (R02) /V (200) >>", fdf);
            Assert.Contains("<< /T (R37) /V (-12) >>", fdf);
            Assert.Contains("<< /T (ODPR2) /V (x) >>", fdf);
            Assert.Contains("<< /T (ODPR1) /V () >>", fdf);
            Assert.Contains("<< /T (ECN) /V (Firma & syn s.r.o.) >>", fdf);
            Assert.DoesNotMatch(@"\[[A-Z0-9]+\]", fdf);
            string pdf = Directory.GetFiles(outputDir, "dph2021sk_1_*.pdf").Single();
            Assert.Contains(Path.GetFileName(pdf) + ")", fdf.Substring(fdf.IndexOf("/F (")));

            // the XML for the tax office: saved where the user says in the save dialog
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "dph2021sk_1.xml", "set active CALLAZA_ED 15\nset active CALLAZA_EM 02\nset active CALLAZA_ER 2024\nclick active CALLAZA_BXML\n"));
            Assert.Equal("1002.50", xml.SelectSingleNode("/dokument/telo/r01").InnerText);
            Assert.Equal("200.50", xml.SelectSingleNode("/dokument/telo/r02").InnerText);
            Assert.Equal("", xml.SelectSingleNode("/dokument/telo/r03").InnerText);
            Assert.Equal("-12.34", xml.SelectSingleNode("/dokument/telo/r37").InnerText);
            Assert.Equal("0", xml.SelectSingleNode("/dokument/hlavicka/druhPriznania/riadne").InnerText);
            Assert.Equal("1", xml.SelectSingleNode("/dokument/hlavicka/druhPriznania/opravne").InnerText);
            Assert.Equal("15.02.2024", xml.SelectSingleNode("/dokument/hlavicka/datumVyhotovenia").InnerText);
            Assert.Equal("Firma & syn s.r.o.", xml.SelectSingleNode("/dokument/hlavicka/obchodneMeno/riadok").InnerText);
        }

        // VAT return (CZ, 2019): the detail form given the procedure's values writes the file
        // for the tax office from its data set (the template's schema), filled by the template's
        // map from its items and by the fixed values of its SQL; the file meets the schema.
        [Fact]
        public void CzVatReturnWritesItsXmlFromTheSchema()
        {
            CALLAZA.Base.Form.CALLAZA_Form form = OpenVatReturn("dph2019cz_1", "CZ", "CALLAZA_FDDPHCZ19", Row("CALLAZA_ECN", "Firma s.r.o.", "CALLAZA_EUL", "Dlouhá 5", "CALLAZA_EPSC", "11000", "CALLAZA_EMES", "Praha",
                "CALLAZA_EZOM", "01", "CALLAZA_EZOR", "2024", "CALLAZA_EDP", "20240215", "CALLAZA_ER1Z", "1000.00", "CALLAZA_ER1", "210.00", "CALLAZA_ER40Z", "500.40"), out string output);
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_DPH_1.* does not exist", output);

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "dph2019cz_1.xml", "click active CALLAZA_BXML\n", "</DPHDP3>"));
            Assert.Equal("DPHDP3", xml.DocumentElement.Name);
            Assert.Equal("01.02", xml.DocumentElement.GetAttribute("verzePis"));
            XmlElement d = (XmlElement)xml.SelectSingleNode("/DPHDP3/VetaD");
            Assert.Equal(new[] { "DP3", "DPH", "2024", "01", "15.02.2024" }, new[] { d.GetAttribute("dokument"), d.GetAttribute("k_uladis"), d.GetAttribute("rok"), d.GetAttribute("mesic"), d.GetAttribute("d_poddp") });
            Assert.Equal("Dlouhá 5", ((XmlElement)xml.SelectSingleNode("/DPHDP3/VetaP")).GetAttribute("ulice"));
            XmlElement v1 = (XmlElement)xml.SelectSingleNode("/DPHDP3/Veta1");
            Assert.Equal("1000", v1.GetAttribute("obrat23"));
            Assert.Equal("210", v1.GetAttribute("dan23"));
            Assert.False(v1.HasAttribute("obrat5"));
            Assert.Equal("500", ((XmlElement)xml.SelectSingleNode("/DPHDP3/Veta4")).GetAttribute("pln23"));

            // the file meets the schema the code names (its data set's own element put back)
            MeetsSchema(xml, "dph2019cz_1");
        }

        // SK control statement: computed from the return (its procedure, not shipped: the job
        // stops there), and opened for the return's period (2024: the 2023 form), where each
        // section of its template (a line of the report texts) has its rows from the procedure:
        // the form stops at the first section with the procedure's error and closes.
        [Fact]
        public void ControlStatementStopsAtItsSectionProcedure()
        {
            OpenVatReturn();
            Template("kvdph2023sk_1", 5, "SK", "CALLAZA_FDKVDPH23", "dph2021sk_1", "20230701");
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VTXT\" WHERE \"Code\" = 'KV23A1'");
            callaza_i_fixture.Exec("INSERT INTO \"@CALLAZA_VTXT\" (\"Code\", \"Name\", \"U_CALLAZA_RPT\", \"U_CALLAZA_ITM\") VALUES ('KV23A1', 'KV23A1', 'kvdph2023sk_1', 'A.1')");
            string output = Run("click active CALLAZA_BFKV\n");
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_DPH_KV.* does not exist", output);
            output = Run("click active CALLAZA_BOKV\n");
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VTXT\" WHERE \"Code\" = 'KV23A1'");
            Assert.Matches(@"\[message\] CALLAZA_FDKVDPH23\.CALLAZA_m_LoadForm :: .*sp_CALLAZA_LV_DPH_KV.* does not exist", output);
            Assert.Equal("CALLAZA_FDDPH21", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
        }

        // Result rows of a procedure: the column names, then the rows' values.
        private static DataTable Rows(string[] columns, params string[][] rows)
        {
            DataTable table = new DataTable("Result");
            foreach (string column in columns)
            {
                table.Columns.Add(column);
            }
            foreach (string[] row in rows)
            {
                table.Rows.Add(row);
            }
            return table;
        }

        // The partners' VAT numbers of the open form checked (button CALLAZA_BOIC) at the EU VAT
        // number service's replacement on this machine (setting CALLAZA_VAT_SERVICE_URL), which
        // answers checkVat for the number given as valid with true, for the others with false;
        // the user answers the question (its words given) to write the others into the list
        // (file <form>_ICDPH_*.txt) that the user is offered. Gives what the client printed.
        private string CheckVatNumbers(string formName, string valid, string question, out string list)
        {
            System.Net.HttpListener service = VatService(valid);
            try
            {
                foreach (string old in Directory.GetFiles(Legv.CALLAZA_p_ReportsDirectoryPath, formName + "_ICDPH_*"))
                {
                    File.Delete(old);
                }
                string output = WaitFor(Run("click active CALLAZA_BOIC\n"), question);
                // (the list is written only after the answer)
                list = WaitForFile(Path.Combine(Legv.CALLAZA_p_ReportsDirectoryPath, formName + "_ICDPH_*.txt"));
                return output;
            }
            finally
            {
                Environment.SetEnvironmentVariable("CALLAZA_VAT_SERVICE_URL", null);
                service.Stop();
            }
        }

        // The EU VAT number service's replacement on this machine (setting CALLAZA_VAT_SERVICE_URL):
        // it answers checkVat for the number given as valid with true, for the others with false.
        private System.Net.HttpListener VatService(string valid)
        {
            return CALLAZA.Tests.SegmentFixture.LocalServer("CALLAZA_VAT_SERVICE_URL", "/checkVatService/", context =>
            {
                XmlDocument request = new XmlDocument();
                request.Load(context.Request.InputStream);
                string number = request.GetElementsByTagName("countryCode", "*")[0].InnerText + request.GetElementsByTagName("vatNumber", "*")[0].InnerText;
                context.Response.ContentType = "text/xml; charset=utf-8";
                return Encoding.UTF8.GetBytes("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                    + "<checkVatResponse xmlns=\"urn:ec.europa.eu:taxud:vies:services:checkVat:types\"><valid>" + (number == valid ? "true" : "false")
                    + "</valid></checkVatResponse></soap:Body></soap:Envelope>");
            });
        }

        // EU summary statement (SK, 2020): the parameter form stops at the statement's
        // procedure; the detail form given its result (header row, rows of the statement) writes
        // the file for the tax office from the templates (header, a page of 12 rows, end), prints
        // through the FDF templates, and checks the partners' VAT numbers at the VAT number
        // service (here its replacement on this machine).
        [Fact]
        public void SummaryStatementWritesItsXmlAndChecksVatNumbers()
        {
            Template("svdph2020sk_1", 4, "SK", "CALLAZA_FDSVDPH20");
            CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH parameters = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH>("CALLAZA_FDPSVDPH", null);
            string output = Run("set active CALLAZA_CSAB svdph2020sk_1\nset active CALLAZA_COB M\nset active CALLAZA_CM 01\nset active CALLAZA_CR 2024\nset active CALLAZA_CDV 1\nclick active CALLAZA_BGZ\n");
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_SVDPH_1.* does not exist", output);
            Give(parameters, "callaza_i_dtResultSVDPH", Row("CALLAZA_ECN", "Firma s.r.o.", "CALLAZA_EOBEC", "Bratislava", "CALLAZA_EZOM", "01", "CALLAZA_EZOR", "2024"));
            string[] columns = { "Col1", "Col2", "Col3", "Col4", "Col5", "Col6" };
            Give(parameters, "callaza_i_dtResultSVDPH2", Rows(columns, new[] { "CZ", "12345678", "1500.5", "0", "", "1" }, new[] { "DE", "999999999", "", "", "300", "2" }));
            CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPH20 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPH20>("CALLAZA_FDSVDPH20", parameters);
            Assert.Equal(2, form.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount());

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "svdph2020sk_1.xml", "click active CALLAZA_BXML\n"));
            Assert.Equal("2024", xml.SelectSingleNode("/suhrnnyVykaz/hlavicka/obdobie/rok").InnerText);
            XmlNodeList rows = xml.SelectNodes("/suhrnnyVykaz/telo/strana/riadok");
            Assert.Equal(12, rows.Count);
            Assert.Equal("<stat>CZ</stat><icdph>12345678</icdph><tovar>1500.50</tovar><trojstranny></trojstranny><sluzby></sluzby>", rows[0].InnerXml);
            Assert.Equal("<stat>DE</stat><icdph>999999999</icdph><tovar></tovar><trojstranny></trojstranny><sluzby>300.00</sluzby>", rows[1].InnerXml);
            Assert.Equal("", rows[2].InnerText);

            // the print: the first page and the pages of rows, each an FDF beside its PDF
            Assert.Contains("<< /T (ECN) /V (Firma s.r.o.) >>", Print("svdph2020sk_1", "click active CALLAZA_BNH\n", "svdph2020sk_1_1_*.fdf"));
            string outputDir = OutputDir();
            string pages = File.ReadAllText(Directory.GetFiles(outputDir, "svdph2020sk_1_2_*.fdf").Single());
            Assert.Contains("<< /T (R01T) /V (1500,5) >>", pages);
            Assert.Contains("<< /T (R02I) /V (999999999) >>", pages);
            Assert.Contains("<< /T (R03I) /V () >>", pages);
            Assert.True(File.Exists(Directory.GetFiles(outputDir, "svdph2020sk_1_2_*.pdf").Single()));

            // the VAT numbers: CZ12345678 is valid, DE999999999 is not; the invalid one is written
            // into the list the user is offered
            string list;
            output = CheckVatNumbers("CALLAZA_FDSVDPH20", "CZ12345678", "Zapísať ich", out list);
            Assert.Contains("[message] Niektoré IČ DPH nie sú platné.", output);
            Assert.Contains("CZ12345678", Legv.CALLAZA_p_PlatneICDPH.Cast<object>().Select(o => o.ToString()));
            Assert.Contains("DE999999999", list);
            Assert.DoesNotContain("CZ12345678", list);
        }

        // §25a receivables (and §53b payables, the same form on the other list): the menu
        // handler, behind its demo check, tells the parameter form which list ("P" receivables);
        // the list shows the A/R invoices still not paid 100 days after their due date, when that
        // day falls in the period (February 2024).
        [Fact]
        public void ReceivablesUnpaidHundredDaysAfterDueDateAreListed()
        {
            callaza_i_fixture.Exec("DELETE FROM \"OINV\" WHERE \"DocEntry\" IN (913001, 913002, 913003)");
            foreach (object[] invoice in new[] {
                new object[] { 913001, "2023-11-01", 1200m, 0m },      // due + 100 days = 9.2.2024, unpaid
                new object[] { 913002, "2023-11-01", 600m, 600m },     // paid
                new object[] { 913003, "2023-12-01", 300m, 0m } })     // due + 100 days = 10.3.2024
            {
                callaza_i_fixture.Exec("INSERT INTO \"OINV\" (\"DocEntry\", \"DocNum\", \"CardCode\", \"CardName\", \"DocDate\", \"DocDueDate\", \"DocTotal\", \"PaidToDate\", \"VatSum\", \"CANCELED\") "
                    + "VALUES (@p0, @p0, 'C25A', 'Odberatel', CAST(@p1 AS TIMESTAMP) - INTERVAL '14' DAY, CAST(@p1 AS TIMESTAMP), @p2, @p3, @p2 / 6, 'N')", invoice);
            }
            try
            {
                Give(Legv.CALLAZA_p_Menu, "callaza_i_sKodCiselnika", "P");
                Open<CALLAZA.LEGVYKAZY.CALLAZA_FVPNPSK>("CALLAZA_FVPNPSK", null);
                string output = Run("set active CALLAZA_COB M\nset active CALLAZA_CM 02\nset active CALLAZA_CR 2024\nclick active CALLAZA_BGZ\n");
                Assert.Equal("CALLAZA_FZPNPSK", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
                Assert.DoesNotContain("[message]", output);
                SAPbouiCOM.DataTable list = callaza_i_fixture.App.Forms.ActiveForm.DataSources.DataTables.Item("CALLAZA_GPOHL");
                Assert.Equal(1, list.Rows.Count);
                Assert.Equal("913001", list.GetValue("DocEntry", 0).ToString());
                Assert.Equal(1200m, Convert.ToDecimal(list.GetValue("Neuhradene", 0), System.Globalization.CultureInfo.InvariantCulture));
            }
            finally
            {
                callaza_i_fixture.Exec("DELETE FROM \"OINV\" WHERE \"DocEntry\" IN (913001, 913002, 913003)");
            }
        }

        // Balance sheet (SK, 2009): the parameter form stops at the balance sheet's procedure
        // and opens its detail form; given the procedure's result it prints the FDF, saves the
        // balance sheet to an XML file and loads it again into the form.
        [Fact]
        public void BalanceSheetIsPrintedSavedAndLoadedAgain()
        {
            Template("suvaha2009sk_1", 2, "SK", "CALLAZA_FDSUV9");
            CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV parameters = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV>("CALLAZA_FDPSUV", null);
            string output = Run("set active CALLAZA_CSAB suvaha2009sk_1\nclick active CALLAZA_BPRNT\n");
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_suvaha2009sk_1.* does not exist", output);
            Assert.Equal("CALLAZA_FDSUV9", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
            callaza_i_fixture.App.Forms.ActiveForm.Close();

            Give(parameters, "callaza_i_dtResultSuvaha", Row("CALLAZA_EICO", "12345678", "CALLAZA_EUL", "Hlavná 1",
                "CALLAZA_E0011", "1500", "CALLAZA_E0012", "200.5", "CALLAZA_E0013", "1299.5", "CALLAZA_E0024", "-7"));
            CALLAZA.LEGVYKAZY.CALLAZA_FDSUV9 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSUV9>("CALLAZA_FDSUV9", parameters);
            Assert.Equal("suvaha2009sk_1", form.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);

            string fdf = Print("suvaha2009sk_1", "click active CALLAZA_BPRNT\n", "suvaha2009sk_1_*.fdf");
            Assert.Contains("<< /T (EICO) /V (12345678) >>", fdf);
            Assert.Contains("<< /T (R0011) /V (1500.00) >>", fdf);
            Assert.Contains("<< /T (R0012) /V (200.50) >>", fdf);
            Assert.Contains("<< /T (R0024) /V (-7.00) >>", fdf);
            Assert.Contains("<< /T (R0031) /V () >>", fdf);
            // (this print fills the template's PDF itself: the FDF points at it)
            Assert.Contains("Templates/suvaha2009sk_1.pdf)", fdf.Replace("\\\\", "/"));

            // saved where the user says, changed, and loaded again from the file
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "suvaha2009sk_1.xml", "click active CALLAZA_BUS\n"));
            Assert.Equal("suvaha2009sk_1", xml.SelectSingleNode("/CALLAZA_SUVAHA/CALLAZA_V_SUVAHA/template").InnerText);
            Assert.Equal("200.50", xml.SelectSingleNode("/CALLAZA_SUVAHA/CALLAZA_MAP[sboItem='CALLAZA_E0012']/tmpValue").InnerText);
            form.CALLAZA_p_Items["CALLAZA_E0012"].CALLAZA_p_Value = "999";
            form.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = "";
            Load(form, "suvaha2009sk_1.xml", "CALLAZA_EICO", "12345678");
            Assert.Equal("12345678", form.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value);
            Assert.Equal("200.50", form.CALLAZA_p_Items["CALLAZA_E0012"].CALLAZA_p_Value);
        }

        // Profit and loss (SK, 2009): its detail form, given through its parameter form the
        // result of the statement's procedure (not shipped), prints the FDF, saves the statement
        // to an XML file and loads it again.
        [Fact]
        public void ProfitAndLossIsPrintedSavedAndLoadedAgain()
        {
            DataTable result = Row("CALLAZA_EICO", "87654321", "CALLAZA_EUL", "Dlhá 2",
                "CALLAZA_E0011", "2500", "CALLAZA_E0012", "10.25", "CALLAZA_E0034", "-3");
            CALLAZA.LEGVYKAZY.CALLAZA_FDVZS9 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDVZS9>("CALLAZA_FDVZS9", Parameters("vykazZiSt2009sk_1", true, result));
            Assert.Equal("vykazZiSt2009sk_1", form.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);

            string fdf = Print("vykazZiSt2009sk_1", "click active CALLAZA_BPRNT\n", "vykazZiSt2009sk_1_*.fdf");
            Assert.Contains("<< /T (EICO) /V (87654321) >>", fdf);
            Assert.Contains("<< /T (R0011) /V (2500.00) >>", fdf);
            Assert.Contains("<< /T (R0012) /V (10.25) >>", fdf);
            Assert.Contains("<< /T (R0034) /V (-3.00) >>", fdf);
            Assert.Contains("<< /T (R0021) /V () >>", fdf);

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "vykazZiSt2009sk_1.xml", "click active CALLAZA_BUS\n"));
            Assert.Equal("vykazZiSt2009sk_1", xml.SelectSingleNode("/CALLAZA_VZS/CALLAZA_V_VZS/template").InnerText);
            Assert.Equal("10.25", xml.SelectSingleNode("/CALLAZA_VZS/CALLAZA_MAP[sboItem='CALLAZA_E0012']/tmpValue").InnerText);
            form.CALLAZA_p_Items["CALLAZA_E0012"].CALLAZA_p_Value = "999";
            Load(form, "vykazZiSt2009sk_1.xml", "CALLAZA_E0012", "10.25");
            Assert.Equal("10.25", form.CALLAZA_p_Items["CALLAZA_E0012"].CALLAZA_p_Value);
        }

        // OSS return: before computing the return, the parameter form downloads the ECB rates
        // after the period's end (from the server of the setting CALLAZA_ECB_SERVER, here a small
        // one of the test on this machine) when none are kept for the period, and hands them to
        // the procedure that keeps them, which is not shipped: the job stops there.
        [Fact]
        public void OssReturnDownloadsTheEcbRatesFirst()
        {
            Template("oss_21", 8, "SK", "CALLAZA_FDOSSSK21");
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VKURZ\" WHERE \"U_CALLAZA_ROK\" = '2024'");
            List<string> asked = new List<string>();
            System.Net.HttpListener server = CALLAZA.Tests.SegmentFixture.LocalServer("CALLAZA_ECB_SERVER", "/", context =>
            {
                lock (asked)
                {
                    asked.Add(context.Request.Url.AbsolutePath);
                }
                return Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?>"
                    + "<gesmes:Envelope xmlns:gesmes=\"http://www.gesmes.org/xml/2002-08-01\" xmlns=\"http://www.ecb.int/vocabulary/2002-08-01/eurofxref\"><Cube>"
                    + "<Cube time=\"2024-04-02\"><Cube currency=\"USD\" rate=\"1.0749\"/><Cube currency=\"CZK\" rate=\"25.305\"/></Cube>"
                    + "<Cube time=\"2024-04-01\"><Cube currency=\"USD\" rate=\"1.0811\"/><Cube currency=\"CZK\" rate=\"25.312\"/></Cube>"
                    + "<Cube time=\"2024-03-28\"><Cube currency=\"USD\" rate=\"1.0811\"/><Cube currency=\"CZK\" rate=\"25.304\"/></Cube>"
                    + "</Cube></gesmes:Envelope>");
            });
            try
            {
                Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS>("CALLAZA_FDPOSS", null);
                string output = Run("set active CALLAZA_CSAB oss_21\nset active CALLAZA_COB Q\nset active CALLAZA_CS 1\nset active CALLAZA_CR 2024\nclick active CALLAZA_BGZ\n");
                Assert.Equal(new[] { "/stats/eurofxref/eurofxref-hist-90d.xml" }, asked);
                Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_KurzyOSS.* does not exist", output);
                Assert.Equal("CALLAZA_FDPOSS", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
            }
            finally
            {
                Environment.SetEnvironmentVariable("CALLAZA_ECB_SERVER", null);
                server.Stop();
            }
        }
    }
}
