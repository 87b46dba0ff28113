/*
 * Lets the user tick rows in the CALLAZA_MPP matrix and passes the chosen series back to a
 * CALLAZA_FVPLN parent form. The constructor reads three SQL selects from the form's XML source:
 * the first fills the matrix when the form loads, and the other two are compared when button "1"
 * is pressed. On that press, every ticked row must share one Mena, Method and Grouped combination.
 * Their series are then joined into a comma list, and if the two duplicate queries disagree the
 * user must confirm before the list and grouping are written to the parent and the form closes.
 * Double-clicking a row opens CALLAZA_FDPPLN for that row's series, and button "2" clears the
 * parent's series.
 */
namespace CALLAZA.BANKA
{
    using CALLAZA.Base;
    using CALLAZA.Base.Controls;
    using CALLAZA.Base.Controls.Collections;
    using CALLAZA.Base.Form;
    using System;
    using System.Collections;
    using System.Resources;
    using System.Windows.Forms;

    public partial class CALLAZA_FZPP : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Returns the add-on given to the constructor; CALLAZA_p_Bussiness below reaches the
        /// business layer through it.
        /// </summary>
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
        /// Stays empty until a matrix row is double-clicked.
        /// </summary>
        public string CALLAZA_p_Series
        {
            get
            {
                return this._sSeries;
            }
        }


        /// <summary>
        /// Sets field defaults, keeps the parent only if it is a CALLAZA_FVPLN, and then loads
        /// selects 1, 2 and 3 from CALLAZA_p_SqlSourceFileName for the matrix and the two duplicate
        /// checks.
        /// </summary>
        public CALLAZA_FZPP(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_sFormName = "CALLAZA_FZPP";
            this.callaza_i_sErrMsg = string.Empty;
            this._sSeries = "";
            this._htFZPPParams = new Hashtable();
            this.callaza_i_sSelectMatrix = "";
            this.callaza_i_sSelectDuplDoklad1 = "";
            this.callaza_i_sSelectDuplDoklad2 = "";
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The type is matched by its full name, so only that exact class qualifies and a
            // subclass would not.
            if ((callaza_a_ParentObject != null) && (this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_FVPLN"))
            {
                this._clsFVPLN = (CALLAZA_FVPLN) this.CALLAZA_p_ParentObject;
            }
            this.callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            this.callaza_i_sSelectDuplDoklad1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
            this.callaza_i_sSelectDuplDoklad2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Row values below 1 are ignored, so only double-clicks on matrix rows open a
                // detail form.
                if (pVal.Row > 0)
                {
                    if (pVal.ItemUID == "CALLAZA_MPP")
                    {
                        this.CALLAZA_m_DetailDavky(ref pVal);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            // The base handler runs whether or not the detail step succeeded, and it sets
            // BubbleEvent.
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's own setup, including filling the matrix, runs before the base load event.
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                switch (pVal.ItemUID)
                {
                    case "1":
                    {
                        string vs_Series = "";
                        string vs_IsGrouped = "";
                        // The check runs only when FormMode is 2 and the matrix has rows;
                        // otherwise the switch is left with BubbleEvent still true and the press
                        // goes on to the base handler.
                        if ((pVal.FormMode != 2) || (this._sboMatrix.RowCount <= 0))
                        {
                            break;
                        }
                        string vs_ValuesGr = "";
                        int row = 1;
                        // Rows are numbered from 1; GetLineData copies each row's values into the
                        // user data sources read below.
                        while (row <= this._sboMatrix.RowCount)
                        {
                            this._sboMatrix.GetLineData(row);
                            if (this._usdYN.ValueEx == "Y")
                            {
                                // The first ticked row sets the key: for example, Mena, Method and
                                // Grouped values A, B and Y give "A|B|Y", and every later ticked
                                // row must build the same string.
                                if (vs_ValuesGr == "")
                                {
                                    vs_ValuesGr = this._usdMena.ValueEx + "|" + this._usdMethod.ValueEx + "|" + this._usdGrouped.ValueEx;
                                }
                                if (vs_ValuesGr != (this._usdMena.ValueEx + "|" + this._usdMethod.ValueEx + "|" + this._usdGrouped.ValueEx))
                                {
                                    vs_Series = "";
                                    BubbleEvent = false;
                                    this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                                    this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                                    // This break leaves only the while loop; the BubbleEvent test
                                    // after the loop then leaves the switch.
                                    break;
                                }
                                // Series are joined with a trailing comma, for example "12,15,"
                                // becomes "12,15" below; vs_IsGrouped keeps the grouping of the last
                                // ticked row, which equals all the others.
                                vs_Series = vs_Series + this._usdSeries.ValueEx + ",";
                                vs_IsGrouped = this._usdGrouped.ValueEx;
                            }
                            row++;
                        }
                        if (!BubbleEvent)
                        {
                            break;
                        }
                        if (vs_Series != "")
                        {
                            vs_Series = vs_Series.Substring(0, vs_Series.Length - 1);
                        }
                        // Both duplicate queries get the same series list in place of
                        // callaza_parameter; if no row is ticked, the list is empty.
                        string cmdText = this.callaza_i_sSelectDuplDoklad1.Replace("callaza_parameter", vs_Series);
                        // Only the first value of each result is compared, and a difference leads
                        // to a confirmation prompt.
                        string vs_DuplDoklad1Value = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(cmdText);
                        cmdText = this.callaza_i_sSelectDuplDoklad2.Replace("callaza_parameter", vs_Series);
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(cmdText) != vs_DuplDoklad1Value)
                        {
                            this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_02");
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                            // MessageBox returns the number of the pressed button, so only the
                            // first button, captioned Yes, keeps BubbleEvent true; No stops the
                            // press.
                            BubbleEvent = this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1;
                        }
                        if (BubbleEvent)
                        {
                            // _clsFVPLN is set only when the parent is CALLAZA_FVPLN, so this
                            // assignment and the Cancel branch depend on the form being opened
                            // from that parent.
                            this._clsFVPLN.CALLAZA_p_SeriesPP = vs_Series;
                            this._clsFVPLN.CALLAZA_p_GroupedPP = vs_IsGrouped;
                            // The form closes only after the parent holds the new series and
                            // grouping.
                            base.CALLAZA_p_SboForm.Close();
                        }
                        break;
                    }
                    case "2":
                        // Button 2 clears only the parent's series; its grouping keeps its earlier
                        // value.
                        this._clsFVPLN.CALLAZA_p_SeriesPP = "";
                        break;
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            // A blocked press stops here, so the base handler sees only presses that passed the
            // checks or were confirmed.
            if (BubbleEvent)
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        private void CALLAZA_m_DetailDavky(ref SAPbouiCOM.ItemEvent pVal)
        {
            try
            {
                // The series from Col1 is stored in _sSeries, which the detail form reads back
                // through CALLAZA_p_Series since this form is passed as its parent.
                this._sSeries = base.CALLAZA_p_Matrixes["CALLAZA_MPP"].CALLAZA_m_GetCellValue("Col1", pVal.Row);
                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPPLN", this);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Every argument is false, turning off each toolbar icon this base method controls
                // while the form is shown.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The matrix is filled from select 1 first; the matrix object and the user data
                // sources bound to its columns are then fetched for the button 1 check.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(base.CALLAZA_p_SboForm, "CALLAZA_MPP", this.callaza_i_sSelectMatrix);
                this._sboMatrix = (SAPbouiCOM.Matrix) base.CALLAZA_p_SboForm.Items.Item("CALLAZA_MPP").Specific;
                this._usdSeries = base.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_SER");
                this._usdMena = base.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_MEN");
                this._usdMethod = base.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_MET");
                this._usdGrouped = base.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_GRP");
                this._usdYN = base.CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_YN");
                // Marks the parent as having an open FZPP form, which also needs the parent to be
                // CALLAZA_FVPLN.
                this._clsFVPLN.CALLAZA_p_ActiveFZPP = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
