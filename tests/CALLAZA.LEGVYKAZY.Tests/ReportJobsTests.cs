using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // Issue 13: LEGVYKAZY's statutory reports. The computing stored procedures are not shipped, so
    // each job runs up to them and shows their error; the detail forms are then made through the
    // add-on's own loader (behind the demo check, with the parameter form that opens them in the
    // code as their parent) and given the values their load step would take from the procedure,
    // and their own work is checked: the FDF and XML files written from the templates, the XML
    // written from their data set and schema, saving and reloading.
    [Collection("LEGVYKAZY")]
    public class ReportJobsTests : IDisposable
    {
        private readonly LegvFixture callaza_i_fixture;
        private readonly string callaza_i_sDir;

        public ReportJobsTests(LegvFixture fixture)
        {
            callaza_i_fixture = fixture;
            callaza_i_sDir = Path.Combine(Path.GetTempPath(), "legv-reports-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(callaza_i_sDir);
        }

        public void Dispose()
        {
            CloseForms();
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
            callaza_i_fixture.TakeOutput();
            SAPbouiCOM.Host.Run(callaza_i_fixture.App, new StringReader(actions), SAPbouiCOM.Application.Out);
            return callaza_i_fixture.TakeOutput();
        }

        // What the client prints until a text shows (a job that ends on its own thread), at most 20 s.
        private string WaitFor(string output, string text)
        {
            for (int i = 0; i < 200 && !output.Contains(text); i++)
            {
                Thread.Sleep(100);
                output += callaza_i_fixture.TakeOutput();
            }
            return output;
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

        // A template row of the registry that the parameter forms read (which detail form opens).
        // (A statement's template names its return's template and the day it is valid from.)
        private void Template(string code, int kind, string country, string form, string ofReturn = "", string validFrom = "")
        {
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VSAB\" WHERE \"Code\" = @p0", code);
            callaza_i_fixture.Exec("INSERT INTO \"@CALLAZA_VSAB\" (\"Code\", \"Name\", \"U_CALLAZA_TLAC\", \"U_CALLAZA_STAT\", \"U_CALLAZA_MENA\", \"U_CALLAZA_FORM\", \"U_CALLAZA_SAB\", \"U_CALLAZA_OD\") VALUES (@p0, @p0, @p1, @p2, 'EUR', @p3, @p4, @p5)",
                code, kind, country, form, ofReturn, validFrom);
        }

        // Where the reports are written: the settings' output folder, else the add-on's reports folder.
        private string OutputDir()
        {
            string dir = Legv.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir().Replace('\\', '/');
            dir = dir == "" ? Legv.CALLAZA_p_ReportsDirectoryPath : dir;
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Answers the next file dialog that the add-on shows (its own window, not the client's)
        // as a user does: types the file name and presses the dialog's button.
        private static Thread AnswerFileDialog(string path)
        {
            Thread answer = new Thread(() =>
            {
                for (int i = 0; i < 300; i++)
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

        private static string WaitForFile(string path)
        {
            for (int i = 0; i < 200 && !File.Exists(path); i++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(200);
            Assert.True(File.Exists(path), path + " was not written");
            return File.ReadAllText(path);
        }

        private void CloseForms()
        {
            List<SAPbouiCOM.Form> forms = new List<SAPbouiCOM.Form>();
            foreach (SAPbouiCOM.Form form in callaza_i_fixture.App.Forms)
            {
                forms.Add(form);
            }
            forms.Reverse();
            foreach (SAPbouiCOM.Form form in forms)
            {
                try
                {
                    form.Close();
                }
                catch (Exception)
                {
                }
            }
            callaza_i_fixture.TakeOutput();
        }

        // The VAT return's parameter form with a template and a period chosen (January 2024).
        private CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH OpenVatReturnParameters(string template)
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH parameters = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH>("CALLAZA_FDPDPH", null);
            Run("set active CALLAZA_CSAB " + template + "\nset active CALLAZA_COB M\nset active CALLAZA_CM 01\nset active CALLAZA_CR 2024\n");
            return parameters;
        }

        // 1. VAT return: the parameter form finds the template's detail form in the template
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

        // 1. VAT return: a template that the registry doesn't know is refused.
        [Fact]
        public void VatReturnNeedsARegisteredTemplate()
        {
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VSAB\" WHERE \"Code\" = 'dph2020sk_1'");
            OpenVatReturnParameters("dph2020sk_1");
            string output = Run("click active CALLAZA_BGZ\n");
            Assert.Contains("[message] Šablóna priznania nie je zaregistrovaná.", output);
        }

        // The SK VAT return 2021 for January 2024, given the values of the procedure's result row
        // (its columns are the detail form's items) as its load step takes them.
        private CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21 OpenVatReturn()
        {
            Template("dph2021sk_1", 1, "SK", "CALLAZA_FDDPH21");
            CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH parameters = OpenVatReturnParameters("dph2021sk_1");
            Run("click active CALLAZA_BGZ\n");
            Give(parameters, "callaza_i_dtResultDPH", Row("CALLAZA_ECN", "Firma & syn s.r.o.", "CALLAZA_EZOM", "01", "CALLAZA_EZOR", "2024",
                "CALLAZA_EIC", "SK2020000001", "CALLAZA_EK01", "1000", "CALLAZA_EK02", "150", "CALLAZA_EK37", "-12.345"));
            return Open<CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21>("CALLAZA_FDDPH21", parameters);
        }

        // 1. VAT return (SK, 2021): the detail form given the procedure's values recomputes its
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
            string outputDir = OutputDir();
            foreach (string old in Directory.GetFiles(outputDir, "dph2021sk_1_*"))
            {
                File.Delete(old);
            }

            // the print: a kind of return must be chosen first
            string output = Run("click active CALLAZA_BNH\n");
            Assert.Contains("[message] Vyberte, kto podáva priznanie.", output);
            output = Run("click active CALLAZA_OPD\nclick active CALLAZA_ODPO\nclick active CALLAZA_BNH\n");
            Assert.Contains("[message] Program na zobrazenie PDF (Adobe Reader) sa nenašiel.", output);
            string fdfFile = Directory.GetFiles(outputDir, "dph2021sk_1_*.fdf").Single();
            string fdf = File.ReadAllText(fdfFile);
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
            string xmlFile = Path.Combine(callaza_i_sDir, "dph2021sk_1.xml");
            AnswerFileDialog(xmlFile);
            Run("set active CALLAZA_ED 15\nset active CALLAZA_EM 02\nset active CALLAZA_ER 2024\nclick active CALLAZA_BXML\n");
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(WaitForFile(xmlFile));
            Assert.Equal("1002.50", xml.SelectSingleNode("/dokument/telo/r01").InnerText);
            Assert.Equal("200.50", xml.SelectSingleNode("/dokument/telo/r02").InnerText);
            Assert.Equal("", xml.SelectSingleNode("/dokument/telo/r03").InnerText);
            Assert.Equal("-12.34", xml.SelectSingleNode("/dokument/telo/r37").InnerText);
            Assert.Equal("0", xml.SelectSingleNode("/dokument/hlavicka/druhPriznania/riadne").InnerText);
            Assert.Equal("1", xml.SelectSingleNode("/dokument/hlavicka/druhPriznania/opravne").InnerText);
            Assert.Equal("15.02.2024", xml.SelectSingleNode("/dokument/hlavicka/datumVyhotovenia").InnerText);
            Assert.Equal("Firma & syn s.r.o.", xml.SelectSingleNode("/dokument/hlavicka/obchodneMeno/riadok").InnerText);
        }

        // 2. SK control statement: computed from the return (its procedure, not shipped: the job
        // stops there), and opened for the return's period (2024: the 2023 form), where each
        // section's rows come from the procedure: the form stops at the first section with the
        // procedure's error and closes.
        [Fact]
        public void ControlStatementStopsAtItsSectionProcedure()
        {
            OpenVatReturn();
            Template("kvdph2023sk_1", 5, "SK", "CALLAZA_FDKVDPH23", "dph2021sk_1", "20230701");
            string output = Run("click active CALLAZA_BFKV\n");
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_DPH_KV.* does not exist", output);
            output = Run("click active CALLAZA_BOKV\n");
            Assert.Matches(@"\[message\] CALLAZA_FDKVDPH23\.CALLAZA_m_LoadForm :: .*sp_CALLAZA_LV_DPH_KV.* does not exist", output);
            Assert.Equal("CALLAZA_FDDPH21", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
        }
    }
}
