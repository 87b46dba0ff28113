using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // The SK financial statements 2014 (entrepreneurs, micro entities), the CZ
    // balance sheet and profit and loss, and the report PU.
    public partial class ReportJobsTests
    {
        // The balance sheet part of a statements procedure's result (not shipped): the header in
        // the first row (the year and the day of preparation in the form's short fields), three
        // asset rows (ColSAC) and two liability rows (ColSPC), by Riadok.
        private static DataTable StatementsBalanceSheet()
        {
            return Rows(new[] { "Riadok", "CALLAZA_EICO", "CALLAZA_EUL", "CALLAZA_CR", "CALLAZA_CDZ", "CALLAZA_CMZ", "CALLAZA_CRZ", "ColSAC", "ColSAE1", "ColSAE2", "ColSAE3", "ColSAE4", "ColSPC", "ColSPE5", "ColSPE6" },
                new[] { "1", "12345678", "Hlavná 1", "24", "15", "02", "25", "1", "1500", "200", "1300", "1100", "", "", "" },
                new[] { "2", "", "", "", "", "", "", "2", "700.5", "0", "700.5", "650", "", "", "" },
                new[] { "3", "", "", "", "", "", "", "3", "800", "200", "600", "450", "", "", "" },
                new[] { "4", "", "", "", "", "", "", "", "", "", "", "", "4", "1300", "1100" },
                new[] { "5", "", "", "", "", "", "", "", "", "", "", "", "5", "-20", "0" });
        }

        // The profit and loss part: three rows (ColZSC) in the current and the previous period.
        private static DataTable StatementsProfitAndLoss()
        {
            return Rows(new[] { "Riadok", "CALLAZA_EICO", "CALLAZA_EUL", "ColZSC", "ColZSE1", "ColZSE2" },
                new[] { "1", "87654321", "Dlhá 2", "1", "2500", "2400" },
                new[] { "2", "", "", "2", "10.25", "" },
                new[] { "3", "", "", "3", "2489.75", "2400" });
        }

        // The FDF a print wrote for a template (the old ones go first).
        private string StatementsPrint(string template)
        {
            string fdf = Print(template, "click active CALLAZA_BPRNT\n", template + "_*.fdf");
            Assert.Single(Directory.GetFiles(OutputDir(), template + "_*.pdf"));
            return fdf;
        }

        // Financial statements 2014 (SK, entrepreneurs): the parameter form runs the balance
        // sheet's and the profit and loss's procedures (not shipped: their errors) and opens the
        // template's detail form; given their results it shows the balance sheet and the profit and
        // loss, prints the FDF from the template, saves the statements to XML, loads them again and
        // recomputes the total rows by the template's rules.
        [Fact]
        public void FinancialStatementsArePrintedSavedAndLoadedAgain()
        {
            Template("uzpod2014sk_1", 6, "SK", "CALLAZA_FDUZPOD14");
            CALLAZA.LEGVYKAZY.CALLAZA_FDPUZPOD parameters = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPUZPOD>("CALLAZA_FDPUZPOD", null);
            string output = Run("set active CALLAZA_CSAB uzpod2014sk_1\nclick active CALLAZA_BPRNT\n");
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_UZPOD_SUV_SK.* does not exist", output);
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_UZPOD_VZS_SK.* does not exist", output);
            Assert.Equal("CALLAZA_FDUZPOD14", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
            callaza_i_fixture.App.Forms.ActiveForm.Close();

            Give(parameters, "callaza_i_dtResultSUV", StatementsBalanceSheet());
            Give(parameters, "callaza_i_dtResultVZS", StatementsProfitAndLoss());
            CALLAZA.LEGVYKAZY.CALLAZA_FDUZPOD14 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDUZPOD14>("CALLAZA_FDUZPOD14", parameters);
            Assert.Equal("uzpod2014sk_1", form.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
            Assert.Equal("12345678", form.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value);
            Assert.Equal(3, form.CALLAZA_p_Matrixes["CALLAZA_MSUVA"].CALLAZA_m_RowsCount());
            Assert.Equal(2, form.CALLAZA_p_Matrixes["CALLAZA_MSUVP"].CALLAZA_m_RowsCount());
            Assert.Equal(3, form.CALLAZA_p_Matrixes["CALLAZA_MVZS"].CALLAZA_m_RowsCount());

            string fdf = StatementsPrint("uzpod2014sk_1");
            Assert.Contains("<< /T (ICO) /V (12345678) >>", fdf);
            Assert.Contains("<< /T (A01S1) /V (1500.00) >>", fdf);
            Assert.Contains("<< /T (A02S1) /V (700.50) >>", fdf);
            Assert.Contains("<< /T (A02S2) /V () >>", fdf);
            Assert.Contains("<< /T (P02S5) /V (-20.00) >>", fdf);
            Assert.Contains("<< /T (V03S1) /V (2489.75) >>", fdf);
            Assert.DoesNotMatch(@"\[[A-Z0-9_]+\]", fdf);
            string pdf = Directory.GetFiles(OutputDir(), "uzpod2014sk_1_*.pdf").Single();
            Assert.Contains(Path.GetFileName(pdf) + ")", fdf.Substring(fdf.IndexOf("/F (")));

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "uzpod2014sk_1.xml", "click active CALLAZA_BXML\n"));
            Assert.Equal("uzpod2014sk_1", xml.SelectSingleNode("/ucPod1/hlavicka/sablona").InnerText);
            Assert.Equal("1300.00", xml.SelectSingleNode("/ucPod1/ucPod1Suvaha/a01s3").InnerText);
            Assert.Equal("1100.00", xml.SelectSingleNode("/ucPod1/ucPod1Suvaha/p01s6").InnerText);
            Assert.Equal("10.25", xml.SelectSingleNode("/ucPod1/ucPod1Vykaz/v02s1").InnerText);
            Assert.Equal("2024", xml.SelectSingleNode("/ucPod1/hlavicka/rok").InnerText);
            Assert.Equal("15.02.2025", xml.SelectSingleNode("/ucPod1/hlavicka/datumZostavenia").InnerText);

            form.CALLAZA_p_Matrixes["CALLAZA_MSUVA"].CALLAZA_m_SetCellValue("ColSAE1", 2, "999");
            form.CALLAZA_p_Matrixes["CALLAZA_MVZS"].CALLAZA_m_SetCellValue("ColZSE1", 3, "1");
            form.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = "";
            form.CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value = "";
            Load(form, "uzpod2014sk_1.xml", "CALLAZA_EICO", "12345678");
            Assert.Equal("02", form.CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value);
            Assert.Equal("24", form.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value);
            Assert.Equal("12345678", form.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value);
            Assert.Equal("700.50", form.CALLAZA_p_Matrixes["CALLAZA_MSUVA"].CALLAZA_m_GetCellValue("ColSAE1", 2));
            Assert.Equal("2489.75", form.CALLAZA_p_Matrixes["CALLAZA_MVZS"].CALLAZA_m_GetCellValue("ColZSE1", 3));

            // the total rows are recomputed by the template's rules, which come from their
            // procedure (not shipped: a change shows its error; here given): asset row 1 = rows
            // 2 + 3 in columns 1 and 2; a changed input row's net column is column 1 - column 2
            string recomputeOutput = Run("cell active CALLAZA_MVZS ColZSE2 2 1\n");
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_UZPOD_Ptab_SK.* does not exist", recomputeOutput);
            DataTable rules = Rows(new[] { "Sablona", "Poradie", "ItemOUT", "Znamienko", "ItemINAkt1", "ItemINAkt2", "ItemINPas5" },
                new[] { "uzpod2014sk_1", "1", "1", "+", "2", "2", "" }, new[] { "uzpod2014sk_1", "2", "1", "+", "3", "3", "" });
            Give(form, "callaza_i_dtValuesPSU", rules);
            Give(form, "callaza_i_dtValuesAkt1", rules);
            Give(form, "callaza_i_dtValuesAkt2", rules);
            Give(form, "callaza_i_dtValuesPas5", rules.Clone());
            Give(form, "callaza_i_bValuesP", true);
            Run("cell active CALLAZA_MSUVA ColSAE1 2 900\n");
            CALLAZA.Base.Form.CALLAZA_Matrix assets = form.CALLAZA_p_Matrixes["CALLAZA_MSUVA"];
            Assert.Equal(900m, decimal.Parse(assets.CALLAZA_m_GetCellValueConverted("ColSAE3", 2), System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal(1700m, decimal.Parse(assets.CALLAZA_m_GetCellValueConverted("ColSAE1", 1), System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal(1500m, decimal.Parse(assets.CALLAZA_m_GetCellValueConverted("ColSAE3", 1), System.Globalization.CultureInfo.InvariantCulture));
        }

        // Financial statements 2014 of micro entities: their template needs the licence module
        // UZMUJ, which the parameter form refuses without it (the template chosen before stays);
        // the detail form (made through the add-on's loader, behind that check) given the
        // procedures' results prints, saves and loads its statements (their own table
        // ucMuj1Suvaha).
        [Fact]
        public void MicroEntityStatementsNeedTheirModuleAndAreSavedAndLoadedAgain()
        {
            Template("uzpod2014sk_1", 6, "SK", "CALLAZA_FDUZPOD14");
            Template("uzmuj2014sk_1", 6, "SK", "CALLAZA_FDUZMUJ14");
            CALLAZA.LEGVYKAZY.CALLAZA_FDPUZPOD parameters = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPUZPOD>("CALLAZA_FDPUZPOD", null);
            Run("set active CALLAZA_CSAB uzpod2014sk_1\nset active CALLAZA_CSAB uzmuj2014sk_1\n");
            Assert.Equal("uzpod2014sk_1", parameters.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value);
            Assert.Equal("uzpod2014sk_1", parameters.CALLAZA_p_Template);

            Give(parameters, "callaza_i_sTemplate", "uzmuj2014sk_1");
            Give(parameters, "callaza_i_dtResultSUV", StatementsBalanceSheet());
            Give(parameters, "callaza_i_dtResultVZS", StatementsProfitAndLoss());
            CALLAZA.LEGVYKAZY.CALLAZA_FDUZMUJ14 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDUZMUJ14>("CALLAZA_FDUZMUJ14", parameters);
            Assert.Equal("uzmuj2014sk_1", form.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);

            string fdf = StatementsPrint("uzmuj2014sk_1");
            Assert.Contains("<< /T (A03S3) /V (600.00) >>", fdf);
            Assert.Contains("<< /T (V01S2) /V (2400.00) >>", fdf);

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "uzmuj2014sk_1.xml", "click active CALLAZA_BXML\n"));
            Assert.Equal("450.00", xml.SelectSingleNode("/ucMuj1/ucMuj1Suvaha/a03s4").InnerText);
            form.CALLAZA_p_Matrixes["CALLAZA_MSUVP"].CALLAZA_m_SetCellValue("ColSPE5", 1, "1");
            form.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = "";
            Load(form, "uzmuj2014sk_1.xml", "CALLAZA_EICO", "12345678");
            Assert.Equal("1300.00", form.CALLAZA_p_Matrixes["CALLAZA_MSUVP"].CALLAZA_m_GetCellValue("ColSPE5", 1));

            // a file saved from the other template has not its table: it is refused
            File.WriteAllText(Path.Combine(callaza_i_sDir, "uzpod.xml"), File.ReadAllText(Path.Combine(callaza_i_sDir, "uzmuj2014sk_1.xml")).Replace("ucMuj1", "ucPod1"));
            AnswerFileDialog(Path.Combine(callaza_i_sDir, "uzpod.xml"));
            Assert.Contains("[message] Súbor nemá menný priestor !", WaitFor(Run("click active CALLAZA_BNS\n"), "menný priestor"));
        }

        // Micro entities' profit and loss: a total is summed from its rules that have a source
        // row; a rule of the total without one (the procedure's rules, here given, with the form's
        // view of the rules with a source row) adds nothing and stops no recalculation.
        [Fact]
        public void MicroEntityProfitAndLossTotalSkipsItsRuleWithoutSourceRow()
        {
            Template("uzmuj2014sk_1", 6, "SK", "CALLAZA_FDUZMUJ14");
            CALLAZA.LEGVYKAZY.CALLAZA_FDPUZPOD parameters = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPUZPOD>("CALLAZA_FDPUZPOD", null);
            Give(parameters, "callaza_i_sTemplate", "uzmuj2014sk_1");
            Give(parameters, "callaza_i_dtResultSUV", StatementsBalanceSheet());
            Give(parameters, "callaza_i_dtResultVZS", StatementsProfitAndLoss());
            CALLAZA.LEGVYKAZY.CALLAZA_FDUZMUJ14 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDUZMUJ14>("CALLAZA_FDUZMUJ14", parameters);

            // row 3 = row 1 + row 2, and a rule of row 3 with no source row
            string[] columns = { "Sablona", "Poradie", "ItemOUT", "Znamienko", "ItemIN" };
            Give(form, "callaza_i_dtValuesPVZS", Rows(columns, new[] { "uzmuj2014sk_1", "1", "3", "+", "1" }, new[] { "uzmuj2014sk_1", "2", "3", "+", "2" }, new[] { "uzmuj2014sk_1", "3", "3", "+", "" }));
            Give(form, "callaza_i_dtValuesVZS", Rows(columns, new[] { "uzmuj2014sk_1", "1", "3", "+", "1" }, new[] { "uzmuj2014sk_1", "2", "3", "+", "2" }));
            Give(form, "callaza_i_bValuesP", true);
            Run("cell active CALLAZA_MVZS ColZSE1 1 3000\n");
            Assert.Equal(3010.25m, decimal.Parse(form.CALLAZA_p_Matrixes["CALLAZA_MVZS"].CALLAZA_m_GetCellValueConverted("ColZSE1", 3), System.Globalization.CultureInfo.InvariantCulture));
        }

        // CZ balance sheet (2018): the parameter form stops at the balance sheet's procedure
        // (not shipped: no detail form opens); the detail form given its result prints the FDF of
        // the template named without its spaces, saves the balance sheet to XML and loads it again.
        [Fact]
        public void CzBalanceSheetStopsAtItsProcedureAndIsPrintedSavedAndLoaded()
        {
            Template("QUAMEZO ROZVAHA CZ 2018", 9, "CZ", "CALLAZA_FDROZCZ18");
            CALLAZA.LEGVYKAZY.CALLAZA_FDPROZCZ parameters = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPROZCZ>("CALLAZA_FDPROZCZ", null);
            string output = Run("set active CALLAZA_CSAB QUAMEZO ROZVAHA CZ 2018\nclick active CALLAZA_BPRNT\n");
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_ROZ_CZ.* does not exist", output);
            Assert.Equal("CALLAZA_FDPROZCZ", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);

            Give(parameters, "callaza_i_dtResultSUV", StatementsBalanceSheet());
            CALLAZA.LEGVYKAZY.CALLAZA_FDROZCZ18 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDROZCZ18>("CALLAZA_FDROZCZ18", parameters);
            Assert.Equal("QUAMEZO ROZVAHA CZ 2018", form.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);

            string fdf = StatementsPrint("QUAMEZOROZVAHACZ2018");
            Assert.Contains("<< /T (UL) /V (Hlavná 1) >>", fdf);
            Assert.Contains("<< /T (A02S3) /V (700.50) >>", fdf);
            Assert.Contains("<< /T (P01S6) /V (1100.00) >>", fdf);
            // (this print names the PDF beside it without its folder)
            string pdf = Directory.GetFiles(OutputDir(), "QUAMEZOROZVAHACZ2018_*.pdf").Single();
            Assert.Contains("/F (" + Path.GetFileName(pdf) + ")", fdf);

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "rozvaha.xml", "click active CALLAZA_BXML\n"));
            Assert.Equal("QUAMEZO ROZVAHA CZ 2018", xml.SelectSingleNode("/rozvaha/hlavicka/sablona").InnerText);
            Assert.Equal("-20.00", xml.SelectSingleNode("/rozvaha/ucPod1Suvaha/p02s5").InnerText);
            form.CALLAZA_p_Matrixes["CALLAZA_MSUVA"].CALLAZA_m_SetCellValue("ColSAE4", 3, "1");
            form.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = "";
            Load(form, "rozvaha.xml", "CALLAZA_EICO", "12345678");
            Assert.Equal("450.00", form.CALLAZA_p_Matrixes["CALLAZA_MSUVA"].CALLAZA_m_GetCellValue("ColSAE4", 3));
        }

        // CZ profit and loss (2018): the parameter form stops at the statement's procedure; the
        // detail form given its result recomputes the total rows by the template's rules (from
        // their procedure, not shipped: the first change shows its error; here given), prints,
        // saves and loads the statement.
        [Fact]
        public void CzProfitAndLossIsRecomputedPrintedSavedAndLoaded()
        {
            Template("QUAMEZO VYSLEDOVKA CZ 2018", 10, "CZ", "CALLAZA_FDVZSCZ18");
            CALLAZA.LEGVYKAZY.CALLAZA_FDPVZSCZ parameters = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPVZSCZ>("CALLAZA_FDPVZSCZ", null);
            string output = Run("set active CALLAZA_CSAB QUAMEZO VYSLEDOVKA CZ 2018\nclick active CALLAZA_BPRNT\n");
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_VZS_CZ.* does not exist", output);
            Assert.Equal("CALLAZA_FDPVZSCZ", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);

            Give(parameters, "callaza_i_dtResultVZS", StatementsProfitAndLoss());
            CALLAZA.LEGVYKAZY.CALLAZA_FDVZSCZ18 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDVZSCZ18>("CALLAZA_FDVZSCZ18", parameters);
            Assert.Equal("87654321", form.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value);
            output = Run("cell active CALLAZA_MVZS ColZSE1 2 11\n");
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_VZS_Ptab_CZ.* does not exist", output);

            // the rules: row 3 = row 1 - row 2
            Give(form, "callaza_i_dtValuesPVZS", Rows(new[] { "Sablona", "Poradie", "ItemOUT", "Znamienko", "ItemIN" },
                new[] { "QUAMEZO VYSLEDOVKA CZ 2018", "1", "3", "+", "1" }, new[] { "QUAMEZO VYSLEDOVKA CZ 2018", "2", "3", "-", "2" }));
            Give(form, "callaza_i_bValuesP", true);
            Run("cell active CALLAZA_MVZS ColZSE1 1 3000\n");
            Assert.Equal(2989m, decimal.Parse(form.CALLAZA_p_Matrixes["CALLAZA_MVZS"].CALLAZA_m_GetCellValueConverted("ColZSE1", 3), System.Globalization.CultureInfo.InvariantCulture));

            string fdf = StatementsPrint("QUAMEZOVYSLEDOVKACZ2018");
            Assert.Contains("<< /T (V01S1) /V (3000.00) >>", fdf);
            Assert.Contains("<< /T (V03S1) /V (2989.00) >>", fdf);
            Assert.Contains("<< /T (V02S2) /V () >>", fdf);

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "vysledovka.xml", "click active CALLAZA_BXML\n"));
            Assert.Equal("2989.00", xml.SelectSingleNode("/vysledovka/ucPod1Suvaha/v03s1").InnerText);
            form.CALLAZA_p_Matrixes["CALLAZA_MVZS"].CALLAZA_m_SetCellValue("ColZSE2", 1, "5");
            form.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = "";
            Load(form, "vysledovka.xml", "CALLAZA_EICO", "87654321");
            Assert.Equal("2400.00", form.CALLAZA_p_Matrixes["CALLAZA_MVZS"].CALLAZA_m_GetCellValue("ColZSE2", 1));
        }

        // Report PU: the parameter form opens the report, whose query runs the segment's
        // procedure (not shipped): the report stops at it. Given the procedure's rows (its query
        // replaced by their values before its load step runs), the report shows them: the periods
        // as the column titles, a "|" in a row's text as a new line.
        [Fact]
        public void ReportPuStopsAtItsProcedureAndShowsItsRows()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDPVPU parameters = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPVPU>("CALLAZA_FDPVPU", null);
            Assert.Equal("R", parameters.CALLAZA_p_TypDate);
            string output = Run("set active CALLAZA_CMES 02\nset active CALLAZA_CROK 2024\nclick active CALLAZA_ODOK\nclick active CALLAZA_BPRNT\n");
            Assert.Matches(@"\[status error\] .*CALLAZA_m_NaplnVysledky :: .*sp_CALLAZA_LV_VPU.* does not exist", output);
            Assert.Equal("T", parameters.CALLAZA_p_TypDate);

            CALLAZA.LEGVYKAZY.CALLAZA_FDVPU form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDVPU>("CALLAZA_FDVPU", null);
            Give(form, "callaza_i_clsFDPVPU", parameters);
            Give(form, "callaza_i_sSelectExecVykaz", "SELECT 'Tržby|za tovar' AS \"ColP\", 100 AS \"ColM\", 120 AS \"ColA\", '01/2024' AS \"ObdobieMin\", '02/2024' AS \"ObdobieAkt\", 'A1' AS \"Kod_FinAnal\" FROM \"DUMMY\" "
                + "UNION ALL SELECT 'Náklady', 40, 50, '01/2024', '02/2024', 'A2' FROM \"DUMMY\"");
            typeof(CALLAZA.LEGVYKAZY.CALLAZA_FDVPU).GetMethod("CALLAZA_m_LoadForm", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(form, null);
            Assert.Equal("02/2024", form.CALLAZA_p_Items["CALLAZA_EDATUM"].CALLAZA_p_Value);
            CALLAZA.Base.Form.CALLAZA_Matrix matrix = form.CALLAZA_p_Matrixes["CALLAZA_MV"];
            Assert.Equal(2, matrix.CALLAZA_m_RowsCount());
            Assert.Equal("Tržby\r\nza tovar", matrix.CALLAZA_m_GetCellValue("ColP", 1));
            Assert.Equal("50", matrix.CALLAZA_m_GetCellValue("ColA", 2));
            Assert.Equal("01/2024", matrix.CALLAZA_p_ColumnsMtx["ColM"].CALLAZA_p_SboColumn.Description);
            Assert.Equal("02/2024", matrix.CALLAZA_p_ColumnsMtx["ColA"].CALLAZA_p_SboColumn.Description);
        }
    }
}
