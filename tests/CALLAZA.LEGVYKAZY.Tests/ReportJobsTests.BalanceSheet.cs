using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // The SK balance sheet's other detail forms: each is made through the add-on's loader with
    // its parameter form as parent, given the template and the result row of the balance sheet's
    // procedure (not shipped), and does its own work: the FDF print, the XML for filing, saving and
    // loading again, and the PDF printers of the non-profit units' and public bodies' sheets.
    public partial class ReportJobsTests
    {
        // Balance sheet (SK, 2011): without rounding the print asks first (No prints nothing);
        // the print fills the FDF beside a copy of the template's PDF, and the balance sheet is
        // written for electronic filing in whole euros from the template's _E map.
        [Fact]
        public void BalanceSheet2011IsPrintedAndWrittenForFiling()
        {
            DataTable result = Row("CALLAZA_EICO", "31415926", "CALLAZA_EUL", "Úzka 9", "CALLAZA_E0011", "5400.60", "CALLAZA_E0013", "-12", "CALLAZA_E0031", "7");
            Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSUV11>("CALLAZA_FDSUV11", Parameters("suvaha2011sk_1", false, result));
            string outputDir = OutputDir("suvaha2011sk_1");
            string output = Run("answer 2\nclick active CALLAZA_BPRNT\n");
            Assert.Contains("[message] Sumy nie sú zaokrúhlené na celé eurá. Tlačiť aj tak?", output);
            Assert.Empty(Directory.GetFiles(outputDir, "suvaha2011sk_1_*"));
            callaza_i_fixture.CloseForms();

            CALLAZA.LEGVYKAZY.CALLAZA_FDSUV11 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSUV11>("CALLAZA_FDSUV11", Parameters("suvaha2011sk_1", true, result));
            Assert.Equal("suvaha2011sk_1", form.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
            string fdf = Print("suvaha2011sk_1", "click active CALLAZA_BPRNT\n", "suvaha2011sk_1_*.fdf");
            Assert.Contains("<< /T (EICO) /V (31415926) >>", fdf);
            Assert.Contains("<< /T (R0011) /V (5400.60) >>", fdf);
            Assert.Contains("<< /T (R0013) /V (-12.00) >>", fdf);
            Assert.Contains("<< /T (R0012) /V () >>", fdf);
            string pdf = Directory.GetFiles(outputDir, "suvaha2011sk_1_*.pdf").Single();
            Assert.Contains(Path.GetFileName(pdf) + ")", fdf.Substring(fdf.IndexOf("/F (")));

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "suvaha2011sk_1_E.xml", "click active CALLAZA_BXML\n"));
            Assert.Equal("31415926", xml.SelectSingleNode("/dokument/hlavicka/ico").InnerText);
            Assert.Equal("Úzka 9", xml.SelectSingleNode("/dokument/hlavicka/sidlo").InnerText);
            Assert.Equal("5400", xml.SelectSingleNode("/dokument/telo/r001/s1").InnerText);
            Assert.Equal("-12", xml.SelectSingleNode("/dokument/telo/r001/s3").InnerText);
            Assert.Equal("7", xml.SelectSingleNode("/dokument/telo/r003/s1").InnerText);
            Assert.Equal("", xml.SelectSingleNode("/dokument/telo/r002/s1").InnerText);
        }

        // The summing rules of the balance sheet templates (the _Suvaha2003sk_1_Ptab procedure's
        // result, not shipped), given to a detail form as its load step splits them: each rule adds
        // (+) or subtracts (-) a row (ItemINAkt1/2: the rows of the columns 1/2 and of their net
        // column; ItemINPas5: the rows of column 5) to the total row ItemOUT.
        private static void SuvGiveRules(object form, params string[] outSignInAkt1Akt2Pas5)
        {
            DataTable rules = new DataTable("Ptab");
            foreach (string column in new[] { "IDRiadku", "Riadok", "ItemOUT", "Znamienko", "ItemINAkt1", "ItemINAkt2", "ItemINPas5" })
            {
                rules.Columns.Add(column, column == "IDRiadku" ? typeof(int) : typeof(string));
            }
            for (int i = 0; i < outSignInAkt1Akt2Pas5.Length; i += 5)
            {
                rules.Rows.Add(i / 5 + 1, outSignInAkt1Akt2Pas5[i].Substring(9), outSignInAkt1Akt2Pas5[i], outSignInAkt1Akt2Pas5[i + 1], outSignInAkt1Akt2Pas5[i + 2], outSignInAkt1Akt2Pas5[i + 3], outSignInAkt1Akt2Pas5[i + 4]);
            }
            Give(form, "callaza_i_dtValuesPSU", rules);
            Give(form, "callaza_i_dtDistinctPSU", rules.DefaultView.ToTable(true, "ItemOUT"));
            Give(form, "callaza_i_dtValuesAkt1", SuvSelect(rules, "ItemINAkt1 <> ''"));
            Give(form, "callaza_i_dtValuesAkt2", SuvSelect(rules, "ItemINAkt2 <> ''"));
            Give(form, "callaza_i_dtValuesPas5", SuvSelect(rules, "ItemINPas5 <> ''"));
            Give(form, "callaza_i_bValuesPSU", true);
        }

        private static DataTable SuvSelect(DataTable table, string filter)
        {
            DataTable rows = table.Clone();
            foreach (DataRow row in table.Select(filter))
            {
                rows.ImportRow(row);
            }
            return rows;
        }

        // Balance sheet (SK, 2011): a changed amount recomputes, by the template's summing
        // rules, its row's net column (column 1 less column 2) and the totals the row feeds
        // (row 3 = row 1 + row 2), their net column too.
        [Fact]
        public void BalanceSheetRecomputesItsTotalsByTheTemplatesRules()
        {
            DataTable result = Row("CALLAZA_EICO", "31415926", "CALLAZA_E0011", "1000", "CALLAZA_E0012", "200", "CALLAZA_E0013", "800",
                "CALLAZA_E0021", "500", "CALLAZA_E0022", "50", "CALLAZA_E0023", "450", "CALLAZA_E0031", "1500", "CALLAZA_E0033", "1250");
            CALLAZA.LEGVYKAZY.CALLAZA_FDSUV11 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSUV11>("CALLAZA_FDSUV11", Parameters("suvaha2011sk_1", true, result));
            SuvGiveRules(form, "CALLAZA_E003", "+", "CALLAZA_E001", "CALLAZA_E001", "", "CALLAZA_E003", "+", "CALLAZA_E002", "CALLAZA_E002", "");
            Run("set active CALLAZA_E0011 1500\n");
            Func<string, decimal> value = item => decimal.Parse(form.CALLAZA_p_Items[item].CALLAZA_p_Value, System.Globalization.CultureInfo.InvariantCulture);
            Assert.Equal(1300m, value("CALLAZA_E0013"));
            Assert.Equal(2000m, value("CALLAZA_E0031"));
            Assert.Equal(1750m, value("CALLAZA_E0033"));
            Assert.Equal(500m, value("CALLAZA_E0021"));
        }

        // Balance sheet of non-profit units (SK, 2008): the detail form gives the printer the
        // first page it keeps, the rows' texts of its labels and the procedure's row; the printer
        // fills the data set of the template's schema (amounts in whole euros) and the report
        // renderer exports it to a PDF (its text in plain letters). A balance sheet saved to XML
        // and loaded again is what prints.
        [Fact]
        public void NonProfitBalanceSheetIsPrintedAsPdfAndLoadedAgain()
        {
            DataTable result = Row("CALLAZA_EICO", "44556677", "CALLAZA_EDIC", "2021987654", "CALLAZA_EOM1", "Nadacia Luka", "CALLAZA_EULC1", "Lucna 4",
                "CALLAZA_EPSC", "04001", "CALLAZA_EOBEC", "Kosice", "CALLAZA_EPT", "", "CALLAZA_ETEL", "055/111", "CALLAZA_EFAX", "",
                "CALLAZA_EMPO", "01", "CALLAZA_ERPO", "2024", "CALLAZA_EMPD", "12", "CALLAZA_ERPD", "2024",
                "CALLAZA_E0011", "3210.99", "CALLAZA_E0012", "-10.50", "CALLAZA_E0021", "0");
            CALLAZA.LEGVYKAZY.CALLAZA_FDSUVNUJ8 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSUVNUJ8>("CALLAZA_FDSUVNUJ8", Parameters("suvahaNUJ2008sk_1", true, result));
            Assert.Equal("3210.99", form.CALLAZA_p_Items["CALLAZA_E0011"].CALLAZA_p_Value);
            string outputDir = OutputDir("suvahaNUJ2008sk_1");

            string output = Run("set active CALLAZA_EMA info@luka.sk\nclick active CALLAZA_OSPM\nclick active CALLAZA_BPRNT\n");
            Assert.Contains("[message] PDF je uložené, ale nedá sa otvoriť", output);
            string text = ReportExportTests.PdfText(Path.Combine(outputDir, "CALLAZA_suvahaNUJ2008sk_1000.pdf"));
            Assert.Contains("\nReport: CALLAZA_suvahaNUJ2008sk_1\n", text);
            Assert.Matches(@"\nData SuvahaNUJ: 1 rows\n.*\n  (?:[^|]*\| ){8}01 \| 2024 \| 12 \| 2024 \|  \| x \|  \| 44556677 \| 2021987654 \| Nadacia Luka \| .* \| Lucna 4 \| 04001 \| Kosice \| .* \| info@luka\.sk \|", text);
            Assert.Matches(@"\nData Popisy: 1 rows\n.*\n  Dlhodoby majetok \| Obezny majetok \|  \|", text);
            Assert.Matches(@"\nData Stlpce: 1 rows\n.*\n  3210 \| -10 \|  \|  \| 0 \|", text);

            // saved, changed in the file, loaded again: the loaded amounts are what prints
            string saved = Save(form, "suvahaNUJ2008sk_1.xml", "click active CALLAZA_BUS\n");
            Assert.Contains("<CALLAZA_V_SUVAHA><template>suvahaNUJ2008sk_1</template></CALLAZA_V_SUVAHA>", saved);
            Assert.Contains("<CALLAZA_MAP><sboItem>CALLAZA_E0011</sboItem><tmpValue>3210.99</tmpValue></CALLAZA_MAP>", saved);
            File.WriteAllText(Path.Combine(callaza_i_sDir, "suvahaNUJ2008sk_1.xml"), saved.Replace("<tmpValue>3210.99</tmpValue>", "<tmpValue>4000.00</tmpValue>"));
            Load(form, "suvahaNUJ2008sk_1.xml", "CALLAZA_E0011", "4000.00");
            Assert.Equal("4000.00", form.CALLAZA_p_Items["CALLAZA_E0011"].CALLAZA_p_Value);
            Run("click active CALLAZA_BPRNT\n");
            Assert.Matches(@"\nData Stlpce: 1 rows\n.*\n  4000 \| -10 \|", ReportExportTests.PdfText(Path.Combine(outputDir, "CALLAZA_suvahaNUJ2008sk_1001.pdf")));
        }

        // Balance sheet of public bodies (SK, 2007): the form shows the rows' markings and texts
        // of the template's _p file, and the printer takes them, the rounding as the report's
        // parameter and the amounts in whole euros when rounded, as they are when not.
        [Fact]
        public void PublicBodyBalanceSheetIsPrintedAsPdf()
        {
            DataTable result = Row("CALLAZA_EICO", "00151742", "CALLAZA_EOM1", "Obec Luky", "CALLAZA_EULC", "Hlavna 1", "CALLAZA_EPSC", "02001",
                "CALLAZA_EOBEC", "Luky", "CALLAZA_ETEL", "", "CALLAZA_EFAX", "", "CALLAZA_E0011", "1999.90", "CALLAZA_E0024", "-5.5");
            CALLAZA.LEGVYKAZY.CALLAZA_FDSUVRP7 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSUVRP7>("CALLAZA_FDSUVRP7", Parameters("suvahaROPO2007sk_1", true, result));
            Assert.Equal("Neobežný majetok", form.CALLAZA_p_Items["CALLAZA_EP001"].CALLAZA_p_Value);
            string outputDir = OutputDir("suvahaROPO2007sk_1");
            string output = Run("click active CALLAZA_OUZM\nclick active CALLAZA_BPRNT\n");
            Assert.Contains("[message] PDF je uložené, ale nedá sa otvoriť", output);
            string text = ReportExportTests.PdfText(Path.Combine(outputDir, "CALLAZA_suvahaROPO2007sk_1000.pdf"));
            Assert.Contains("\nParameter @Zaokruhlenie = True\n", text);
            Assert.Matches(@"\nData SuvahaROPO: 1 rows\n.*\n  (?:[^|]*\| ){3} \| x \| 00151742 \| .*\| Obec Luky \| .* \| Hlavna 1 \| 02001 \| Luky \|", text);
            Assert.Matches(@"\nData Popisy: 1 rows\n.*\n  A\. \| Neobezny majetok \| B\. \| Obezny majetok \| C\. \| Vlastne imanie \|", text);
            Assert.Matches(@"\nData Stlpce: 1 rows\n.*\n  1999 \| (?:[^|]*\| ){6}-5 \|", text);
            callaza_i_fixture.CloseForms();

            Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSUVRP7>("CALLAZA_FDSUVRP7", Parameters("suvahaROPO2007sk_1", false, result));
            Run("answer 1\nclick active CALLAZA_BPRNT\n");
            text = ReportExportTests.PdfText(Path.Combine(outputDir, "CALLAZA_suvahaROPO2007sk_1001.pdf"));
            Assert.Contains("\nParameter @Zaokruhlenie = False\n", text);
            Assert.Matches(@"\nData Stlpce: 1 rows\n.*\n  1999\.9 \| (?:[^|]*\| ){6}-5\.5 \|", text);
        }

        // Balance sheets (SK, 2003 and 2007): each prints its FDF filled from the template's
        // map, pointing at the template's PDF. A balance sheet keeps its values for the prior
        // period (button BUPO, the template's _VV file; here the 2011 one), which is no balance
        // sheet of the template to load again, and the parameter form's prior-period data "3"
        // with that file loads them into the next balance sheet.
        [Fact]
        public void BalanceSheetsPrintAndKeepThePriorPeriod()
        {
            DataTable result = Row("CALLAZA_EICO", "27182818", "CALLAZA_EUL", "Dlha 8", "CALLAZA_E0011", "800", "CALLAZA_E0034", "-0.5");
            foreach (string[] sheet in new[] { new[] { "suvaha2003sk_1", "CALLAZA_FDSUV" }, new[] { "suvaha2007sk_1", "CALLAZA_FDSUV7" } })
            {
                Legv.CALLAZA_m_CreateForm(sheet[1], Parameters(sheet[0], true, result));
                string fdf = Print(sheet[0], "click active CALLAZA_BPRNT\n", sheet[0] + "_*.fdf");
                Assert.Contains("<< /T (EUL) /V (Dlha 8) >>", fdf);
                Assert.Contains("<< /T (R0011) /V (800.00) >>", fdf);
                Assert.Contains("<< /T (R0034) /V (-0.50) >>", fdf);
                Assert.Contains("Templates/" + sheet[0] + ".pdf)", fdf.Replace("\\\\", "/"));
                callaza_i_fixture.CloseForms();
            }

            CALLAZA.LEGVYKAZY.CALLAZA_FDSUV11 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSUV11>("CALLAZA_FDSUV11", Parameters("suvaha2011sk_1", true, result));
            string xmlFile = Path.Combine(callaza_i_sDir, "suvaha2011sk_1_VV.xml");
            Assert.Contains("<CALLAZA_V_SUVAHA><template>suvaha2011sk_1_VV</template></CALLAZA_V_SUVAHA>", Save(form, "suvaha2011sk_1_VV.xml", "click active CALLAZA_BUPO\n"));
            AnswerFileDialog(xmlFile);
            string output = WaitFor(Run("click active CALLAZA_BNS\n"), "šablóny");
            Assert.Contains("[message] Súbor nie je uložený zo šablóny suvaha2011sk_1!", output);
            WaitForThread(form);
            callaza_i_fixture.CloseForms();

            CALLAZA.Base.Form.CALLAZA_Form parameters = Parameters("suvaha2011sk_1", true, Row("CALLAZA_EICO", "27182818", "CALLAZA_E0011", "1"));
            Give(parameters, "callaza_i_sUdajePO", "3");
            Give(parameters, "callaza_i_sFile", xmlFile);
            form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSUV11>("CALLAZA_FDSUV11", parameters);
            Assert.Equal("800.00", form.CALLAZA_p_Items["CALLAZA_E0011"].CALLAZA_p_Value);
            Assert.Equal("Dlha 8", form.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value);
        }

        // Balance sheets of non-profit units and public bodies (SK, 2006): each form gives its
        // printer the first page, the rows' texts of its labels and the procedure's row, which the
        // report renderer exports to a PDF (amounts in whole euros).
        [Fact]
        public void BalanceSheets2006OfNonProfitUnitsAndPublicBodiesArePrintedAsPdf()
        {
            DataTable result = Row("CALLAZA_EICO", "36111222", "CALLAZA_EOM1", "Spolok Jar", "CALLAZA_EULC1", "Jarna 2", "CALLAZA_EULC", "Jarna 2",
                "CALLAZA_EOKR", "Senec", "CALLAZA_EOBC", "Senec", "CALLAZA_EPSC", "90301", "CALLAZA_EOBEC", "Senec", "CALLAZA_EPT", "", "CALLAZA_ETEL", "", "CALLAZA_EFAX", "",
                "CALLAZA_E0011", "250.75", "CALLAZA_E0031", "-99.99");
            Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSUVNUJ>("CALLAZA_FDSUVNUJ", Parameters("suvahaNUJ2006sk_1", true, result));
            string outputDir = OutputDir("SuvahaNUJ2006sk_1");
            Assert.Contains("[message] PDF je uložené, ale nedá sa otvoriť", Run("click active CALLAZA_OSPO\nclick active CALLAZA_BPRNT\n"));
            string text = ReportExportTests.PdfText(Path.Combine(outputDir, "CALLAZA_SuvahaNUJ2006sk_1000.pdf"));
            Assert.Matches(@"\nData SuvahaNUJ: 1 rows\n.*\n  (?:[^|]*\| ){7} \| x \|  \| 36111222 \| Spolok Jar \|", text);
            Assert.Matches(@"\nData Popisy: 1 rows\n.*\n  Dlhodoby majetok \|  \| Vlastne imanie \|", text);
            Assert.Matches(@"\nData Stlpce: 1 rows\n.*\n  250 \| (?:[^|]*\| ){7}-99 \|", text);
            callaza_i_fixture.CloseForms();

            Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSUVRP>("CALLAZA_FDSUVRP", Parameters("suvahaROPO2006sk_1", true, result));
            outputDir = OutputDir("SuvahaROPO2006sk_1");
            Assert.Contains("[message] PDF je uložené, ale nedá sa otvoriť", Run("click active CALLAZA_BPRNT\n"));
            text = ReportExportTests.PdfText(Path.Combine(outputDir, "CALLAZA_SuvahaROPO2006sk_1000.pdf"));
            Assert.Matches(@"\nData SuvahaROPO2003sk_1: 1 rows\n.*\n  (?:[^|]*\| ){3}36111222 \| (?:[^|]*\| ){2}Senec \| Senec \| Spolok Jar \|", text);
            Assert.Matches(@"\nData Stlpce: 1 rows\n.*\n  250 \| (?:[^|]*\| ){7}-99 \|", text);
        }

        // A balance sheet printer writes only into an output folder that exists: with the
        // settings' folder missing, the user is told its path and no PDF is written.
        [Fact]
        public void BalanceSheetPrinterNeedsTheOutputFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "legv-suv-no-such-folder");
            // (the settings row, if any, and its folder, to put back)
            string code = callaza_i_fixture.Value("SELECT \"Code\" FROM \"@CALLAZA_VNAS\"");
            string kept = callaza_i_fixture.Value("SELECT \"U_CALLAZA_OUT\" FROM \"@CALLAZA_VNAS\"");
            try
            {
                if (code == "")
                {
                    callaza_i_fixture.Exec("INSERT INTO \"@CALLAZA_VNAS\" (\"Code\", \"Name\") VALUES ('LVSUV', 'LVSUV')");
                }
                callaza_i_fixture.Exec("UPDATE \"@CALLAZA_VNAS\" SET \"U_CALLAZA_OUT\" = @p0", folder);
                DataTable result = Row("CALLAZA_EICO", "1", "CALLAZA_EDIC", "", "CALLAZA_EOM1", "", "CALLAZA_EULC1", "", "CALLAZA_EPSC", "", "CALLAZA_EOBEC", "",
                    "CALLAZA_EPT", "", "CALLAZA_ETEL", "", "CALLAZA_EFAX", "", "CALLAZA_EMPO", "", "CALLAZA_ERPO", "", "CALLAZA_EMPD", "", "CALLAZA_ERPD", "", "CALLAZA_E0011", "1");
                Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSUVNUJ8>("CALLAZA_FDSUVNUJ8", Parameters("suvahaNUJ2008sk_1", true, result));
                string output = Run("click active CALLAZA_BPRNT\n");
                Assert.Contains("[message] Adresár " + folder + "\\ neexistuje.", output);
                Assert.DoesNotContain("PDF je uložené", output);
            }
            finally
            {
                callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VNAS\" WHERE \"Code\" = 'LVSUV'");
                callaza_i_fixture.Exec("UPDATE \"@CALLAZA_VNAS\" SET \"U_CALLAZA_OUT\" = @p0", kept);
            }
        }
    }
}
