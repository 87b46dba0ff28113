/*
 * Shows one row of values taken from a parent CALLAZA_FDPVZS form, lets the user edit cells, and
 * recalculates dependent cells from a rule table returned by a stored procedure. The constructor
 * resolves the parent first. CALLAZA_m_FormLoadEvent then runs CALLAZA_m_LoadForm, which copies
 * the parent's first result row into items whose UIDs match column names and sets enablement,
 * visibility and widths from the parent's flags. Editing a "CALLAZA_E0" cell triggers
 * CALLAZA_m_PrepocetHodnot, which loads the rules lazily and shares them with CALLAZA_m_LoadForm.
 * Buttons print synchronously, or save and load XML on STA worker threads. Those workers raise
 * callaza_i_bThread, which blocks closing the form while they run.
 */
using System;
using System.Data;
using System.Collections;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDVZS11: CALLAZA.Base.Form.CALLAZA_Form 
    {
        /// <summary>
        /// Stores the add-on that CALLAZA_p_AddOn and CALLAZA_p_Bussiness read from, then resolves
        /// the parent, so CALLAZA_p_ParentFormFDPVZS is ready before any load event reads it.
        /// </summary>
        public CALLAZA_FDVZS11(CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            //Variables
            callaza_i_sErrMsg = String.Empty;
            callaza_i_TemplateDir = "";
            callaza_i_OutputDir = "";
            callaza_i_sTypVystupu = "";

            //Objects
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            //Code emplementation
            CALLAZA_m_SettingParentForms();
        }

        #region private Procedures

        /// <summary>
        /// Keeps the parent only when the full name of its runtime type equals the given string
        /// exactly, so a subclass of CALLAZA_FDPVZS is not accepted. With a null or other parent,
        /// callaza_i_clsFDPVZS is not assigned here, and every parent-dependent step in
        /// CALLAZA_m_LoadForm is skipped.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            //Procedure setting parent forms

            //Code implementation
            if (this.CALLAZA_p_ParentObject != null)
            {
                if (this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS")
                {
                    callaza_i_clsFDPVZS = (CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS)this.CALLAZA_p_ParentObject;
                }
            }
        }

    /// <summary>
    /// Nacita do formulara data
    /// </summary>
    private void CALLAZA_m_LoadForm()
    {
        //Procedure load properties
            try
            {
                // Passes false for all six toolbar switches before anything else is set up.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

            // The directories are read once at load time; the print and save methods use these
            // fields and do not read the add-on paths again.
            callaza_i_TemplateDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
            callaza_i_OutputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;


                // Everything below, including result loading, is inside this check, so a form
                // without a recognised parent keeps its designed defaults.
                if (this.CALLAZA_p_ParentFormFDPVZS != null)
                {
                    // The template name is copied from the parent and locked. Printing, saving and
                    // loading all build their template or file names from ESAB's value.
                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS;
                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
                    // The flag is kept in a field because the print handler reads it later to
                    // decide whether to ask for confirmation first.
                    callaza_i_bZaokruhlovanie = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie;

                    // When the flag is false, EOM2 is filled with a localized text and both EOM2
                    // and EUL are disabled.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_01");
                        this.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value = callaza_i_sErrMsg;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }

                    // The "_02" text acts as a prefix. The parent's CALLAZA_p_iTypOdDo selects
                    // whose option button caption is appended: 1 uses OUCT, 2 uses ODOK and 3 uses
                    // ODPH. Any other value leaves EODD unchanged.
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_02");
                    switch (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_iTypOdDo)
                    {
                        case 1:
                            this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_p_SboOptionButton.Caption;
                            break;

                        case 2:
                            this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_ODOK").CALLAZA_p_SboOptionButton.Caption;
                            break;

                        case 3:
                            this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_ODPH").CALLAZA_p_SboOptionButton.Caption;
                            break;
                    }

                    if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
                    {
                        // The LZAO caption is replaced only when the parent's flag is false;
                        // otherwise the designed caption stays.
                        this.CALLAZA_p_Items.Item("CALLAZA_LZAO").CALLAZA_p_SboStaticText.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_04");
                    }

                // Values are loaded only when the parent has a result with at least one row, and
                // only the first row is used.
                if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS != null && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows.Count > 0)
                {
                    //nacitanie dd udajov pre nerucne upravene hodnoty T1, T2
                    if (!callaza_i_bValuesPVZS && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                    {
                        // Rules are fetched at most once per successful call, and only when the
                        // parent allows updates. They are needed before the loop because the
                        // enablement check below reads callaza_i_dtDistinctPVZS.
                        CALLAZA_m_GetValuesPVZS(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                    }

                    DataRow dr_Result = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows[0];

                    // Each column is matched to an item by exact UID, and columns with no matching
                    // item are ignored. The value goes through CALLAZA_p_ValueConverted as the
                    // column's ToString text.
                    foreach (DataColumn dc_Column in dr_Result.Table.Columns)
                    {
                        if (this.CALLAZA_p_Items.CALLAZA_m_Contains(dc_Column.ColumnName))
                        {
                            this.CALLAZA_p_Items.Item(dc_Column.ColumnName).CALLAZA_p_ValueConverted = dr_Result[dc_Column.ColumnName].ToString();
                            //control to disable columns which will be calculate 
                            if (dc_Column.ColumnName.IndexOf("CALLAZA_E0", 0) > -1)
                            {
                                // Enablement is only ever switched on here. When the parent
                                // disallows updates, the cells keep their designed state.
                                if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                                {
                                    // With "Y", every "CALLAZA_E0" cell is enabled, including the
                                    // ones that appear as rule outputs.
                                    if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                    {
                                        this.CALLAZA_p_Items.Item(dc_Column.ColumnName).CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                    }
                                    else
                                    {
                                        // When summary rows are not to be updated, a cell stays
                                        // editable only if its item is not listed as an output in
                                        // the distinct table. The characters of the column
                                        // name without its last character are what get compared with ItemOUT. If the distinct
                                        // table is empty or was never loaded, the cell is not
                                        // enabled here at all.
                                        if (this.callaza_i_dtDistinctPVZS != null && this.callaza_i_dtDistinctPVZS.Rows.Count > 0 &&
                                            this.callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + dc_Column.ColumnName.Substring(0, dc_Column.ColumnName.Length - 1) + "'").Length == 0)
                                        {
                                            this.CALLAZA_p_Items.Item(dc_Column.ColumnName).CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                    }
                                }
                                // The last character of the UID picks the cell within a row; for
                                // example, a UID ending in "2" yields "2". With
                                // CALLAZA_p_FiremnaMena, cells 1 and 2 are shown, and they are
                                // widened to 180 only when CALLAZA_p_SystemovaMena is off.
                                if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                {
                                    string callaza_v_sCurrCell = dc_Column.ColumnName.Substring(dc_Column.ColumnName.Length - 1, 1);
                                    if (callaza_v_sCurrCell == "1" || callaza_v_sCurrCell == "2")
                                    {
                                        this.CALLAZA_p_Items.Item(dc_Column.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                        if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                                        {
                                            this.CALLAZA_p_Items.Item(dc_Column.ColumnName).CALLAZA_p_SboItem.Width = 180;
                                        }
                                    }
                                }
                                // With CALLAZA_p_SystemovaMena, cells 3 and 4 are shown. When
                                // CALLAZA_p_FiremnaMena is off, they are also moved 93 left of
                                // their current position and widened to 180.
                                if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                                {
                                    string callaza_v_sCurrCell = dc_Column.ColumnName.Substring(dc_Column.ColumnName.Length - 1, 1);
                                    if (callaza_v_sCurrCell == "3" || callaza_v_sCurrCell == "4")
                                    {
                                        this.CALLAZA_p_Items.Item(dc_Column.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                        if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                        {
                                            this.CALLAZA_p_Items.Item(dc_Column.ColumnName).CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items.Item(dc_Column.ColumnName).CALLAZA_p_SboItem.Left - 93;
                                            this.CALLAZA_p_Items.Item(dc_Column.ColumnName).CALLAZA_p_SboItem.Width = 180;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // BUPO, BUS, BNS and BXML are turned off when either CALLAZA_p_SystemovaMena
                    // is set or the parent's CALLAZA_p_Zaokruhlovanie is false.
                    if ((this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena) || (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie))
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_BUPO").CALLAZA_p_SboItem.Enabled = false;
                        this.CALLAZA_p_Items.Item("CALLAZA_BUS").CALLAZA_p_SboItem.Enabled = false;
                        this.CALLAZA_p_Items.Item("CALLAZA_BNS").CALLAZA_p_SboItem.Enabled = false;
                                                this.CALLAZA_m_SwitchItemEnable("CALLAZA_BXML", false);
                    }
                    // Printing is turned off whenever CALLAZA_p_SystemovaMena is set, even if
                    // rounding is on.
                    if ((this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena))
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_BPRNT").CALLAZA_p_SboItem.Enabled = false;
                    }
                    // The EM cells follow the two flags. With both set, all four are shown. With
                    // only CALLAZA_p_SystemovaMena, EM12 and EM22 are shown. With only
                    // CALLAZA_p_FiremnaMena, EM11 and EM21 are shown and widened to 180. With
                    // neither, nothing changes.
                    if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_EM11").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM12").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM21").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM22").CALLAZA_p_SboItem.Visible = true;
                    }
                    else
                    {
                        if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            this.CALLAZA_p_Items.Item("CALLAZA_EM12").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM22").CALLAZA_p_SboItem.Visible = true;
                        }
                        if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                        {
                            this.CALLAZA_p_Items.Item("CALLAZA_EM11").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM21").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM11").CALLAZA_p_SboItem.Width = 180;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM21").CALLAZA_p_SboItem.Width = 180;
                        }
                    }
                    // Data is loaded from a file automatically only when CALLAZA_p_UdajePO is "3"
                    // and a path is set. A null CALLAZA_p_File throws here, and the error is
                    // rethrown below.
                    if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_UdajePO == "3" && !this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File.Equals(string.Empty))
                    {
                        this.CALLAZA_m_LoadVykazZSVV();
                    }

                    // Pane 1 is selected last, after all values and item states are set.
                    this.CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }
        }
        catch (Exception callaza_v_err)
        {
            // Only the message is carried into the new exception, prefixed with the form and
            // method names; the original exception type and stack are not kept.
            throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_v_err.Message);
        }
    }

        /// <summary>
        /// Nacita hodnoty definovane v DD pre tlac zlozeneho vykazu Z a S
        /// </summary>
        /// <param name="callaza_a_sTemplateVZS">Sablona VZS</param>
        private void CALLAZA_m_GetValuesPVZS(string callaza_a_sTemplateVZS)
        {
            //Procudere for get values from DD

            //Objects
            ArrayList callaza_v_al_Params = new ArrayList();

            //Variable
            DataRow[] drc_Distinct;
            // Holds the previous row's index-2 value, so a row is imported only when that value
            // differs from the row just before it.
            string callaza_v_sItemOUT = "";

            //Code implementation
            try
            {
                //Nacitanie hodnot
                callaza_v_al_Params.Add(callaza_a_sTemplateVZS);
                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_v_rsp_Result;
                // The procedure name is "sp_" followed by the add-on prefix, the add-on code and a
                // fixed suffix. Its only parameter is the template name.
                callaza_v_rsp_Result = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_vykazZiSt2003sk_1_Ptab", callaza_v_al_Params, false);
                if (!callaza_v_rsp_Result.CALLAZA_p_IsError)
                {
                    // Rows are read by column index elsewhere: index 2 is the output key, index 3
                    // the operator ("+" or "-"), and index 4 the input key.
                    this.callaza_i_dtValuesPVZS = callaza_v_rsp_Result.CALLAZA_p_ResultTable;
                    // Clone copies only the schema, so the distinct table starts empty and
                    // receives one imported row per run of equal output keys.
                    this.callaza_i_dtDistinctPVZS = this.callaza_i_dtValuesPVZS.Clone();

                    drc_Distinct = this.callaza_i_dtValuesPVZS.Select();

                    // Only adjacent duplicates are skipped. For example, output keys A, A, B, A
                    // give distinct rows A, B, A, so the procedure's row order decides the result.
                    for (int callaza_v_a = 0; callaza_v_a < drc_Distinct.Length; callaza_v_a++)
                    {
                        if (callaza_v_sItemOUT != drc_Distinct[callaza_v_a].ItemArray[2].ToString())
                        {
                            this.callaza_i_dtDistinctPVZS.ImportRow(drc_Distinct[callaza_v_a]);
                            callaza_v_sItemOUT = drc_Distinct[callaza_v_a].ItemArray[2].ToString();
                        }
                    }
                    // The flag is set only on success, so after a failed call the next caller asks
                    // the procedure again.
                    callaza_i_bValuesPVZS = true;
                }
                else
                {
                    // On a procedure error, the message is shown and no exception is thrown; both
                    // tables keep their previous contents, which may be null.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_v_rsp_Result.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception callaza_v_err)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPVZS :: " + callaza_v_err.Message);
            }
        }

    /// <summary>
    /// Tlaci vybrany vykaz Z S FDF
    /// </summary>
    private void CALLAZA_m_PrintVykazZSFDF()
    {
        //Procedure print Report FDF
        try
        {
            // Printing runs on the calling thread, so the status text stays visible for the whole
            // generation.
            this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
            CALLAZA.LEGVYKAZY.CALLAZA_Vykazy callaza_v_clsVykaz = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

            // The secondary report type is set to save before generation begins.
            callaza_v_clsVykaz.CALLAZA_p_TypVykazu2 = LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu2.save;


            // The generator receives this form as its value source, the locked ESAB template name,
            // the directories captured at load, and the current CTVJ value.
            callaza_v_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir, CALLAZA_p_Items.Item("CALLAZA_CTVJ").CALLAZA_p_Value);
        }
        catch (Exception callaza_v_err)
        {
            throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintVykazZSFDF :: " + callaza_v_err.Message);
        }
        finally
        {
            // The finally block clears the status bar on success and on failure alike.
            this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
        }
    }

        /// <summary>
        /// Ulozi hodnoty do XML udaje
        /// </summary>
        private void CALLAZA_m_SaveVykazZS()
    {
        //Procedure save to XML
        try
        {
            // The form is frozen on the UI thread, and only the worker's finally block unfreezes
            // it. This method returns as soon as the thread starts.
            this.CALLAZA_p_SboForm.Freeze(true);
            System.Threading.Thread callaza_v_thrd = new System.Threading.Thread(this.CALLAZA_m_ThreadSaveVykazZS);
            // The apartment state has to be set before Start. The worker runs in a single-threaded
            // apartment.
            callaza_v_thrd.SetApartmentState(System.Threading.ApartmentState.STA);
            callaza_v_thrd.Start();
        }
        catch (Exception callaza_v_err)
        {
            throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZS :: " + callaza_v_err.Message);
        }
    }

    /// <summary>
    /// Ulozi hodnoty do XML udaje
    /// </summary>
    private void CALLAZA_m_ThreadSaveVykazZS()
    {
        //Procedure save values to XML - thread
        try
        {
            // While this flag is true, the FORM_CLOSE handler cancels closing the form.
            this.callaza_i_bThread = true;
            this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_SaveVykazZS_01"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
            CALLAZA.LEGVYKAZY.CALLAZA_Vykazy callaza_v_clsVykaz = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

            // The XML is written under the plain ESAB template name. The trailing arguments are
            // passed as the other XML save paths pass them.
            callaza_v_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.xml, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
        }
        catch (Exception callaza_v_err)
        {
            // Errors are shown in a message box, because nothing above a worker thread would catch them.
            this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZS :: " + callaza_v_err.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
        }
        finally
        {
            // The flag is reset and the form unfrozen whether generation succeeded or not.
            this.callaza_i_bThread = false;
            this.CALLAZA_p_SboForm.Freeze(false);
            this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
        }
    }

    /// <summary>
    /// Ulozi hodnoty do XML udaje
    /// </summary>
    private void CALLAZA_m_SaveVykazZSVV()
    {
        //Procedure save to XML
        try
        {
            // Works like CALLAZA_m_SaveVykazZS, but its worker writes under the "_VV" name.
            this.CALLAZA_p_SboForm.Freeze(true);
            System.Threading.Thread callaza_v_thrd = new System.Threading.Thread(this.CALLAZA_m_ThreadSaveVykazZSVV);
            callaza_v_thrd.SetApartmentState(System.Threading.ApartmentState.STA);
            callaza_v_thrd.Start();
        }
        catch (Exception callaza_v_err)
        {
            throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZSVV :: " + callaza_v_err.Message);
        }
    }

    /// <summary>
    /// Ulozi hodnoty do XML udaje
    /// </summary>
    private void CALLAZA_m_ThreadSaveVykazZSVV()
    {
        // The "_VV" suffix gives the same name that CALLAZA_m_LoadVykazZSVV reads with, so a file
        // saved here can be loaded automatically later.
        string callaza_v_sMeneXML = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";
        //Procedure save values to XML - thread
        try
        {
            this.callaza_i_bThread = true;
            CALLAZA.LEGVYKAZY.CALLAZA_Vykazy callaza_v_clsVykaz = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

            callaza_v_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.xml, this, callaza_v_sMeneXML, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
        }
        catch (Exception callaza_v_err)
        {
            this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZSVV :: " + callaza_v_err.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
        }
        finally
        {
            // Unlike the plain save worker, this one sets no status text, so its finally does not
            // clear the status bar.
            this.callaza_i_bThread = false;
            this.CALLAZA_p_SboForm.Freeze(false);
        }
    }

    /// <summary>
    /// Nacita hodnoty z XML udaji
    /// </summary>
    private void CALLAZA_m_LoadVykazZS()
    {
        //Procedure load from XML
        try
        {
            // Freezes the form and starts an STA worker that asks for a file and loads it. The
            // worker's finally unfreezes the form.
            this.CALLAZA_p_SboForm.Freeze(true);
            System.Threading.Thread callaza_v_thrd = new System.Threading.Thread(this.CALLAZA_m_ThreadLoadVykazZS);
            callaza_v_thrd.SetApartmentState(System.Threading.ApartmentState.STA);
            callaza_v_thrd.Start();
        }
        catch (Exception callaza_v_err)
        {
            throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadVykazZS :: " + callaza_v_err.Message);
        }
    }

    /// <summary>
    /// Nacita hodnoty z XML udaji
    /// </summary>
    private void CALLAZA_m_ThreadLoadVykazZS()
    {
        //Procedure load values from XML - thread
        string callaza_v_sOutputDir = string.Empty;
        string callaza_v_sNameFile = string.Empty;
        try
        {
            callaza_i_bThread = true;
            // An empty output directory makes the dialog start in the add-on reports directory. A
            // directory that does not exist shows a message, with %par1% replaced by the path, and
            // leaves the file name empty.
            callaza_v_sOutputDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
            if (callaza_v_sOutputDir.Equals(string.Empty))
            {
                callaza_v_sNameFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");

            }
            else
            {
                if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_v_sOutputDir))
                {
                    callaza_v_sNameFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_v_sOutputDir + "\\", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_v_sOutputDir), 1, "", "", "");
                }
            }
            // Loading happens only when a file was chosen. A cancelled dialog or a missing
            // directory falls through to the finally block.
            if (!callaza_v_sNameFile.Equals(string.Empty))
            {
                // FS1 is clicked first, which the pressed handler maps to pane 1. ESAB is briefly
                // enabled so that it can be clicked.
                this.CALLAZA_p_Items.Item("CALLAZA_FS1").CALLAZA_m_Click();
                this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = true;
                this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_m_Click();

                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadVykazZS_01"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                CALLAZA.LEGVYKAZY.CALLAZA_Vykazy callaza_v_clsVykaz = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                // The chosen file is loaded into this form under the ESAB template name.
                callaza_v_clsVykaz.CALLAZA_m_LoadVykaz(this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_v_sNameFile);
            }
        }
        catch (Exception callaza_v_err)
        {
            this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadVykazZS :: " + callaza_v_err.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
        }
        finally
        {
            // These steps run even when no file was chosen. EICO is clicked, ESAB is locked again,
            // and the form is redrawn.
            callaza_i_bThread = false;
            this.CALLAZA_p_SboForm.Freeze(false);
            this.CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
            this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
            this.CALLAZA_p_SboForm.Update();
            this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
        }
    }

        /// <summary>
        /// Nacita hodnoty z XML udaji ak cesta k suboru je definovana
        /// </summary>
        private void CALLAZA_m_LoadVykazZSVV()
    {
        //Procedure load values from XML
        string callaza_v_sMeneXML = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";
        // Runs synchronously on the calling thread and is only called from CALLAZA_m_LoadForm. It
        // uses the parent's file path without showing a dialog.
        try
        {
            string callaza_v_sNameFile = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File;
            // FS1 is clicked before freezing, so the pane switch takes place while the form is
            // still drawn.
            this.CALLAZA_p_Items.Item("CALLAZA_FS1").CALLAZA_m_Click();

            this.CALLAZA_p_SboForm.Freeze(true);

            CALLAZA.LEGVYKAZY.CALLAZA_Vykazy callaza_v_clsVykaz = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
            // Loads with the "_VV" name, the same one CALLAZA_m_ThreadSaveVykazZSVV writes with.
            callaza_v_clsVykaz.CALLAZA_m_LoadVykaz(this, callaza_v_sMeneXML, callaza_v_sNameFile);

        }
        catch (Exception callaza_v_err)
        {
            throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadVykazZSVV :: " + callaza_v_err.Message);
        }
        finally
        {
            this.CALLAZA_p_SboForm.Freeze(false);
            // EICO is clicked after the freeze is released, then the form is redrawn.
            this.CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
            this.CALLAZA_p_SboForm.Update();
        }
    }

        /// <summary>
        /// Prepocet hodnolt
        /// </summary>
        /// <param name="callaza_a_sItemUID">Zdrojova bunka, ktora bola zmenena</param>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
    {
        //Procedure
        //Variables
        string callaza_v_sCurrCell = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
        // The suffix taken above applies to every cell this run touches. For example, a UID ending
        // in "1" makes every input and output a "…1" cell.
        string callaza_v_sCellOUT = "";
        string callaza_v_sCurrCellIN = "";
        double callaza_v_dOUTValue = 0.00;
        // Holds the output key of the last matching rule, so consecutive rules with the same
        // output are recomputed only once per input.
        string callaza_v_sLastIN = "";

            //Procedure
        bool callaza_v_bFreeze = false;
        // Recalculation works in waves. The first wave is the edited UID. A rule matches an item
        // when the rule's input key occurs anywhere inside it. Each matched output key is then
        // fully recomputed and queued for the next wave. The loop ends when a wave recomputes
        // nothing.
        try
        {
            if (!this.callaza_i_bValuesPVZS)
            {
                // Rules are fetched here even when the parent disallows updates, because
                // CALLAZA_m_LoadForm may have skipped fetching them.
                this.CALLAZA_m_GetValuesPVZS(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
            }

            // With no rules, nothing is recalculated and the form is not frozen.
            if (this.callaza_i_dtValuesPVZS != null && this.callaza_i_dtValuesPVZS.Rows.Count > 0)
            {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    // The form stays frozen for the whole cascade so the many cell writes are
                    // drawn once. If an exception is thrown, the finally block releases the
                    // freeze.
                    CALLAZA_p_SboForm.Freeze(true);
                    // The flag tells the finally block whether a freeze is still open.
                    callaza_v_bFreeze = true;


                ArrayList callaza_v_al_OUTs = new ArrayList();
                // The edited UID is queued with its suffix, while later waves queue bare output
                // keys. The substring match works for both forms.
                callaza_v_al_OUTs.Add(callaza_a_sItemUID);

                while (callaza_v_al_OUTs.Count > 0)
                {
                    ArrayList callaza_v_al_OUTsForEx = new ArrayList();
                    foreach (object callaza_v_row in callaza_v_al_OUTs)
                    {
                        // Reset for each queued item, so the same output can be recomputed for
                        // different inputs in one wave.
                        callaza_v_sLastIN = "";
                        foreach (DataRow callaza_v_drRow in this.callaza_i_dtValuesPVZS.Rows)
                        {
                            //projde hodnoty PVZS a najde vystupy
                            if (callaza_v_row.ToString().IndexOf(callaza_v_drRow.ItemArray[4].ToString()) > -1 && callaza_v_drRow.ItemArray[2].ToString() != callaza_v_sLastIN)
                            {
                                callaza_v_sLastIN = callaza_v_drRow.ItemArray[2].ToString();
                                // For example, with rules (R10, "+", R01), (R10, "+", R02) and
                                // (R10, "-", R03), editing R02 with suffix "1" selects output
                                // R101.
                                callaza_v_sCellOUT = callaza_v_drRow.ItemArray[2].ToString() + callaza_v_sCurrCell;
                                                callaza_v_al_OUTsForEx.Add(callaza_v_drRow.ItemArray[2].ToString());
                                //Prepocet
                                callaza_v_dOUTValue = 0;
                                // The output is rebuilt from every rule with the same output key,
                                // not only from the edited input. With R011=100, R021=50 and
                                // R031=30, R101 becomes 100+50−30=120. Operators other than "+" or
                                // "-" are ignored.
                                foreach (DataRow callaza_v_drRowIN in this.callaza_i_dtValuesPVZS.Rows)
                                {
                                    if (callaza_v_drRowIN.ItemArray[2].ToString() == callaza_v_drRow.ItemArray[2].ToString())
                                    {
                                        callaza_v_sCurrCellIN = callaza_v_drRowIN.ItemArray[4].ToString() + callaza_v_sCurrCell;
                                        switch (callaza_v_drRowIN.ItemArray[3].ToString())
                                        {
                                            case "+":
                                                callaza_v_dOUTValue = callaza_v_dOUTValue + this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sCurrCellIN).CALLAZA_p_ValueConverted);
                                                break;
                                            case "-":
                                                callaza_v_dOUTValue = callaza_v_dOUTValue - this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_v_sCurrCellIN).CALLAZA_p_ValueConverted);
                                                break;
                                        }
                                    }
                                }
                                // The total is written back as double text through
                                // CALLAZA_p_ValueConverted. This write does not start another
                                // validation pass; the next wave handles dependants.
                                this.CALLAZA_p_Items.Item(callaza_v_sCellOUT).CALLAZA_p_ValueConverted = callaza_v_dOUTValue.ToString();
                                callaza_v_dOUTValue = 0;
                            }
                        }
                    }
                    callaza_v_al_OUTs.Clear();
                    // The next wave is the list of outputs recomputed in this one, duplicates
                    // included.
                    callaza_v_al_OUTs = (ArrayList)callaza_v_al_OUTsForEx.Clone();
                }
                
                // The normal path releases the freeze and clears the flag itself, so the finally
                // block does not release it a second time.
                this.CALLAZA_p_SboForm.Freeze(false);
                callaza_v_bFreeze = false;
                this.CALLAZA_p_SboForm.Update();
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }
        catch (Exception callaza_v_err)
        {
            throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + callaza_v_err.Message);
        }
        finally
        {
            if (callaza_v_bFreeze)
            {
                this.CALLAZA_p_SboForm.Freeze(false);
            }
        }
    }
        /// <summary>
        /// Ulozi hodnoty do XML udaje
        /// </summary>
        private void CALLAZA_m_SaveToXML()
    {
        //Procedure save to XML
        try
        {
            // Unlike the other save paths, this one does not freeze the form, and its worker
            // neither unfreezes it nor touches the status bar.
            System.Threading.Thread callaza_v_thrd = new System.Threading.Thread(this.CALLAZA_m_ThreadSaveToXML);
            callaza_v_thrd.SetApartmentState(System.Threading.ApartmentState.STA);
            callaza_v_thrd.Start();
        }
        catch (Exception callaza_v_err)
        {
            throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + callaza_v_err.Message);
        }
    }

    /// <summary>
    /// Ulozi hodnoty do XML udaje
    /// </summary>
    private void CALLAZA_m_ThreadSaveToXML()
    {
        //Procedure save values to XML - thread
        try
        {
            this.callaza_i_bThread = true;
            CALLAZA.LEGVYKAZY.CALLAZA_Vykazy callaza_v_clsVykaz = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
            // The encoding comes from callaza_i_sTypVystupu, which this form only sets to "" in
            // its constructor.
            callaza_v_clsVykaz.CALLAZA_p_Encoding = this.callaza_i_sTypVystupu;

            // Uses the xml1 type and the "_E" suffix, which keeps this output apart from the plain
            // and "_VV" XML files.
            callaza_v_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_E", callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
        }
        catch (Exception callaza_v_err)
        {
            this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_v_err.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
        }
        finally
        {
            // Only the close-blocking flag is reset here.
            this.callaza_i_bThread = false;
        }
    }
        #endregion

        #region public properties

        /// <summary>
        /// Nazov add-onu
        /// </summary>
        public new CALLAZA_AddOn CALLAZA_p_AddOn
    {
        // Hides the base property so that callers get the LEGVYKAZY add-on type. The value is the
        // one passed to the constructor.
        get { return this.callaza_i_clsAddOn; }
    }

    /// <summary>
    /// Gettor pre bussiness vrstvu
    /// </summary>
    public new CALLAZA.LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness
    {
        // Read through the stored add-on on every access.
        get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
    }

    /// <summary>
    /// Vrati parent formy FRS (definuje FDPVZS)
    /// </summary>
    public CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS CALLAZA_p_ParentFormFDPVZS
    {
        // Null unless the constructor recognised the parent's type.
        get { return this.callaza_i_clsFDPVZS; }
    }
        #endregion

        #region protected Methods
        /// <summary>
        /// Nacitava objekty na formulari
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
    {
        //Procedure CALLAZA_m_FormLoadEvent

        //Code implementation 

        this.CALLAZA_m_LoadForm();
        // The form is filled before the base load handler runs.
        base.CALLAZA_m_FormLoadEvent();
    }

    /// <summary>
    /// Spracovava udalost prekliku na polozke po stlaceni
    /// </summary>
    /// <param name="pVal">Parametre udalosti</param>
    /// <param name="BubbleEvent">Info do metody eventu ci dalej pokracovat alebo nie</param>
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out Boolean BubbleEvent)
    {
        //Procedure CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE
        try
        {
            // FS1 to FS4 select panes 1 to 4. Other UIDs only reach the base handler.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_FS1":

                    this.CALLAZA_p_SboForm.PaneLevel = 1;
                    break;

                case "CALLAZA_FS2":

                    this.CALLAZA_p_SboForm.PaneLevel = 2;
                    break;

                case "CALLAZA_FS3":

                    this.CALLAZA_p_SboForm.PaneLevel = 3;
                    break;

                case "CALLAZA_FS4":

                    this.CALLAZA_p_SboForm.PaneLevel = 4;
                    break;
            }
        }
        catch (Exception callaza_v_err)
        {
            //Exception handling
            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_v_err.Message, 1, "", "", "");
        }
        finally
        {
            // Runs in finally, so BubbleEvent is assigned by the base handler even after an error.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
    }

    /// <summary>
    /// Spracovava udalost prekliku na polozke po stlaceni
    /// </summary>
    /// <param name="pVal">Parametre udalosti</param>
    /// <param name="BubbleEvent">Info do metody eventu ci dalej pokracovat alebo nie</param>
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out Boolean BubbleEvent)
    {
        //Procedure CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE

            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    // Reads the flag stored at load. When rounding is off, the user must pick the
                    // first button (the Yes answer), which returns 1, before printing.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        if (this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                        {
                        this.CALLAZA_m_PrintVykazZSFDF();
                    }
                    }
                    else
                    {
                    this.CALLAZA_m_PrintVykazZSFDF();
                    }
                    break;

                // BXML, BUS, BNS and BUPO start worker threads and return at once. Only BPRNT runs
                // to completion here.
                case "CALLAZA_BXML":
                    this.CALLAZA_m_SaveToXML();
                    break;

            case "CALLAZA_BUS":
                this.CALLAZA_m_SaveVykazZS();
                break;
            case "CALLAZA_BNS":
                this.CALLAZA_m_LoadVykazZS();
                break;
            case "CALLAZA_BUPO":
                this.CALLAZA_m_SaveVykazZSVV();
                    break;
            }
        // No try block wraps the dispatch, so an exception from a handler above skips this base
        // call.
        base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Spracovava udalost po kontrole a validacii udajov zadanych v poliach - VALIDATE -  PoActionFALSE
    /// </summary>
    /// <param name="pVal">Parametre udalosti</param>
    /// <param name="BubbleEvent">Info do metody eventu ci dalej pokracovat alebo nie</param>
    protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
    {
        //Control and Validation items data in the form - VALIDATE - BeforeActionFALSE

        if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1)
        {
            // Only changed "CALLAZA_E0" cells start recalculation; leaving a cell unchanged does
            // nothing.
            if (pVal.ItemChanged)
            {
                this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
            }
        }

        //Code implementation
        base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Spracovava udalost zatvorenia formulara - FORM_CLOSE - PrePredZrusitFormular
    /// </summary>
    /// <param name="pVal">Parametre udalosti</param>
    /// <param name="BubbleEvent">Info do metody eventu ci dalej pokracovat alebo nie</param>
    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
    {
        //Event before action TRUE - handling event for closing the form

        //Variables
        BubbleEvent = true;

        //Code implementation
        try
        {
            // While a worker thread runs, the close is cancelled and the base handler is skipped.
            // Any error in this check leaves BubbleEvent true, so the close goes ahead.
            if (this.callaza_i_bThread)
            {
                BubbleEvent = false;
            }
        }
        catch { }
        finally
        {
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
    }

        #endregion
}
}
