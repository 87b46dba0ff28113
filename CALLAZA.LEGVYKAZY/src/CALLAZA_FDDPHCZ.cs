/*
 * Shows a VAT return form that is filled from the result tables of its parent CALLAZA_FDPDPH form
 * and recalculates dependent fields from formulas held in a table loaded by a stored procedure.
 * The constructor loads two query templates from the SQL source file. The load event copies the
 * parent's settings, fills the items and fills in the template's placeholders. Each validated
 * change on a CALLAZA_ER item runs the formulas wave by wave against a snapshot of earlier values,
 * and the snapshot is then refreshed. Buttons print document lists or start an XML export on a
 * separate thread, and closing is refused while that thread runs; the action-3 query runs just
 * before the form closes.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Resources;
using System.Data;
using System.Globalization;
using System.Threading;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base.Form;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Potomok služobnej triedy CALLAZA_Form. Predstavuje rodovú triedu pre spravovanie formulárov
    /// informačného príručného systému. Trieda obsahuje základné
    /// procedúry pre prácu s formulárom. Je určená pre aplikácie pre SAP Business One.
    /// </summary>
    public class CALLAZA_FDDPHCZ : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region Declaration

        /// <summary>
        /// Add-on reference set in the constructor; CALLAZA_p_AddOn returns it, and
        /// CALLAZA_p_Bussiness reaches the business layer through it.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn = null;

        private string callaza_i_sErrMsg = String.Empty;

        /// <summary>
        /// Template name read back from item CALLAZA_ESAB during load; it is the argument of the
        /// Ptab stored procedure and is passed to both document-list prints.
        /// </summary>
        private string callaza_i_sTemplateDPHNazovProc;

        /// <summary>
        /// Template and report directories, copied from the add-on during load and handed to
        /// CALLAZA_Vykazy by the print and XML export routines.
        /// </summary>
        private string callaza_i_TemplateDphDir = "";
        private string callaza_i_OutputFdfDir = "";
        /// <summary>
        /// Encoding name given to CALLAZA_Vykazy for the XML export; nothing in this class assigns
        /// it another value.
        /// </summary>
        private string callaza_i_sTypVystupu = "UTF8";

        /// <summary>
        /// The time stamp and the template currency are copied from the parent during load. The
        /// time stamp is also written into the query template and the print objects.
        /// </summary>
        private string callaza_i_sCasovaZnacka = "";
        private string callaza_i_sMenaSablony = "";
        /// <summary>
        /// Period dates copied from the parent during load and exposed read-only through
        /// CALLAZA_p_DatumOd and CALLAZA_p_DatumDo.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        /// <summary>
        /// Row suffix taken from the last pressed CALLAZA_BR button, or empty after a press on
        /// another button with a long enough UID.
        /// </summary>
        private string callaza_i_sRiadok = "";
        /// <summary>
        /// Holds "Y" or "N", depending on the parent's CALLAZA_p_PrepocetCM flag during load.
        /// </summary>
        private string callaza_i_sPrepocetCM = "";
        private string callaza_i_sZdanObdob = "";
        /// <summary>
        /// Decimal places set during load: the company's TotalsAccuracy setting when the parent's
        /// rounding flag is off, otherwise 2.
        /// </summary>
        private int callaza_i_iTotalsAccuracy;
        /// <summary>
        /// Form number copied from the parent; it is placed into the query template and passed to
        /// the print objects.
        /// </summary>
        private int callaza_i_iFormNumber;

        /// <summary>
        /// True while CALLAZA_m_ThreadSaveToXML runs; CALLAZA_m_FORM_CLOSE_BeforeActionTRUE refuses
        /// to close the form while it is set.
        /// </summary>
        private bool callaza_i_bThread;

        /// <summary>
        /// Snapshot of the CALLAZA_ER item values with the columns ItemUID and Value. The
        /// recalculation reads the "old" values from it, and it is rebuilt during load and after
        /// each recalculation.
        /// </summary>
        private DataTable callaza_i_dtValuesItemsOld = null;

        /// <summary>
        /// Set only when the Ptab stored procedure succeeds. After a failure it stays false, so the
        /// next load or recalculation calls the procedure again.
        /// </summary>
        private bool callaza_i_bValuesPtab;
        /// <summary>
        /// Formula rows read by the recalculation through the columns ItemIN, ItemOUT, Vzorec,
        /// IDRiadku and Subst1 to Subst5.
        /// </summary>
        private DataTable callaza_i_dtValuesPtab = null;

        /// <summary>
        /// Parent form reference; it stays null unless the parent object is exactly a
        /// CALLAZA_FDPDPH.
        /// </summary>
        private CALLAZA_FDPDPH callaza_i_clsFDPDPH = null;

        /// <summary>
        /// Query template whose placeholders are filled in stages: the add-on prefix in the
        /// constructor, the time stamp, form number and procedure name during load, and the action
        /// code on close.
        /// </summary>
        private string callaza_i_sSelectExecDPHCM = "";
        /// <summary>
        /// Query that supplies the constant data for the XML export; it is used without any
        /// placeholder replacement.
        /// </summary>
        private string callaza_i_sSelectKonstanty = "";

        #endregion
        #region Constructors

        /// <summary>
        /// Konštruktor.
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Odkaz na triedu doplnku.</param>
        /// <param name="callaza_a_sFormName">Názov formulára.</param>
        /// <param name="callaza_a_ParentObject">Referencia na parent objekt.</param>
        public CALLAZA_FDDPHCZ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The field must be set before the next two calls, because
            // CALLAZA_m_SettingFormSelects reaches the business layer through CALLAZA_p_AddOn,
            // which returns this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }
        #endregion
        #region Private Procedures

        /// <summary>
        /// Procedura nastaví objekty parent-child formulára.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                // The parent is matched by the exact full type name, so a subclass of
                // CALLAZA_FDPDPH would not be accepted and the parent reference would stay null.
                if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
                {
                    callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
                }
            }
        }

        /// <summary>
        /// Procedura nastaví selecty formulára.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // Query 1 of the form's SQL source file. Its "PrefixNamespaceAddOnCode" token becomes
            // the add-on prefix followed by the add-on code, so "P" and "X" give "PX".
            callaza_i_sSelectExecDPHCM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            // Query 2 of the same file is kept unchanged for the XML export.
            callaza_i_sSelectKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
        }
        #endregion
        #region Public Properties

        /// <summary>
        /// Vráti objekt CALLAZA_AddOn.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Vráti objekt CALLAZA_Bussiness.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // Each read goes through the add-on, so it needs callaza_i_clsAddOn to be set.
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Vráti formulár rodiča FDPDPH
        /// </summary>
        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get
            {
                return callaza_i_clsFDPDPH;
            }
        }

        /// <summary>
        /// Vráti dátum od.
        /// </summary>
        public string CALLAZA_p_DatumOd
        {
            get
            {
                return callaza_i_sDatumOd;
            }
        }

        /// <summary>
        /// Vráti dátum do.
        /// </summary>
        public string CALLAZA_p_DatumDo
        {
            get
            {
                return callaza_i_sDatumDo;
            }
        }

        /// <summary>
        /// Vráti riadok.
        /// </summary>
        public string CALLAZA_p_Riadok
        {
            get
            {
                return callaza_i_sRiadok;
            }
        }

        /// <summary>
        /// Vráti prepočet ČM.
        /// </summary>
        public string CALLAZA_p_PrepocetCM
        {
            get
            {
                return callaza_i_sPrepocetCM;
            }
        }

        /// <summary>
        /// Vráti ZdanObdobie.
        /// </summary>
        public string CALLAZA_p_ZdanObdobie
        {
            get
            {
                return callaza_i_sZdanObdob;
            }
        }

        /// <summary>
        /// Vráti Mesiac.
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            get
            {
                // Month, quarter and year come from the converted item values and are passed as
                // they are to both document-list prints.
                return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted;
            }
        }

        /// <summary>
        /// Vráti Kvartal.
        /// </summary>
        public string CALLAZA_p_Kvartal
        {
            get
            {
                return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted;
            }
        }

        /// <summary>
        /// Vráti Rok.
        /// </summary>
        public string CALLAZA_p_Rok
        {
            get
            {
                return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted;
            }
        }

        /// <summary>
        /// Vráti nazov FIRMY.
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            get
            {
                // The raw item value is returned here, not the converted one.
                return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
            }
        }

        /// <summary>
        /// Vráti adresu.
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            get
            {
                // Joins street, house number, postcode and town as "street number, postcode town".
                // For example, "S", "5", "123" and "T" give "S 5, 123 T". Empty fields keep their
                // separators, so all empty fields give " ,  ".
                return (CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ","
                        + " " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value) + " " +
                        CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
            }
        }

        /// <summary>
        /// Vráti časovú značku.
        /// </summary>
        public string CALLAZA_p_CasovaZnacka
        {
            get
            {
                return callaza_i_sCasovaZnacka;
            }
        }

        /// <summary>
        /// Vráti FormNumber.
        /// </summary>
        public int CALLAZA_p_FormNumber
        {
            get
            {
                return callaza_i_iFormNumber;
            }
        }

        /// <summary>
        /// Vráti typ sablóny.
        /// </summary>
        public string CALLAZA_p_MenaSablony
        {
            get
            {
                return callaza_i_sMenaSablony;
            }
        }

        #endregion

        #region Override Event Handlers

        /// <summary>
        /// Obslužný handler pre OnLoad event pridelený formuláru.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's own loading runs before the base handler. If it fails, the rethrown
            // exception leaves the base handler uncalled.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Obslužný handler pred zatvorením formulára.
        /// </summary>
        /// <param name="pVal">SAP ItemEvent.</param>
        /// <param name="BubbleEvent">short</param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {

            // The stored procedure is called with action code 3 just before closing. The time
            // stamp and form number were already placed into the query in CALLAZA_m_LoadForm.
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectExecDPHCM.Replace("callaza_Akcia", "3"));

            // The base handler runs only after the action-3 query has been sent.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Procedúra ktorá sa vykoná pred zavolaním override procedúry
        /// pri udalosti stlačenia tlačidla.
        /// </summary>
        /// <param name="pVal">SAP ItemEvent.</param>
        /// <param name="BubbleEvent">False prerušuje udalosť.</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The two tab buttons switch the visible pane; other UIDs fall through to the
                // CALLAZA_BR check.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                }
                // The guard on length keeps Substring from throwing on short UIDs.
                if (pVal.ItemUID.Length >= 10)
                {
                    // Substring(9) keeps the text from the "R" onward. For example, "CALLAZA_BR12"
                    // stores "R12" as the row before the child form opens.
                    if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BR")
                    {
                        // The remembered row is read back by the child form CALLAZA_FZDDPH through
                        // CALLAZA_p_Riadok, so it must be set before the form is created.
                        callaza_i_sRiadok = pVal.ItemUID.Substring(9, pVal.ItemUID.Length - 9);
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                    }
                    else
                    {
                        // UIDs shorter than ten characters skip this whole block, so they leave
                        // the remembered row unchanged.
                        callaza_i_sRiadok = "";
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box instead of being rethrown, and the finally
                // block still calls the base handler, so BubbleEvent is always assigned.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Override procedúra pre spracovanie stlačenia tlačidla na formulári.
        /// </summary>
        /// <param name="pVal">SAP ItemEvent.</param>
        /// <param name="BubbleEvent">False prerušuje udalosť.</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The print and export buttons are handled after the press has been processed. An
            // exception from the print routines propagates, and the base handler is then not
            // reached.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BZD":
                    this.CALLAZA_m_PrintZoznamDokladov();
                    break;
                case "CALLAZA_BZPD":
                    this.CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;
                case "CALLAZA_BXML":
                    // Returns as soon as the export thread has started; the export finishes in the
                    // background.
                    CALLAZA_m_SaveToXML();
                    break;

            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Every validated item is flagged as changed. Only a real change on a CALLAZA_ER line sets
        /// off the recalculation of dependent lines.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The indexer needs the validated UID to exist in the item collection.
            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            // The UID matches when "CALLAZA_ER" occurs anywhere in it, not only at its start.
            if (pVal.ItemUID.IndexOf("CALLAZA_ER", 0) > -1)
            {
                if (pVal.ItemChanged)
                {
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed by default and refused only while the export flag is set.
            BubbleEvent = true;
            try
            {
                // callaza_i_bThread is set and cleared by the export thread and read here on the
                // UI thread, with no lock around it.
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch
            {
            }
            // The base handler runs only when closing has not been refused.
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }


        #endregion Override Event Handlers 


        #region Private Procedures

        /// <summary>
        /// Procedura pre nacitanie Formulara
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // CALLAZA_p_ParentFormFDPDPH is used here before the null check further down, so
                // this form must always be opened from CALLAZA_FDPDPH or loading fails.
                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
                // The placeholders are replaced in the field itself, so later replacements in this
                // method find only the tokens that are still left.
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
                // The template currency decides the procedure name. Local currency gives "DPH_1"
                // and a visible, enabled CALLAZA_BZPD button; any other currency gives "DPHCM_1"
                // and hides and disables that button.
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                }
                DataRow cDataRow = null;

                // Both paths come from the add-on and are kept for the print and XML export
                // routines.
                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // With rounding off, the company's TotalsAccuracy setting is parsed and the
                    // XML export button is disabled. A value that is not an integer makes
                    // Int32.Parse throw, and the error is rethrown with the form name.
                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
                    {
                        string cValue = "";
                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref cValue);
                        callaza_i_iTotalsAccuracy = Int32.Parse(cValue);
                        CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                    {
                        callaza_i_iTotalsAccuracy = 2;
                    }

                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
                    {
                        callaza_i_sPrepocetCM = "N";
                    }
                    else
                    {
                        callaza_i_sPrepocetCM = "Y";
                    }

                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;
                    // The template name goes through item CALLAZA_ESAB and is then read back from
                    // it, so the stored procedure name always matches what the item shows.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    callaza_i_sZdanObdob = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;

                    // Only the first row of ResultDPH is used. Each column whose name equals an
                    // item UID sets that item's converted value, and other columns are ignored.
                    if ((CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null) && (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0))
                    {
                        cDataRow = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
                        foreach (DataColumn cColumn in cDataRow.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(cColumn.ColumnName))
                            {
                                CALLAZA_p_Items[cColumn.ColumnName].CALLAZA_p_ValueConverted = cDataRow[cColumn.ColumnName].ToString();
                            }
                        }
                        // The user name is filled only when ResultDPH has a row and the oUsers
                        // permission check passes.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_ObjectPermission("oUsers", true))
                        {
                            string cCurrentUserName = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentUserName();
                            // The user name is split at the first space into the two fields. For
                            // example, "Jan Novak" gives "Jan" and "Novak". With no space, the
                            // whole name goes into CALLAZA_EZSM and CALLAZA_EZSP is left
                            // unchanged.
                            int nPos = cCurrentUserName.IndexOf(" ");
                            if (nPos > -1)
                            {
                                CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value = cCurrentUserName.Substring(0, nPos);
                                // A trailing space leaves the surname field unchanged. For
                                // example, with "Jan " the space is at index 3, the length 4 is
                                // not greater than 4, and CALLAZA_EZSP is not written.
                                if (cCurrentUserName.Length > (nPos + 1))
                                {
                                    CALLAZA_p_Items["CALLAZA_EZSP"].CALLAZA_p_Value = cCurrentUserName.Substring(nPos + 1, cCurrentUserName.Length - (nPos + 1));
                                }
                            }
                            else
                            {
                                CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value = cCurrentUserName;
                            }
                        }
                    }
                }

                // A new snapshot table is built on each load, with string columns for the UID and
                // the value.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));
                // The snapshot is taken here, before the ResultDPH2 values below are applied. The
                // first recalculation therefore sees the ResultDPH values as the "old" ones.
                CALLAZA_m_NacitanieHodnot();

                // The formula table is loaded once; a failed load is tried again in the
                // recalculation.
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                if ((CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null) && (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0))
                {
                    // cDataRow is only the first row, but the loop walks every row of its table.
                    cDataRow = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];
                    // Each ResultDPH2 row sets item "CALLAZA_E" + Kolonka to Hodnota. Rows whose
                    // item is not on the form are skipped.
                    foreach (DataRow cRow in cDataRow.Table.Rows)
                    {
                        if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + cRow["Kolonka"].ToString()))
                        {
                            CALLAZA_p_Items["CALLAZA_E" + cRow["Kolonka"].ToString()].CALLAZA_p_ValueConverted = cRow["Hodnota"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }


        /// <summary>
        /// Procedura nacitava hodnoty zo Ptabulky
        /// </summary>
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                // The only parameter is the template name. The procedure name is built as "sp_" +
                // prefix + add-on code + "_DPH_Ptab".
                ArrayList clArrP = new ArrayList();
                clArrP.Add(callaza_a_sTemplateDPH);
                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP clsResult = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" +
                    CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", clArrP, false);
                // On error, the description is shown and the table stays unset, so the
                // recalculation skips its formula loop.
                if (!clsResult.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPtab = clsResult.CALLAZA_p_ResultTable;
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + ex.Message);
            }
        }

        /// <summary>
        /// Procedura pre vytlacenie DPH
        /// </summary>
        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                // A loading message from the language resources is shown while the report is
                // generated.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"),
                       SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy cVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // An FDF report is generated from this form instance, using the template in
                // CALLAZA_ESAB and the template and report directories.
                cVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                                            callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintDPH :: " + ex.Message);
            }
            finally
            {
                // The status bar is cleared in finally, so the message also disappears when
                // generation fails.
                CALLAZA_p_SboApplication.StatusBar.SetText("",
                        SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Procedura pre vytlacenie Zoznamu dokladov kumulativnej CM
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            CALLAZA_TlacDPHZoznamDokladov cTlac;
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"),
                       SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                // The print object receives the template, company, address, the fixed country
                // "CZ", the form number and the time stamp before the print call.
                cTlac = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
                cTlac.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                cTlac.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                cTlac.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                cTlac.CALLAZA_p_StatSablony = "CZ";
                cTlac.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                cTlac.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                // The dates, template, the Y/N conversion flag and the period values are passed
                // together with the fixed currency "CZK".
                cTlac.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie,
                                                CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "CZK", "");
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("",
                        SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }


        /// <summary>
        /// Procedura pre Zoznamu prepocitanych dokladov kumulativnej CM
        /// </summary>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            CALLAZA_TlacDPHZoznamPrepocDokladov cTlac;
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"),
                       SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                // Set up like the plain document list, except that the conversion flag is not
                // passed to this print.
                cTlac = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
                cTlac.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                cTlac.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                cTlac.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                cTlac.CALLAZA_p_StatSablony = "CZ";
                cTlac.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                cTlac.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                // Takes the same arguments as the plain list except the Y/N conversion flag, again
                // with currency "CZK".
                cTlac.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_ZdanObdobie,
                                                CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "CZK", "");
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("",
                        SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Rebuilds the snapshot from the current item values. It runs during load and at the end
        /// of each recalculation, so the next run compares against the results of this one.
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                callaza_i_dtValuesItemsOld.Clear();
                // Values are captured after switching to US culture, so the snapshot uses "."
                // decimals, matching double.Parse in the recalculation and the invariant parsing
                // in CALLAZA_m_FormulaValue.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                DataRow rowValues;
                foreach (CALLAZA_Item cItem in CALLAZA_p_Items)
                {
                    // Only CALLAZA_ER items are snapshotted, because only those take part in the
                    // recalculation. Existing rows are cleared first, so each UID appears at most
                    // once.
                    if (cItem.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_ER") > -1)
                    {
                        rowValues = callaza_i_dtValuesItemsOld.NewRow();
                        rowValues["ItemUID"] = cItem.CALLAZA_p_SboItem.UniqueID;
                        rowValues["Value"] = cItem.CALLAZA_p_ValueConverted;
                        callaza_i_dtValuesItemsOld.Rows.Add(rowValues);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + ex.Message);
            }
        }


        /// <summary>
        /// Procedura pre prepocitanie hodnot vo formulari
        /// </summary>
        /// <param name="callaza_a_sItemUID">Itemuid polozky s aktualnou zmenou</param>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // Runs the formulas in waves. Each wave takes the formula rows whose ItemIN is in
            // arToChange, in IDRiadku order. Outputs whose value changed become the next wave. For
            // example, if a change of ER10 moves ER20 from 5 to 7, the next wave runs the formulas
            // with ItemIN ER20. When a wave changes nothing and rows with an empty ItemIN exist,
            // one last wave with "" runs them, and the loop then ends.
            ArrayList arToChange = new ArrayList();
            ArrayList arChanged = new ArrayList();
            string itemUIDOut = "";
            string strFormula = string.Empty;
            string valueInOld = string.Empty;
            string valueInOldZ = string.Empty;
            string valueOutOld = string.Empty;
            double valueOut;
            bool bColumn = false;
            bool bFrozen = false;
            try
            {
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }
                if ((callaza_i_dtValuesPtab != null) && (callaza_i_dtValuesPtab.Rows.Count > 0))
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"),
                                SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    // The form is frozen while many items are written and is unfrozen after the
                    // loop or in the catch block.
                    CALLAZA_p_SboForm.Freeze(true);
                    bFrozen = true;
                    arToChange.Add(callaza_a_sItemUID);

                    while ((arToChange.Count > 0) && (!bColumn))
                    {
                        arChanged.Clear();
                        foreach (object obj in arToChange)
                        {
                            // The empty entry marks the last wave; bColumn stops the loop after
                            // that wave, whatever it changes.
                            if (obj.ToString().Equals(string.Empty))
                            {
                                bColumn = true;
                            }
                            // The filter text is built by joining the UID into quotes, and
                            // IDRiadku sets the order in which formulas on the same input run.
                            foreach (DataRow rowFormula in callaza_i_dtValuesPtab.Select("ItemIN='" + obj.ToString() + "'", "IDRiadku"))
                            {
                                itemUIDOut = rowFormula["ItemOUT"].ToString();
                                // Rows without a formula are skipped, but ItemOUT has already been
                                // read from them.
                                if (!rowFormula["Vzorec"].ToString().Equals(string.Empty))
                                {
                                    valueInOld = string.Empty;
                                    valueInOldZ = string.Empty;
                                    valueOutOld = string.Empty;
                                    if (!obj.ToString().Equals(string.Empty))
                                    {
                                        // Select(...)[0] assumes every ItemIN and ItemOUT named by
                                        // a formula has a snapshot row, which means a CALLAZA_ER
                                        // item. Any other name throws IndexOutOfRangeException
                                        // here.
                                        valueInOld = callaza_i_dtValuesItemsOld.Select("ItemUID='" + obj.ToString() + "'")[0]["Value"].ToString();
                                    }
                                    valueOutOld = callaza_i_dtValuesItemsOld.Select("ItemUID='" + itemUIDOut + "'")[0]["Value"].ToString();
                                    strFormula = rowFormula["Vzorec"].ToString();
                                    if (!obj.ToString().Equals(string.Empty))
                                    {
                                        // Longer tokens are replaced before the shorter ones they
                                        // begin with: ItemINZold, then ItemINold, then ItemINZ,
                                        // then ItemIN. Replacing "ItemIN" first would turn
                                        // "ItemINold" into the value followed by "old".
                                        if (strFormula.IndexOf("ItemINZold") > -1)
                                        {
                                            // The paired "Z" item is the input's UID with "Z"
                                            // appended, unless the UID already ends with a Z, in
                                            // which case the UID itself is used.
                                            valueInOldZ = callaza_i_dtValuesItemsOld.Select("ItemUID='" + obj.ToString() + (obj.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
                                            strFormula = strFormula.Replace("ItemINZold", CALLAZA_m_FormulaValue(valueInOldZ));
                                        }
                                        strFormula = strFormula.Replace("ItemINold", CALLAZA_m_FormulaValue(valueInOld));
                                        if (strFormula.IndexOf("ItemINZ") > -1)
                                        {
                                            strFormula = strFormula.Replace("ItemINZ", CALLAZA_m_FormulaValue(CALLAZA_p_Items[obj.ToString() + (obj.ToString().EndsWith("Z") == false ? "Z" : "")].CALLAZA_p_ValueConverted));
                                        }
                                        strFormula = strFormula.Replace("ItemIN", CALLAZA_m_FormulaValue(CALLAZA_p_Items[obj.ToString()].CALLAZA_p_ValueConverted));
                                    }
                                    // The output tokens follow the same order as the input tokens:
                                    // ItemOUTold before ItemOUT. In the last wave only these
                                    // output tokens and the Subst tokens are replaced.
                                    strFormula = strFormula.Replace("ItemOUTold", CALLAZA_m_FormulaValue(valueOutOld));
                                    strFormula = strFormula.Replace("ItemOUT", CALLAZA_m_FormulaValue(CALLAZA_p_Items[itemUIDOut].CALLAZA_p_ValueConverted));
                                    // Up to five further item names in Subst1 to Subst5 are
                                    // replaced by those items' current values.
                                    for (int i = 1; i <= 5; i++)
                                    {
                                        if (!rowFormula["Subst" + i.ToString()].ToString().Equals(string.Empty))
                                        {
                                            // The "Z" variant of a substituted name is replaced
                                            // first. Replacing the plain name first would break up the
                                            // longer "Z" token.
                                            if (strFormula.IndexOf(rowFormula["Subst" + i.ToString()].ToString() + "Z") > -1)
                                            {
                                                strFormula = strFormula.Replace(rowFormula["Subst" + i.ToString()].ToString() + "Z", CALLAZA_m_FormulaValue(CALLAZA_p_Items[rowFormula["Subst" + i.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted));
                                            }
                                            strFormula = strFormula.Replace(rowFormula["Subst" + i.ToString()].ToString(), CALLAZA_m_FormulaValue(CALLAZA_p_Items[rowFormula["Subst" + i.ToString()].ToString()].CALLAZA_p_ValueConverted));
                                        }
                                    }

                                    // The filled-in formula text is run as a query. Its first row
                                    // must have the OutValue and Message columns.
                                    DataTable dtResult = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(strFormula);
                                    // Whether the change spreads further is judged by comparing
                                    // the new result with the value the field held just before
                                    // this formula ran, not with the snapshot value of ItemOUT.
                                    double valueInOldD = double.Parse(CALLAZA_p_Items[itemUIDOut].CALLAZA_p_ValueConverted);
                                    // A result without a row leaves the output as it is.
                                    valueOut = dtResult.Rows.Count > 0 ? double.Parse(dtResult.Rows[0]["OutValue"].ToString()) : valueInOldD;
                                    // A non-empty Message is shown before OutValue is written to
                                    // the output item.
                                    if (dtResult.Rows.Count > 0)
                                    {
                                        if (!dtResult.Rows[0]["Message"].ToString().Equals(string.Empty))
                                        {
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtResult.Rows[0]["Message"].ToString(), 1, "", "", "");
                                        }

                                        // OutValue is written as the returned text; the double
                                        // parse above is used only for the change comparison.
                                        CALLAZA_p_Items[itemUIDOut].CALLAZA_p_ValueConverted = dtResult.Rows[0]["OutValue"].ToString();
                                    }
                                    // Only outputs whose number really changed go into the next
                                    // wave, so a formula that gives the same value stops the chain
                                    // there.
                                    if (valueInOldD != valueOut)
                                    {
                                        arChanged.Add(itemUIDOut);
                                    }
                                }
                            }
                        }
                        arToChange.Clear();
                        // The changed outputs become the next wave; the copy keeps the list apart
                        // from arChanged, which is cleared at the start of each wave.
                        arToChange = (ArrayList)arChanged.Clone();
                        // The last wave with "" is added only once the changes have died out, and
                        // only if rows with an empty ItemIN exist.
                        if ((arToChange.Count == 0) && (!bColumn) && (callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0))
                        {
                            arToChange.Add("");
                        }
                    }
                    // The form is unfrozen and redrawn, and the status message is cleared.
                    CALLAZA_p_SboForm.Freeze(false);
                    bFrozen = false;
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_p_SboApplication.StatusBar.SetText("",
                                SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                }
                // The snapshot is refreshed even when no formula table is available.
                CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception ex)
            {
                // The freeze is released before the exception is rethrown with the form name, so
                // the form is not left frozen.
                if (bFrozen) CALLAZA_p_SboForm.Freeze(false);
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);
            }
        }

        /// <summary>
        /// Vráti hodnotu položky pre dosadenie do vzorca; hodnota musí byť číslo.
        /// </summary>
        /// <param name="callaza_a_sValue">Hodnota položky.</param>
        private string CALLAZA_m_FormulaValue(string callaza_a_sValue)
        {
            double dValue;
            // An empty or null value is returned unchanged, so the formula token becomes empty
            // text.
            if (callaza_a_sValue == null || callaza_a_sValue.Trim().Length == 0)
            {
                return callaza_a_sValue;
            }
            // Accepts invariant float text such as "1.5" or "-2e3". Text such as "1,5", NaN or
            // infinity throws a FormatException carrying the value, which the recalculation
            // rethrows with the form name.
            if (!double.TryParse(callaza_a_sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue)
                || double.IsNaN(dValue) || double.IsInfinity(dValue))
            {
                throw new FormatException(callaza_a_sValue);
            }
            // The original text is returned, not a reformatted number, so "1e3" goes into the
            // formula as written.
            return callaza_a_sValue;
        }

        /// <summary>
        /// Procedura pre ulozenie do xml
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The export runs on its own STA thread so that the COM calls and any file dialog
                // can run on that thread. The form stays locked against closing until the thread
                // clears callaza_i_bThread.
                ThreadStart threadStart = new ThreadStart(CALLAZA_m_ThreadSaveToXML);
                // The thread is not joined; the press handler returns while the export is still
                // running.
                Thread thread = new Thread(threadStart);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
            }
        }

        /// <summary>
        /// Procedura pre ulozenie do xml v tred
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                // The flag is set as the thread's first step and cleared in finally, whether the
                // export succeeds or fails.
                callaza_i_bThread = true;
                // The constants query result is passed to the generator together with the schema.
                DataTable dtKonstData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);
                DataSet dsSchema = new DataSet();
                // The schema path is the schema directory followed by the prefix, the template
                // name from CALLAZA_ESAB and the schema extension.
                dsSchema.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                CALLAZA_Vykazy cVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                cVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                // The XML is generated from this form, the template, both directories, the schema
                // and the constant data, using the encoding set just above.
                cVykazy.CALLAZA_m_GenerujXMLFromDataSet(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir,
                                                dsSchema, dtKonstData, false);
            }
            catch (Exception ex)
            {
                // Errors are not rethrown from this thread; they are shown in a message box with
                // the business layer's cancel caption.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }

        #endregion Private Procedures
    }
}
