/*
 * Drives the prescribed-price form through the fixture's Drive scripts of menu, set, click, type,
 * choose, cell and print actions, then reads the price list rows (ITM1) and the stored headers and
 * lines back with SQL through Value. Each test builds its own items with NewItem and, where it
 * needs a source, A/P invoices with Invoice, so that codes carry the PRC prefix and the run stamp.
 * xUnit makes a new instance for each test, so the constructor runs before every test. It closes
 * open forms, removes earlier documents holding PRC items, and makes sure price list 1 and a
 * number series for the object exist.
 */
using System;
using System.Globalization;
using System.Threading;
using Xunit;

namespace CALLAZA.BANKA.Tests
{
    // BANKA's prescribed prices (menus CALLAZA_KB_PrecMan / PrecDok / PrecDop: the form FDPREC in
    // its modes M, P and D), from the program's start: the add-on's menu handler, its form and
    // buttons, driven through the client stand-in's host actions as a user would do it (a catalogue
    // number typed with Enter, a catalogue number or a document chosen from its list). A document
    // added writes its new prices into the item prices of the price list (ITM1). The object's
    // number series, the items, their catalogue numbers and prices and the source documents are
    // made by the test (items PRC...).
    [Collection("BANKA")]
    public class PriceJobsTests
    {
        /// <summary>
        /// Shared by every class in the "BANKA" collection, so tests there do not run in parallel
        /// against the same application and database.
        /// </summary>
        private readonly BankaFixture callaza_i_fixture;
        /// <summary>
        /// Time of the class's first use as HHmmss (at 14:05:09 it is "140509"); it keeps item
        /// codes and catalogue numbers of one run apart from those of runs at other times.
        /// </summary>
        private static readonly string callaza_s_sRun = DateTime.Now.ToString("HHmmss", CultureInfo.InvariantCulture);
        /// <summary>
        /// Static, so item numbers keep climbing across the per-test instances; it is
        /// pre-incremented, so the first item ends in 1.
        /// </summary>
        private static int callaza_s_iItem;

        public PriceJobsTests(BankaFixture fixture)
        {
            callaza_i_fixture = fixture;
            // Closes forms left open, so that "active" in later Drive actions refers to the form
            // the test opens.
            callaza_i_fixture.CloseForms();
            // the documents of earlier runs (their lines hold the test's items), so that the demo
            // limit of prescribed-price documents is not reached by the tests themselves
            callaza_i_fixture.Exec("DELETE FROM \"@KELAR_BPREC\" WHERE \"DocEntry\" IN (SELECT \"DocEntry\" FROM \"@KELAR_BPREC1\" WHERE \"U_KELAR_IC\" LIKE 'PRC%')");
            // Runs after the header delete because that delete finds its headers through these
            // lines; in the reverse order it would find nothing.
            callaza_i_fixture.Exec("DELETE FROM \"@KELAR_BPREC1\" WHERE \"U_KELAR_IC\" LIKE 'PRC%'");
            // ON CONFLICT DO NOTHING lets every test run this insert when list 1 already exists.
            callaza_i_fixture.Exec("INSERT INTO \"OPLN\" (\"ListNum\", \"ListName\", \"BASE_NUM\", \"Factor\") VALUES (1, 'Základný', 1, 1) ON CONFLICT DO NOTHING");
            if (callaza_i_fixture.Value("SELECT COUNT(*) FROM \"NNM1\" WHERE \"ObjectCode\" = 'KELAR_BPREC'") == "0")
            {
                // Takes the next free series number, MAX+1, or 1 when NNM1 is empty.
                callaza_i_fixture.Exec("INSERT INTO \"NNM1\" (\"Series\", \"ObjectCode\", \"SeriesName\", \"NextNumber\") SELECT COALESCE(MAX(\"Series\"), 0) + 1, 'KELAR_BPREC', 'Primárny', 1 FROM \"NNM1\"");
            }
        }

        private SAPbouiCOM.Application App { get { return callaza_i_fixture.App; } }

        private CALLAZA.BANKA.CALLAZA_AddOn Banka { get { return callaza_i_fixture.Banka; } }

        /// <summary>
        /// MIN picks the same series when several exist; it is queried again on each use.
        /// </summary>
        private string Series { get { return callaza_i_fixture.Value("SELECT MIN(\"Series\") FROM \"NNM1\" WHERE \"ObjectCode\" = 'KELAR_BPREC'"); } }

        [Fact]
        public void PriceListModeTakesTheItemOfATypedBarcodeAndWritesItsNewPrice()
        {
            // Price 10, and a catalogue number of the stamp plus "1"; the same number is typed on
            // the next line, and {ENTER} triggers its lookup.
            string item = NewItem(10m, "8580" + callaza_s_sRun + "1");
            callaza_i_fixture.Drive("menu CALLAZA_KB_PrecMan", "set active CALLAZA_CSER " + Series, "set active CALLAZA_CCEN 1", "click active 6",
                "type active CALLAZA_M U_KELAR_EA 1 8580" + callaza_s_sRun + "1{ENTER}");
            string output = callaza_i_fixture.Drive("print active");
            Assert.Contains(item, output);
            // Sets the new price 12.50 on row 1, and item 1 of the form adds the document.
            callaza_i_fixture.Drive("cell active CALLAZA_M U_KELAR_AC 1 12.50", "click active 1");
            // The FM990.00 mask gives two decimals without padding, so a price of 12.5 reads
            // "12.50".
            Assert.Equal("12.50", callaza_i_fixture.Value("SELECT TO_CHAR(\"Price\", 'FM990.00') FROM \"ITM1\" WHERE \"ItemCode\" = @p0 AND \"PriceList\" = 1", item));
            // Expects mode M, the value 1, the old price 10.00 from NewItem, the new 12.50, and
            // currency EUR.
            Assert.Equal("M;1;10.00;12.50;EUR", callaza_i_fixture.Value("SELECT H.\"U_KELAR_TS\" || ';' || H.\"U_KELAR_PS\" || ';' || TO_CHAR(L.\"U_KELAR_PC\", 'FM990.00') || ';' || TO_CHAR(L.\"U_KELAR_AC\", 'FM990.00') || ';' || L.\"U_KELAR_AM\""
                + " FROM \"@KELAR_BPREC\" H JOIN \"@KELAR_BPREC1\" L ON L.\"DocEntry\" = H.\"DocEntry\" WHERE L.\"U_KELAR_IC\" = @p0", item));
        }

        [Fact]
        public void PriceListModeTakesTheItemOfACatalogueNumberChosenFromTheList()
        {
            string barcode = "8583" + callaza_s_sRun;
            string item = NewItem(7m, barcode);
            callaza_i_fixture.Drive("menu CALLAZA_KB_PrecMan", "set active CALLAZA_CSER " + Series, "set active CALLAZA_CCEN 1", "click active 6");
            // "choose" picks the number from the list rather than typing it; the row shows the
            // number, the code, the name given by NewItem, and price 7.
            Assert.Contains("| " + barcode + " | " + item + " | Tovar " + item + " | 7 | 0 | EUR | 7 | EUR", callaza_i_fixture.Drive("choose active CALLAZA_M U_KELAR_EA 1 " + barcode, "print active"));
        }

        [Fact]
        public void DocumentModeTakesTheLinesOfTheChosenInvoiceAndWritesTheirNewPrices()
        {
            string a = NewItem(10m, ""), b = NewItem(20m, "");
            // Two invoice lines with no discount: a at 6 against its list price 10, and b at 15
            // against 20.
            string doc = Invoice(DateTime.Today, a, 6m, 0m, b, 15m, 0m);
            // CALLAZA_CTD 18 matches the ObjType '18' that Invoice writes; choosing the DocEntry
            // loads that invoice's lines.
            callaza_i_fixture.Drive("menu CALLAZA_KB_PrecDok", "set active CALLAZA_CSER " + Series, "set active CALLAZA_CCEN 1", "set active CALLAZA_CTD 18", "choose active CALLAZA_ECDNX " + doc);
            // the invoice's price and the list's price of each line, their difference and margin
            string output = callaza_i_fixture.Drive("print active");
            // For a, the difference is 10−6=4 and 4/10 gives 40 %; for b on the next line, 20−15=5
            // and 5/20 gives 25 %.
            Assert.Contains("| Y | 4 | 40 | 0 | 1 |  | " + a + " | Tovar " + a + " | 6 | ", output);
            Assert.Contains("| Y | 5 | 25 | 0 | 2 |  | " + b + " | Tovar " + b + " | 15 | ", output);
            // Only row 2 gets a new price (24), so b becomes 24.00 while a keeps 10.00.
            callaza_i_fixture.Drive("cell active CALLAZA_M U_KELAR_AC 2 24", "click active 1");
            Assert.Equal("10.00;24.00", callaza_i_fixture.Value("SELECT STRING_AGG(TO_CHAR(\"Price\", 'FM990.00'), ';' ORDER BY \"ItemCode\") FROM \"ITM1\" WHERE \"ItemCode\" IN (@p0, @p1) AND \"PriceList\" = 1", a, b));
            // Both lines fall under one header, grouped by mode P, type 18 and the source
            // DocEntry, so the count is 2.
            Assert.Equal("P;18;" + doc + ";2", callaza_i_fixture.Value("SELECT H.\"U_KELAR_TS\" || ';' || H.\"U_KELAR_TD\" || ';' || H.\"U_KELAR_DE\" || ';' || COUNT(*) FROM \"@KELAR_BPREC\" H JOIN \"@KELAR_BPREC1\" L ON L.\"DocEntry\" = H.\"DocEntry\""
                + " WHERE L.\"U_KELAR_IC\" IN (@p0, @p1) GROUP BY H.\"U_KELAR_TS\", H.\"U_KELAR_TD\", H.\"U_KELAR_DE\"", a, b));
        }

        [Fact]
        public void DocumentModeShowsThatAChosenDocumentHasNoItemLines()
        {
            // An invoice header with no lines, since no triples are passed.
            string doc = Invoice(DateTime.Today);
            string output = callaza_i_fixture.Drive("menu CALLAZA_KB_PrecDok", "set active CALLAZA_CSER " + Series, "set active CALLAZA_CCEN 1", "set active CALLAZA_CTD 18", "choose active CALLAZA_ECDNX " + doc);
            // Checks the resolved text of the message key, found by form and key, rather than the
            // key itself.
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_FDPREC", "CALLAZA_m_SetMatrixFromP_01"), output);
            Assert.Contains("CALLAZA_M: matrix, 0 rows", callaza_i_fixture.Drive("print active"));
        }

        [Fact]
        public void DatedModeTakesTheLastPurchasePricesOfThePeriodAndWritesTheKeptLines()
        {
            // a period of its own, long ago, with the invoices of this run only
            callaza_i_fixture.Exec("DELETE FROM \"PCH1\" WHERE \"DocEntry\" IN (SELECT \"DocEntry\" FROM \"OPCH\" WHERE \"DocDate\" BETWEEN '19990301' AND '19990331')");
            // Runs after the PCH1 delete because that delete finds its lines through these
            // headers' dates.
            callaza_i_fixture.Exec("DELETE FROM \"OPCH\" WHERE \"DocDate\" BETWEEN '19990301' AND '19990331'");
            string a = NewItem(10m, ""), b = NewItem(30m, "");
            Invoice(new DateTime(1999, 3, 2), a, 8m, 0m);
            // The later invoice sells a at 9 with 5 % discount and b at 20; the earlier price of 8
            // for a must not be the one taken.
            Invoice(new DateTime(1999, 3, 20), a, 9m, 5m, b, 20m, 0m);
            callaza_i_fixture.Drive("menu CALLAZA_KB_PrecDop", "set active CALLAZA_CSER " + Series, "set active CALLAZA_CCEN 1", "set active CALLAZA_EDOD 01.03.1999", "set active CALLAZA_EDDO 31.03.1999");
            // For a the last price 9 is taken, and the difference 10−9=1 is 10 % of the price 10.
            Assert.Contains("| Y | 1 | 10 | 9 | 1 |  | " + a + " | Tovar " + a + " | 10 | 5 | ", callaza_i_fixture.Drive("print active"));
            // the second line left out, the first one's new price compared with its purchase price
            string output = callaza_i_fixture.Drive("cell active CALLAZA_M Col1 2 N", "cell active CALLAZA_M U_KELAR_AC 1 11.25", "print active");
            // With the new price 11.25 the difference is 11.25−9=2.25, and 2.25/11.25 gives 20.0
            // %.
            Assert.Contains("| Y | 2.25 | 20.0 | 9 | 1 |", output);
            callaza_i_fixture.Drive("click active 1");
            // b keeps 30.00 because its row was unchecked (Col1 N) and so was not written.
            Assert.Equal("11.25;30.00", callaza_i_fixture.Value("SELECT STRING_AGG(TO_CHAR(\"Price\", 'FM990.00'), ';' ORDER BY \"ItemCode\") FROM \"ITM1\" WHERE \"ItemCode\" IN (@p0, @p1) AND \"PriceList\" = 1", a, b));
            // Only a's line is stored, in mode D, with the value 5.00 matching its invoice's
            // discount.
            Assert.Equal("D;" + a + ";5.00", callaza_i_fixture.Value("SELECT STRING_AGG(H.\"U_KELAR_TS\" || ';' || L.\"U_KELAR_IC\" || ';' || TO_CHAR(L.\"U_KELAR_DC\", 'FM990.00'), '|') FROM \"@KELAR_BPREC\" H JOIN \"@KELAR_BPREC1\" L ON L.\"DocEntry\" = H.\"DocEntry\""
                + " WHERE L.\"U_KELAR_IC\" IN (@p0, @p1)", a, b));
        }

        [Fact]
        public void BarcodeThatIsNotFoundOrBelongsToTwoItemsIsRefused()
        {
            string barcode = "8581" + callaza_s_sRun;
            NewItem(10m, barcode);
            // Both items get the same catalogue number, so a lookup of it is ambiguous.
            NewItem(11m, barcode);
            // The "0000" prefix gives a number that no item has, which brings the first message.
            string output = callaza_i_fixture.Drive("menu CALLAZA_KB_PrecMan", "set active CALLAZA_CSER " + Series, "set active CALLAZA_CCEN 1", "click active 6", "type active CALLAZA_M U_KELAR_EA 1 0000" + callaza_s_sRun + "{ENTER}");
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_FDPREC", "CALLAZA_m_FillMatrixRowM_01"), output);
            output = callaza_i_fixture.Drive("type active CALLAZA_M U_KELAR_EA 1 " + barcode + "{ENTER}");
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_FDPREC", "CALLAZA_m_FillMatrixRowM_02"), output);
            // the line stays without an item, its wrong catalogue number cleared
            Assert.Contains("    1 | 1 | Y | 0 | 0 |  | 1 |  |  |", callaza_i_fixture.Drive("print active"));
        }

        [Fact]
        public void DocumentWithoutLinesIsNotAdded()
        {
            // Counts headers before the attempt; no row is added before item 1 is clicked.
            string before = callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@KELAR_BPREC\"");
            callaza_i_fixture.Drive("menu CALLAZA_KB_PrecMan", "set active CALLAZA_CSER " + Series, "set active CALLAZA_CCEN 1");
            string output = callaza_i_fixture.Drive("click active 1");
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_FDPREC", "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01"), output);
            Assert.Equal(before, callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@KELAR_BPREC\""));
        }

        [Fact]
        public void NewPriceWithoutCurrencyIsRefusedAndNothingIsWritten()
        {
            string barcode = "8582" + callaza_s_sRun;
            string item = NewItem(10m, barcode);
            callaza_i_fixture.Drive("menu CALLAZA_KB_PrecMan", "set active CALLAZA_CSER " + Series, "set active CALLAZA_CCEN 1", "click active 6", "type active CALLAZA_M U_KELAR_EA 1 " + barcode + "{ENTER}");
            // Gives row 1 a new price of 14 and then empties its currency before adding.
            string output = callaza_i_fixture.Drive("cell active CALLAZA_M U_KELAR_AC 1 14", "cell active CALLAZA_M U_KELAR_AM 1 ", "click active 1");
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_FDPREC", "CALLAZA_m_CompleteITM1_02"), output);
            // The list price and currency still come from NewItem, and the next line checks that
            // no document line was stored.
            Assert.Equal("10.00;EUR", callaza_i_fixture.Value("SELECT TO_CHAR(\"Price\", 'FM990.00') || ';' || \"Currency\" FROM \"ITM1\" WHERE \"ItemCode\" = @p0 AND \"PriceList\" = 1", item));
            Assert.Equal("0", callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@KELAR_BPREC1\" WHERE \"U_KELAR_IC\" = @p0", item));
        }

        [Fact]
        public void AtTheDemoLimitTheFormOffersNoNewDocument()
        {
            // documents up to the demo limit (10), of another mode, taken away again afterwards
            int count = int.Parse(callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@KELAR_BPREC\""), CultureInfo.InvariantCulture);
            // Starts the extra DocEntry values 1000 above the current maximum, so they cannot
            // clash with real documents.
            int first = int.Parse(callaza_i_fixture.Value("SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1000 FROM \"@KELAR_BPREC\""), CultureInfo.InvariantCulture);
            try
            {
                // Inserts 10 − count headers; with count 7 it adds three, at first+7 to first+9,
                // and with count already at 10 or more it adds none.
                for (int i = count; i < 10; i++)
                {
                    // Mode 'X' marks these rows, so that the cleanup in finally removes only them.
                    callaza_i_fixture.Exec("INSERT INTO \"@KELAR_BPREC\" (\"DocEntry\", \"DocNum\", \"U_KELAR_TS\") VALUES (@p0, @p0, 'X')", first + i);
                }
                string output = callaza_i_fixture.Drive("menu CALLAZA_KB_PrecDop");
                // The message's %par1% is filled with the limit 10 before it is compared with the
                // output.
                Assert.Contains(callaza_i_fixture.Text("CALLAZA_DEMO", "CALLAZA_m_CheckDemo_05").Replace("%par1%", "10"), output);
                // The form must not open in add mode once the limit is reached.
                Assert.NotEqual(SAPbouiCOM.BoFormMode.fm_ADD_MODE, App.Forms.ActiveForm.Mode);
            }
            finally
            {
                // Matching on both DocEntry ≥ first and mode X leaves existing documents
                // untouched.
                callaza_i_fixture.Exec("DELETE FROM \"@KELAR_BPREC\" WHERE \"DocEntry\" >= @p0 AND \"U_KELAR_TS\" = 'X'", first);
            }
        }

        // A price typed on a machine whose regional settings use a decimal comma: the number is
        // turned into the SQL form (a point) before it is parsed, so it is still a number.
        [Fact]
        public void APriceIsSplitFromItsCurrencyUnderACommaDecimalCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // sk-SK uses a decimal comma, so the thread culture differs from the SQL point form.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("sk-SK");
            try
            {
                decimal number;
                string currency, err;
                // The separator comes from the add-on's CALLAZA_p_DecimalSeparator, not from the
                // thread culture, and no currency is given.
                Assert.True(Banka.CALLAZA_p_Bussiness.CALLAZA_m_SplitValues2("12" + Banka.CALLAZA_p_DecimalSeparator + "50", out number, out currency, out err), err);
                Assert.Equal(12.50m, number);
                // A value without a currency gets the add-on's local currency.
                Assert.Equal(Banka.CALLAZA_p_LocalCurrency, currency);
            }
            finally
            {
                // Restores the culture, so that later tests on this thread parse numbers as
                // before.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        #region Helpers

        /// <summary>A new item with its price in list 1 (EUR) and its catalogue number (when given); its code.</summary>
        private string NewItem(decimal price, string barcode)
        {
            // With stamp 140509, the third item made in the process is "PRC1405093".
            string item = "PRC" + callaza_s_sRun + (++callaza_s_iItem).ToString(CultureInfo.InvariantCulture);
            callaza_i_fixture.Exec("INSERT INTO \"OITM\" (\"ItemCode\", \"ItemName\") VALUES (@p0, @p1)", item, "Tovar " + item);
            callaza_i_fixture.Exec("INSERT INTO \"ITM1\" (\"ItemCode\", \"PriceList\", \"Price\", \"Currency\") VALUES (@p0, 1, @p1, 'EUR')", item, price);
            // An empty catalogue number skips the OSCN row, so the item cannot be found by a
            // number.
            if (barcode != "")
            {
                callaza_i_fixture.Exec("INSERT INTO \"OSCN\" (\"ItemCode\", \"CardCode\", \"Substitute\") VALUES (@p0, '', @p1)", item, barcode);
            }
            return item;
        }

        /// <summary>
        /// An A/P invoice of a date with lines of (item, price, discount %) in EUR; its DocEntry.
        /// </summary>
        private string Invoice(DateTime date, params object[] lines)
        {
            // The next DocEntry is MAX+1, or 1 on an empty table; it is returned as a string and
            // used for DocNum as well.
            string entry = callaza_i_fixture.Value("SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1 FROM \"OPCH\"");
            callaza_i_fixture.Exec("INSERT INTO \"OPCH\" (\"DocEntry\", \"DocNum\", \"ObjType\", \"DocDate\", \"DocCur\") VALUES (@p0, @p0, '18', @p1, 'EUR')", int.Parse(entry, CultureInfo.InvariantCulture), date);
            for (int i = 0; i < lines.Length; i += 3)
            {
                callaza_i_fixture.Exec("INSERT INTO \"PCH1\" (\"DocEntry\", \"LineNum\", \"ItemCode\", \"Dscription\", \"Quantity\", \"Price\", \"Currency\", \"DiscPrcnt\") VALUES (@p0, @p1, @p2, @p2, 1, @p3, 'EUR', @p4)",
                    int.Parse(entry, CultureInfo.InvariantCulture), i / 3, lines[i], lines[i + 1], lines[i + 2]);
            }
            return entry;
        }

        #endregion
    }
}
