/*
 * Handles form events and runs form checks for the partial CALLAZA_SAPFORM class. It cancels a
 * pending find on a caller form, and it adds a find bar and sort buttons over matrix "3" and then
 * runs them. It also adds a button, and it opens the CALLAZA_FDSPPL form with bank parameters. Its
 * other methods answer checks about the open form. Work goes through SAP Business One UI API
 * objects from CALLAZA_p_SboApplication and through helpers on CALLAZA_p_Bussiness. State links
 * the calls: the find bar built on et_FORM_LOAD fills _htResize and _sboFindCaption, which later
 * item presses use, while CALLAZA_p_CallerForm and callaza_i_htFormParamsPLPR carry data into the
 * next opened form. SQL is built by replacing callaza_parameterN markers in query templates held
 * in fields.
 */
using System;
using System.Data;
using DataTable = System.Data.DataTable;
using SAPbouiCOM;
using CALLAZA.Base;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// CALLAZA_SAPFORM - Class from wich is created instance for every opened Form
    /// </summary>
    public partial class CALLAZA_SAPFORM : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region					PRIVATE

        #region					Methods

        /// <summary>
        /// When a caller form is recorded, this turns the caller's active find into a cancelled one
        /// and drops the caller reference. The caller keeps its find state and stays recorded in
        /// three cases: its form name matches neither case, the module check for that name fails,
        /// or no find is active on it.
        /// </summary>
        private void CALLAZA_m_HandleForm9999C(SAPbouiCOM.ItemEvent pVal)
        {
            if (CALLAZA_p_CallerForm != null)
            {
               switch (CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                {
                    case "CALLAZA_FDPREC":
                        if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PREC", CALLAZA_DEMO.CALLAZA_p_UseDemo, false) == true)
                        {
                            // The cast is reached only after the form name matched, so
                            // CALLAZA_p_CallerForm is expected to be a CALLAZA_FDPREC here. This
                            // method has no catch of its own, so a failed cast would propagate to
                            // its caller.
                            CALLAZA_FDPREC callaza_subForm = (CALLAZA_FDPREC)CALLAZA_p_CallerForm;
                            if (callaza_subForm.CALLAZA_p_FindActivated == true)
                            {
                                // FindCanceled is set and FindActivated is cleared together, and
                                // only then is the caller reference released. As a result, the
                                // caller is left with a cancelled find instead of an active one.
                                callaza_subForm.CALLAZA_p_FindCanceled = true;
                                callaza_subForm.CALLAZA_p_FindActivated = false;
                                CALLAZA_p_CallerForm = null;
                            }
                        }
                        break;
                    case "CALLAZA_FDFAKT":
                        if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false) == true)
                        {
                            // Same steps as the CALLAZA_FDPREC case, but gated by the FAKTOR
                            // module check instead of PREC.
                            CALLAZA_FDFAKT callaza_subForm = (CALLAZA_FDFAKT)CALLAZA_p_CallerForm;
                            if (callaza_subForm.CALLAZA_p_FindActivated == true)
                            {
                                callaza_subForm.CALLAZA_p_FindCanceled = true;
                                callaza_subForm.CALLAZA_p_FindActivated = false;
                                CALLAZA_p_CallerForm = null;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// This adds a find bar and two sort buttons beside item "2" when the form loads, and it
        /// acts on presses of those buttons over matrix "3". All of it is skipped unless the PLPR
        /// module check passes. Any exception that escapes the inner handlers is shown by the outer
        /// catch.
        /// </summary>
        private void m_HandleFormBPPL(SAPbouiCOM.ItemEvent pVal)
        {
            try
            {
                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false) == true)
                {
                    // Only et_FORM_LOAD and et_ITEM_PRESSED are acted on; every other event type
                    // passes through with no effect.
                    if (pVal.EventType == BoEventTypes.et_FORM_LOAD)
                    {
                        SAPbouiCOM.Form sboForm = null;
                        SAPbouiCOM.Item sboItem = null;
                        SAPbouiCOM.Item sboItemFind = null;
                        SAPbouiCOM.Item sboItemN = null;
                        SAPbouiCOM.StaticText sboStatic = null;
                        SAPbouiCOM.Button sboButton = null;

                        try
                        {
                            // The controls are laid out left to right, each placed from the one
                            // before it with Left = previous Left + previous Width + gap, and with
                            // the same Top and Height. Example with item "2" at Left 5 and Width
                            // 65: CALLAZA_LFind lands at 80, CALLAZA_EFind at 150, CALLAZA_BFind
                            // at 355, CALLAZA_LFindX at 440, CALLAZA_BSortA at 475 and
                            // CALLAZA_BSortD at 560.
                            sboForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                            sboItemFind = sboForm.Items.Item("2");

                            int iHeight = 0;
                            int iWidth = 0;
                            int iLeft = 0;
                            int iTop = 0;

                            // _htResize keeps each new item's horizontal offset from item "2",
                            // keyed by item UID. It is cleared first so that only this layout's
                            // offsets remain, because each key is then added with Add.
                            _htResize.Clear();

                            sboItem = sboItemFind;

                            sboItemN = sboForm.Items.Add("CALLAZA_LFind", BoFormItemTypes.it_STATIC);
                            iTop = sboItem.Top;
                            iHeight = sboItem.Height;
                            iLeft = sboItem.Left + sboItem.Width + 10;
                            sboItemN.Top = iTop;
                            sboItemN.Left = iLeft;
                            // The offset is taken after Left is set. With the numbers above it is
                            // 75 for CALLAZA_LFind, then 145, 350, 435, 470 and 555 for the items
                            // that follow.
                            _htResize.Add("CALLAZA_LFind", sboItemN.Left - sboItemFind.Left);
                            sboItemN.Height = iHeight;
                            sboItemN.Width = 70;
                            sboItemN.AffectsFormMode = false;
                            sboStatic = sboItemN.Specific;

                            sboStatic.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_HandleFormBPPL_01");

                            sboItem = sboForm.Items.Item("CALLAZA_LFind");
                            sboItemN = sboForm.Items.Add("CALLAZA_EFind", BoFormItemTypes.it_EDIT);
                            iTop = sboItem.Top;
                            iHeight = sboItem.Height;
                            // No gap is added here, so the edit box starts exactly where the
                            // 70-wide label ends.
                            iLeft = sboItem.Left + sboItem.Width;
                            sboItemN.Top = iTop;
                            sboItemN.Left = iLeft;
                            _htResize.Add("CALLAZA_EFind", sboItemN.Left - sboItemFind.Left);
                            sboItemN.Height = iHeight;
                            sboItemN.Width = 200;
                            sboItemN.AffectsFormMode = false;

                            sboItem = sboForm.Items.Item("CALLAZA_EFind");
                            sboItemN = sboForm.Items.Add("CALLAZA_BFind", BoFormItemTypes.it_BUTTON);
                            iTop = sboItem.Top;
                            iHeight = sboItem.Height;
                            iLeft = sboItem.Left + sboItem.Width + 5;
                            sboItemN.Top = iTop;
                            sboItemN.Left = iLeft;
                            _htResize.Add("CALLAZA_BFind", sboItemN.Left - sboItemFind.Left);
                            sboItemN.Height = iHeight;
                            sboItemN.Width = 80;
                            sboItemN.AffectsFormMode = false;
                            sboButton = sboItemN.Specific;
                            sboButton.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_HandleFormBPPL_02");

                            sboItem = sboForm.Items.Item("CALLAZA_BFind");
                            sboItemN = sboForm.Items.Add("CALLAZA_LFindX", BoFormItemTypes.it_STATIC);
                            iTop = sboItem.Top;
                            iHeight = sboItem.Height;
                            iLeft = sboItem.Left + sboItem.Width + 5;
                            sboItemN.Top = iTop;
                            sboItemN.Left = iLeft;
                            _htResize.Add("CALLAZA_LFindX", sboItemN.Left - sboItemFind.Left);
                            sboItemN.Height = iHeight;
                            sboItemN.Width = 30;
                            sboItemN.AffectsFormMode = false;
                            // The CALLAZA_LFindX static text is kept in _sboFindCaption instead of
                            // a local, so it is not released in the finally block below. The find
                            // branch writes to it on later presses, and it starts empty.
                            _sboFindCaption = sboItemN.Specific;

                            _sboFindCaption.Caption = "";

                            // The LinkTo assignments chain the items in order: CALLAZA_LFind to
                            // CALLAZA_EFind, then CALLAZA_BFind, then CALLAZA_LFindX, and further
                            // down to both sort buttons.
                            sboItem = sboForm.Items.Item("CALLAZA_LFind");
                            sboItem.LinkTo = "CALLAZA_EFind";
                            sboItem = sboForm.Items.Item("CALLAZA_EFind");
                            sboItem.LinkTo = "CALLAZA_BFind";
                            sboItem = sboForm.Items.Item("CALLAZA_BFind");
                            sboItem.LinkTo = "CALLAZA_LFindX";

                            sboItem = sboForm.Items.Item("CALLAZA_LFindX");
                            sboItemN = sboForm.Items.Add("CALLAZA_BSortA", BoFormItemTypes.it_BUTTON);
                            iTop = sboItem.Top;
                            iHeight = sboItem.Height;
                            iLeft = sboItem.Left + sboItem.Width + 5;
                            sboItemN.Top = iTop;
                            sboItemN.Left = iLeft;
                            _htResize.Add("CALLAZA_BSortA", sboItemN.Left - sboItemFind.Left);
                            sboItemN.Height = iHeight;
                            sboItemN.Width = 80;
                            sboItemN.AffectsFormMode = false;
                            sboButton = sboItemN.Specific;
                            // Both sort buttons take their text from the same message key,
                            // m_HandleFormBPPL_05, and differ only in the arrow appended to it.
                            sboButton.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_HandleFormBPPL_05") + " ▼";

                            sboItem = sboForm.Items.Item("CALLAZA_BSortA");
                            sboItemN = sboForm.Items.Add("CALLAZA_BSortD", BoFormItemTypes.it_BUTTON);
                            iTop = sboItem.Top;
                            iHeight = sboItem.Height;
                            iLeft = sboItem.Left + sboItem.Width + 5;
                            sboItemN.Top = iTop;
                            sboItemN.Left = iLeft;
                            _htResize.Add("CALLAZA_BSortD", sboItemN.Left - sboItemFind.Left);
                            sboItemN.Height = iHeight;
                            sboItemN.Width = 80;
                            sboItemN.AffectsFormMode = false;
                            sboButton = sboItemN.Specific;
                            sboButton.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_HandleFormBPPL_05") + "▲";

                            sboItem = sboForm.Items.Item("CALLAZA_LFindX");
                            sboItem.LinkTo = "CALLAZA_BSortA";
                            sboItem = sboForm.Items.Item("CALLAZA_BSortA");
                            sboItem.LinkTo = "CALLAZA_BSortD";
                        }
                        catch (Exception e)
                        {
                            // If something fails part way through, the items added so far stay on
                            // the form and the remaining ones are not created.
                            CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
                        }
                        finally
                        {
                            // Each COM wrapper is released once and then set to null. sboItem and
                            // sboItemN were reassigned several times above, so only the last
                            // object each one held is released here.
                            if (sboButton != null)
                            {
                                if (System.Runtime.InteropServices.Marshal.IsComObject(sboButton)) System.Runtime.InteropServices.Marshal.ReleaseComObject(sboButton);
                                sboButton = null;
                            }
                            if (sboStatic != null)
                            {
                                if (System.Runtime.InteropServices.Marshal.IsComObject(sboStatic)) System.Runtime.InteropServices.Marshal.ReleaseComObject(sboStatic);
                                sboStatic = null;
                            }
                            if (sboItemN != null)
                            {
                                if (System.Runtime.InteropServices.Marshal.IsComObject(sboItemN)) System.Runtime.InteropServices.Marshal.ReleaseComObject(sboItemN);
                                sboItemN = null;
                            }
                            if (sboItem != null)
                            {
                                if (System.Runtime.InteropServices.Marshal.IsComObject(sboItem)) System.Runtime.InteropServices.Marshal.ReleaseComObject(sboItem);
                                sboItem = null;
                            }
                            if (sboItemFind != null)
                            {
                                if (System.Runtime.InteropServices.Marshal.IsComObject(sboItemFind)) System.Runtime.InteropServices.Marshal.ReleaseComObject(sboItemFind);
                                sboItemFind = null;
                            }
                            if (sboForm != null)
                            {
                                if (System.Runtime.InteropServices.Marshal.IsComObject(sboForm)) System.Runtime.InteropServices.Marshal.ReleaseComObject(sboForm);
                                sboForm = null;
                            }
                        }
                    }

                    if (pVal.EventType == BoEventTypes.et_ITEM_PRESSED)
                    {
                         // Both buttons act only in OK mode; in any other form mode a press does
                         // nothing.
                         if (pVal.ItemUID == "CALLAZA_BFind")
                        {
                            if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
                            {
                                SAPbouiCOM.Form sboForm = null;
                                SAPbouiCOM.Matrix sboMatrix = null;
                                SAPbouiCOM.Column sboColumn = null;
                                try
                                {
                                    sboForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                    // Matrix "3" is the list being searched. With no rows, the
                                    // press returns without a message.
                                    sboMatrix = sboForm.Items.Item("3").Specific;

                                    if (sboMatrix.RowCount > 0)
                                    {
                                        // The search text comes from CALLAZA_EFind. An empty text
                                        // also returns silently.
                                        string sFind = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(sboForm, "CALLAZA_EFind").ToString();

                                        if (sFind != "")
                                        {
                                            // The focused cell anchors the search: its column is
                                            // the one searched, and the search starts from its
                                            // row. Without a focused cell, the m_HandleFormBPPL_03
                                            // message is shown instead.
                                            SAPbouiCOM.CellPosition sboCellPosition = sboMatrix.GetCellFocus();

                                            if (sboCellPosition != null)
                                            {
                                                // The "..." caption shows while the search runs, and
                                                // the finally block empties it again on every exit
                                                // path of this try.
                                                _sboFindCaption.Caption = "...";

                                                int iStartCol = sboCellPosition.ColumnIndex;
                                                int iStartRow = sboCellPosition.rowIndex;

                                                string callaza_sBoFieldType = "ft_NotDefined";

                                                sboColumn = sboMatrix.Columns.Item(iStartCol);
                                                // The field type can be read only for columns bound
                                                // to the @WELRILIO_BPPL data source; any other column
                                                // keeps "ft_NotDefined" and is therefore compared on
                                                // its full value.
                                                if (sboColumn.DataBind != null && sboColumn.DataBind.TableName == "@WELRILIO_BPPL")
                                                {
                                                    callaza_sBoFieldType = sboForm.DataSources.DBDataSources.Item("@WELRILIO_BPPL").Fields.Item(sboColumn.DataBind.Alias).Type.ToString();
                                                }
                                                // For alphanumeric and text fields the match is a
                                                // case-insensitive prefix match; other field types
                                                // must match the whole value. Example: "ab" matches
                                                // "ABC" in a text field because the cell is cut to
                                                // "AB", but "12" does not match "120" in a numeric
                                                // field.
                                                int iLength = sFind.Length;
                                                bool bTrimLength = false;
                                                if (callaza_sBoFieldType == "ft_AlphaNumeric" || callaza_sBoFieldType == "ft_Text")
                                                {
                                                    bTrimLength = true;
                                                }

                                                string sValue;
                                                string sFormVal;
                                                bool bFirstFind = false;

                                                // Matrix rows are 1-based, and the loop starts below
                                                // the focused row. The focused row and the rows
                                                // above it are not searched, and the search does not
                                                // wrap around. Example: focus on row 4 of 10 checks
                                                // rows 5 to 10.
                                                for (int i = iStartRow + 1; i <= sboMatrix.RowCount; i++)
                                                {
                                                    sValue= CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(sboMatrix, iStartCol, i);
                                                    sFormVal = (bTrimLength && sValue.Length > iLength) ? sValue.Substring(0, iLength) : sValue;
                                                    if (sFind.ToLower() == sFormVal.ToLower())
                                                    {
                                                        // Moving focus to the match makes the next press of
                                                        // Find continue from that row, so repeated presses
                                                        // step through the matches one after another.
                                                        sboMatrix.SetCellFocus(i, iStartCol);
                                                        bFirstFind = true;
                                                        break;
                                                    }
                                                }
                                                // If no row below the focus matches,
                                                // m_HandleFormBPPL_04 is shown and the focus stays
                                                // where it was.
                                                if (bFirstFind ==false)
                                                {
                                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_HandleFormBPPL_04");
                                                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                                }
                                            }
                                            else
                                            {
                                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_HandleFormBPPL_03");
                                                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                            }
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
                                }
                                finally
                                {
                                    if (sboColumn != null)
                                    {
                                        if (System.Runtime.InteropServices.Marshal.IsComObject(sboColumn)) System.Runtime.InteropServices.Marshal.ReleaseComObject(sboColumn);
                                        sboColumn = null;
                                    }
                                    if (sboMatrix != null)
                                    {
                                        if (System.Runtime.InteropServices.Marshal.IsComObject(sboMatrix)) System.Runtime.InteropServices.Marshal.ReleaseComObject(sboMatrix);
                                        sboMatrix = null;
                                    }
                                    if (sboForm != null)
                                    {
                                        if (System.Runtime.InteropServices.Marshal.IsComObject(sboForm)) System.Runtime.InteropServices.Marshal.ReleaseComObject(sboForm);
                                        sboForm = null;
                                    }

                                    // Clearing the caption here runs after every path of the
                                    // search, including an exception already shown by the catch
                                    // above.
                                    _sboFindCaption.Caption = "";
                                }
                            }
                        }
                        else if (pVal.ItemUID == "CALLAZA_BSortA" || pVal.ItemUID == "CALLAZA_BSortD")
                        {
                            if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
                            {
                                SAPbouiCOM.Form sboForm = null;
                                SAPbouiCOM.Matrix sboMatrix = null;
                                try
                                {
                                    sboForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                    sboMatrix = sboForm.Items.Item("3").Specific;

                                    if (sboMatrix.RowCount > 0)
                                    {
                                        SAPbouiCOM.CellPosition sboCellPosition = sboMatrix.GetCellFocus();

                                        if (sboCellPosition != null)
                                        {
                                            int iStartCol = sboCellPosition.ColumnIndex;
                                            // Sorting works only on a column whose title is
                                            // sortable. For any other column the press does
                                            // nothing and shows no message.
                                            if (sboMatrix.Columns.Item(iStartCol).TitleObject.Sortable == true)
                                            {
                                                if (pVal.ItemUID == "CALLAZA_BSortD")
                                                {
                                                    sboMatrix.Columns.Item(iStartCol).TitleObject.Sort(BoGridSortType.gst_Descending);
                                                }
                                                else
                                                {
                                                    sboMatrix.Columns.Item(iStartCol).TitleObject.Sort(BoGridSortType.gst_Ascending);
                                                }
                                                // After sorting, focus moves to row 1 of the same
                                                // column. A later Find therefore searches from row 2
                                                // downward, and the sort buttons still have a
                                                // focused column.
                                                sboMatrix.SetCellFocus(1, iStartCol);
                                            }
                                        }
                                        else
                                        {
                                            // With no focused cell there is no column to sort, so
                                            // the m_HandleFormBPPL_06 message is shown.
                                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_HandleFormBPPL_06");
                                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
                                }
                                finally
                                {
                                    if (sboMatrix != null)
                                    {
                                        if (System.Runtime.InteropServices.Marshal.IsComObject(sboMatrix)) System.Runtime.InteropServices.Marshal.ReleaseComObject(sboMatrix);
                                        sboMatrix = null;
                                    }
                                    if (sboForm != null)
                                    {
                                        if (System.Runtime.InteropServices.Marshal.IsComObject(sboForm)) System.Runtime.InteropServices.Marshal.ReleaseComObject(sboForm);
                                        sboForm = null;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// This adds the CALLAZA_BABO button in line with items "1" and "2", continuing their
        /// spacing with Left = "2".Left + ("2".Left - "1".Left). Example: "1" at Left 5 and "2" at
        /// Left 75 place the new button at 145, 100 wide, with the Top and Height of item "1".
        /// </summary>
        private void CALLAZA_m_CreateABODefButton(ref SAPbouiCOM.ItemEvent pVal)
        {
            SAPbouiCOM.Form sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            try
            {
                // The form stays frozen while the button is added and while items "9" and "12" are
                // clicked, in that order, after the button exists.
                sboForm.Freeze(true);
                SAPbouiCOM.Item sboItem = sboForm.Items.Add("CALLAZA_BABO", SAPbouiCOM.BoFormItemTypes.it_BUTTON);
                sboItem.Top = sboForm.Items.Item("1").Top;
                sboItem.Left = (sboForm.Items.Item("2").Left) + (sboForm.Items.Item("2").Left - sboForm.Items.Item("1").Left);
                sboItem.Width = 100;
                sboItem.Height = sboForm.Items.Item("1").Height;
                SAPbouiCOM.Button sboButton = sboItem.Specific;
                sboButton.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateABODefButton_01");

                sboForm.Items.Item("9").Click();
                sboForm.Items.Item("12").Click();
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            finally
            {
                // The form is unfrozen here, so it is unfrozen even when anything above throws.
                sboForm.Freeze(false);
            }
        }

        /// <summary>
        /// Before opening CALLAZA_FDSPPL, this checks that item "5" holds a payment method code,
        /// that the form is in OK mode, and that items "31" and "34" hold a bank code and a branch.
        /// The first failed check shows its own message and stops. Any exception is caught and
        /// dropped without a message.
        /// </summary>
        private void CALLAZA_m_HandleForm505_ABODef(ref SAPbouiCOM.ItemEvent pVal)
        {
            SAPbouiCOM.Form sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            try
            {
                string callaza_sPayMethCode = ((dynamic)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(sboForm, "5")).ToString();
                if (callaza_sPayMethCode == "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleForm505_ABODef_01");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    // Any mode other than OK, such as add, update or find, is rejected with the
                    // _02 message, and the bank values are not read at all.
                    if (sboForm.Mode != BoFormMode.fm_OK_MODE)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleForm505_ABODef_02");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                    else
                    {
                        string callaza_sBankCode = ((dynamic)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(sboForm, "31")).ToString();
                        string callaza_sBranch = ((dynamic)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(sboForm, "34")).ToString();
                        if (callaza_sBranch == "" ||  callaza_sBankCode == "")
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleForm505_ABODef_03");
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        else
                        {
                            // The bank name is the description of the selected entry in item "31",
                            // read through dynamic member access on its Specific object.
                            string callaza_sBankName = sboForm.Items.Item("31").Specific.Selected.Description;
                            // The parameter table is cleared before each open, so only these three
                            // keys are passed on. BankCode joins code and branch with "|", so bank
                            // code "B1" and branch "X7" give "B1|X7".
                            callaza_i_htFormParamsPLPR.Clear();
                            callaza_i_htFormParamsPLPR.Add("PayMethCod", callaza_sPayMethCode);
                            callaza_i_htFormParamsPLPR.Add("BankCode",callaza_sBankCode + "|" + callaza_sBranch);
                            callaza_i_htFormParamsPLPR.Add("BankName", callaza_sBankName);
                            // The caller is recorded before CALLAZA_m_CreateForm runs, so it is
                            // already set while the new form is being created.
                            CALLAZA_p_CallerForm = this;
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSPPL", this, true);
                        }
                    }
                }
            }
            catch
            {    
            }
        }

        /// <summary>
        /// Returns true when the form's first DB data source has a non-blank DocEntry in row 0.
        /// TransId is tried only if reading DocEntry throws. A DocEntry that reads fine but is
        /// blank gives false with no fallback, and a form or data source that cannot be read also
        /// gives false.
        /// </summary>
        private bool CALLAZA_m_IsValidPLPRForm(string callaza_a_sFormUID)
        {
            bool callaza_bIsValid = false;
            try
            {
                // Trim makes a value made only of spaces count as blank.
                callaza_bIsValid = CALLAZA_p_SboApplication.Forms.Item(callaza_a_sFormUID).DataSources.DBDataSources.Item(0).GetValue("DocEntry", 0).Trim() != "";
            }
            catch
            {
                try
                {
                    callaza_bIsValid = CALLAZA_p_SboApplication.Forms.Item(callaza_a_sFormUID).DataSources.DBDataSources.Item(0).GetValue("TransId", 0).Trim() != "";
                }
                catch
                {
                    //nic
                }
            }
            return callaza_bIsValid;
        }

        /// <summary>
        /// Shows a message box listing dated amounts for the document open in the form. The first
        /// DB data source's table name picks both the key field and the type code put into the
        /// query template. A table not listed below, or an empty key, shows nothing.
        /// </summary>
        private void CALLAZA_m_DisplayPLPRDate(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal)
        {
            try
            {
                string callaza_sDBTableName = callaza_a_sboForm.DataSources.DBDataSources.Item(0).TableName;
                string callaza_sDocEntry = "";
                // OJDT records are keyed by TransId; every other table uses DocEntry.
                if (callaza_sDBTableName == "OJDT")
                {
                    callaza_sDocEntry = callaza_a_sboForm.DataSources.DBDataSources.Item(0).GetValue("TransId", 0).Trim();
                }
                else
                {
                    callaza_sDocEntry = callaza_a_sboForm.DataSources.DBDataSources.Item(0).GetValue("DocEntry", 0).Trim();
                }
                // -1 is passed as the row value for every table except OJDT.
                int callaza_iCurrentMatrixRow = -1;
                string callaza_sTyp = "";
                switch (callaza_sDBTableName)
                {
                    case "OPCH":
                        // For OPCH and ODPO, the draftKey value picks between two type codes: "-1"
                        // gives the first and any other value gives the second.
                        if (callaza_a_sboForm.DataSources.DBDataSources.Item(0).GetValue("draftKey", 0).Trim() == "-1")
                        {
                            callaza_sTyp = "PF";
                        }
                        else
                        {
                            callaza_sTyp = "FA";
                        }
                        break;
                    case "ODPO":
                        if (callaza_a_sboForm.DataSources.DBDataSources.Item(0).GetValue("draftKey", 0).Trim() == "-1")
                        {
                            callaza_sTyp = "PZ";
                        }
                        else
                        {
                            callaza_sTyp = "ZP";
                        }
                        break;
                    case "OINV":
                        callaza_sTyp = "OF";
                        break;
                    case "ORIN":
                        callaza_sTyp = "OD";
                        break;
                    case "ORPC":
                        callaza_sTyp = "PC";
                        break;
                    case "OCPI":
                        callaza_sTyp = "CU";
                        break;
                    case "OCSI":
                        callaza_sTyp = "CS";
                        break;
                    case "ORCT":
                        callaza_sTyp = "DP";
                        break;
                    case "OJDT":
                        // This value holds two codes, and after the quotes are added below it
                        // becomes 'JE','JX', which is two quoted literals in the SQL text. The row
                        // passed is _iPLPRojdtRow minus 1, so a stored 3 passes 2.
                        callaza_sTyp = "JE','JX";
                        callaza_iCurrentMatrixRow = _iPLPRojdtRow-1;
                        break;
                }
                if (callaza_sTyp != "" && callaza_sDocEntry != "")
                {
                    // The type code is wrapped in single quotes here, so the template must not
                    // quote callaza_parameter1 itself. Example: "OF" becomes 'OF'.
                    callaza_sTyp = "'" + callaza_sTyp + "'";
                    // Markers are replaced one after another in the template text. The key value
                    // and the field values from callaza_i_sPLPR1, callaza_i_sPLPR9 and
                    // callaza_i_sPLPR8 are inserted as they are.
                    string callaza_sSQLText = callaza_i_sSelectDatumPLPR.Replace("callaza_parameter1", callaza_sTyp);
                    callaza_sSQLText = callaza_sSQLText.Replace("callaza_parameter2", callaza_sDocEntry);
                    callaza_sSQLText = callaza_sSQLText.Replace("callaza_parameter3", callaza_i_sPLPR1);
                    callaza_sSQLText = callaza_sSQLText.Replace("callaza_parameter4", callaza_i_sPLPR9);
                    callaza_sSQLText = callaza_sSQLText.Replace("callaza_parameter5", callaza_i_sPLPR8);
                    callaza_sSQLText = callaza_sSQLText.Replace("callaza_parameter6", callaza_iCurrentMatrixRow.ToString());


                    DataTable callaza_dtSql = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_sSQLText);
                    try
                    {
                        // Each result row needs columns named dat, sum and typ. A null table, or
                        // one with no rows, shows no message.
                        if (callaza_dtSql != null && callaza_dtSql.Rows.Count > 0)
                        {
                            string callaza_sText = "";
                            foreach (DataRow callaza_drSqlRow in callaza_dtSql.Rows)
                            {
                                // Each row becomes one line: the date converted by
                                // CALLAZA_m_ConvertDateSqlToSap, then a tab, then the amount
                                // formatted by CALLAZA_m_TransformNumberToString with 2 and true.
                                // That amount is left-padded to 12 characters so the amounts line
                                // up, and is followed by three spaces, a tab, the type and CR LF.
                                callaza_sText = callaza_sText + CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_drSqlRow["dat"].ToString()) + "\t"
                                                        + CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_drSqlRow["sum"].ToString()), 2, true).PadLeft(12) + "   \t"
                                                        + callaza_drSqlRow["typ"].ToString() + "\r\n";
                            }
                            CALLAZA_p_SboApplication.MessageBox(callaza_sText, 1, "", "", "");
                        }
                    }
                    finally
                    {
                        // The data table is released in finally, even when formatting a row or
                        // showing the message throws. That exception still reaches the outer catch
                        // and is shown.
                        CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_dtSql);
                    }
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Tells the form apart by whether it has an item "sTypPokl". The result is true only when
        /// that lookup succeeds; any exception, including one for a form UID that cannot be found,
        /// yields false.
        /// </summary>
        private bool CALLAZA_m_IsFormPokladna(string callaza_a_sFormUID)
        {
            bool callaza_bIsPokl = false;
            try
            {
                SAPbouiCOM.Item sbo_Item = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Forms.Item(callaza_a_sFormUID).Items.Item("sTypPokl");
                callaza_bIsPokl = true;
            }
            catch
            {
            }
            return callaza_bIsPokl;
        }

        /// <summary>
        /// Builds a query from the number in item "3", the "sTypPokl" value and a table chosen by
        /// form type. It returns true when the first value returned is anything but "0", and any
        /// exception gives false.
        /// </summary>
        private bool CALLAZA_m_IsMyPoklDocNum(string callaza_a_sFormUID, out string callaza_a_sPokl)
        {
            bool callaza_bIsMyDocNum = false;
            // The out value is set first so that it is assigned on every path. If a later step
            // throws, it may already hold the "sTypPokl" value while the result stays false.
            callaza_a_sPokl = "";
            try
            {
                SAPbouiCOM.Form sbo_Form = CALLAZA_p_SboApplication.Forms.Item(callaza_a_sFormUID);

                string callaza_sDocNum = ((dynamic)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(sbo_Form, "3")).ToString().Trim();
                callaza_a_sPokl = ((dynamic)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(sbo_Form, "sTypPokl")).ToString();
                // Form type "170" queries ORCT; every other form type queries OVPM.
                string callaza_sTabelka = (sbo_Form.TypeEx == "170") ? "ORCT" : "OVPM";
                string callaza_sSQLText = "";

                // An empty number, or one whose first character is not numeric, uses the
                // callaza_i_sSelectDocNumPokl0 template; otherwise callaza_i_sSelectDocNumPokl is
                // used. Example: "125" takes the second template, while "*" or "" takes the first.
                // The empty check comes first, so indexing [0] never runs on an empty string.
                if (callaza_sDocNum == "" || !(Char.IsNumber(callaza_sDocNum[0])))
                {
                    callaza_sSQLText = callaza_i_sSelectDocNumPokl0;
                }
                else
                {
                    callaza_sSQLText = callaza_i_sSelectDocNumPokl;
                }

                callaza_sSQLText = callaza_sSQLText.Replace("callaza_parameter0", callaza_sTabelka);
                // Single quotes are doubled before insertion, as SQL string literals require, so
                // O'B becomes O''B. The table name is inserted unchanged because it is one of two
                // fixed values.
                callaza_sSQLText = callaza_sSQLText.Replace("callaza_parameter1", callaza_a_sPokl.Replace("'", "''"));
                callaza_sSQLText = callaza_sSQLText.Replace("callaza_parameter2", callaza_sDocNum.Replace("'", "''"));

                // Only the exact text "0" counts as no match. Any other first value, an empty one
                // included, returns true.
                callaza_bIsMyDocNum = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_sSQLText) != "0";
            }
            catch
            {
                //nic
            }
            return callaza_bIsMyDocNum;
        }

        #endregion

        #endregion
    }
}
