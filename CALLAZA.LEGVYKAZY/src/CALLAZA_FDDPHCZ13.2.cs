/*
 * Fills this form from a CALLAZA_FDPDPH parent and drives everything the user can do with it. On
 * load it copies the parent's period, template, currency settings and result tables into its items
 * and matrices, then stores a snapshot of every CALLAZA_ER value in a helper table. When such a
 * value is edited, CALLAZA_m_PrepocetHodnot follows formula rows from a stored-procedure table,
 * recomputes the items that depend on it wave by wave, and refreshes the snapshot. Buttons print
 * reports, export XML on a worker thread, or run the KH procedure in the foreground or on a worker
 * thread. SQL text is built by replacing placeholder tokens in stages across the constructor, load
 * and close, so those steps must run in that order.
 */
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using DataColumn = System.Data.DataColumn;
using DataTable = System.Data.DataTable;

namespace CALLAZA.LEGVYKAZY
{
    /**
     * Class for DPH 13.
     * 
     * Form used for creating xml file witch legislative values
     * 
     * @package    CALLAZA.LEGVYKAZY
     * @version    From 1.1.1.0
     * @access     public
     * @see        CALLAZA_Form
     */
    public partial class CALLAZA_FDDPHCZ13 : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <source>
        /// =========================================================================
        /// DECLARATION 
        /// =========================================================================
        /// </source>

        #region DECLARATION

            private string          callaza_i_sErrMsg               = string.Empty;                 //
            /// <summary>
            /// Filled in CALLAZA_m_LoadForm from the add-on's templates path and passed to every
            /// report and XML generator as the template source.
            /// </summary>
            private string          callaza_i_TemplateDphDir        = "";                               // Directory with templates
            /// <summary>
            /// Filled in CALLAZA_m_LoadForm from the add-on's reports path; the FDF print and all
            /// three XML exports write here.
            /// </summary>
            private string          callaza_i_OutputFdfDir          = "";                               // Directory for output data

            /// <summary>
            /// Handed to CALLAZA_Vykazy as its CALLAZA_p_Encoding before each XML export.
            /// </summary>
            private string          callaza_i_sTypVystupu           = "UTF8";

            /// <summary>
            /// Copied in CALLAZA_m_LoadForm, replaces the callaza_Znacka token in the DPH select,
            /// and is passed to the KH procedure and to both document-list printers.
            /// </summary>
            private string          callaza_i_sCasovaZnacka         = "";                               // Timestamp from parent form of DPH
            /// <summary>
            /// Currency of the template, copied from the parent; when it equals the add-on's local
            /// currency the DPH_1 and DPH_KH procedures are chosen, otherwise the DPHCM variants.
            /// </summary>
            private string          callaza_i_sMenaSablony          = "";
            /// <summary>
            /// Written on every item press before the action runs, and read later by the XML worker
            /// thread to decide which export to build.
            /// </summary>
            private string          callaza_i_sButtonName           = "";                               // Name of button witch was pressed

            /// <summary>
            /// Copied from the parent's CALLAZA_p_DatumOd in CALLAZA_m_LoadForm and passed as the
            /// first range argument to both document-list printers.
            /// </summary>
            private string          callaza_i_sDatumOd              = "";                               // 
            /// <summary>
            /// Copied from the parent's CALLAZA_p_DatumDo in CALLAZA_m_LoadForm and passed as the
            /// second range argument to both document-list printers.
            /// </summary>
            private string          callaza_i_sDatumDo              = "";                               //

            /// <summary>
            /// Holds the tail of the pressed CALLAZA_BR item UID, starting at index 9, so for
            /// CALLAZA_BR7 it holds "R7"; it is emptied when any other UID of ten or more
            /// characters is pressed.
            /// </summary>
            private string          callaza_i_sRiadok               = "";                               // Selected row

            private string          callaza_i_sPrepocetCM           = "";                               // Y if selected Prepocet CM, else N
            /// <summary>
            /// Copied from the parent's CALLAZA_p_ZdanObdobie and exposed through
            /// CALLAZA_p_ZdanObdobie to the document-list printers.
            /// </summary>
            private string          callaza_i_sZdanObdob            = "";

            /// <summary>
            /// Reset to true at the start of each KH run and set to false when the procedure fails,
            /// reports a blocked calculation, or throws; the synchronous KH button opens the KH
            /// form only while it stays true.
            /// </summary>
            private bool            callaza_i_bReturn               = true;                             // for springing

            /// <summary>
            /// Starts as select 1 from the SQL source file and collects token replacements in the
            /// constructor and in CALLAZA_m_LoadForm; the close handler finishes a local copy of
            /// it.
            /// </summary>
            private string          callaza_i_sSelectExecDPHCM      = "";                               // Naselectovany Select na volanie procedury DPH_13, DPHCM_13
            /// <summary>
            /// Select 2 from the SQL source file, run unchanged to get the constants table for the
            /// CALLAZA_BXML export.
            /// </summary>
            private string          callaza_i_sSelectKonstanty      = "";                               // Naselectovany Select na generovanie xml
            /// <summary>
            /// Select 3 from the SQL source file; each EVD export replaces its df_parameter1 token
            /// with "D" or "O" before running it.
            /// </summary>
            private string          callaza_i_sSelectKonstantyDPHEVD= "";                               // Naselectovany Select na generovanie xml

            private CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_i_clsAddOn       = null;                             // First Class instance - CALLAZA_AddOn
            private CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH callaza_i_clsFDPDPH    = null;                             // Class instance - CALLAZA_FDPDPH

        #endregion

        /// <source>
        /// =========================================================================
        /// CONSTRUCTION 
        /// =========================================================================
        /// </source>

        #region CONSTRUCTION

            /// <summary>
            /// Constructor
            /// Constructor for DPH_13
            /// </summary>
            /// <method>
            /// public CALLAZA_FDDPHCZ13(..)
            /// </method>
            /// <param name="callaza_a_clsAddOn" type="CALLAZA_AddOn">
            /// AddOn
            /// </param>
            /// <param name="callaza_a_sFormName" type="string">
            /// FromName
            /// </param>
            /// <param name="callaza_a_ParentObject" type="CALLAZA_FDPDPH">
            /// Parent form
            /// </param>
            public CALLAZA_FDDPHCZ13(CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
                : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
            {
                #region TRY

                    // Has to be stored before the two setting methods run, because
                    // CALLAZA_m_SettingFormSelects reaches the business object and the add-on
                    // prefix through this field.
                    callaza_i_clsAddOn = callaza_a_clsAddOn;

                    // Runs first so that the parent reference is in place before any later code
                    // reads CALLAZA_p_ParentFormFDPDPH.
                    CALLAZA_m_SettingParentForms();
                    // Loads the three select texts once per form instance; later code only applies
                    // string replacements to them.
                    CALLAZA_m_SettingFormSelects();

                #endregion
            }



            /// <summary>
            /// CALLAZA_m_SettingParentForms
            /// </summary>
            /// <method>
            /// private void CALLAZA_m_SettingParentForms();
            /// </method>
            private void CALLAZA_m_SettingParentForms()
            {
                #region TRY

                    // Matches on the full type name string, so a parent of any other type, or no
                    // parent at all, leaves callaza_i_clsFDPDPH null.
                    if ((base.CALLAZA_p_ParentObject != null) && (base.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH"))
                    {
                        this.callaza_i_clsFDPDPH             = ((CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH)base.CALLAZA_p_ParentObject);
                    }

                #endregion
            }



            /// <summary>
            /// CALLAZA_m_SettingFormSelects
            /// </summary>
            /// <method>
            /// private void CALLAZA_m_SettingFormSelects();
            /// </method>
            private void CALLAZA_m_SettingFormSelects()
            {
                #region TRY

                    // Select number 1 from the form's SQL source file becomes the template for the
                    // DPH procedure call.
                    this.callaza_i_sSelectExecDPHCM         = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
                    // Only the prefix and add-on code are known at this point; the other tokens
                    // are replaced in CALLAZA_m_LoadForm and in the close handler.
                    this.callaza_i_sSelectExecDPHCM         = this.callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
                    // Kept exactly as read; CALLAZA_m_ThreadSaveToXML runs it as is for the main
                    // XML export.
                    this.callaza_i_sSelectKonstanty         = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
                    // Keeps the df_parameter1 token, which each EVD export replaces with its own
                    // letter.
                    this.callaza_i_sSelectKonstantyDPHEVD   = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);

                #endregion
            }

        #endregion

        /// <source>
        /// =========================================================================
        /// PROPERTIES 
        /// =========================================================================
        /// </source>

        #region PROPERTIES

            /// <summary>
            /// Property: return the instance of AddOn
            /// </summary>
            public CALLAZA.LEGVYKAZY.CALLAZA_AddOn      CALLAZA_p_AddOn         { get { return callaza_i_clsAddOn; } }

            /// <summary>
            /// Property: return the instance of CALLAZA_Bussiness
            /// </summary>
            public CALLAZA.LEGVYKAZY.CALLAZA_Bussiness  CALLAZA_p_Bussiness     { get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }

            /// <summary>
            /// Property: return the instance of Parent form F
            /// </summary>
            public CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH     CALLAZA_p_ParentFormFDPDPH   { get { return this.callaza_i_clsFDPDPH; } }

            /// <summary>
            /// Property: return DatumOd
            /// </summary>
            public string                       CALLAZA_p_DatumOd       { get { return this.callaza_i_sDatumOd; } }

            /// <summary>
            /// Property: return DatumDo
            /// </summary>
            public string                       CALLAZA_p_DatumDo       { get { return this.callaza_i_sDatumDo; } }

            /// <summary>
            /// Property: return Riadok
            /// </summary>
            public string                       CALLAZA_p_Riadok        { get { return this.callaza_i_sRiadok; } }

            /// <summary>
            /// Property: return PrepocetCM
            /// </summary>
            public string                       CALLAZA_p_PrepocetCM    { get { return this.callaza_i_sPrepocetCM; } }

            /// <summary>
            /// Property: return ZdanObdobie
            /// </summary>
            public string                       CALLAZA_p_ZdanObdobie   { get { return this.callaza_i_sZdanObdob; } }

            /// <summary>
            /// Property: return Mesiac
            /// </summary>
            public string                       CALLAZA_p_Mesiac        { get { return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted; } }

            /// <summary>
            /// Property: return Kvartal
            /// </summary>
            public string                       CALLAZA_p_Kvartal       { get { return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted; } }

            /// <summary>
            /// Property: return Rok
            /// </summary>
            public string                       CALLAZA_p_Rok           { get { return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted; } }

            /// <summary>
            /// Property: return NazovFirmy
            /// </summary>
            public string                       CALLAZA_p_NazovFirmy    { get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; } } 

            /// <summary>
            /// Property: return Adresa
            /// </summary>
            public string                       CALLAZA_p_Adresa        { get { return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ", " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; } } 

            /// <summary>
            /// Property: return CasovaZnacka from parent form of DPH
            /// </summary>
            public string                       CALLAZA_p_CasovaZnacka  { get{ return this.callaza_i_sCasovaZnacka;    } }

            /// <summary>
            /// Property: return FormNumber parent form of DPH
            /// </summary>
            public int                          CALLAZA_p_FormNumber    { get{ return this.callaza_i_iFormNumber;      } }

            /// <summary>
            /// Property: return MenaSablony from parent form of DPH
            /// </summary>
            public string                       CALLAZA_p_MenaSablony   { get{ return this.callaza_i_sMenaSablony;      } }
            
            /// <summary>
            /// Property: return TemplateDPH from parent form of DPH
            /// </summary>
            public string                       CALLAZA_p_TemplateDPH   { get{ return CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value; } }

            /// <summary>
            /// Property: return Zaokruhlovanie from parent form of DPH
            /// </summary>
            public bool                         CALLAZA_p_Zaokruhlovanie { get { return this.callaza_i_bZaokruhlovanie; } }

        #endregion

        #region OVERRIDE METHODS

            /// <summary>
            /// Function for Load DPH_13.
            ///
            /// Call CALLAZA_m_LoadForm function for load form. 
            /// Call original function for this type of file.
            /// </summary>
            /// <method>
            /// protected override void CALLAZA_m_FormLoadEvent();
            /// </method>
            protected override void CALLAZA_m_FormLoadEvent()
            {
                #region TRY

                    // Runs the form's own load before the base load; with no try block here, an
                    // exception from CALLAZA_m_LoadForm means the base load never runs.
                    this.CALLAZA_m_LoadForm();

                #endregion

                #region FINALLY

                    // Base load handling comes after the items have been filled from the parent.
                    base.CALLAZA_m_FormLoadEvent();

                #endregion 
            }

            /// <summary>
            /// After the form closes, runs the DPH procedure once more with action 3, using the
            /// select that CALLAZA_m_LoadForm has already filled in.
            /// </summary>
            protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
            {
                #region TRY

                    // Works on a local copy, so the stored select keeps its callaza_Akcia token.
                    string SQLP = this.callaza_i_sSelectExecDPHCM;
                    // After loading, the select names the DPH_1 procedure; matching with the
                    // closing quote turns it into DPH_13 and cannot match a name that already
                    // reads DPH_13.
                    SQLP = SQLP.Replace(@"DPH_1""", @"DPH_13""");
                    // DPHCM_1 does not contain the text DPH_1, so these two replacements never
                    // touch each other's name.
                    SQLP = SQLP.Replace(@"DPHCM_1""", @"DPHCM_13""");
                    // The action number 3 is sent in place of the callaza_Akcia token; the table
                    // that comes back is not used.
                    SQLP = SQLP.Replace("callaza_Akcia", "3");
                    this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(SQLP);

                #endregion

                #region FINALLY

                    // There is no try block, so this base call is skipped if the query above
                    // throws.
                    base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);

                #endregion
            }

            /// <source>
            /// =========================================================================
            /// CALLAZA_m_ITEM_PRESSED
            /// =========================================================================
            /// </source>
            #region CALLAZA_m_ITEM_PRESSED_TRUE()
            /// <summary>
            /// CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE - procedura pre click na tlacidlo pred udalostou
            /// </summary>
            /// <param name="pVal">ItemEvent</param>
            /// <param name="BubbleEvent">bool</param>
            protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
            {
                #region BODY

                    // Stored before anything else so that CALLAZA_m_ThreadSaveToXML, which starts
                    // later in the after-action handler, can tell which export button was pressed.
                    this.callaza_i_sButtonName = pVal.ItemUID;

                    try
                    {
                        // The four tab buttons switch the form pane; CALLAZA_m_PrintZoznamDokladov
                        // reads this pane level to choose its filter.
                        switch (pVal.ItemUID)
                        {
                            case "CALLAZA_FDPH1":
                                this.CALLAZA_p_SboForm.PaneLevel = 1;
                                break;
                            case "CALLAZA_FDPH2":
                                this.CALLAZA_p_SboForm.PaneLevel = 2;
                                break;
                            case "CALLAZA_FDPH3":
                                this.CALLAZA_p_SboForm.PaneLevel = 3;
                                break;
                            case "CALLAZA_FDPH4":
                                this.CALLAZA_p_SboForm.PaneLevel = 4;
                                break;
                        }

                        // The length check keeps Substring(0, 10) from throwing on short UIDs; a
                        // UID shorter than ten characters leaves callaza_i_sRiadok as it was.
                        if (pVal.ItemUID.Length >= 10)
                        {
                            // Any item whose UID starts with CALLAZA_BR opens the detail form for
                            // one row.
                            if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BR")
                            {
                                // Copies from index 9, one character before the end of the
                                // ten-character prefix: CALLAZA_BR12 gives "R12".
                                this.callaza_i_sRiadok = pVal.ItemUID.Substring(9, pVal.ItemUID.Length - 9);
                                // The row text is stored before the form is created, so
                                // CALLAZA_p_Riadok already holds it when the new form receives
                                // this form as its parent.
                                this. CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                            }
                            else
                            {
                                this.callaza_i_sRiadok = "";
                            }
                        }
                    }
                    #region CATCH
                        catch (Exception e)
                        {
                            // Errors are shown to the user instead of rethrown; the finally block
                            // below still runs the base handler.
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1);
                        }
                    #endregion
                    #region FINALLY
                        finally
                        {
                            // Placed in finally so that BubbleEvent is assigned on every path, as
                            // the out parameter requires.
                            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
                        }
                    #endregion

                #endregion
            }
            #endregion



            /// <summary>
            /// CALLAZA_m_ITEM_PRESSED_FALSE - procedura pre click na tlacidlo, po udalosti.
            /// </summary>
            /// <param name="pVal"></param>
            /// <param name="BubbleEvent"></param>
            protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
            {
                #region BODY

                    // Runs after the click has been processed; the export and print buttons rely
                    // on callaza_i_sButtonName, which was set before the action.
                    switch (pVal.ItemUID)
                    {
                        // Fills the four derived header items from their source items before
                        // printing, because the print reads them from the form.
                        case "CALLAZA_BNH" :    this.CALLAZA_m_NastavHodnoty("CALLAZA_EIC2", "");
                                            this.CALLAZA_m_NastavHodnoty("CALLAZA_EDP2", "");

                                            this.CALLAZA_m_NastavHodnoty("CALLAZA_EZNMP", "");
                                            this.CALLAZA_m_NastavHodnoty("CALLAZA_EZICDE", "");

                                            // Runs only after all four CALLAZA_m_NastavHodnoty
                                            // calls above have filled their items.
                                            this.CALLAZA_m_PrintDPH();
                                            break;

                        // Prints the document list; what it includes depends on the current pane
                        // level.
                        case "CALLAZA_BZD" :    this.CALLAZA_m_PrintZoznamDokladov(); 
                                            break;

                        // Prints the list of recalculated documents; CALLAZA_m_LoadForm hides and
                        // disables this button when the template currency differs from the local
                        // currency.
                        case "CALLAZA_BZPD" :   this.CALLAZA_m_PrintZoznamPrepocDokladov(); 
                                            break;

                        // CALLAZA_ODPRR is worked out from CALLAZA_ODPR and CALLAZA_HDPO just
                        // before the XML export, which reads it from the form.
                        case "CALLAZA_BXML" :   this.CALLAZA_m_NastavHodnoty("CALLAZA_ODPRR", "");
                                            this.CALLAZA_m_SaveToXML();
                                            break;

                        // Both EVD buttons go through the same export method; the worker thread
                        // reads callaza_i_sButtonName to tell them apart.
                        case "CALLAZA_BEVDD" :
                        case "CALLAZA_BEVDO" :  this.CALLAZA_m_SaveToXML();
                                            break;

                        // Only a change to "Y" is handled: the user is asked to confirm, and
                        // unchecking the box does nothing here.
                        case "CALLAZA_HNDP" :   if(this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value == "Y")
                                            {
                                                // Button 1 is the Yes button; answering Yes zeroes
                                                // every CALLAZA_ER value.
                                                if (this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"), 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                                                {
                                                    this.CALLAZA_m_VynulujUdaje();
                                                }
                                                else
                                                {
                                                    // A No answer turns the checkbox back to "N", so the
                                                    // box never stays checked while the values are left
                                                    // unchanged.
                                                    this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value = "N";
                                                }
                                            }

                                            break;

                        case "CALLAZA_BFKH" :   
                                            // Nothing happens unless the KHDPHCZ module is
                                            // permitted.
                                            if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("KHDPHCZ", false, true))
                                            {
                                                // The CALLAZA_HGKH checkbox chooses between a worker
                                                // thread ("Y") and a run on the UI thread;
                                                // CALLAZA_m_GetValuesDphKH reads this field once
                                                // when it starts.
                                                this.callaza_i_bGenerovatVPozadi = this.CALLAZA_p_Items["CALLAZA_HGKH"].CALLAZA_p_Value == "Y" ? true : false;
                                                if (this.callaza_i_bGenerovatVPozadi)
                                                {
                                                    // Starts the KH run on a worker thread and returns
                                                    // at once; that path does not open the KH form.
                                                    this.CALLAZA_m_GetValuesDphKH0();
                                                }   
                                                else
                                                {
                                                    // Runs the KH procedure on this thread, so
                                                    // callaza_i_bReturn holds its outcome when the call
                                                    // returns.
                                                    this.CALLAZA_m_GetValuesDphKH();

                                                    if (this.callaza_i_bReturn)
                                                    {
                                                        // The KH form opens only if the procedure reported
                                                        // no error and no blocked calculation.
                                                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKHDPHCZ", this, false);
                                                    }
                                                }
                                            }
                                            break;

                        case "CALLAZA_BOKH" :
                                            // Opens the KH form straight away, without running the
                                            // KH procedure first.
                                            this.CALLAZA_m_OpenForm();
                                            break;

                    }
                    // Base handling runs after every case, whichever button was pressed.
                    base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);

                #endregion
            }

            /// <summary>
            /// Marks each validated item as changed and, for value items, starts the recalculation
            /// of the items that depend on them.
            /// </summary>
            protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
            {
                #region BODY
                // UIDs that contain CALLAZA_M are skipped, so they are neither flagged nor
                // recalculated.
                if (pVal.ItemUID.IndexOf("CALLAZA_M", 0) < 0)
                {
                    // Every other validated item is flagged as changed, even when its value is the
                    // same as before.
                    this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                    // Recalculation runs only when the UID contains CALLAZA_ER and the SBO event
                    // reports a real change; CALLAZA_m_PrepocetHodnot then refreshes the snapshot
                    // of old values.
                    if (pVal.ItemUID.IndexOf("CALLAZA_ER", 0) > -1 && pVal.ItemChanged == true)
                    {
                        this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                    }
                }
                // Called in every case, so BubbleEvent is always assigned.
                base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
                #endregion
            }

            /// <summary>
            /// Stops the form from closing while the XML worker thread is running; in this file
            /// only CALLAZA_m_ThreadSaveToXML sets that flag.
            /// </summary>
            protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
            {
                #region BODY

                    #region TRY

                    // Closing is allowed by default; only the running-thread check below can veto
                    // it.
                    BubbleEvent = true;

                    try
                    {
                        // The flag is true from the start of CALLAZA_m_ThreadSaveToXML until its
                        // finally block clears it.
                        if (this.callaza_i_bThread)
                        {
                            // With BubbleEvent false, SBO cancels the close and the base handler
                            // is not called.
                            BubbleEvent = false;
                        }
                    }
                    
                    #region CATCH

                    catch
                    { }

                    #endregion

                    #endregion

                    #region BODY

                    // The base close handling runs only when the close was not vetoed above.
                    if (BubbleEvent)
                    {
                        base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
                    }

                    #endregion

                #endregion
            }
        #endregion

        #region SAPMETHODS
        /// <source>
        /// =========================================================================
        /// SAPMETHODS 
        /// =========================================================================
        /// </source>

            /// <summary>
            /// Procedure for form load.
            ///
            /// Get DPH inforamtion and fill DPH_13.
            /// </summary>
            /// <method>
            /// public void CALLAZA_m_LoadForm();
            /// </method>
            private void CALLAZA_m_LoadForm()
            {
                #region TRY

                // Any exception is rethrown with the form and method name added, so the load
                // handler sees where it came from.
                try
                {
                    // Set Matrix menu toolbar icons false
                    this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                    // The parent's values are copied into fields first, because the token
                    // replacements and the items below depend on them.
                    this.callaza_i_iFormNumber = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                    this.callaza_i_sCasovaZnacka = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                    this.callaza_i_sMenaSablony = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
                    this.callaza_i_bZaokruhlovanie = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie;

                    // The timestamp and form number go into the DPH select here; the close handler
                    // fills in the action later.
                    this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
                    this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());

                    // A template in the local currency uses the DPH_1 procedure and shows the
                    // recalculated-documents button; any other currency uses DPHCM_1 and hides it.
                    if (this.callaza_i_sMenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                    {
                        this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                        this.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
                    }
                    else
                    {
                        this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");
                        this.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                    }

                    // Reused below for the first row of CALLAZA_p_ResultDPH and then for
                    // CALLAZA_p_ResultDPH2.
                    DataRow                 clsDataRow      = null;

                    // The template and report paths are read from the add-on once and kept for
                    // every print and export.
                    this.callaza_i_TemplateDphDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                    this.callaza_i_OutputFdfDir   = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                    if (this.CALLAZA_p_ParentFormFDPDPH != null)
                    {
                        //Nastavenie presnosti zaokruhlenia
                        if (!this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
                        {
                            string sTotalsAccuracy = "";
                            this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref sTotalsAccuracy);
                            // int.Parse throws if the setting does not hold an integer, and the
                            // catch below rethrows that error with the form name added.
                            this.callaza_i_iTotalsAccuracy = int.Parse(sTotalsAccuracy);

                            this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                        }
                        else
                        {
                            this.callaza_i_iTotalsAccuracy = 2;
                        }

                        // The parent's flag is turned into "Y" or "N", the form that the
                        // document-list printer and the KH procedure take.
                        if (!this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
                        {
                            this.callaza_i_sPrepocetCM = "N";
                        }
                        else
                        {
                            this.callaza_i_sPrepocetCM = "Y";
                        }

                        this.callaza_i_sDatumOd = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                        this.callaza_i_sDatumDo = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;

                        this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                        // The template name set on the form is also used as the procedure name for
                        // the values table and for the callaza_Sablona token.
                        this.callaza_i_sTemplateDPHNazovProc = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                        this.callaza_i_sZdanObdob = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;

                        // This is the last load-time replacement; after it, only the callaza_Akcia
                        // token is left for the close handler.
                        this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callaza_Sablona", this.callaza_i_sTemplateDPHNazovProc);

                        // Only the first row of the parent's result is used: each column whose
                        // name matches an item UID sets that item's value, and other columns are
                        // ignored.
                        if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null)
                        {
                            if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                            {
                                clsDataRow = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];

                                // Fill DPH items with procedure return tabel
                                foreach (DataColumn clsColumn in clsDataRow.Table.Columns)
                                {
                                    if (this.CALLAZA_p_Items.CALLAZA_m_Contains(clsColumn.ColumnName))
                                    {
                                        this.CALLAZA_p_Items[clsColumn.ColumnName].CALLAZA_p_ValueConverted = clsDataRow[clsColumn.ColumnName].ToString();
                                    }
                                }
                            }
                        }

                        // Turns the parent's report-kind code into the CALLAZA_ODPR, CALLAZA_ODPD
                        // and CALLAZA_HDPO settings; the rules are in CALLAZA_m_NastavHodnoty.
                        this.CALLAZA_m_NastavHodnoty("CALLAZA_ODPR", this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DruhVykazu);
                    }

                    // The snapshot table has two string columns, ItemUID and Value, which
                    // CALLAZA_m_NacitanieHodnot fills and CALLAZA_m_PrepocetHodnot queries.
                    this.callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                    this.callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(String));
                    this.callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(String));

                    // The formula table is loaded only once; after a failed load it is tried again
                    // at the next recalculation.
                    if (!this.callaza_i_bValuesPtab)
                    {
                        this.CALLAZA_m_GetValuesPtab(this.callaza_i_sTemplateDPHNazovProc);
                    }

                    // Every row of the second result sets one item: the Kolonka column is appended
                    // to CALLAZA_E to form the item UID, and the row is skipped when no such item
                    // exists.
                    if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null)
                    {
                        if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
                        {
                            clsDataRow = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];

                            foreach (DataRow clsRow in clsDataRow.Table.Rows)
                            {
                                if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + clsRow["Kolonka"].ToString()))
                                {
                                    CALLAZA_p_Items["CALLAZA_E" + clsRow["Kolonka"].ToString()].CALLAZA_p_ValueConverted = clsRow["Hodnota"].ToString();
                                }
                            }
                        }
                    }

                    // The snapshot has to be taken after all the values above are in place,
                    // otherwise the first recalculation would compare against values from before
                    // loading.
                    this.CALLAZA_m_NacitanieHodnot();

                    // The parent's CALLAZA_EOD value is compared as a whole number against a fixed
                    // threshold: below it the KH controls are hidden and the EVD matrices are
                    // filled, otherwise the fourth pane's button is hidden.
                    if (Int32.Parse(this.callaza_i_clsFDPDPH.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted) < 20160101)
                    {
                        this.CALLAZA_p_Items["CALLAZA_HGKH"].CALLAZA_p_SboItem.Visible = false;
                        this.CALLAZA_p_Items["CALLAZA_BFKH"].CALLAZA_p_SboItem.Visible = false;
                        this.CALLAZA_p_Items["CALLAZA_BOKH"].CALLAZA_p_SboItem.Visible = false;

                        if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH3 != null)
                        {
                            // Each EVD matrix is cleared and then filled from a parent table while
                            // the form is frozen; a null table leaves its matrix as it was.
                            CALLAZA_Matrix clsMatrix1 = this.CALLAZA_p_Matrixes["CALLAZA_MEVDD"];

                            // Freezing while the matrix is rebuilt avoids redrawing it row by row;
                            // it is unfrozen right after the update.
                            this.CALLAZA_p_SboForm.Freeze(true);

                            clsMatrix1.CALLAZA_m_Clear();
                            clsMatrix1.CALLAZA_m_SetMatrixFromDataTable(this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH3, true);
                            clsMatrix1.CALLAZA_m_SelectionModeAuto();
                            clsMatrix1.CALLAZA_m_Update();

                            this.CALLAZA_p_SboForm.Freeze(false);
                        }

                        if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH4 != null)
                        {
                            CALLAZA_Matrix clsMatrix2 = this.CALLAZA_p_Matrixes["CALLAZA_MEVDO"];

                            this.CALLAZA_p_SboForm.Freeze(true);

                            clsMatrix2.CALLAZA_m_Clear();
                            clsMatrix2.CALLAZA_m_SetMatrixFromDataTable(this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH4, true);
                            clsMatrix2.CALLAZA_m_SelectionModeAuto();
                            clsMatrix2.CALLAZA_m_Update();

                            this.CALLAZA_p_SboForm.Freeze(false);
                        }
                    }
                    else
                    {
                        this.CALLAZA_p_Items["CALLAZA_FDPH4"].CALLAZA_p_SboItem.Visible = false;
                    }
                }

                #endregion

                #region CATCH

                catch (Exception e)
                {
                    // Only the message is kept, with the form and method name in front of it.
                    throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm" + " :: " + e.Message);
                }

                #endregion

                #region FINALLY

                #endregion
            }



            /// <summary>
            /// Loads the formula table that CALLAZA_m_PrepocetHodnot walks through, one row for
            /// each input item, output item and SQL formula.
            /// </summary>
            private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
            {
                #region BODY

                try
                {
                    ArrayList   arrParams   = new ArrayList();

                    // The procedure takes two arguments: the template name and an empty string.
                    arrParams.Add(callaza_a_sTemplateDPH);
                    arrParams.Add("");

                    // Return tabel with values               
                    CALLAZA_ResultSP    resultSP    = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", arrParams, false);

                    // Only on success is the table stored and the flag set; on error the flag
                    // stays false, so the next recalculation tries again.
                    if (!resultSP.CALLAZA_p_IsError)
                    {
                        this.callaza_i_dtValuesPtab = resultSP.CALLAZA_p_ResultTable;
                        this.callaza_i_bValuesPtab = true;
                    }
                    else
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(resultSP.CALLAZA_p_ErrorDescription, 1);
                    }

                }

                #region CATCH

                catch (Exception e)
                {
                    throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab" + " :: " + e.Message);
                }

                #endregion

                #region FINALLY

                finally
                {

                }

                #endregion

                #endregion
            }



            /// <summary>
            /// CALLAZA_m_PrintDPH
            /// Vytlaci sablonu danoveho priznania V generatore
            /// </summary>
            /// <method>
            /// private void CALLAZA_m_PrintDPH();
            /// </method>
            private void CALLAZA_m_PrintDPH()
            {
                #region TRY

                try
                {
                    // The status bar message stays while the report is built, and the finally
                    // block clears it whether or not the print succeeds.
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    CALLAZA.LEGVYKAZY.CALLAZA_Vykazy CALLAZA_Vykazy = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                    // The CALLAZA_Vykazy object is set to save2 mode before it is asked for the
                    // FDF output.
                    CALLAZA_Vykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save2;

                    // Builds the FDF from the template in CALLAZA_ESAB, reading items from this
                    // form and writing to the reports directory.
                    CALLAZA_Vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir, "", false, false, true);

                    #endregion
                }

                #region CATCH

                catch (Exception e)
                {
                    throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintDPH" + " :: " + e.Message);
                }

                #endregion

                #region FINALLY
                finally
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                #endregion
            }

            

            /// <summary>
            /// CALLAZA_m_PrintZoznamDokladov
            /// Vytlaci sablonu Priloha C.3
            /// </summary>
            /// <method>
            /// private void CALLAZA_m_PrintZoznamDokladov();
            /// </method>
            private void CALLAZA_m_PrintZoznamDokladov()
            {
                #region TRY

                try
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    // The printer gets the template, the company name, the address in the form
                    // "street number, postcode town", the country "CZ", the form number and the
                    // timestamp before it runs.
                    CALLAZA.LEGVYKAZY.CALLAZA_TlacDPHZoznamDokladov callaza_TlacDPHZoznamDokladov = new CALLAZA.LEGVYKAZY.CALLAZA_TlacDPHZoznamDokladov(this.CALLAZA_p_Bussiness);
                    callaza_TlacDPHZoznamDokladov.CALLAZA_p_TemplateDPH     = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    callaza_TlacDPHZoznamDokladov.CALLAZA_p_NazovFirmy      = this.CALLAZA_p_NazovFirmy;
                    callaza_TlacDPHZoznamDokladov.CALLAZA_p_Adresa          = this.CALLAZA_p_Adresa;
                    callaza_TlacDPHZoznamDokladov.CALLAZA_p_StatSablony     = "CZ";
                    callaza_TlacDPHZoznamDokladov.CALLAZA_p_FormNumber      = this.callaza_i_iFormNumber;
                    callaza_TlacDPHZoznamDokladov.CALLAZA_p_CasovaZnacka    = this.callaza_i_sCasovaZnacka;
                    
                    // The pane level chooses the filter: on panes 1 to 3, and only when
                    // CALLAZA_OZDTV1 is "2", Akcia2 is a blank and Akcia3 is "E"; on pane 4 Akcia2
                    // is "E"; any other pane gives an empty Akcia2.
                    switch(this.CALLAZA_p_SboForm.PaneLevel)
                    {
                        case 1 :
                        case 2 :
                        case 3 :    // Prijem
                                    if (this.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                                    {
                                        callaza_TlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = " ";
                                        callaza_TlacDPHZoznamDokladov.CALLAZA_p_Akcia3 = "E";
                                    }
                                    break;
                        case 4 :    // Vazne prepocitane
                                    callaza_TlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = "E";
                                    break;
                        default :   callaza_TlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = "";
                                    break;
                    }


                    // Takes the date range, the procedure name, the Y/N recalculation flag, the
                    // period, month, quarter and year items, and the fixed currency code CZK.
                    callaza_TlacDPHZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM, this.CALLAZA_p_ZdanObdobie, this.CALLAZA_p_Mesiac, this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, "CZK", "");
                }

                #region CATCH

                catch (Exception e)
                {
                    throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov" + " :: " + e.Message);
                }

                #endregion

                #region FINALLY
                finally
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                #endregion
            }
            #endregion            



            /// <summary>
            /// CALLAZA_m_PrintZoznamPrepocDokladov
            /// Vytlaci sablonu Priloha C.3A
            /// </summary>
            /// <method>
            /// private void CALLAZA_m_PrintZoznamPrepocDokladov();
            /// </method>
            private void CALLAZA_m_PrintZoznamPrepocDokladov()
            {
                #region TRY

                try
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    // Set up the same way as the plain document list, except for the printer class
                    // used.
                    CALLAZA.LEGVYKAZY.CALLAZA_TlacDPHZoznamPrepocDokladov callaza_TlacDPHZoznamPrepocDokladov = new CALLAZA.LEGVYKAZY.CALLAZA_TlacDPHZoznamPrepocDokladov(this.CALLAZA_p_Bussiness);
                    callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_TemplateDPH     = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_NazovFirmy      = this.CALLAZA_p_NazovFirmy;
                    callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_Adresa          = this.CALLAZA_p_Adresa;
                    callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_StatSablony     = "CZ";
                    callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_FormNumber      = this.callaza_i_iFormNumber;
                    callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_CasovaZnacka    = this.callaza_i_sCasovaZnacka;
                    
                    // Uses the same pane-level filter rules as CALLAZA_m_PrintZoznamDokladov.
                    switch(this.CALLAZA_p_SboForm.PaneLevel)
                    {
                        case 1 :
                        case 2 :
                        case 3 :    // Prijem
                                    if (this.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                                    {
                                        callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia2 = " ";
                                        callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia3 = "E";
                                    }
                                    break;
                        case 4 :    // Vazne prepocitane
                                    callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia2 = "E";
                                    break;
                        default :   callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia2 = "";
                                    break;
                    }


                    // Unlike the plain list, this call does not pass callaza_i_sPrepocetCM.
                    callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, this.CALLAZA_p_ZdanObdobie, this.CALLAZA_p_Mesiac, this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, "CZK", "");
                }

                #region CATCH

                catch (Exception e)
                {
                    throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov" + " :: " + e.Message);
                }

                #endregion

                #region FINALLY
                finally
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                #endregion
            }
            #endregion



            /// <summary>
            /// CALLAZA_m_NacitanieHodnot
            /// Metoda nacita hodnoty z formulara a ulozi ich do pomocnej datable
            /// </summary>
            /// <method>
            /// private void CALLAZA_m_NacitanieHodnot();
            /// </method>
            private void CALLAZA_m_NacitanieHodnot()
            {
                #region TRY

                try
                {
                    // Clears the snapshot and fills it again, so it holds only the values as they
                    // are now.
                    this.callaza_i_dtValuesItemsOld.Clear();
                    // The add-on's US culture is set before the converted values are read;
                    // CALLAZA_m_PrepocetHodnot later parses these strings with double.Parse, which
                    // uses the current culture.
                    this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                    foreach (CALLAZA_Item clsItem in this.CALLAZA_p_Items)
                    {
                        // Any item whose UID contains CALLAZA_ER, anywhere in the UID, is stored
                        // as one ItemUID and Value row.
                        if (clsItem.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_ER") > -1)
                        {
                            DataRow NewRow = this.callaza_i_dtValuesItemsOld.NewRow();
                            NewRow["ItemUID"] = clsItem.CALLAZA_p_SboItem.UniqueID;
                            NewRow["Value"] = clsItem.CALLAZA_p_ValueConverted;
                            this.callaza_i_dtValuesItemsOld.Rows.Add(NewRow);
                        }
                    }

                    #endregion

                    #region CATCH

                }
                catch (Exception e)
                {
                    throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot" + " :: " + e.Message);
                }

                #endregion

                #region FINALLY

                #endregion
            }



            /// <summary>
            /// CALLAZA_m_PrepocetHodnot
            /// Ak sa zmenila hodnota nejakej hodnoty, uskutocni sa prepocet ostatnych
            /// </summary>
            /// <method>
            /// private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID);
            /// </method>
            private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
            {
                #region VAR
                // ItemINArray holds the items whose change must be passed on in the current wave;
                // NewItemINArray collects the outputs that changed and so start the next wave.
                ArrayList   ItemINArray     = new ArrayList();
                ArrayList   NewItemINArray  = new ArrayList();

                string      sItemOUT        = "";
                string      sItemINOld      = string.Empty;
                string      sItemINZOld     = string.Empty;
                string      sItemOUTOld     = string.Empty;
                double      dItemOUTNew;
                // Set once the wave for the empty input has been processed; rows with no input
                // item therefore run at most once per recalculation.
                bool        bLoop           = false;
                #endregion

                #region TRY

                try
                {
                    // Loads the formula table if it is not loaded yet; if it is still missing or
                    // empty, only the snapshot refresh at the end runs.
                    if (!this.callaza_i_bValuesPtab)
                    {
                        this.CALLAZA_m_GetValuesPtab(this.callaza_i_sTemplateDPHNazovProc);
                    }

                    if ((this.callaza_i_dtValuesPtab != null) && (this.callaza_i_dtValuesPtab.Rows.Count > 0))
                    {
                        this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                        this.CALLAZA_p_SboForm.Freeze(true);

                        // The first wave holds only the item the user edited.
                        ItemINArray.Add(callaza_a_sItemUID);

                        // For example, if A is edited and a row with input A and output B moves B
                        // from 100 to 120, B becomes the next wave's input and its rows run; the
                        // loop stops when a wave changes nothing and the empty-input rows have
                        // run.
                        while ((ItemINArray.Count > 0) && (!bLoop))
                        {
                            NewItemINArray.Clear();

                            foreach (object ItemIN in ItemINArray)
                            {
                                // An empty input means this is the final pass over the rows that
                                // have no input item.
                                if (ItemIN.ToString().Equals(string.Empty)) { bLoop = true; }

                                // The rows for this input are taken in IDRiadku order, so a later
                                // row's formula sees values set by earlier rows in the same wave.
                                DataRow[] dataRows = this.callaza_i_dtValuesPtab.Select("ItemIN='" + ItemIN.ToString() + "'", "IDRiadku");

                                foreach (DataRow dataRow in dataRows)
                                {
                                    sItemOUT = dataRow["ItemOUT"].ToString();

                                    // Rows without a formula are skipped.
                                    if (!dataRow["Vzorec"].ToString().Equals(string.Empty))
                                    {
                                        sItemINOld = string.Empty;
                                        sItemOUTOld = string.Empty;
                                        sItemINZOld = string.Empty;

                                        if (!ItemIN.ToString().Equals(string.Empty))
                                        {
                                            // Old values come from the snapshot taken before this
                                            // recalculation, not from earlier waves; a missing UID
                                            // makes the [0] index throw, and the catch below
                                            // rethrows it.
                                            sItemINOld = this.callaza_i_dtValuesItemsOld.Select("ItemUID='" + ItemIN.ToString() + "'")[0]["Value"].ToString();
                                        }

                                        sItemOUTOld = this.callaza_i_dtValuesItemsOld.Select("ItemUID='" + sItemOUT + "'")[0]["Value"].ToString();

                                        // Placeholder tokens in the formula text are replaced with
                                        // the values as text, and the result is run as SQL.
                                        string sSQLCommand = dataRow["Vzorec"].ToString();

                                        if (!ItemIN.ToString().Equals(string.Empty))
                                        {
                                            // Longer tokens are replaced before shorter ones that
                                            // begin the same way: ItemINZold, then ItemINold, then
                                            // ItemINZ, then ItemIN. Replacing ItemIN first would
                                            // break the longer tokens.
                                            if (sSQLCommand.IndexOf("ItemINZold") > -1)
                                            {
                                                // The Z item of an input is its UID with a Z
                                                // appended, unless the UID already ends in Z, in
                                                // which case the input itself is used.
                                                sItemINZOld = this.callaza_i_dtValuesItemsOld.Select("ItemUID='" + ItemIN.ToString() + (ItemIN.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
                                                sSQLCommand = sSQLCommand.Replace("ItemINZold", sItemINZOld);
                                            }

                                            sSQLCommand = sSQLCommand.Replace("ItemINold", sItemINOld);

                                            if (sSQLCommand.IndexOf("ItemINZ") > -1)
                                            {
                                                sSQLCommand = sSQLCommand.Replace("ItemINZ", this.CALLAZA_p_Items[ItemIN.ToString() + (ItemIN.ToString().EndsWith("Z") == false ? "Z" : "")].CALLAZA_p_ValueConverted);
                                            }
                                            sSQLCommand = sSQLCommand.Replace("ItemIN", this.CALLAZA_p_Items[ItemIN.ToString()].CALLAZA_p_ValueConverted);
                                        }
                                        // ItemOUTold is replaced before ItemOUT for the same
                                        // reason: ItemOUT is the start of ItemOUTold.
                                        sSQLCommand = sSQLCommand.Replace("ItemOUTold", sItemOUTOld);
                                        sSQLCommand = sSQLCommand.Replace("ItemOUT", this.CALLAZA_p_Items[sItemOUT].CALLAZA_p_ValueConverted);

                                        // Up to five extra item UIDs in columns Subst1 to Subst5
                                        // have their current values put into the formula; empty
                                        // columns are skipped.
                                        for (int callaza_I_Subst = 1; callaza_I_Subst <= 5; callaza_I_Subst++)
                                        {
                                            if (!dataRow["Subst" + callaza_I_Subst].ToString().Equals(string.Empty))
                                            {
                                                // Where the formula holds an extra UID followed by
                                                // Z, that text is replaced with the Z item's value
                                                // followed by the digit 1; this is done before the
                                                // plain UID is replaced, which would otherwise cut
                                                // the Z token apart.
                                                if (sSQLCommand.IndexOf(dataRow["Subst" + callaza_I_Subst].ToString() + "Z") > -1)
                                                {
                                                    sSQLCommand = sSQLCommand.Replace(dataRow["Subst" + callaza_I_Subst].ToString() + "Z", this.CALLAZA_p_Items[dataRow["Subst" + callaza_I_Subst].ToString() + "Z"].CALLAZA_p_ValueConverted + "1");
                                                }
                                                sSQLCommand = sSQLCommand.Replace(dataRow["Subst" + callaza_I_Subst].ToString(), this.CALLAZA_p_Items[dataRow["Subst" + callaza_I_Subst].ToString()].CALLAZA_p_ValueConverted);
                                            }
                                        }

                                        // The query is expected to return OutValue and Message
                                        // columns; if it returns no rows, the output keeps its old
                                        // value.
                                        DataTable dtResult = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSQLCommand);

                                        // The old and new values are compared as numbers, so "120"
                                        // and "120.0" count as unchanged and do not start another
                                        // wave.
                                        double dItemOUTOld = double.Parse(sItemOUTOld);
                                        dItemOUTNew        = dtResult.Rows.Count > 0 ? double.Parse(dtResult.Rows[0]["OutValue"].ToString()) : dItemOUTOld;

                                        if (dtResult.Rows.Count > 0)
                                        {
                                            // A non-empty Message is shown to the user, and the
                                            // output is still set from OutValue.
                                            if (!dtResult.Rows[0]["Message"].ToString().Equals(string.Empty))
                                            {
                                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtResult.Rows[0]["Message"].ToString(), 1);
                                            }

                                            this.CALLAZA_p_Items[sItemOUT].CALLAZA_p_ValueConverted = dtResult.Rows[0]["OutValue"].ToString();
                                        }

                                        // Only outputs whose numeric value changed are passed on
                                        // as inputs to the next wave.
                                        if (dItemOUTOld != dItemOUTNew)
                                        {
                                            NewItemINArray.Add(sItemOUT);
                                        }
                                    }
                                }
                            }
                            ItemINArray.Clear();
                            // A copy of the collected outputs becomes the next wave, because
                            // NewItemINArray is cleared at the start of every wave.
                            ItemINArray     = (ArrayList)NewItemINArray.Clone();

                            // When the changes have stopped spreading, one more wave with an empty
                            // input runs the rows that have no input item, if the table has any.
                            if (ItemINArray.Count == 0 && !bLoop && this.callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                            {
                                ItemINArray.Add("");
                            }
                        }

                        // Unfreezes and redraws the form once, after all waves, so the user does
                        // not see the values change one by one.
                        this.CALLAZA_p_SboForm.Freeze(false);
                        this.CALLAZA_p_SboForm.Update();

                        this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                    }

                    // The snapshot is refreshed after every recalculation, so the next edit
                    // compares against the values now shown.
                    this.CALLAZA_m_NacitanieHodnot();
                }

                #region CATCH

                catch (Exception e)
                {
                    throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot" + " :: " + e.Message);
                }

                #endregion

                #region FINALLY

                finally
                {

                }

                #endregion

                #endregion
            }



            /// <summary>
            /// CALLAZA_m_SaveToXML
            /// </summary>
            /// <method>
            ///
            /// </method>
            private void CALLAZA_m_SaveToXML()
            {
                #region TRY

                try
                {
                    // The export runs on a single-threaded-apartment thread and this method
                    // returns at once; the export itself reports its errors.
                    Thread thrSaveToXML = new Thread(CALLAZA_m_ThreadSaveToXML);
                    thrSaveToXML.SetApartmentState(ApartmentState.STA);
                    thrSaveToXML.Start();
                }
                #region CATCH
                catch (Exception e)
                {
                    throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML" + " :: " + e.Message);
                }
                #endregion
                #endregion
            }

            private void CALLAZA_m_ThreadSaveToXML()
            {
                #region TRY

                try
                {
                    // While this flag is set, CALLAZA_m_FORM_CLOSE_BeforeActionTRUE stops the form
                    // from closing.
                    this.callaza_i_bThread = true;
                    string sTemplate = "";
                    DataTable dtK = null;
                    DataSet ds = new DataSet();
                    CALLAZA.LEGVYKAZY.CALLAZA_Vykazy CALLAZA_Vykazy = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                    CALLAZA_Vykazy.CALLAZA_p_Encoding = this.callaza_i_sTypVystupu;

                    string korD = "";

                    // The button stored in the before-action handler chooses the export; any other
                    // button name leaves the thread with nothing to do.
                    switch (this.callaza_i_sButtonName)
                    {
                        case "CALLAZA_BXML":
                            // The main export uses select 2 for its constants and the schema file
                            // whose name comes from the CALLAZA_ESAB template.
                            dtK = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectKonstanty);
                            sTemplate = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                            // The schema path is the schema directory, followed by the add-on
                            // prefix, the template name and the schema extension; a missing file
                            // throws and is reported by the catch below.
                            ds.ReadXmlSchema(this.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + sTemplate + this.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                            CALLAZA_Vykazy.CALLAZA_m_GenerujXMLFromDataSet(this, sTemplate, this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir, ds, dtK, false);
                            break;
                        case "CALLAZA_BEVDD":
                            // The two EVD exports differ only in the letter they put in place of
                            // df_parameter1 and pass to CALLAZA_m_GenerujXMLFromDataSet2: "D" for
                            // this button and "O" for CALLAZA_BEVDO.
                            korD = "D";
                            dtK = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectKonstantyDPHEVD.Replace("df_parameter1", korD));
                            // EVD exports take their template from CALLAZA_ESABE, not
                            // CALLAZA_ESAB.
                            sTemplate = this.CALLAZA_p_Items["CALLAZA_ESABE"].CALLAZA_p_Value;
                            ds.ReadXmlSchema(this.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + sTemplate + this.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                            CALLAZA_Vykazy.CALLAZA_m_GenerujXMLFromDataSet2(this, sTemplate, this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir, ds, dtK, false, korD);
                            break;
                        case "CALLAZA_BEVDO":
                            korD = "O";
                            dtK = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectKonstantyDPHEVD.Replace("df_parameter1", korD));
                            sTemplate = this.CALLAZA_p_Items["CALLAZA_ESABE"].CALLAZA_p_Value;
                            ds.ReadXmlSchema(this.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + sTemplate + this.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                            CALLAZA_Vykazy.CALLAZA_m_GenerujXMLFromDataSet2(this, sTemplate, this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir, ds, dtK, false, korD);
                            break;
                    }
                    #endregion
                    #region CATCH
                }
                catch (Exception e)
                {
                    // Errors are shown in a message box here, because an exception left unhandled
                    // on a worker thread would end the process.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML" + " :: " + e.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                }
                #endregion
                #region FINALLY

                finally
                {
                    // Clearing the flag in finally lets the form close again even after a failed
                    // export.
                    this.callaza_i_bThread = false;
                }

                #endregion
            }



            /// <summary>
            /// CALLAZA_m_NastavHodnoty
            /// </summary>
            /// <method>
            ///
            /// </method>
            private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
            {
                // Holds the converted date text for the date cases, which is expected to have
                // eight characters.
                string sDatum = "";
                #region TRY

                try
                {
                    // Each case sets one item from others; an unknown name does nothing.
                    switch (callaza_a_sNastavit)
                    {
                        // Joins the caption of the CALLAZA_LIC label with the value of
                        // CALLAZA_EIC.
                        case "CALLAZA_EIC2" : this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_LIC"].CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                                          break;

                        case "CALLAZA_EDP2" : sDatum= this.CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_ValueConverted; 
                                          if (sDatum != "")
                                          {
                                            // Reorders eight-character text from YYYYMMDD to
                                            // DDMMYYYY; shorter non-empty text makes Substring
                                            // throw, and the catch rethrows the error with the
                                            // method name.
                                            this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = sDatum.Substring(6, 2) + sDatum.Substring(4, 2) + sDatum.Substring(0, 4);
                                          }
                                          else
                                          {
                                            this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                                          }
                                          break;

                        // When CALLAZA_HDPO is not "Y", CALLAZA_ODPR 1 gives 1 and 2 gives 3; when
                        // it is "Y", 1 gives 2 and 2 gives 4; any other CALLAZA_ODPR value leaves
                        // CALLAZA_ODPRR unchanged.
                        case "CALLAZA_ODPRR":       if (this.CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value != "Y")
                                                {
                                                    if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1") { this.CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "1"; }
                                                    if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2") { this.CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "3"; }
                                                }
                                                else
                                                {
                                                    if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1") { this.CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "2"; }
                                                    if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2") { this.CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "4"; }
                                                }
                                            break;

                        // Either name reaches the same code, which reads the code letter in
                        // callaza_a_sHodnota: B and O set CALLAZA_ODPR to 1, D and E set
                        // CALLAZA_ODPD to 1, O and E also check CALLAZA_HDPO, and any other letter
                        // changes nothing.
                        case "CALLAZA_ODPR" :
                        case "CALLAZA_HDPO" :
                                            switch(callaza_a_sHodnota)
                                            {
                                                case "B": this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = "1";
                                                            break;

                                                case "O": this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = "1";
                                                            this.CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value = "Y";
                                                            break;

                                                case "D": this.CALLAZA_p_Items["CALLAZA_ODPD"].CALLAZA_p_Value = "1";
                                                        break;

                                                case "E": this.CALLAZA_p_Items["CALLAZA_ODPD"].CALLAZA_p_Value = "1";
                                                            this.CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value = "Y";
                                                            break;

                                                default : break;
                                            }
                                            break;

                        // When CALLAZA_CZT is "F", two name parts are joined with a space; when it
                        // is "P", CALLAZA_EZN is copied; any other value clears the item.
                        case "CALLAZA_EZNMP":       if(this.CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "F")
                                                {
                                                    this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_EZM"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_EZP"].CALLAZA_p_Value;
                                                }
                                                else
                                                {
                                                    if(this.CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "P")
                                                    {
                                                        this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_EZN"].CALLAZA_p_Value;
                                                    }
                                                    else
                                                    {
                                                        this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                                                    }
                                                }
                                            break;

                        case "CALLAZA_EZICDE":
                                                // When CALLAZA_CZT is "F", the CALLAZA_EZDN date is
                                                // reordered to DDMMYYYY and CALLAZA_EZEC is
                                                // appended, and an empty date gives an empty result;
                                                // when it is "P", CALLAZA_EZIC is copied; otherwise
                                                // the item is cleared.
                                                if(this.CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "F")
                                                {
                                                    sDatum = this.CALLAZA_p_Items["CALLAZA_EZDN"].CALLAZA_p_ValueConverted;
                                                    if (sDatum != "")
                                                    {
                                                    this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = sDatum.Substring(6, 2) + sDatum.Substring(4, 2) + sDatum.Substring(0, 4);
                                                    this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value + this.CALLAZA_p_Items["CALLAZA_EZEC"].CALLAZA_p_Value;
                                                    }
                                                    else
                                                    {
                                                    this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                                                    }
                                                }
                                                else
                                                {
                                                    if(this.CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "P")
                                                    {
                                                        this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_EZIC"].CALLAZA_p_Value;
                                                    }
                                                    else
                                                    {
                                                        this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                                                    }
                                                }
                                            break;

                        default :           break;
                    }
                }

                #endregion

                #region CATCH

                catch (Exception e)
                {
                    throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty" + " :: " + e.Message);
                }

                #endregion

                #region FINALLY

                finally
                {

                }

                #endregion
            }



            /// <summary>
            /// Zeroes every value item while the form is frozen; the snapshot is not refreshed
            /// here.
            /// </summary>
            private void CALLAZA_m_VynulujUdaje()
            {
                #region TRY

                try
                {
                    this.CALLAZA_p_SboForm.Freeze(true);
                    foreach (CALLAZA_Item clsItem in this.CALLAZA_p_Items)
                    {
                        
                        // Here the match is on the prefix: only UIDs that begin with CALLAZA_ER
                        // are set to "0".
                        if (clsItem.CALLAZA_p_ItemUID.IndexOf("CALLAZA_ER", 0) == 0)
                        {
                            clsItem.CALLAZA_p_ValueConverted = "0";
                        }
                    }
                }

                #endregion

                #region CATCH

                catch (Exception e)
                {
                    throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_VynulujUdaje" + " :: " + e.Message);
                }

                #endregion

                #region FINALLY
                finally
                {
                    // Placed in finally so the form is unfrozen even if setting a value throws.
                    this.CALLAZA_p_SboForm.Freeze(false);
                }
                #endregion
            }

            /// <summary>
            /// Runs CALLAZA_m_GetValuesDphKH on a single-threaded-apartment worker thread and
            /// returns before it finishes; that method handles its own errors.
            /// </summary>
            private void CALLAZA_m_GetValuesDphKH0()
            {
                #region TRY

                try
                {
                    Thread thrGetValuesDphKH = new Thread(CALLAZA_m_GetValuesDphKH);
                    thrGetValuesDphKH.SetApartmentState(ApartmentState.STA);
                    thrGetValuesDphKH.Start();
                }
                    
                    #endregion

                #region CATCH

                    catch (Exception e)
                    {
                        throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKH0" + " :: " + e.Message);
                    }

                #endregion

                #region FINALLY
                finally
                {
                }
                #endregion
            }



            /// <summary>
            /// Runs the KH procedure for the current template and records in callaza_i_bReturn
            /// whether the result can be used.
            /// </summary>
            private void CALLAZA_m_GetValuesDphKH()
            {
                #region VAR
                // Copied once at the start because the finally block resets the field; the local
                // copy keeps the same mode for the whole run.
                bool bGenerovatVPozadi = this.callaza_i_bGenerovatVPozadi;
                #endregion

                #region TRY

                try
                {
                    string sTemplateDPHNazovProc    = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    string sPorad                   = "1";
                    this.callaza_i_bReturn = true;

                    // In the background mode the buttons that start other work are disabled until
                    // the run ends.
                    if (bGenerovatVPozadi)
                    {
                        this.CALLAZA_p_Items["CALLAZA_BOKH"].CALLAZA_p_SboItem.Enabled  = false;
                        this.CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled   = false;
                        this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled  = false;
                    }
                    if (this.callaza_i_bReturn)
                    {
                        // Naplnenie argumentov procedury Arraylist-om 
                        ArrayList   arrayParamPrvaCast      = new ArrayList();
                        // The eight arguments, in order: the template name, the timestamp, the
                        // form number, "1", an empty string, the rounding flag as Y or N, the
                        // recalculation flag, and an empty string.
                        ArrayList   arrayParamsCelkovo      = new ArrayList();

                        arrayParamPrvaCast.Add(sTemplateDPHNazovProc);

                        arrayParamsCelkovo = (ArrayList)arrayParamPrvaCast.Clone();
                        arrayParamsCelkovo.Add(this.callaza_i_sCasovaZnacka);
                        arrayParamsCelkovo.Add(this.callaza_i_iFormNumber);
                        arrayParamsCelkovo.Add(sPorad);
                        arrayParamsCelkovo.Add("");
                        arrayParamsCelkovo.Add(this.callaza_i_bZaokruhlovanie ? "Y" : "N");
                        arrayParamsCelkovo.Add(this.callaza_i_sPrepocetCM);
                        arrayParamsCelkovo.Add("");

                        // The variable that held the template name is reused for the procedure
                        // suffix: DPH_KH when the template currency equals the local currency,
                        // otherwise DPHCM_KH.
                        if (this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == this.callaza_i_sMenaSablony )
                        {
                            sTemplateDPHNazovProc = "DPH_KH";
                        }
                        else
                        {
                            sTemplateDPHNazovProc = "DPHCM_KH";
                        }
                        this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKH_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                        // Call procedure for return values
                        CALLAZA_ResultSP                resultSP            = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + sTemplateDPHNazovProc, arrayParamsCelkovo, false);

                        if (!resultSP.CALLAZA_p_IsError)
                        {
                            // A blocked calculation is reported only when the result has the
                            // VYPOCET_BLOKOVANY column and at least one row where it equals 1.
                            if (resultSP.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY"))
                            {
                                if (resultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                                {
                                    DataRow[] dataRows = resultSP.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1");

                                    if (dataRows.Length > 0)
                                    {
                                        this.callaza_i_bReturn = false;

                                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKH_01_01"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A procedure error also clears callaza_i_bReturn, so the synchronous
                            // path does not open the KH form.
                            this.callaza_i_bReturn = false;

                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(resultSP.CALLAZA_p_ErrorDescription, 1);
                        }

                        // When run in the background, the buttons are enabled again and a
                        // completion message is shown; CALLAZA_BFKH is enabled too, though it was
                        // not disabled above.
                        if (bGenerovatVPozadi)
                        {
                            this.CALLAZA_p_Items["CALLAZA_BOKH"].CALLAZA_p_SboItem.Enabled  = true;
                            this.CALLAZA_p_Items["CALLAZA_BFKH"].CALLAZA_p_SboItem.Enabled  = true;
                            this.CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled   = true;
                            this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled  = true;

                            this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKH_03"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                        }
                    }
                }

                #endregion

                #region CATCH

                    catch (Exception e)
                    {
                        this.callaza_i_bReturn = false;

                        // In the background mode, an error whose message contains "Invalid Form"
                        // is not shown; the form object is passed to CALLAZA_m_FormNull instead.
                        // Every other error is shown to the user.
                        if (e.Message.IndexOf("Invalid Form") < 0 || !bGenerovatVPozadi)
                        {
                            this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKH: " + e.Message, 1); 
                        }
                        else
                        {
                            this.CALLAZA_p_Bussiness.CALLAZA_m_FormNull(this.CALLAZA_p_SboForm);
                        }
                    }
                #endregion

                #region FINALLY
                finally
                {
                    // The mode flag is reset after every run, so the next press reads the checkbox
                    // again.
                    callaza_i_bGenerovatVPozadi = false;
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                #endregion
            }

            

            /// <summary>
            /// CALLAZA_m_OpenForm
            /// </summary>
            /// <method>
            ///
            /// </method>
            private void CALLAZA_m_OpenForm()
            {
                #region TRY

                try
                {
                    // Opens the KH form with this form as its parent, without running the
                    // procedure first.
                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKHDPHCZ", this, false);
                }

                #endregion

                #region CATCH

                catch (Exception e)
                {
                    throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OpenForm" + " :: " + e.Message);
                }

                #endregion
            }
        #endregion
    }
}
