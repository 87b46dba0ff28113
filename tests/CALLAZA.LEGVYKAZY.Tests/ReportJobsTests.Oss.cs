using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // OSS return (menu CALLAZA_LV_DPH_OSS): the parameter form CALLAZA_FDPOSS, the SK and CZ
    // detail forms given the results of the return's procedure (not shipped), their document list
    // and supporting data, and the print of the document list.
    public partial class ReportJobsTests
    {
        // The OSS parameter form for a template and the first quarter of 2024 (the rates of the
        // quarter kept, so nothing is downloaded).
        private CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS OssOpenParameters(string template)
        {
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VKURZ\" WHERE \"Code\" = 'OSSTEST'");
            callaza_i_fixture.Exec("INSERT INTO \"@CALLAZA_VKURZ\" (\"Code\", \"Name\", \"U_CALLAZA_OBD\", \"U_CALLAZA_ROK\", \"U_CALLAZA_DAT\", \"U_CALLAZA_MENA\", \"U_CALLAZA_KURZ\") VALUES ('OSSTEST', 'OSSTEST', 'AA', '2024', '20240402', 'CZK', 25.305)");
            CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS parameters = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS>("CALLAZA_FDPOSS", null);
            Run("set active CALLAZA_CSAB " + template + "\nset active CALLAZA_COB Q\nset active CALLAZA_CS 1\nset active CALLAZA_CR 2024\n");
            return parameters;
        }

        // OSS return: with the quarter's rates kept, the parameter form finds the template's
        // detail form in the registry and computes the return by the procedure OSS_1, which is not
        // shipped: the job stops there and no detail form opens. A period not over yet asks first; a
        // template that the registry doesn't know is refused.
        [Fact]
        public void OssReturnStopsAtItsStoredProcedure()
        {
            Template("oss2021sk_1", 8, "SK", "CALLAZA_FDOSSSK21");
            try
            {
                OssOpenParameters("oss2021sk_1");
                string output = Run("click active CALLAZA_BGZ\n");
                Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_OSS_1.* does not exist", output);
                Assert.DoesNotContain("KurzyOSS", output);
                Assert.Equal("CALLAZA_FDPOSS", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);

                // a period not over yet has no rates: the user is asked whether to go on without them
                output = Run("set active CALLAZA_CR 2040\nanswer 2\nclick active CALLAZA_BGZ\n");
                Assert.Contains("[message] Obdobie ešte neskončilo, kurzy ECB nie sú zverejnené. Pokračovať bez nich?", output);
                Assert.DoesNotContain("sp_CALLAZA_LV", output);
                output = Run("answer 1\nclick active CALLAZA_BGZ\n");
                Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_OSS_1.* does not exist", output);

                // a template that the registry doesn't know is refused
                callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VSAB\" WHERE \"Code\" = 'oss2021sk_1'");
                output = Run("click active CALLAZA_BGZ\n");
                Assert.Contains("[message] Šablóna priznania OSS nie je zaregistrovaná.", output);
            }
            finally
            {
                callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VKURZ\" WHERE \"Code\" = 'OSSTEST'");
            }
        }

        // The OSS parameter form given what the procedure OSS_1 returns for its actions 1 (the
        // header row) and 21-24 (the rows of the parts; each row carries the part's totals).
        private CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS OssGiveResults(string template, string country, string form)
        {
            Template(template, 8, country, form);
            CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS parameters = OssOpenParameters(template);
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VKURZ\" WHERE \"Code\" = 'OSSTEST'");
            Give(parameters, "callaza_i_dtResultOSS", Row("CALLAZA_ECN", "Firma & syn s.r.o.", "CALLAZA_EICD1", country == "SK" ? "SK2020000001" : "12345678",
                "CALLAZA_EZOS", "1", "CALLAZA_EZOR", "2024", "Iny", "x"));
            Give(parameters, "callaza_i_dtResultOSS21", Rows(new[] { "Col1", "Col2", "Col3", "Col4", "Col5", "Col6", "CALLAZA_ES2AB", "CALLAZA_ET2AB" },
                new[] { "DE", "S", "19", "S", "100.50", "19.10", "100.50", "50" }, new[] { "AT", "S", "20", "T", "50", "10", "100.50", "50" }));
            Give(parameters, "callaza_i_dtResultOSS22", country == "SK"
                ? Rows(new[] { "Col1", "Col2", "Col3", "Col4", "Col5", "Col6", "Col7", "CALLAZA_ES2CD", "CALLAZA_ET2CD" }, new[] { "FR", "CZ", "S", "20", "S", "20", "4", "20", "10" }, new[] { "FR", "CZ", "S", "20", "T", "10", "2", "20", "10" })
                : Rows(new[] { "Col1", "Col2", "Col3", "Col4" }, new[] { "4", "2023", "DE", "-5.25" }));
            Give(parameters, "callaza_i_dtResultOSS23", country == "SK"
                ? Rows(new[] { "Col1", "Col2", "Col3", "Col4" })
                : Rows(new[] { "CALLAZA_EDAN" }, new[] { "23.85" }));
            Give(parameters, "callaza_i_dtResultOSS24", Rows(new[] { "Col1", "Col2", "CALLAZA_EDAN" }, new[] { "DE", "19.10", "35.10" }, new[] { "AT", "10", "35.10" }));
            return parameters;
        }

        // OSS return (SK, 2021): the detail form shows the procedure's parts and totals, writes
        // the file for the tax office from the template (a matrix row a copy of its part), and its
        // print of the document list stops at the procedure that gives the documents (not shipped).
        [Fact]
        public void SkOssReturnWritesItsXmlFromTheTemplate()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS parameters = OssGiveResults("oss2021sk_1", "SK", "CALLAZA_FDOSSSK21");
            CALLAZA.LEGVYKAZY.CALLAZA_FDOSSSK21 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDOSSSK21>("CALLAZA_FDOSSSK21", parameters);
            Assert.Equal("oss2021sk_1", form.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
            Assert.Equal("01.01.2024", form.CALLAZA_p_DatumOd);
            Assert.Equal("31.03.2024", form.CALLAZA_p_DatumDo);
            Assert.Equal(2, form.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount());
            Assert.Equal(0, form.CALLAZA_p_Matrixes["CALLAZA_MS23"].CALLAZA_m_RowsCount());
            // the total of part 2: services and goods from Slovakia and from the establishments
            Assert.Equal(180.5, double.Parse(form.CALLAZA_p_Items["CALLAZA_E2E"].CALLAZA_p_Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal("N", form.CALLAZA_p_Items["CALLAZA_HNUL"].CALLAZA_p_Value);
            // a return with rows can't be marked nil
            string output = Run("click active CALLAZA_HNUL\n");
            Assert.Contains("[message] Priznanie obsahuje údaje, nemôže byť nulové.", output);
            Assert.Equal("N", form.CALLAZA_p_Items["CALLAZA_HNUL"].CALLAZA_p_Value);

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "oss2021sk_1.xml", "click active CALLAZA_BXML\n"));
            Assert.Equal("SK2020000001", xml.SelectSingleNode("/dokument/hlavicka/dic").InnerText);
            Assert.Equal("Firma & syn s.r.o.", xml.SelectSingleNode("/dokument/hlavicka/obchodneMeno").InnerText);
            Assert.Equal("1", xml.SelectSingleNode("/dokument/hlavicka/obdobie/stvrtrok").InnerText);
            Assert.Equal("0", xml.SelectSingleNode("/dokument/hlavicka/nulove").InnerText);
            XmlNodeList rows = xml.SelectNodes("/dokument/telo/dodaniaZoSR/riadok");
            Assert.Equal(2, rows.Count);
            Assert.Equal("<stat>DE</stat><typSadzby>S</typSadzby><sadzba>19.00</sadzba><typDodania>S</typDodania><zaklad>100.50</zaklad><dan>19.10</dan>", rows[0].InnerXml);
            Assert.Equal("AT", rows[1].SelectSingleNode("stat").InnerText);
            Assert.Equal(2, xml.SelectNodes("/dokument/telo/dodaniaZPrevadzkarni/riadok").Count);
            Assert.Equal("CZ", xml.SelectSingleNode("/dokument/telo/dodaniaZPrevadzkarni/riadok/statOdoslania").InnerText);
            Assert.Equal("100.50", xml.SelectSingleNode("/dokument/telo/spoluZoSR/sluzby").InnerText);
            Assert.Equal("180.50", xml.SelectSingleNode("/dokument/telo/spolu").InnerText);
            Assert.Equal("", xml.SelectSingleNode("/dokument/telo/opravy").InnerXml);
            Assert.Equal(2, xml.SelectNodes("/dokument/telo/danPodlaStatov/riadok").Count);
            Assert.Equal("35.10", xml.SelectSingleNode("/dokument/telo/danSpolu").InnerText);

            // the print of the document list: its rows come from the procedure (action 5)
            output = Run("click active CALLAZA_BZD\n");
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_OSS_1.* does not exist", output);
        }

        // OSS return (CZ, 2021): the detail form writes the file for the tax office from its data
        // set (the template's schema), filled by the template's map from its items and matrix rows
        // and by the fixed values of its SQL; the file meets the schema.
        [Fact]
        public void CzOssReturnWritesItsXmlFromTheSchema()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS parameters = OssGiveResults("oss2021cz_1", "CZ", "CALLAZA_FDOSSCZ21");
            CALLAZA.LEGVYKAZY.CALLAZA_FDOSSCZ21 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDOSSCZ21>("CALLAZA_FDOSSCZ21", parameters);
            Assert.Equal("23.85", form.CALLAZA_p_Items["CALLAZA_EDAN"].CALLAZA_p_Value);

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "oss2021cz_1.xml", "click active CALLAZA_BXML\n", "</DPHOSS>"));
            Assert.Equal("DPHOSS", xml.DocumentElement.Name);
            Assert.Equal("01.01", xml.DocumentElement.GetAttribute("verzePis"));
            XmlElement d = (XmlElement)xml.SelectSingleNode("/DPHOSS/VetaD");
            Assert.Equal(new[] { "OSS", "DPH", "2024", "1", "23.85" }, new[] { d.GetAttribute("dokument"), d.GetAttribute("k_uladis"), d.GetAttribute("rok"), d.GetAttribute("ctvrt"), d.GetAttribute("dan_celk") });
            Assert.Equal("12345678", ((XmlElement)xml.SelectSingleNode("/DPHOSS/VetaP")).GetAttribute("dic"));
            XmlNodeList supplies = xml.SelectNodes("/DPHOSS/VetaA");
            Assert.Equal(2, supplies.Count);
            Assert.Equal(new[] { "DE", "19.00", "100.50", "19.10" }, new[] { ((XmlElement)supplies[0]).GetAttribute("stat"), ((XmlElement)supplies[0]).GetAttribute("sazba"), ((XmlElement)supplies[0]).GetAttribute("zaklad"), ((XmlElement)supplies[0]).GetAttribute("dan") });
            XmlElement correction = (XmlElement)xml.SelectSingleNode("/DPHOSS/VetaB");
            Assert.Equal(new[] { "4", "2023", "-5.25" }, new[] { correction.GetAttribute("ctvrt"), correction.GetAttribute("rok"), correction.GetAttribute("oprava") });
            MeetsSchema(xml, "oss2021cz_1");
        }

        // OSS return: the list of the documents and the supporting data show the lines of the
        // period's A/R invoices and credit memos whose VAT group is an OSS group of the template
        // (a state of consumption set), not the other lines, nor the documents of another period.
        [Fact]
        public void OssDocumentListAndSupportingDataShowTheOssLinesOfThePeriod()
        {
            int[] docs = { 913101, 913102, 913103 };
            OssDocumentsClear(docs);
            try
            {
                callaza_i_fixture.Exec("INSERT INTO \"OVTG\" (\"Code\", \"Name\", \"Category\", \"Rate\") VALUES ('OSSDE', 'OSS Nemecko', 'O', 19), ('OSSDOM', 'Tuzemsko', 'O', 20)");
                callaza_i_fixture.Exec("INSERT INTO \"@CALLAZA_VNDS\" (\"Code\", \"Name\", \"U_CALLAZA_SAB\", \"U_CALLAZA_DS\", \"U_CALLAZA_STAT\", \"U_CALLAZA_STATD\", \"U_CALLAZA_TSA\", \"U_CALLAZA_TDO\") VALUES ('OSSTEST', 'OSSTEST', 'oss2021sk_1', 'OSSDE', 'DE', 'SK', 'STANDARD', 'SLUZBY'), ('OSSTEST2', 'OSSTEST2', 'oss2021sk_1', 'OSSAT', 'AT', 'SK', 'STANDARD', 'TOVAR')");
                foreach (object[] doc in new[] { new object[] { "OINV", 913101, "2024-02-10" }, new object[] { "OINV", 913102, "2024-04-02" }, new object[] { "ORIN", 913103, "2024-03-05" } })
                {
                    callaza_i_fixture.Exec("INSERT INTO \"" + doc[0] + "\" (\"DocEntry\", \"DocNum\", \"CardCode\", \"CardName\", \"DocDate\", \"VatDate\", \"DocCur\", \"DocRate\", \"CANCELED\") VALUES (@p0, @p0, 'COSS', 'Kunde GmbH', CAST(@p1 AS TIMESTAMP), CAST(@p1 AS TIMESTAMP), 'EUR', 1, 'N')", doc[1], doc[2]);
                }
                callaza_i_fixture.Exec("INSERT INTO \"INV1\" (\"DocEntry\", \"LineNum\", \"LineTotal\", \"VatGroup\") VALUES (913101, 0, 200, 'OSSDE'), (913101, 1, 80, 'OSSDOM'), (913102, 0, 999, 'OSSDE')");
                callaza_i_fixture.Exec("INSERT INTO \"RIN1\" (\"DocEntry\", \"LineNum\", \"LineTotal\", \"VatGroup\") VALUES (913103, 0, 50, 'OSSDE')");

                CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS parameters = OssGiveResults("oss2021sk_1", "SK", "CALLAZA_FDOSSSK21");
                Open<CALLAZA.LEGVYKAZY.CALLAZA_FDOSSSK21>("CALLAZA_FDOSSSK21", parameters);
                string output = Run("click active CALLAZA_BD\n");
                Assert.DoesNotContain("[message]", output);
                SAPbouiCOM.Form list = callaza_i_fixture.App.Forms.ActiveForm;
                Assert.Equal("CALLAZA_FZDOSS", list.TypeEx);
                // the choice of the VAT group: none (all), or one of the template's OSS groups
                SAPbouiCOM.Matrix documents = (SAPbouiCOM.Matrix)list.Items.Item("CALLAZA_MDOK").Specific;
                Assert.Equal(2, documents.RowCount);
                Run("set active CALLAZA_CDS OSSAT\n");
                Assert.Equal(0, documents.RowCount);
                Run("set active CALLAZA_CDS OSSDE\n");
                Assert.Equal(2, documents.RowCount);
                Assert.Equal(new[] { "913101", "FA", "10.02.2024", "DE", "SK", "200", "38" }, new[] { "Col1", "Col2", "Col4", "Col8", "Col9", "Col13", "Col14" }.Select(c => OssCell(documents, c, 1)).ToArray());
                Assert.Equal(new[] { "913103", "DB", "-50", "-9.5" }, new[] { "Col1", "Col2", "Col13", "Col14" }.Select(c => OssCell(documents, c, 2)).ToArray());
                Assert.False(documents.Columns.Item("Col23").Visible);
                list.Close();

                output = Run("click active CALLAZA_BPU\n");
                Assert.DoesNotContain("[message]", output);
                SAPbouiCOM.Form data = callaza_i_fixture.App.Forms.ActiveForm;
                Assert.Equal("CALLAZA_FZOSSPU", data.TypeEx);
                SAPbouiCOM.Matrix sums = (SAPbouiCOM.Matrix)data.Items.Item("CALLAZA_MPU").Specific;
                Assert.Equal(1, sums.RowCount);
                Assert.Equal(new[] { "DE", "SK", "19", "SLUZBY", "150", "28.5" }, new[] { "Col1", "Col2", "Col4", "Col5", "Col6", "Col7" }.Select(c => OssCell(sums, c, 1)).ToArray());
                Assert.Equal("Základ dane (EUR)", sums.Columns.Item("Col6").TitleObject.Caption);
            }
            finally
            {
                OssDocumentsClear(docs);
            }
        }

        // OSS return of a VAT group (SK): the detail form offers the company and the group's
        // company; the supporting data open for the company chosen there, and the document list
        // shows the column of the company of each row.
        [Fact]
        public void OssReturnOfAVatGroupOffersBothCompanies()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS parameters = OssGiveResults("oss2021sk_1", "SK", "CALLAZA_FDOSSSK21");
            parameters.CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_Value = "Y";
            Give(parameters, "callaza_i_sDatabazaSKUP", "callaza_skupina");
            CALLAZA.LEGVYKAZY.CALLAZA_FDOSSSK21 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDOSSSK21>("CALLAZA_FDOSSSK21", parameters);
            Assert.True(form.CALLAZA_p_SkupinovaDPH);
            Assert.Equal(Legv.CALLAZA_p_SboCompany.CompanyDB, form.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value);

            string output = Run("set active CALLAZA_CSKDB callaza_skupina\nclick active CALLAZA_BPU\n");
            Assert.DoesNotContain("[message]", output);
            SAPbouiCOM.Form data = callaza_i_fixture.App.Forms.ActiveForm;
            Assert.Equal("CALLAZA_FZOSSPU", data.TypeEx);
            Assert.Equal("callaza_skupina", ((SAPbouiCOM.ComboBox)data.Items.Item("CALLAZA_CSKDB").Specific).Value);
            data.Close();

            output = Run("click active CALLAZA_BD\n");
            Assert.DoesNotContain("[message]", output);
            Assert.True(((SAPbouiCOM.Matrix)callaza_i_fixture.App.Forms.ActiveForm.Items.Item("CALLAZA_MDOK").Specific).Columns.Item("Col23").Visible);
        }

        // OSS return of a VAT group (CZ): the supporting data offer the company and the group's
        // company, and open for the company.
        [Fact]
        public void CzOssReturnOfAVatGroupOffersBothCompaniesForTheSupportingData()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS parameters = OssGiveResults("oss2021cz_1", "CZ", "CALLAZA_FDOSSCZ21");
            parameters.CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_Value = "Y";
            Give(parameters, "callaza_i_sDatabazaSKUP", "callaza_skupina");
            Open<CALLAZA.LEGVYKAZY.CALLAZA_FDOSSCZ21>("CALLAZA_FDOSSCZ21", parameters);

            string output = Run("click active CALLAZA_BPU\n");
            Assert.DoesNotContain("[message]", output);
            SAPbouiCOM.Form data = callaza_i_fixture.App.Forms.ActiveForm;
            Assert.Equal("CALLAZA_FZOSSPU", data.TypeEx);
            Assert.Equal(Legv.CALLAZA_p_SboCompany.CompanyDB, ((SAPbouiCOM.ComboBox)data.Items.Item("CALLAZA_CSKDB").Specific).Value);
            Run("set active CALLAZA_CSKDB callaza_skupina\n");
            Assert.Equal("callaza_skupina", ((SAPbouiCOM.ComboBox)data.Items.Item("CALLAZA_CSKDB").Specific).Value);
        }

        private static string OssCell(SAPbouiCOM.Matrix matrix, string column, int row)
        {
            return ((SAPbouiCOM.EditText)matrix.Columns.Item(column).Cells.Item(row).Specific).Value;
        }

        private void OssDocumentsClear(int[] docs)
        {
            foreach (string table in new[] { "OINV", "INV1", "ORIN", "RIN1" })
            {
                callaza_i_fixture.Exec("DELETE FROM \"" + table + "\" WHERE \"DocEntry\" IN (@p0, @p1, @p2)", docs[0], docs[1], docs[2]);
            }
            callaza_i_fixture.Exec("DELETE FROM \"OVTG\" WHERE \"Code\" IN ('OSSDE', 'OSSDOM')");
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VNDS\" WHERE \"Code\" IN ('OSSTEST', 'OSSTEST2')");
        }

        // OSS return: generating with the quarter left empty shows which field is missing (the
        // rates are looked for only when the period is filled).
        [Fact]
        public void OssReturnWithoutItsQuarterAsksForIt()
        {
            Template("oss2021sk_1", 8, "SK", "CALLAZA_FDOSSSK21");
            Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS>("CALLAZA_FDPOSS", null);
            // (no template chosen: the quarterly kind leaves the quarter and the dates empty)
            string output = Run("set active CALLAZA_COB Q\nclick active CALLAZA_BGZ\n");
            Assert.DoesNotContain("Not a date", output);
            Assert.DoesNotContain("sp_CALLAZA_LV", output);
            Assert.Contains("[message] Vyplňte povinnú položku Štvrťrok.", output);
            Assert.Equal("CALLAZA_FDPOSS", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
        }
    }
}
