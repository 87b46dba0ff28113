using CALLAZA.Base.Form;
using System;
using System.Collections;
using System.Data;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Zakladna trieda obsahujuca sluzby spolocne pre spravu textovych suborov.
	/// </summary>
	public partial class CALLAZA_Vykazy
	{
		#region pravidla vyvoleania a spustania funkcii
		/// <summary>
		/// Funkcia na Generovanie XML z datasetu
		/// </summary>
		/// <param name="callaza_a_clsForm">aktivny formular</param>
		/// <param name="callaza_a_sTemplateName">nazov sablony</param>
		/// <param name="callaza_a_sTemplateDir">adresar sablony</param>
		/// <param name="callaza_a_sOutputDir">adresar vystoveho suboru</param>
		/// <param name="callaza_a_dsVykaz">vyplneny dataset</param>
		/// <param name="callaza_a_dtKonstanty">data table s konstantami a statickymi hodnotami</param>
		/// <param name="callaza_a_bNullRow">povolit prazdne riadky</param>
		#endregion
		#region Funkcia na Generovanie XML z datasetu
		public void CALLAZA_m_GenerujXMLFromDataSet(
			CALLAZA_Form callaza_a_clsForm,
			string callaza_a_sTemplateName,
			string callaza_a_sTemplateDir,
			string callaza_a_sOutputDir,
			DataSet callaza_a_dsVykaz,
			DataTable callaza_a_dtKonstanty,
			bool callaza_a_bNullRow)
		{
			DataSet dsVykazMAP = null;
			string sOption = "";

			//vynulujeme globalne premenne
			callaza_i_sTemplateDirPath = "";
			callaza_i_sOutputDirPath = "";
			callaza_i_sDateExtension = "";
			callaza_i_sYearMonthExtension = "";
			callaza_i_sOutputFileName = "";
			callaza_i_sValue = "";
			callaza_i_sTemplateString = "";

			try
			{
				// Zdrojovy adresar pre FDF sablonu
				callaza_i_sTemplateDirPath = callaza_a_sTemplateDir;

				// Vystupny adresar pre FDF - najprv skusime ESKASA Cesta
				callaza_i_sOutputDirPath = callaza_i_clsBussiness.CALLAZA_m_GetOutputDir();

				//ak sa nenasla ESKASA cesta, hlada sa pomocou zapisanej cesty
				if (callaza_i_sOutputDirPath == "")
				{
					callaza_i_sOutputDirPath = callaza_a_sOutputDir;
				}

				//skontroluje ci adresar existuje
				if (callaza_i_clsBussiness.CALLAZA_m_DirectoryExists(callaza_i_sOutputDirPath))
				{
					// ziskanie datumovej pripony
					callaza_i_sDateExtension = CALLAZA_m_GetDateExtension(DateTime.Now);
					// The year-month suffix is kept for folder naming.
					callaza_i_sYearMonthExtension = CALLAZA_m_GetDateExtension(DateTime.Now, "110"); //pripona pre priecinky  "110" yyyy-MM

					//defaultny nazov vystupneho suboru
					callaza_i_sOutputFileName = callaza_a_sTemplateName;

					//MAPPING dataset
					dsVykazMAP = new DataSet();
					dsVykazMAP.ReadXml(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + callaza_i_sMapExtension);

					DataRow drVykaz = null;
					bool bInsertRow = false;
					bool bRecordInsert = false;
					string sValue = "";
					string sAttrCheckedValue = "";
					string sAttrNoCheckedValue = "";
					string sAttrNumZero = "";
					string sAttrDecSeparator = "";
					string sAttrNumberDecimalDigits = "";
					string sAttrNoEmptyStr = "";
					string sAttrDate = "";
					// This fixed culture formats dates the same way whatever the thread culture
					// is.
					CultureInfo oCultureDE = new CultureInfo("de-DE"); //globalization

					//prechadza tabulky
					foreach (DataTable dtab in callaza_a_dsVykaz.Tables)
					{
						drVykaz = dtab.NewRow();
						bInsertRow = false;

						//prechadza atributy
						foreach (DataColumn dcol in dtab.Columns)
						{
							bRecordInsert = false;

							sValue = "";
							//ziskavaj hodnoty z mapovacieho datasetu
							//zisti ci by nemala byt vyplnena konstanta
							if (dsVykazMAP.Tables[callaza_i_sTableMAP].Select("dsTable='" + dtab.TableName + "' AND dsAttr='" + dcol.ColumnName + "'").GetLength(0) > 0)
							{
								// A column can have several map rows. Their values are joined with
								// one space, for example "12" and "A" give "12 A".
								foreach (DataRow drKonstanta in dsVykazMAP.Tables[callaza_i_sTableMAP].Select("dsTable='" + dtab.TableName + "' AND dsAttr='" + dcol.ColumnName + "'"))
								{
									string sSboItem = drKonstanta[callaza_i_sColSboItem].ToString();
									string sTemplateVar = drKonstanta[callaza_i_sColTemplateValue].ToString();
									string sExtraSign = drKonstanta[callaza_i_sColExtraSign].ToString();
									string sRadioBtn = drKonstanta[callaza_i_sColRadioBtn].ToString();
									string sCheckBox = drKonstanta[callaza_i_sColCheckBox].ToString();

									//ak neobsahuje stlpec s hodnotou zaskrtnuteho check boxu
									sAttrCheckedValue = "";
									// The optional map columns are read only when the map file has
									// them, so older maps without these columns still load. A
									// missing column acts like a blank flag.
									if (drKonstanta.Table.Columns.IndexOf(callaza_i_sColValueChecked) > -1)
									{
										sAttrCheckedValue = drKonstanta[callaza_i_sColValueChecked].ToString();
									}

									//ak neobsahuje stlpec s hodnotou nezaskrtnuteho check boxu
									sAttrNoCheckedValue = "";
									if (drKonstanta.Table.Columns.IndexOf(callaza_i_sColValueNoChecked) > -1)
									{
										sAttrNoCheckedValue = drKonstanta[callaza_i_sColValueNoChecked].ToString();
									}

									string sComboDescript = drKonstanta[callaza_i_sColComboDesc].ToString();
									string sNum = drKonstanta[callaza_i_sColNum].ToString();
									string sNumNoDecimals = drKonstanta[callaza_i_sColNumNoDecimal].ToString();
									string sNumNoSign = drKonstanta[callaza_i_sColNumNoSign].ToString();

									//ak neobsahuje stlpec s desatinnym oddelovacom
									sAttrDecSeparator = "";
									if (drKonstanta.Table.Columns.IndexOf(callaza_i_sColDecSeparator) > -1)
									{
										sAttrDecSeparator = drKonstanta[callaza_i_sColDecSeparator].ToString();
									}

									//ak neobsahuje stlpec s hodnotou poctu desatinnych miest
									sAttrNumberDecimalDigits = "";
									if (drKonstanta.Table.Columns.IndexOf(callaza_i_sColDecDigits) > -1)
									{
										sAttrNumberDecimalDigits = drKonstanta[callaza_i_sColDecDigits].ToString();
									}

									//ak neobsahuje stlpec s nepovolenim prazdnych stringov
									sAttrNoEmptyStr = "";
									if (drKonstanta.Table.Columns.IndexOf(callaza_i_sColNoEmptyString) > -1)
									{
										sAttrNoEmptyStr = drKonstanta[callaza_i_sColNoEmptyString].ToString();
									}

									//ak neobsahuje stlpec s typom datumu
									sAttrDate = "";
									if (drKonstanta.Table.Columns.IndexOf(callaza_i_sColDate) > -1)
									{
										sAttrDate = drKonstanta[callaza_i_sColDate].ToString();
									}

									//ak neobsahuje stlpec s hodnotou nulovej hodnoty cisla
									sAttrNumZero = "";
									if (drKonstanta.Table.Columns.IndexOf(callaza_i_sColNumZero) > -1)
									{
										sAttrNumZero = drKonstanta[callaza_i_sColNumZero].ToString();
									}

									//hodnota z formulara
									if (sAttrDate == "Y")
									{
										callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sSboItem].CALLAZA_p_ValueConverted;
									}//ak je hodnota ako datum
									else
									{
										callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sSboItem].CALLAZA_p_Value;
									}

									//transformacia hodnoty
									//prepinac
									if (sRadioBtn == "Y")
									{
										// The relation name is the map table name, an underscore
										// and the option table name, as created by ReadXml from
										// nested map elements.
										DataRow[] drOption = drKonstanta.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);
										int iPoradie = 0;
										int iSelected = 0;
										if (callaza_i_sValue != "")
										{
											// The radio value is a one-based position among the
											// option child rows. "2" picks the second option. A
											// value with no matching option gives an empty string,
											// and a non-number throws.
											iSelected = int.Parse(callaza_i_sValue);
										}
										if (drOption.GetLength(0) > 0)
										{
											iPoradie = 0;
											callaza_i_sValue = "";
											//hlada v mapovacom dataset hodnoty a vyberie podla zvoleneho indexu spravnu polozku
											foreach (DataRow drOptItem in drOption)
											{
												sOption = drOptItem[callaza_i_sColOutValue].ToString();
												iPoradie++;
												if (iSelected == iPoradie)
												{
													callaza_i_sValue = sOption;
													break;
												}
											}
										}
									}
									//checkbox
									else if (sCheckBox == "Y")
									{
										//ak je urcena pravidla pre checkbox je zaskrtnuty alebo nezaskrtnuty
										if (sAttrCheckedValue != "" || sAttrNoCheckedValue != "")
										{
											if (callaza_i_sValue == "Y") //pouzivatel zvolil check
											{
												callaza_i_sValue = sAttrCheckedValue;
											}
											else
											{
												callaza_i_sValue = sAttrNoCheckedValue;
											}
										}
										else if (sNum == "Y")
										{
											if (callaza_i_sValue == "Y") //pouzivatel zvolil check
											{
												callaza_i_sValue = "1";
											}
											else
											{
												callaza_i_sValue = "0";
											}
										}
										else if (callaza_i_sValue != "Y")//pouzivatel nezvolil check
										{
											callaza_i_sValue = "";
										}
									}
									//cislo
									else if (sNum == "Y")
									{
										if (callaza_i_sValue != "")
										{
											callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);
											// From here the value is in the form with a dot. This
											// call sets the US culture, which the parse and the
											// dot handling below rely on.
											callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

											//test na 0.00
											if (callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue) == Decimal.Zero)
											{
												callaza_i_sValue = "";
											}
											else
											{
												//odstranenie desatinnych miest
												if (sNumNoDecimals == "Y")
												{
													callaza_i_sValue = callaza_i_sValue.Split('.')[0];
												}
												else
												{
													//hodnota desatinnych miest nastavena v mape
													if (sAttrNumberDecimalDigits != "")
													{
														int iDigits = int.Parse(sAttrNumberDecimalDigits);
														int iLength = callaza_i_sValue.Length;
														int iDotIndex = callaza_i_sValue.IndexOf(".");

														//ak su uz cisla za bodkou viac, kratit
														if (iDotIndex > -1 && (iLength - iDotIndex) > iDigits)
														{
															callaza_i_sValue = callaza_i_sValue.Substring(0, iDotIndex + iDigits + 1);
														}
														//ak je nastavena bodka, doplnit o nuly
														else if (iDotIndex > -1)
														{
															//dopocita to rsty
															callaza_i_sValue = callaza_i_sValue + "".PadRight(iDigits - (iLength - iDotIndex - 1), '0');
														}
														else
														{
															// A whole number gets a dot and zeros, so "7" with 2
															// digits becomes "7.00" before the separator is
															// swapped.
															callaza_i_sValue = callaza_i_sValue + "." + "".PadRight(iDigits, '0');
														}
													}

													//desatinny oddelovac nastaveny v mape
													if (sAttrDecSeparator != "")
													{
														callaza_i_sValue = callaza_i_sValue.Replace(".", sAttrDecSeparator);
													}
													else
													{
														// With no separator in the map, a comma is the
														// default, giving "7,00".
														callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
													}
												}
												if (sNumNoSign == "Y")
												{
													// Every minus sign is dropped, so "-7,00" becomes
													// "7,00".
													callaza_i_sValue = callaza_i_sValue.Replace("-", "");
												}
											}
										}
										else if (sAttrNumZero != "Y")
										{
											callaza_i_sValue = "";
										}
										else
										{
											callaza_i_sValue = "0";
										}
									}
									//popis z combo boxu
									else if (sComboDescript == "Y")
									{
										callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sSboItem].CALLAZA_p_ComboDescription;
									}
									//datum
									else if (sAttrDate == "Y" && callaza_i_sValue != "")
									{
										DateTime oDate = callaza_i_clsBussiness.CALLAZA_m_ConvertDateSqlToDateTime(callaza_i_sValue);
										// The short de-DE date pattern is used for the output.
										callaza_i_sValue = oDate.ToString("d", oCultureDE);    //de-DE sem nastavit v ramci datumu ValueConverted
									}

									//skontroluje ci hodnota cisla je nastavena ak nie nevapise polozku
									if (sCheckBox == "Y" || sNum != "Y" || callaza_i_sValue != "")
									{
										bRecordInsert = true;
										sValue += ((sValue == "" ? "" : " ") + callaza_i_sValue);
									}
								}
							}
							//nastavovanie konstant a statickeho textu. kontroluju sa zaznamy v tabulke konstant
							else
							{
								foreach (DataRow drConstRow in callaza_a_dtKonstanty.Select("Tabulka='" + dtab.TableName + "' AND Stlpec='" + dcol.ColumnName + "'"))
								{
									bRecordInsert = true;
									sValue += ((sValue == "" ? "" : " ") + drConstRow["Hodnota"].ToString());
								}
							}

							//test vynechania prazdneho stringu
							if (sAttrNoEmptyStr == "Y" && sValue == "")
							{
								bRecordInsert = false;
							}

							if (bRecordInsert)
							{
								bInsertRow = true;
								// toto pre vypisanie do klasickeho XML suboru
								drVykaz[dcol.ColumnName] = sValue;
							}
						}

						//ak bolo nejake vyplnene pole vlozi riadok do tabulky, ktory sa zapise do ESKASA adresaru
						if (bInsertRow || callaza_a_bNullRow)
						{
							dtab.Rows.Add(drVykaz);
							// The new row is linked to the last row of each parent table, so
							// tables must be listed parent before child. A parent table with no
							// rows gets an empty row for the child to hang on.
							foreach (DataRelation drRel in dtab.ParentRelations)
							{
								if (dtab.TableName == drRel.ChildTable.TableName)
								{
									int iChild = dtab.Rows.Count - 1;
									string sParent = drRel.ParentTable.TableName;
									int iParent = callaza_a_dsVykaz.Tables[sParent].Rows.Count - 1;
									if (iParent == -1)
									{
										callaza_a_dsVykaz.Tables[sParent].Rows.Add(callaza_a_dsVykaz.Tables[sParent].NewRow());
										iParent++;
									}

									dtab.Rows[iChild].SetParentRow(callaza_a_dsVykaz.Tables[sParent].Rows[iParent]);
								}
							}
						}
					}

					//generovanie noveho nazvu
					callaza_i_sOutputFileName = callaza_i_sOutputFileName + "_" + CALLAZA_m_GetDateExtension(DateTime.Now);

					// The returned path is expected to end in a file name after a backslash. An
					// empty path means no file is written, without any message.
					string sNewFilePath = callaza_i_clsBussiness.CALLAZA_m_SetFile(callaza_i_sOutputDirPath, callaza_i_sOutputFileName, "xml");

					if (sNewFilePath != "")
					{
						// The folder and file name are split from the returned path, so the
						// template reread below looks at the file just written.
						callaza_i_sOutputDirPath = sNewFilePath.Substring(0, sNewFilePath.LastIndexOfAny(new[] { '\\', '/' }) + 1);
						callaza_i_sOutputFileName = sNewFilePath.Replace(callaza_i_sOutputDirPath, "");

						XmlWriterSettings xRWSettings = new XmlWriterSettings();
						xRWSettings.Indent = true;
						if (callaza_i_Encoding != null)
						{
							xRWSettings.Encoding = callaza_i_Encoding;
						}
						else
						{
							xRWSettings.Encoding = callaza_i_EncodingDefault;
						}

						// The dataset is written first and then reread as text, so the extra root
						// tag can be removed with string edits.
						using (XmlWriter xWriter = XmlWriter.Create(sNewFilePath, xRWSettings))
						{
							callaza_a_dsVykaz.WriteXml(xWriter);
						}

						if (callaza_i_Encoding != null)
						{
							callaza_i_sTemplateString = CALLAZA_m_GetTemplateString(callaza_i_sOutputFileName, callaza_i_sOutputDirPath, callaza_TypVykazu.xml, callaza_i_Encoding, true);
						}
						else
						{
							callaza_i_sTemplateString = CALLAZA_m_GetTemplateString(callaza_i_sOutputFileName, callaza_i_sOutputDirPath, callaza_TypVykazu.xml, callaza_i_EncodingDefault, true);
						}

						//odstrani z xml sablony tag, do ktoreho vkladame nase tabulky XML
						callaza_i_sTemplateString = callaza_i_sTemplateString.Replace("<" + callaza_a_dsVykaz.DataSetName + ">", "");
						// The > 0 test skips an opening tag at position 0; a tag with attributes
						// is cut from its "<" to the first ">" after it, so the tables written
						// under the root end up directly in the template text.
						if (callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName) > 0)
						{
							// Replace removes every occurrence of the cut text, not only the
							// first, so an identical tag elsewhere in the file would also
							// disappear.
							callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(callaza_i_sTemplateString.Substring(callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName), callaza_i_sTemplateString.IndexOf(">", callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName)) - callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName) + 1), "");
						}
						callaza_i_sTemplateString = callaza_i_sTemplateString.Replace("</" + callaza_a_dsVykaz.DataSetName + ">", "");
						callaza_i_sTemplateString = callaza_i_sTemplateString.Replace("<" + callaza_a_dsVykaz.DataSetName + "/>", "");

						// The edited text overwrites the XML file written above, using the same
						// encoding.
						if (callaza_i_Encoding != null)
						{
							CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, sNewFilePath, callaza_i_Encoding);
						}
						else
						{
							CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, sNewFilePath, callaza_i_EncodingDefault);
						}
					}
				}
				else
				{
					callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(@"Adresár " + callaza_i_sOutputDirPath + @" neexistuje!", 1, "", "", "");
				}

				return;
			}
			catch (Exception ex)
			{
				// The inner exception is replaced by a new one with a method prefix. Only the
				// message is kept, and the original stack trace is lost.
				throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujXMLFromDataSet :: " + ex.Message);
			}
			finally
			{
				//Uvolni objekt
				if (dsVykazMAP != null) { dsVykazMAP.Dispose(); }
			}
		}
		#endregion

		#region Funkcia na Generovanie XML z datasetu
		public void CALLAZA_m_GenerujXMLFromDataSet2(
			CALLAZA_Form callaza_a_clsForm,
			string callaza_a_sTemplateName,
			string callaza_a_sTemplateDir,
			string callaza_a_sOutputDir,
			DataSet callaza_a_dsVykaz,
			DataTable callaza_a_dtKonstanty,
			bool callaza_a_bNullRow,
			string callaza_a_sCondValue)
		{
			DataSet dsVykazMAP = null;
			string sOption = "";
			// This holds the matrix rows already read, so each matrix is fetched only once per
			// call.
			DataSet dsMatrixShadow = new DataSet("Matrix");

			//vynulujeme globalne premenne
			string sSboSTATIC = "";
			callaza_i_sTemplateDirPath = "";
			callaza_i_sOutputDirPath = "";
			callaza_i_sDateExtension = "";
			callaza_i_sYearMonthExtension = "";
			callaza_i_sOutputFileName = "";
			callaza_i_sValue = "";
			callaza_i_sTemplateString = "";

			try
			{
				// Zdrojovy adresar pre FDF sablonu
				callaza_i_sTemplateDirPath = callaza_a_sTemplateDir;

				// Vystupny adresar pre FDF - najprv skusime ESKASA Cesta
				callaza_i_sOutputDirPath = callaza_i_clsBussiness.CALLAZA_m_GetOutputDir();

				//ak sa nenasla ESKASA cesta, hlada sa pomocou zapisanej cesty
				if (callaza_i_sOutputDirPath == "")
				{
					callaza_i_sOutputDirPath = callaza_a_sOutputDir;
				}

				//skontroluje ci adresar existuje
				if (callaza_i_clsBussiness.CALLAZA_m_DirectoryExists(callaza_i_sOutputDirPath))
				{
					// ziskanie datumovej pripony
					callaza_i_sDateExtension = CALLAZA_m_GetDateExtension(DateTime.Now);
					callaza_i_sYearMonthExtension = CALLAZA_m_GetDateExtension(DateTime.Now, "110"); //pripona pre priecinky  "110" yyyy-MM

					//defaultny nazov vystupneho suboru
					callaza_i_sOutputFileName = callaza_a_sTemplateName;

					//MAPPING dataset
					dsVykazMAP = new DataSet();
					dsVykazMAP.ReadXml(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + callaza_i_sMapExtension);

					//---ODSTRANIE RIADKOV S PODMIENKOU
					if (dsVykazMAP.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColCondCheck) && dsVykazMAP.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColCondValue))
					{
						foreach (DataRow drow in dsVykazMAP.Tables[callaza_i_sTableMAP].Select(callaza_i_sColCondCheck + "='Y' AND " + callaza_i_sColCondValue + "<>'" + (callaza_a_sCondValue ?? "").Replace("'", "''") + "'"))
						{
							drow.Delete();
						}
					}

					DataRow drVykaz = null;
					bool bInsertRow = false;
					bool bRecordInsert = false;
					string sValue = "";
					string sAttrCheckedValue = "";
					string sAttrNoCheckedValue = "";
					string sAttrNumZero = "";
					string sAttrDecSeparator = "";
					string sAttrNumberDecimalDigits = "";
					string sAttrNoEmptyStr = "";
					string sAttrDate = "";
					string sAttrSboColumn = string.Empty; //stlpec v matrixe
					string sAttrIsSboMatrix = string.Empty;
					CultureInfo oCultureDE = new CultureInfo("de-DE"); //globalization
					ArrayList ArrAllowNull = new ArrayList();
					ArrayList ArrColAllowNull = new ArrayList();

					//nastavenie povolenia na null, pretos treba dopopulovat riadky v tabulkach . riadok s hodnotami pre podriadene tabulky
					#region Nastavenie AllowDBNull
					foreach (DataTable dTable in callaza_a_dsVykaz.Tables)
					{
						foreach (DataColumn dCol in dTable.Columns)
						{
							if (dCol.AllowDBNull == false)
							{
								ArrAllowNull.Add(dTable.TableName);
								ArrColAllowNull.Add(dCol.ColumnName);
								dCol.AllowDBNull = true;
							}
						}
					}
					#endregion

					//prechadza tabulky
					foreach (DataTable dtab in callaza_a_dsVykaz.Tables)
					{
						drVykaz = dtab.NewRow();
						bInsertRow = false;
						//prechadza atributy
						foreach (DataColumn dcol in dtab.Columns)
						{
							bRecordInsert = false;
							sValue = "";
							sAttrIsSboMatrix = "";
							//ziskavaj hodnoty z mapovacieho datasetu
							if (dsVykazMAP.Tables[callaza_i_sTableMAP].Select("dsTable='" + dtab.TableName + "' AND dsAttr='" + dcol.ColumnName + "'").GetLength(0) > 0)
							{
								//zisti ci by nemala byt vyplnena konstanta
								foreach (DataRow drKonstanta in dsVykazMAP.Tables[callaza_i_sTableMAP].Select("dsTable='" + dtab.TableName + "' AND dsAttr='" + dcol.ColumnName + "'"))
								{
									string sSboItem = drKonstanta[callaza_i_sColSboItem].ToString();
									string sTemplateVar = drKonstanta[callaza_i_sColTemplateValue].ToString();
									string sExtraSign = drKonstanta[callaza_i_sColExtraSign].ToString();
									string sRadioBtn = drKonstanta[callaza_i_sColRadioBtn].ToString();
									string sCheckBox = drKonstanta[callaza_i_sColCheckBox].ToString();

									//ak neobsahuje stlpec s hodnotou zaskrtnuteho check boxu
									sAttrCheckedValue = "";
									if (drKonstanta.Table.Columns.IndexOf(callaza_i_sColValueChecked) > -1)
									{
										sAttrCheckedValue = drKonstanta[callaza_i_sColValueChecked].ToString();
									}

									//ak neobsahuje stlpec s hodnotou nezaskrtnuteho check boxu
									sAttrNoCheckedValue = "";
									if (drKonstanta.Table.Columns.IndexOf(callaza_i_sColValueNoChecked) > -1)
									{
										sAttrNoCheckedValue = drKonstanta[callaza_i_sColValueNoChecked].ToString();
									}

									string sComboDescript = drKonstanta[callaza_i_sColComboDesc].ToString();
									string sNum = drKonstanta[callaza_i_sColNum].ToString();

									//ak neobsahuje stlpec s hodnotou nulovej hodnoty cisla
									sAttrNumZero = "";
									if (drKonstanta.Table.Columns.IndexOf(callaza_i_sColNumZero) > -1)
									{
										sAttrNumZero = drKonstanta[callaza_i_sColNumZero].ToString();
									}
									string sNumNoDecimals = drKonstanta[callaza_i_sColNumNoDecimal].ToString();
									string sNumNoSign = drKonstanta[callaza_i_sColNumNoSign].ToString();

									//ak neobsahuje stlpec s desatinnym oddelovacom
									sAttrDecSeparator = "";
									if (drKonstanta.Table.Columns.IndexOf(callaza_i_sColDecSeparator) > -1)
									{
										sAttrDecSeparator = drKonstanta[callaza_i_sColDecSeparator].ToString();
									}

									//ak neobsahuje stlpec s hodnotou poctu desatinnych miest
									sAttrNumberDecimalDigits = "";
									if (drKonstanta.Table.Columns.IndexOf(callaza_i_sColDecDigits) > -1)
									{
										sAttrNumberDecimalDigits = drKonstanta[callaza_i_sColDecDigits].ToString();
									}
									//ak neobsahuje stlpec s nepovolenim prazdnych stringov
									sAttrNoEmptyStr = "";
									if (drKonstanta.Table.Columns.IndexOf(callaza_i_sColNoEmptyString) > -1)
									{
										sAttrNoEmptyStr = drKonstanta[callaza_i_sColNoEmptyString].ToString();
									}

									//ak neobsahuje stlpec s typom datumu
									sAttrDate = "";
									if (drKonstanta.Table.Columns.IndexOf(callaza_i_sColDate) > -1)
									{
										sAttrDate = drKonstanta[callaza_i_sColDate].ToString();
									}
									//ak neobsahuje stlpec s nazvom stlpca v sbo matrixe
									sAttrSboColumn = "";
									if (drKonstanta.Table.Columns.IndexOf(callaza_i_sColSboColumn) > -1)
									{
										sAttrSboColumn = drKonstanta[callaza_i_sColSboColumn].ToString();
									}
									//ak existuje stlpec 'issbomatrix' s hodnotou Y, ide o matrix
									sAttrIsSboMatrix = "";
									if (drKonstanta.Table.Columns.IndexOf(callaza_i_sColIsSboMatrix) > -1)
									{
										sAttrIsSboMatrix = drKonstanta[callaza_i_sColIsSboMatrix].ToString();
									}
									#region Sablona na uverejnenie SBO_STATIC
									sSboSTATIC = "";
									if (drKonstanta.Table.Columns.IndexOf(callaza_i_sColSboSTATIC) > -1)
									{
										sSboSTATIC = drKonstanta[callaza_i_sColSboSTATIC].ToString();
									}
									#endregion

									//hodnota z formulara
									bool bRun = false;
									int iCounter = 0;
									if (sAttrIsSboMatrix != "Y")
									{
										bRun = true;
										// With the static flag the label caption is used. It takes
										// priority over the date and plain value.
										if (sSboSTATIC == "Y")
										{
											callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sSboItem].CALLAZA_p_SboStaticText.Caption;
										}
										else if (sAttrDate == "Y")//ak je hodnota ako datum
										{
											callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sSboItem].CALLAZA_p_ValueConverted;
										}
										else
										{
											callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sSboItem].CALLAZA_p_Value;
										}
									}
									else if (sAttrIsSboMatrix == "Y" && !dsMatrixShadow.Tables.Contains(sSboItem))
									{
										if (callaza_a_clsForm.CALLAZA_p_Matrixes[sSboItem].CALLAZA_m_RowsCount() > 0)
										{
											dsMatrixShadow.Tables.Add(callaza_a_clsForm.CALLAZA_p_Matrixes[sSboItem].CALLAZA_m_GetRecords());
											// The table from CALLAZA_m_GetRecords is renamed to
											// the item name so that Tables.Contains and
											// Tables[sSboItem] find it.
											dsMatrixShadow.Tables[dsMatrixShadow.Tables.Count - 1].TableName = sSboItem;
										}
										else
										{
											dsMatrixShadow.Tables.Add(sSboItem);
										}
									}
									// For a matrix mapping this loops once per stored matrix row;
									// iCounter is the row index both in the shadow table and in
									// dtab, so row N of every matrix column lands in the same
									// output row N. For a non-matrix mapping bRun makes it run
									// exactly once.
									while (bRun || (sAttrIsSboMatrix == "Y" && iCounter < dsMatrixShadow.Tables[sSboItem].Rows.Count))
									{
										if (sAttrIsSboMatrix == "Y")
										{
											// The first matrix column to reach index N creates the
											// row; later columns reuse dtab.Rows[N], so each table
											// row is filled column by column across several
											// mappings.
											if (dtab.Rows.Count < iCounter + 1)
											{
												drVykaz = dtab.NewRow();
											}
											else
											{
												drVykaz = dtab.Rows[iCounter];
											}
											bInsertRow = false;
											bRecordInsert = false;
											sValue = "";
											// sAttrSboColumn must name a column of the matrix
											// records, or the indexer throws.
											callaza_i_sValue = dsMatrixShadow.Tables[sSboItem].Rows[iCounter][sAttrSboColumn].ToString();
										}
										else
										{
											bRun = false;
										}
										//transformacia hodnoty
										//prepinac -- tato cast nepredpoklada prepinac v matrixe
										if (sRadioBtn == "Y")
										{
											DataRow[] drOption = drKonstanta.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);
											int iPoradie = 0;
											int iSelected = 0;
											if (callaza_i_sValue != "")
											{
												iSelected = int.Parse(callaza_i_sValue);
											}
											if (drOption.GetLength(0) > 0)
											{
												iPoradie = 0;
												callaza_i_sValue = "";
												//hlada v mapovacom dataset hodnoty a vyberie podla zvoleneho indexu spravnu polozku
												foreach (DataRow drOptItem in drOption)
												{
													sOption = drOptItem[callaza_i_sColOutValue].ToString();
													iPoradie++;
													if (iSelected == iPoradie)
													{
														callaza_i_sValue = sOption;
														break;
													}
												}
											}
										}
										//checkbox
										else if (sCheckBox == "Y")
										{
											//ak je urcena pravidla pre checkbox je zaskrtnuty alebo nezaskrtnuty
											if (sAttrCheckedValue != "" || sAttrNoCheckedValue != "")
											{
												if (callaza_i_sValue == "Y") //pouzivatel zvolil check
												{
													callaza_i_sValue = sAttrCheckedValue;
												}
												else
												{
													callaza_i_sValue = sAttrNoCheckedValue;
												}
											}
											else if (sNum == "Y")
											{
												if (callaza_i_sValue == "Y") //pouzivatel zvolil check
												{
													callaza_i_sValue = "1";
												}
												else
												{
													callaza_i_sValue = "0";
												}
											}
											else if (callaza_i_sValue != "Y")//pouzivatel nezvolil check
											{
												callaza_i_sValue = "";
											}
										}
										//cislo
										else if (sNum == "Y")
										{
											if (callaza_i_sValue != "")
											{
												callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);
												callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

												//test na 0.00
												if (callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue) == Decimal.Zero)
												{
													// Unlike the first method, a zero amount follows the
													// zero flag here: "0" is written when the flag is
													// "Y", otherwise an empty string.
													if (sAttrNumZero != "Y")
													{
														callaza_i_sValue = "";
													}
													else
													{
														callaza_i_sValue = "0";
													}
												}
												else
												{
													//odstranenie desatinnych miest
													if (sNumNoDecimals == "Y")
													{
														callaza_i_sValue = callaza_i_sValue.Split('.')[0];
													}
													else
													{
														//hodnota desatinnych miest nastavena v mape
														if (sAttrNumberDecimalDigits != "")
														{
															int iDigits = int.Parse(sAttrNumberDecimalDigits);
															int iLength = callaza_i_sValue.Length;
															int iDotIndex = callaza_i_sValue.IndexOf(".");

															//ak su uz cisla za bodkou viac, kratit
															if (iDotIndex > -1 && (iLength - iDotIndex) > iDigits)
															{
																callaza_i_sValue = callaza_i_sValue.Substring(0, iDotIndex + iDigits + 1);
															}
															//ak je nastavena bodka, doplnit o nuly
															else if (iDotIndex > -1)
															{
																//dopocita to rsty
																callaza_i_sValue = callaza_i_sValue + "".PadRight(iDigits - (iLength - iDotIndex - 1), '0');
															}
															else
															{
																callaza_i_sValue = callaza_i_sValue + "." + "".PadRight(iDigits, '0');
															}
														}

														//desatinny oddelovac nastaveny v mape
														if (sAttrDecSeparator != "")
														{
															callaza_i_sValue = callaza_i_sValue.Replace(".", sAttrDecSeparator);
														}
														else
														{
															callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
														}
													}
													if (sNumNoSign == "Y")
													{
														callaza_i_sValue = callaza_i_sValue.Replace("-", "");
													}
												}
											}
											else if (sAttrNumZero != "Y")
											{
												callaza_i_sValue = "";
											}
											else
											{
												callaza_i_sValue = "0";
											}
										}
										//popis z combo boxu
										else if (sComboDescript == "Y")
										{
											callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sSboItem].CALLAZA_p_ComboDescription;
										}
										//datum
										else if (sAttrDate == "Y" && callaza_i_sValue != "")
										{
											DateTime oDate = callaza_i_clsBussiness.CALLAZA_m_ConvertDateSqlToDateTime(callaza_i_sValue);
											callaza_i_sValue = oDate.ToString("d", oCultureDE);    //de-DE sem nastavit v ramci datumu ValueConverted
										}

										//skontroluje ci hodnota cisla je nastavena ak nie nevapise polozku
										if (sCheckBox == "Y" || sNum != "Y" || callaza_i_sValue != "")
										{
											bRecordInsert = true;
											sValue += ((sValue == "" ? "" : " ") + callaza_i_sValue);
										}
										// Matrix values are stored per row inside the loop.
										// Non-matrix values are stored after the loop, below.
										if (sAttrIsSboMatrix == "Y")
										{
											//test vynechania prazdneho stringu
											if (sAttrNoEmptyStr == "Y" && sValue == "")
											{
												bRecordInsert = false;
											}

											if (bRecordInsert)
											{
												bInsertRow = true;
												// toto pre vypisanie do klasickeho XML suboru
												drVykaz[dcol.ColumnName] = sValue;
											}
											//pridavam riadok do tab
											//ak bolo nejake vyplnene pole vlozi riadok do tabulky, ktory sa zapise do ESKASA adresaru
											if (bInsertRow || callaza_a_bNullRow)
											{
												// The row is added only when it is new. A reused row
												// is already in dtab, and adding it twice would
												// throw.
												if (dtab.Rows.Count < iCounter + 1)
												{
													dtab.Rows.Add(drVykaz);
													foreach (DataRelation drRel in dtab.ParentRelations)
													{
														if (dtab.TableName == drRel.ChildTable.TableName)
														{
															int iChild = dtab.Rows.Count - 1;
															string sParent = drRel.ParentTable.TableName;
															int iParent = callaza_a_dsVykaz.Tables[sParent].Rows.Count - 1;
															if (iParent == -1)
															{
																callaza_a_dsVykaz.Tables[sParent].Rows.Add(callaza_a_dsVykaz.Tables[sParent].NewRow());
																iParent++;
															}

															dtab.Rows[iChild].SetParentRow(callaza_a_dsVykaz.Tables[sParent].Rows[iParent]);
														}
													}
												}
												// Reset per matrix row, so an empty next row is
												// added only when callaza_a_bNullRow is set.
												bInsertRow = false;
											}
										}
										iCounter++;
									}
								}
							}
							//nastavovanie konstant a statickeho textu. kontroluju sa zaznamy v tabulke konstant
							else if (callaza_a_dtKonstanty != null)
							{
								foreach (DataRow drConstRow in callaza_a_dtKonstanty.Select("Tabulka='" + dtab.TableName + "' AND Stlpec='" + dcol.ColumnName + "'"))
								{
									bRecordInsert = true;
									sValue += ((sValue == "" ? "" : " ") + drConstRow["Hodnota"].ToString());
								}
							}
							//pridam riadok do tab
							//ak bolo nejake vyplnene pole vlozi riadok do tabulky, ktory sa zapise do ESKASA adresaru
							if (sAttrIsSboMatrix != "Y")
							{
								//test vynechania prazdneho stringu
								if (sAttrNoEmptyStr == "Y" && sValue == "")
								{
									bRecordInsert = false;
								}

								if (bRecordInsert)
								{
									bInsertRow = true;
									// toto pre vypisanie do klasickeho XML suboru
									drVykaz[dcol.ColumnName] = sValue;
								}
							}
						}
						//ak bolo nejake vyplnene pole vlozi riadok do tabulky, ktory sa zapise do ESKASA adresaru
						if ((bInsertRow || callaza_a_bNullRow) && sAttrIsSboMatrix != "Y" && drVykaz.RowState == DataRowState.Detached)
						{
							dtab.Rows.Add(drVykaz);
							foreach (DataRelation drRel in dtab.ParentRelations)
							{
								if (dtab.TableName == drRel.ChildTable.TableName)
								{
									int iChild = dtab.Rows.Count - 1;
									string sParent = drRel.ParentTable.TableName;
									int iParent = callaza_a_dsVykaz.Tables[sParent].Rows.Count - 1;
									if (iParent == -1)
									{
										callaza_a_dsVykaz.Tables[sParent].Rows.Add(callaza_a_dsVykaz.Tables[sParent].NewRow());
										iParent++;
									}

									dtab.Rows[iChild].SetParentRow(callaza_a_dsVykaz.Tables[sParent].Rows[iParent]);
								}
							}
						}
					}

					//nastavenie naspat AllowDBNull
					// A column that still holds a null in some row of its table stays relaxed,
					// as setting it back would throw.
					for (int i = 0; i < ArrColAllowNull.Count; i++)
					{
						if (callaza_a_dsVykaz.Tables[ArrAllowNull[i].ToString()].Select("[" + ArrColAllowNull[i].ToString() + "] IS NULL").Length == 0)
						{
							callaza_a_dsVykaz.Tables[ArrAllowNull[i].ToString()].Columns[ArrColAllowNull[i].ToString()].AllowDBNull = false;
						}
					}

					//generovanie noveho nazvu
					callaza_i_sOutputFileName = callaza_i_sOutputFileName + (!string.IsNullOrEmpty(callaza_a_sCondValue) ? "_" + callaza_a_sCondValue : "") + "_" + CALLAZA_m_GetDateExtension(DateTime.Now);

					string sNewFilePath = callaza_i_clsBussiness.CALLAZA_m_SetFile(callaza_i_sOutputDirPath, callaza_i_sOutputFileName, "xml");

					if (sNewFilePath != "")
					{
						callaza_i_sOutputDirPath = sNewFilePath.Substring(0, sNewFilePath.LastIndexOfAny(new[] { '\\', '/' }) + 1);
						callaza_i_sOutputFileName = sNewFilePath.Replace(callaza_i_sOutputDirPath, "");

						XmlWriterSettings xRWSettings = new XmlWriterSettings();
						xRWSettings.Indent = true;
						if (callaza_i_Encoding != null)
						{
							xRWSettings.Encoding = callaza_i_Encoding;
						}
						else
						{
							xRWSettings.Encoding = callaza_i_EncodingDefault;
						}
						using (XmlWriter xWriter = XmlWriter.Create(sNewFilePath, xRWSettings))
						{
							callaza_a_dsVykaz.WriteXml(xWriter);
						}

						if (callaza_i_Encoding != null)
						{
							callaza_i_sTemplateString = CALLAZA_m_GetTemplateString(callaza_i_sOutputFileName, callaza_i_sOutputDirPath, callaza_TypVykazu.xml, callaza_i_Encoding, true);
						}
						else
						{
							callaza_i_sTemplateString = CALLAZA_m_GetTemplateString(callaza_i_sOutputFileName, callaza_i_sOutputDirPath, callaza_TypVykazu.xml, callaza_i_EncodingDefault, true);
						}

						//odstrani z xml sablony tag, do ktoreho vkladame nase tabulky XML
						callaza_i_sTemplateString = callaza_i_sTemplateString.Replace("<" + callaza_a_dsVykaz.DataSetName + ">", "");
						// Same unwrapping as in the first method: the > 0 test leaves a tag at
						// position 0 in place, and Replace removes every copy of the cut text.
						if (callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName) > 0)
						{
							callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(callaza_i_sTemplateString.Substring(callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName), callaza_i_sTemplateString.IndexOf(">", callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName)) - callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName) + 1), "");
						}
						callaza_i_sTemplateString = callaza_i_sTemplateString.Replace("</" + callaza_a_dsVykaz.DataSetName + ">", "");
						callaza_i_sTemplateString = callaza_i_sTemplateString.Replace("<" + callaza_a_dsVykaz.DataSetName + "/>", "");

						if (callaza_i_Encoding != null)
						{
							CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, sNewFilePath, callaza_i_Encoding);
						}
						else
						{
							CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, sNewFilePath, callaza_i_EncodingDefault);
						}
					}
				}
				else
				{
					callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(@"Adresár " + callaza_i_sOutputDirPath + @" neexistuje!", 1, "", "", "");
				}

				return;
			}
			catch (Exception ex)
			{
				// The message names the first method even though the error comes from this one.
				throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujXMLFromDataSet :: " + ex.Message);
			}
			finally
			{
				//Uvolni objekt
				if (dsVykazMAP != null) { dsVykazMAP.Dispose(); }
			}
		}
		#endregion
	}
}
