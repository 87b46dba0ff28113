/*
 * Runs a report form that takes its period, dates, rounding and conversion settings and a first
 * result row from a parent CALLAZA_FDPDPH form. On load it copies these into the form items,
 * snapshots every CALLAZA_EK item into a table and fetches a rule table once through a stored
 * procedure. When a CALLAZA_EK item really changes, the rules run as a cascade: each rule's
 * formula gets current and snapshot values put in, runs as a query, and writes the result into a
 * dependent item. The snapshot is then refreshed so the next edit is compared against the new
 * values. Print buttons first fill derived print fields and then pass the form, the template name
 * and the directories to the report and list generators. A CALLAZA_BK button records a
 * two-character row and opens CALLAZA_FZDDPH with this form as its parent.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using System.Resources;
using SAPbobsCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDDPH9 : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// The base constructor runs before this body; the body then empties the directory, date,
        /// row and conversion fields, keeps the add-on and looks for a CALLAZA_FDPDPH parent. Real
        /// directory paths and dates are set only later in CALLAZA_m_LoadForm.
        /// </summary>
        public CALLAZA_FDDPH9(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_TemplateDphDir = "";
            callaza_i_OutputFdfDir = "";

            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";

            callaza_i_sRiadok = "";

            callaza_i_sPrepocetCM = "";

            // Kept in this form's own field; CALLAZA_p_AddOn and, through it, CALLAZA_p_Bussiness
            // read from here.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            //-> SETTING PARENT FORM
            this.CALLAZA_m_SettingParentForms();
        }

        /// <summary>
        /// The period and date properties read through callaza_i_clsFDPDPH. It is set only when the
        /// parent is CALLAZA_FDPDPH, and otherwise those properties throw.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // A null parent, or a parent of any other type, leaves callaza_i_clsFDPDPH unset. The
            // test compares the exact full type name, so a class derived from CALLAZA_FDPDPH would
            // not match.
            if (this.CALLAZA_p_ParentObject != null)
            {
                if (this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
                {
                    callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)this.CALLAZA_p_ParentObject;
                }
            }
        }

        #region "PROPERTIES"

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Each read goes through the add-on, so it returns whatever business object the add-on
        /// holds at that moment.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        //-> PARENT FORMS PROPERTIES

        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get { return callaza_i_clsFDPDPH; }
        }

        /// <summary>
        /// Holds the empty string from the constructor until CALLAZA_m_LoadForm copies the parent's
        /// date; CALLAZA_p_DatumDo below works the same way.
        /// </summary>
        public string CALLAZA_p_DatumOd
        {
            get { return callaza_i_sDatumOd; }
        }

        public string CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }

        /// <summary>
        /// Holds the two characters cut from a pressed CALLAZA_BK item's UID. It is set just before
        /// CALLAZA_FZDDPH is created with this form as parent, and it is emptied by any other press
        /// on an item whose UID has six or more characters.
        /// </summary>
        public string CALLAZA_p_Riadok
        {
            get { return callaza_i_sRiadok; }
        }

        /// <summary>
        /// Holds "Y" or "N" after load, from the parent's conversion flag; the document list print
        /// receives it as a parameter.
        /// </summary>
        public string CALLAZA_p_PrepocetCM
        {
            get { return callaza_i_sPrepocetCM; }
        }

        /// <summary>
        /// Read only by the two document list prints, together with the month, quarter and year
        /// values below.
        /// </summary>
        public string CALLAZA_p_ZdanObdobie
        {
            get { return CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie; }
        }

        public string CALLAZA_p_Mesiac
        {
            get { return CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Mesiac; }
        }

        public string CALLAZA_p_Kvartal
        {
            get { return CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Kvartal; }
        }

        public string CALLAZA_p_Rok
        {
            get { return CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Rok; }
        }

        #endregion

        /// <summary>
        /// The form's own loading runs first and the base load handling after it, so the items
        /// already hold the parent's values when the base code runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();

            // Left out, the base load handling would not run for this form.
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Handles the press before its action: two tab items switch the pane, and a CALLAZA_BK
        /// item records its row and opens the detail form. An exception is shown in a message box
        /// instead of being passed on. The finally block calls the base every time, which also
        /// assigns the out parameter BubbleEvent.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            //-> SET FORM PANELS
            try
            {
                // Example: pressing CALLAZA_FDPH2 sets pane level 2, so the items placed on that
                // pane become visible.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1": CALLAZA_p_SboForm.PaneLevel = 1; break;
                    case "CALLAZA_FDPH2": CALLAZA_p_SboForm.PaneLevel = 2; break;
                }

                //-> Riadkove poloziek
                if (pVal.ItemUID.Length >= 6)
                {
                    if (pVal.ItemUID.StartsWith("CALLAZA_BK"))
                    {
                        // The two characters after the ten-character prefix give the row; for
                        // example CALLAZA_BK05 gives "05". The row is stored before
                        // CALLAZA_m_CreateForm, so the new form can already read CALLAZA_p_Riadok
                        // from this parent while it is created.
                        callaza_i_sRiadok = pVal.ItemUID.Substring(10, 2);
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this);
                    }
                    else
                    {
                        // Any other press clears the row, so a later detail form cannot pick up a
                        // row left from an earlier press.
                        callaza_i_sRiadok = "";
                    }
                }

               
            }
            catch (Exception exc)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message);
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Handles the press after its action. Each print button first fills the fields its report
        /// needs and then generates the output. The order matters: CALLAZA_BNH splits lines into
        /// print fields before the report takes its values from the form.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BNH":
                    CALLAZA_m_NaplnItemsLevel3();
                    CALLAZA_m_PrintDPH();

                    break;

                case "CALLAZA_BZD":
                    CALLAZA_m_PrintZoznamDokladov();

                    break;

                case "CALLAZA_BZPD":
                    CALLAZA_m_PrintZoznamPrepocDokladov();

                    break;

                case "CALLAZA_BNHP":
                    this.CALLAZA_m_NastaveniePrePotvrdenie();
                    CALLAZA_m_NaplnItemsLevel3Potvrdenie();
                    CALLAZA_m_PrintPotvrdenie();

                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Every validated item is flagged as changed. Only CALLAZA_EK items that really changed
        /// start a recalculation.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;

            // Work starts only when SAP marks the item as really changed. IndexOf finds the prefix
            // anywhere in the UID, not only at its start.
            if (pVal.ItemUID.IndexOf("CALLAZA_EK") > -1 && pVal.ItemChanged)
            {
                // Searches for Z in only the last character, so the test is true just for sign
                // items whose UID ends in Z.
                if (pVal.ItemUID.IndexOf("Z", pVal.ItemUID.Length - 1, 1) > -1)
                {
                    // A sign item may hold only "+" or "-". Any other entry is put back from the
                    // snapshot ("-1" gives "-", anything else gives "+"), it is marked unchanged
                    // again, and no recalculation runs.
                    if (!CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted.Equals("+") && !CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted.Equals("-"))
                    {
                        CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted = callaza_i_dtValuesItemsOld.Select("ItemUID='" + pVal.ItemUID + "'")[0]["Value"].ToString() == "-1" ? "-" : "+";
                        CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = false;
                    }
                    else
                    {
                        // A valid sign change starts the cascade from the sign item itself, so
                        // rules whose ItemIN is that Z item are the ones that run.
                        CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                    }
                }
                else
                {
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Copies the parent's settings and its first result row into the items, builds the
        /// snapshot and loads the rules once. Without a CALLAZA_FDPDPH parent, only the snapshot
        /// and the rule load run, and the rule load is then called with whatever
        /// callaza_i_sTemplateDPHNazovProc already holds, because it is not assigned.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // Without the parent's rounding option, the precision comes from the company's
                    // TotalsAccuracy setting, and int.Parse throws if that text is not a whole
                    // number. With the option, two decimals are used. Both split methods use this
                    // value to cut the decimals.
                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
                    {
                        string sTotalsAccuracy = "";
                        this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref sTotalsAccuracy);
                        callaza_i_iTotalsAccuracy = int.Parse(sTotalsAccuracy);
                    }
                    else
                    {
                        callaza_i_iTotalsAccuracy = 2;
                    }

                    // When conversion is off, the converted document list button is disabled and
                    // "N" is passed to the document list; otherwise "Y" is passed.
                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Enabled = false;

                        callaza_i_sPrepocetCM = "N";
                    }
                    else
                    {
                        callaza_i_sPrepocetCM = "Y";
                    }

                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;

                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    callaza_i_sTemplateDPHNazovProc = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;

					// This overwrites the template name read from CALLAZA_ESAB just above. The
					// Ptab rules and the document lists always use this fixed name.
					callaza_i_sTemplateDPHNazovProc = "dph2009sk_1";

                    // The index is taken from the fixed name but applied to the CALLAZA_ESAB
                    // value. The items are shown only when the suffix after the first "_" differs
                    // from "1".
                    if (this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value.Substring(callaza_i_sTemplateDPHNazovProc.IndexOf("_") + 1) != "1")
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_LSP").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_HSP").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_SboForm.Items.Item("CALLAZA_RSP").Visible = true;

                        //-> from 2nd panel to 1st panel
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                    }

                    // Only row 0 of the parent's result is used. Each column whose name equals an
                    // item UID fills that item with its value as text; all other columns are
                    // ignored, and a null or empty result leaves the items as they are.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null)
                    {
                        if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                        {
                            DataRow dr = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
                            foreach (DataColumn dc in dr.Table.Columns)
                            {
                                if (this.CALLAZA_p_Items.CALLAZA_m_Contains(dc.ColumnName))
                                {
                                    this.CALLAZA_p_Items.Item(dc.ColumnName).CALLAZA_p_ValueConverted = dr[dc.ColumnName].ToString();
                                }
                            }
                        }
                    }
                }

                // The snapshot table is built anew on every load, with text columns ItemUID and
                // Value. It is filled only after the parent's values are in the items, so it
                // starts from those values.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(System.String));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(System.String));
                CALLAZA_m_NacitanieHodnot();

                // The rules are fetched at most once per form. A failed fetch leaves the flag
                // false, so CALLAZA_m_PrepocetHodnot tries again on the next edit.
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// The procedure name is made of "sp_", the add-on's namespace prefix and code, and
        /// "_DPH_Ptab"; for a prefix X and code Y it is sp_XY_DPH_Ptab. Its only parameter is the
        /// template name. On success the result table is kept and the flag is set. On error only a
        /// message box is shown, and both stay as they were.
        /// </summary>
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                ArrayList sParameters = new ArrayList();
                sParameters.Add(callaza_a_sTemplateDPH);//TemplateDPH

                CALLAZA_ResultSP callaza_lclResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", sParameters, false);

                if (!callaza_lclResultSP.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPtab = callaza_lclResultSP.CALLAZA_p_ResultTable;
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lclResultSP.CALLAZA_p_ErrorDescription);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        #region "VYTLAC"
        //-> VYTLAC DPH
        private void CALLAZA_m_PrintDPH()
        {
            // Shows a loading message, generates the fdf output from this form's items with the
            // template named in CALLAZA_ESAB, and clears the status bar in finally, even when
            // generation fails.
            try
            {
                //#WORK_START
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                // Passes the form itself, whose items now hold the print fields that
                // CALLAZA_m_NaplnItemsLevel3 has just filled.
                new CALLAZA_Vykazy(CALLAZA_p_Bussiness).CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                //#WORK_END
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        //-> VYTLAC ZOZNAM DOKLADOV
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                //#WORK_START
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                // The printer gets the CALLAZA_ESAB value as its template, but the fixed procedure
                // name, the two dates, the Y/N conversion flag and the parent's four period values
                // as arguments.
                new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness)
                    { CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value}
                        .CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                //#WORK_END
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        //-> VYTLAC ZOZNAM PREPOCITANYCH DOKLADOV
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                //#WORK_START
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                // Same pattern as the document list, but without the conversion flag among the
                // arguments.
                new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness) 
                    { CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value}
                        .CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        //-> VYTLAC POTVRDENIE
        private void CALLAZA_m_PrintPotvrdenie()
        {
            try
            {
                //#WORK_START
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The template here is the fixed procedure name with "_Potvrdenie" added, giving
                // dph2009sk_1_Potvrdenie, and not the CALLAZA_ESAB value used for the main report.
                clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, callaza_i_sTemplateDPHNazovProc + "_Potvrdenie", callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }
        #endregion

        /// <summary>
        /// Fills three derived items for the confirmation report from other items. Each one is
        /// emptied first, so a branch that sets nothing leaves it empty rather than keeping an
        /// earlier value.
        /// </summary>
        private void CALLAZA_m_NastaveniePrePotvrdenie()
        {
            try
            {
                CALLAZA_p_Items.Item("CALLAZA_EULC").CALLAZA_p_Value = string.Empty;
                // The two parts are always joined with one space, so two empty parts still give "
                // ".
                CALLAZA_p_Items.Item("CALLAZA_EULC").CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_EUL").CALLAZA_p_Value + " " + CALLAZA_p_Items.Item("CALLAZA_ECUL").CALLAZA_p_Value;

                CALLAZA_p_Items.Item("CALLAZA_EZOB").CALLAZA_p_Value = string.Empty;
                string sRok = "/" + CALLAZA_p_Items.Item("CALLAZA_EZOR").CALLAZA_p_Value;
                // A filled CALLAZA_EZOM gives its value, a slash and the CALLAZA_EZOR value.
                // Without it, CALLAZA_EZOS values "1" to "4" give a Roman numeral followed by "/"
                // and the year value, for example "2" gives "II/" plus the year. Any other
                // CALLAZA_EZOS value leaves CALLAZA_EZOB empty.
                if (!CALLAZA_p_Items.Item("CALLAZA_EZOM").CALLAZA_p_Value.Equals(string.Empty))
                {
                    CALLAZA_p_Items.Item("CALLAZA_EZOB").CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_EZOM").CALLAZA_p_Value + "/" + CALLAZA_p_Items.Item("CALLAZA_EZOR").CALLAZA_p_Value;
                }
                else
                {
                    switch (CALLAZA_p_Items.Item("CALLAZA_EZOS").CALLAZA_p_Value)
                    {
                        case "1":
                            CALLAZA_p_Items.Item("CALLAZA_EZOB").CALLAZA_p_Value = "I" + sRok;
                            break;
                        case "2":
                            CALLAZA_p_Items.Item("CALLAZA_EZOB").CALLAZA_p_Value = "II" + sRok;
                            break;
                        case "3":
                            CALLAZA_p_Items.Item("CALLAZA_EZOB").CALLAZA_p_Value = "III" + sRok;
                            break;
                        case "4":
                            CALLAZA_p_Items.Item("CALLAZA_EZOB").CALLAZA_p_Value = "IV" + sRok;
                            break;
                    }
                }

                CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_p_Value = string.Empty;
                // The identifier is CALLAZA_EIC if filled, and otherwise CALLAZA_ERC.
                if (!CALLAZA_p_Items.Item("CALLAZA_EIC").CALLAZA_p_Value.Equals(string.Empty))
                {
                    CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_EIC").CALLAZA_p_Value;
                }
                else
                {
                    CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_ERC").CALLAZA_p_Value;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Snapshots every CALLAZA_EK item into callaza_i_dtValuesItemsOld. Sign items (names
        /// ending with Z) are stored as -1 for "-" and 1 otherwise. Other items are stored as their
        /// converted text.
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
			try
            {
                // Clear keeps the columns and drops all rows, so each call makes a full new
                // snapshot and never adds to an old one.
                callaza_i_dtValuesItemsOld.Clear();

                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                DataRow dr;
                foreach (CALLAZA_Item dficItem in CALLAZA_p_Items)
                {
                    if (dficItem.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EK", 0) > -1)
                    {
                        dr = callaza_i_dtValuesItemsOld.NewRow();
                        dr["ItemUID"] = dficItem.CALLAZA_p_SboItem.UniqueID;

                        // Here a Z anywhere in the UID marks a sign item, while the validate
                        // handler checks only the last character.
                        if (dficItem.CALLAZA_p_SboItem.UniqueID.IndexOf("Z", 0) > -1)
                        {
                            // The integer -1 or 1 goes into a string column and is stored as "-1"
                            // or "1". The validate handler compares against "-1" when it puts back
                            // an invalid sign.
                            dr["Value"] = dficItem.CALLAZA_p_ValueConverted == "-" ? -1 : 1;
                        }
                        else
                        {
                            dr["Value"] = dficItem.CALLAZA_p_ValueConverted;
                        }

                        callaza_i_dtValuesItemsOld.Rows.Add(dr);
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Spreads one edit through the rule table, one generation at a time. Each pass takes the
        /// items changed in the previous pass, runs every rule whose ItemIN matches in IDRiadku
        /// order, writes results into ItemOUT, and queues outputs whose value or sign changed. The
        /// form is frozen while this runs. The snapshot is refreshed at the end.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            ArrayList callaza_lclItemsIN = new ArrayList();
            ArrayList callaza_lclItemsINNew = new ArrayList();

            string callaza_lclItemOUT = "";
            string callaza_lclItemINvalue = "";
            string callaza_lclItemINvalueOld = "";
            string callaza_lclItemINZvalueOld = "";
            string callaza_lclItemOUTvalueOld = "";
            double callaza_lclItemINvalueDbl;
            double callaza_lclItemOUTvalueDbl;
            bool callaza_lclProcessFinish = false;

            try
            {
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                // Without rules nothing is recalculated, but the snapshot is still refreshed at
                // the end of the method.
                if (callaza_i_dtValuesPtab != null && callaza_i_dtValuesPtab.Rows.Count > 0)
                {
                    //#WORK_START
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                    CALLAZA_p_SboForm.Freeze(true);

                    // The edited item alone is the input of the first pass.
                    callaza_lclItemsIN.Add(callaza_a_sItemUID);
                    // The loop stops when a pass queues nothing and no rules with an empty ItemIN
                    // exist, or right after the pass that holds the empty entry.
                    while (callaza_lclItemsIN.Count > 0 && callaza_lclProcessFinish == false)
                    {
                        callaza_lclItemsINNew.Clear();
                        foreach (object xxx in callaza_lclItemsIN)
                        {
                            // The empty entry marks the last pass; rules with an empty ItemIN
                            // still run in it before the loop stops.
                            if (xxx.ToString().Equals(string.Empty))
                            {
                                callaza_lclProcessFinish = true;
                            }

                            // Example: after an edit of CALLAZA_EK05 this selects all rows whose
                            // ItemIN is CALLAZA_EK05, ordered by IDRiadku, so rules with a lower
                            // IDRiadku write their outputs first.
                            foreach (DataRow dr in callaza_i_dtValuesPtab.Select("ItemIN='" + xxx.ToString() + "'", "IDRiadku"))
                            {
                                callaza_lclItemOUT = dr["ItemOUT"].ToString();

                                // Rows with an empty Vzorec are skipped completely: they neither
                                // write an output nor queue anything.
                                if (!dr["Vzorec"].ToString().Equals(string.Empty))
                                {
                                    callaza_lclItemINvalueOld = string.Empty;
                                    callaza_lclItemOUTvalueOld = string.Empty;
                                    callaza_lclItemINZvalueOld = string.Empty;

                                    if (!xxx.ToString().Equals(string.Empty))
                                    {
                                        // The old value comes from callaza_i_dtValuesItemsOld,
                                        // which is the snapshot from before this recalculation. It
                                        // is only refreshed after the whole cascade ends, so "old"
                                        // placeholders keep the pre-edit value in every pass.
                                        callaza_lclItemINvalueOld = callaza_i_dtValuesItemsOld.Select("ItemUID='" + xxx.ToString() + "'")[0]["Value"].ToString();
                                    }

                                    // ItemOUT must be an item in the snapshot, which holds only
                                    // CALLAZA_EK items; otherwise indexing with [0] throws.
                                    callaza_lclItemOUTvalueOld = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_lclItemOUT + "'")[0]["Value"].ToString();

                                    callaza_lclItemINvalue = dr["Vzorec"].ToString();

                                    //-> nahradenie premennej hodnotou z polozky
                                    if (!xxx.ToString().Equals(string.Empty))
                                    {
                                        //-> nahradenie premennej hodnotou z polozky po aktualizacii (znamienko)
                                        if (callaza_lclItemINvalue.IndexOf("ItemINZold") > -1)
                                        {
                                            // For a value item such as CALLAZA_EK18 the sign item
                                            // is CALLAZA_EK18Z. When the input already ends in Z
                                            // it is used as it is.
                                            callaza_lclItemINZvalueOld = callaza_i_dtValuesItemsOld.Select("ItemUID='" + xxx.ToString() + (xxx.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
                                            callaza_lclItemINvalue = callaza_lclItemINvalue.Replace("ItemINZold", CALLAZA_m_HodnotaDoVzorca(callaza_lclItemINZvalueOld));
                                        }

                                        // The longer names ItemINZold and ItemINold are replaced
                                        // before ItemINZ and ItemIN, because the shorter names are
                                        // prefixes of them and would otherwise match inside them.
                                        callaza_lclItemINvalue = callaza_lclItemINvalue.Replace("ItemINold", CALLAZA_m_HodnotaDoVzorca(callaza_lclItemINvalueOld));
                                        // ItemINZ is replaced before ItemIN, because ItemIN is a
                                        // prefix of it.
                                        if (callaza_lclItemINvalue.IndexOf("ItemINZ") > -1)
                                        {
                                            callaza_lclItemINvalue = callaza_lclItemINvalue.Replace("ItemINZ", 
                                                CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items.Item(xxx.ToString() + (xxx.ToString().EndsWith("Z") == false ? "Z" : "")).CALLAZA_p_ValueConverted));
                                        }

                                        callaza_lclItemINvalue = callaza_lclItemINvalue.Replace("ItemIN", CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items.Item(xxx.ToString()).CALLAZA_p_ValueConverted));
                                    }

                                    //-> nahradenie premennej hodnotou z polozky
                                    callaza_lclItemINvalue = callaza_lclItemINvalue.Replace("ItemOUTold", CALLAZA_m_HodnotaDoVzorca(callaza_lclItemOUTvalueOld));
                                    // ItemOUTold was replaced on the line before, so only the bare
                                    // name is left here, and it takes the output's current value.
                                    // Both replacements run also in the pass with an empty ItemIN.
                                    callaza_lclItemINvalue = callaza_lclItemINvalue.Replace("ItemOUT", CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items.Item(callaza_lclItemOUT).CALLAZA_p_ValueConverted));

                                    //-> substitucia hodnot
                                    for (int i = 1; i <= 5; i++)
                                    {
                                        // Up to five item UIDs, from Subst1 to Subst5, are
                                        // replaced by those items' current values; an empty column
                                        // is skipped.
                                        if (!dr["Subst" + Convert.ToString(i)].ToString().Equals(string.Empty))
                                        {
                                            // The sign item's name, the UID plus Z, is replaced
                                            // first by its sign followed by "1", so "-" gives "-1"
                                            // and "+" gives "+1". The plain UID is a prefix of
                                            // that name and is replaced only afterwards.
                                            if (callaza_lclItemINvalue.IndexOf(dr["Subst" + Convert.ToString(i)].ToString() + "Z") > -1)
                                            {
                                                callaza_lclItemINvalue = callaza_lclItemINvalue.Replace(dr["Subst" + Convert.ToString(i)].ToString() + "Z",
                                                                    CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items.Item(dr["Subst" + Convert.ToString(i)].ToString() + "Z").CALLAZA_p_ValueConverted) + "1");
                                            }

                                            callaza_lclItemINvalue = callaza_lclItemINvalue.Replace(dr["Subst" + Convert.ToString(i)].ToString(),
                                                        CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items.Item(dr["Subst" + Convert.ToString(i)].ToString()).CALLAZA_p_ValueConverted));
                                        }
                                    }

                                    // The substituted formula is run as a query. It must return
                                    // one row with OutValue, Message and Znamienko columns.
                                    // CALLAZA_m_HodnotaDoVzorca only lets numbers or signs into
                                    // the text.
                                    DataTable dtxx = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lclItemINvalue);
                                    // The output's snapshot value, parsed with the current
                                    // culture, is the baseline that decides whether the output
                                    // counts as changed.
                                    callaza_lclItemINvalueDbl = double.Parse(callaza_lclItemOUTvalueOld);
                                    // A result without a row leaves the output as it is.
                                    callaza_lclItemOUTvalueDbl = dtxx.Rows.Count > 0 ? double.Parse(dtxx.Rows[0]["OutValue"].ToString()) : callaza_lclItemINvalueDbl;

                                    string aaa = string.Empty;

                                    if (dtxx.Rows.Count > 0)
                                    {
                                        if (!dtxx.Rows[0]["Message"].ToString().Equals(string.Empty))
                                        {
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtxx.Rows[0]["Message"].ToString());
                                        }

                                        // The output item gets OutValue even when it equals the
                                        // old value; only the queueing below depends on a
                                        // difference.
                                        CALLAZA_p_Items.Item(callaza_lclItemOUT).CALLAZA_p_ValueConverted = dtxx.Rows[0]["OutValue"].ToString();
                                        if (!dtxx.Rows[0]["Znamienko"].ToString().Equals(string.Empty))
                                        {
                                            // aaa keeps the sign from before the overwrite, so a
                                            // change of the sign alone can be seen below.
                                            aaa = CALLAZA_p_Items.Item(callaza_lclItemOUT + "Z").CALLAZA_p_ValueConverted;
                                            CALLAZA_p_Items.Item(callaza_lclItemOUT + "Z").CALLAZA_p_ValueConverted = dtxx.Rows[0]["Znamienko"].ToString();
                                        }
                                    }

                                    // The new value is compared with the snapshot, not with the
                                    // value before this rule ran. A second rule that writes the
                                    // same output in the same pass is therefore also compared with
                                    // the value from before the edit.
                                    if (callaza_lclItemINvalueDbl != callaza_lclItemOUTvalueDbl)
                                    {
                                        callaza_lclItemsINNew.Add(callaza_lclItemOUT);
                                    }
                                    else
                                    {
                                        if (dtxx.Rows.Count > 0 && !dtxx.Rows[0]["Znamienko"].ToString().Equals(string.Empty) &&
                                                aaa != CALLAZA_p_Items.Item(callaza_lclItemOUT + "Z").CALLAZA_p_ValueConverted)
                                        {
                                            // A changed sign alone queues the Z item, so rules
                                            // whose ItemIN is the sign item run in the next pass.
                                            callaza_lclItemsINNew.Add(callaza_lclItemOUT + "Z");
                                        }
                                    }
                                }
                            }
                        }

                        callaza_lclItemsIN.Clear();
                        // The next pass works on a copy of what this pass queued; the same output
                        // can appear more than once if several rules changed it.
                        callaza_lclItemsIN = (ArrayList)callaza_lclItemsINNew.Clone();
                        // When no rule changed anything, one extra pass runs the rules with an
                        // empty ItemIN, if any exist. Adding "" sets callaza_lclProcessFinish on
                        // that pass, so those rules run once and the loop then ends.
                        if (callaza_lclItemsIN.Count == 0 && callaza_lclProcessFinish == false && callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                        {
                            callaza_lclItemsIN.Add("");
                        }
                    }

                    // The form is unfrozen and redrawn once, after the whole cascade, rather than
                    // once per written item.
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();

                    CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                }

                // From now on the new values count as the old values when the next edit is checked
                // or recalculated.
                CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Checks a value before it is put into formula text. Null, empty, "+" and "-" are returned
        /// unchanged. Any other text may contain only digits, '.', '+' and '-', and must parse as a
        /// number under the invariant culture; otherwise FormatException is thrown. The text itself
        /// is returned, not a reformatted number.
        /// </summary>
        private static string CALLAZA_m_HodnotaDoVzorca(string callaza_a_sValue)
        {
            if (string.IsNullOrEmpty(callaza_a_sValue) || callaza_a_sValue == "+" || callaza_a_sValue == "-")
            {
                return callaza_a_sValue;
            }

            double callaza_lclValue;
            foreach (char c in callaza_a_sValue)
            {
                // Example: "1,5" fails here on the comma, while "1-2" passes this check and fails
                // only the parse below.
                if (!char.IsDigit(c) && c != '.' && c != '+' && c != '-')
                {
                    throw new FormatException(callaza_a_sValue);
                }
            }

            if (!double.TryParse(callaza_a_sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out callaza_lclValue))
            {
                throw new FormatException(callaza_a_sValue);
            }

            // "12.50" comes back as "12.50" and is not reformatted to "12.5".
            return callaza_a_sValue;
        }

        /// <summary>
        /// Splits lines 01 to 36 into integer and decimal print fields. Zero lines have their print
        /// fields cleared.
        /// </summary>
        private void CALLAZA_m_NaplnItemsLevel3()
        {
            // Splits every line from 01 to 36 into a print field for the integer part, ending in
            // 1, and one for the decimal part, ending in 2.
            string callaza_lclINTvalue = default;
            string callaza_lclDECvalue = default;
            try
            {
                string sItemUID;
                string znamienko = "";
                for (int i = 1; i <= 36; i++)
                {
                    // The helper gets i and 2 and returns the row text used in all three UIDs:
                    // CALLAZA_EK plus the row is read, and CALLAZA_E plus the row plus 1 or 2 is
                    // written.
                    sItemUID = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(i, 2);

                    // The split returns the integer part and the decimal part as text through its
                    // out parameters.
                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items.Item("CALLAZA_EK" + sItemUID).CALLAZA_p_ValueConverted, out callaza_lclINTvalue, out callaza_lclDECvalue);


                    znamienko = "";

                    //-> "CALLAZA_EK18", "CALLAZA_EK19", "CALLAZA_EK24", "CALLAZA_EK25"
                    if (i >= 18 && i <= 19 || i >= 24 && i <= 25)
                    {
                        //-> znamienko
                        if (CALLAZA_p_Items.Item("CALLAZA_EK" + sItemUID + "Z").CALLAZA_p_ValueConverted == "+")
                        {
                            znamienko = "+";
                        }
                    }

                    // An integer part of "" becomes "0", and "-" becomes "-0", so a negative value
                    // below one still prints its minus sign.
                    callaza_lclINTvalue = callaza_lclINTvalue == "" || callaza_lclINTvalue == "-" ? callaza_lclINTvalue + "0" : callaza_lclINTvalue;

                    // A line is cleared only when the integer part is exactly "0" and the decimal
                    // part is exactly "0"; "-0" or "00" still print.
                    if (callaza_lclINTvalue != "0" || callaza_lclDECvalue != "0")
                    {
                        CALLAZA_p_Items.Item("CALLAZA_E" + sItemUID + "1").CALLAZA_p_ValueConverted = znamienko + callaza_lclINTvalue;
                        // Decimals are cut, not rounded, to callaza_i_iTotalsAccuracy digits.
                        // Example: "125" with accuracy 2 gives "12".
                        CALLAZA_p_Items.Item("CALLAZA_E" + sItemUID + "2").CALLAZA_p_ValueConverted = callaza_lclDECvalue.Substring(0, callaza_lclDECvalue.Length < callaza_i_iTotalsAccuracy ? 
                            callaza_lclDECvalue.Length : callaza_i_iTotalsAccuracy);
                    }
                    else
                    {
                        CALLAZA_p_Items.Item("CALLAZA_E" + sItemUID + "1").CALLAZA_p_ValueConverted = string.Empty;
                        CALLAZA_p_Items.Item("CALLAZA_E" + sItemUID + "2").CALLAZA_p_ValueConverted = string.Empty;
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        private void CALLAZA_m_NaplnItemsLevel3Potvrdenie()
        {
            string callaza_lclINTvalue = default;
            string callaza_lclDECvalue = default;

            try
            {
                string sItemUID;

                //-> split whole value as int and dec
                for (int i = 27; i <= 32; i++)
                {
                    // A plain ToString is enough here, because every number from 27 to 32 already
                    // has two digits.
                    sItemUID = Convert.ToString(i);

                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items.Item("CALLAZA_EK" + sItemUID).CALLAZA_p_ValueConverted, out callaza_lclINTvalue, out callaza_lclDECvalue);
                    // Same fix as in the other split: "" becomes "0" and "-" becomes "-0" before
                    // the zero test.
                    callaza_lclINTvalue = callaza_lclINTvalue == "" || callaza_lclINTvalue == "-" ? callaza_lclINTvalue + "0" : callaza_lclINTvalue;

                    if (callaza_lclINTvalue != "0" || callaza_lclDECvalue != "0")
                    {
                        // The decimal part is cut to callaza_i_iTotalsAccuracy digits, and a
                        // shorter part is kept whole, so "5" with accuracy 2 gives "1234,5".
                        CALLAZA_p_Items.Item("CALLAZA_E" + sItemUID + "1").CALLAZA_p_ValueConverted = callaza_lclINTvalue + "," + callaza_lclDECvalue.Substring(0, callaza_lclDECvalue.Length < callaza_i_iTotalsAccuracy ? 
                            callaza_lclDECvalue.Length : callaza_i_iTotalsAccuracy);
                    }
                    else
                    {
                        CALLAZA_p_Items.Item("CALLAZA_E" + sItemUID + "1").CALLAZA_p_ValueConverted = string.Empty;
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
    }
}
