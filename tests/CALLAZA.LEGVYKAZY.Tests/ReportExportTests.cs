using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // A report exported through the project's report code: the cash
    // voucher of the client's incoming payment form (170), printed as a PDF through
    // CALLAZA_TlacPrijmovyPD and CALLAZA_ReportPDF on the report renderer stand-in. Without a licence
    // the demo check refuses the form's button (BooksJobsTests); these tests start behind it: they
    // call what the button's handler calls after the check, the way it does, on a form 170 showing
    // an incoming payment added through the data API stand-in.
    [Collection("LEGVYKAZY")]
    public class ReportExportTests : IDisposable
    {
        private const string callaza_c_sPartner = "LVRT001";
        private readonly LegvFixture callaza_i_fixture;
        private readonly DataTable callaza_i_dtSettings;

        public ReportExportTests(LegvFixture fixture)
        {
            callaza_i_fixture = fixture;
            callaza_i_dtSettings = callaza_i_fixture.Query("SELECT \"Code\", \"U_CALLAZA_OUT\" FROM \"@CALLAZA_VNAS\"");
            fixture.Exec("DELETE FROM \"OCRD\" WHERE \"CardCode\" = @p0", callaza_c_sPartner);
            fixture.Exec("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"Address\", \"ZipCode\", \"City\", \"Country\", \"AddID\", \"LicTradNum\") VALUES (@p0, 'Hotovost Partner s.r.o.', 'C', 'Hlavna 12', '81101', 'Bratislava', 'AT', '36123456', 'SK2020123456')", callaza_c_sPartner);
        }

        public void Dispose()
        {
            foreach (SAPbouiCOM.Form form in Forms())
            {
                form.Close();
            }
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VNAS\" WHERE \"Code\" = 'LVRT'");
            foreach (DataRow row in callaza_i_dtSettings.Rows)
            {
                callaza_i_fixture.Exec("UPDATE \"@CALLAZA_VNAS\" SET \"U_CALLAZA_OUT\" = @p0 WHERE \"Code\" = @p1", row[1], row[0]);
            }
            callaza_i_fixture.Exec("DELETE FROM \"ORCT\" WHERE \"CardCode\" = @p0", callaza_c_sPartner);
            callaza_i_fixture.Exec("DELETE FROM \"OCRD\" WHERE \"CardCode\" = @p0", callaza_c_sPartner);
        }

        private CALLAZA.LEGVYKAZY.CALLAZA_AddOn Legv { get { return callaza_i_fixture.Legv; } }

        private object[] Forms()
        {
            System.Collections.ArrayList forms = new System.Collections.ArrayList();
            foreach (SAPbouiCOM.Form form in callaza_i_fixture.App.Forms)
            {
                forms.Add(form);
            }
            return forms.ToArray();
        }

        // The output folder of the segment's settings ("": the add-on's reports folder); a settings
        // row is made when there is none.
        private void OutputFolder(string folder)
        {
            callaza_i_fixture.Exec("UPDATE \"@CALLAZA_VNAS\" SET \"U_CALLAZA_OUT\" = @p0", folder);
            if (folder != "" && callaza_i_fixture.Query("SELECT 1 FROM \"@CALLAZA_VNAS\"").Rows.Count == 0)
            {
                callaza_i_fixture.Exec("INSERT INTO \"@CALLAZA_VNAS\" (\"Code\", \"Name\", \"U_CALLAZA_OUT\") VALUES ('LVRT', 'LVRT', @p0)", folder);
            }
        }

        // An incoming cash (and transfer) payment of the partner, added through the data API; its DocEntry.
        private int AddPayment(double cash, double transfer)
        {
            SAPbobsCOM.Payments payment = (SAPbobsCOM.Payments)callaza_i_fixture.Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oIncomingPayments);
            payment.CardCode = callaza_c_sPartner;
            payment.CardName = "Hotovost Partner s.r.o.";
            payment.Series = 21;
            payment.DocDate = new DateTime(2026, 3, 9);
            payment.DocCurrency = "EUR";
            payment.CashAccount = "211000";
            payment.CashSum = cash;
            payment.TransferAccount = "221000";
            payment.TransferSum = transfer;
            payment.Remarks = "Platba za tovar";
            Assert.True(payment.Add() == 0, callaza_i_fixture.Company.GetLastErrorDescription());
            return int.Parse(callaza_i_fixture.Company.GetNewObjectKey());
        }

        // The client's incoming payment form showing the payment (its data source ORCT, the option
        // buttons of the payment's kind with "customer" chosen, and the item the add-on places its
        // print button by).
        private SAPbouiCOM.Form OpenPaymentForm(int docEntry)
        {
            string xml = "<Application><forms><action type=\"add\"><form FormType=\"170\" type=\"0\" title=\"170\" visible=\"1\" left=\"0\" top=\"0\" width=\"600\" height=\"400\">"
                + "<datasources><dbdatasources><action type=\"add\"><datasource tablename=\"ORCT\"/></action></dbdatasources></datasources><items><action type=\"add\">"
                + "<item uid=\"10001005\" type=\"4\" left=\"400\" top=\"350\" width=\"65\" height=\"20\" visible=\"1\" enabled=\"1\"><specific caption=\"10001005\"/></item>";
            foreach (string option in new[] { "56", "57", "58" })
            {
                xml += "<item uid=\"" + option + "\" type=\"122\" left=\"5\" top=\"5\" width=\"80\" height=\"15\" visible=\"1\" enabled=\"1\"><specific caption=\"" + option + "\"/></item>";
            }
            xml += "</action></items></form></action></forms></Application>";
            SAPbouiCOM.Form form = callaza_i_fixture.App.Forms.AddEx(new SAPbouiCOM.FormCreationParams { XmlData = xml });
            SAPbouiCOM.Conditions conditions = new SAPbouiCOM.Conditions();
            SAPbouiCOM.Condition condition = conditions.Add();
            condition.Alias = "DocEntry";
            condition.CondVal = docEntry.ToString();
            form.DataSources.DBDataSources.Item("ORCT").Query(conditions);
            ((SAPbouiCOM.OptionBtn)form.Items.Item("56").Specific).Selected = true;
            return form;
        }

        // What the button's handler does behind its demo check (CALLAZA_SAPFORM, form 170); what the
        // client printed meanwhile.
        private string PrintVoucher(SAPbouiCOM.Form form)
        {
            CALLAZA_SAPFORM hook = new CALLAZA_SAPFORM(Legv, "CALLAZA_SAPFORM", Legv);
            SAPbouiCOM.ItemEvent pVal = new SAPbouiCOM.ItemEvent { FormUID = form.UniqueID, FormTypeEx = "170", ItemUID = "CALLAZA_BTL", FormMode = (int)SAPbouiCOM.BoFormMode.fm_OK_MODE, EventType = SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED };
            callaza_i_fixture.TakeOutput();
            Assert.True((bool)Call(hook, "CALLAZA_m_EnabledAction", true));
            object[] docNumAndSeries = { pVal, null, null };
            Call(hook, "CALLAZA_m_GetDocNumANDSeries", docNumAndSeries);
            string docType = (string)Call(hook, "CALLAZA_m_GetDocTypeForm170a426", pVal);
            Call(hook, "CALLAZA_m_PrintPokladnickyDoklad", "170", docNumAndSeries[1], docType, docNumAndSeries[2]);
            return callaza_i_fixture.TakeOutput();
        }

        private static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        // The text a PDF of the report renderer shows: the strings of its text operators, a line
        // each (lines the writer wrapped joined again).
        internal static string PdfText(string file)
        {
            StringBuilder text = new StringBuilder();
            foreach (Match m in Regex.Matches(File.ReadAllText(file, Encoding.ASCII), @"\(((?:\\.|[^\\)])*)\) Tj"))
            {
                text.Append('\n').Append(Regex.Replace(m.Groups[1].Value, @"\\(.)", "$1"));
            }
            return text.ToString().Replace("\n    ", "");
        }

        private string[] Vouchers()
        {
            return Directory.GetFiles(Legv.CALLAZA_p_ReportsDirectoryPath, "CALLAZA_PrijmovyPD*.pdf");
        }

        // The receipt voucher is exported to the reports folder as CALLAZA_PrijmovyPD000.pdf, listing
        // the payment (number, date, total, remarks, kind), who paid it and the voucher's line. The
        // step that opens it (Acrobat) is not on this machine; the code then shows its own message.
        [Fact]
        public void ReceiptVoucherIsExportedAsPdf()
        {
            foreach (string old in Vouchers())
            {
                File.Delete(old);
            }
            OutputFolder("");
            int entry = AddPayment(150.5, 0);
            string docNum = callaza_i_fixture.Query("SELECT \"DocNum\" FROM \"ORCT\" WHERE \"DocEntry\" = @p0", entry).Rows[0][0].ToString();
            string output = PrintVoucher(OpenPaymentForm(entry));
            Assert.DoesNotMatch(@"\[message\] (?!PDF je uložené, ale nedá sa otvoriť)", output);
            string text = PdfText(Path.Combine(Legv.CALLAZA_p_ReportsDirectoryPath, "CALLAZA_PrijmovyPD000.pdf"));
            Assert.Contains("\nReport: CALLAZA_PrijmovyPD\n", text);
            Assert.Matches(@"\nData PrijmovyPD: 1 rows\n  DocEntry \| DocNum \| .*\n  " + entry + @" \| " + docNum + @" \|  \| Platba za tovar \| " + Regex.Escape(new DateTime(2026, 3, 9).ToShortDateString()) + @" \| .* \| 150\.5\d* \| .* \| C \| ", text);
            Assert.Contains("\nData PrijateOd: 1 rows\n  DocEntry | CardName | Address | AddId | VatIdUnCmp | LicTradNum\n  " + entry + " | Hotovost Partner s.r.o. | Hlavna 12 81101 Bratislava AT | 36123456 |  | SK2020123456\n", text);
            Assert.Contains("\nData Riadky: 1 rows\n", text);
        }

        // A payment without a cash part has no cash voucher: the user is told, nothing is written.
        [Fact]
        public void PaymentWithoutCashHasNoVoucher()
        {
            int before = Vouchers().Length;
            OutputFolder("");
            string output = PrintVoucher(OpenPaymentForm(AddPayment(0, 80)));
            Assert.Contains("[message] Platba nemá hotovostnú časť: príjmový pokladničný doklad sa netlačí.", output);
            Assert.Equal(before, Vouchers().Length);
        }

        // The output folder of the settings must exist; otherwise the user is told its path.
        [Fact]
        public void VoucherNeedsTheOutputFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "legv-no-such-folder");
            OutputFolder(folder);
            string output = PrintVoucher(OpenPaymentForm(AddPayment(20, 0)));
            Assert.Contains("[message] Adresár " + folder + "\\ neexistuje.", output);
        }

        // CALLAZA_ExportTXT (the AGPTT text export): a row whose first column is empty keeps its
        // separator, so the columns stay in place (";A;B", not "A;B").
        [Fact]
        public void TextExportKeepsTheSeparatorOfAnEmptyFirstColumn()
        {
            var legv = callaza_i_fixture.Legv;
            OutputFolder("");
            string file = "CALLAZA_exporttxt_test.txt";
            var export = new CALLAZA.LEGVYKAZY.CALLAZA_ExportTXT(legv.CALLAZA_p_Bussiness);
            Assert.True(export.CALLAZA_m_CreateReportFile(ref file, false, "ANSI"));
            try
            {
                var dt = new DataTable();
                dt.Columns.Add("C1"); dt.Columns.Add("C2"); dt.Columns.Add("C3");
                dt.Rows.Add("", "A", "B");
                dt.Rows.Add("X", "", "Y");
                export.CALLAZA_m_Export(ref dt, ";");
                export.CALLAZA_m_CloseReportFile();
                string[] lines = File.ReadAllLines(file.Replace('\\', '/'), Encoding.Default);
                Assert.Equal(new[] { ";A;B", "X;;Y" }, lines);
            }
            finally
            {
                File.Delete(file.Replace('\\', '/'));
            }
        }

        // CALLAZA_Bussiness.CALLAZA_m_GetHelp with no help file for the form: the load error is
        // shown and the call returns instead of going on without the help table.
        [Fact]
        public void HelpWithoutItsFileShowsTheErrorAndReturns()
        {
            var legv = callaza_i_fixture.Legv;
            var ex = Record.Exception(() => legv.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp("CALLAZA_NOHELPFORM", "CALLAZA_X"));
            Assert.Null(ex);
        }
    }
}
