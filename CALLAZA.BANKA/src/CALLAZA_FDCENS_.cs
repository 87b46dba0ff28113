/*
 * Shows a matrix of item prices for one price list, picked on a parent form, and lets the user
 * edit those prices and write them back to the company database. CALLAZA_m_LoadForm reads the list
 * numbers and filters from the parent's shared parameter table. CALLAZA_m_FillMatrix queries the
 * rows into callaza_i_dtMatrix, which then backs the matrix. Edits go through the form's user data
 * sources and are mirrored into that DataTable row by row. CALLAZA_m_UpdatePriceList saves every
 * row inside one company transaction. Column sorting and the incremental search box rely on the
 * sort state that CALLAZA_m_SortMatrix records and CALLAZA_m_FillMatrix resets.
 */
#region "Using directives"
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbobsCOM;
using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;

#endregion

namespace CALLAZA.BANKA;

public partial class CALLAZA_FDCENS : CALLAZA_Form
{
    // Fields of the form (the state its constructor and event handlers keep).
    private CALLAZA_AddOn callaza_i_clsAddOn;
    /// <summary>
    /// Wrapper from the base form's CALLAZA_p_Matrixes for the matrix item; used to load the whole
    /// DataTable into the matrix at once.
    /// </summary>
    private CALLAZA_Matrix callaza_i_clsMatrix;
    /// <summary>
    /// Parent form, set only when the parent's runtime type is CALLAZA.BANKA.CALLAZA_SAPFORM; its
    /// CALLAZA_p_FormParamsCENSPEC table carries the data source, filters and refresh flag this
    /// form reads.
    /// </summary>
    private CALLAZA_SAPFORM callaza_i_clsSAPFORM;
    /// <summary>
    /// In-memory copy of the matrix rows; each matrix row's "#" value is its 1-based row index
    /// here, so the link survives matrix sorting.
    /// </summary>
    private System.Data.DataTable callaza_i_dtMatrix;
    /// <summary>
    /// Maps each sortable column UID to the last BoGridSortType applied to it; it stays empty when
    /// CALLAZA_p_Functionality88 is off, which disables sorting.
    /// </summary>
    private Hashtable callaza_i_htMtxSort;
    /// <summary>
    /// The matrix whose rows the user data sources below read and write.
    /// </summary>
    private Matrix callaza_i_sboMatrix;
    /// <summary>
    /// User data sources bound to the matrix columns; GetLineData copies one matrix row into them
    /// and SetLineData writes them back, so every row edit happens between those two calls.
    /// </summary>
    private UserDataSource callaza_i_sboUDSCol0, callaza_i_sboUDSCol1, callaza_i_sboUDSCol3, callaza_i_sboUDSCol3S, callaza_i_sboUDSCol4, callaza_i_sboUDSCol5,
       callaza_i_sboUDSCol5S, callaza_i_sboUDSCol6;
    /// <summary>
    /// The currency-position flag is read from admin info and passed to the value-joining helper so
    /// prices display the same way as elsewhere.
    /// </summary>
    private bool callaza_i_bDisplayCurrencyontheRight, callaza_i_bForm608Refresh;
    /// <summary>
    /// Decimal places for prices from admin info; every derived price is rounded to this before
    /// display or comparison.
    /// </summary>
    private int callaza_i_iPriceDec;
    /// <summary>
    /// UID of the matrix item, checked in each event handler to react only to matrix events.
    /// </summary>
    private const string callaza_i_sMatrix = "CALLAZA_M";
    /// <summary>
    /// Sorted column UID and its type code ("A", "AN" or "N") choose how CALLAZA_m_FindRecord
    /// filters; the two list numbers decide whether the list is its own base.
    /// </summary>
    private string callaza_i_sBaseCennik, callaza_i_sCennik, callaza_i_sForm608, callaza_i_sSelectList, callaza_i_sSortedCol, callaza_i_sSortedColType;

    /// <summary>
    /// Only initialises state; reading the form and its data waits for CALLAZA_m_FormLoadEvent,
    /// when the SBO form exists.
    /// </summary>
    public CALLAZA_FDCENS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
        : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
    {
        // Fixed form name, later used as the key when fetching localized error texts.
        callaza_i_sFormName = "CALLAZA_FDCENS";
        callaza_i_sErrMsg = string.Empty;
        callaza_i_sSortedCol = "";
        callaza_i_sSortedColType = "";
        callaza_i_sCennik = "";
        callaza_i_sBaseCennik = "";
        callaza_i_sForm608 = "";
        callaza_i_sSelectList = "";

        // Stored separately so the properties below can reach the add-on and its business helper.
        callaza_i_clsAddOn = callaza_a_clsAddOn;
        // The type is matched by full name, so any other parent leaves callaza_i_clsSAPFORM null,
        // and the handlers that use it fail inside their try blocks.
        if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_SAPFORM")
            callaza_i_clsSAPFORM = (CALLAZA_SAPFORM)CALLAZA_p_ParentObject;

        // Loads query number 1 from the form's SQL source file; it still holds placeholders that
        // CALLAZA_m_FillMatrix replaces on every refresh.
        callaza_i_sSelectList = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
    }

    public CALLAZA_AddOn CALLAZA_p_AddOn => callaza_i_clsAddOn;

    /// <summary>
    /// Shortcut to the add-on's shared business helper, which runs SQL, parses values and formats
    /// numbers for this form.
    /// </summary>
    public CALLAZA_Bussiness CALLAZA_p_Bussiness => CALLAZA_p_AddOn.CALLAZA_p_Bussiness;

    protected override void CALLAZA_m_FormLoadEvent()
    {
        // Loads this form's data before the base handler runs its own load steps.
        CALLAZA_m_LoadForm();
        base.CALLAZA_m_FormLoadEvent();
    }

    /// <summary>
    /// Reloads the matrix when the form regains focus after the parent has set Form608Refresh.
    /// </summary>
    protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
        try
        {
            // If the flag or the parent is missing, the exception is swallowed and the base
            // handler still runs.
            if ((bool)callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["Form608Refresh"])
            {
                // The flag is cleared before the reload, so activating the form again does not
                // query again until the parent sets the flag once more.
                callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["Form608Refresh"] = false;
                CALLAZA_m_FillMatrix();
            }
        }
        catch { }
        base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
        try
        {
            // Clicking the matrix removes the ms_Auto selection mode that CALLAZA_m_FindRecord
            // sets to highlight a found row.
            if (pVal.ItemUID == callaza_i_sMatrix)
                callaza_i_sboMatrix.SelectionMode = BoMatrixSelect.ms_None;
        }
        catch { }
        base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }

    protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
        try
        {
            // Col6 is the manual-price checkbox: a header click (row 0) toggles every row, and a
            // cell click handles that one row after its value changes.
            if (pVal.ItemUID == callaza_i_sMatrix && pVal.ColUID == "Col6")
            {
                if (pVal.Row == 0)
                    CALLAZA_m_Manually();
                else
                    CALLAZA_m_EditMan(ref pVal);
            }
        }
        catch { }
        base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    protected override void CALLAZA_m_KEY_DOWN_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
        try
        {
            // Runs the incremental search on each key in the search box except character code 13.
            if (pVal.ItemUID == "CALLAZA_E5" && pVal.CharPressed != 13)
                CALLAZA_m_FindRecord(pVal.ItemUID);
        }
        catch { }
        base.CALLAZA_m_KEY_DOWN_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
        // Row 0 is the column header, so a double-click there sorts by that column.
        if (pVal.ItemUID == callaza_i_sMatrix && pVal.Row == 0)
            CALLAZA_m_SortMatrix(ref pVal);
        base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Validates an edited price cell before SAP accepts it; a false result stops the event and the
    /// base handler.
    /// </summary>
    protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
        BubbleEvent = true;
        try
        {
            // Only a changed Col5 value in a data row is checked; other cells pass through
            // unchanged.
            if (pVal.ItemUID == callaza_i_sMatrix && pVal.Row > 0 && pVal.ItemChanged && pVal.ColUID == "Col5")
                BubbleEvent = CALLAZA_m_EditPrice(ref pVal);
        }
        catch { }
        if (BubbleEvent)
            base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Saves every matrix price when item "1" is pressed in update mode; if saving fails,
    /// BubbleEvent stays false and SAP does not continue the action.
    /// </summary>
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
        BubbleEvent = true;
        try
        {
            // In any other mode the base handler runs without a save.
            if (pVal.ItemUID == "1" && pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                BubbleEvent = CALLAZA_m_UpdatePriceList();
        }
        catch (Exception ex) { string x = ex.Message; }
        if (BubbleEvent)
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }

    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
        try
        {
            switch (pVal.ItemUID)
            {
                // Shows the form whose UniqueID came from the parent's "Form608" parameter, with
                // its item "1" disabled.
                case "8":
                    Form formCennikLimit = CALLAZA_p_SboApplication.Forms.Item(callaza_i_sForm608);
                    formCennikLimit.Items.Item("1").Enabled = false;
                    formCennikLimit.Visible = true;
                    formCennikLimit.Select();
                    break;
                // Item "9" blanks every price in the matrix without saving.
                case "9":
                    CALLAZA_m_ClearPriceList();
                    break;
            }
        }
        catch { }
        base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// On close, clears the parent's record of this form and closes the linked form; either step
    /// may fail silently if the parent or that form is gone.
    /// </summary>
    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
        try
        {
            callaza_i_clsSAPFORM.CALLAZA_p_FormCENSPEC = "";
            CALLAZA_p_SboApplication.Forms.Item(callaza_i_sForm608).Close();
        }
        catch { }
        base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    #region "Private functions"
    /// <summary>
    /// Reads the price list and filters from the parent, configures the matrix and loads it; any
    /// failure shows a message box and stops the remaining setup.
    /// </summary>
    private void CALLAZA_m_LoadForm()
    {
        try
        {
            // Records this form's UniqueID on the parent; CALLAZA_m_FORM_CLOSE_BeforeActionFALSE
            // clears it again.
            callaza_i_clsSAPFORM.CALLAZA_p_FormCENSPEC = CALLAZA_p_SboForm.UniqueID;
            // The parent's OPLN data source supplies the list name used as the title, the list
            // number and the base list number for row 0.
            DBDataSource dbOPLN = (DBDataSource)callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["DBDataSourceOPLN"];
            callaza_i_sForm608 = callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["Form608"].ToString();
            callaza_i_bForm608Refresh = (bool)callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["Form608Refresh"];
            CALLAZA_p_SboForm.Title = dbOPLN.GetValue("ListName", 0);
            callaza_i_sCennik = dbOPLN.GetValue("ListNum", 0);
            callaza_i_sBaseCennik = dbOPLN.GetValue("BASE_NUM", 0);
            string s = "";
            // The same string is reused for both admin values; Boolean.Parse throws unless the
            // second one is "True" or "False" (any case), ending the load.
            CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PriceAccuracy", ref s);
            callaza_i_iPriceDec = CALLAZA_m_ParseInt(s);
            CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("DisplayCurrencyontheRight", ref s);
            callaza_i_bDisplayCurrencyontheRight = Boolean.Parse(s);
            callaza_i_sboMatrix = (Matrix)CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix).Specific;
            callaza_i_clsMatrix = CALLAZA_p_Matrixes[callaza_i_sMatrix];
            // When the list is its own base, there is no derived base price or manual flag to
            // show, so Col4 and Col6 are hidden.
            if (callaza_i_sBaseCennik == callaza_i_sCennik)
            {
                callaza_i_sboMatrix.Columns.Item("Col4").Visible = false;
                callaza_i_sboMatrix.Columns.Item("Col6").Visible = false;
            }
            // Columns are sized after the hide step so the visible ones fill the space.
            callaza_i_sboMatrix.AutoResizeColumns();
            callaza_i_sboUDSCol0 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("#");
            callaza_i_sboUDSCol1 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col1");
            callaza_i_sboUDSCol3S = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col3S");
            callaza_i_sboUDSCol3 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col3");
            callaza_i_sboUDSCol4 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col4");
            callaza_i_sboUDSCol5S = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col5S");
            callaza_i_sboUDSCol5 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col5");
            callaza_i_sboUDSCol6 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col6");
            // Sorting is enabled only with this add-on option; CALLAZA_m_FillMatrix registers
            // exactly the columns marked sortable here.
            if (CALLAZA_p_AddOn.CALLAZA_p_Functionality88)
            {
                callaza_i_sboMatrix.Columns.Item("Col1").TitleObject.Sortable = true;
                callaza_i_sboMatrix.Columns.Item("Col2").TitleObject.Sortable = true;
                callaza_i_sboMatrix.Columns.Item("Col2_1").TitleObject.Sortable = true;
                callaza_i_sboMatrix.Columns.Item("Col3S").TitleObject.Sortable = true;
                callaza_i_sboMatrix.Columns.Item("Col3").TitleObject.Sortable = true;
                callaza_i_sboMatrix.Columns.Item("Col4").TitleObject.Sortable = true;
                callaza_i_sboMatrix.Columns.Item("Col5S").TitleObject.Sortable = true;
                callaza_i_sboMatrix.Columns.Item("Col5").TitleObject.Sortable = true;
            }
            callaza_i_htMtxSort = new Hashtable();
            CALLAZA_m_FillMatrix();
        }
        catch (Exception ex)
        {
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "OK", "", "");
        }
    }

    /// <summary>
    /// Doubles each single quote so a value can sit inside a quoted SQL literal, for example O'Neil
    /// becomes O''Neil.
    /// </summary>
    private static string CALLAZA_m_SqlQuote(string callaza_a_sValue)
    {
        return callaza_a_sValue.Replace("'", "''");
    }

    /// <summary>
    /// Rebuilds the matrix from the database with the current list numbers, display options and
    /// parent filters, and resets sorting to its starting state.
    /// </summary>
    private void CALLAZA_m_FillMatrix()
    {
        CALLAZA_p_SboForm.Freeze(true);
        try
        {
            // Old rows are removed first, so a failed query leaves an empty matrix rather than
            // stale data.
            callaza_i_sboMatrix.Clear();
            // Each placeholder in the stored query is replaced as plain text, so the template must
            // contain the exact tokens callaza_parameter1 to callaza_parameter5.
            string sSql = callaza_i_sSelectList.Replace("callaza_parameter1", callaza_i_sCennik);
            sSql = sSql.Replace("callaza_parameter2", callaza_i_sBaseCennik);
            if (callaza_i_bDisplayCurrencyontheRight)
                sSql = sSql.Replace("callaza_parameter3", "1");
            else
                sSql = sSql.Replace("callaza_parameter3", "0");
            sSql = sSql.Replace("callaza_parameter4", callaza_i_iPriceDec.ToString());
            sSql = sSql.Replace("callaza_parameter5", CALLAZA_p_AddOn.CALLAZA_p_DecimalSeparator);
            // Each non-empty filter from the parent is appended as an AND clause, so the stored
            // query must end where further conditions can follow; text values go in N'' literals
            // with quotes doubled.
            if (callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["CardCode1"].ToString() != "")
                sSql = sSql + " AND T0.\"CardCode\">=N'" + CALLAZA_m_SqlQuote(callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["CardCode1"].ToString()) + "'";
            if (callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["CardCode2"].ToString() != "")
                sSql = sSql + " AND T0.\"CardCode\"<=N'" + CALLAZA_m_SqlQuote(callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["CardCode2"].ToString()) + "'";
            if (callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["ItemCode1"].ToString() != "")
                sSql = sSql + " AND T0.\"ItemCode\">=N'" + CALLAZA_m_SqlQuote(callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["ItemCode1"].ToString()) + "'";
            if (callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["ItemCode2"].ToString() != "")
                sSql = sSql + " AND T0.\"ItemCode\"<=N'" + CALLAZA_m_SqlQuote(callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["ItemCode2"].ToString()) + "'";
            // The item group is passed through int.Parse, so only a number reaches the SQL;
            // non-numeric text throws and ends in the message box below.
            if (callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["ItmsGrpCod"].ToString() != "")
                sSql = sSql + " AND T0.\"ItmsGrpCod\"=" + int.Parse(callaza_i_clsSAPFORM.CALLAZA_p_FormParamsCENSPEC["ItmsGrpCod"].ToString()).ToString();
            // The ORDER BY comes after every filter, so it has to be the last text added.
            sSql = sSql + " ORDER BY T0.\"FrgnName\"";
            // Sort state is rebuilt on each fill, since the new rows arrive in the query's order
            // rather than any earlier column sort.
            callaza_i_htMtxSort.Clear();
            if (CALLAZA_p_AddOn.CALLAZA_p_Functionality88)
            {
                // Every sortable column starts as Descending, so the first double-click on any of
                // them (including Col2_1) sorts Ascending.
                foreach (Column pMtxCol in callaza_i_sboMatrix.Columns)
                    if (callaza_i_sboMatrix.Columns.Item(pMtxCol.UniqueID).TitleObject.Sortable)
                        callaza_i_htMtxSort.Add(pMtxCol.UniqueID, BoGridSortType.gst_Descending);
            }
            // The rows arrive ordered by the query, so the search box starts as a text prefix
            // search on Col2_1.
            callaza_i_sSortedCol = "Col2_1";
            callaza_i_sSortedColType = "A";
            callaza_i_dtMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSql);
            callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataTable(callaza_i_dtMatrix, true);
            // Switching to OK mode means filling the matrix does not count as an unsaved edit.
            CALLAZA_p_SboForm.Mode = BoFormMode.fm_OK_MODE;
        }
        catch (Exception ex)
        {
            CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
        }
        finally
        {
            // Unfreezing in finally keeps the form redrawing even if the query or binding throws.
            CALLAZA_p_SboForm.Freeze(false);
            CALLAZA_p_SboForm.Update();
        }
    }

    /// <summary>
    /// Sorts the matrix by the double-clicked header, alternating direction on repeated clicks of
    /// the same column, and records the type the search box should use for that column.
    /// </summary>
    private bool CALLAZA_m_SortMatrix(ref ItemEvent pVal)
    {
        bool f_bRes = true;
        try
        {
            // Columns not registered in CALLAZA_m_FillMatrix are ignored, as are all columns when
            // sorting is switched off.
            if (callaza_i_htMtxSort.ContainsKey(pVal.ColUID))
            {
                // The search text and selection are cleared because a search result from the old
                // order no longer matches the new one.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_E5", "");
                callaza_i_sboMatrix.ClearSelections();
                BoGridSortType iSort;
                // Same column again flips the stored direction (Ascending to Descending and back);
                // a different column always starts Ascending.
                if (pVal.ColUID == callaza_i_sSortedCol)
                {
                    iSort = (BoGridSortType)callaza_i_htMtxSort[pVal.ColUID];
                    if (iSort == BoGridSortType.gst_Ascending)
                        iSort = BoGridSortType.gst_Descending;
                    else
                        iSort = BoGridSortType.gst_Ascending;
                }
                else
                    iSort = BoGridSortType.gst_Ascending;
                switch (pVal.ColUID)
                {
                    // Price columns show formatted text, so they are sorted by their hidden "S"
                    // companion, whose currency-plus-padded-number key orders correctly as a
                    // string.
                    case "Col3":
                    case "Col5":
                        callaza_i_sboMatrix.Columns.Item(pVal.ColUID + "S").TitleObject.Sort(iSort);
                        break;
                    default:
                        callaza_i_sboMatrix.Columns.Item(pVal.ColUID).TitleObject.Sort(iSort);
                        break;
                }
                callaza_i_htMtxSort[pVal.ColUID] = iSort;
                callaza_i_sSortedCol = pVal.ColUID;
                // The type tells CALLAZA_m_FindRecord how to compare the search text: "AN" for
                // price keys, "N" for the numeric Col4, "A" for text prefixes.
                switch (pVal.ColUID)
                {
                    case "Col3":
                    case "Col5":
                        callaza_i_sSortedColType = "AN";
                        break;
                    case "Col4":
                        callaza_i_sSortedColType = "N";
                        break;
                    default:
                        callaza_i_sSortedColType = "A";
                        break;
                }
            }
        }
        catch (Exception ex)
        {
            f_bRes = false;
            CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
        }
        return f_bRes;
    }

    /// <summary>
    /// Header toggle for Col6: if no row is flagged, every row becomes "Y"; otherwise every row
    /// becomes "N", and rows that were "Y" get their price reset to the derived base price.
    /// </summary>
    private void CALLAZA_m_Manually()
    {
        CALLAZA_p_SboForm.Freeze(true);
        try
        {
            if (callaza_i_sboMatrix.RowCount > 0)
            {
                bool bSu = true;
                // bSu stays true only if every checkbox cell reads "FALSE"; one checked row makes
                // it false.
                for (int it = 1; it <= callaza_i_sboMatrix.RowCount; it++)
                    bSu &= (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "Col6", it).ToUpper() == "FALSE");
                int iRow;
                decimal dPoz, dBasePrice;
                string sBaseCur;
                for (int it = 1; it <= callaza_i_sboMatrix.RowCount; it++)
                {
                    callaza_i_sboMatrix.GetLineData(it);
                    // The "#" value is the row's 1-based index into callaza_i_dtMatrix, which can
                    // differ from the matrix position "it" after a sort.
                    iRow = CALLAZA_m_ParseInt(callaza_i_sboUDSCol0.ValueEx);
                    if (callaza_i_sboUDSCol6.ValueEx == "Y")
                    {
                        dPoz = CALLAZA_m_ParseDecimal(callaza_i_sboUDSCol4.ValueEx);
                        // Derived price is base price times Col4, rounded to the price precision;
                        // e.g. 12.40 times 1.25 gives 15.50 at two decimals, and decimal.Round
                        // rounds midpoints to even, so 2.345 becomes 2.34.
                        dBasePrice = decimal.Round(CALLAZA_m_ParseDecimal(callaza_i_dtMatrix.Rows[iRow - 1]["BasePrice"].ToString()) * dPoz, callaza_i_iPriceDec);
                        sBaseCur = callaza_i_dtMatrix.Rows[iRow - 1]["BaseCur"].ToString();
                        callaza_i_sboUDSCol5.ValueEx = CALLAZA_p_Bussiness.CALLAZA_m_JoinValues2(dBasePrice, sBaseCur, callaza_i_iPriceDec, callaza_i_bDisplayCurrencyontheRight);
                        // The display text and its sort key are both refreshed, and so are the
                        // DataTable columns, so sorting and searching see the new price.
                        callaza_i_sboUDSCol5S.ValueEx = CALLAZA_m_Values2ForSort(dBasePrice, sBaseCur);
                        callaza_i_dtMatrix.Rows[iRow - 1]["Price"] = dBasePrice;
                        callaza_i_dtMatrix.Rows[iRow - 1]["Cur"] = sBaseCur;
                        callaza_i_dtMatrix.Rows[iRow - 1]["Col5"] = callaza_i_sboUDSCol5.ValueEx;
                        callaza_i_dtMatrix.Rows[iRow - 1]["Col5S"] = callaza_i_sboUDSCol5S.ValueEx;
                    }
                    callaza_i_sboUDSCol6.ValueEx = bSu ? "Y" : "N";
                    callaza_i_dtMatrix.Rows[iRow - 1]["Col6"] = callaza_i_sboUDSCol6.ValueEx;
                    callaza_i_sboMatrix.SetLineData(it);
                }
                // Moving focus to the search box takes it out of the matrix after the bulk change.
                CALLAZA_p_SboForm.Items.Item("CALLAZA_E5").Click(BoCellClickType.ct_Regular);
                // Update mode makes the form treat the change as unsaved, which also enables the
                // save path in CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE.
                CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;
            }
        }
        catch (Exception ex)
        {
            CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
        }
        finally
        {
            CALLAZA_p_SboForm.Freeze(false);
            CALLAZA_p_SboForm.Update();
        }
    }

    /// <summary>
    /// Parses the price text the user typed, reformats it, and for a derived list sets Col6 to "Y"
    /// when it differs from the base price, in amount or currency.
    /// </summary>
    private bool CALLAZA_m_EditPrice(ref ItemEvent pVal)
    {
        bool f_bRes = true;
        int i = pVal.Row;
        try
        {
            callaza_i_sboMatrix.GetLineData(i);
            // The typed text is upper-cased before splitting into an amount and a currency.
            string sSu = callaza_i_sboUDSCol5.ValueEx.ToUpper();
            int iRow = CALLAZA_m_ParseInt(callaza_i_sboUDSCol0.ValueEx);
            decimal dPoz = CALLAZA_m_ParseDecimal(callaza_i_sboUDSCol4.ValueEx);
            // The previous base price is derived the same way as elsewhere: base price times Col4,
            // rounded to the price precision.
            decimal dBasePriceOld = decimal.Round(CALLAZA_m_ParseDecimal(callaza_i_dtMatrix.Rows[iRow - 1]["BasePrice"].ToString()) * dPoz, callaza_i_iPriceDec);
            string sBaseCurOld = callaza_i_dtMatrix.Rows[iRow - 1]["BaseCur"].ToString();
            decimal dPrice;
            string sBaseCur;
            // A parse failure leaves the cell as typed, puts the error in the status bar and
            // returns false, which blocks the validation.
            f_bRes = CALLAZA_p_Bussiness.CALLAZA_m_SplitValues2(sSu, out dPrice, out sBaseCur, out callaza_i_sErrMsg);
            if (f_bRes)
            {
                callaza_i_sboUDSCol5.ValueEx = CALLAZA_p_Bussiness.CALLAZA_m_JoinValues2(dPrice, sBaseCur, callaza_i_iPriceDec, callaza_i_bDisplayCurrencyontheRight);
                callaza_i_sboUDSCol5S.ValueEx = CALLAZA_m_Values2ForSort(dPrice, sBaseCur);
                callaza_i_dtMatrix.Rows[iRow - 1]["Price"] = dPrice;
                callaza_i_dtMatrix.Rows[iRow - 1]["Cur"] = sBaseCur;
                callaza_i_dtMatrix.Rows[iRow - 1]["Col5"] = callaza_i_sboUDSCol5.ValueEx;
                callaza_i_dtMatrix.Rows[iRow - 1]["Col5S"] = callaza_i_sboUDSCol5S.ValueEx;
                if (callaza_i_sBaseCennik != callaza_i_sCennik)
                {
                    // Amounts are compared as formatted text at the price precision, so
                    // differences beyond those decimals do not count; e.g. base 10 times 1.5 is
                    // 15.00, and if the parsed input is 15 in the same currency Col6 becomes "N",
                    // while 16 makes it "Y".
                    if (CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(dBasePriceOld, callaza_i_iPriceDec) != CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(dPrice, callaza_i_iPriceDec) || sBaseCurOld != sBaseCur)
                        callaza_i_sboUDSCol6.ValueEx = "Y";
                    else
                        callaza_i_sboUDSCol6.ValueEx = "N";
                    callaza_i_dtMatrix.Rows[iRow - 1]["Col6"] = callaza_i_sboUDSCol6.ValueEx;
                }
                callaza_i_sboMatrix.SetLineData(i);
            }
            else
                CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_i_sErrMsg, BoMessageTime.bmt_Short, true);
        }
        catch (Exception ex)
        {
            f_bRes = false;
            CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
        }
        return f_bRes;
    }

    /// <summary>
    /// Handles a click on one Col6 cell: once it reads "N", the row's price goes back to the
    /// derived base price; the flag is always copied into the DataTable.
    /// </summary>
    private void CALLAZA_m_EditMan(ref ItemEvent pVal)
    {
        int i = pVal.Row;
        try
        {
            callaza_i_sboMatrix.GetLineData(i);
            int iRow = CALLAZA_m_ParseInt(callaza_i_sboUDSCol0.ValueEx);
            if (callaza_i_sboUDSCol6.ValueEx == "N")
            {
                decimal dPoz = CALLAZA_m_ParseDecimal(callaza_i_sboUDSCol4.ValueEx);
                // Same derivation as CALLAZA_m_Manually: base price times Col4, rounded to the
                // price precision.
                decimal dBasePrice = decimal.Round(CALLAZA_m_ParseDecimal(callaza_i_dtMatrix.Rows[iRow - 1]["BasePrice"].ToString()) * dPoz, callaza_i_iPriceDec);
                string sBaseCur = callaza_i_dtMatrix.Rows[iRow - 1]["BaseCur"].ToString();
                callaza_i_sboUDSCol5.ValueEx = CALLAZA_p_Bussiness.CALLAZA_m_JoinValues2(dBasePrice, sBaseCur, callaza_i_iPriceDec, callaza_i_bDisplayCurrencyontheRight);
                callaza_i_sboUDSCol5S.ValueEx = CALLAZA_m_Values2ForSort(dBasePrice, sBaseCur);
                callaza_i_dtMatrix.Rows[iRow - 1]["Price"] = dBasePrice;
                callaza_i_dtMatrix.Rows[iRow - 1]["Cur"] = sBaseCur;
                callaza_i_dtMatrix.Rows[iRow - 1]["Col5"] = callaza_i_sboUDSCol5.ValueEx;
                callaza_i_dtMatrix.Rows[iRow - 1]["Col5S"] = callaza_i_sboUDSCol5S.ValueEx;
            }
            callaza_i_dtMatrix.Rows[iRow - 1]["Col6"] = callaza_i_sboUDSCol6.ValueEx;
            callaza_i_sboMatrix.SetLineData(i);
        }
        catch (Exception ex)
        {
            CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
        }
    }

    /// <summary>
    /// Blanks the price of every row in the matrix and DataTable, and sets the form to update mode,
    /// so saving then writes zero prices.
    /// </summary>
    private void CALLAZA_m_ClearPriceList()
    {
        CALLAZA_p_SboForm.Freeze(true);
        try
        {
            if (callaza_i_sboMatrix.RowCount > 0)
            {
                int iRow;
                for (int l = 1; l <= callaza_i_sboMatrix.RowCount; l++)
                {
                    callaza_i_sboMatrix.GetLineData(l);
                    iRow = CALLAZA_m_ParseInt(callaza_i_sboUDSCol0.ValueEx);
                    callaza_i_sboUDSCol5.ValueEx = "";
                    // An empty price still gets a sort key, built from zero and no currency, so it
                    // sorts consistently with the other keys.
                    callaza_i_sboUDSCol5S.ValueEx = CALLAZA_m_Values2ForSort(decimal.Zero, "");
                    callaza_i_dtMatrix.Rows[iRow - 1]["Price"] = decimal.Zero;
                    callaza_i_dtMatrix.Rows[iRow - 1]["Cur"] = "";
                    callaza_i_dtMatrix.Rows[iRow - 1]["Col5"] = callaza_i_sboUDSCol5.ValueEx;
                    callaza_i_dtMatrix.Rows[iRow - 1]["Col5S"] = callaza_i_sboUDSCol5S.ValueEx;
                    // For a derived list a row is marked manual ("Y") only when it has a base
                    // price to differ from, that is when Col3 is not empty.
                    if (callaza_i_sBaseCennik != callaza_i_sCennik)
                    {
                        if (callaza_i_sboUDSCol3.ValueEx != "")
                            callaza_i_sboUDSCol6.ValueEx = "Y";
                        else
                            callaza_i_sboUDSCol6.ValueEx = "N";
                        callaza_i_dtMatrix.Rows[iRow - 1]["Col6"] = callaza_i_sboUDSCol6.ValueEx;
                    }
                    callaza_i_sboMatrix.SetLineData(l);
                }
                CALLAZA_p_SboForm.Items.Item("CALLAZA_E5").Click(BoCellClickType.ct_Regular);
                CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;
            }
        }
        catch (Exception ex)
        {
            CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
        }
        finally
        {
            CALLAZA_p_SboForm.Freeze(false);
            CALLAZA_p_SboForm.Update();
        }
    }

    /// <summary>
    /// Writes each matrix row's price into that item's entry for this price list, all in one
    /// transaction; the first parse, lookup or update failure rolls everything back and returns
    /// false.
    /// </summary>
    private bool CALLAZA_m_UpdatePriceList()
    {
        bool f_bRes = true;
        CALLAZA_p_SboForm.Freeze(true);
        try
        {
            // An empty matrix saves nothing, opens no transaction and returns true.
            if (callaza_i_sboMatrix.RowCount > 0)
            {
                // The search text and selection are cleared so the row loop reads rows without a
                // highlighted search result.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_E5", "");
                callaza_i_sboMatrix.ClearSelections();
                bool bUpdRes = true;
                decimal dPrice;
                string sCur, sBaseCur;
                string sErrMsg = "";
                SAPbobsCOM.Items boItems = (SAPbobsCOM.Items)CALLAZA_p_SboCompany.GetBusinessObject(BoObjectTypes.oItems);
                Items_Prices boItemPrices = null;
                // Every item update below joins this transaction, so either all rows are saved or
                // none.
                CALLAZA_p_SboCompany.StartTransaction();
                int iRow, iRet;
                decimal dPoz, dBasePrice;
                for (int l = 1; l <= callaza_i_sboMatrix.RowCount; l++)
                {
                    callaza_i_sboMatrix.GetLineData(l);
                    // A row whose Col5 cannot be parsed stops the loop; sErrMsg then holds the
                    // parse error shown after the rollback.
                    if (CALLAZA_p_Bussiness.CALLAZA_m_SplitValues2(callaza_i_sboUDSCol5.ValueEx, out dPrice, out sCur, out sErrMsg))
                    {
                        // Col1 holds the item code used as the key for the item lookup.
                        if (boItems.GetByKey(callaza_i_sboUDSCol1.ValueEx))
                        {
                            boItemPrices = boItems.PriceList;
                            // Only the price line whose list number matches this form's list is
                            // changed; if none matches, Update still runs with no price change.
                            for (int p = 0; p < boItemPrices.Count; p++)
                            {
                                boItemPrices.SetCurrentLine(p);
                                if (boItemPrices.PriceList.ToString() == callaza_i_sCennik)
                                {
                                    boItemPrices.Price = (double)dPrice;
                                    // An empty currency is passed as null rather than an empty
                                    // string.
                                    boItemPrices.Currency = (sCur == "") ? null : sCur;
                                    break;
                                }
                            }
                            // A non-zero result marks failure; the company's last error text
                            // becomes the status message.
                            iRet = boItems.Update();
                            if (iRet != 0)
                            {
                                bUpdRes = false;
                                CALLAZA_p_SboCompany.GetLastError(out iRet, out sErrMsg);
                                break;
                            }
                            else
                            {
                                iRow = CALLAZA_m_ParseInt(callaza_i_sboUDSCol0.ValueEx);
                                dPoz = CALLAZA_m_ParseDecimal(callaza_i_sboUDSCol4.ValueEx);
                                dBasePrice = decimal.Round(CALLAZA_m_ParseDecimal(callaza_i_dtMatrix.Rows[iRow - 1]["BasePrice"].ToString()) * dPoz, callaza_i_iPriceDec);
                                sBaseCur = callaza_i_dtMatrix.Rows[iRow - 1]["BaseCur"].ToString();
                                // After a successful save of a derived list, Col6 is recomputed
                                // with the same comparison as CALLAZA_m_EditPrice.
                                if (callaza_i_sBaseCennik != callaza_i_sCennik)
                                {
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(dBasePrice, callaza_i_iPriceDec) != CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(dPrice, callaza_i_iPriceDec) || sBaseCur != sCur)
                                        callaza_i_sboUDSCol6.ValueEx = "Y";
                                    else
                                        callaza_i_sboUDSCol6.ValueEx = "N";
                                    callaza_i_dtMatrix.Rows[iRow - 1]["Col6"] = callaza_i_sboUDSCol6.ValueEx;
                                }
                                else
                                {
                                    // When the list is its own base, the saved price also becomes
                                    // the row's base price, so base columns and price columns stay
                                    // equal.
                                    callaza_i_sboUDSCol3.ValueEx = callaza_i_sboUDSCol5.ValueEx;
                                    callaza_i_sboUDSCol3S.ValueEx = CALLAZA_m_Values2ForSort(dPrice, sCur);
                                    callaza_i_dtMatrix.Rows[iRow - 1]["BasePrice"] = dPrice;
                                    callaza_i_dtMatrix.Rows[iRow - 1]["BaseCur"] = sCur;
                                    callaza_i_dtMatrix.Rows[iRow - 1]["Col3"] = callaza_i_sboUDSCol3.ValueEx;
                                    callaza_i_dtMatrix.Rows[iRow - 1]["Col3S"] = callaza_i_sboUDSCol3S.ValueEx;
                                }
                                callaza_i_sboMatrix.SetLineData(l);
                            }
                        }
                        else
                        {
                            bUpdRes = false;
                            // An item code that cannot be found stops the save with a localized
                            // message followed by that code.
                            sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_UpdatePriceList_01") + "\r\n" + callaza_i_sboUDSCol1.ValueEx;
                            break;
                        }
                    }
                    else
                    {
                        bUpdRes = false;
                        break;
                    }
                }
                // Commit happens only when every row succeeded; InTransaction is checked first so
                // an ended transaction is not closed twice.
                if (bUpdRes)
                {
                    if (CALLAZA_p_SboCompany.InTransaction)
                        CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                }
                else
                {
                    f_bRes = false;
                    if (CALLAZA_p_SboCompany.InTransaction)
                        CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                    if (sErrMsg != "")
                        CALLAZA_p_SboApplication.SetStatusBarMessage(sErrMsg, BoMessageTime.bmt_Short, true);
                }
            }
        }
        catch (Exception ex)
        {
            f_bRes = false;
            // Exceptions also roll back, so no partial save is left open.
            if (CALLAZA_p_SboCompany.InTransaction)
                CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
            CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
        }
        finally
        {
            CALLAZA_p_SboForm.Freeze(false);
            CALLAZA_p_SboForm.Update();
        }
        return f_bRes;
    }

    /// <summary>
    /// Incremental search: selects the first matrix row matching the search box text according to
    /// the current sort column and its type.
    /// </summary>
    public void CALLAZA_m_FindRecord(string callaza_a_sItem)
    {
        try
        {
            string sFind = CALLAZA_p_Items[callaza_a_sItem].CALLAZA_p_SboEditText.String.ToUpper();
            string sWhere = "";
            string sOrderBy = "";
            // "A" finds the first value starting with the text; "AN" and "N" find the largest
            // value not above it, reading the sorted column in descending order.
            switch (callaza_i_sSortedColType)
            {
                case "A":
                    sWhere = callaza_i_sSortedCol + " LIKE '" + sFind + "%'";
                    sOrderBy = callaza_i_sSortedCol + " ASC";
                    break;
                case "AN":
                    decimal dPrice;
                    string sCur;
                    // For price columns the typed text is turned into the same
                    // currency-plus-padded key as the "S" column; if it cannot be parsed the raw
                    // upper-cased text is compared.
                    if (CALLAZA_p_Bussiness.CALLAZA_m_SplitValues2(sFind, out dPrice, out sCur, out callaza_i_sErrMsg))
                        sFind = CALLAZA_m_Values2ForSort(dPrice, sCur);
                    sWhere = callaza_i_sSortedCol + "S <= '" + sFind + "'";
                    sOrderBy = callaza_i_sSortedCol + "S DESC";
                    break;
                case "N":
                    // For Col4 the text is converted to a number literal for the DataTable filter.
                    sFind = CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(sFind);
                    sWhere = callaza_i_sSortedCol + " <= " + sFind;
                    sOrderBy = callaza_i_sSortedCol + " DESC";
                    break;
            }
            // The filter runs on the DataTable, not the matrix, and the first result is the
            // closest match.
            DataRow[] dataRows = callaza_i_dtMatrix.Select(sWhere, sOrderBy);
            if (dataRows.Length > 0)
            {
                callaza_i_sboMatrix.SelectionMode = BoMatrixSelect.ms_Auto;
                // The found row is mapped back to the matrix by its Col1 value, and the first
                // matrix row with that value is selected.
                ArrayList arrIdx = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRowsIndexes(CALLAZA_p_SboForm, callaza_i_sboMatrix, "Col1", dataRows[0]["Col1"].ToString());
                callaza_i_sboMatrix.SelectRow((int)arrIdx[0], true, false);
            }
        }
        catch (Exception e)
        {
            throw e;
        }
    }

    /// <summary>
    /// Builds a sort key: the currency followed by the amount formatted with 6 decimals and
    /// left-padded with '0' to 16 characters. E.g. if the formatter returns "12.500000" for 12.5 in
    /// EUR, the key is "EUR000000012.500000".
    /// </summary>
    public string CALLAZA_m_Values2ForSort(decimal callaza_a_dNumber, string callaza_a_sCurrency)
    {
        string sRes = "";
        try
        {
            // Padding only works while the formatted amount has at most 16 characters; longer text
            // is kept as is.
            sRes = callaza_a_sCurrency + CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(callaza_a_dNumber, 6, true).PadLeft(16, '0');
        }
        catch (Exception e)
        {
            throw e;
        }
        return sRes;
    }
    #endregion
}
