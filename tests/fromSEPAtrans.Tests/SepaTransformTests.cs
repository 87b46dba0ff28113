/*
 * Builds camt.053 bank statements as XML text and checks what the window's transform step writes
 * from them. Entry, Bal and Statement compose a statement whose balances and summary sums match
 * the entries the test passes in. Transform writes the statement to a fresh temporary folder, sets
 * the window's culture fields by reflection and calls m_Transform, then reads back the .txt and
 * .log files beside the input. The facts check the line layout, the completeness flag and the
 * cases that write nothing.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Xunit;

namespace CALLAZA.fromSEPAtrans.Tests
{
    // Runs the window's own m_Transform, the step that the Transform button runs on the chosen file.
    public class SepaTransformTests
    {
        const string Ns = "urn:iso:std:iso:20022:tech:xsd:camt.053.001.02";

        /// <summary>
        /// A DBIT entry names a creditor and a CRDT entry names a debtor, so the counterparty's
        /// IBAN, name and bank sit in the element that the indicator selects; e2e carries the
        /// /VS.../KS... reference that the entry lines take apart.
        /// </summary>
        static string Entry(string cdtDbt, string amount, string iban, string name, string e2e) =>
            "<Ntry><Amt Ccy=\"EUR\">" + amount + "</Amt><CdtDbtInd>" + cdtDbt + "</CdtDbtInd>" +
            "<BookgDt><Dt>2026-12-01</Dt></BookgDt><ValDt><Dt>2026-12-02</Dt></ValDt>" +
            "<NtryDtls><TxDtls><Refs><EndToEndId>" + e2e + "</EndToEndId></Refs><RltdPties>" +
            (cdtDbt == "DBIT"
                ? "<Cdtr><Nm>" + name + "</Nm></Cdtr><CdtrAcct><Id><IBAN>" + iban + "</IBAN></Id></CdtrAcct>"
                : "<Dbtr><Nm>" + name + "</Nm></Dbtr><DbtrAcct><Id><IBAN>" + iban + "</IBAN></Id></DbtrAcct>") +
            "</RltdPties><RltdAgts><" + (cdtDbt == "DBIT" ? "Cdtr" : "Dbtr") + "Agt><FinInstnId><BIC>GIBASKBX</BIC></FinInstnId></" +
            (cdtDbt == "DBIT" ? "Cdtr" : "Dbtr") + "Agt></RltdAgts><RmtInf><Ustrd>Faktura</Ustrd></RmtInf>" +
            "<AddtlTxInf>Prevod</AddtlTxInf></TxDtls></NtryDtls></Ntry>";

        static string Bal(string code, string amount) =>
            "<Bal><Tp><CdOrPrtry><Cd>" + code + "</Cd></CdOrPrtry></Tp><Amt Ccy=\"EUR\">" + amount +
            "</Amt><CdtDbtInd>CRDT</CdtDbtInd><Dt><Dt>2026-12-02</Dt></Dt></Bal>";

        /// <summary>
        /// The opening balance of 1000.00 plus credits of 150.50 minus debits of 50.00 gives the
        /// closing balance of 1100.50, matching the summary sums.
        /// </summary>
        static string Statement(string entries) =>
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Document xmlns=\"" + Ns + "\"><BkToCstmrStmt>" +
            "<GrpHdr><MsgId>1</MsgId><CreDtTm>2026-12-02T10:00:00</CreDtTm></GrpHdr><Stmt><Id>1</Id>" +
            "<ElctrncSeqNb>7</ElctrncSeqNb><CreDtTm>2026-12-02T10:00:00</CreDtTm>" +
            "<Acct><Id><IBAN>SK3112000000198742637541</IBAN></Id><Ccy>EUR</Ccy><Svcr><FinInstnId><BIC>TATRSKBX</BIC></FinInstnId></Svcr></Acct>" +
            Bal("OPBD", "1000.00") + Bal("CLBD", "1100.50") +
            "<TxsSummry><TtlCdtNtries><Sum>150.50</Sum></TtlCdtNtries><TtlDbtNtries><Sum>50.00</Sum></TtlDbtNtries></TxsSummry>" +
            entries + "</Stmt></BkToCstmrStmt></Document>";

        static bool Transform(string xml, out string[] txt, out string log) => Transform(xml, out txt, out log, out _);

        // Returns the flag that the window reads as "output written", the files beside the input,
        // and the flag that every entry was complete.
        static bool Transform(string xml, out string[] txt, out string log, out bool rowsOk)
        {
            // Each call gets its own folder, so theory cases and parallel runs never share files.
            string dir = Path.Combine(Path.GetTempPath(), "sepa-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string fileIn = Path.Combine(dir, "stmt.xml");
            File.WriteAllText(fileIn, xml, new UTF8Encoding(false));
            string fileOut = Path.ChangeExtension(fileIn, ".txt"), fileLog = Path.ChangeExtension(fileIn, ".log");

            // m_Trans sets the culture and decimal separator before it calls m_Transform.
            using (var form = new Main())
            {
                typeof(Main).GetField("_clsCultureInfoDB", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(form, new System.Globalization.CultureInfo("en-US"));
                typeof(Main).GetField("_sDecSep", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, ".");
                // Invoke copies by-ref arguments back into args, so slots 3 and 5 hold the flags
                // after the call.
                object[] args = { fileIn, fileOut, fileLog, true, false, false };
                typeof(Main).GetMethod("m_Transform", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
                txt = File.ReadAllLines(fileOut, Encoding.Default);
                log = File.ReadAllText(fileLog, Encoding.Default);
                rowsOk = (bool)args[5];
                return (bool)args[3];
            }
        }

        [Fact]
        public void StatementWithCreditAndDebitGivesHeaderAndOneLinePerEntry()
        {
            string xml = Statement(
                Entry("CRDT", "150.50", "SK6807200002891987426353", "Odberatel s.r.o.", "/VS2024001/KS0308") +
                Entry("DBIT", "50.00", "CZ6508000000192000145399", "Dodavatel a.s.", "/VS77/KS0558"));

            Assert.True(Transform(xml, out string[] txt, out _));
            Assert.Equal(3, txt.Length);

            // Amounts are written in cents, padded to 14 digits with a sign: the opening 1000.00
            // gives 00000000100000+ and the debit sum 50.00 gives 00000000005000-. 8742637541 is
            // the last ten digits of the statement IBAN, 007 is sequence number 7, and 021226 is
            // the date 2026-12-02 as ddMMyy.
            Assert.Equal("074" + "8742637541" + "000000" + new string(' ', 20) +
                "00000000100000+" + "00000000110050+" + "00000000005000-" + "00000000015050+" +
                "007" + "021226" + "EUR" + "TATRSKBX    " + "SK3112000000198742637541".PadRight(34), txt[0]);

            // The counterparty IBAN SK6807200002891987426353 yields bank code 0720 and account
            // 1987426353. The reference /VS2024001/KS0308 yields variable symbol 2024001, padded
            // to ten digits, and constant symbol 0308.
            Assert.StartsWith("075" + "8742637541" + "000000" + "1987426353" + "0720" + "000000" + "000000015050+" + "2024001".PadLeft(10, '0') + "0308", txt[1]);
            Assert.StartsWith("075" + "8742637541" + "000000" + "2000145399" + "0800" + "000000" + "000000005000-" + "0000000077" + "0558", txt[2]);
            Assert.Contains("Dodavatel a.s.", txt[2]);
            // Each entry line has a fixed width of 287 characters.
            Assert.Equal(287, txt[1].Length);
        }

        [Theory]
        [InlineData("150.50", true)]
        [InlineData("150,50 EUR", false)]
        public void EntryCountsAsCompleteOnlyWithAnAmountThatParses(string amount, bool complete)
        {
            // With the en-US culture and "." separator that Transform sets, "150,50 EUR" does not
            // parse, yet the output is still reported as written.
            string xml = Statement(Entry("CRDT", amount, "SK6807200002891987426353", "Odberatel s.r.o.", "/VS2024001/KS0308"));

            Assert.True(Transform(xml, out _, out _, out bool rowsOk));
            Assert.Equal(complete, rowsOk);
        }

        [Theory]
        [InlineData("no entries")]
        [InlineData("not XML")]
        [InlineData("no statement")]
        public void UnusableStatementIsReportedAsNotWritten(string kind)
        {
            // "no statement" is an account report (camt.052) chosen instead of a statement.
            string xml = kind == "no entries" ? Statement("")
                : kind == "no statement" ? "<Document xmlns=\"urn:iso:std:iso:20022:tech:xsd:camt.052.001.02\"><BkToCstmrAcctRpt><Rpt><Id>1</Id></Rpt></BkToCstmrAcctRpt></Document>"
                : "<Document><BkToCstmrStmt>";

            Assert.False(Transform(xml, out string[] txt, out string log));
            // File.ReadAllLines throws on a missing file, so the transform must leave an empty
            // output file even when it reports that nothing was written.
            Assert.Empty(txt);
            if (kind == "no entries")
                Assert.Contains("Žiadne riadky", log);
            if (kind == "no statement")
                Assert.Contains("Nenájdený element Stmt", log);
        }
    }
}
