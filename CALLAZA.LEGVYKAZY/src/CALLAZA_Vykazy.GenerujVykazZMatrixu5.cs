/*
 * Fills a report from text templates and an XML MAP description, taking values from the fields and
 * matrices of an SAP Business One form. The result is written either as an FDF file that is then
 * opened in Acrobat, or as an XML file handed to a save dialog. The main method reads five
 * template fragments: fragment _1 is the outer document, and _2 to _5 are page templates that are
 * copied once per page of rows from the matrices whose item ids end in 1 to 4. Each MAP row names
 * a form item, a placeholder and flags (radio, check box, number, combo description, date) that
 * choose how the raw value becomes text before it replaces the placeholder. The filled pages are
 * then joined into the CALLAZA_TemplateString2 to 5 markers of fragment _1, and the FileOperation
 * helpers read and write the strings with a chosen encoding.
 */
using System;
using System.Data;
using System.IO;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using DataTable = System.Data.DataTable;


namespace CALLAZA.LEGVYKAZY
{
	public partial class CALLAZA_Vykazy
	{
		#region CALLAZA_m_GenerujVykaz

		/// <summary>
		/// Builds one report of type callaza_a_eTypVykazu. callaza_a_iCountRowsOnPage is how many
		/// matrix rows one copy of a page template holds, and its digit count also sets the zero
		/// padding of row numbers in starred placeholders. Any exception is rethrown as a new
		/// Exception whose message starts with this method's name, so only the inner message
		/// survives. This includes a missing MAP file, a non-numeric radio or decimal-digit value,
		/// or a page size of zero.
		/// </summary>
		public void CALLAZA_m_GenerujVykazZMatrixu5(callaza_TypVykazu callaza_a_eTypVykazu, CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName
			, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, int callaza_a_iCountRowsOnPage)
		{
			DataSet oMAP = null;
			bool bFdfOptions = false;
			string sTemplateFdfSTRM1 = string.Empty;
			string sTemplateFdfSTRM2 = string.Empty;
			string sTemplateFdfSTRM3 = string.Empty;
			string sTemplateFdfSTRM4 = string.Empty;
			string sTemplateFdfSTRM5 = string.Empty;
			string sTemplateFdfGivenStrmNew = string.Empty;
			string sTemplateValue = string.Empty;
			string sSboItem = string.Empty;
			string sTemplateValueOne = string.Empty;
			string sExtraSign = string.Empty;
			string sRadioBtnVal = string.Empty;
			string sCheckBoxVal = string.Empty;
			string sComboDesc = string.Empty;
			string sNumVal = string.Empty;
			string sNumValNoDecimal = string.Empty;
			string sNumValNoSign = string.Empty;
			string sSboColumn = string.Empty;
			string sSboIsMatrix = string.Empty;
			string sSboColumnRow = string.Empty;
			string sRowNumber = string.Empty;
			string sDateStringFormat = "";
			string sFormat = "";
			// Used only for date fields whose MAP row gives no format; the de-DE short date
			// pattern yields dd.MM.yyyy.
			System.Globalization.CultureInfo oDateFormat = new System.Globalization.CultureInfo("de-DE");
			DateTime dtDateConvertTo;
			// Each list holds one string per page for the matrix whose item id ends in 1, 2, 3 or
			// 4. The entries start as copies of fragments _2 to _5 and are filled in place, so
			// several MAP rows for the same matrix (one per column) add their values to the same
			// page strings.
			System.Collections.ArrayList marrSTRM1NewAll = new System.Collections.ArrayList();
			System.Collections.ArrayList marrSTRM2NewAll = new System.Collections.ArrayList();
			System.Collections.ArrayList marrSTRM3NewAll = new System.Collections.ArrayList();
			System.Collections.ArrayList marrSTRM4NewAll = new System.Collections.ArrayList();
			// Index into the current page list. It is set to 0 whenever a matrix MAP row starts,
			// so every column fills again from the first page.
			int iCountOfPageIndex = -1;
			// These instance fields carry the working state of a run; clearing them first keeps
			// values of an earlier report out of this one.
			callaza_i_sTemplateDirPath = "";
			callaza_i_sOutputDirPath = "";
			callaza_i_sDateExtension = "";
			callaza_i_sYearMonthExtension = "";
			callaza_i_sOutputFileName = "";
			callaza_i_sValue = "";
			try
			{
				callaza_i_sTemplateDirPath = callaza_a_sTemplateDir;
				// The directory from the business layer wins; the caller's callaza_a_sOutputDir is
				// used only when that returns an empty string.
				callaza_i_sOutputDirPath = callaza_i_clsBussiness.CALLAZA_m_GetOutputDir();
				if (callaza_i_sOutputDirPath == "")
					callaza_i_sOutputDirPath = callaza_a_sOutputDir;
				// When the directory does not exist, only a message box naming it is shown,
				// nothing is generated and the method returns normally.
				if (callaza_i_clsBussiness.CALLAZA_m_DirectoryExists(callaza_i_sOutputDirPath))
				{
					// Two suffixes from the current time: the default one names the XML file, the
					// "110" one names the FDF file.
					callaza_i_sDateExtension = CALLAZA_m_GetDateExtension(DateTime.Now);
					callaza_i_sYearMonthExtension = CALLAZA_m_GetDateExtension(DateTime.Now, "110");
					callaza_i_sOutputFileName = callaza_a_sTemplateName;
					// Both branches read the same five fragments and differ only in encoding, with
					// callaza_i_EncodingDefault used when callaza_i_Encoding is null. xml1 reports
					// read the .xml template files of plain xml. A fragment file that does not
					// exist yields an empty string, not an error.
					if (callaza_i_Encoding != null)
					{
						sTemplateFdfSTRM1 = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + @"_1", callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == callaza_TypVykazu.xml1 ? callaza_TypVykazu.xml : callaza_a_eTypVykazu), callaza_i_Encoding);
						sTemplateFdfSTRM2 = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + @"_2", callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == callaza_TypVykazu.xml1 ? callaza_TypVykazu.xml : callaza_a_eTypVykazu), callaza_i_Encoding);
						sTemplateFdfSTRM3 = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + @"_3", callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == callaza_TypVykazu.xml1 ? callaza_TypVykazu.xml : callaza_a_eTypVykazu), callaza_i_Encoding);
						sTemplateFdfSTRM4 = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + @"_4", callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == callaza_TypVykazu.xml1 ? callaza_TypVykazu.xml : callaza_a_eTypVykazu), callaza_i_Encoding);
						sTemplateFdfSTRM5 = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + @"_5", callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == callaza_TypVykazu.xml1 ? callaza_TypVykazu.xml : callaza_a_eTypVykazu), callaza_i_Encoding);
					}
					else
					{
						sTemplateFdfSTRM1 = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + @"_1", callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == callaza_TypVykazu.xml1 ? callaza_TypVykazu.xml : callaza_a_eTypVykazu), callaza_i_EncodingDefault);
						sTemplateFdfSTRM2 = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + @"_2", callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == callaza_TypVykazu.xml1 ? callaza_TypVykazu.xml : callaza_a_eTypVykazu), callaza_i_EncodingDefault);
						sTemplateFdfSTRM3 = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + @"_3", callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == callaza_TypVykazu.xml1 ? callaza_TypVykazu.xml : callaza_a_eTypVykazu), callaza_i_EncodingDefault);
						sTemplateFdfSTRM4 = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + @"_4", callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == callaza_TypVykazu.xml1 ? callaza_TypVykazu.xml : callaza_a_eTypVykazu), callaza_i_EncodingDefault);
						sTemplateFdfSTRM5 = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + @"_5", callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == callaza_TypVykazu.xml1 ? callaza_TypVykazu.xml : callaza_a_eTypVykazu), callaza_i_EncodingDefault);
					}
					oMAP = new DataSet();
					// The MAP path is plain concatenation, so the template directory must already
					// end with a separator; the output paths below are built the same way.
					oMAP.ReadXml(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + callaza_i_sMapExtension);
					// FdfOption rows are the alternatives of radio-button MAP rows; without this
					// table, radio rows skip the alternative logic and reach only the plain
					// placeholder replacement.
					if (oMAP.Tables.Contains(callaza_i_sTableFdfOption))
						bFdfOptions = true;
					// Only rows naming a form item are used, sorted by their isSboMatrix value so
					// rows with the same flag are handled together.
					DataRow[] oRows = oMAP.Tables[callaza_i_sTableMAP].Select(@"sboItem<>''", @"isSboMatrix");
					string sDecSeparatorTemp = "";
					string sDecDigitsTemp = "";
					foreach (DataRow oRow in oRows)
					{
						// Flag columns are compared with "Y" only, so any other text, including
						// empty, means off.
						sSboItem = oRow[callaza_i_sColSboItem].ToString();
						sTemplateValue = oRow[callaza_i_sColTemplateValue].ToString();
						sExtraSign = oRow[callaza_i_sColExtraSign].ToString();
						sRadioBtnVal = oRow[callaza_i_sColRadioBtn].ToString();
						sCheckBoxVal = oRow[callaza_i_sColCheckBox].ToString();
						sComboDesc = oRow[callaza_i_sColComboDesc].ToString();
						sNumVal = oRow[callaza_i_sColNum].ToString();
						sNumValNoDecimal = oRow[callaza_i_sColNumNoDecimal].ToString();
						sNumValNoSign = oRow[callaza_i_sColNumNoSign].ToString();
						sSboColumn = oRow[callaza_i_sColSboColumn].ToString();
						sSboIsMatrix = oRow[callaza_i_sColIsSboMatrix].ToString();
						sSboColumnRow = oRow[callaza_i_sColSboColumnRow].ToString();
						// Optional MAP columns: a column missing from the MAP table leaves its
						// setting empty, which means comma separator, no decimal fixing, no date
						// conversion and the default date format.
						sDecSeparatorTemp = "";
						if (oRow.Table.Columns.IndexOf(callaza_i_sColDecSeparator) > -1)
						{
							sDecSeparatorTemp = oRow[callaza_i_sColDecSeparator].ToString();
						}
						sDecDigitsTemp = "";
						if (oRow.Table.Columns.IndexOf(callaza_i_sColDecDigits) > -1)
						{
							sDecDigitsTemp = oRow[callaza_i_sColDecDigits].ToString();
						}
						sDateStringFormat = "";
						if (oRow.Table.Columns.IndexOf(callaza_i_sColDate) > -1)
						{
							sDateStringFormat = oRow[callaza_i_sColDate].ToString();
						}
						sFormat = "";
						if (oRow.Table.Columns.IndexOf(callaza_i_sColFormat) > -1)
						{
							sFormat = oRow[callaza_i_sColFormat].ToString();
						}
						if (sSboIsMatrix == "Y")
						{
							// An empty matrix is skipped. If no MAP row fills its page list, the
							// list stays empty and its marker is later replaced with empty text.
							if (callaza_a_clsForm.CALLAZA_p_Matrixes[sSboItem].CALLAZA_m_RowsCount() <= 0)
								continue;
							// Records are read anew for each MAP row; this row takes its value
							// from the record column named in sboColumn.
							DataTable oRecords = callaza_a_clsForm.CALLAZA_p_Matrixes[sSboItem].CALLAZA_m_GetRecords();
							iCountOfPageIndex = 0;
							// The last character of the item id chooses the page list and
							// template: 1 uses fragment _2, 2 uses _3, 3 uses _4, 4 uses _5. Other
							// endings select no list.
							switch (sSboItem.Substring(sSboItem.Length - 1, 1))
							{
								case "1":
									// Only the first MAP row of a matrix creates the page list.
									// The loop runs while i is below rows divided by page size as
									// a decimal, which gives the rounded-up page count. For
									// example, 25 rows at 10 per page gives 2.5, so i runs 0, 1, 2
									// and three copies are added, while 20 rows gives exactly two.
									if (marrSTRM1NewAll.Count == 0)
									{
										for (int i = 0; i < System.Convert.ToDecimal(oRecords.Rows.Count) / System.Convert.ToDecimal(callaza_a_iCountRowsOnPage); i++)
										{
											marrSTRM1NewAll.Add(sTemplateFdfSTRM2);
										}
									}
									// Start from the first page as earlier columns of the same
									// matrix left it, not from a fresh template.
									sTemplateFdfGivenStrmNew = marrSTRM1NewAll[iCountOfPageIndex].ToString();
									break;
								case "2":
									if (marrSTRM2NewAll.Count == 0)
									{
										for (int i = 0; i < System.Convert.ToDecimal(oRecords.Rows.Count) / System.Convert.ToDecimal(callaza_a_iCountRowsOnPage); i++)
										{
											marrSTRM2NewAll.Add(sTemplateFdfSTRM3);
										}
									}
									sTemplateFdfGivenStrmNew = marrSTRM2NewAll[iCountOfPageIndex].ToString();
									break;
								case "3":
									if (marrSTRM3NewAll.Count == 0)
									{
										for (int i = 0; i < System.Convert.ToDecimal(oRecords.Rows.Count) / System.Convert.ToDecimal(callaza_a_iCountRowsOnPage); i++)
										{
											marrSTRM3NewAll.Add(sTemplateFdfSTRM4);
										}
									}
									sTemplateFdfGivenStrmNew = marrSTRM3NewAll[iCountOfPageIndex].ToString();
									break;
								case "4":
									if (marrSTRM4NewAll.Count == 0)
									{
										for (int i = 0; i < System.Convert.ToDecimal(oRecords.Rows.Count) / System.Convert.ToDecimal(callaza_a_iCountRowsOnPage); i++)
										{
											marrSTRM4NewAll.Add(sTemplateFdfSTRM5);
										}
									}
									sTemplateFdfGivenStrmNew = marrSTRM4NewAll[iCountOfPageIndex].ToString();
									break;
							}
							foreach (DataRow oRecordLine in oRecords.Rows)
							{
								callaza_i_sValue = oRecordLine[sSboColumn].ToString();
								// The slot number comes from the column named in sboColumnRow.
								// When none is named, every record gets "1" and writes into the
								// slot-1 placeholder.
								if (sSboColumnRow != "")
									sRowNumber = oRecordLine[sSboColumnRow].ToString();
								else
									sRowNumber = "1";
								//Checked RadioBtn (Selecting 1 From Several Alternatives)
								if (sRadioBtnVal == "Y")
								{
									// Radio button: the value is the 1-based index of the chosen
									// alternative among the option rows nested under this MAP row.
									// For fdf, value "2" with three options sets the second
									// placeholder to callaza_i_sFdfTrue and empties the first and
									// third. An empty value gives index 0, which empties them all.
									if (bFdfOptions)
									{
										// The relation name is the MAP table name, "_" and the
										// option table name, the form DataSet.ReadXml uses for
										// relations it infers from nested elements.
										DataRow[] oFdfOptions = oRow.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);
										int iAlternative = 0;
										if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf)
										{
											int iAlterNumber = 0;
											if (callaza_i_sValue != "")
												iAlterNumber = int.Parse(callaza_i_sValue);
											iAlternative = 0;
											foreach (DataRow oRadioRow in oFdfOptions)
											{
												sTemplateValue = oRadioRow[callaza_i_sColTemplateValue].ToString();
												iAlternative = iAlternative + 1;
												if (iAlterNumber == iAlternative)
													sTemplateFdfGivenStrmNew = sTemplateFdfGivenStrmNew.Replace(sTemplateValue, callaza_i_sFdfTrue);
												else
													sTemplateFdfGivenStrmNew = sTemplateFdfGivenStrmNew.Replace(sTemplateValue, "");
											}
										}
										else if (callaza_a_eTypVykazu == callaza_TypVykazu.xml || callaza_a_eTypVykazu == callaza_TypVykazu.xml1)
										{
											// Plain xml writes the raw value into the first
											// option's placeholder only; a radio row with no
											// option rows makes the [0] index throw.
											if (callaza_a_eTypVykazu == callaza_TypVykazu.xml)
											{
												sTemplateValue = oFdfOptions[0][callaza_i_sColTemplateValue].ToString();
												sTemplateFdfGivenStrmNew = sTemplateFdfGivenStrmNew.Replace(sTemplateValue, callaza_i_sValue);
											}
											else if (callaza_a_eTypVykazu == callaza_TypVykazu.xml1)
											{
												// xml1 marks the chosen alternative and clears the
												// others; options whose num column is "Y" get "1"
												// and "0" instead of callaza_i_sFdfTrue and empty.
												int iAlterNumber = 0;
												if (callaza_i_sValue != "")
													iAlterNumber = int.Parse(callaza_i_sValue);
												foreach (DataRow oRadioRow in oFdfOptions)
												{
													sTemplateValue = oRadioRow[callaza_i_sColTemplateValue].ToString();
													iAlternative = iAlternative + 1;
													if (iAlterNumber == iAlternative)
													{
														if (oRadioRow[callaza_i_sColNum].ToString() == "Y")
															sTemplateFdfGivenStrmNew = sTemplateFdfGivenStrmNew.Replace(sTemplateValue, "1");
														else
															sTemplateFdfGivenStrmNew = sTemplateFdfGivenStrmNew.Replace(sTemplateValue, callaza_i_sFdfTrue);
													}
													else
													{
														if (oRadioRow[callaza_i_sColNum].ToString() == "Y")
															sTemplateFdfGivenStrmNew = sTemplateFdfGivenStrmNew.Replace(sTemplateValue, "0");
														else
															sTemplateFdfGivenStrmNew = sTemplateFdfGivenStrmNew.Replace(sTemplateValue, "");
													}
												}
											}
										}
									}
								}
								//Checked CheckBox
								else if (sCheckBoxVal == "Y")
								{
									// Check box: for non-fdf number fields "Y" becomes "1" and
									// anything else "0". Otherwise anything but "Y" becomes empty,
									// and "Y" becomes callaza_i_sFdfTrue for fdf but stays "Y" for
									// xml reports.
									if (sNumVal == "Y" && callaza_a_eTypVykazu != callaza_TypVykazu.fdf)
									{
										if (callaza_i_sValue == "Y")
											callaza_i_sValue = "1";
										else
											callaza_i_sValue = "0";
									}
									else
									{
										if (callaza_i_sValue == "Y")
										{
											if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf)
												callaza_i_sValue = callaza_i_sFdfTrue;
										}
										else
											callaza_i_sValue = "";
									}
								}
								//Used for XML templates - convert numbers SAP string to SQL format, i.e. number 1.234,56 convert to 1234.56
								//For a correct conversion in all cultures in which use decimal separator comma or dot
								//For other decimal separator need description in MAP file
								else if (sNumVal == "Y")
								{
									// Number: an empty value passes through unchanged. A value
									// that parses to zero is written as empty text, so zero
									// amounts leave the field blank.
									if (callaza_i_sValue != "")
									{
										decimal iNumTemp = 0;
										callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);
										callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
										// The text is parsed right after
										// CALLAZA_m_SetCultureInfoUS is called; the steps below
										// look for a dot as the decimal separator.
										iNumTemp = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);
										if (iNumTemp == 0)
											callaza_i_sValue = "";
										else
										{
											if (sNumValNoDecimal == "Y")
											{
												// Keeps the part before the dot without rounding, so
												// "1234.56" becomes "1234".
												callaza_i_sValue = callaza_i_sValue.Split('.')[0];
											}
											else
											{
												if (sDecDigitsTemp != "")
												{
													// Fixes the decimal count by cutting or padding,
													// never by rounding. With 2 digits, "1234.5678" has
													// length 9 and its dot at 4; since 9-4=5 is more
													// than 2, it is cut to 7 characters, "1234.56".
													// "1234.5" gets one '0' and becomes "1234.50", and
													// "1234" becomes "1234.00".
													int iDecDigitsLenTemp = int.Parse(sDecDigitsTemp);
													int iValueLen = callaza_i_sValue.Length;
													int iDecPointPosition = callaza_i_sValue.IndexOf(".");
													if ((iDecPointPosition > -1) && ((iValueLen - iDecPointPosition) > iDecDigitsLenTemp))
														callaza_i_sValue = callaza_i_sValue.Substring(0, iDecPointPosition + iDecDigitsLenTemp + 1);
													else if ((iDecPointPosition > -1))
														callaza_i_sValue = callaza_i_sValue + "".PadRight(iDecDigitsLenTemp - (iValueLen - iDecPointPosition - 1), '0');
													else
														callaza_i_sValue = callaza_i_sValue + "." + "".PadRight(iDecDigitsLenTemp, '0');
												}
												// The dot is then replaced by the MAP separator, or
												// by a comma when none is given, so "1234.50" is
												// written as "1234,50".
												if (sDecSeparatorTemp != "")
													callaza_i_sValue = callaza_i_sValue.Replace(".", sDecSeparatorTemp);
												else
													callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
											}
											// Only the minus character is dropped; the sign can
											// still be written separately by the extra-sign step,
											// which uses the parsed iNumTemp.
											if (sNumValNoSign == "Y")
											{
												callaza_i_sValue = callaza_i_sValue.Replace("-", "");
											}
										}
										// FDF extra sign: a second placeholder receives "+" or "-"
										// by the sign of the parsed number, or empty text. It is
										// the field placeholder with its '*' expanded to the
										// padded row number and callaza_i_sFdfSign appended.
										if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf && sExtraSign == "Y")
										{
											string sSign = "";
											if (iNumTemp > 0)
												sSign = "+";
											else if (iNumTemp < 0)
												sSign = "-";
											else if (iNumTemp == 0)
												sSign = "";
											sTemplateFdfGivenStrmNew = sTemplateFdfGivenStrmNew.Replace(sTemplateValue.Replace("*", sRowNumber.PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')) + callaza_i_sFdfSign, sSign);
										}
									}
								}
								//If combo is string description
								else if (sComboDesc == "Y")
								{
									// The description is read from the form item sboItem itself,
									// not from the current record, so every row receives the same
									// text.
									callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sSboItem].CALLAZA_p_ComboDescription;
								}
								else if (sDateStringFormat == "Y" && callaza_i_sValue != "" && callaza_i_sValue != "0")
								{
									// The SAP date text is turned into a DateTime; empty and "0"
									// values skip this branch and are written as they are.
									dtDateConvertTo = callaza_i_clsBussiness.CALLAZA_m_ConvertDateSapToDateTime(callaza_i_sValue);
									//Here you can use standart DateTime formatting - examples - dd.mm.yyyy or dd/mm/yyyy or dd-dd-mmmm-yy
									//Or you can include Date format to dictionary template in MAP file
									if (sFormat == "")
										callaza_i_sValue = dtDateConvertTo.ToString("d", oDateFormat);
									else
										callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertDateTimeToFormat(dtDateConvertTo, sFormat);
								}
								// Matrix values are always passed through CALLAZA_m_ZnakoveEntity,
								// whatever the report type; header fields get this only for xml
								// reports.
								CALLAZA_m_ZnakoveEntity(ref callaza_i_sValue);
								if (sTemplateValue.IndexOf("*") > -1)
								{
									// The '*' becomes the row number left-padded with zeros to the
									// digit count of the page size. With 10 rows per page, row "3"
									// fills slot "03"; with 5 per page, it fills slot "3".
									sTemplateValueOne = sTemplateValue.Replace("*", sRowNumber.PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0'));
								}
								else
								{
									sTemplateValueOne = sTemplateValue;
								}
								sTemplateFdfGivenStrmNew = sTemplateFdfGivenStrmNew.Replace(sTemplateValueOne, callaza_i_sValue);
								// A page is closed only when the row number text equals the page
								// size exactly; at 10 per page that is "10", not "010". The filled
								// page is then stored and filling moves on to the next copy. On
								// the last copy the index stays, so any further rows keep writing
								// into that copy.
								if (sRowNumber == callaza_a_iCountRowsOnPage.ToString())
								{
									switch (sSboItem.Substring(sSboItem.Length - 1, 1))
									{
										case "1":
											marrSTRM1NewAll[iCountOfPageIndex] = sTemplateFdfGivenStrmNew;
											if (iCountOfPageIndex < marrSTRM1NewAll.Count - 1)
											{
												iCountOfPageIndex = iCountOfPageIndex + 1;
												sTemplateFdfGivenStrmNew = marrSTRM1NewAll[iCountOfPageIndex].ToString();
											}
											break;
										case "2":
											marrSTRM2NewAll[iCountOfPageIndex] = sTemplateFdfGivenStrmNew;
											if (iCountOfPageIndex < marrSTRM2NewAll.Count - 1)
											{
												iCountOfPageIndex = iCountOfPageIndex + 1;
												sTemplateFdfGivenStrmNew = marrSTRM2NewAll[iCountOfPageIndex].ToString();
											}
											break;
										case "3":
											marrSTRM3NewAll[iCountOfPageIndex] = sTemplateFdfGivenStrmNew;
											if (iCountOfPageIndex < marrSTRM3NewAll.Count - 1)
											{
												iCountOfPageIndex = iCountOfPageIndex + 1;
												sTemplateFdfGivenStrmNew = marrSTRM3NewAll[iCountOfPageIndex].ToString();
											}
											break;
										case "4":
											marrSTRM4NewAll[iCountOfPageIndex] = sTemplateFdfGivenStrmNew;
											if (iCountOfPageIndex < marrSTRM4NewAll.Count - 1)
											{
												iCountOfPageIndex = iCountOfPageIndex + 1;
												sTemplateFdfGivenStrmNew = marrSTRM4NewAll[iCountOfPageIndex].ToString();
											}
											break;
									}
								}
							}
							//2012-03-16 - Ak posledna stranka sa nevopchala cela, uprazdni sa zvysok pola na strane
							if (sRowNumber != callaza_a_iCountRowsOnPage.ToString())
							{
								for (int i = int.Parse(sRowNumber) + 1; i <= callaza_a_iCountRowsOnPage; i++)
								{
									sTemplateFdfGivenStrmNew = sTemplateFdfGivenStrmNew.Replace(sTemplateValue.Replace("*", i.ToString().PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')), "");
								}
								switch (sSboItem.Substring(sSboItem.Length - 1, 1))
								{
									case "1":
										marrSTRM1NewAll[iCountOfPageIndex] = sTemplateFdfGivenStrmNew;
										break;
									case "2":
										marrSTRM2NewAll[iCountOfPageIndex] = sTemplateFdfGivenStrmNew;
										break;
									case "3":
										marrSTRM3NewAll[iCountOfPageIndex] = sTemplateFdfGivenStrmNew;
										break;
									case "4":
										marrSTRM4NewAll[iCountOfPageIndex] = sTemplateFdfGivenStrmNew;
										break;
								}
							}
						}
						else
						{
							// Header field: its value replaces placeholders directly in fragment
							// _1, with no row numbers involved.
							callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sSboItem].CALLAZA_p_Value;
							//Checked RadioBtn (Selecting 1 From Several Alternatives)
							if (sRadioBtnVal == "Y")
							{
								// Same alternative handling as for matrix rows, but written into
								// fragment _1.
								if (bFdfOptions)
								{
									DataRow[] oFdfOptions = oRow.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);
									int iAlternative;
									if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf)
									{
										iAlternative = 0;
										int iAlterNumber = 0;
										if (callaza_i_sValue != "")
											iAlterNumber = int.Parse(callaza_i_sValue);
										foreach (DataRow oRadioRow in oFdfOptions)
										{
											sTemplateValue = oRadioRow[callaza_i_sColTemplateValue].ToString();
											iAlternative = iAlternative + 1;
											if (iAlterNumber == iAlternative)
												sTemplateFdfSTRM1 = sTemplateFdfSTRM1.Replace(sTemplateValue, callaza_i_sFdfTrue);
											else
												sTemplateFdfSTRM1 = sTemplateFdfSTRM1.Replace(sTemplateValue, "");
										}
									}
									else if (callaza_a_eTypVykazu == callaza_TypVykazu.xml || callaza_a_eTypVykazu == callaza_TypVykazu.xml1)
									{
										iAlternative = 0;
										if (callaza_a_eTypVykazu == callaza_TypVykazu.xml)
										{
											sTemplateValue = oFdfOptions[0][callaza_i_sColTemplateValue].ToString();
											sTemplateFdfSTRM1 = sTemplateFdfSTRM1.Replace(sTemplateValue, callaza_i_sValue);
										}
										else if (callaza_a_eTypVykazu == callaza_TypVykazu.xml1)
										{
											int iAlterNumber = 0;
											if (callaza_i_sValue != "")
												iAlterNumber = int.Parse(callaza_i_sValue);
											foreach (DataRow oRadioRow in oFdfOptions)
											{
												sTemplateValue = oRadioRow[callaza_i_sColTemplateValue].ToString();
												iAlternative = iAlternative + 1;
												if (iAlterNumber == iAlternative)
												{
													if (oRadioRow[callaza_i_sColNum].ToString() == "Y")
														sTemplateFdfSTRM1 = sTemplateFdfSTRM1.Replace(sTemplateValue, "1");
													else
														sTemplateFdfSTRM1 = sTemplateFdfSTRM1.Replace(sTemplateValue, callaza_i_sFdfTrue);
												}
												else
												{
													if (oRadioRow[callaza_i_sColNum].ToString() == "Y")
														sTemplateFdfSTRM1 = sTemplateFdfSTRM1.Replace(sTemplateValue, "0");
													else
														sTemplateFdfSTRM1 = sTemplateFdfSTRM1.Replace(sTemplateValue, "");
												}
											}
										}
									}
								}
							}
							//Checked CheckBox
							else if (sCheckBoxVal == "Y")
							{
								if (sNumVal == "Y" && callaza_a_eTypVykazu != callaza_TypVykazu.fdf)
								{
									if (callaza_i_sValue == "Y")
										callaza_i_sValue = "1";
									else
										callaza_i_sValue = "0";
								}
								else
								{
									if (callaza_i_sValue == "Y")
									{
										if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf)
											callaza_i_sValue = callaza_i_sFdfTrue;
									}
									else
										callaza_i_sValue = "";
								}
							}
							//Used for XML templates - convert numbers SAP string to SQL format, i.e. number 1.234,56 convert to 1234.56
							//For a correct conversion in all cultures in which use decimal separator comma or dot
							//For other decimal separator need description in MAP file
							else if (sNumVal == "Y")
							{
								if (callaza_i_sValue != "")
								{
									decimal iNumTemp = 0;
									callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);
									callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
									iNumTemp = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);
									if (iNumTemp == 0)
										callaza_i_sValue = "";
									else
									{
										if (sNumValNoDecimal == "Y")
										{
											callaza_i_sValue = callaza_i_sValue.Split('.')[0];
										}
										else
										{
											if (sDecDigitsTemp != "")
											{
												int iDecDigitsLenTemp = int.Parse(sDecDigitsTemp);
												int iValueLen = callaza_i_sValue.Length;
												int iDecPointPosition = callaza_i_sValue.IndexOf(".");
												if ((iDecPointPosition > -1) && ((iValueLen - iDecPointPosition) > iDecDigitsLenTemp))
													callaza_i_sValue = callaza_i_sValue.Substring(0, iDecPointPosition + iDecDigitsLenTemp + 1);
												else if ((iDecPointPosition > -1))
													callaza_i_sValue = callaza_i_sValue + "".PadRight(iDecDigitsLenTemp - (iValueLen - iDecPointPosition - 1), '0');
												else
													callaza_i_sValue = callaza_i_sValue + "." + "".PadRight(iDecDigitsLenTemp, '0');
											}
											if (sDecSeparatorTemp != "")
												callaza_i_sValue = callaza_i_sValue.Replace(".", sDecSeparatorTemp);
											else
												callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
										}
										if (sNumValNoSign == "Y")
										{
											callaza_i_sValue = callaza_i_sValue.Replace("-", "");
										}
									}
									if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf && sExtraSign == "Y")
									{
										string sSign = "";
										if (iNumTemp > 0)
											sSign = "+";
										else if (iNumTemp < 0)
											sSign = "-";
										else if (iNumTemp == 0)
											sSign = "";
										// Unlike matrix fields, this sign placeholder has no '*'
										// to expand.
										sTemplateFdfSTRM1 = sTemplateFdfSTRM1.Replace(sTemplateValue + callaza_i_sFdfSign, sSign);
									}
								}
								else if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf && sExtraSign == "Y")
								{
									// An empty fdf number still clears its sign placeholder, so
									// the sign field does not keep placeholder text.
									sTemplateFdfSTRM1 = sTemplateFdfSTRM1.Replace(sTemplateValue + callaza_i_sFdfSign, "");
								}
							}
							//If combo is string description
							else if (sComboDesc == "Y")
							{
								callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sSboItem].CALLAZA_p_ComboDescription;
							}
							else if (sDateStringFormat == "Y" && callaza_i_sValue != "" && callaza_i_sValue != "0")
							{
								dtDateConvertTo = callaza_i_clsBussiness.CALLAZA_m_ConvertDateSapToDateTime(callaza_i_sValue);
								//Here you can use standart DateTime formatting - examples - dd.mm.yyyy or dd/mm/yyyy or dd-dd-mmmm-yy
								//Or you can include Date format to dictionary template in MAP file
								if (sFormat == "")
									callaza_i_sValue = dtDateConvertTo.ToString("d", oDateFormat);
								else
									callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertDateTimeToFormat(dtDateConvertTo, sFormat);
							}
							else if (sTemplateValue == callaza_i_sPdfPath && callaza_a_eTypVykazu == callaza_TypVykazu.fdf)
							{
								//Replace back slash in For Imposible Using Full Path Of Pdf File
								callaza_i_sValue = callaza_i_sTemplateDirPath.Replace(@"\", @"\\") + callaza_a_sTemplateName + callaza_i_sPdfExtension;
							}
							// Header values are escaped only for xml reports, and only after the
							// conversions above.
							if (callaza_a_eTypVykazu == callaza_TypVykazu.xml || callaza_a_eTypVykazu == callaza_TypVykazu.xml1)
							{
								CALLAZA_m_ZnakoveEntity(ref callaza_i_sValue);
							}
							// Every occurrence of the placeholder is replaced, so a placeholder
							// repeated in the fragment gets the same value each time.
							sTemplateFdfSTRM1 = sTemplateFdfSTRM1.Replace(sTemplateValue, callaza_i_sValue);
						}
					}
					// FDF output: each page list is joined in page order and put in place of its
					// marker in fragment _1.
					if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf)
					{
						sTemplateFdfGivenStrmNew = "";
						for (int i = 0; i < marrSTRM1NewAll.Count; i++)
						{
							sTemplateFdfGivenStrmNew = sTemplateFdfGivenStrmNew + marrSTRM1NewAll[i].ToString();
						}
						sTemplateFdfSTRM1 = sTemplateFdfSTRM1.Replace("CALLAZA_TemplateString2", sTemplateFdfGivenStrmNew);
						sTemplateFdfGivenStrmNew = "";
						for (int i = 0; i < marrSTRM2NewAll.Count; i++)
						{
							sTemplateFdfGivenStrmNew = sTemplateFdfGivenStrmNew + marrSTRM2NewAll[i].ToString();
						}
						sTemplateFdfSTRM1 = sTemplateFdfSTRM1.Replace("CALLAZA_TemplateString3", sTemplateFdfGivenStrmNew);
						sTemplateFdfGivenStrmNew = "";
						for (int i = 0; i < marrSTRM3NewAll.Count; i++)
						{
							sTemplateFdfGivenStrmNew = sTemplateFdfGivenStrmNew + marrSTRM3NewAll[i].ToString();
						}
						sTemplateFdfSTRM1 = sTemplateFdfSTRM1.Replace("CALLAZA_TemplateString4", sTemplateFdfGivenStrmNew);
						sTemplateFdfGivenStrmNew = "";
						for (int i = 0; i < marrSTRM4NewAll.Count; i++)
						{
							sTemplateFdfGivenStrmNew = sTemplateFdfGivenStrmNew + marrSTRM4NewAll[i].ToString();
						}
						sTemplateFdfSTRM1 = sTemplateFdfSTRM1.Replace("CALLAZA_TemplateString5", sTemplateFdfGivenStrmNew);
						//Replace diacritical letters to %(hexdec) because with them are problems in acrobat fdf reader 
						//and it cannot show some fields with diacritic or some fields give on next pages
						CALLAZA_m_PrepareDiacriticalFdf(ref sTemplateFdfSTRM1);
						// The FDF is saved with the year-month suffix and the report type as
						// extension, replacing any file of that name.
						if (callaza_i_Encoding != null)
							CALLAZA_m_SaveTemplateString(sTemplateFdfSTRM1, callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString(), callaza_i_Encoding);
						else
							CALLAZA_m_SaveTemplateString(sTemplateFdfSTRM1, callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString(), callaza_i_EncodingDefault);
						//filter this to old versions in which can be problems with paths with diacritic
						try
						{
							// Reader is tried first and then Acrobat. If neither can be started, a
							// localized error is shown and the method still returns normally.
							System.Diagnostics.Process.Start("AcroRd32.exe", "\"" + callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString() + "\"");
						}
						catch
						{
							try
							{
								System.Diagnostics.Process.Start("Acrobat.exe", "\"" + callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString() + "\"");
							}
							catch
							{
								callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode
									, callaza_i_sFormName, "CALLAZA_m_OpenPDF_01"));
							}
						}
					}
					// XML output: the pages are joined the same way. The result is not written
					// here but passed to the add-on's save dialog, with the timestamp suffix in
					// the suggested name, "xml" as extension and a localized text ending in
					// ".xml".
					if (callaza_a_eTypVykazu == callaza_TypVykazu.xml || callaza_a_eTypVykazu == callaza_TypVykazu.xml1)
					{
						sTemplateFdfGivenStrmNew = "";
						for (int i = 0; i < marrSTRM1NewAll.Count; i++)
						{
							sTemplateFdfGivenStrmNew = sTemplateFdfGivenStrmNew + marrSTRM1NewAll[i].ToString();
						}
						sTemplateFdfSTRM1 = sTemplateFdfSTRM1.Replace("CALLAZA_TemplateString2", sTemplateFdfGivenStrmNew);
						sTemplateFdfGivenStrmNew = "";
						for (int i = 0; i < marrSTRM2NewAll.Count; i++)
						{
							sTemplateFdfGivenStrmNew = sTemplateFdfGivenStrmNew + marrSTRM2NewAll[i].ToString();
						}
						sTemplateFdfSTRM1 = sTemplateFdfSTRM1.Replace("CALLAZA_TemplateString3", sTemplateFdfGivenStrmNew);
						sTemplateFdfGivenStrmNew = "";
						for (int i = 0; i < marrSTRM3NewAll.Count; i++)
						{
							sTemplateFdfGivenStrmNew = sTemplateFdfGivenStrmNew + marrSTRM3NewAll[i].ToString();
						}
						sTemplateFdfSTRM1 = sTemplateFdfSTRM1.Replace("CALLAZA_TemplateString4", sTemplateFdfGivenStrmNew);
						sTemplateFdfGivenStrmNew = "";
						for (int i = 0; i < marrSTRM4NewAll.Count; i++)
						{
							sTemplateFdfGivenStrmNew = sTemplateFdfGivenStrmNew + marrSTRM4NewAll[i].ToString();
						}
						sTemplateFdfSTRM1 = sTemplateFdfSTRM1.Replace("CALLAZA_TemplateString5", sTemplateFdfGivenStrmNew);

						if (callaza_i_Encoding != null)
						{
							callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(sTemplateFdfSTRM1
								, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension
								, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + @".xml", "xml", callaza_i_Encoding);
						}
						else
						{
							callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(sTemplateFdfSTRM1
								, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension
								, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + @".xml", "xml", callaza_i_EncodingDefault);
						}
					}
				}
				else
					callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Adresár " + callaza_i_sOutputDirPath + " neexistuje!");
				return;
			}
			catch (Exception oEx)
			{
				throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujVykazZMatrixu5 :: " + oEx.Message);
			}
			finally
			{
				// The DataSet is disposed whether generation succeeded or threw.
				if (oMAP != null)
					oMAP.Dispose();
			}

		}

		#region FileOperation

		/// <summary>
		/// Looks for the fragment by name plus "." and the type name; name "X_2" with type fdf
		/// searches for "X_2.fdf" in the template directory.
		/// </summary>
		private string CALLAZA_m_GetTemplateString(string callaza_a_sTemplateName, string callaza_a_sTemplateDirPath, callaza_TypVykazu callaza_a_eTypVykazu, System.Text.Encoding callaza_a_Encoding)
		{
			string sTemplateString = string.Empty;
			try
			{
				sTemplateString = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName, callaza_a_sTemplateDirPath, callaza_a_eTypVykazu, callaza_a_Encoding, false);
			}
			catch (Exception oEx)
			{
				throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GetTemplateString :: " + oEx.Message);
			}
			return sTemplateString;
		}


		/// <summary>
		/// With callaza_a_bFileName true, the name is the whole search pattern; otherwise the type
		/// name is appended as extension. Only the first path returned by Directory.GetFiles is
		/// read, and no match gives an empty string. A null encoding leaves StreamReader to its
		/// default UTF-8 reading, which honours a byte order mark.
		/// </summary>
		private string CALLAZA_m_GetTemplateString(string callaza_a_sTemplateName, string callaza_a_sTemplateDirPath, callaza_TypVykazu callaza_a_eTypVykazu, System.Text.Encoding callaza_a_Encoding, bool callaza_a_bFileName)
		{
			string sTemplateString = string.Empty;
			StreamReader oStream = null;
			try
			{
				string[] sTemplateFile = null;
				if (callaza_a_bFileName)
					sTemplateFile = System.IO.Directory.GetFiles(callaza_a_sTemplateDirPath, callaza_a_sTemplateName);
				else
					sTemplateFile = System.IO.Directory.GetFiles(callaza_a_sTemplateDirPath, callaza_a_sTemplateName + "." + callaza_a_eTypVykazu.ToString());
				if (sTemplateFile.Length > 0)
				{
					if (callaza_a_Encoding != null)
						oStream = new System.IO.StreamReader(sTemplateFile[0], callaza_a_Encoding);
					else
						oStream = new System.IO.StreamReader(sTemplateFile[0]);

					sTemplateString = oStream.ReadToEnd();
					if (sTemplateString == null)
						sTemplateString = "";
				}
			}
			catch (Exception oEx)
			{
				throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GetTemplateString :: " + oEx.Message);
			}
			finally
			{
				// The reader is closed even when reading fails.
				if (oStream != null)
					oStream.Close();
			}
			return sTemplateString;
		}

		/// <summary>
		/// Writes the whole string to the path, replacing an existing file because append is false.
		/// A null encoding uses StreamWriter's default UTF-8 without a byte order mark. Errors are
		/// rethrown with this method's name in the message, and the writer is closed in every case.
		/// </summary>
		private void CALLAZA_m_SaveTemplateString(string callaza_a_sTemplateString, string callaza_a_sFileNamePath, System.Text.Encoding callaza_a_Encoding)
		{
			StreamWriter oStream = null;
			try
			{
				if (callaza_a_Encoding != null)
					oStream = new System.IO.StreamWriter(callaza_a_sFileNamePath, false, callaza_a_Encoding);
				else
					oStream = new System.IO.StreamWriter(callaza_a_sFileNamePath, false);
				oStream.Write(callaza_a_sTemplateString);
			}
			catch (Exception oEx)
			{
				throw new Exception("CALLAZA_Vykazy.CALLAZA_m_SaveTemplateString :: " + oEx.Message);
			}
			finally
			{
				if (oStream != null)
					oStream.Close();
			}
		}
		#endregion

		#endregion
	}
}
