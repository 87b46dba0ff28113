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
    // The SK control statement's detail forms (FDKVDPH21, FDKVDPH25) and
    // the EU summary statement's CZ detail forms (FDSVDPHCZ20, FDSVDPHCZ25).
    public partial class ReportJobsTests
    {
        // The sections of the SK control statement, as its grids name them (the section without dots).
        private static readonly string[] callaza_s_asStatementsSections = { "A.1", "A.2", "B.1", "B.2", "B.3.1", "B.3.2", "C.1", "C.2", "D.1", "D.2" };

        // Columns of each section's rows (UZ the partner, "1" ... the section's columns; the day of
        // supply in column 3 of A and B).
        private static readonly Dictionary<string, int> callaza_s_htStatementsColumns = new Dictionary<string, int>
        {
            { "A1", 7 }, { "A2", 9 }, { "B1", 8 }, { "B2", 8 }, { "B3", 3 }, { "B31", 4 }, { "B32", 5 }, { "C1", 12 }, { "C2", 9 }, { "D1", 3 }, { "D2", 3 },
        };

        // A control statement given its sections and their rows as its load step would leave them
        // (the rows come from the statement's procedure, not shipped): one data table a section,
        // with the values of the rows given (section table name, then its rows).
        // (The statement of 2014 has one section B.3 instead of B.3.1 and B.3.2.)
        private static void StatementsGiveSections(CALLAZA.Base.Form.CALLAZA_Form form, Dictionary<string, string[][]> rows, bool sectionB3 = false)
        {
            string[] sections = sectionB3 ? callaza_s_asStatementsSections.Select(s => s.StartsWith("B.3") ? "B.3" : s).Distinct().ToArray() : callaza_s_asStatementsSections;
            Give(form, "callaza_i_dtSekcie", Rows(new[] { "Sekcia" }, sections.Select(s => new[] { s }).ToArray()));
            foreach (string section in sections)
            {
                string name = section.Replace(".", "");
                SAPbouiCOM.DataTable table = form.CALLAZA_p_SboForm.DataSources.DataTables.Add(name);
                table.Columns.Add("UZ", SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 20);
                for (int c = 1; c <= callaza_s_htStatementsColumns[name]; c++)
                {
                    bool date = c == 3 && (name == "A1" || name == "A2" || name == "B1" || name == "B2");
                    table.Columns.Add(c.ToString(), date ? SAPbouiCOM.BoFieldsType.ft_Date : SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 50);
                }
                string[][] values;
                if (!rows.TryGetValue(name, out values))
                {
                    continue;
                }
                table.Rows.Add(values.Length);
                for (int r = 0; r < values.Length; r++)
                {
                    table.SetValue("UZ", r, "P" + (r + 1));
                    for (int c = 0; c < values[r].Length; c++)
                    {
                        table.SetValue((c + 1).ToString(), r, values[r][c]);
                    }
                }
                ((SAPbouiCOM.Grid)form.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + name).Specific).DataTable = table;
            }
        }

        // SK control statement 2025: the statement's sections are the lines of its template
        // that the report texts register (the add-on's hidden data); given them, each section's
        // rows come from the procedure, which is not shipped: the form stops at the first one.
        [Fact]
        public void ControlStatement2025StopsAtItsSectionProcedure()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21 vatReturn = OpenVatReturn();
            Template("kvdph2025sk_1", 5, "SK", "CALLAZA_FDKVDPH25", "dph2021sk_1", "20250101");
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VTXT\" WHERE \"U_CALLAZA_RPT\" = 'kvdph2025sk_1'");
            callaza_i_fixture.Exec("INSERT INTO \"@CALLAZA_VTXT\" (\"Code\", \"Name\", \"U_CALLAZA_RPT\", \"U_CALLAZA_LNG\", \"U_CALLAZA_ITM\", \"U_CALLAZA_OBS\") VALUES ('KV25A1', 'KV25A1', 'kvdph2025sk_1', @p0, 'A.1', 'A.1')",
                CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
            try
            {
                callaza_i_fixture.TakeOutput();
                Open<CALLAZA.LEGVYKAZY.CALLAZA_FDKVDPH25>("CALLAZA_FDKVDPH25", vatReturn);
                Assert.Matches(@"\[message\] CALLAZA_FDKVDPH25\.CALLAZA_m_LoadForm :: .*sp_CALLAZA_LV_DPH_KV.* does not exist", callaza_i_fixture.TakeOutput());
                Assert.Equal("CALLAZA_FDDPH21", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
            }
            finally
            {
                callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VTXT\" WHERE \"U_CALLAZA_RPT\" = 'kvdph2025sk_1'");
            }
        }

        // SK control statement 2025, given its sections' rows: the values are checked (a row
        // without its invoice number is listed, and the user may save anyway), the XML for the
        // tax office is written from the schema and the template's map and meets the schema, a
        // saved XML is loaded back into the grids, and the partners' VAT numbers are checked at
        // the VAT number service (its replacement on this machine).
        [Fact]
        public void ControlStatement2025WritesItsXmlLoadsItAndChecksVatNumbers()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21 vatReturn = OpenVatReturn();
            Give(vatReturn, "callaza_i_bZaokruhlovanie", true);
            Template("kvdph2025sk_1", 5, "SK", "CALLAZA_FDKVDPH25", "dph2021sk_1", "20250101");
            CALLAZA.LEGVYKAZY.CALLAZA_FDKVDPH25 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDKVDPH25>("CALLAZA_FDKVDPH25", vatReturn);
            Assert.Equal("kvdph2025sk_1", form.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
            Assert.Equal("SK2020000001", form.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value);
            form.CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_Value = "SK";
            form.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = "Bratislava";
            StatementsGiveSections(form, new Dictionary<string, string[][]>
            {
                { "A1", new[] { new[] { "CZ12345678", "F2025/1", "2025-01-15", "1000.5", "200.1", "20", "0" }, new[] { "SK1020304050", "", "2025-01-20", "50", "10", "20", "0" } } },
                { "B32", new[] { new[] { "DE999999999", "300", "63", "", "0" } } },
            });

            // the check: the row of A.1 without its invoice number is written to the list of errors
            // (the user answers the question to open it and then to save anyway)
            string xmlFile = Path.Combine(callaza_i_sDir, "kvdph2025sk_1.xml");
            AnswerFileDialog(xmlFile);
            string output = Run("click active CALLAZA_BXML\n");
            Assert.Contains("[message] Niektoré hodnoty výkazu nie sú správne", output);
            Assert.Contains("[message] Uložiť výkaz napriek tomu?", output);
            string errors = File.ReadAllText(Directory.GetFiles(Legv.CALLAZA_p_ReportsDirectoryPath, "CALLAZA_FDKVDPH25*.txt").OrderBy(File.GetLastWriteTime).Last());
            Assert.Contains("Sekcia A.1, UZ=P2, IČ DPH=SK1020304050, faktúra=, dátum=20.01.2025: chýba číslo faktúry", errors);

            // the XML: the header, its period before the name, one element a row
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(WaitForFile(xmlFile, "</KVDPH>"));
            XmlNamespaceManager ns = new XmlNamespaceManager(xml.NameTable);
            ns.AddNamespace("kv", "https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2025.xsd");
            Assert.Equal("SK2020000001", xml.SelectSingleNode("/kv:KVDPH/kv:Identifikacia/kv:IcDphPlatitela", ns).InnerText);
            Assert.Equal("2024", xml.SelectSingleNode("/kv:KVDPH/kv:Identifikacia/kv:Obdobie/kv:Rok", ns).InnerText);
            Assert.Equal("Obdobie", xml.SelectSingleNode("/kv:KVDPH/kv:Identifikacia/kv:Nazov", ns).PreviousSibling.LocalName);
            XmlNodeList a1 = xml.SelectNodes("/kv:KVDPH/kv:Transakcie/kv:A1", ns);
            Assert.Equal(2, a1.Count);
            XmlElement first = (XmlElement)a1[0];
            Assert.Equal(new[] { "CZ12345678", "F2025/1", "15.01.2025", "1000.50", "200.10" },
                new[] { first.GetAttribute("Odb"), first.GetAttribute("F"), first.GetAttribute("Den"), first.GetAttribute("Z"), first.GetAttribute("D") });
            XmlElement b32 = (XmlElement)xml.SelectSingleNode("/kv:KVDPH/kv:Transakcie/kv:B32", ns);
            Assert.Equal("DE999999999", b32.GetAttribute("Dod"));
            Assert.Equal("63.00", b32.GetAttribute("D"));
            xml.Schemas.Add(null, Path.Combine(Legv.CALLAZA_p_SchemaDirectoryPath, "CALLAZA_kvdph2025sk_1.xsd"));
            xml.Validate(null);

            // loaded again: the grids get the file's rows
            WaitForThread(form);
            SAPbouiCOM.DataTable tableA1 = form.CALLAZA_p_SboForm.DataSources.DataTables.Item("A1");
            tableA1.Rows.Remove(1);
            tableA1.SetValue("4", 0, "1");
            StatementsLoadXml(xmlFile, tableA1, 2);
            Assert.Equal(2, tableA1.Rows.Count);
            Assert.Equal("1000.50", tableA1.GetValue("4", 0).ToString());
            Assert.Equal(new DateTime(2025, 1, 20), (DateTime)tableA1.GetValue("3", 1));
            Assert.Equal("DE999999999", form.CALLAZA_p_SboForm.DataSources.DataTables.Item("B32").GetValue("1", 0).ToString());

            // the VAT numbers: CZ12345678 is valid, the others not; they go to the list offered
            string list;
            output = CheckVatNumbers("CALLAZA_FDKVDPH25", "CZ12345678", "Zapísať ich", out list);
            Assert.Contains("[message] Niektoré IČ DPH nie sú platné. Služba niektoré neuznala.", output);
            Assert.Contains("SK1020304050", list);
            Assert.Contains("DE999999999", list);
            Assert.DoesNotContain("CZ12345678", list);
        }
        // SK control statement 2021 (its own form, for periods before July 2023): given its
        // sections' rows it writes the XML of the 2021 schema and loads it again.
        [Fact]
        public void ControlStatement2021WritesItsXmlAndLoadsItAgain()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21 vatReturn = OpenVatReturn();
            Give(vatReturn, "callaza_i_bZaokruhlovanie", true);
            Template("kvdph2021sk_1", 5, "SK", "CALLAZA_FDKVDPH21", "dph2021sk_1", "20210101");
            CALLAZA.LEGVYKAZY.CALLAZA_FDKVDPH21 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDKVDPH21>("CALLAZA_FDKVDPH21", vatReturn);
            Assert.Equal("kvdph2021sk_1", form.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
            XmlElement c1 = StatementsKvXml(form, "kvdph2021sk_1", "Košice", "C1", new[] { "SK1020304050", "D2024/7", "F2023/9", "-100", "-20", "", "", "", "", "", "", "0" });
            Assert.Equal("https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2021.xsd", c1.OwnerDocument.DocumentElement.NamespaceURI);
            Assert.Equal(new[] { "SK1020304050", "D2024/7", "F2023/9", "-100.00", "-20.00" },
                new[] { c1.GetAttribute("Odb"), c1.GetAttribute("FO"), c1.GetAttribute("FP"), c1.GetAttribute("Z"), c1.GetAttribute("D") });

            WaitForThread(form);
            SAPbouiCOM.DataTable tableC1 = form.CALLAZA_p_SboForm.DataSources.DataTables.Item("C1");
            tableC1.Rows.Remove(0);
            form.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = "";
            StatementsLoadXml(Path.Combine(callaza_i_sDir, "kvdph2021sk_1.xml"), tableC1, 1);
            Assert.Equal("F2023/9", tableC1.GetValue("3", 0).ToString());
            Assert.Equal("SK2020000001", form.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value);
        }

        // SK control statement 2017 (opened from the VAT return 2020 for 2024 here): given its
        // sections' rows it writes the XML of the 2017 schema and loads it again.
        [Fact]
        public void ControlStatement2017WritesItsXmlAndLoadsItAgain()
        {
            CALLAZA.Base.Form.CALLAZA_Form vatReturn = StatementsOpenVatReturn("dph2020sk_1", "CALLAZA_FDDPH20");
            Template("kvdph2017sk_1", 5, "SK", "CALLAZA_FDKVDPH17", "dph2020sk_1", "20170101");
            CALLAZA.LEGVYKAZY.CALLAZA_FDKVDPH17 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDKVDPH17>("CALLAZA_FDKVDPH17", vatReturn);
            Assert.Equal("kvdph2017sk_1", form.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
            XmlElement b2 = StatementsKvXml(form, "kvdph2017sk_1", "Žilina", "B2", new[] { "SK1122334455", "D77", "2024-01-05", "400", "80", "20", "80", "0" });
            Assert.Equal("https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2017.xsd", b2.OwnerDocument.DocumentElement.NamespaceURI);
            Assert.Equal(new[] { "SK1122334455", "D77", "05.01.2024", "400.00", "80.00", "80.00" },
                new[] { b2.GetAttribute("Dod"), b2.GetAttribute("F"), b2.GetAttribute("Den"), b2.GetAttribute("Z"), b2.GetAttribute("D"), b2.GetAttribute("O") });

            WaitForThread(form);
            SAPbouiCOM.DataTable tableB2 = form.CALLAZA_p_SboForm.DataSources.DataTables.Item("B2");
            tableB2.Rows.Remove(0);
            StatementsLoadXml(Path.Combine(callaza_i_sDir, "kvdph2017sk_1.xml"), tableB2, 1);
            Assert.Equal("D77", tableB2.GetValue("2", 0).ToString());
        }

        // The XML that a control statement (in the town given) given one row of a section writes
        // (checked against its schema), as the element of that row.
        private XmlElement StatementsKvXml(CALLAZA.Base.Form.CALLAZA_Form form, string template, string town, string section, string[] row, bool sectionB3 = false)
        {
            form.CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_Value = "SK";
            form.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = town;
            StatementsGiveSections(form, new Dictionary<string, string[][]> { { section, new[] { row } } }, sectionB3);
            string xmlFile = Path.Combine(callaza_i_sDir, template + ".xml");
            AnswerFileDialog(xmlFile);
            Assert.DoesNotContain("[message]", Run("click active CALLAZA_BXML\n"));
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(WaitForFile(xmlFile, "</KVDPH>"));
            xml.Schemas.Add(null, Path.Combine(Legv.CALLAZA_p_SchemaDirectoryPath, "CALLAZA_" + template + ".xsd"));
            xml.Validate(null);
            return (XmlElement)xml.GetElementsByTagName(section)[0];
        }

        // A saved control statement loaded again (button CALLAZA_BNXML) until the section's table
        // has the rows given.
        private void StatementsLoadXml(string xmlFile, SAPbouiCOM.DataTable table, int rows)
        {
            AnswerFileDialog(xmlFile);
            Run("click active CALLAZA_BNXML\n");
            for (int i = 0; i < 100 && table.Rows.Count < rows; i++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(300);
        }

        // An older SK VAT return for January 2024, rounded (the parent of the older statements:
        // 2012 of those of 2014 and 2016, 2020 of that of 2017).
        private CALLAZA.Base.Form.CALLAZA_Form StatementsOpenVatReturn(string template, string formName)
        {
            CALLAZA.Base.Form.CALLAZA_Form vatReturn = OpenVatReturn(template, "SK", formName, Row("CALLAZA_ECN", "Firma s.r.o.", "CALLAZA_EZOM", "01", "CALLAZA_EZOR", "2024", "CALLAZA_EIC", "SK2020000001"), out _);
            Give(vatReturn, "callaza_i_bZaokruhlovanie", true);
            return vatReturn;
        }

        // SK control statements 2014 (one section B.3) and 2016: the XML of their schemas.
        [Fact]
        public void ControlStatements2014And2016WriteTheirXml()
        {
            CALLAZA.Base.Form.CALLAZA_Form vatReturn = StatementsOpenVatReturn("dph2012sk_1", "CALLAZA_FDDPH12");
            Template("kvdph2014sk_1", 5, "SK", "CALLAZA_FDKVDPH", "dph2012sk_1", "20140101");
            CALLAZA.LEGVYKAZY.CALLAZA_FDKVDPH form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDKVDPH>("CALLAZA_FDKVDPH", vatReturn);
            XmlElement b3 = StatementsKvXml(form, "kvdph2014sk_1", "Nitra", "B3", new[] { "1200", "240" }, true);
            Assert.Equal("https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2014.xsd", b3.NamespaceURI);
            Assert.Equal("240.00", b3.GetAttribute("D"));
            form.CALLAZA_p_SboForm.Close();

            Template("kvdph2016sk_1", 5, "SK", "CALLAZA_FDKVDPH16", "dph2012sk_1", "20160401");
            CALLAZA.LEGVYKAZY.CALLAZA_FDKVDPH16 form16 = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDKVDPH16>("CALLAZA_FDKVDPH16", vatReturn);
            XmlElement a2 = StatementsKvXml(form16, "kvdph2016sk_1", "Nitra", "A2", new[] { "SK1020304050", "F16", "2024-01-31", "500", "100", "7204", "12.5", "t", "0" });
            Assert.Equal("https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2016.xsd", a2.NamespaceURI);
            Assert.Equal(new[] { "7204", "12.50", "t" }, new[] { a2.GetAttribute("KT"), a2.GetAttribute("M"), a2.GetAttribute("MJ") });
        }

        // The CZ summary statement 2025 for January 2025: the parameter form stops at the statement's
        // procedure, and the detail form is given its result (header row, the rows of the supplies
        // and of the goods moved to a call-off stock, with the row on the page of the print).
        private CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ25 StatementsOpenCz25()
        {
            return StatementsOpenCz25(new[] { new[] { "SK", "2020123456", "15000.60", "0", "3", "1" }, new[] { "DE", "999999999", "800.00", "3", "1", "2" } },
                new[] { new[] { "AT", "U12345678", "1", "", "1" } });
        }

        private CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ25 StatementsOpenCz25(string[][] supplies, string[][] callOffStock)
        {
            Template("svdph2025cz_1", 4, "CZ", "CALLAZA_FDSVDPHCZ25");
            CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH parameters = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH>("CALLAZA_FDPSVDPH", null);
            string output = Run("set active CALLAZA_CSAB svdph2025cz_1\nset active CALLAZA_COB M\nset active CALLAZA_CM 01\nset active CALLAZA_CR 2025\nclick active CALLAZA_BGZ\n");
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_SVDPH_1.* does not exist", output);
            Give(parameters, "callaza_i_dtResultSVDPH", Row("CALLAZA_EIC", "12345678", "CALLAZA_ECN", "Firma s.r.o.", "CALLAZA_EUL", "Dlouhá", "CALLAZA_ECUL", "5",
                "CALLAZA_EPSC", "11000", "CALLAZA_EMES", "Praha", "CALLAZA_EZOM", "01", "CALLAZA_EZOR", "2025", "CALLAZA_EDP", "20250220"));
            Give(parameters, "callaza_i_dtResultSVDPH2", Rows(new[] { "Col1", "Col2", "Col3", "Col4", "Col5", "Col6" }, supplies));
            Give(parameters, "callaza_i_dtResultSVDPH22", Rows(new[] { "Col1", "Col2", "Col3", "Col4", "Col5" }, callOffStock));
            return Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ25>("CALLAZA_FDSVDPHCZ25", parameters);
        }

        // EU summary statement (CZ, 2025): the parameter form stops at the statement's procedure;
        // the detail form given its result (header row, the rows of the supplies and of the goods
        // moved to a call-off stock) writes the file for the tax office from its data set (the
        // template's schema), filled by the template's map and the fixed values of its SQL; the
        // file meets the schema; the partners' VAT numbers are checked at the VAT number service.
        [Fact]
        public void CzSummaryStatementWritesItsXmlAndChecksVatNumbers()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ25 form = StatementsOpenCz25();

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "svdph2025cz_1.xml", "click active CALLAZA_BXML\n", "</DPHSHV>"));
            Assert.Equal("DPHSHV", xml.DocumentElement.Name);
            Assert.Equal("02.01", xml.DocumentElement.GetAttribute("verzePis"));
            XmlElement d = (XmlElement)xml.SelectSingleNode("/DPHSHV/VetaD");
            Assert.Equal(new[] { "SHV", "DPH", "2025", "01", "R", "20.02.2025" },
                new[] { d.GetAttribute("dokument"), d.GetAttribute("k_uladis"), d.GetAttribute("rok"), d.GetAttribute("mesic"), d.GetAttribute("shvies_forma"), d.GetAttribute("d_poddp") });
            Assert.Equal("Praha", ((XmlElement)xml.SelectSingleNode("/DPHSHV/VetaP")).GetAttribute("naz_obce"));
            XmlNodeList rows = xml.SelectNodes("/DPHSHV/VetaR");
            Assert.Equal(2, rows.Count);
            XmlElement first = (XmlElement)rows[0];
            Assert.Equal(new[] { "SK", "2020123456", "0", "3", "15000" },
                new[] { first.GetAttribute("k_stat"), first.GetAttribute("c_vat"), first.GetAttribute("k_pln_eu"), first.GetAttribute("pln_pocet"), first.GetAttribute("pln_hodnota") });
            Assert.Equal("U12345678", ((XmlElement)xml.SelectSingleNode("/DPHSHV/VetaS")).GetAttribute("c_vat"));
            MeetsSchema(xml, "svdph2025cz_1");

            // the print: the taxpayer, a page of rows of both lists (45 a page), the sums, beside
            // the template's PDF
            string fdf = Print("svdph2025cz_1", "click active CALLAZA_BNH\n", "svdph2025cz_1_*.fdf");
            Assert.Contains("<< /T (EDP2) /V (20022025) >>", fdf);
            Assert.Contains("<< /T (EIC2) /V (CZ12345678) >>", fdf);
            Assert.Contains("<< /T (A01I) /V (2020123456) >>", fdf);
            Assert.Contains("<< /T (A01H) /V (15000,60) >>", fdf);
            Assert.Contains("<< /T (A02S) /V (DE) >>", fdf);
            Assert.Contains("<< /T (A03S) /V () >>", fdf);
            Assert.Contains("<< /T (B01I) /V (U12345678) >>", fdf);
            Assert.Contains("<< /T (B02S) /V () >>", fdf);
            Assert.Contains("<< /T (EKSM21) /V (15800,60) >>", fdf);
            Assert.DoesNotMatch(@"\[[AB]?[0-9]*[A-Z0-9]+\]", fdf);
            Assert.Contains("Templates/svdph2025cz_1.pdf)", fdf.Replace("\\\\", "/"));

            // the VAT numbers of both lists: SK2020123456 is valid, the others are not
            string list;
            string output = CheckVatNumbers("CALLAZA_FDSVDPHCZ25", "SK2020123456", "Zapsat je", out list);
            Assert.Contains("[message] Některá DIČ nejsou platná. Služba některá neuznala.", output);
            Assert.Contains("DE999999999", list);
            Assert.Contains("ATU12345678", list);
            Assert.DoesNotContain("SK2020123456", list);
        }

        // EU summary statement (CZ, 2025) with no supplies, only goods moved to a call-off stock:
        // the print clears the empty list's rows too (its map rows come before those of the list
        // with rows), so no placeholder is left in the FDF.
        [Fact]
        public void CzSummaryStatementWithOnlyCallOffStockIsPrinted()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ25 form = StatementsOpenCz25(new string[0][], new[] { new[] { "AT", "U12345678", "1", "", "1" } });
            Assert.Equal(0, form.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount());

            string fdf = Print("svdph2025cz_1", "click active CALLAZA_BNH\n", "svdph2025cz_1_*.fdf");
            Assert.Contains("<< /T (B01I) /V (U12345678) >>", fdf);
            Assert.Contains("<< /T (A01S) /V () >>", fdf);
            Assert.DoesNotMatch(@"\[[AB]?[0-9]*[A-Z0-9]+\]", fdf);
        }

        // EU summary statement (CZ, 2020: its own form): the file for the tax office from the
        // 2020 schema, with the rows of both lists.
        [Fact]
        public void CzSummaryStatement2020WritesItsXml()
        {
            Template("svdph2020cz_1", 4, "CZ", "CALLAZA_FDSVDPHCZ20");
            CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH parameters = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH>("CALLAZA_FDPSVDPH", null);
            Run("set active CALLAZA_CSAB svdph2020cz_1\nset active CALLAZA_COB Q\nset active CALLAZA_CS 4\nset active CALLAZA_CR 2024\nclick active CALLAZA_BGZ\n");
            Give(parameters, "callaza_i_dtResultSVDPH", Row("CALLAZA_EIC", "87654321", "CALLAZA_ECN", "Obchod a.s.", "CALLAZA_EZOS", "4", "CALLAZA_EZOR", "2024", "CALLAZA_EDP", "20250115"));
            Give(parameters, "callaza_i_dtResultSVDPH2", Rows(new[] { "Col1", "Col2", "Col3", "Col4", "Col5" }, new[] { "PL", "1234567890", "2500.40", "0", "2" }));
            Give(parameters, "callaza_i_dtResultSVDPH22", Rows(new[] { "Col1", "Col2", "Col3", "Col4" }, new[] { "HU", "12345678", "2", "87654321" }));
            CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ20 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ20>("CALLAZA_FDSVDPHCZ20", parameters);

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "svdph2020cz_1.xml", "click active CALLAZA_BXML\n", "</DPHSHV>"));
            XmlElement d = (XmlElement)xml.SelectSingleNode("/DPHSHV/VetaD");
            Assert.Equal(new[] { "2024", "4", "" }, new[] { d.GetAttribute("rok"), d.GetAttribute("ctvrt"), d.GetAttribute("mesic") });
            Assert.Equal("2500", ((XmlElement)xml.SelectSingleNode("/DPHSHV/VetaR")).GetAttribute("pln_hodnota"));
            Assert.Equal("87654321", ((XmlElement)xml.SelectSingleNode("/DPHSHV/VetaS")).GetAttribute("c_vat_puv"));
            MeetsSchema(xml, "svdph2020cz_1");
        }
        // EU summary statement: the templates of 2004 and 2009 take quarters only; choosing one
        // sets the quarterly period, and a monthly one is refused.
        [Fact]
        public void OldSummaryStatementIsQuarterly()
        {
            Template("svdph2009sk_1", 4, "SK", "CALLAZA_FDSVDPH9");
            CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH parameters = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH>("CALLAZA_FDPSVDPH", null);
            Run("set active CALLAZA_CSAB svdph2009sk_1\n");
            Assert.Equal("Q", parameters.CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value);
            string output = Run("set active CALLAZA_COB M\nset active CALLAZA_CM 03\nset active CALLAZA_CR 2009\nset active CALLAZA_CDV 1\nclick active CALLAZA_BGZ\n");
            Assert.Contains("[message] Súhrnný výkaz podľa tejto šablóny sa podáva len za štvrťrok.", output);
            Assert.DoesNotContain("sp_CALLAZA_LV_", output);
        }
        // EU summary statement (SK, 2009, quarterly): the procedure's result (one table: the
        // taxpayer in its first row, the statement's rows) is printed through the FDF templates:
        // the first page, then the pages of 27 rows.
        [Fact]
        public void OldSummaryStatementIsPrinted()
        {
            Template("svdph2009sk_1", 4, "SK", "CALLAZA_FDSVDPH9");
            CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH parameters = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH>("CALLAZA_FDPSVDPH", null);
            string output = Run("set active CALLAZA_CSAB svdph2009sk_1\nset active CALLAZA_CS 1\nset active CALLAZA_CR 2010\nset active CALLAZA_CDV 1\nclick active CALLAZA_BGZ\n");
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_.* does not exist", output);
            Give(parameters, "callaza_i_dtResultSVDPH", Rows(new[] { "CALLAZA_EIC", "CALLAZA_ECN", "CALLAZA_EZOS", "CALLAZA_EZOR", "Col1", "Col2", "Col3", "Col4" },
                new[] { "SK2020000001", "Firma s.r.o.", "1", "2010", "AT", "U12345678", "2500.5", "1" }, new[] { "SK2020000001", "Firma s.r.o.", "1", "2010", "HU", "12345678", "99", "2" }));
            CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPH9 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPH9>("CALLAZA_FDSVDPH9", parameters);
            Assert.Equal(2, form.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_RowsCount());

            string first = Print("svdph2009sk_1", "click active CALLAZA_BNH\n", "svdph2009sk_1_1_*.fdf");
            Assert.Contains("<< /T (ECN) /V (Firma s.r.o.) >>", first);
            Assert.Contains("<< /T (EZOS) /V (1) >>", first);
            string pages = File.ReadAllText(Directory.GetFiles(OutputDir(), "svdph2009sk_1_2_*.fdf").Single());
            Assert.Contains("<< /T (EIC) /V (SK2020000001) >>", pages);
            Assert.Contains("<< /T (R01I) /V (U12345678) >>", pages);
            Assert.Contains("<< /T (R01T) /V (2500,5) >>", pages);
            Assert.Contains("<< /T (R02S) /V (HU) >>", pages);
            Assert.Contains("<< /T (R03S) /V () >>", pages);
            Assert.DoesNotMatch(@"\[R[0-9]+[A-Z]\]", pages);
            // its document list comes from the template's own procedure, which is not shipped
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_svdph2009sk_1_TlacDoklady.* does not exist", Run("click active CALLAZA_BZD\n"));
        }

        // EU summary statement (SK, 2009, quarterly): 27 rows fill exactly one page of the print
        // (27 rows a page), so the pages' FDF holds that one page and no further copy of the page
        // with its row placeholders left unfilled.
        [Fact]
        public void OldSummaryStatementWithAFullPageIsPrintedOnOnePage()
        {
            Template("svdph2009sk_1", 4, "SK", "CALLAZA_FDSVDPH9");
            CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH parameters = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH>("CALLAZA_FDPSVDPH", null);
            Run("set active CALLAZA_CSAB svdph2009sk_1\nset active CALLAZA_CS 1\nset active CALLAZA_CR 2010\nset active CALLAZA_CDV 1\nclick active CALLAZA_BGZ\n");
            Give(parameters, "callaza_i_dtResultSVDPH", Rows(new[] { "CALLAZA_EIC", "CALLAZA_ECN", "CALLAZA_EZOS", "CALLAZA_EZOR", "Col1", "Col2", "Col3", "Col4" },
                Enumerable.Range(1, 27).Select(r => new[] { "SK2020000001", "Firma s.r.o.", "1", "2010", "AT", "U" + r, "100", r.ToString() }).ToArray()));
            CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPH9 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPH9>("CALLAZA_FDSVDPH9", parameters);
            Assert.Equal(27, form.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_RowsCount());

            Print("svdph2009sk_1", "click active CALLAZA_BNH\n", "svdph2009sk_1_1_*.fdf");
            string pages = File.ReadAllText(Directory.GetFiles(OutputDir(), "svdph2009sk_1_2_*.fdf").Single());
            Assert.Contains("<< /T (R27I) /V (U27) >>", pages);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(pages, @"/T \(R01S\)").Cast<System.Text.RegularExpressions.Match>());
            Assert.DoesNotMatch(@"\[R[0-9]+[A-Z]\]", pages);
        }

        // EU summary statement (CZ, 2010: one list of rows): the file for the tax office from
        // the schema and the print through the FDF templates (40 rows a page).
        [Fact]
        public void CzSummaryStatement2010WritesItsXmlAndIsPrinted()
        {
            Template("svdph2010cz_1", 4, "CZ", "CALLAZA_FDSVDPHCZ");
            CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH parameters = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH>("CALLAZA_FDPSVDPH", null);
            Run("set active CALLAZA_CSAB svdph2010cz_1\nset active CALLAZA_COB M\nset active CALLAZA_CM 06\nset active CALLAZA_CR 2012\nclick active CALLAZA_BGZ\n");
            Give(parameters, "callaza_i_dtResultSVDPH", Row("CALLAZA_EIC", "11223344", "CALLAZA_ECN", "Výroba s.r.o.", "CALLAZA_EZOM", "06", "CALLAZA_EZOR", "2012", "CALLAZA_EDP", "20120725"));
            Give(parameters, "callaza_i_dtResultSVDPH2", Rows(new[] { "Col1", "Col2", "Col3", "Col4", "Col5", "Col6" }, new[] { "SK", "2021000000", "7000.00", "0", "4", "1" }));
            CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ>("CALLAZA_FDSVDPHCZ", parameters);

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "svdph2010cz_1.xml", "click active CALLAZA_BXML\n", "</DPHSHV>"));
            Assert.Equal("01.02", xml.DocumentElement.GetAttribute("verzePis"));
            Assert.Equal("25.07.2012", ((XmlElement)xml.SelectSingleNode("/DPHSHV/VetaD")).GetAttribute("d_poddp"));
            Assert.Equal("7000", ((XmlElement)xml.SelectSingleNode("/DPHSHV/VetaR")).GetAttribute("pln_hodnota"));
            MeetsSchema(xml, "svdph2010cz_1");

            string fdf = Print("svdph2010cz_1", "click active CALLAZA_BNH\n", "svdph2010cz_1_*.fdf");
            Assert.Contains("<< /T (EIC2) /V (CZ11223344) >>", fdf);
            Assert.Contains("<< /T (A01I) /V (2021000000) >>", fdf);
            Assert.Contains("<< /T (A02I) /V () >>", fdf);
            Assert.Contains("<< /T (EKSM21) /V (7000,00) >>", fdf);
        }
        // EU summary statement (CZ, 2025): the documents of the statement (the list on screen,
        // which shows the error on the status bar, and its print) come from the statement's
        // procedure, which is not shipped: both stop there.
        [Fact]
        public void CzSummaryStatementDocumentsStopAtTheProcedure()
        {
            StatementsOpenCz25();
            string output = Run("click active CALLAZA_BD\n");
            Assert.Matches(@"\[status error\] .*sp_CALLAZA_LV_SVDPH_1.* does not exist", output);
            callaza_i_fixture.CloseForms();
            StatementsOpenCz25();
            output = Run("click active CALLAZA_BZD\n");
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_SVDPH_1.* does not exist", output);
        }

        // SK control statement 2025 for a return whose statement template is missing (no row of
        // @CALLAZA_VSAB for it): the form says so and closes, back on the VAT return.
        [Fact]
        public void ControlStatement2025WithoutItsTemplateClosesWithAMessage()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21 vatReturn = OpenVatReturn();
            callaza_i_fixture.TakeOutput();
            Open<CALLAZA.LEGVYKAZY.CALLAZA_FDKVDPH25>("CALLAZA_FDKVDPH25", vatReturn);
            Assert.Contains("[message] CALLAZA_FDKVDPH25.CALLAZA_m_LoadForm :: U_CALLAZA_SAB rows = 0", callaza_i_fixture.TakeOutput());
            Assert.Equal("CALLAZA_FDDPH21", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
        }

        // EU summary statement (CZ, 2025): the numbers of a call-off stock row with the EU prefix
        // are not sent to the VAT number service and are not counted as invalid: with the
        // partner's number valid, the check reports every number valid.
        [Fact]
        public void CzSummaryStatement2025LeavesEuNumbersOutOfTheCheck()
        {
            StatementsOpenCz25(new[] { new[] { "SK", "2025000111", "1500.00", "0", "1", "1" } }, new[] { new[] { "EU", "372000041", "1", "372000042", "1" } });

            System.Net.HttpListener service = VatService("SK2025000111");
            string output;
            try
            {
                output = WaitFor(Run("click active CALLAZA_BOIC\n"), "Všechna DIČ jsou platná.");
            }
            finally
            {
                Environment.SetEnvironmentVariable("CALLAZA_VAT_SERVICE_URL", null);
                service.Stop();
            }
            Assert.Contains("[message] Všechna DIČ jsou platná.", output);
            Assert.DoesNotContain("nejsou platná", output);
        }
    }
}
