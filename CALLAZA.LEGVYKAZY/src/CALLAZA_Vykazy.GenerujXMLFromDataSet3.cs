using CALLAZA.Base;
using CALLAZA.Base.Form;
using System.Data;
using System;
using System.Collections;

namespace CALLAZA.LEGVYKAZY
{

	/// <summary>
	/// Class pre spracovanie vykazu.
	/// </summary>
	public partial class CALLAZA_Vykazy
	{
		/// <summary>
		/// Vygeneruje vystupny XML subor pozostavajici z obsahu DataSetu
		/// </summary>
		/// <param name="callaza_a_clsForm">Objekt Formy, nad ktorym sa spusta generovanie vystupu</param>
		/// <param name="callaza_a_sTemplateName">Nazov vystupneho suboru</param>
		/// <param name="callaza_a_sTemplateDir">Cesta k adresaru, na zaklade ktoreho sa urcuje zdrojovy subor na otvaranie</param>
		/// <param name="callaza_a_sOutputDir">Cesta k adresaru, ktory urcuje umiestnenie vystupneho suboru</param>
		/// <param name="callaza_a_dsVykaz">DataSet s ktorym sa pracuje pri spracovani vykazu</param>
		/// <param name="callaza_a_dtKonstanty">DataTable obsahujuca konstanty, ktore sa importuju do MAP Tabuliek pred spracovanim vykazu</param>
		/// <param name="callaza_a_bNullRow">Flag pre prazdne Riadky tabuliek DataSetu</param>
		/// <param name="callaza_a_sCondValue">Pomocna konstanta pre podmienku v MAP tabulke</param>
		/// <param name="callaza_a_bDataSetNameRemove">Flag, ci vymazat alebo nie prvy, vygenerovany, zakladny element vo vystupnom XML subore</param>
		/// <param name="callaza_a_iParam">Rozne vstupne parametre, nasobitelne pri zaplneni viackrat</param>
		public void CALLAZA_m_GenerujXMLFromDataSet3(CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, DataSet callaza_a_dsVykaz, DataTable callaza_a_dtKonstanty, bool callaza_a_bNullRow, string callaza_a_sCondValue, bool callaza_a_bDataSetNameRemove, int callaza_a_iParam)
		{
			DataSet			dsOptions			= null;
			string			strOption			= "";
			DataSet			dsMatrix			= new DataSet("Matrix");
			string			sSboSTATIC	=	"";
			//	Umiestnenie vstupneho zalohovaneho suboru
			callaza_i_sTemplateDirPath				= "";
			//	Umiestnenie vystupneho XML suboru
			callaza_i_sOutputDirPath				= "";
			//	Pripona suboru (obsahuje aktualny datum)
			callaza_i_sDateExtension				= "";
			callaza_i_sYearMonthExtension			= "";
			//	Nazov vystupneho XML suboru
			callaza_i_sOutputFileName				= "";
			//	Hodnota prvku ktory obsahuje udaje zo zadaneho prvku na obrazovke
			callaza_i_sValue						= "";
			//	Obsah nacitaneho zalohovaneho suboru do stringu	
			callaza_i_sTemplateString				= "";
			try
			{
				//	nastavenie adresara umiestnenia vstupnych subooru

				callaza_i_sTemplateDirPath			= callaza_a_sTemplateDir;
				//	nastavenie adresara umiestnenia vystupnych souboru
				callaza_i_sOutputDirPath			= callaza_i_clsBussiness.CALLAZA_m_GetOutputDir();
				//	ak je v nastaveniach SAP Business One-te/Run-time nastavena cesta k "Windows komponentom"
				//		tak sa bude danymi parametrami prepisovat cesta k vystupnemu adresaru
				if (callaza_i_sOutputDirPath == "")
				{
					callaza_i_sOutputDirPath		= callaza_a_sOutputDir;
				}
				//	ak najdem vystupny adresar
				if (callaza_i_clsBussiness.CALLAZA_m_DirectoryExists(callaza_i_sOutputDirPath))
				{
					callaza_i_sDateExtension		= CALLAZA_m_GetDateExtension(System.DateTime.Now);
					// Besides the plain date suffix, a year-month suffix using format "110" is
					// also computed.
					callaza_i_sYearMonthExtension	= CALLAZA_m_GetDateExtension(System.DateTime.Now, "110");

					callaza_i_sOutputFileName		= callaza_a_sTemplateName;

					dsOptions					= new DataSet();
					dsOptions.ReadXml(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + callaza_i_sMapExtension);

					// Map rows marked for a condition (CondCheck = 'Y') are deleted unless their
					// CondValue equals callaza_a_sCondValue. Quotes are doubled to keep the Select
					// filter expression valid. Rows deleted this way do not appear in later Select
					// calls.
					if (dsOptions.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColCondCheck) && dsOptions.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColCondValue))
					{
						// Select returns an array, so deleting rows while iterating it does not
						// change the collection being looped over.
						foreach (DataRow	dataRow	in dsOptions.Tables[callaza_i_sTableMAP].Select(callaza_i_sColCondCheck + "='Y' AND " + callaza_i_sColCondValue + "<>'" + (callaza_a_sCondValue ?? "").Replace("'", "''") + "'"))
						{
							dataRow.Delete();
						}
					}
					DataRow			drNew;
					bool			bSetValue;
					bool			bSetDataRow;
					string			sColumnValue;
					string			sValueChecked;
					string			sValueNoChecked;
					string			sSboColumn			= string.Empty;
					string			sIsSboMatrix		= string.Empty;
					string			sIsSboGrid			= string.Empty;
					string			sNoEmptyString		= "";

					string			sTableName			= "";

					string			sFormat				= "";

					System.Globalization.CultureInfo	callaza_i_clsCultureInfo;

					// de-DE is used only for the default date format below.
					callaza_i_clsCultureInfo	= new System.Globalization.CultureInfo("de-DE");
				
					string		sControl				= null;

					int			nRowsCount				= 0;
							
					DataTable	dataTablePom			= new DataTable();

					SAPbouiCOM.DataTable	dataTables	= null;

					DataRow				dataRowPom		= null;

					ArrayList		arrayListTables		= new ArrayList();
					ArrayList		arrayListColumns	= new ArrayList();
				
					// Columns that reject DBNull are relaxed while rows are built, because a row
					// is added with only the mapped columns filled. The table and column names are
					// kept in parallel lists so the loop after filling can restore AllowDBNull.
					foreach (DataTable dt in callaza_a_dsVykaz.Tables)
					{
						foreach (DataColumn dc in dt.Columns)
						{
							if (dc.AllowDBNull == false)
							{
								arrayListTables.Add	(dt.TableName);
								arrayListColumns.Add(dc.ColumnName);
								dc.AllowDBNull = true;
							}
						}
					}
					//	pre vytvorenie skutocneho riadku XML suboru
					foreach (DataTable dataTable in callaza_a_dsVykaz.Tables)
					{
						drNew = dataTable.NewRow();

						bSetDataRow	= false;
						//	XML table obsahuje viacero columns
						foreach (DataColumn dataColumn in dataTable.Columns)
						{
							bSetValue				= false;
							sColumnValue			= "";
							sIsSboMatrix			= "";
							sIsSboGrid				= "";

							//	Selectom sa zistuje, ze columns tabulky dataTable s nazvom callaza_i_sTableMAP obsahuje column dataColumn,
							//		list joboch	naplnim do dataView
							if (dsOptions.Tables[callaza_i_sTableMAP].Select("dsTable='" + dataTable.TableName + "' AND dsAttr='" + dataColumn.ColumnName + "'").GetLength(0) > 0)
							{
								bool	bHasStartChar			= dsOptions.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColStartChar);
								bool	bIsStartChar			= false;
								int		nStartChar				= -1;

								bool	bHasEndChar				= dsOptions.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColEndChar);
								bool	bIsEndChar				= false;
								int		nEndChar				= -1;

								bool	bHasCharForFunction		= dsOptions.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColCharForFunction);
								bool	bIsCharForFunction		= false;
								string	sCharForFunction		= "";

								//	cyklus pre vsetky riadky/ joby zvoleneho DataView
								foreach (DataRow	dataRow	in dsOptions.Tables[callaza_i_sTableMAP].Select("dsTable='" + dataTable.TableName + "' AND dsAttr='" + dataColumn.ColumnName + "'"))
								{
									// nazov pola na obrazovke SAP
									sTableName = string.IsNullOrEmpty(sControl) ? "" : sControl;
									sControl = null;
									sControl				= dataRow[callaza_i_sColSboItem].ToString();
									string	sTemplateValue	= dataRow[callaza_i_sColTemplateValue].ToString();
									//	hodnota vysokeho XML z java scriptu, zatial nepouzita
									string	sExtraSign		= dataRow[callaza_i_sColExtraSign].ToString();		
									//	Y/ N	ak je Y, tak spracovavam radio button, udaje sa zapisu do XML suboru ako:
									//		<tag>[sSborValue]</tag>
									string	sRadioBtn		= dataRow[callaza_i_sColRadioBtn].ToString();
									//	Y/ N	ak je Y, tak spracovavam check boxy, udaje sa zapisu do XML suboru ako:
									//		<tag>[sColumnValue]</tag>
									string	sCheckBox		= dataRow[callaza_i_sColCheckBox].ToString();
									//	hodnota Y, pri zaskrtlom check boxi
									sValueChecked			= "";
									if (dataRow.Table.Columns.IndexOf(callaza_i_sColValueChecked) > -1)
									{
										sValueChecked			= dataRow[callaza_i_sColValueChecked].ToString();
									}									//	hodnota Y, pri nezaskrtlom check boxi
									sValueNoChecked			= "";
									if (dataRow.Table.Columns.IndexOf(callaza_i_sColValueNoChecked) > -1)
									{
										sValueNoChecked			= dataRow[callaza_i_sColValueNoChecked].ToString();
									}
									//	Y/ N	ak je Y, tak zo ziadaneho comba, aj s data netabov, berem descriptions
									string	sIsComboDesc	= dataRow[callaza_i_sColComboDesc].ToString();
									//	Y/ N	ak je Y, totot pole na obrazovke je numeric a zapisujem ho ako numeric, skontroluje aj, ci je prazdne	
									string	sIsNum			= dataRow[callaza_i_sColNum].ToString();
									//	Y/ N	ak je Y, tak ak je numeric, tak vo vystupe pose iba cele cislo, cislo sa omentuje
									string	sIsNumNoDecimal	= dataRow[callaza_i_sColNumNoDecimal].ToString();
									string	sIsNumNoSign		= dataRow[callaza_i_sColNumNoSign].ToString();
									string	sIsNumZero				= "";
									//	tu moze byt argument Y/N	ak je Y, tak ak je numeric, tak ak je pole prazdne a chcem poslat hotnotu 0, pouzitie na "Dic" ci "Ztrata"
									if (dataRow.Table.Columns.IndexOf(callaza_i_sColNumZero) > -1)
									{
										sIsNumZero			= dataRow [callaza_i_sColNumZero].ToString();
									}
									//	ak nespecifikujem deliaci znak desiatinnej casti, pouziva sa ciarka	
									string	sDecSeparator			= "";
									if (dataRow.Table.Columns.IndexOf(callaza_i_sColDecSeparator) > -1)
									{
										sDecSeparator			= dataRow[callaza_i_sColDecSeparator].ToString();
									}
									string	sDecDigits				= "";
									if (dataRow.Table.Columns.IndexOf(callaza_i_sColDecDigits) > -1)
									{
										sDecDigits				= dataRow[callaza_i_sColDecDigits].ToString();
									}
									sNoEmptyString			= "";
									if (dataRow.Table.Columns.IndexOf(callaza_i_sColNoEmptyString) > -1)
									{
										sNoEmptyString = dataRow[callaza_i_sColNoEmptyString].ToString();
									}
									string	sIsDate				= "";
									if (dataRow.Table.Columns.IndexOf(callaza_i_sColDate) > -1)
									{
										sIsDate				= dataRow[callaza_i_sColDate].ToString();
									}
									sSboColumn				= "";
									if (dataRow.Table.Columns.IndexOf(callaza_i_sColSboColumn) > -1)
									{
										sSboColumn				= dataRow[callaza_i_sColSboColumn].ToString();
									}
									sIsSboMatrix			= "";
									if (dataRow.Table.Columns.IndexOf(callaza_i_sColIsSboMatrix) > -1)
									{
										sIsSboMatrix			= dataRow[callaza_i_sColIsSboMatrix].ToString();
									}
									sIsSboGrid				= "";
									if (dataRow.Table.Columns.IndexOf(callaza_i_sColIsSboGrid) > -1)
									{
										sIsSboGrid			= dataRow[callaza_i_sColIsSboGrid].ToString();
									}
									sSboSTATIC					= "";
									if (dataRow.Table.Columns.IndexOf(callaza_i_sColSboSTATIC) > -1)
									{
										sSboSTATIC			= dataRow[callaza_i_sColSboSTATIC].ToString();
									}
									sFormat					= "";
									if (dataRow.Table.Columns.IndexOf(callaza_i_sColFormat) > -1)
									{
										sFormat				= dataRow[callaza_i_sColFormat].ToString();
									}
									bIsStartChar			= false;
									nStartChar				= -1;

									if ((bHasStartChar) && (dataRow[callaza_i_sColStartChar].ToString() != ""))
									{
										bIsStartChar			= true;
										nStartChar				= callaza_i_clsBussiness.CALLAZA_m_ParseInt(dataRow[callaza_i_sColStartChar].ToString());
									}
									bIsEndChar			= false;
									nEndChar				= -1;

									if ((bHasEndChar) && (dataRow[callaza_i_sColEndChar].ToString() != ""))
									{
										bIsEndChar			= true;
										nEndChar			= callaza_i_clsBussiness.CALLAZA_m_ParseInt(dataRow[callaza_i_sColEndChar].ToString());
									}
									bIsCharForFunction		= false;
									sCharForFunction		= "";

									if ((bHasCharForFunction) && (dataRow[callaza_i_sColCharForFunction].ToString() != ""))
									{
										bIsCharForFunction		= true;
										sCharForFunction		= dataRow[callaza_i_sColCharForFunction].ToString();
									}
																			
									bool	bOneRun				= false;
									int		nMatrixRows			= 0;
									int		nGridRows			= 0;
									
									if ( (sIsSboMatrix!="Y") && (sIsSboGrid!="Y") )
									{
										bOneRun					= true;

										if (sSboSTATIC == "Y")
										{
											callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sControl].CALLAZA_p_SboStaticText.Caption;
										}
										else if (sIsDate == "Y")
										{
											callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sControl].CALLAZA_p_ValueConverted;
										}
										else
										{
											callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sControl].CALLAZA_p_Value;
										}

										// Trimming applies only when CharForFunction is not "L".
										// Start and end positions are 1-based and inclusive. For
										// example, "ABCDEFG" with start 2 and end 4 gives
										// Substring(1, 3) = "BCD". Start alone gives "BCDEFG". End
										// alone, 4, gives "ABCD".
										if (!((bIsCharForFunction) && (sCharForFunction == "L")))
										{
											if ( (bIsStartChar) && (nStartChar > 0) &&  (!bIsEndChar) )
											{
												if (callaza_i_sValue.Length >= nStartChar)
												{
													callaza_i_sValue			= callaza_i_sValue.Substring(nStartChar - 1);
												}
												else
												{
													// The value is shorter than the start position, so
													// nothing is left to take.
													callaza_i_sValue			= "";
												}
											}
											else if ( (bIsEndChar) && (nEndChar > 0) && (!bIsStartChar) )
											{
												// A value shorter than the end position is kept
												// unchanged.
												if (callaza_i_sValue.Length >= nEndChar)
												{
													callaza_i_sValue			= callaza_i_sValue.Substring(0, nEndChar);
												}
											}
											else if ( (bIsStartChar) && (nStartChar > 0) && (bIsEndChar) && (nEndChar > 0) && (nStartChar <= nEndChar) )
											{
												if (callaza_i_sValue.Length >= nEndChar)
												{
													callaza_i_sValue			= callaza_i_sValue.Substring(nStartChar - 1, nEndChar - nStartChar + 1);
												}
												else if (callaza_i_sValue.Length >= nStartChar)
												{
													callaza_i_sValue			= callaza_i_sValue.Substring(nStartChar - 1);
												}
												else
												{
													callaza_i_sValue			= "";
												}
											}
										}
									}
									else if (sIsSboMatrix == "Y")
									{
										// Each matrix or grid is copied into dsMatrix once per
										// call, keyed by control name. Later columns reading the
										// same control reuse that copy. An empty control still
										// gets an empty table, so the row-count test in the loop
										// condition works.
										if (!dsMatrix.Tables.Contains(sControl))
										{
											if (callaza_a_clsForm.CALLAZA_p_Matrixes[sControl].CALLAZA_m_RowsCount() > 0)
											{
												dsMatrix.Tables.Add(callaza_a_clsForm.CALLAZA_p_Matrixes[sControl].CALLAZA_m_GetRecords());
												dsMatrix.Tables[dsMatrix.Tables.Count -1].TableName = sControl;
											}
											else
											{
												dsMatrix.Tables.Add(sControl);
											}
										}
									}
									else if (sIsSboGrid == "Y")
									{
										if (!dsMatrix.Tables.Contains(sControl))
										{
											// The SAP DataTable is fetched only when the control
											// differs from the previous map row. When it is the
											// same, the earlier dataTables reference is used. The
											// item id is the control name without the "CALLAZA_G"
											// prefix.
											if (sTableName != sControl)
											{
												// dataTables stays null until the first grid is
												// fetched, so the first grid map row must have a
												// control name that differs from the one before it.
												dataTables = callaza_a_clsForm.CALLAZA_p_SboForm.DataSources.DataTables.Item(sControl.Replace("CALLAZA_G",""));
											}

											if (dataTables.Rows.Count > 0)
											{
												ArrayList	alRows	= new ArrayList();
												int			i		= 0;
												nRowsCount			= dataTables.Rows.Count;
												while (i < nRowsCount)
												{
													alRows.Add(i);
													i++;
												}
												dataTablePom		= new DataTable();
												dataRowPom			= null;

												try
												{
													foreach (SAPbouiCOM.DataColumn dataColumnCom in dataTables.Columns)
													{
														dataTablePom.Columns.Add(dataColumnCom.Name).Caption = dataColumnCom.Name;
													}

													foreach (int iRow in alRows)
													{
														dataRowPom							= dataTablePom.NewRow();
													
														foreach (DataColumn column in dataTablePom.Columns)
														{
															dataRowPom[column.ColumnName]	= dataTables.GetValue(column.ColumnName, iRow);
														}
														
														dataTablePom.Rows.Add				(dataRowPom);
													}
																	
													dsMatrix.Tables.Add(dataTablePom);
													dsMatrix.Tables[dsMatrix.Tables.Count - 1].TableName = sControl;
												}
												catch (Exception ex)
												{
													// Adds the grid control name to the message so a
													// failing SAP grid can be identified.
													throw new Exception("CALLAZA_m_GenerujXMLFromDataSet3 :: {" + sControl + "} " + ex.Message);
												}

											}
											else
											{
												dsMatrix.Tables.Add(sControl);
											}
										}
									}

									// Static fields run the body once through bOneRun. Matrix and
									// grid fields run once per cached row. The counters restart at
									// 0 for each map row, so every map row fills rows 0..n-1 of
									// dataTable.
									while (bOneRun || (sIsSboMatrix == "Y" && nMatrixRows < dsMatrix.Tables[sControl].Rows.Count) || (sIsSboGrid == "Y" && nGridRows < dsMatrix.Tables[sControl].Rows.Count))
									{
										if (sIsSboMatrix == "Y")
										{
											//	ak nemam vytvoreny riadok row, ktory by som mohol viackrat zapisat do DataSetu
											if (dataTable.Rows.Count < nMatrixRows+1)
											{
												drNew				= dataTable.NewRow();
											}
											else
											{
												// A row that is already in the table is edited in
												// place. Only a row created by NewRow is added
												// below, which is why the add below checks
												// Rows.Count < n+1.
												drNew				= dataTable.Rows[nMatrixRows];
											}
											bSetDataRow		= false;
											bSetValue			= false;
											sColumnValue		= "";
											callaza_i_sValue		= dsMatrix.Tables[sControl].Rows[nMatrixRows][sSboColumn].ToString();

											if (!((bHasCharForFunction) && (sCharForFunction == "L")))
											{
												if ( (bIsStartChar) && (nStartChar > 0) &&  (!bIsEndChar) )
												{
													if (callaza_i_sValue.Length >= nStartChar)
													{
														callaza_i_sValue			= callaza_i_sValue.Substring(nStartChar - 1);
													}
													else
													{
														callaza_i_sValue			= "";
													}
												}
												else if ( (bIsEndChar) && (nEndChar > 0) && (!bIsStartChar) )
												{
													if (callaza_i_sValue.Length >= nEndChar)
													{
														callaza_i_sValue			= callaza_i_sValue.Substring(0, nEndChar);
													}
												}
												else if ( (bIsStartChar) && (nStartChar > 0) && (bIsEndChar) && (nEndChar > 0) && (nStartChar <= nEndChar) )
												{
													if (callaza_i_sValue.Length >= nEndChar)
													{
														callaza_i_sValue			= callaza_i_sValue.Substring(nStartChar - 1, nEndChar - nStartChar + 1);
													}
													else if (callaza_i_sValue.Length >= nStartChar)
													{
														callaza_i_sValue			= callaza_i_sValue.Substring(nStartChar - 1);
													}
													else
													{
														callaza_i_sValue			= "";
													}
												}
											}
										}
										else if (sIsSboGrid == "Y")
										{
											//	ak nemam vytvoreny riadok row, ktory by som mohol viackrat zapisat do DataSetu
											if (dataTable.Rows.Count < nGridRows+1)
											{
												drNew				= dataTable.NewRow();
											}
											else
											{
												drNew				= dataTable.Rows[nGridRows];
											}
											bSetDataRow		= false;
											bSetValue			= false;
											sColumnValue		= "";
											callaza_i_sValue		= dsMatrix.Tables[sControl].Rows[nGridRows][sSboColumn].ToString();

											if (!((bHasCharForFunction) && (sCharForFunction == "L")))
											{
												if ( (bIsStartChar) && (nStartChar > 0) &&  (!bIsEndChar) )
												{
													if (callaza_i_sValue.Length >= nStartChar)
													{
														callaza_i_sValue			= callaza_i_sValue.Substring(nStartChar - 1);
													}
													else
													{
														callaza_i_sValue			= "";
													}
												}
												else if ( (bIsEndChar) && (nEndChar > 0) && (!bIsStartChar) )
												{
													if (callaza_i_sValue.Length >= nEndChar)
													{
														callaza_i_sValue			= callaza_i_sValue.Substring(0, nEndChar);
													}
												}
												else if ( (bIsStartChar) && (nStartChar > 0) && (bIsEndChar) && (nEndChar > 0) && (nStartChar <= nEndChar) )
												{
													if (callaza_i_sValue.Length >= nEndChar)
													{
														callaza_i_sValue			= callaza_i_sValue.Substring(nStartChar - 1, nEndChar - nStartChar + 1);
													}
													else if (callaza_i_sValue.Length >= nStartChar)
													{
														callaza_i_sValue			= callaza_i_sValue.Substring(nStartChar - 1);
													}
													else
													{
														callaza_i_sValue			= "";
													}
												}
											}
										}
										else
										{
											bOneRun				= false;
										}

										//	ak je pole CheckBox	- IndexOF v text
										if (sRadioBtn == "Y")
										{
											System.Data.DataRow[]	drChildren	= dataRow.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);
											int						iValue		= 0;
											int						iPos		= 0;

											if (callaza_i_sValue != "")
											{
												// For a radio button, the screen value is a 1-based
												// position into the child option rows. If no option
												// matches, the value becomes empty. A value that is
												// not an integer throws FormatException.
												iPos					= int.Parse(callaza_i_sValue);
											}
											if (drChildren.GetLength(0) > 0)
											{
												iValue				= 0;
												callaza_i_sValue			= "";
												foreach (System.Data.DataRow dr in drChildren)
												{
													strOption = dr[callaza_i_sColOutValue].ToString();

													iValue++;
													if (iPos == iValue)
													{
														callaza_i_sValue	= strOption;
														break;
													}
												}
											}
										}
										else if (sCheckBox == "Y")
										{
											// Custom checked and unchecked strings take priority.
											// Without them, a numeric field writes "1" or "0", and
											// any other field keeps "Y" and blanks everything
											// else.
											if ((sValueChecked != "") || (sValueNoChecked != ""))
											{
												if (callaza_i_sValue == "Y")
												{
													callaza_i_sValue = sValueChecked;
												}
												else
												{
													callaza_i_sValue = sValueNoChecked;
												}
											}
											else if (sIsNum == "Y")
											{
												if (callaza_i_sValue == "Y")
												{
													callaza_i_sValue = "1";
												}
												else
												{
													callaza_i_sValue = "0";
												}
											}
											else
											{
												if (callaza_i_sValue != "Y")
												{
													callaza_i_sValue = "";
												}
											}
										}
										else if (sIsNum == "Y")
										{
											if (callaza_i_sValue != "")
											{
												decimal	dNum	= 0;
												// Values from a form field go through the SAP-to-SQL
												// number conversion and are parsed under the US
												// culture, which the code below expects to use "."
												// as the decimal separator. Grid values are parsed
												// as they come.
												if (sIsSboGrid != "Y")
												{
													callaza_i_sValue	= callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);

													callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
													dNum			= callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);
												}
												else
												{
													dNum			= callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);
												}

												// A zero becomes an empty string unless NumZero is
												// "Y", in which case it becomes "0". An empty value
												// then suppresses the column through the check
												// further down.
												if (dNum == 0)
												{
													if (sIsNumZero != "Y")
													{
														callaza_i_sValue			= "";
													}
													else
													{
														callaza_i_sValue			= "0";
													}
												}
												else
												{
													if (sIsNumNoDecimal == "Y")
													{
														callaza_i_sValue			= callaza_i_sValue.Split('.')[0];
													}
													else
													{
														if (sDecDigits != "")
														{
															int		iDec	= int.Parse(sDecDigits);
															int		sLength	= callaza_i_sValue.Length;
															int		sDotPos	= callaza_i_sValue.IndexOf(".");

															// Pads or cuts the value to DecDigits decimals
															// without rounding. With 2 digits: "12.345" becomes
															// "12.34", "12.3" becomes "12.30", and "12" becomes
															// "12.00".
															if ( (sDotPos > -1) && (sLength - sDotPos > iDec) )
															{
																callaza_i_sValue			= callaza_i_sValue.Substring(0, sDotPos + iDec + 1);
															}
															else if (sDotPos > -1)
															{
																callaza_i_sValue			= callaza_i_sValue + "".PadRight(iDec - (sLength - sDotPos - 1), '0');
															}
															else
															{
																callaza_i_sValue			= callaza_i_sValue + "." + "".PadRight(iDec, '0');
															}
														}
														if (sDecSeparator != "")
														{
															callaza_i_sValue			= callaza_i_sValue.Replace(".", sDecSeparator);
														}
														else
														{
															// The default decimal separator is a comma. For
															// example, "12.30" becomes "12,30".
															callaza_i_sValue			= callaza_i_sValue.Replace(".", ",");
														}
													}
													// The minus sign is removed only after formatting,
													// so "-5.5" becomes "5,5".
													if (sIsNumNoSign == "Y")
													{
														callaza_i_sValue			= callaza_i_sValue.Replace("-", "");
													}
												}
											}
											else if (sIsNumZero != "Y")
											{
												callaza_i_sValue			= "";
											}
											else
											{
												callaza_i_sValue			= "0";
											}
										}
										else if (sIsComboDesc == "Y")
										{
											callaza_i_sValue				= callaza_a_clsForm.CALLAZA_p_Items[sControl].CALLAZA_p_ComboDescription;
										}
										else if (sIsDate == "Y" && callaza_i_sValue != "" && callaza_i_sValue != "0")
										{
											System.DateTime	dDateTimeValue;
											// Dates from form fields are treated as SQL-format
											// strings. Matrix and grid dates are parsed with
											// Convert.ToDateTime under the current culture. With
											// no Format given, the short date pattern of de-DE is
											// used, for example "31.12.2024".
											if ((sIsSboGrid != "Y") && (sIsSboMatrix != "Y"))
											{
												dDateTimeValue		= callaza_i_clsBussiness.CALLAZA_m_ConvertDateSqlToDateTime(callaza_i_sValue);
											}
											else
											{
												dDateTimeValue		= System.Convert.ToDateTime(callaza_i_sValue);
											}
											if (sFormat == "")
											{
												callaza_i_sValue		= dDateTimeValue.ToString("d", callaza_i_clsCultureInfo);
											}
											else
											{
												callaza_i_sValue		= callaza_i_clsBussiness.CALLAZA_m_ConvertDateTimeToFormat(dDateTimeValue, sFormat);
											}
										}
										// A numeric, non-checkbox value that ended up empty is
										// skipped entirely, so that column stays unset.
										if (!(sCheckBox != "Y" && sIsNum == "Y" && callaza_i_sValue == ""))
										{
											bSetValue			= true;
											// Values from several map rows that point to the same
											// static column are concatenated with no separator.
											sColumnValue		+= callaza_i_sValue;
										}

										if (sIsSboMatrix == "Y")
										{
											if(sNoEmptyString == "Y" && sColumnValue == "")
											{
												bSetValue			= false;
											}
											if (bSetValue)
											{
												bSetDataRow				= true;
												drNew[dataColumn.ColumnName]	= sColumnValue;
											}
											// A row is added only when it is new and it either got
											// a value or empty rows are requested
											// (callaza_a_bNullRow). Adding it twice would throw,
											// because a DataRow can belong to a table only once.
											if ((bSetDataRow || callaza_a_bNullRow) && dataTable.Rows.Count < nMatrixRows + 1)
											{
												dataTable.Rows.Add		(drNew);
												// Each new child row is linked to the last row of
												// its parent table. This keeps nesting right only if
												// the parent table was filled before this table, in
												// the DataSet's table order.
												foreach (System.Data.DataRelation relation in dataTable.ParentRelations)
												{
													if (dataTable.TableName == relation.ChildTable.TableName)
													{
														int iChildIndex		= dataTable.Rows.Count - 1;
														string strParentTableName = relation.ParentTable.TableName;
														int iParentIndex	= callaza_a_dsVykaz.Tables[strParentTableName].Rows.Count - 1;
														if (iParentIndex == -1)
														{
															DataRow drNew2				= callaza_a_dsVykaz.Tables[strParentTableName].NewRow();
															callaza_a_dsVykaz.Tables[strParentTableName].Rows.Add(drNew2);
															iParentIndex++;
														}
														dataTable.Rows[iChildIndex].SetParentRow(callaza_a_dsVykaz.Tables[strParentTableName].Rows[iParentIndex]);
													}
												}
											}
											bSetDataRow				= false;
										}
										// For static fields bOneRun is true, so this increment is
										// what ends the loop after one pass.
										if (bOneRun || sIsSboMatrix == "Y")
										{
											nMatrixRows++;
										}
										if (sIsSboGrid == "Y")
										{
											if(sNoEmptyString == "Y" && sColumnValue == "")
											{
												bSetValue			= false;
											}
											if (bSetValue)
											{
												bSetDataRow				= true;
												drNew[dataColumn.ColumnName]	= sColumnValue;
											}
											if ((bSetDataRow || callaza_a_bNullRow) && dataTable.Rows.Count < nGridRows + 1)
											{
												dataTable.Rows.Add		(drNew);
												foreach (System.Data.DataRelation relation in dataTable.ParentRelations)
												{
													if (dataTable.TableName == relation.ChildTable.TableName)
													{
														int iChildIndex				= dataTable.Rows.Count - 1;
														string strParentTableName	= relation.ParentTable.TableName;
														int iParentIndex			= callaza_a_dsVykaz.Tables[strParentTableName].Rows.Count - 1;
														// If the parent table has no rows yet, an empty
														// parent row is created so that SetParentRow has a
														// target. Without it, Rows[-1] would throw.
														if (iParentIndex == -1)
														{
															DataRow drNew2				= callaza_a_dsVykaz.Tables[strParentTableName].NewRow();
															callaza_a_dsVykaz.Tables[strParentTableName].Rows.Add(drNew2);
															iParentIndex++;
														}
														dataTable.Rows[iChildIndex].SetParentRow(callaza_a_dsVykaz.Tables[strParentTableName].Rows[iParentIndex]);
													}
												}
											}
											bSetDataRow				= false;
										}
										if (bOneRun || sIsSboGrid == "Y")
										{
											nGridRows++;
										}
									}							
								}
							}
							else if (callaza_a_dtKonstanty != null)	//	Ak Column nebol najdeny v tabulke, hladam tuto column aj v konstantnej tabulke
							{	
								//	cyklus pre vsetky riadky tabulky
								foreach (DataRow	dataRow	in callaza_a_dtKonstanty.Select("Tabulka='" + dataTable.TableName + "' AND Stlpec='" + dataColumn.ColumnName + "'"))
								{	
									bSetValue			= true;
									// Constants matching the table and column are joined with
									// single spaces, for example "A", "B" gives "A B". They are
									// used only when the column has no map row.
									sColumnValue		= sColumnValue + (sColumnValue == "" ? "" : " ") + dataRow["Hodnota"].ToString();
								}
							}
							// Static and grid columns are written into drNew here. For grid
							// columns, drNew is the last row handled in the loop.
							if (sIsSboMatrix != "Y")
							{
								if(sNoEmptyString == "Y" && sColumnValue == "")
								{
									bSetValue			= false;
								}
								if (bSetValue)
								{
									bSetDataRow			= true;
									drNew[dataColumn.ColumnName]	= sColumnValue;
								}
							}
						}
						// Checks the Matrix and Grid flags of the last column, so a table whose
						// last column was a matrix or grid is not added again here, and adds drNew
						// only when it is not yet in the table (after a matrix or grid column it is
						// the last row handled there).
						if ((bSetDataRow || callaza_a_bNullRow) && sIsSboMatrix != "Y" && sIsSboGrid != "Y" && drNew.RowState == DataRowState.Detached)
						{
							dataTable.Rows.Add				(drNew);
							foreach (System.Data.DataRelation relation in dataTable.ParentRelations)
							{
								if (dataTable.TableName == relation.ChildTable.TableName)
								{
									int iChildIndex		= dataTable.Rows.Count - 1;
									string strParentTableName = relation.ParentTable.TableName;
									int iParentIndex	= callaza_a_dsVykaz.Tables[strParentTableName].Rows.Count - 1;
									if (iParentIndex == -1)
									{
										DataRow drNew2				= callaza_a_dsVykaz.Tables[strParentTableName].NewRow();
										callaza_a_dsVykaz.Tables[strParentTableName].Rows.Add(drNew2);
										iParentIndex++;
									}
									dataTable.Rows[iChildIndex].SetParentRow(callaza_a_dsVykaz.Tables[strParentTableName].Rows[iParentIndex]);
								}
							}
						}
					}
					
					// Restores AllowDBNull on the columns relaxed above. Index i in
					// arrayListTables pairs with index i in arrayListColumns. A column that some
					// row still leaves null (unfilled, or a blank parent row) stays relaxed.
					for (int i=0; i<arrayListColumns.Count; i++)
					{
						if (callaza_a_dsVykaz.Tables[arrayListTables[i].ToString()].Select("[" + arrayListColumns[i].ToString() + "] IS NULL").Length == 0)
						{
							callaza_a_dsVykaz.Tables[arrayListTables[i].ToString()].Columns[arrayListColumns[i].ToString()].AllowDBNull = false;
						}
					}
										
					// The file name is the template name, then "_" and the condition value if
					// there is one, then the date suffix. CALLAZA_m_SetFile can change the final
					// path, so the folder and name are split back out of its result.
					callaza_i_sOutputFileName		= callaza_i_sOutputFileName + (!string.IsNullOrEmpty(callaza_a_sCondValue) ? "_" + callaza_a_sCondValue : "") + "_" + CALLAZA_m_GetDateExtension(System.DateTime.Now);
					string	sFileAndPath		= callaza_i_clsBussiness.CALLAZA_m_SetFile(callaza_i_sOutputDirPath, callaza_i_sOutputFileName, "xml");
					// An empty path means no file was chosen, and nothing is written.
					if (sFileAndPath != "")
					{
						callaza_i_sOutputDirPath	= sFileAndPath.Substring(0, sFileAndPath.LastIndexOfAny(new[] { '\\', '/' }) + 1);
						callaza_i_sOutputFileName	= sFileAndPath.Replace(callaza_i_sOutputDirPath,"");

						
						
						System.Xml.XmlWriterSettings xmlSettings = new System.Xml.XmlWriterSettings();
						
						xmlSettings.Indent = true;

						if (callaza_i_Encoding != null)
						{
							xmlSettings.Encoding	= callaza_i_Encoding;
						}
						else
						{
							xmlSettings.Encoding	= callaza_i_EncodingDefault;
						}

						using (System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(sFileAndPath, xmlSettings))
						{
							callaza_a_dsVykaz.WriteXml		(xmlWriter);
						}

#region "Vymazanie nepotrebnych dat zo suboru"
						//	nacitanie template do stringu
						if (callaza_i_Encoding != null)
						{
							// The file written above is read back so that text-level edits can be
							// made to it.
							callaza_i_sTemplateString	= CALLAZA_m_GetTemplateString(callaza_i_sOutputFileName, callaza_i_sOutputDirPath, callaza_TypVykazu.xml, callaza_i_Encoding, true);
						}
						else
						{
							callaza_i_sTemplateString	= CALLAZA_m_GetTemplateString(callaza_i_sOutputFileName, callaza_i_sOutputDirPath, callaza_TypVykazu.xml, callaza_i_EncodingDefault, true);
						}

						if (callaza_a_bDataSetNameRemove)
						{
							callaza_i_sTemplateString	= callaza_i_sTemplateString.Replace("<" + callaza_a_dsVykaz.DataSetName + ">", "");
							if (callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName) > 0)
							{
								// Drops the root start tag when it carries attributes, cutting
								// from "<" plus the DataSet name up to the first following ">".
								// The check is "> 0", so a match at position 0 is not handled
								// here.
								callaza_i_sTemplateString	= callaza_i_sTemplateString.Replace(callaza_i_sTemplateString.Substring(callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName), callaza_i_sTemplateString.IndexOf(">", callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName)) - callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName) + 1), "");
							}
							callaza_i_sTemplateString	= callaza_i_sTemplateString.Replace("</" + callaza_a_dsVykaz.DataSetName + ">", "");
							callaza_i_sTemplateString	= callaza_i_sTemplateString.Replace("<" + callaza_a_dsVykaz.DataSetName + "/>", "");
						}
						// A value of 1 means the Obdobie element is moved in front of Nazov. Any
						// other value leaves the order as DataSet.WriteXml wrote it.
						if (callaza_a_iParam == 1)
						{
							string	sPart1	= "Nazov";
							string	sPart2	= "Obdobie";
							int		iPart1	= callaza_i_sTemplateString.IndexOf("<" + sPart1);
							int		iPart2	= callaza_i_sTemplateString.IndexOf("<" + sPart2);
							// iEnd points just past the closing tag: "</" plus the name plus ">"
							// adds 3 characters. For "</Obdobie>" that is 7 + 3 = 10 characters
							// after the start of "</".
							int		iEnd	= callaza_i_sTemplateString.IndexOf("</" + sPart2) + sPart2.Length + 3;
							sPart2			= callaza_i_sTemplateString.Substring(iPart2, iEnd - iPart2);
							//	getting new string
							callaza_i_sTemplateString = callaza_i_sTemplateString.Substring(0, iPart1-1) + sPart2 + callaza_i_sTemplateString.Substring(iPart1, (iPart2 - (iPart1+1))) + callaza_i_sTemplateString.Substring(iEnd+1);
						}

						if (callaza_i_Encoding != null)
						{
							CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, sFileAndPath, callaza_i_Encoding);
						}
						else
						{
							CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, sFileAndPath, callaza_i_EncodingDefault);
						}
#endregion
					}
				}
				else
				{
					// A missing output folder is only reported to the user. The method returns
					// without writing anything.
					callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Adresár " + callaza_i_sOutputDirPath + " neexistuje!", 1, "", "", "");
				}
			}
			catch (Exception ex)
			{
				// Every failure is rethrown with the method name as a prefix. The original
				// exception object is not kept.
				throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujXMLFromDataSet :: " + ex.Message);
			}
			finally
			{
				if (dsOptions != null)
				{
					// The map template is disposed on every path, whether or not an exception
					// occurred.
					dsOptions.Dispose();
				}
			}
		
		}
	}
}
