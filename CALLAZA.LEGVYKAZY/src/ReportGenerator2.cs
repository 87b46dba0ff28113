/*
 * Fills the tables of a report DataSet from the values on a form and writes that DataSet to an XML
 * file. A mapping table read from an XML file tells, for each table and column, which form item or
 * grid column to read and how to format its value: option index, checkbox, number, combo
 * description or date. Columns with no mapping row can take values from a constants table instead.
 * Non-nullable columns are relaxed while rows are added and tightened again afterwards. The
 * written file is then read back as text, the DataSet's root element tags are removed, and the
 * text is saved over the same file. Instance fields hold the paths, file name, current value and
 * template string, and the class's helper methods read them.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Xml;
using System.ComponentModel.Design;

namespace CALLAZA.LEGVYKAZY
{
	public partial class ReportGenerator
	{
		/// <summary>
		/// The mapping file is callaza_a_sTemplateDir + callaza_a_sTemplateName + the map
		/// extension, joined with no separator, so the directory must end with one.
		/// callaza_a_sOutputDir is used only when the business layer returns no output directory.
		/// callaza_a_bNullRow adds rows even when nothing was written. callaza_a_sCondValue picks
		/// the conditional mappings and is also appended to the file name. Rows are added to
		/// callaza_a_dsVykaz itself, and the caller keeps that DataSet.
		/// </summary>
		public void CALLAZA_m_GenerujXMLFromDataSet2(CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir,
			string callaza_a_sOutputDir, DataSet callaza_a_dsVykaz, DataTable callaza_a_dtKonstanty, bool callaza_a_bNullRow, string callaza_a_sCondValue)
		{
			// Holds the parsed mapping file for this call only; the finally block disposes it.
			DataSet dsTemp = null;
			string sValue = "";
            // Caches each grid's records once per call, as a table named after the grid's item key
            // (sTemp1). A grid mapped to several columns is therefore read from the form only the
            // first time.
            DataSet dsMatrix = new DataSet("Matrix");
            string sSTATIC = "";

            //Init:
            callaza_i_sTemplateDirPath = "";
            // The shared fields are cleared first, so a call that fails early leaves them empty
            // instead of holding the previous call's values.
            callaza_i_sOutputDirPath = "";
            callaza_i_sDateExtension = "";
            callaza_i_sYearMonthExtension = "";
            callaza_i_sOutputFileName = "";
            callaza_i_sValue = "";
            callaza_i_sTemplateString = "";

			try
			{
				callaza_i_sTemplateDirPath = callaza_a_sTemplateDir;
                // The business layer's directory takes precedence. An empty string from it falls
                // back to the argument.
                callaza_i_sOutputDirPath = callaza_i_clsBussiness.CALLAZA_m_GetOutputDir();
                if (callaza_i_sOutputDirPath == "")
                {
                    callaza_i_sOutputDirPath = callaza_a_sOutputDir;
                }

				// A missing directory produces no file and no exception, only a message box.
				if (callaza_i_clsBussiness.CALLAZA_m_DirectoryExists(callaza_i_sOutputDirPath))
				{
					callaza_i_sDateExtension = CALLAZA_m_GetDateExtension(DateTime.Now);
                    callaza_i_sYearMonthExtension = CALLAZA_m_GetDateExtension(DateTime.Now, "110");
					callaza_i_sOutputFileName = callaza_a_sTemplateName;

					dsTemp = new DataSet();
					// The mapping file must contain the table named callaza_i_sTableMAP. For
					// option rows it must also contain the relation that GetChildRows uses further
					// down.
					dsTemp.ReadXml(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + callaza_i_sMapExtension);
                    // The condition filter applies only when the mapping table has both condition
                    // columns. Without them, every mapping row is used whatever
                    // callaza_a_sCondValue is.
                    if (dsTemp.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColCondCheck) &&
                        dsTemp.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColCondValue))
                    {
                        // Conditional mapping rows whose condition value differs from
                        // callaza_a_sCondValue are dropped, so only mappings for the current
                        // condition remain. Quotes are doubled for DataTable filter syntax, and
                        // null counts as empty. DataTable.Select skips deleted rows, so the later
                        // lookups no longer see these rows.
                        foreach (DataRow drDel in dsTemp.Tables[callaza_i_sTableMAP].Select(callaza_i_sColCondCheck + "='Y' AND " + callaza_i_sColCondValue + "<>'" + (callaza_a_sCondValue ?? "").Replace("'", "''") + "'"))
                        {
                            drDel.Delete();
                        }
                    }



                    // These variables are declared outside the loops, so they keep their last
                    // values between iterations. sTemp18 is reset per column, so after the column
                    // loop it holds the grid flag of the table's last column, and the row-adding
                    // test below reads it.
                    DataRow drNew = null;
					bool bAdd = false;
					bool bAddColumn = false;
					string sResult= "";
					string sTemp1= "";
					string sTemp2= "";
					string sTemp3= "";
                    string sTemp4 = "";
                    string sTemp5 = "";
                    string sTemp6 = "";
                    string sTemp7 = "";
                    string sTemp8 = "";
                    string sTemp9 = "";
                    string sTemp10 = "";
                    string sTemp11 = "";
                    string sTemp12 = "";
                    string sTemp13 = "";
                    string sTemp14 = "";
                    string sTemp15 = "";
                    string sTemp16 = string.Empty;
                    string sTemp17 = string.Empty;
                    string sTemp18 = string.Empty;
                    // Date values are formatted with the "d" pattern of this culture: day and
                    // month with two digits and a four-digit year, separated by dots.
                    System.Globalization.CultureInfo cultCZ = new System.Globalization.CultureInfo("de-DE");
                    DateTime dtTemp1;

                    // Two parallel lists: the entry at one index in the first list is the table
                    // name and the entry at the same index in the second is the column name.
                    ArrayList arNullColumnRemove = new ArrayList();
                    ArrayList arNullColumnRemoveName = new ArrayList();
                    foreach (DataTable dtHelpNullAllow in callaza_a_dsVykaz.Tables)
                    {
                        foreach (DataColumn dcHelpNullAllow in dtHelpNullAllow.Columns)
                        {
                            if (!dcHelpNullAllow.AllowDBNull)
                            {
                                arNullColumnRemove.Add(dtHelpNullAllow.TableName);
                                arNullColumnRemoveName.Add(dcHelpNullAllow.ColumnName);

                                // New rows fill only the mapped or constant columns. Without this
                                // relaxation, a required column left blank would make Rows.Add
                                // throw.
                                dcHelpNullAllow.AllowDBNull = true;
                            }
                        }
                    }

                    // Tables are processed in DataSet order. A child table that comes after its
                    // parent is linked to parent rows added earlier in this same call.
                    foreach (DataTable dtVykaz in callaza_a_dsVykaz.Tables)
					{
						// One candidate row per table for non-grid values. It is added only at the
						// end of the column loop, and only if something was written.
						drNew = dtVykaz.NewRow();
						bAdd = false;
						foreach (DataColumn dcVykaz in dtVykaz.Columns)
						{
							bAddColumn = false;
                            sResult = "";
                            sTemp18 = "";
							// A column with at least one mapping row is filled from the form. Only
							// unmapped columns are looked up in the constants table. Several
							// mapping rows for one non-grid column are joined with single spaces,
							// so items holding "A" and "B" give "A B".
							if (dsTemp.Tables[callaza_i_sTableMAP].Select("dsTable='" + dtVykaz.TableName + "' AND dsAttr='" + dcVykaz.ColumnName + "'").GetLength(0) > 0)
							{
								foreach (DataRow drTempMap in dsTemp.Tables[callaza_i_sTableMAP].Select("dsTable='" + dtVykaz.TableName + "' AND dsAttr='" + dcVykaz.ColumnName + "'"))
								{
									// sTemp1 is the key of the form item or grid. The other values
									// are flags compared with "Y", or format settings. Mapping
									// columns that the file may lack default to "".
									sTemp1 = drTempMap[callaza_i_sColSboItem].ToString();
                                    sTemp2 = drTempMap[callaza_i_sColTemplateValue].ToString();
                                    sTemp3 = drTempMap[callaza_i_sColExtraSign].ToString();
                                    sTemp4 = drTempMap[callaza_i_sColRadioBtn].ToString();
                                    sTemp5 = drTempMap[callaza_i_sColCheckBox].ToString();
                                    sTemp6 = "";
                                    if (drTempMap.Table.Columns.IndexOf(callaza_i_sColValueChecked) > -1)
                                    {
                                        sTemp6 = drTempMap[callaza_i_sColValueChecked].ToString();
                                    }
                                    sTemp7 = "";
                                    if (drTempMap.Table.Columns.IndexOf(callaza_i_sColValueNoChecked) > -1)
                                    {
                                        sTemp7 = drTempMap[callaza_i_sColValueNoChecked].ToString();
                                    }
                                    sTemp8 = drTempMap[callaza_i_sColComboDesc].ToString();
                                    sTemp9 = drTempMap[callaza_i_sColNum].ToString();
                                    sTemp10 = "";
                                    if (drTempMap.Table.Columns.IndexOf(callaza_i_sColNumZero) > -1)
                                    {
                                        sTemp10 = drTempMap[callaza_i_sColNumZero].ToString();
                                    }
                                    sTemp11 = drTempMap[callaza_i_sColNumNoDecimal].ToString();
                                    sTemp12 = drTempMap[callaza_i_sColNumNoSign].ToString();
                                    sTemp13 = "";
                                    if (drTempMap.Table.Columns.IndexOf(callaza_i_sColDecSeparator) > -1)
                                    {
                                        sTemp13 = drTempMap[callaza_i_sColDecSeparator].ToString();
                                    }
                                    sTemp14 = "";
                                    if (drTempMap.Table.Columns.IndexOf(callaza_i_sColDecDigits) > -1)
                                    {
                                        sTemp14 = drTempMap[callaza_i_sColDecDigits].ToString();
                                    }
                                    sTemp15 = "";
                                    if (drTempMap.Table.Columns.IndexOf(callaza_i_sColNoEmptyString) > -1)
                                    {
                                        sTemp15 = drTempMap[callaza_i_sColNoEmptyString].ToString();
                                    }

                                    sTemp16 = "";
                                    if (drTempMap.Table.Columns.IndexOf(callaza_i_sColDate) > -1)
                                    {
                                        sTemp16 = drTempMap[callaza_i_sColDate].ToString();
                                    }

                                    sTemp17 = "";
                                    if (drTempMap.Table.Columns.IndexOf(callaza_i_sColSboColumn) > -1)
                                    {
                                        sTemp17 = drTempMap[callaza_i_sColSboColumn].ToString();
                                    }

                                    sTemp18 = "";
                                    if (drTempMap.Table.Columns.IndexOf(callaza_i_sColIsSboMatrix) > -1)
                                    {
                                        sTemp18 = drTempMap[callaza_i_sColIsSboMatrix].ToString();
                                    }

                                    sSTATIC = "";
                                    if (drTempMap.Table.Columns.IndexOf(callaza_i_sColSboSTATIC) > -1)
                                    {
                                        sSTATIC = drTempMap[callaza_i_sColSboSTATIC].ToString();
                                    }

                                    // For a non-grid mapping, bNotMatrixRecord makes the while
                                    // loop below run exactly once. For a grid, iCol walks the grid
                                    // rows.
                                    bool bNotMatrixRecord = false;
                                    int iCol = 0;

                                    if (sTemp18 != "Y")
                                    {
                                        bNotMatrixRecord = true;

                                        // Source precedence for non-grid items: static text
                                        // caption first, then the converted value when the date
                                        // flag is set, otherwise the raw value.
                                        if (sSTATIC == "Y")
                                        {
                                            callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items.get_Item(sTemp1).CALLAZA_p_SboStaticText.Caption;
                                        }
                                        else if (sTemp16 == "Y")
                                        {
                                            callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items.get_Item(sTemp1).CALLAZA_p_ValueConverted;
                                        }
                                        else
                                        {
                                            callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items.get_Item(sTemp1).CALLAZA_p_Value;
                                        }
                                    }
                                    else if (sTemp18 == "Y" && !dsMatrix.Tables.Contains(sTemp1))
                                    {
                                        if (callaza_a_clsForm.CALLAZA_p_Matrixes.get_Item(sTemp1).CALLAZA_m_RowsCount() > 0)
                                        {
                                            dsMatrix.Tables.Add(callaza_a_clsForm.CALLAZA_p_Matrixes.get_Item(sTemp1).CALLAZA_m_GetRecords());
                                            dsMatrix.Tables[dsMatrix.Tables.Count - 1].TableName = sTemp1;
                                        }
                                        else
                                            dsMatrix.Tables.Add(sTemp1);
                                    }

                                    // A grid with N rows runs this body N times, once per grid
                                    // row. A non-grid mapping runs it once, because the flag is
                                    // cleared on entry.
                                    while (bNotMatrixRecord || (sTemp18 == "Y" && iCol < dsMatrix.Tables[sTemp1].Rows.Count))
                                    {
                                        if (sTemp18 == "Y")
                                        {
                                            // Grid row iCol maps to table row iCol. The first grid
                                            // column creates the rows and later grid columns write
                                            // into those same rows. With a 3-row grid and an empty
                                            // table, the first column adds rows 0 to 2, and the
                                            // second fills cells in them.
                                            if (dtVykaz.Rows.Count < iCol + 1)
                                            {
                                                drNew = dtVykaz.NewRow();
                                            }
                                            else
                                            {
                                                drNew = dtVykaz.Rows[iCol];
                                            }
                                            bAdd = false;
                                            bAddColumn = false;
                                            sResult = "";

                                            // A grid value comes from column sTemp17 of the grid's
                                            // current row, replacing any value read from a form
                                            // item.
                                            callaza_i_sValue = dsMatrix.Tables[sTemp1].Rows[iCol][sTemp17].ToString();
                                        }
                                        else
                                            bNotMatrixRecord = false;

                                        if (sTemp4 == "Y")
                                        {
                                            // The value is a 1-based index into the option rows. A
                                            // value of 2 yields the output value of the second
                                            // option row, while 0 or an index past the last row
                                            // yields "". A non-integer value makes int.Parse
                                            // throw, which ends the whole call. With no option
                                            // rows, the raw value is kept.
                                            DataRow[] drOptions = drTempMap.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);
                                            int iOption = 0;
                                            int iOptValue = 0;
                                            if (callaza_i_sValue != "")
                                                iOptValue = int.Parse(callaza_i_sValue);
                                            if (drOptions.GetLength(0) > 0)
                                            {
                                                iOption = 0;
                                                callaza_i_sValue = "";
                                                foreach (DataRow drOpt in drOptions)
                                                {
                                                    sValue = drOpt[callaza_i_sColOutValue].ToString();
                                                    iOption += 1;
                                                    if (iOptValue == iOption)
                                                    {
                                                        callaza_i_sValue = sValue;
                                                        break;
                                                    }
                                                }

                                            }
                                        }
                                        else if (sTemp5 == "Y")
                                        {
                                            // Checkbox: "Y" maps to the checked text and anything
                                            // else to the unchecked text, when either is
                                            // configured. Without them, the numeric flag gives "1"
                                            // or "0". Otherwise "Y" is kept and any other value
                                            // becomes "".
                                            if (sTemp6 != "" || sTemp7 != "")
                                            {
                                                if (callaza_i_sValue == "Y")
                                                    callaza_i_sValue = sTemp6;
                                                else
                                                    callaza_i_sValue = sTemp7;
                                            }
                                            else if (sTemp9 == "Y")
                                            {
                                                if (callaza_i_sValue == "Y")
                                                    callaza_i_sValue = "1";
                                                else
                                                    callaza_i_sValue = "0";
                                            }
                                            else if (callaza_i_sValue != "Y")
                                            {
                                                callaza_i_sValue = "";
                                            }
                                        }
                                        else if (sTemp9 == "Y")
                                        {
                                            // Numbers are first converted to the SQL form and
                                            // tested for zero. A zero gives "0" when the zero flag
                                            // is set and "" otherwise; the same rule applies to an
                                            // empty value.
                                            if (callaza_i_sValue != "")
                                            {
                                                callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);
                                                // The culture switch precedes the zero test, which
                                                // parses the converted string.
                                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                                                if (callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue) == 0)
                                                {
                                                    if (sTemp10 != "Y")
                                                        callaza_i_sValue = "";
                                                    else
                                                        callaza_i_sValue = "0";
                                                }
                                                else
                                                {
                                                    // The no-decimals flag cuts the fraction without
                                                    // rounding, so "12.75" becomes "12". No separator
                                                    // replacement follows in that case.
                                                    if (sTemp11 == "Y")
                                                    {
                                                        int iPos = callaza_i_sValue.IndexOf(".");
                                                        if (iPos > -1)
                                                            callaza_i_sValue = callaza_i_sValue.Substring(0, iPos);
                                                    }
                                                    else
                                                    {
                                                        if (sTemp14 != "")
                                                        {
                                                            // iTotLen - iPos - 1 is the number of digits after
                                                            // the point. With 2 digits, "12.345" is cut to
                                                            // "12.34", "12.5" is padded to "12.50", and "12"
                                                            // becomes "12.00". Cutting does not round.
                                                            int iCntDec = int.Parse(sTemp14);
                                                            int iTotLen = callaza_i_sValue.Length;
                                                            int iPos = callaza_i_sValue.IndexOf(".");
                                                            if (iPos > -1 && iTotLen - iPos > iCntDec)
                                                            { callaza_i_sValue = callaza_i_sValue.Substring(0, iPos + iCntDec + 1); }
                                                            else if (iPos > -1)
                                                            { callaza_i_sValue = callaza_i_sValue + "".PadRight(iCntDec - (iTotLen - iPos - 1), '0'); }
                                                            else
                                                            { callaza_i_sValue = callaza_i_sValue + "." + "".PadRight(iCntDec, '0'); }
                                                        }

                                                        // The decimal point becomes the configured
                                                        // separator, or a comma when none is set. "12.50"
                                                        // becomes "12,50" by default.
                                                        if (sTemp13 != "")
                                                        {
                                                            callaza_i_sValue = callaza_i_sValue.Replace(".", sTemp13);
                                                        }
                                                        else
                                                        {
                                                            callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
                                                        }
                                                    }

                                                    // Removing the minus sign applies to both the
                                                    // truncated and the fixed-digit forms, so "-3.5"
                                                    // with no decimals gives "3".
                                                    if (sTemp12 == "Y")
                                                    {
                                                        callaza_i_sValue = callaza_i_sValue.Replace("-", "");
                                                    }
                                                }
                                            }
                                            else if (sTemp10 != "Y")
                                            {
                                                callaza_i_sValue = "";
                                            }
                                            else
                                                callaza_i_sValue = "0";
                                        }
                                        else if (sTemp8 == "Y")
                                        {
                                            // The combo description is always read from the form
                                            // item named sTemp1, whatever value was read before.
                                            callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items.get_Item(sTemp1).CALLAZA_p_ComboDescription;
                                        }
                                        else if (sTemp16 == "Y" && callaza_i_sValue != "")
                                        {
                                            // Only a non-empty value is converted. An empty date
                                            // stays "" and is still written.
                                            dtTemp1 = callaza_i_clsBussiness.CALLAZA_m_ConvertDateSqlToDateTime(callaza_i_sValue);
                                            callaza_i_sValue = dtTemp1.ToString("d", cultCZ);
                                        }

                                        // An empty result from a non-checkbox numeric mapping is
                                        // not written, so the column stays null. Every other
                                        // value, including "", is appended.
                                        if (!(sTemp5 != "Y" && sTemp9 == "Y" && callaza_i_sValue == ""))
                                        {
                                            bAddColumn = true;
                                            sResult += (sResult == "" ? "" : " ") + callaza_i_sValue;
                                        }

                                        // Grid values are written row by row here. Non-grid values
                                        // are written once all mapping rows of the column are
                                        // done.
                                        if (sTemp18 == "Y")
                                        {
                                            // The flag in sTemp15 leaves the cell unwritten when
                                            // the grid row produced an empty string.
                                            if (sTemp15 == "Y" && sResult == "")
                                                bAddColumn = false;
                                            if (bAddColumn)
                                            {
                                                bAdd = true;
                                                drNew[dcVykaz.ColumnName] = sResult;
                                            }
                                            // A grid line adds a row only if something was written
                                            // or callaza_a_bNullRow forces empty rows. It also
                                            // adds one only when that row index does not exist
                                            // yet.
                                            if ((bAdd || callaza_a_bNullRow) && dtVykaz.Rows.Count < iCol + 1)
                                            {
                                                dtVykaz.Rows.Add(drNew);

                                                // The new row is linked to the newest row of each
                                                // parent table. The parent table must therefore come
                                                // before this table in the DataSet; an empty one
                                                // first gets a blank row.
                                                foreach (DataRelation drHelpRuleVykaz in dtVykaz.ParentRelations)
                                                {
                                                    if (dtVykaz.TableName == drHelpRuleVykaz.ChildTable.TableName)
                                                    {
                                                        int NewDataRow = dtVykaz.Rows.Count - 1;
                                                        string relParent = drHelpRuleVykaz.ParentTable.TableName;
                                                        int lastDataRow = callaza_a_dsVykaz.Tables[relParent].Rows.Count - 1;
                                                        if (lastDataRow == -1)
                                                        {
                                                            callaza_a_dsVykaz.Tables[relParent].Rows.Add(callaza_a_dsVykaz.Tables[relParent].NewRow());
                                                            lastDataRow++;
                                                        }
                                                        dtVykaz.Rows[NewDataRow].SetParentRow(callaza_a_dsVykaz.Tables[relParent].Rows[lastDataRow]);
                                                    }
                                                }
                                            }
                                            // Reset so that each grid row decides on its own
                                            // whether it adds a row.
                                            bAdd = false;
                                        }

                                        ++iCol;
                                    }
                                }
							} 
						    else if (callaza_a_dtKonstanty != null)
							{
								// Every constant row matching the table and column is appended,
								// joined with spaces as mapped values are. Even an empty constant
								// marks the column as written.
								foreach (DataRow drKonst in callaza_a_dtKonstanty.Select("Tabulka='" + dtVykaz.TableName + "' AND Stlpec='" + dcVykaz.ColumnName + "'"))
								{
									bAddColumn = true;
									sResult += (sResult == "" ? "" : " ") + drKonst["Hodnota"].ToString();
								}
							}
                            // sTemp18 here is the flag of the column's last mapping row. It is ""
                            // for a column filled from constants or left unmapped.
                            if (sTemp18 != "Y")
                            {
                                if (sTemp15 == "Y" && sResult == "")
                                    bAddColumn = false;
                                if (bAddColumn)
                                {
                                    bAdd = true;
                                    drNew[dcVykaz.ColumnName] = sResult;
                                }
                            }
						}
						// Outside grids, each table receives at most one new row per call, and
						// only a row not yet in the table (after a grid column it is the last
						// grid row).
						if ((bAdd || callaza_a_bNullRow) && sTemp18 != "Y" && drNew.RowState == DataRowState.Detached)
						{
                            dtVykaz.Rows.Add(drNew);

                            // Same parent linking as for grid rows. The newest parent row is used,
                            // and an empty parent table first gets a blank row.
                            foreach (DataRelation drHelpRuleVykaz in dtVykaz.ParentRelations)
                            {
                                if(dtVykaz.TableName == drHelpRuleVykaz.ChildTable.TableName)
                                {
                                    int NewDataRow = dtVykaz.Rows.Count - 1;
                                    string relParent = drHelpRuleVykaz.ParentTable.TableName;
                                    int lastDataRow = callaza_a_dsVykaz.Tables[relParent].Rows.Count - 1;
                                    if (lastDataRow == -1)
                                    {
                                        callaza_a_dsVykaz.Tables[relParent].Rows.Add(callaza_a_dsVykaz.Tables[relParent].NewRow());
                                        lastDataRow++;
                                    }
                                    dtVykaz.Rows[NewDataRow].SetParentRow(callaza_a_dsVykaz.Tables[relParent].Rows[lastDataRow]);
                                }
                            }
                        }
					}

                    // Required columns become non-nullable again, each one that no added row left
                    // null; one left null stays relaxed.
                    for (int arNamesCol = 0; arNamesCol < arNullColumnRemoveName.Count; arNamesCol++)
                    {
                        // The column name is bracketed in the filter. A column that any row leaves
                        // null keeps AllowDBNull true.
                        if (callaza_a_dsVykaz.Tables[arNullColumnRemove[arNamesCol].ToString()].Select("[" + arNullColumnRemoveName[arNamesCol].ToString() + "] IS NULL").Length == 0)
                        {
                            callaza_a_dsVykaz.Tables[arNullColumnRemove[arNamesCol].ToString()].Columns[arNullColumnRemoveName[arNamesCol].ToString()].AllowDBNull = false;
                        }
                    }

					// Name is template name, then "_" plus the condition value if one is given,
					// then "_" plus a fresh date extension.
					callaza_i_sOutputFileName += ((!string.IsNullOrEmpty(callaza_a_sCondValue)) ? "_" + callaza_a_sCondValue : "") + "_" + CALLAZA_m_GetDateExtension(DateTime.Now);
					// The returned path is the full file path with the "xml" extension.
					string sFile = callaza_i_clsBussiness.CALLAZA_m_SetFile(callaza_i_sOutputDirPath, callaza_i_sOutputFileName, "xml");
					// An empty path from CALLAZA_m_SetFile means nothing is written.
					if (sFile != "")
					{
						// Splitting at the last backslash keeps the trailing backslash on the
						// directory, which the template-string helper receives together with the
						// bare file name.
						callaza_i_sOutputDirPath = sFile.Substring(0, sFile.LastIndexOf("\\") + 1);
						callaza_i_sOutputFileName = sFile.Replace(callaza_i_sOutputDirPath, "");

                        XmlWriterSettings xws = new XmlWriterSettings();
                        xws.Indent = true;
						if (callaza_i_Encoding != null) 
						{	xws.Encoding = callaza_i_Encoding; } 
						else 
						{	xws.Encoding = callaza_i_EncodingDefault; }
                        // WriteXml wraps every table in a root element named after DataSetName.
                        // The steps below remove that element from the text.
                        using (XmlWriter xw = XmlWriter.Create(sFile, xws))
                        {
                            callaza_a_dsVykaz.WriteXml(xw);
                        }

						// The written file is read back as one string in the same encoding it was
						// written with.
						if (callaza_i_Encoding != null)
						{	callaza_i_sTemplateString = CALLAZA_m_GetTemplateString(callaza_i_sOutputFileName, callaza_i_sOutputDirPath, ReportType.Xml2, callaza_i_Encoding, true); } 
						else 
						{	callaza_i_sTemplateString = CALLAZA_m_GetTemplateString(callaza_i_sOutputFileName, callaza_i_sOutputDirPath, ReportType.Xml2, callaza_i_EncodingDefault, true); }

						// Four forms of the root tag are removed: the plain open tag; an open tag
						// with attributes (from "<Name" to the next ">", searched only past
						// position 0, where the XML declaration usually sits); the close tag; and
						// the self-closing tag of an empty DataSet.
						callaza_i_sTemplateString = callaza_i_sTemplateString.Replace("<" + callaza_a_dsVykaz.DataSetName + ">", "");
						if (callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName) > 0)
						{
							callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(callaza_i_sTemplateString.Substring(callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName), callaza_i_sTemplateString.IndexOf(">", callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName)) - callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName) + 1), "");
						}
						callaza_i_sTemplateString = callaza_i_sTemplateString.Replace("</" + callaza_a_dsVykaz.DataSetName + ">", "");
						callaza_i_sTemplateString = callaza_i_sTemplateString.Replace("<" + callaza_a_dsVykaz.DataSetName + "/>", "");
						// The stripped text overwrites the file just written, using the same
						// encoding choice.
						if (callaza_i_Encoding != null)
						{	CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, sFile, callaza_i_Encoding); } 
						else 
						{	CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, sFile, callaza_i_EncodingDefault); }
                    }
				}
				else
				{
					// The message names the missing directory. The method then returns normally
					// with no file.
					callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Adresár " + callaza_i_sOutputDirPath + " neexistuje!", 1, "", "", "");
				}
			
			}
			catch (Exception ex)
			{
				// The original exception is replaced by a new one. Only its message survives, with
				// the method name as a prefix; the type and stack trace are lost.
				throw new Exception("ReportGenerator.CALLAZA_m_GenerujXMLFromDataSet :: " + ex.Message);
			}
			finally
			{
				// Only the mapping DataSet is disposed here. callaza_a_dsVykaz stays with the
				// caller, along with the rows added to it.
				if(dsTemp != null)
				{
					dsTemp.Dispose();
				}
			}
		}
	}
}
