/*
 * Drives a form opened from a CALLAZA_FDPDPH parent. On load it copies that parent's template
 * name, date range, flags and first result row into its items, snapshots every CALLAZA_EK item
 * into a local table, and fetches a rule table through a stored procedure. When a CALLAZA_EK item
 * is validated, CALLAZA_m_PrepocetHodnot walks the rule table in waves: it builds a SQL text from
 * each rule's formula by swapping tokens for current and snapshot values, runs it, and writes the
 * result into the rule's output item, which can trigger further rules. The snapshot is rebuilt
 * after each recalculation, so "old" tokens mean the values from before the latest edit. Buttons
 * switch panes, open a child form for a row, and print reports from the loaded template and
 * directories.
 */
using System;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.Form;
using CALLAZA.LEGVYKAZY;
using System.Data;
using System.Collections;
using System.Globalization;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDDPH7: CALLAZA_Form
    {
        /// <summary>
        /// Path and date strings start empty rather than null, and the parent link is resolved
        /// here, so the pass-through properties and the load logic can use it from the first form
        /// event on.
        /// </summary>
        public CALLAZA_FDDPH7(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject): base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_TemplateDphDir = "";
            callaza_i_OutputFdfDir = "";
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            callaza_i_sRiadok = "";
            callaza_i_sPrepocetCM = "";
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentForms();

        }

        private void CALLAZA_m_SettingParentForms()
        {
            // The parent is matched by its full type name, so only a CALLAZA_FDPDPH instance is
            // kept. Any other parent, or none, leaves callaza_i_clsFDPDPH unset, and every
            // pass-through property below reads from that field.
            if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
            {
                callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
            }
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get
            {
                return callaza_i_clsFDPDPH;
            }
        }

        public string CALLAZA_p_DatumOd
        {
            get
            {
                return callaza_i_sDatumOd;
            }
        }

        public string CALLAZA_p_DatumDo
        {
            get
            {
                return callaza_i_sDatumDo;
            }
        }

        public string CALLAZA_p_Riadok
        {
            get
            {
                return callaza_i_sRiadok;
            }
        }

        public string CALLAZA_p_PrepocetCM
        {
            get
            {
                return callaza_i_sPrepocetCM;
            }
        }

        /// <summary>
        /// The period, month, quarter and year are not stored on this form. Each read goes to the
        /// parent form, so they always reflect the parent's current values.
        /// </summary>
        public string CALLAZA_p_ZdanObdobie
        {
            get
            {
                return CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;
            }
        }

        public string CALLAZA_p_Mesiac
        {
            get
            {
                return CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Mesiac;
            }
        }

        public string CALLAZA_p_Kvartal
        {
            get
            {
                return CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Kvartal;
            }
        }

        public string CALLAZA_p_Rok
        {
            get
            {
                return CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Rok;
            }
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's own loading runs before the base load event.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The two pane buttons only change PaneLevel; the row check below still runs for
                // them.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                }
                // UIDs shorter than six characters skip the block entirely and leave the stored
                // row unchanged.
                if (pVal.ItemUID.Length >= 6)
                {
                    if (pVal.ItemUID.StartsWith("CALLAZA_BK"))
                    {
                        // "CALLAZA_BK" is ten characters long, so this takes at most two
                        // characters after it: "CALLAZA_BK07" gives "07", "CALLAZA_BK5" gives "5"
                        // and "CALLAZA_BK123" gives "12". The row is stored before the child form
                        // is created with this form as its parent, so the child can read it
                        // through CALLAZA_p_Riadok.
                        callaza_i_sRiadok = pVal.ItemUID.Substring(10, Math.Min(2, pVal.ItemUID.Length - 10));
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this);
                    }
                    else
                    {
                        callaza_i_sRiadok = "";
                    }
                }

            }
            catch (Exception callaza_l_err)
            {
                // Errors are shown in a message box instead of being rethrown, so a failed
                // child-form open does not stop the event.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_err.Message, 1, "", "", "");
            }
            finally
            {
                // The base call sits in finally so that the out parameter BubbleEvent is assigned
                // on every path, including after an error.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BNH":
                    // The four print buttons act after the press has been processed, so a failing
                    // print still propagates its exception from here.
                    CALLAZA_m_PrintDPH();
                    break;
                case "CALLAZA_BZD":
                    CALLAZA_m_PrintZoznamDokladov();
                    break;
                case "CALLAZA_BZPD":
                    CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;
                case "CALLAZA_BNHP":
                    // The derived confirmation fields must be filled before the confirmation
                    // report reads them from this form.
                    CALLAZA_m_NastaveniePrePotvrdenie();
                    CALLAZA_m_PrintPotvrdenie();
                    break;

            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {

            // Every validated item is marked changed first; the sign branch below may reset the
            // flag.
            CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;

            //* Policko znamienka
            if (pVal.ItemUID.IndexOf("CALLAZA_EK", 0) > -1 && pVal.ItemChanged)
            {
                // With a start index of Length-1 and a count of 1, the search looks only at the
                // last character, so this tests for a sign field whose text is neither "+" nor
                // "-".
                if (pVal.ItemUID.IndexOf("Z", pVal.ItemUID.Length - 1, 1) > -1 &&
                    (!CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted.Equals("+") && !CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted.Equals("-")))
                {
                    // Requires a snapshot row for this UID, which exists for every item containing
                    // CALLAZA_EK.
                    CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted = callaza_i_dtValuesItemsOld.Select("ItemUID='" + pVal.ItemUID + "'")[0]["Value"].ToString() == "-1" ? "-" : "+";
                    // The restored sign is treated as unchanged, so no recalculation runs for an
                    // invalid sign entry.
                    CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = false;
                }
                else
                {
                    // Any other changed CALLAZA_EK item, including a sign field holding a valid
                    // "+" or "-", starts the rule-driven recalculation.
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);                    
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // Printing the main report is allowed only when the parent reports rounding as
                    // enabled.
                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
                    {
                        CALLAZA_p_Items.Item("CALLAZA_BNH").CALLAZA_p_SboItem.Enabled = false;
                    }                    

                    // The parent's recalculation flag controls the recalculated-document list
                    // button and becomes the "Y"/"N" text passed to the document-list print.
                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
                    {
                        CALLAZA_p_Items.Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Enabled = false;
                        callaza_i_sPrepocetCM = "N";
                    }
                    else
                    {
                        callaza_i_sPrepocetCM = "Y";
                    }
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;
                    // CALLAZA_ESAB holds the template name that both report prints use as the
                    // template file name.
                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;

                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                    {
                        DataRow callaza_l_row = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];            

                        // Only the first result row is used. Each column whose name equals an item
                        // UID is copied into that item as converted text; columns with no matching
                        // item are skipped.
                        foreach (DataColumn callaza_l_column in callaza_l_row.Table.Columns)
                        {
                            if(CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_column.ColumnName))
                            {
                                CALLAZA_p_Items.Item(callaza_l_column.ColumnName).CALLAZA_p_ValueConverted = callaza_l_row[callaza_l_column.ColumnName].ToString();
                            }                    
                        }
                    }
                }

                // The snapshot table is created after the parent's values are copied in, so its
                // first fill holds the loaded values.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));

                CALLAZA_m_NacitanieHodnot();

                // The rule table is fetched once per form. If this fetch fails, the flag stays
                // false and the recalculation retries it.
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH);
                }
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
        }

        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                ArrayList callaza_l_arlParameters = new ArrayList();
                callaza_l_arlParameters.Add(callaza_a_sTemplateDPH);                

                // The procedure name is built from the add-on prefix and code, giving "sp_" +
                // prefix + code + "_DPH_Ptab", and it receives the template name as its only
                // parameter.
                CALLAZA_ResultSP callaza_l_result_sp = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", callaza_l_arlParameters, false);
                if (!callaza_l_result_sp.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPtab = callaza_l_result_sp.CALLAZA_p_ResultTable;
                    // The flag is set only on success, which is what allows the later retry after
                    // a failed fetch.
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    //* Pri načítaní údajov nastala chyba.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_result_sp.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
        }


        private void CALLAZA_m_PrintDPH()
        {
        
            try
            {
                // A status-bar message is shown while the report is built and is cleared in
                // finally whether generation succeeds or fails.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // This form itself is passed to the generator together with the template name from
                // CALLAZA_ESAB and the template and output directories read at load.
                clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }

        }

        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacDPHZoznamDokladov clsTD = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
                // The date range and recalculation flag come from values captured at load, while
                // the template and period values are read from the parent at call time.
                clsTD.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH, callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok);


            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {

            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacDPHZoznamPrepocDokladov objDPHZPD = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
                // Same inputs as the plain document list, except that the "Y"/"N" recalculation
                // flag is not passed.
                objDPHZPD.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok);
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintPotvrdenie()
        {

            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy objVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // Uses the same template name with "_Potvrdenie" appended, so template "X" is
                // generated from "X_Potvrdenie".
                objVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_Potvrdenie", callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Fills the fields used by the confirmation print. It must run before
        /// CALLAZA_m_PrintPotvrdenie, as the button handler does. The name is made by joining the
        /// two parts with a space. The period is the month, or a quarter written as I–IV, followed
        /// by "/" and the year. An unknown quarter value leaves the period empty.
        /// </summary>
        private void CALLAZA_m_NastaveniePrePotvrdenie()
        {
            try
            {
                //* Úplné obchodné meno daňovníka
                CALLAZA_p_Items.Item("CALLAZA_EULC").CALLAZA_p_Value = string.Empty;
                // A char concatenated to a string yields a string, so the two parts are joined
                // with one space even when either part is empty.
                CALLAZA_p_Items.Item("CALLAZA_EULC").CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_EUL").CALLAZA_p_Value + ' ' + CALLAZA_p_Items.Item("CALLAZA_ECUL").CALLAZA_p_Value;

                //* Zdaňovacie obdobie

                CALLAZA_p_Items.Item("CALLAZA_EZOB").CALLAZA_p_Value = string.Empty;
                // For year "R" this gives "/R", which both branches below append.
                string callaza_l_zdan_obdobie_year = '/' + CALLAZA_p_Items.Item("CALLAZA_EZOR").CALLAZA_p_Value;

                if (!CALLAZA_p_Items.Item("CALLAZA_EZOM").CALLAZA_p_Value.Equals(string.Empty))
                {
                    CALLAZA_p_Items.Item("CALLAZA_EZOB").CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_EZOM").CALLAZA_p_Value + callaza_l_zdan_obdobie_year;
                }
                else
                {
                    switch (CALLAZA_p_Items.Item("CALLAZA_EZOS").CALLAZA_p_Value)
                    {
                        case "1":
                            CALLAZA_p_Items.Item("CALLAZA_EZOB").CALLAZA_p_Value = "I" + callaza_l_zdan_obdobie_year;
                            break;
                        case "2":
                            CALLAZA_p_Items.Item("CALLAZA_EZOB").CALLAZA_p_Value = "II" + callaza_l_zdan_obdobie_year;
                            break;
                        case "3":
                            CALLAZA_p_Items.Item("CALLAZA_EZOB").CALLAZA_p_Value = "III" + callaza_l_zdan_obdobie_year;
                            break;
                        case "4":
                            CALLAZA_p_Items.Item("CALLAZA_EZOB").CALLAZA_p_Value = "IV" + callaza_l_zdan_obdobie_year;
                            break;
                    }
                }

                // The identifier field takes CALLAZA_EIC when it is non-empty and otherwise falls
                // back to CALLAZA_ERC.
                CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_p_Value = string.Empty;
                if (!CALLAZA_p_Items.Item("CALLAZA_EIC").CALLAZA_p_Value.Equals(string.Empty))
                {
                    CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_EIC").CALLAZA_p_Value;
                }
                else
                {
                    CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_ERC").CALLAZA_p_Value;
                }




            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
        }


        /// <summary>
        /// Rebuilds the snapshot of all CALLAZA_EK items. Sign fields, identified by a "Z" in the
        /// UID, are stored as -1 for "-" and 1 for anything else. Value fields are stored as text.
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                // Clearing first means that rows only ever reflect the current item values. This
                // runs at load and at the end of every recalculation, so during a recalculation
                // the table still holds the values from before the edit.
                callaza_i_dtValuesItemsOld.Clear();
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                foreach (CALLAZA_Item callaza_l_Item in CALLAZA_p_Items)
                {
                    // The check matches "CALLAZA_EK" anywhere in the UID, the same test the
                    // validate handler uses to decide whether to recalculate.
                    if (callaza_l_Item.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EK") > -1)
                    {
                        DataRow callaza_l_Row = callaza_i_dtValuesItemsOld.NewRow();
                        callaza_l_Row["ItemUID"] = callaza_l_Item.CALLAZA_p_SboItem.UniqueID;
                        if(callaza_l_Item.CALLAZA_p_SboItem.UniqueID.EndsWith("Z"))
                        {
                            // The Value column is typed as string, so the number is stored as the
                            // text "-1" or "1". The validate handler compares against that text
                            // when it restores a sign.
                            callaza_l_Row["Value"] = (callaza_l_Item.CALLAZA_p_ValueConverted == "-") ? -1 : 1;
                        }
                        else
                        {
                            callaza_l_Row["Value"] = callaza_l_Item.CALLAZA_p_ValueConverted;
                        }
                        
                        callaza_i_dtValuesItemsOld.Rows.Add(callaza_l_Row);
                    }
                }
            }
            catch(Exception callaza_l_err)
            {
                throw callaza_l_err; 
            }
        }

        /// <summary>
        /// Guards every value inserted into a formula text: the value goes in unchanged and is
        /// never reformatted.
        /// </summary>
        private static string CALLAZA_m_HodnotaDoVzorca(string callaza_a_sValue)
        {
            double callaza_l_d;
            if (callaza_a_sValue == null || callaza_a_sValue.Trim().Length == 0 || callaza_a_sValue == "+" || callaza_a_sValue == "-")
            {
                // Null, blank, "+" and "-" pass unchanged, because sign fields and empty items are
                // also substituted into formulas.
                return callaza_a_sValue;
            }
            // A value passes when it parses as a finite number in either the invariant or the
            // current culture, so "12.5" and "1e3" are returned as typed. "abc", "NaN" and
            // "Infinity" fall through to the exception.
            if ((double.TryParse(callaza_a_sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out callaza_l_d) ||
                 double.TryParse(callaza_a_sValue, NumberStyles.Float, CultureInfo.CurrentCulture, out callaza_l_d)) &&
                !double.IsNaN(callaza_l_d) && !double.IsInfinity(callaza_l_d))
            {
                return callaza_a_sValue;
            }
            throw new FormatException("Invalid numeric value: " + callaza_a_sValue);
        }

        /// <summary>
        /// Propagates one edited item through the rule table. Each rule row has ItemIN, ItemOUT, a
        /// Vzorec SQL text, Subst1 to Subst5 and an IDRiadku order. The current wave of inputs
        /// fires its rules, and changed outputs form the next wave.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            ArrayList callaza_l_arlIN = new ArrayList();
            ArrayList callaza_l_arlNextIN = new ArrayList();

            string callaza_l_sItemOUT = "";
            string callaza_l_sSQL = "";
            string callaza_l_sINValue = string.Empty;
            string callaza_l_sINValueOld = string.Empty;
            string callaza_l_sINValueO = string.Empty;
            double callaza_l_dOUTValue = 0;
            double callaza_l_dOUTValueFromQuery = 0;
            bool callaza_l_bINEmpty = false;
            DataTable callaza_l_dt = new DataTable();
            string callaza_l_sZnamienko = "";

            try
            {
                // The rule table may still be missing if the fetch at load failed; it is retried
                // here.
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH);
                }

                if (callaza_i_dtValuesPtab != null && callaza_i_dtValuesPtab.Rows.Count > 0)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    // The form is frozen while many items are updated, then unfrozen and redrawn
                    // once after the loop.
                    CALLAZA_p_SboForm.Freeze(true);

                    callaza_l_arlIN.Add(callaza_a_sItemUID);
                    // The loop stops when a wave produces no changed outputs. It also stops after
                    // the wave that processed the empty input "", even if that wave queued further
                    // items.
                    while (callaza_l_arlIN.Count > 0 && !callaza_l_bINEmpty)
                    {
                        callaza_l_arlNextIN.Clear();
                        foreach (object callaza_o_A in callaza_l_arlIN)
                        {
                            //* Test prazdneho IN
                            if (callaza_o_A.ToString().Equals(string.Empty))
                            {
                                callaza_l_bINEmpty = true;
                            }
                            // Rules for one input are applied in IDRiadku order, so a later rule
                            // sees item values written by an earlier one in the same wave.
                            foreach (DataRow callaza_l_Row in callaza_i_dtValuesPtab.Select("ItemIN='" + callaza_o_A.ToString() + "'", "IDRiadku"))
                            {
                                callaza_l_sItemOUT = callaza_l_Row["ItemOUT"].ToString();
                                //*  Vypocet OUT len ak je neprazdne Vzorec
                                if (!callaza_l_Row["Vzorec"].ToString().Equals(string.Empty))
                                {
                                    callaza_l_sINValueOld = string.Empty;
                                    callaza_l_sINValueO = string.Empty;
                                    callaza_l_sINValue = string.Empty;
                                    //* Načítanie hodnoty IN a IN_old (aj v pripade ked je prazdne (IN nastavené v ptab tlacivka))
                                    if (!callaza_o_A.ToString().Equals(string.Empty))
                                    {
                                        // Old values come from the snapshot, which is not
                                        // refreshed until the whole recalculation ends, so they
                                        // are the pre-edit values even for items changed earlier
                                        // in this run.
                                        callaza_l_sINValueOld = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_o_A.ToString() + "'")[0]["Value"].ToString();
                                    }
                                    // Select(...)[0] requires every ItemOUT named in the table to
                                    // have a snapshot row, which means it must be an item whose
                                    // UID contains CALLAZA_EK.
                                    callaza_l_sINValueO = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sItemOUT + "'")[0]["Value"].ToString();
                                    callaza_l_sSQL = callaza_l_Row["Vzorec"].ToString();
                                    
                                    if (!callaza_o_A.ToString().Equals(string.Empty))
                                    {
                                        #region "Nahradenie textu"

                                        //* Nahradenie textu pre znamienko
                                        if (callaza_l_sSQL.IndexOf("ItemINZold") > -1)
                                        {
                                            // The sign field's UID is the input UID with "Z"
                                            // appended unless it already ends in "Z":
                                            // "CALLAZA_EK12" gives "CALLAZA_EK12Z", while
                                            // "CALLAZA_EK12Z" stays as it is.
                                            callaza_l_sZnamienko = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_o_A.ToString() + ((callaza_o_A.ToString().EndsWith("Z") == false) ? "Z" : "") + "'")[0]["Value"].ToString();
                                            callaza_l_sSQL = callaza_l_sSQL.Replace("ItemINZold", CALLAZA_m_HodnotaDoVzorca(callaza_l_sZnamienko));
                                        }

                                        // ItemINold is replaced before ItemIN, because ItemIN is a
                                        // prefix of it and would otherwise be replaced inside it.
                                        callaza_l_sSQL = callaza_l_sSQL.Replace("ItemINold", CALLAZA_m_HodnotaDoVzorca(callaza_l_sINValueOld));
                                        // The ItemINZ token is replaced before the shorter ItemIN
                                        // token, so it is not consumed by that replacement.
                                        //* Nahradenie textu pre znamienko
                                        if (callaza_l_sSQL.IndexOf("ItemINZ") > -1)
                                        {
                                            callaza_l_sSQL = callaza_l_sSQL.Replace("ItemINZ", CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items.Item(callaza_o_A.ToString() + ((callaza_o_A.ToString().EndsWith("Z") == false) ? "Z" : "")).CALLAZA_p_ValueConverted));
                                        }
                                        // The current value is read from the live item, which may
                                        // already differ from the snapshot after earlier rules in
                                        // this run.
                                        callaza_l_sSQL = callaza_l_sSQL.Replace("ItemIN", CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items.Item(callaza_o_A.ToString()).CALLAZA_p_ValueConverted));
                                        #endregion
                                    }
                                    #region "Nahradenie textu ItemOUT"
                                    // As with the input tokens, the longer ItemOUTold is replaced
                                    // before ItemOUT, which is its prefix.
                                    callaza_l_sSQL = callaza_l_sSQL.Replace("ItemOUTold", CALLAZA_m_HodnotaDoVzorca(callaza_l_sINValueO));
                                    //* Ak je položka INOUT   
                                    callaza_l_sSQL = callaza_l_sSQL.Replace("ItemOUT", CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items.Item(callaza_l_sItemOUT).CALLAZA_p_ValueConverted));
                                    

                                    #endregion

                                    #region "Nahradenie Subst textu"
                                    //* Nahradenie substituicie
                                    for (int i = 1; i <= 5; i++)
                                    {
                                        if (!callaza_l_Row["Subst" + i.ToString()].ToString().Equals(string.Empty))
                                        {
                                            //* Nahradenie textu pre znamienko
                                            if (callaza_l_sSQL.IndexOf(callaza_l_Row["Subst" + i.ToString()].ToString() + "Z") > -1)
                                            {
                                                // The sign token is replaced first so that the plain
                                                // substitution does not consume its prefix.
                                                // Appending "1" to the sign gives "+1" or "-1", a
                                                // factor the formula can multiply by.
                                                callaza_l_sSQL = callaza_l_sSQL.Replace(callaza_l_Row["Subst" + i.ToString()].ToString() + "Z",
                                                CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items.Item(callaza_l_Row["Subst" + i.ToString()].ToString() + "Z").CALLAZA_p_ValueConverted) + "1");
                                            }
                                            callaza_l_sSQL = callaza_l_sSQL.Replace(callaza_l_Row["Subst" + i.ToString()].ToString(),
                                                CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items.Item(callaza_l_Row["Subst" + i.ToString()].ToString()).CALLAZA_p_ValueConverted));
                                        }
                                    }
                                    #endregion

                                    //* Vykonanie query
                                    callaza_l_dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSQL);
                                    // Despite its name, this holds the output's snapshot value,
                                    // which must parse as a number. The new value falls back to it
                                    // when the query returns no rows, and in that case the output
                                    // is not queued.
                                    callaza_l_dOUTValueFromQuery = double.Parse(callaza_l_sINValueO);
                                    callaza_l_dOUTValue = callaza_l_dt.Rows.Count > 0 ? double.Parse(callaza_l_dt.Rows[0]["OutValue"].ToString()) : callaza_l_dOUTValueFromQuery;
                                    callaza_l_sZnamienko = string.Empty;
                                    if (callaza_l_dt.Rows.Count > 0)
                                    {
                                        if (!callaza_l_dt.Rows[0]["Message"].ToString().Equals(string.Empty))
                                        {
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dt.Rows[0]["Message"].ToString(), 1, "", "", "");
                                        }
                                        // The output item is overwritten with the query text
                                        // whenever a row is returned, even when the value is
                                        // unchanged.
                                        CALLAZA_p_Items.Item(callaza_l_sItemOUT).CALLAZA_p_ValueConverted = callaza_l_dt.Rows[0]["OutValue"].ToString();
                                        if(!callaza_l_dt.Rows[0]["Znamienko"].ToString().Equals(string.Empty))
                                        {
                                            //* Povodne znamienko pred zmenou
                                            callaza_l_sZnamienko = CALLAZA_p_Items.Item(callaza_l_sItemOUT + "Z").CALLAZA_p_ValueConverted;
                                            CALLAZA_p_Items.Item(callaza_l_sItemOUT + "Z").CALLAZA_p_ValueConverted = callaza_l_dt.Rows[0]["Znamienko"].ToString();
                                        }
                                    }

                                    //* Ak je rozdiel medzi od nastavenou hodnotou po spracovani hodnota IN tak nacitat dalej rekurzivne
                                    if (callaza_l_dOUTValueFromQuery != callaza_l_dOUTValue)
                                    {
                                        callaza_l_arlNextIN.Add(callaza_l_sItemOUT);
                                    }
                                    else if(callaza_l_dt.Rows.Count > 0 && !callaza_l_dt.Rows[0]["Znamienko"].ToString().Equals(string.Empty) && callaza_l_sZnamienko != CALLAZA_p_Items.Item(callaza_l_sItemOUT + "Z").CALLAZA_p_ValueConverted)
                                    {
                                        callaza_l_arlNextIN.Add(callaza_l_sItemOUT + "Z");
                                    }
                                }
                            }

                        }

                        callaza_l_arlIN.Clear();
                        // The next wave is copied so that clearing callaza_l_arlNextIN at the top
                        // of the loop does not empty it.
                        callaza_l_arlIN = (ArrayList)callaza_l_arlNextIN.Clone();

                        #region "ptab::IN – takéto hodnoty sa nenachádzajú v stĺpci OUT ptab tabuľky, sú to „začiatočné“ hodnoty, na ktorých spúšťame prepočet. Tieto hodnoty sú samostatné – teda nie lenivé."
                        // Once the changes have settled, rules with an empty ItemIN run as one
                        // final wave. The "" entry sets callaza_i_bINEmpty, so this happens only
                        // once and ends the loop after that wave.
                        if (callaza_l_arlIN.Count == 0 && !callaza_l_bINEmpty && callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                        {
                            callaza_l_arlIN.Add("");
                        }
                        #endregion

                    }
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                // The snapshot is rebuilt even when the rule table is empty, so the next edit
                // compares against the values as they are now.
                CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
        }
    }
}
