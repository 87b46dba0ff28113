/*
 * Converts a camt.053 bank statement in XML into a fixed-width text file, with one header line and
 * then one line per booked entry, plus a log of every missing or unreadable field. m_Trans picks
 * the input and derives the .log and .txt paths beside it. m_Transform reads the statement through
 * the path helpers into the shared _htHeader and _htRow tables, and m_CreateHeader and m_CreateRow
 * turn those tables into lines held in _alOutput. The lines are written only if the run stays
 * usable; otherwise the output is deleted and a help message points to the log. Amounts are parsed
 * and formatted under en-US.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;
using Microsoft.Win32;

namespace CALLAZA.fromSEPAtrans
{
    public partial class Main : Form
    {
        #region COMPONENTS

        /// <summary>
        /// Container for designer components; Dispose releases it only when it is set.
        /// </summary>
        System.ComponentModel.IContainer components;
        System.Windows.Forms.Button btnTrans;
        System.Windows.Forms.Button btnStop;
        System.Windows.Forms.Button btnLog;

        #endregion COMPONENTS

        #region DECLARATION

        /// <summary>
        /// Culture used for every number parse and format. m_Trans creates it at the start of each
        /// run, and CALLAZA_m_SetCultureInfoDB installs it on the current thread, so it must be set
        /// before any parser helper runs.
        /// </summary>
        private CultureInfo _clsCultureInfoDB;

        /// <summary>
        /// Shared message text. m_Transform appends one line per missing or bad field, so an empty
        /// value after a section means that section was complete. m_Trans later reuses the same
        /// field for the message box.
        /// </summary>
        private string _sErrMsg = "";
        /// <summary>
        /// Prefix of every missing-field log line; the field label after it is padded to 40
        /// characters so the node and path parts line up.
        /// </summary>
        private string _sNotFound = "Nenájdené: ";
        /// <summary>
        /// Decimal separator of _clsCultureInfoDB, stripped out of formatted amounts so they become
        /// digit strings with two implied decimals.
        /// </summary>
        private string _sDecSep = "";
        /// <summary>
        /// Finished output lines in write order, header first and then one per entry. It is cleared
        /// at the start of each transform, and its lines reach the file only if the run stays
        /// usable.
        /// </summary>
        private ArrayList _alOutput = new ArrayList();
        /// <summary>
        /// Both writers are opened and closed inside m_Transform. m_CreateHeader and m_CreateRow
        /// also write to the log, so they must only run while it is open.
        /// </summary>
        private StreamWriter _swLog;
        private StreamWriter _swOut;
        /// <summary>
        /// Header and row values keyed by the fixed names set up in m_InitHeader and m_InitRow.
        /// m_Transform fills them, and the line builders read them, casting amounts to decimal and
        /// dates to DateTime.
        /// </summary>
        private Hashtable _htHeader = new Hashtable();
        private Hashtable _htRow = new Hashtable();
        /// <summary>
        /// Paths of the last chosen input and its derived log and output files, kept so the help
        /// message and the log viewer can show them after the run.
        /// </summary>
        private string _sFileIn = "";
        private string _sFileLog = "";
        private string _sFileOut = "";

        #endregion DECLARATION

        #region WINDOWS

        public Main()
        {
            InitializeComponent();
            // Replaces the designer title with one carrying the product version.
            this.Text = "SEPA transform v"+Application.ProductVersion;
            // Create mode adds every key with Hashtable.Add, which throws on an existing key, so
            // it must run only once, here. Each later run resets the values with create set to
            // false.
            m_InitHeader(true);
            m_InitRow(true);
        }

        #endregion WINDOWS

        #region CONTROLS

        private void btnTrans_Click(object sender, EventArgs e)
        {
            // Starts the file-by-file loop in m_Trans, which keeps offering files until the user
            // cancels or a transform fails.
            m_Trans();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // With the control box turned off in the designer, this button is the form's own way
            // to close.
            Close();
        }

        #endregion CONTROLS

        #region METHODS

        /// <summary>
        /// Runs one round: pick an input file, transform it, delete the log or the output depending
        /// on the outcome, and report the result. After any round that neither fails nor is
        /// cancelled, it calls itself to offer another file, so each further file adds one nested
        /// call. A failed transform ends the chain instead and shows the help message and the log
        /// button.
        /// </summary>
        private void m_Trans()
        {
            bool bEnd = false;
            bool bEscape = false;

            btnLog.Visible = false;

            try
            {
                // A fresh en-US culture on each run fixes the decimal separator to a point, both
                // for parsing the XML amounts and for formatting the output, whatever the user's
                // locale.
                _clsCultureInfoDB = new System.Globalization.CultureInfo("en-US");
                _sDecSep = _clsCultureInfoDB.NumberFormat.NumberDecimalSeparator;

                bool bOk = true;
                bool bOKh = false;
                bool bOKrr = false;

                OpenFileDialog dlgOpen = new OpenFileDialog();

                dlgOpen.Filter = "Xml files (*.xml)|*.xml";
                dlgOpen.Title = "Vstupný súbor SEPA";

                if (dlgOpen.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _sFileIn = dlgOpen.FileName;

                    // If the chosen path no longer exists, only a not-found message is shown, and
                    // the next round follows.
                    if (File.Exists(_sFileIn))
                    {
                        // The log and output files sit beside the input with .log and .txt
                        // extensions; m_Transform overwrites any existing file of either name.
                        _sFileLog = Path.ChangeExtension(_sFileIn, ".log");
                        _sFileOut = Path.ChangeExtension(_sFileIn, ".txt");

                        // bOk arrives as m_Transform's bOKtotal (statement usable, output
                        // written), bOKh says the header had no missing data and bOKrr that
                        // every entry is complete. bOk must start true, because
                        // m_Transform only ever clears that flag.
                        m_Transform(_sFileIn, _sFileOut, _sFileLog, ref bOk, ref bOKh, ref bOKrr);

                        // Only a failed transform ends the repeat loop below. A missing input file
                        // or a caught exception leaves bEnd false and so leads to another round.
                        bEnd = !bOk;

                        // A usable run deletes the log in both branches, whether or not the header
                        // or entries had missing data, so warnings about incomplete fields do not
                        // remain after a successful output.
                        if (bOk)
                        {
                            if (bOKh && bOKrr)
                            {
                                try { File.Delete(_sFileLog); }
                                catch {  }

                                _sErrMsg = "Výstupný súbor bol vytvorený:" + "\r\n" + _sFileOut;
                            }
                            else
                            {
                                try { File.Delete(_sFileLog); }
                                catch { }

                                _sErrMsg = "Výstupný súbor bol vytvorený:" + "\r\n" + _sFileOut;
                            }
                        }
                        else
                        {
                            // On failure the output file is removed and the log is kept, because
                            // the help message asks for the log together with the input.
                            try { File.Delete(_sFileOut); }
                            catch { }

                            _sErrMsg = "Výstupný súbor sa nepodarilo vytvoriť";
                        }
                    }
                    else
                    {
                        _sErrMsg = "Vstupný súbor nenájdený";
                    }

                    MessageBox.Show(_sErrMsg, this.Text);
                }
                else
                {
                    // Cancelling the dialog is the only way to leave the loop without the help
                    // message.
                    bEscape = true;
                }

                dlgOpen.Dispose();
            }
            catch (Exception ex)
            {
                // An exception in this round, including one from the dialog, is only shown. bEnd
                // stays false, so another round follows.
                MessageBox.Show(ex.Message, this.Text);
            }

            if (!bEnd)
            {
                if (!bEscape)
                {
                    m_Trans();
                }
            }
            else
            {
                // A failed transform shows the contact instructions and reveals the log button;
                // the next round waits for a new Transform click.
                m_DispMessage();
            }
        }

        /// <summary>
        /// Reads the statement file and builds the output lines, logging every problem. bOKtotal is
        /// only ever cleared here, never set, and it decides whether the lines are written. bOKh
        /// and bOKrr are set only after the Stmt element is found, and they report header and entry
        /// completeness. Missing non-fatal data is logged, but the line is still built with default
        /// values.
        /// </summary>
        private void m_Transform(
                      string sFileIn
                    , string sFileOut
                    , string sFileLog
                    , ref bool bOKtotal
                    , ref bool bOKh
                    , ref bool bOKrr
                    )
        {

            try
            {


                _sErrMsg = "";
                string sErrMsgNode = "";

                _alOutput.Clear();

                // Both files are opened before any parsing so that every later problem can be
                // logged. The finally block closes them whatever happens.
                _swLog = new StreamWriter(sFileLog, false, System.Text.Encoding.Default);
                _swOut = new StreamWriter(sFileOut, false, System.Text.Encoding.Default);

                // The first log line names the product and version with the run time; the second
                // is a dash rule of the same length.
                _sErrMsg = "Application=" + Application.ProductName + ", Version=" + Application.ProductVersion + " Time=" + DateTime.Now.ToString("dd.MM.yyyy HH.mm.ss");
                _swLog.WriteLine(_sErrMsg);
                _swLog.WriteLine("".PadRight(_sErrMsg.Length, '-'));
                // Cleared so the banner text does not count as an error in the header completeness
                // check.
                _sErrMsg = "";

                XmlDocument xInDoc = new XmlDocument();
                // With no resolver, Load does not fetch external DTDs or entities referenced by
                // the file.
                xInDoc.XmlResolver = null;
                // Malformed XML or an unreadable file throws here and lands in the outer catch,
                // which clears bOKtotal.
                xInDoc.Load(sFileIn);

                XmlNodeList xNodes = xInDoc.ChildNodes;

                XmlNode xMainNode = null;
                XmlNode xStmtNode = null;
                XmlNode xSummaryNode = null;

                if (xNodes.Count > 0)
                {
                    bool bOK = false;

                    try
                    {
                        // Only the first BkToCstmrStmt element in the document is used. If there
                        // is none, Item returns null, and the Stmt lookup below reports the
                        // failure.
                        xMainNode = xInDoc.GetElementsByTagName("BkToCstmrStmt").Item(0);
                    }
                    catch (Exception ex)
                    {
                        bOKtotal = false;
                        _sErrMsg = "!!! " + ex.Message + ": node=BkToCstmrStmt";
                        _swLog.WriteLine(_sErrMsg);
                    }

                    // The path helpers match child names by Name, which includes any prefix. They
                    // therefore find unprefixed elements of a default-namespace document but
                    // nothing in one whose elements carry a prefix.
                    xStmtNode = m_GetNodeFromPath(xMainNode, "Stmt", out sErrMsgNode);

                    // Without Stmt nothing else can be read, so this is fatal: bOKtotal is
                    // cleared, all remaining header and entry work is skipped, and bOKh and bOKrr
                    // stay false.
                    if (sErrMsgNode != "")
                    {
                        bOKtotal = false;
                        sErrMsgNode = "!!! Nenájdený element Stmt";
                        _swLog.WriteLine(sErrMsgNode);
                        _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                    }

                    if (bOKtotal)
                    {
                        // From here on _sErrMsg collects only header problems, for the bOKh check.
                        _sErrMsg = "";
                        sErrMsgNode = "";

                        // Header values are reset on each run so that a field missing in this file
                        // does not keep the previous file's value.
                        m_InitHeader(false);

                        // Every header field follows the same pattern: read the path and store the
                        // value on success, otherwise log a not-found line and append it to
                        // _sErrMsg. A missing field never stops the run.
                        string sValue = m_GetNodeValueFromPath(xMainNode, "Stmt/Acct/Id/IBAN", out sErrMsgNode);

                        if (sErrMsgNode == "")
                        {
                            _htHeader["IBAN"] = sValue;
                        }
                        else
                        {
                            sErrMsgNode = _sNotFound + "Môj IBAN".PadRight(40, ' ') + "node=" + xMainNode.Name + ",path=Stmt/Acct/Id/IBAN";
                            _swLog.WriteLine(sErrMsgNode);
                            _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                        }

                        // SWIFT comes from the servicer's BIC or, failing that, from the owner's
                        // issuer entry; it is reported only when both are absent.
                        sValue = m_GetNodeValueFromPath(xMainNode, "Stmt/Acct/Svcr/FinInstnId/BIC", out sErrMsgNode);
                        
                        if (sErrMsgNode == "")
                        {
                            _htHeader["SWIFT"] = sValue;
                        }
                        else
                        {
                            sValue = m_GetNodeValueFromPath(xMainNode, "Stmt/Acct/Ownr/Id/OrgId/Othr/Issr", out sErrMsgNode);

                            if (sErrMsgNode == "")
                            {
                                _htHeader["SWIFT"] = sValue;
                            }
                            else
                            {
                                sErrMsgNode = _sNotFound + "Môj SWIFT".PadRight(40, ' ') + "node=" + xMainNode.Name + ",path=Stmt/Acct/Svcr/FinInstnId/BIC | Stmt/Acct/Ownr/Id/OrgId/Othr/Issr";
                                _swLog.WriteLine(sErrMsgNode);
                                _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                            }
                        }

                        // The statement number prefers LglSeqNb and falls back to ElctrncSeqNb.
                        sValue = m_GetNodeValueFromPath(xMainNode, "Stmt/LglSeqNb", out sErrMsgNode);

                        if (sErrMsgNode == "")
                        {
                            _htHeader["PorCis"] = sValue;
                        }
                        else
                        {
                            sValue = m_GetNodeValueFromPath(xMainNode, "Stmt/ElctrncSeqNb", out sErrMsgNode);

                            if (sErrMsgNode == "")
                            {
                                _htHeader["PorCis"] = sValue;
                            }
                            else
                            {
                                sErrMsgNode = _sNotFound + "Číslo výpisu".PadRight(40, ' ') + "node=" + xMainNode.Name + ",path=Stmt/LglSeqNb | Stmt/ElctrncSeqNb";
                                _swLog.WriteLine(sErrMsgNode);
                                _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                            }
                        }

                        // The statement date prefers the period end FrToDt/ToDtTm and falls back
                        // to CreDtTm, so the not-found message names only the fallback path.
                        sValue = m_GetNodeValueFromPath(xMainNode, "Stmt/FrToDt/ToDtTm", out sErrMsgNode);

                        if (sErrMsgNode != "")
                        {
                            sValue = m_GetNodeValueFromPath(xMainNode, "Stmt/CreDtTm", out sErrMsgNode);
                        }

                        if (sErrMsgNode == "")
                        {
                            // XmlConvert reads the ISO 8601 date-time and converts it to local
                            // time. A value it cannot read is logged and leaves Datum null, which
                            // m_CreateHeader writes as six spaces.
                            if (sValue != "")
                            {
                                try
                                {
                                    _htHeader["Datum"] = XmlConvert.ToDateTime(sValue, XmlDateTimeSerializationMode.Local);
                                }
                                catch (Exception ex)
                                {
                                    sErrMsgNode = ex.Message + ":: m_Transform: node=" + xMainNode.Name + ",path=Stmt/FrToDt/ToDtTm | Stmt/CreDtTm (Dátum výpisu)";
                                    _swLog.WriteLine(sErrMsgNode);
                                    _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                }
                            }
                        }
                        else
                        {
                            sErrMsgNode = _sNotFound + "Dátum výpisu".PadRight(40, ' ') + "node=" + xMainNode.Name + ",path=Stmt/CreDtTm";
                            _swLog.WriteLine(sErrMsgNode);
                            _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                        }

                        // The account currency is also the fallback currency for entries whose
                        // amount has no Ccy attribute.
                        sValue = m_GetNodeValueFromPath(xMainNode, "Stmt/Acct/Ccy", out sErrMsgNode);

                        if (sErrMsgNode == "")
                        {
                            _htHeader["Mena"] = sValue;
                        }
                        else
                        {
                            sErrMsgNode = _sNotFound + "Mena môjho účtu".PadRight(40, ' ') + "node=" + xMainNode.Name + ",path=Stmt/Acct/Ccy";
                            _swLog.WriteLine(sErrMsgNode);
                            _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                        }

                        // XPath needs a prefix bound to the camt.053.001.02 namespace to match
                        // elements of a default-namespace document. A file in another namespace
                        // finds no Bal or Ntry nodes.
                        XmlNamespaceManager nsmgr = new XmlNamespaceManager(xInDoc.NameTable);

                        nsmgr.AddNamespace("bk", "urn:iso:std:iso:20022:tech:xsd:camt.053.001.02");

                        XmlNodeList balNodes = xStmtNode.SelectNodes("bk:Bal", nsmgr);

                        // At least two balances are required. With fewer, the whole balance block
                        // is reported as missing and both balances stay zero.
                        if (balNodes != null && balNodes.Count >= 2)
                        {
                            // Every balance is visited, so if two carry the same type code, the
                            // later one wins. A missing part leaves stat, znam or value empty.
                            foreach (XmlNode statusNode in balNodes)
                            {
                                string stat = "";
                                string znam = "";
                                string value = "";

                                stat = m_GetNodeValueFromPath(statusNode, "Tp/CdOrPrtry/Cd", out sErrMsgNode);

                                if (sErrMsgNode != "")
                                {
                                    sErrMsgNode = _sNotFound + "Typ stavu môjho účtu (poč., kon.)".PadRight(40, ' ') + "node=" + statusNode.Name + ",path=Tp/CdOrPrtry/Cd";
                                    _swLog.WriteLine(sErrMsgNode);
                                    _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                }

                                znam = m_GetNodeValueFromPath(statusNode, "CdtDbtInd", out sErrMsgNode);

                                if (sErrMsgNode != "")
                                {
                                    sErrMsgNode = _sNotFound + "Znam. stavu môjho účtu (kredit, debet)".PadRight(40, ' ') + "node=" + statusNode.Name + ",path=CdtDbtInd";
                                    _swLog.WriteLine(sErrMsgNode);
                                    _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                }

                                value = m_GetNodeValueFromPath(statusNode, "Amt", out sErrMsgNode);

                                if (sErrMsgNode != "")
                                {
                                    sErrMsgNode = _sNotFound + "Hodnota stavu môjho účtu".PadRight(40, ' ') + "node=" + statusNode.Name + ",path=Amt";
                                    _swLog.WriteLine(sErrMsgNode);
                                    _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                }

                                // PRCD and OPBD both fill the opening balance, and CLBD fills the
                                // closing balance; any other code, or an empty one, is ignored. A
                                // DBIT indicator negates the amount, so Amt 150.25 with DBIT is
                                // stored as -150.25.
                                switch (stat)
                                {
                                    case "PRCD":
                                    case "OPBD":
                                        {
                                            try
                                            {
                                                // An empty amount parses as zero, because
                                                // CALLAZA_m_ParseDecimal turns null or empty input
                                                // into 0.
                                                decimal dPocStav = CALLAZA_m_ParseDecimal(value);

                                                if (znam == "DBIT")
                                                {
                                                    dPocStav = dPocStav * -1;
                                                }

                                                _htHeader["PocStav"] = dPocStav;
                                            }
                                            catch (Exception ex)
                                            {
                                                sErrMsgNode = ex.Message + ":: m_Transform: node=" + statusNode.Name + ",path=Amt (Poč. stav môjho účtu)";
                                                _swLog.WriteLine(sErrMsgNode);
                                                _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                            }
                                        }
                                        break;

                                    case "CLBD":
                                        {
                                            try
                                            {
                                                decimal dKonStav = CALLAZA_m_ParseDecimal(value);

                                                if (znam == "DBIT")
                                                {
                                                    dKonStav = dKonStav * -1;
                                                }

                                                _htHeader["KonStav"] = dKonStav;
                                            }
                                            catch (Exception ex)
                                            {
                                                sErrMsgNode = ex.Message + ":: m_Transform: node=" + statusNode.Name + ",path=Amt (Kon. stav môjho účtu)";
                                                _swLog.WriteLine(sErrMsgNode);
                                                _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            sErrMsgNode = _sNotFound + "Údaje pre stavy stavu môjho účtu".PadRight(40, ' ') + "node=" + xStmtNode.Name + ",path=Bal";
                            _swLog.WriteLine(sErrMsgNode);
                            _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                        }

                        // A missing transaction summary is not an error: both totals are set to
                        // zero, and the message is cleared so it does not affect bOKh.
                        xSummaryNode = m_GetNodeFromPath(xStmtNode, "TxsSummry", out sErrMsgNode);

                        if (sErrMsgNode == "")
                        {
                            sValue = m_GetNodeValueFromPath(xSummaryNode, "TtlCdtNtries/Sum", out sErrMsgNode);

                            if (sErrMsgNode == "")
                            {
                                try
                                {
                                    _htHeader["Vklady"] = CALLAZA_m_ParseDecimal(sValue);
                                }
                                catch (Exception ex)
                                {
                                    sErrMsgNode = ex.Message + ":: m_Transform: node=" + xSummaryNode.Name + ",path=TtlCdtNtries/Sum (Vklady)";
                                    _swLog.WriteLine(sErrMsgNode);
                                    _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                }
                            }
                            else
                            {
                                sErrMsgNode = _sNotFound + "Vklady".PadRight(40, ' ') + "node=" + xSummaryNode.Name + ",path=TtlCdtNtries/Sum";
                                _swLog.WriteLine(sErrMsgNode);
                                _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                            }

                            // Debit totals are always negated, so a TtlDbtNtries sum of 300.00
                            // becomes -300.00 and the header writes it with a minus sign.
                            sValue = m_GetNodeValueFromPath(xSummaryNode, "TtlDbtNtries/Sum", out sErrMsgNode);

                            if (sErrMsgNode == "")
                            {
                                try
                                {
                                    decimal dVybery = CALLAZA_m_ParseDecimal(sValue);

                                    dVybery = dVybery * -1;

                                    _htHeader["Vybery"] = dVybery;
                                }
                                catch (Exception ex)
                                {
                                    sErrMsgNode = ex.Message + ":: m_Transform: node=" + xSummaryNode.Name + ",path=TtlDbtNtries/Sum (Výbery)";
                                    _swLog.WriteLine(sErrMsgNode);
                                    _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                }
                            }
                            else
                            {
                                sErrMsgNode = _sNotFound + "Výbery".PadRight(40, ' ') + "node=" + xSummaryNode.Name + ",path=TtlDbtNtries/Sum";
                                _swLog.WriteLine(sErrMsgNode);
                                _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                            }
                        }
                        else
                        {
                            sErrMsgNode = "";

                            _htHeader["Vklady"] = 0.00m;
                            _htHeader["Vybery"] = 0.00m;
                        }

                        // Taken before m_CreateHeader overwrites _sErrMsg. This value becomes the
                        // caller's bOKh.
                        bOKh = (_sErrMsg == "");

                        if (bOKtotal)
                        {
                            // m_CreateHeader replaces _sErrMsg with its own result. A formatting
                            // failure there is logged but does not clear bOKtotal, so the header
                            // line is then simply absent from the output.
                            m_CreateHeader(out _sErrMsg);
                        }

                        if (bOKtotal)
                        {
                            // bOKrr starts true and is combined with each entry's completeness, so
                            // a single incomplete entry clears it.
                            bOKrr = true;

                            nsmgr = new XmlNamespaceManager(xInDoc.NameTable);

                            nsmgr.AddNamespace("bk", "urn:iso:std:iso:20022:tech:xsd:camt.053.001.02");

                            // Entries are the Ntry children of Stmt, visited in document order,
                            // which is also the order of the output lines.
                            XmlNodeList rrNodes = xStmtNode.SelectNodes("bk:Ntry", nsmgr);

                            if (rrNodes != null && rrNodes.Count > 0)
                            {
                                int iCntMax = rrNodes.Count;
                                // iCnt is the 1-based entry number used in every entry log
                                // message.
                                int iCnt = 0;

                                foreach (XmlNode rrNode in rrNodes)
                                {
                                    // Restarted for each entry so that bOK below reflects only
                                    // this entry's problems.
                                    _sErrMsg = "";

                                    iCnt++;

                                    string sTyp = "";
                                    string sVal = "";
                                    string sCurrency = "";

                                    // Resetting keeps values from the previous entry out of this
                                    // one.
                                    m_InitRow(false);

                                    // An unreadable booking date is logged and stays null, which
                                    // also disables the value-date fallback below.
                                    sValue = m_GetNodeValueFromPath(rrNode, "BookgDt/Dt", out sErrMsgNode); ;

                                    if (sErrMsgNode == "")
                                    {
                                        if (sValue != "")
                                        {
                                            try
                                            {
                                                _htRow["DatumTran"] = XmlConvert.ToDateTime(sValue, XmlDateTimeSerializationMode.Local);
                                            }
                                            catch (Exception ex)
                                            {
                                                sErrMsgNode = ex.Message + ":: m_Transform: node=" + rrNode.Name + ",path=BookgDt/Dt,row=" + iCnt.ToString() + " (Dátum zúčtovania)";
                                                _swLog.WriteLine(sErrMsgNode);
                                                _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        sErrMsgNode = _sNotFound + ("Dátum zúčtovania/" + iCnt.ToString()).PadRight(40, ' ') + "node=" + rrNode.Name + ",path=BookgDt/Dt,row=" + iCnt.ToString();
                                        _swLog.WriteLine(sErrMsgNode);
                                        _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                    }

                                    sValue = m_GetNodeValueFromPath(rrNode, "ValDt/Dt", out sErrMsgNode); ;

                                    if (sErrMsgNode == "")
                                    {
                                        if (sValue != "")
                                        {
                                            try
                                            {
                                                _htRow["DatumVal"] = XmlConvert.ToDateTime(sValue, XmlDateTimeSerializationMode.Local);
                                            }
                                            catch (Exception ex)
                                            {
                                                sErrMsgNode = ex.Message + ":: m_Transform: node=" + rrNode.Name + ",path=ValDt/Dt,row=" + iCnt.ToString() + " (Dátum splatnosti)";
                                                _swLog.WriteLine(sErrMsgNode);
                                                _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                            }
                                        }
                                    }
                                    else if (_htRow["DatumTran"] != null)
                                    {
                                        // A missing value date falls back to the booking date; it
                                        // is reported only when that is missing too.
                                        _htRow["DatumVal"] = _htRow["DatumTran"];
                                    }
                                    else
                                    {
                                        sErrMsgNode = _sNotFound + ("Dátum splatnosti/" + iCnt.ToString()).PadRight(40, ' ') + "node=" + rrNode.Name + ",path=ValDt/Dt,row=" + iCnt.ToString();
                                        _swLog.WriteLine(sErrMsgNode);
                                        _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                    }

                                    // sTyp drives every later choice. DBIT negates the amount and
                                    // takes the counterparty from the creditor side; anything
                                    // else, including a missing value, takes it from the debtor
                                    // side.
                                    sTyp = m_GetNodeValueFromPath(rrNode, "CdtDbtInd", out sErrMsgNode); ;

                                    if (sErrMsgNode != "")
                                    {
                                        sErrMsgNode = _sNotFound + ("Smer transakcie (kredit, debet)/" + iCnt.ToString()).PadRight(40, ' ') + "node=" + rrNode.Name + ",path=CdtDbtInd,row=" + iCnt.ToString();
                                        _swLog.WriteLine(sErrMsgNode);
                                        _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                    }

                                    sVal = m_GetNodeValueFromPath(rrNode, "Amt", out sErrMsgNode); ;

                                    if (sErrMsgNode == "")
                                    {
                                        try
                                        {
                                            decimal dSuma = CALLAZA_m_ParseDecimal(sVal);

                                            // Example: Amt 42.10 with DBIT is stored as -42.10,
                                            // while any other indicator keeps the sign as read.
                                            if (sTyp == "DBIT")
                                            {
                                                dSuma = dSuma * -1;
                                            }

                                            _htRow["Suma"] = dSuma; ;
                                        }
                                        catch (Exception ex)
                                        {
                                            sErrMsgNode = ex.Message + ":: m_Transform: node=" + rrNode.Name + ",path=Amt,row=" + iCnt.ToString() + " (Hodnota transakcie)";
                                            _swLog.WriteLine(sErrMsgNode);
                                            _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                        }
                                    }
                                    else
                                    {
                                        sErrMsgNode = _sNotFound + ("Hodnota transakcie/" + iCnt.ToString()).PadRight(40, ' ') + "node=" + rrNode.Name + ",path=Amt,row=" + iCnt.ToString();
                                        _swLog.WriteLine(sErrMsgNode);
                                        _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                    }

                                    // The entry currency comes from the Ccy attribute of Amt. If
                                    // Amt or the attribute is missing, the lookup reports an error
                                    // and the header currency is used; an empty attribute leaves
                                    // Mena empty.
                                    sCurrency = m_GetAttributeValueFromPath(rrNode, "Amt", "Ccy", out sErrMsgNode);

                                    if (sErrMsgNode == "")
                                    {
                                        if (sCurrency != "")
                                        {
                                            _htRow["Mena"] = sCurrency;
                                        }
                                    }
                                    else
                                    {
                                        _htRow["Mena"] = _htHeader["Mena"];
                                    }

                                    // Every row repeats the statement's own IBAN, which
                                    // m_CreateRow shortens to its last ten characters.
                                    _htRow["myIBAN"] = _htHeader["IBAN"];

                                    // Counterparty IBAN, SWIFT and name each follow only the first
                                    // matching NtryDtls/TxDtls path, because the path helpers go
                                    // down the first child of each name.
                                    if (sTyp == "DBIT")
                                    {
                                        sValue = m_GetNodeValueFromPath(rrNode, "NtryDtls/TxDtls/RltdPties/CdtrAcct/Id/IBAN", out sErrMsgNode);

                                        if (sErrMsgNode == "")
                                        {
                                            _htRow["IBAN"] = sValue;
                                        }
                                        else
                                        {
                                            sErrMsgNode = _sNotFound + ("IBAN/" + iCnt.ToString()).PadRight(40, ' ') + "node=" + rrNode.Name + ",path=NtryDtls/TxDtls/RltdPties/CdtrAcct/Id/IBAN,row=" + iCnt.ToString();
                                            _swLog.WriteLine(sErrMsgNode);
                                            _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                        }
                                    }
                                    else
                                    {
                                        sValue = m_GetNodeValueFromPath(rrNode, "NtryDtls/TxDtls/RltdPties/DbtrAcct/Id/IBAN", out sErrMsgNode);

                                        if (sErrMsgNode == "")
                                        {
                                            _htRow["IBAN"] = sValue;
                                        }
                                        else
                                        {
                                            sErrMsgNode = _sNotFound + ("IBAN/" + iCnt.ToString()).PadRight(40, ' ') + "node=" + rrNode.Name + ",path=NtryDtls/TxDtls/RltdPties/DbtrAcct/Id/IBAN,row=" + iCnt.ToString();
                                            _swLog.WriteLine(sErrMsgNode);
                                            _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                        }
                                    }

                                    // SWIFT prefers the party's BICOrBEI organisation identifier
                                    // and falls back to the agent's BIC.
                                    if (sTyp == "DBIT")
                                    {
                                        sValue = m_GetNodeValueFromPath(rrNode, "NtryDtls/TxDtls/RltdPties/Cdtr/Id/OrgId/BICOrBEI", out sErrMsgNode);

                                        if (sErrMsgNode == "")
                                        {
                                            _htRow["SWIFT"] = sValue;
                                        }
                                        else
                                        {
                                            sValue = m_GetNodeValueFromPath(rrNode, "NtryDtls/TxDtls/RltdAgts/CdtrAgt/FinInstnId/BIC", out sErrMsgNode);

                                            if (sErrMsgNode == "")
                                            {
                                                _htRow["SWIFT"] = sValue;
                                            }
                                            else
                                            {
                                                sErrMsgNode = _sNotFound + ("SWIFT/" + iCnt.ToString()).PadRight(40, ' ') + "node=" + rrNode.Name + ",path=NtryDtls/TxDtls/RltdPties/Cdtr/Id/OrgId/BICOrBEI | NtryDtls/TxDtls/RltdAgts/CdtrAgt/FinInstnId/BIC,row=" + iCnt.ToString();
                                                _swLog.WriteLine(sErrMsgNode);
                                                _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        sValue = m_GetNodeValueFromPath(rrNode, "NtryDtls/TxDtls/RltdPties/Dbtr/Id/OrgId/BICOrBEI", out sErrMsgNode);

                                        if (sErrMsgNode == "")
                                        {
                                            _htRow["SWIFT"] = sValue;
                                        }
                                        else
                                        {
                                            sValue = m_GetNodeValueFromPath(rrNode, "NtryDtls/TxDtls/RltdAgts/DbtrAgt/FinInstnId/BIC", out sErrMsgNode);

                                            if (sErrMsgNode == "")
                                            {
                                                _htRow["SWIFT"] = sValue;
                                            }
                                            else
                                            {
                                                sErrMsgNode = _sNotFound + ("SWIFT/" + iCnt.ToString()).PadRight(40, ' ') + "node=" + rrNode.Name + ",path=NtryDtls/TxDtls/RltdPties/Dbtr/Id/OrgId/BICOrBEI | NtryDtls/TxDtls/RltdAgts/DbtrAgt/FinInstnId/BIC,row=" + iCnt.ToString();
                                                _swLog.WriteLine(sErrMsgNode);
                                                _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                            }
                                        }
                                    }

                                    // The name prefers the party's Nm and falls back to the
                                    // account's Nm.
                                    if (sTyp == "DBIT")
                                    {
                                        sValue = m_GetNodeValueFromPath(rrNode, "NtryDtls/TxDtls/RltdPties/Cdtr/Nm", out sErrMsgNode);

                                        if (sErrMsgNode == "")
                                        {
                                            _htRow["Nazov"] = sValue;
                                        }
                                        else
                                        {
                                            sValue = m_GetNodeValueFromPath(rrNode, "NtryDtls/TxDtls/RltdPties/CdtrAcct/Nm", out sErrMsgNode);

                                            if (sErrMsgNode == "")
                                            {
                                                _htRow["Nazov"] = sValue;
                                            }
                                            else
                                            {
                                                sErrMsgNode = _sNotFound + ("Názov/" + iCnt.ToString()).PadRight(40, ' ') + "node=" + rrNode.Name + ",path=NtryDtls/TxDtls/RltdPties/Cdtr/Nm | NtryDtls/TxDtls/RltdPties/CdtrAcct/Nm,row=" + iCnt.ToString();
                                                _swLog.WriteLine(sErrMsgNode);
                                                _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        sValue = m_GetNodeValueFromPath(rrNode, "NtryDtls/TxDtls/RltdPties/Dbtr/Nm", out sErrMsgNode);

                                        if (sErrMsgNode == "")
                                        {
                                            _htRow["Nazov"] = sValue;
                                        }
                                        else
                                        {
                                            sValue = m_GetNodeValueFromPath(rrNode, "NtryDtls/TxDtls/RltdPties/DbtrAcct/Nm", out sErrMsgNode);

                                            if (sErrMsgNode == "")
                                            {
                                                _htRow["Nazov"] = sValue;
                                            }
                                            else
                                            {
                                                sErrMsgNode = _sNotFound + ("Názov/" + iCnt.ToString()).PadRight(40, ' ') + "node=" + rrNode.Name + ",path=NtryDtls/TxDtls/RltdPties/Dbtr/Nm | NtryDtls/TxDtls/RltdPties/DbtrAcct/Nm,row=" + iCnt.ToString();
                                                _swLog.WriteLine(sErrMsgNode);
                                                _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                            }
                                        }
                                    }
                                
                                // The end-to-end reference is split on slashes and searched for VS
                                // and KS segments; a later segment of the same kind overwrites an
                                // earlier one. Example: VS123/KS0308 gives VarSym 123 and KonstSym
                                // 0308, and the whole reference also goes to Pozn3.
                                sValue = m_GetNodeValueFromPath(rrNode, "NtryDtls/TxDtls/Refs/EndToEndId", out sErrMsgNode);

                                if (sErrMsgNode == "")
                                {
                                    string[] arrValues = sValue.Split('/');

                                    for (int i = 0; i < arrValues.Length; i++)
                                    {
                                        if (arrValues[i].StartsWith("VS"))
                                        {
                                            // A bare VS or KS segment with nothing after it is
                                            // ignored, leaving the field empty.
                                            if (arrValues[i].Length > 2)
                                            {
                                                _htRow["VarSym"] = arrValues[i].Substring(2);
                                            }

                                        }
                                        else if (arrValues[i].StartsWith("KS"))
                                        {
                                            if (arrValues[i].Length > 2)
                                            {
                                                _htRow["KonstSym"] = arrValues[i].Substring(2);
                                            }
                                        }
                                    }

                                    _htRow["Pozn3"] = sValue;
                                }
                                else
                                {
                                    sErrMsgNode = _sNotFound + ("Symboly/" + iCnt.ToString()).PadRight(40, ' ') + "node=" + rrNode.Name + ",path=NtryDtls/TxDtls/Refs/EndToEndId,row=" + iCnt.ToString();
                                    _swLog.WriteLine(sErrMsgNode);
                                    _sErrMsg += (_sErrMsg == "" ? "" : "\r\n") + sErrMsgNode;
                                }

                                // Remittance text and additional info are optional: when missing,
                                // nothing is logged and they stay empty. CR LF pairs are removed
                                // from the remittance text so it stays on one output line.
                                sValue = m_GetNodeValueFromPath(rrNode, "NtryDtls/TxDtls/RmtInf/Ustrd", out sErrMsgNode); ;

                                    if (sErrMsgNode == "")
                                    {
                                        _htRow["Pozn"] = sValue.Replace("\r\n", "");
                                    }

                                    sValue = m_GetNodeValueFromPath(rrNode, "NtryDtls/TxDtls/AddtlTxInf", out sErrMsgNode); ;

                                    if (sErrMsgNode == "")
                                    {
                                        _htRow["Pozn2"] = sValue;
                                    }

                                    // bOK looks only at _sErrMsg as built for this entry, before
                                    // m_CreateRow overwrites it.
                                    bOK = (_sErrMsg == "");

                                    bOKrr = (bOKrr && bOK);

                                    // The row line is built even when the entry has missing
                                    // fields, which keep their reset defaults. A failure inside
                                    // m_CreateRow is only logged and clears neither bOKtotal nor
                                    // bOKrr.
                                    if (bOKtotal)
                                    {
                                        m_CreateRow(out _sErrMsg);
                                    }
                                }

                                // Compares the number of entries visited with the count taken
                                // before the loop. A shortfall clears bOKtotal only when all
                                // entries were complete.
                                if (bOKrr && iCnt < iCntMax)
                                {
                                    bOKtotal = false;
                                    sErrMsgNode = "!!! Nesprávny počet riadkov";
                                    _swLog.WriteLine(sErrMsgNode);
                                }
                            }
                            else
                            {
                                // A statement with no Ntry entries is fatal, so no output lines
                                // are written.
                                bOKtotal = false;
                                sErrMsgNode = "!!! Žiadne riadky";
                                _swLog.WriteLine(sErrMsgNode);
                            }
                        }

                        // The output file receives the collected lines only here, so a fatal
                        // problem found earlier leaves it without lines.
                        if (bOKtotal)
                        {
                            for (int i = 0; i < _alOutput.Count; i++)
                            {
                                _swOut.WriteLine(_alOutput[i].ToString());
                            }
                        }
                    }
                }
                else
                {
                    // Reached when the loaded document has no child nodes; the message is logged
                    // and the run fails.
                    bOKtotal = false;
                    _sErrMsg = "!!! Vstupný súbor je neplatný";
                    _swLog.WriteLine(_sErrMsg);
                }
            }

            catch (Exception ex)
            {
                // Any exception not handled above, such as one from Load, fails the whole run; its
                // message is logged and left in _sErrMsg.
                bOKtotal = false;
                _sErrMsg = ex.Message;
                _swLog.WriteLine(_sErrMsg);
            }

            finally
            {
                // Flushing and closing both writers here completes the files on disk before
                // m_Trans deletes one of them.
                _swLog.Flush();
                _swLog.Close();
                _swLog.Dispose();

                _swOut.Flush();
                _swOut.Close();
                _swOut.Dispose();
            }
        }

        /// <summary>
        /// Sets every header key to its default: empty strings for text, null for the date and zero
        /// for the four amounts. Create mode adds the keys and may run only once; reset mode
        /// overwrites them through the indexer. Both branches must list the same keys, because
        /// m_CreateHeader reads all of them with ToString or casts.
        /// </summary>
        private void m_InitHeader(bool a_bCreate)
        {
            if (a_bCreate)
            {
                _htHeader.Add("IBAN", "");
                _htHeader.Add("SWIFT", "");
                _htHeader.Add("PorCis", "");
                _htHeader.Add("Datum", null);
                _htHeader.Add("Mena", "");
                _htHeader.Add("PocStav", 0.00m);
                _htHeader.Add("KonStav", 0.00m);
                _htHeader.Add("Vklady", 0.00m);
                _htHeader.Add("Vybery", 0.00m);
            }
            else
            {
                _htHeader["IBAN"] = "";
                _htHeader["SWIFT"] = "";
                _htHeader["PorCis"] = "";
                _htHeader["Datum"] = null;
                _htHeader["Mena"] = "";
                _htHeader["PocStav"] = 0.00m;
                _htHeader["KonStav"] = 0.00m;
                _htHeader["Vklady"] = 0.00m;
                _htHeader["Vybery"] = 0.00m;
            }
        }

        /// <summary>
        /// Same pattern as m_InitHeader for the entry table. Both branches must keep the same keys,
        /// with DatumTran and DatumVal null until a date is read and Suma at zero.
        /// </summary>
        private void m_InitRow(bool a_bCreate)
        {
            if (a_bCreate)
            {
                _htRow.Add("myIBAN", "");
                _htRow.Add("IBAN", "");
                _htRow.Add("IBANx", "");
                _htRow.Add("SWIFT", "");
                _htRow.Add("DatumTran", null);
                _htRow.Add("DatumVal", null);
                _htRow.Add("Suma", 0.00m);
                _htRow.Add("Mena", "");
                _htRow.Add("VarSym", "");
                _htRow.Add("KonstSym", "");
                _htRow.Add("Nazov", "");
                _htRow.Add("Pozn", "");
                _htRow.Add("Pozn2", "");
                _htRow.Add("Pozn3", "");
            }
            else
            {
                _htRow["myIBAN"] = "";
                _htRow["IBAN"] = "";
                _htRow["IBANx"] = "";
                _htRow["SWIFT"] = "";
                _htRow["DatumTran"] = null;
                _htRow["DatumVal"] = null;
                _htRow["Suma"] = 0.00m;
                _htRow["Mena"] = "";
                _htRow["VarSym"] = "";
                _htRow["KonstSym"] = "";
                _htRow["Nazov"] = "";
                _htRow["Pozn"] = "";
                _htRow["Pozn2"] = "";
                _htRow["Pozn3"] = "";
            }
        }

        /// <summary>
        /// Builds the header line from _htHeader as fixed-width fields and appends it to _alOutput.
        /// Layout: literal 074, the last ten IBAN characters, six zeros, twenty spaces, then the
        /// opening, closing, debit and credit totals as 14 digits plus a sign each. These are
        /// followed by the statement number left-padded with zeros to three, the date as ddMMyy,
        /// currency 3, SWIFT 12 and the full IBAN 34. When every value fits, the line is 157
        /// characters long. Any exception is logged and returned in a_sErrMsg, and no line is
        /// added.
        /// </summary>
        private void m_CreateHeader(out string a_sErrMsg)
        {
            a_sErrMsg = "";

            try
            {
                decimal dValue;
                DateTime dtDatum;
                string sLine = "";
                string sValue = "";

                sValue = "074";
                sLine += sValue;

                // Padding before taking the tail keeps short values at ten characters:
                // SK0011112222333344445555 gives 3344445555, and an empty IBAN gives ten spaces.
                sValue = _htHeader["IBAN"].ToString().PadRight(10, ' ');
                sValue = sValue.Substring(sValue.Length - 10);
                sLine += sValue;

                sValue = "000000";
                sLine += sValue;

                sValue = "".PadRight(20, ' ');
                sLine += sValue;

                // Amounts become unsigned digit strings with two implied decimals, followed by a
                // separate sign. For example, -1234.5 formats as -1234.50, loses the point and the
                // minus to become 123450, and pads to 00000000123450 with sign -. PadLeft does not
                // truncate, so an amount needing more than 14 digits makes the line longer.
                dValue = (decimal)_htHeader["PocStav"];
                sValue = CALLAZA_m_TransformNumberToString(dValue, 2).Replace(_sDecSep, "");
                sValue = sValue.Replace("+", "").Replace("-", "");
                sValue = sValue.PadLeft(14, '0');
                sLine += sValue;

                // Zero counts as positive and gets +.
                sValue = (dValue < 0 ? "-" : "+");
                sLine += sValue;

                dValue = (decimal)_htHeader["KonStav"];
                sValue = CALLAZA_m_TransformNumberToString(dValue, 2).Replace(_sDecSep, "");
                sValue = sValue.Replace("+", "").Replace("-", "");
                sValue = sValue.PadLeft(14, '0');
                sLine += sValue;

                sValue = (dValue < 0 ? "-" : "+");
                sLine += sValue;

                dValue = (decimal)_htHeader["Vybery"];
                sValue = CALLAZA_m_TransformNumberToString(dValue, 2).Replace(_sDecSep, "");
                sValue = sValue.Replace("+", "").Replace("-", "");
                sValue = sValue.PadLeft(14, '0');
                sLine += sValue;

                sValue = (dValue < 0 ? "-" : "+");
                sLine += sValue;

                dValue = (decimal)_htHeader["Vklady"];
                sValue = CALLAZA_m_TransformNumberToString(dValue, 2).Replace(_sDecSep, "");
                sValue = sValue.Replace("+", "").Replace("-", "");
                sValue = sValue.PadLeft(14, '0');
                sLine += sValue;

                sValue = (dValue < 0 ? "-" : "+");
                sLine += sValue;

                // PadLeft only pads, so a statement number longer than three characters is written
                // in full, making the line longer.
                sValue = _htHeader["PorCis"].ToString().PadLeft(3, '0');
                sLine += sValue;

                // A missing statement date is written as six spaces so the fields after it keep
                // their width.
                if (_htHeader["Datum"] != null)
                {
                    dtDatum = (DateTime)_htHeader["Datum"];

                    sValue = dtDatum.ToString("ddMMyy");
                }
                else
                {
                    sValue = "      ";
                }

                sLine += sValue;

                // Text fields are padded and then cut to their width, so longer values lose
                // characters from the right.
                sValue = _htHeader["Mena"].ToString().PadRight(3, ' ').Substring(0, 3);
                sLine += sValue;

                sValue = _htHeader["SWIFT"].ToString().PadRight(12, ' ').Substring(0, 12);
                sLine += sValue;

                // The full IBAN is written here in addition to its ten-character tail near the
                // start.
                sValue = _htHeader["IBAN"].ToString().PadRight(34, ' ').Substring(0, 34);
                sLine += sValue;

                _alOutput.Add(sLine);
            }
            catch (Exception ex)
            {
                a_sErrMsg = ex.Message + ": m_CreateHeader";
                _swLog.WriteLine(a_sErrMsg);
            }
        }

        /// <summary>
        /// Builds one entry line from _htRow in the same fixed-width style as the header. Layout:
        /// literal 075, the last ten characters of the own IBAN, six zeros, the last ten of the
        /// counterparty IBAN and a four-character slice of it, and six zeros. Then come the amount
        /// as 12 digits plus sign, variable symbol 10, constant symbol 4, booking and value dates
        /// as ddMMyy, currency 3, SWIFT 12, IBAN 34, name 30, remarks 30 and 50, and the reference
        /// 50. When every value fits, the line is 287 characters. Errors are logged and returned,
        /// and no line is added.
        /// </summary>
        private void m_CreateRow(out string a_sErrMsg)
        {
            a_sErrMsg = "";

            try
            {
                string sIBAN;
                string sLine = "";
                string sValue = "";
                decimal dValue;
                DateTime dtDatum;

                sValue = "075";
                sLine += sValue;

                sValue = _htRow["myIBAN"].ToString().PadRight(10, ' ');
                sValue = sValue.Substring(sValue.Length - 10);
                sLine += sValue;

                sValue = "000000";
                sLine += sValue;

                sValue = _htRow["IBAN"].ToString().PadRight(10, ' ');
                sValue = sValue.Substring(sValue.Length - 10);
                sLine += sValue;

                sIBAN = _htRow["IBAN"].ToString();

                // Four spaces unless the counterparty IBAN starts with SK or CZ and has at least
                // eight characters; then characters five to eight are taken, so
                // SK0011112222333344445555 gives 1111.
                sValue = "    ";

                if (sIBAN.Length >= 8)
                {
                    if (sIBAN.Substring(0, 2) == "SK" || sIBAN.Substring(0, 2) == "CZ")
                    {
                        sValue = sIBAN.Substring(4, 4);
                    }
                }

                sLine += sValue;

                sValue = "000000";
                sLine += sValue;

                // Same amount encoding as the header, but 12 digits wide: -42.1 becomes
                // 000000004210 with sign -.
                dValue = (decimal)_htRow["Suma"];
                sValue = CALLAZA_m_TransformNumberToString(dValue, 2).Replace(_sDecSep, "");
                sValue = sValue.Replace("+", "").Replace("-", "");
                sValue = sValue.PadLeft(12, '0');
                sLine += sValue;

                sValue = (dValue < 0 ? "-" : "+");
                sLine += sValue;

                // Symbols are left-padded with zeros and then cut to their width from the start,
                // so VarSym 123 becomes 0000000123, and a longer symbol keeps only its first
                // characters.
                sValue = _htRow["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                sLine += sValue;

                sValue = _htRow["KonstSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                sLine += sValue;

                if (_htRow["DatumTran"] != null)
                {
                    dtDatum = (DateTime)_htRow["DatumTran"];

                    sValue = dtDatum.ToString("ddMMyy");
                }
                else
                {
                    sValue = "      ";
                }

                sLine += sValue;

                // A value date still null, because both dates were missing, is written as six
                // spaces.
                if (_htRow["DatumVal"] != null)
                {
                    dtDatum = (DateTime)_htRow["DatumVal"];

                    sValue = dtDatum.ToString("ddMMyy");
                }
                else
                { 
                    sValue = "      ";
                }

                sLine += sValue;

                sValue = _htRow["Mena"].ToString().PadRight(3, ' ').Substring(0, 3);
                sLine += sValue;

                sValue = _htRow["SWIFT"].ToString().PadRight(12, ' ').Substring(0, 12);
                sLine += sValue;

                sValue = _htRow["IBAN"].ToString().PadRight(34, ' ').Substring(0, 34);
                sLine += sValue;

                sValue = _htRow["Nazov"].ToString().PadRight(30, ' ').Substring(0, 30);
                sLine += sValue;

                sValue = _htRow["Pozn"].ToString().PadRight(30, ' ').Substring(0, 30);
                sLine += sValue;

                sValue = _htRow["Pozn2"].ToString().PadRight(50, ' ').Substring(0, 50);
                sLine += sValue;

                sValue = _htRow["Pozn3"].ToString().PadRight(50, ' ').Substring(0, 50);
                sLine += sValue;

                _alOutput.Add(sLine);

            }
            catch (Exception ex)
            {
                a_sErrMsg = ex.Message + ": m_CreateRow";
                _swLog.WriteLine(a_sErrMsg);
            }
        }

        /// <summary>
        /// Walks a slash-separated path of child element names from a_xNodeIn and returns the node
        /// at its end, or null. At each level only the first child whose Name equals the next
        /// segment is followed; if the rest of the path fails under that child, its siblings are
        /// not tried. A miss sets a_sErrMsg to a not-found text naming the node where the search
        /// stopped, so callers test a_sErrMsg rather than the result. A null a_xNodeIn is caught
        /// and reported with an empty node name.
        /// </summary>
        private XmlNode m_GetNodeFromPath(XmlNode a_xNodeIn, string a_sNodePaths, out string a_sErrMsg)
        {
            XmlNode nodeOut = null;
            a_sErrMsg = "";

            try
            {
                string sPaths = a_sNodePaths;
                string[] arrPaths = sPaths.Split('/');
                string sActNodePath = arrPaths[0];
                bool bFound = false;
                XmlNodeList nodes = a_xNodeIn.ChildNodes;

                foreach (XmlNode nodeLoop in nodes)
                {
                    if (nodeLoop.Name == sActNodePath)
                    {
                        if (arrPaths.Length == 1)
                        {
                            nodeOut = nodeLoop;
                            bFound = true;
                            break;
                        }
                        else
                        {
                            // Cuts the matched segment and its slash off the path, so with Stmt
                            // matched, Stmt/Acct/Id leaves Acct/Id for the recursive call, whose
                            // result and message become this call's.
                            sPaths = sPaths.Substring(sActNodePath.Length + 1);
                            arrPaths = sPaths.Split('/');
                            nodeOut = m_GetNodeFromPath(nodeLoop, sPaths, out a_sErrMsg);
                            bFound = true;
                            break;
                        }
                    }

                    if (bFound)
                    {
                        break;
                    }
                }

                if (!bFound)
                {
                    a_sErrMsg = "XmlPath nenájdené:: GetNodeFromPath: node=" + a_xNodeIn.Name + ",path=" + a_sNodePaths;
                }
            }
            catch (Exception ex)
            {
                a_sErrMsg = ex.Message + ":: GetNodeFromPath: node=" + (a_xNodeIn == null ? "" : a_xNodeIn.Name) + ",path=" + a_sNodePaths;
            }

            return nodeOut;
        }

        /// <summary>
        /// Same walk as m_GetNodeFromPath, but it returns the Value of the first child of the last
        /// node, which is the element's text when the element holds only text. A leaf with no child
        /// nodes throws inside the try and is reported through a_sErrMsg. On any failure the result
        /// stays an empty string.
        /// </summary>
        private string m_GetNodeValueFromPath(XmlNode a_xNodeIn, string a_sNodePaths, out string a_sErrMsg)
        {
            string sOut = "";
            a_sErrMsg = "";

            try
            {
                string sPaths = a_sNodePaths;
                string[] arrPaths = sPaths.Split('/');
                string sActNodePath = arrPaths[0];
                bool bFound = false;
                XmlNodeList nodes = a_xNodeIn.ChildNodes;

                foreach (XmlNode nodeLoop in nodes)
                {
                    if (nodeLoop.Name == sActNodePath)
                    {
                        if (arrPaths.Length == 1)
                        {
                            sOut = nodeLoop.ChildNodes[0].Value;
                            bFound = true;
                            break;
                        }
                        else
                        {
                            sPaths = sPaths.Substring(sActNodePath.Length + 1);
                            arrPaths = sPaths.Split('/');
                            sOut = m_GetNodeValueFromPath(nodeLoop, sPaths, out a_sErrMsg);
                            bFound = true;
                            break;
                        }
                    }

                    if (bFound)
                    {
                        break;
                    }
                }

                // Set only when no child matched at this level; a miss deeper down keeps the
                // message from the recursive call.
                if (!bFound)
                {
                    a_sErrMsg = "XmlPath nenájdené:: m_GetNodeValueFromPath: node=" + a_xNodeIn.Name + ",path=" + a_sNodePaths;
                }
            }
            catch (Exception ex)
            {
                a_sErrMsg = ex.Message + ":: m_GetNodeValueFromPath: node=" + a_xNodeIn.Name + ",path=" + a_sNodePaths;
            }

            return sOut;
        }

        /// <summary>
        /// Same walk, returning the named attribute of the last node. For a missing attribute the
        /// indexer gives null and the Value access throws; the catch reports it through a_sErrMsg
        /// with the attribute name and leaves the result empty.
        /// </summary>
        private string m_GetAttributeValueFromPath(XmlNode a_xNodeIn, string a_sNodePaths
            , string a_sAttribute
            , out string a_sErrMsg)
        {
            string sOut = "";
            a_sErrMsg = "";

            try
            {
                string sPaths = a_sNodePaths;
                string[] arrPaths = sPaths.Split('/');
                string sActNodePath = arrPaths[0];
                bool bFound = false;
                XmlNodeList nodes = a_xNodeIn.ChildNodes;

                foreach (XmlNode nodeLoop in nodes)
                {
                    if (nodeLoop.Name == sActNodePath)
                    {
                        if (arrPaths.Length == 1)
                        {
                            sOut = nodeLoop.Attributes[a_sAttribute].Value;
                            bFound = true;
                            break;
                        }
                        else
                        {
                            sPaths = sPaths.Substring(sActNodePath.Length + 1);
                            arrPaths = sPaths.Split('/');
                            sOut = m_GetAttributeValueFromPath(nodeLoop, sPaths, a_sAttribute, out a_sErrMsg);
                            bFound = true;
                            break;
                        }
                    }

                    if (bFound)
                    {
                        break;
                    }
                }

                if (!bFound)
                {
                    a_sErrMsg = "XmlPath nenájdené:: m_GetAttributeValueFromPath: node=" + a_xNodeIn.Name + ",path=" + a_sNodePaths + ",attr=" + a_sAttribute;
                }
            }
            catch (Exception ex)
            {
                a_sErrMsg = ex.Message + ":: m_GetAttributeValueFromPath: node=" + a_xNodeIn.Name + ",path=" + a_sNodePaths + ",attr=" + a_sAttribute;
            }

            return sOut;
        }

        #region PARSERS

        /// <summary>
        /// Selects the target type in CALLAZA_m_ParseValue; m_Transform requests only Decimal,
        /// through CALLAZA_m_ParseDecimal.
        /// </summary>
        public enum callaza_enum_Parse
        {
            Int = 0,
            DateTime = 1,
            Decimal = 2,
            Double = 3,
            Float = 4
        }

        /// <summary>
        /// Sets the current thread's culture, here the UI thread's, to _clsCultureInfoDB and leaves
        /// it set. The CurrentCulture setter rejects null, so m_Trans must have created the culture
        /// first.
        /// </summary>
        public void CALLAZA_m_SetCultureInfoDB()
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = _clsCultureInfoDB;
        }

        /// <summary>
        /// Parses a_sValue under _clsCultureInfoDB into the type chosen by a_enumParse and returns
        /// it boxed. An empty string returns null without parsing, so a caller that casts to a
        /// value type must rule that out first, as CALLAZA_m_ParseDecimal does. Any failure is
        /// rethrown as a plain Exception whose text contains the input and the target type,
        /// followed by the inner message.
        /// </summary>
        private object CALLAZA_m_ParseValue(
              string a_sValue
            , Main.callaza_enum_Parse a_enumParse)
        {
            //Returns value which was parsed 
            //from string value(a_sValue) 
            //in specific culture info
            //actual value of callaza_enum_Parse type

            string sError = string.Empty;
            IFormatProvider iFormatProvider = null;
            string sType = string.Empty;
            string sParsedValue = string.Empty;
            object oret = null;

            try
            {
                CALLAZA_m_SetCultureInfoDB();

                iFormatProvider = System.Threading.Thread.CurrentThread.CurrentCulture;
                if (a_sValue != string.Empty)
                {
                    // String.ToString with a provider returns the same string; the culture matters
                    // only in the Parse calls below.
                    sParsedValue = a_sValue.ToString(iFormatProvider);

                    switch (a_enumParse)
                    {
                        case callaza_enum_Parse.DateTime:
                            {
                                sType = callaza_enum_Parse.DateTime.ToString();

                                // A date without dots or slashes is read as yyyyMMdd digits,
                                // rebuilt as a DateTime and formatted with the current culture so
                                // that the Parse below can read it back. A shorter string throws
                                // and is reported.
                                if (sParsedValue.IndexOf(".") == -1 && sParsedValue.IndexOf("/") == -1)
                                {
                                    int iRok = int.Parse(sParsedValue.Substring(0, 4));
                                    int iMes = int.Parse(sParsedValue.Substring(4, 2));
                                    int iDen = int.Parse(sParsedValue.Substring(6, 2));

                                    sParsedValue = new DateTime(iRok, iMes, iDen).ToString();
                                }

                                oret = DateTime.Parse(sParsedValue, iFormatProvider);
                                break;
                            }
                        case callaza_enum_Parse.Decimal:
                            {
                                sType = callaza_enum_Parse.Decimal.ToString();
                                // Decimal.Parse with the default number style accepts a leading
                                // sign, thousands commas and a point under en-US, so 1,234.56
                                // parses to 1234.56.
                                oret = Decimal.Parse(sParsedValue, iFormatProvider);
                                break;
                            }
                        case callaza_enum_Parse.Double:
                            {
                                sType = callaza_enum_Parse.Double.ToString();
                                oret = Double.Parse(sParsedValue, iFormatProvider);
                                break;
                            }
                        case callaza_enum_Parse.Float:
                            {
                                sType = callaza_enum_Parse.Float.ToString();
                                oret = Single.Parse(sParsedValue, iFormatProvider);
                                break;
                            }
                        case callaza_enum_Parse.Int:
                            {
                                sType = callaza_enum_Parse.Int.ToString();
                                oret = Int32.Parse(sParsedValue, iFormatProvider);
                                break;
                            }
                        default: break;
                    }
                }
            }
            catch (Exception err)
            {
                sError = "Neplatná hodnota pre konverziu z {%par1%} na {%par2%}";
                sError = sError.Replace("%par1%", a_sValue);
                sError = sError.Replace("%par2%", sType);
                throw new Exception(sError + err.Message);
            }
            finally
            {
                iFormatProvider = null;
            }
            return oret;
        }

        /// <summary>
        /// An empty input gives a null result, and the unboxing cast then throws, which is rethrown
        /// with the prefix below.
        /// </summary>
        public DateTime CALLAZA_m_ParseDateTime(string a_sValue)
        {
            //CALLAZA_Convert another layer of CALLAZA_m_ParseValue
            //but with special parsing structure

            try
            {
                return (DateTime)this.CALLAZA_m_ParseValue(a_sValue, callaza_enum_Parse.DateTime);
            }
            catch (Exception err)
            {
                throw new Exception("CALLAZA_Bussiness :: ParseDateTime :: " + err.Message);
            }
        }

        /// <summary>
        /// Null or empty input is treated as 0, so missing amounts become zero instead of an error;
        /// other failures are rethrown with a ParseDecimal prefix.
        /// </summary>
        public decimal CALLAZA_m_ParseDecimal(string a_sValue)
        {
            //CALLAZA_Convert another layer of CALLAZA_m_ParseValue
            //but with special parsing structure

            try
            {
                if (string.IsNullOrEmpty(a_sValue))
                {
                    a_sValue = "0";
                }

                return (decimal)this.CALLAZA_m_ParseValue(a_sValue, callaza_enum_Parse.Decimal);
            }
            catch (Exception err)
            {
                throw new Exception("ParseDecimal :: " + err.Message);
            }
        }

        /// <summary>
        /// Rounds to a_dDecimals places with halves going away from zero, working on the absolute
        /// value and restoring the sign at the end. Math.Round on decimal rounds halves to even, so
        /// when the scaled value lies exactly halfway, the code rounds again after adding 0.5.
        /// Example with two decimals: 2.345 scales to 234.5, Math.Round gives 234, the difference
        /// is 0.5, so 235.0 is rounded to 235 and the result is 2.35; -2.345 gives -2.35.
        /// </summary>
        public decimal CALLAZA_m_ZaokruhliMatematicky(decimal a_dValue, int a_dDecimals)
        {
            decimal dRet = 0;
            try
            {
                decimal dValue;
                decimal dMapaMista;
                decimal dRound;

                dValue = Math.Abs(a_dValue);
                dMapaMista = (decimal)Math.Pow(10, a_dDecimals);

                dRound = Math.Round(dValue * dMapaMista);

                if (Math.Abs(dRound - (dValue * dMapaMista)) == (decimal)0.5)
                {
                    if (dRound >= 0)
                    {
                        dRound = Math.Round(dValue * dMapaMista + (decimal)0.5);
                    }
                    else
                    {
                        dRound = Math.Round(dValue * dMapaMista - (decimal)0.5);
                    }
                }

                dRet = dRound / dMapaMista;

                if (a_dValue < 0)
                {
                    dRet *= -1;
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            return dRet;
        }

        /// <summary>
        /// Formats a_dValue, rounded by CALLAZA_m_ZaokruhliMatematicky, with at least a_iDecimals
        /// digits after the separator, using the thread culture set first. A result without a
        /// separator gets one appended before zeros are padded on, so 7 becomes 7.00 and 12.5
        /// becomes 12.50. With a_iDecimals zero, the rounded text is returned as is.
        /// </summary>
        public string CALLAZA_m_TransformNumberToString(decimal a_dValue, int a_iDecimals)
        {
            CALLAZA_m_SetCultureInfoDB();

            string sVysledok = CALLAZA_m_ZaokruhliMatematicky(a_dValue, a_iDecimals).ToString();

            if (a_iDecimals != 0)
            {
                if (sVysledok.IndexOf(_sDecSep) == -1)
                    sVysledok = sVysledok + _sDecSep;

                int iDlzka = sVysledok.Length;
                int iPos = sVysledok.IndexOf(_sDecSep) + 1;
                if (iDlzka - iPos < a_iDecimals)
                {
                    // Padding to iPos plus a_iDecimals fills the missing places: for 7. iPos is 2,
                    // so padding to 4 characters gives 7.00.
                    sVysledok = sVysledok.PadRight(a_iDecimals + iPos, '0');
                }
            }

            return sVysledok;
        }

        #endregion PARSE FUNCTION

        /// <summary>
        /// Opens the current log in notepad.exe without waiting for it; a start failure is only
        /// shown in a message box.
        /// </summary>
        private void m_ViewLog()
        {
            try
            {
                System.Diagnostics.Process procEXE = new System.Diagnostics.Process();
                procEXE.StartInfo.FileName = "notepad.exe";
                procEXE.StartInfo.Arguments = _sFileLog;
                procEXE.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text);
            }
        }

        /// <summary>
        /// Shows a contact message listing the input and log file paths to send, then reveals and
        /// focuses the log button. The paths come from the last round, so this runs right after the
        /// failed transform.
        /// </summary>
        private void m_DispMessage()
        {
            string sMessage = "";

            sMessage += "Kontaktujte brileMex, spol. s r.o.:";
            sMessage += "\r\n- telefonicky na čísla +421 900 000000, +421 900 000001";
            sMessage += "\r\n                                       alebo";
            sMessage += "\r\n- e-mailom na adresu support@vendor.example pošlite súbory:";
            sMessage += "\r\n" + _sFileIn;
            sMessage += "\r\n" + _sFileLog;

            MessageBox.Show(sMessage, this.Text);

            btnLog.Visible = true;
            btnLog.Focus();
        }

        /// <summary>
        /// Opens the log, returns focus to Transform and hides the log button again until the next
        /// failed transform.
        /// </summary>
        private void btnLog_Click(object sender, EventArgs e)
        {
            m_ViewLog();

            btnTrans.Focus();
            btnLog.Visible = false;
        }

#endregion METHODS

    }
}
