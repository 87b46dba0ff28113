/*
 * Shows totals handed over from a parent CALLAZA_FDPDPH form and prints them to an fdf file. The
 * constructor keeps the parent only when its type is exactly CALLAZA_FDPDPH. The load then copies
 * the parent's dates, its template name into CALLAZA_ESAB, and the first row of its
 * CALLAZA_p_ResultDPH into items with matching UIDs. Tab buttons switch the pane level.
 * CALLAZA_BZD and the CALLAZA_BK buttons store a row in callaza_i_sRiadok and open CALLAZA_FZDDPH
 * with this form as its parent. CALLAZA_BNH passes this form, the template and the directories set
 * at load to CALLAZA_Vykazy.
 */
using System;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDDPH : CALLAZA_Form
    {
        /// <summary>
        /// Set at load from the add-on and used only when printing; until then they are empty
        /// strings.
        /// </summary>
        string callaza_i_TemplateDphDir;
        string callaza_i_OutputFdfDir;

        /// <summary>
        /// Copied from the parent at load; they stay "" when there is no CALLAZA_FDPDPH parent.
        /// </summary>
        string callaza_i_sDatumOd;
        string callaza_i_sDatumDo;

        /// <summary>
        /// Row chosen by the most recent button press, exposed through CALLAZA_p_Riadok for the
        /// detail form opened with this form as its parent.
        /// </summary>
        string callaza_i_sRiadok;

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return this.callaza_i_clsAddOn;
            }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Null unless the constructor's type check matched. CALLAZA_m_LoadForm reads it only
        /// inside a null check.
        /// </summary>
        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get
            {
                return this.callaza_i_clsFDPDPH;
            }
        }

        public string CALLAZA_p_DatumOd
        {
            get { return callaza_i_sDatumOd; }
        }

        public string CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }

        public string CALLAZA_p_Riadok
        {
            get { return callaza_i_sRiadok; }
        }

        /// <summary>
        /// All text fields start as "" so the public properties never return null before load. The
        /// add-on is stored before the parent check.
        /// </summary>
        public CALLAZA_FDDPH(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_TemplateDphDir = "";
            this.callaza_i_OutputFdfDir = "";

            this.callaza_i_sDatumOd = "";
            this.callaza_i_sDatumDo = "";

            this.callaza_i_sRiadok = "";

            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            this.CALLAZA_m_SettingParentForms();
        }

        void CALLAZA_m_SettingParentForms()
        {
            // The parent is kept only when it is exactly a CALLAZA_FDPDPH form. Otherwise the
            // parent reference stays unset, and the load skips copying the dates, template and
            // totals.
            if (this.CALLAZA_p_ParentObject != null && ((Object)(this.CALLAZA_p_ParentObject)).GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
            {
                this.callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)this.CALLAZA_p_ParentObject;
            }
        }

        #region -----VIRTUAL METHODS-----

        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Runs before the press is handled. Any exception is shown in a message box instead of
        /// propagating. The finally block always hands the event on to the base handler, which sets
        /// BubbleEvent.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        // Each tab button shows its own pane: CALLAZA_FDPH1 gives level 1 and
                        // CALLAZA_FDPH2 gives level 2.
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_BZD":
                        // CALLAZA_BZD opens the detail form for row "100". The detail form reads
                        // this value back through CALLAZA_p_Riadok.
                        this.callaza_i_sRiadok = "100";
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this);
                        break;
                }

                // When the UID is 6 or more characters and does not match the prefix test, the row
                // is reset to "". This also clears the "100" set just above for CALLAZA_BZD. A
                // shorter UID keeps the earlier value.
                if (pVal.ItemUID.Length >= 6)
                {
                    if (pVal.ItemUID.StartsWith("CALLAZA_BK"))
                    {
                        // The two characters after the prefix are taken as the row number. A UID
                        // of exactly the prefix would throw here, and the message box would catch
                        // it.
                        this.callaza_i_sRiadok = pVal.ItemUID.Substring(10, 2);
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this);
                    }
                    else
                    {
                        this.callaza_i_sRiadok = "";
                    }
                }
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs after the press is handled. CALLAZA_BNH can only be pressed when load left it
            // enabled.
            if (pVal.ItemUID == "CALLAZA_BNH")
            {
                this.CALLAZA_m_PrintDPH();
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Any validated item is flagged as changed, looked up by the UID of the event.
            this.CALLAZA_p_Items.get_Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        void CALLAZA_m_LoadForm()
        {
            try
            {
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // Read from the add-on on every load, so the paths used for printing are the ones
                // current when the form opened.
                this.callaza_i_TemplateDphDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputFdfDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (this.CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // The print button is disabled when the parent reports false for
                    // CALLAZA_p_Zaokruhlovanie. Without a parent its state is not touched here.
                    if (!this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
                    {
                        this.CALLAZA_p_Items.get_Item("CALLAZA_BNH").CALLAZA_p_SboItem.Enabled = false;
                    }

                    this.callaza_i_sDatumOd = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;

                    this.CALLAZA_p_Items.get_Item("CALLAZA_ESAB").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;

                    // Only the first row of the parent's result is used. A null or empty table
                    // leaves the items as they are.
                    if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null && this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                    {
                        System.Data.DataRow callaza_l_dtRow = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];

                        foreach (System.Data.DataColumn callaza_l_dtColumn in callaza_l_dtRow.Table.Columns)
                        {
                            // A column is copied only when an item has the same UID as the column
                            // name; other columns are skipped. For example, a column named "X"
                            // with no item "X" is ignored.
                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_dtColumn.ColumnName))
                            {
                                this.CALLAZA_p_Items.get_Item(callaza_l_dtColumn.ColumnName).CALLAZA_p_ValueConverted
                                        = callaza_l_dtRow[callaza_l_dtColumn.ColumnName].ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        void CALLAZA_m_PrintDPH()
        {
            try
            {
                // The status text is shown before the report is generated. The finally block
                // clears it even when generation throws.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_l_cls_Vykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                // The template name is read from CALLAZA_ESAB at print time. The form itself is
                // handed to the generator along with the template and output directories set at
                // load.
                callaza_l_cls_Vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, this.CALLAZA_p_Items.get_Item("CALLAZA_ESAB").CALLAZA_p_Value,
                                    this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
    }
}
