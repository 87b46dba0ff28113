/*
 * Fills the items, matrices and grids of an SAP Business One form with values from an XML data
 * file, using a per-template XML map that names, for each form item, the source table, column and
 * row. CALLAZA_m_LoadVykaz2x first sets plain items from map rows not marked as grid or matrix. It
 * then makes a second pass that copies table rows into the matrices and grid data tables. All
 * errors end in a message box instead of propagating, and both DataSets are disposed at the end.
 * The CALLAZA_m_GenerujVykaz overloads only fill in default arguments and forward down a chain of
 * overloads, adding a prefix to any exception message.
 */
using System;
using System.Data;
using System.Collections;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using System.IO.Compression;
using CrystalDecisions.CrystalReports.Engine;
using System.Windows.Forms;

namespace CALLAZA.LEGVYKAZY
{
	public partial class CALLAZA_Vykazy
	{
		/// <summary>
		/// Reads both files into DataSets and checks that the data file matches the expected
		/// namespace or table. It then walks the map rows, and each map row gives the value for one
		/// form item. The form should already have every item, matrix and data table named in the
		/// map, because each is looked up by name from the map values.
		/// </summary>
		public void CALLAZA_m_LoadVykaz2x(CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sFileNamePathXml, string callaza_a_sNamespace, string callaza_a_sTableName)
		{
            System.Data.DataSet callaza_l_DataSetXml = null, callaza_l_DataSetMAP = null;
            DataRow[] rows = null;

			try
			{
				//nacitaj data zo suboru XML
                callaza_l_DataSetXml = new System.Data.DataSet();
                // ReadXml infers tables from nested elements and adds relations and "<parent>_Id"
                // key columns, which the parent-relation lookups further down rely on.
                callaza_l_DataSetXml.ReadXml(callaza_a_sFileNamePathXml);
				
				//nacitaj map s parametrami
                callaza_l_DataSetMAP = new System.Data.DataSet();
				// The map path is the add-on templates directory, the template name and the map
				// extension joined with no separator, so the directory path must end with its
				// separator.
				callaza_l_DataSetMAP.ReadXml(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath + callaza_a_sTemplateName + callaza_i_sMapExtension);
				
				// && binds tighter than ||, so either a non-empty namespace found in the data
				// file's namespace or a non-empty table name present in the data is enough. The !=
				// "" checks matter because IndexOf("") returns 0 and would otherwise accept any
				// file.
				if (callaza_l_DataSetXml.Namespace.IndexOf(callaza_a_sNamespace) != -1 && callaza_a_sNamespace != "" || callaza_l_DataSetXml.Tables.Contains(callaza_a_sTableName) && callaza_a_sTableName != "")
				{
					string callaza_l_sItem = "";
					
					object callaza_l_objValue = null;

					//parametre
					string callaza_l_sTable = "", callaza_l_sColumn = "", callaza_l_sMapType = "", callaza_l_sOutValue = "", callaza_l_sOutItem = "", callaza_l_sTableParentRelation = "";
					// "-1" means no particular row was asked for. The first row, or the first
					// child row, is then used.
					string callaza_l_sOutRowId = "-1";
					int callaza_l_nColumn = -1;
					bool callaza_l_bRadioB = false;
					bool callaza_l_bGetDate = false;
					bool callaza_l_bFullDateFormatAccepted = false;
					string callaza_l_sDateFormat = "";

					bool callaza_l_bNoLoadNull = false;

					bool callaza_l_bCharAfter = false;
					bool callaza_l_bCharFunction = false;
					string callaza_l_sCharFunction = "";
					int callaza_l_nCharStartAfter = -1;

					//pomocne premenne
					bool callaza_l_bIsRadioB = callaza_l_DataSetMAP.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColRadioBtn);
					bool callaza_l_bIsDate = callaza_l_DataSetMAP.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColDate);
					bool callaza_l_bIsFullDateFormat = callaza_l_DataSetMAP.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColFormat);
					bool callaza_l_bIsNoLoadNull = callaza_l_DataSetMAP.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColNoLoad);
					bool callaza_l_bIsCharAfter = callaza_l_DataSetMAP.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColStartChar);
					bool callaza_l_bIsTableParentRelation = callaza_l_DataSetMAP.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColParentRelation);
					bool callaza_l_bIsRowId = callaza_l_DataSetMAP.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColRowId);
					bool callaza_l_bIsSboGrid = callaza_l_DataSetMAP.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColIsSboGrid);
					bool callaza_l_bIsSboMatrix = callaza_l_DataSetMAP.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColIsSboMatrix);
                    bool callaza_l_bIsCharFunction = callaza_l_DataSetMAP.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColCharForFunction);
					int callaza_l_nNrOutRow = -1;

                    string callaza_l_sMatrixSelFilter = "";

					//pre filter
					callaza_l_sMatrixSelFilter = (callaza_l_bIsSboGrid ? "ISNULL(" + callaza_i_sColIsSboGrid + ",'')<>'Y' AND " : "");
					callaza_l_sMatrixSelFilter = callaza_l_sMatrixSelFilter + (callaza_l_bIsSboMatrix ? "ISNULL(" + callaza_i_sColIsSboMatrix + ",'')<>'Y' AND " : "");

					foreach (DataRow callaza_l_rowMAP in callaza_l_DataSetMAP.Tables[callaza_i_sTableMAP].Select(callaza_l_sMatrixSelFilter + "ISNULL(dsTable,'')<>''"))
					{
						callaza_l_sItem = callaza_l_rowMAP[callaza_i_sColSboItem].ToString();
						callaza_l_bNoLoadNull = false;
						
						if (callaza_l_bIsNoLoadNull)
						{
							// With NoLoad set to "Y", the item is cleared instead of loaded (see
							// the else branch at the end of this loop).
							if (callaza_l_rowMAP[callaza_i_sColNoLoad].ToString() == "Y")
							{
								callaza_l_bNoLoadNull = true;
							}
						}
						
						if (!callaza_l_bNoLoadNull)
						{
							callaza_l_bCharAfter = false;
							callaza_l_nCharStartAfter = -1;
							if (callaza_l_bIsCharAfter)
							{
								if (callaza_l_rowMAP[callaza_i_sColStartChar].ToString() != "")
								{
									callaza_l_bCharAfter = true;
									// A startChar value is a 1-based position. It is only used
									// when it is greater than 0.
									callaza_l_nCharStartAfter = callaza_i_clsBussiness.CALLAZA_m_ParseInt(callaza_l_rowMAP[callaza_i_sColStartChar].ToString());
								}
							}
                            //kontrola na CharForFunction S = SUBSTRING
                            callaza_l_bCharFunction = false;
                            callaza_l_sCharFunction = "";
                            if (callaza_l_bIsCharFunction)
                            {
                                if (callaza_l_rowMAP[callaza_i_sColCharForFunction].ToString() != "")
                                {
                                    callaza_l_bCharFunction = true;
                                    callaza_l_sCharFunction = callaza_l_rowMAP[callaza_i_sColCharForFunction].ToString(); 
                                }
                            }
							callaza_l_bRadioB = false;
							if (callaza_l_bIsRadioB)
							{
								if (callaza_l_rowMAP[callaza_i_sColRadioBtn].ToString() == "Y")
								{
									callaza_l_bRadioB = true;
								}
							}
							
							callaza_l_sTable = callaza_l_rowMAP[callaza_i_sColTable].ToString();
							callaza_l_sColumn = callaza_l_rowMAP[callaza_i_sColAttr].ToString();
							try
							{
								// A numeric attribute is used as a column index and any other text
								// as a column name. For example, "2" reads the third column. A
								// column whose name is all digits is therefore always read by
								// position.
								callaza_l_nColumn = System.Int32.Parse(callaza_l_sColumn);
							}
							catch (Exception)
							{
								callaza_l_nColumn =-1;
							}
							
							//hladame ROW z parent tabulky
							callaza_l_sTableParentRelation = "";
							if (callaza_l_bIsTableParentRelation)
							{
								callaza_l_sTableParentRelation = callaza_l_rowMAP[callaza_i_sColParentRelation].ToString();
							}
							
							callaza_l_sOutRowId = "-1";
							if (callaza_l_bIsRowId)
							{
								callaza_l_sOutRowId = callaza_l_rowMAP[callaza_i_sColRowId].ToString();
								// An empty rowId cell is treated like a missing column, meaning
								// that no specific row was asked for.
								callaza_l_sOutRowId = (callaza_l_sOutRowId == "" ? "-1" : callaza_l_sOutRowId);
							}

							// When the table or column is absent from the data file, the item is
							// neither set nor cleared, so it keeps whatever value it had.
							if (callaza_l_DataSetXml.Tables.Contains(callaza_l_sTable) && (callaza_l_DataSetXml.Tables[callaza_l_sTable].Columns.Contains(callaza_l_sColumn) || callaza_l_nColumn >- 1))
							{
								//////// start: test na tabulku parent (*** *** *** *** *** *** ***)
								if (callaza_l_sTableParentRelation != "")
								{
									// Starting from "" means that if no child row matches the
									// requested rowId, the item is cleared.
									callaza_l_nNrOutRow = -1;
									callaza_l_objValue = "";
									foreach (DataRow callaza_l_row in callaza_l_DataSetXml.Tables[callaza_l_sTable].Rows)
									{
										// Only rows that have a parent through the named relation
										// are counted. callaza_l_nNrOutRow is therefore the
										// position among those child rows, not in the whole table.
										// With rowId 2, the third row that has a parent is taken.
										if (callaza_l_row.GetParentRows(callaza_l_sTableParentRelation).Length != 0)
										{
											callaza_l_nNrOutRow = callaza_l_nNrOutRow + 1;
											// The rowId is parsed again on every row. A
											// non-numeric rowId throws, and the outer catch then
											// ends the whole load.
											if (System.Int32.Parse(callaza_l_sOutRowId) > -1)
											{
												if (callaza_l_nNrOutRow != System.Int32.Parse(callaza_l_sOutRowId))
												{
													continue;
												}
												if (callaza_l_nColumn >- 1)
												{
													callaza_l_objValue = callaza_l_row[callaza_l_nColumn].ToString();
													break;
												}
												else
												{
													callaza_l_objValue = callaza_l_row[callaza_l_sColumn].ToString();
													break;
												}
											}
											else
											{
												if (callaza_l_nColumn >- 1)
												{
													callaza_l_objValue = callaza_l_row[callaza_l_nColumn].ToString();
													break;
												}
												else
												{
													callaza_l_objValue = callaza_l_row[callaza_l_sColumn].ToString();
													break;
												}
											}
										}
									}
									
								
								}
								else
								{
									// Without a parent relation, rowId indexes the whole table. An
									// index past the last row throws into the outer catch.
									if (System.Int32.Parse(callaza_l_sOutRowId) > -1)
									{
										if (callaza_l_nColumn >- 1)
										{
											callaza_l_objValue = callaza_l_DataSetXml.Tables[callaza_l_sTable].Rows[System.Int32.Parse(callaza_l_sOutRowId)][callaza_l_nColumn].ToString();
										}
										else
										{
											callaza_l_objValue = callaza_l_DataSetXml.Tables[callaza_l_sTable].Rows[System.Int32.Parse(callaza_l_sOutRowId)][callaza_l_sColumn].ToString();
										}
									}
									else
									{
										if (callaza_l_nColumn >- 1)
										{
											// With no rowId, the first row is read, so an empty
											// table also throws into the outer catch.
											callaza_l_objValue = callaza_l_DataSetXml.Tables[callaza_l_sTable].Rows[0][callaza_l_nColumn].ToString();
										}
										else
										{
											callaza_l_objValue = callaza_l_DataSetXml.Tables[callaza_l_sTable].Rows[0][callaza_l_sColumn].ToString();
										}
									}
								}
								//////// end
								
								
								if (!string.IsNullOrEmpty(callaza_l_objValue.ToString()))
								{
									//radiobtn
									if (callaza_l_bRadioB)
									{
										// The option rows are found through the relation ReadXml
										// names "<parent>_<child>" between the map table and the
										// option table.
										DataRow[] callaza_l_rowsOPT = callaza_l_rowMAP.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);
										int callaza_l_nCyklusOPT = 0;
										if (callaza_l_rowsOPT.GetLength(0) > 0)
										{
											callaza_l_nCyklusOPT = 0;
											// The instance field callaza_i_sValue is emptied here.
											// Only the local value is written to the form.
											callaza_i_sValue = "";
											foreach(DataRow callaza_l_rowOPT in callaza_l_rowsOPT)
											{
												callaza_l_sOutValue = callaza_l_rowOPT[callaza_i_sColOutValue].ToString();
												callaza_l_nCyklusOPT = callaza_l_nCyklusOPT + 1;
												if (callaza_l_objValue.ToString() == callaza_l_sOutValue)
												{
													// The value becomes the 1-based position of the
													// matching option. For example, options "A","B","C"
													// and data "B" give 2. If nothing matches, the
													// original text is kept.
													callaza_l_objValue = callaza_l_nCyklusOPT;
													break;
												}
											}
										}
									}
									else if (callaza_l_bCharAfter && callaza_l_nCharStartAfter > 0)
									{
										//ak nie je nastavena charForFunction = S (SUBSTRING) alebo ak je nastavena na S tak nerob nic
										if (!callaza_l_bCharFunction || (callaza_l_bCharFunction && callaza_l_sCharFunction != "S"))
										{
											// With startChar 3, "SK1234" becomes Substring(2) =
											// "1234". A start past the end of the text throws into
											// the outer catch. When charForFunction is "S", the
											// text is kept unchanged.
											callaza_l_objValue = callaza_l_objValue.ToString().Substring(callaza_l_nCharStartAfter - 1);
										}
									}
									
									// The item is looked up by its map name, so a name missing
									// from the form fails here.
									callaza_a_clsForm.CALLAZA_p_Items[callaza_l_sItem].CALLAZA_p_Value = callaza_l_objValue.ToString();
								}
								else
								{
									// An empty source value clears the item rather than leaving
									// the old value.
									callaza_a_clsForm.CALLAZA_p_Items[callaza_l_sItem].CALLAZA_p_Value = "";
								}
							}
						}
						else
						{
							// Items marked NoLoad are always cleared, whatever the data file
							// holds.
							callaza_a_clsForm.CALLAZA_p_Items[callaza_l_sItem].CALLAZA_p_Value = "";
						}
					}
							
					
					// zisti, ktore polozky sd tvaria tabulku
					if (callaza_l_bIsSboGrid | callaza_l_bIsSboMatrix)
					{
						Hashtable callaza_l_htGridMatrix = new Hashtable();
						
						callaza_l_nNrOutRow = 0;
						callaza_l_sMatrixSelFilter = (callaza_l_bIsSboGrid ? callaza_i_sColIsSboGrid + "='Y'" : "");
						// With both columns present, the filter reads "<grid>='Y' OR
						// <matrix>='Y'". It is wrapped in parentheses below so that the AND
						// applies to both parts.
						callaza_l_sMatrixSelFilter = callaza_l_sMatrixSelFilter + (callaza_l_bIsSboMatrix ? (callaza_l_sMatrixSelFilter.Length > 0 ? " OR " : "") + callaza_i_sColIsSboMatrix + "='Y'" : "");

						foreach (DataRow callaza_l_rowMAP in callaza_l_DataSetMAP.Tables[callaza_i_sTableMAP].Select("(" + callaza_l_sMatrixSelFilter + ") AND ISNULL(dsTable,'')<>''"))
						{
							callaza_l_sItem = callaza_l_rowMAP[callaza_i_sColSboItem].ToString();
							// Each item is stored once, and the first map row seen decides whether
							// it is treated as a grid ("G") or a matrix ("M").
							if (!callaza_l_htGridMatrix.ContainsKey(callaza_l_sItem))
							{
								if (callaza_l_bIsSboGrid)
								{
									// When the grid column exists, any row not flagged as a grid
									// counts as a matrix.
									callaza_l_htGridMatrix.Add(callaza_l_sItem, callaza_l_rowMAP[callaza_i_sColIsSboGrid].ToString() == "Y" ? "G" : "M");
								}
								else
								{
									callaza_l_htGridMatrix.Add(callaza_l_sItem, "M");
								}
							}
						}
						
						SAPbouiCOM.DataTable callaza_l_dtGrid = null;
						CALLAZA_Matrix callaza_l_clsMatrix = null;
						
						// Hashtable enumeration order is not defined, so grids and matrices may be
						// filled in any order.
						foreach (DictionaryEntry callaza_l_dentry in callaza_l_htGridMatrix)
						{
							callaza_l_sItem = callaza_l_dentry.Key.ToString();
							if (callaza_l_dentry.Value.ToString() == "M")
							{
								callaza_l_clsMatrix = callaza_a_clsForm.CALLAZA_p_Matrixes[callaza_l_sItem];
                            }

							// The filter uses the literal column name sboItem, so it takes every
							// map row for the item, including rows with an empty dsTable.
							foreach (DataRow callaza_l_rowMAP in callaza_l_DataSetMAP.Tables[callaza_i_sTableMAP].Select("sboItem='" + callaza_l_sItem + "'"))
							{
								callaza_l_sTable = callaza_l_rowMAP[callaza_i_sColTable].ToString();

								if (callaza_l_dentry.Value.ToString() == "G")
								{
									// The grid's data table has the same name as the source table.
									// It is cleared and its row counter reset for each map row of
									// the item, so the last map row processed decides the final
									// contents.
									callaza_l_dtGrid = callaza_a_clsForm.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sTable);
									callaza_l_dtGrid.Rows.Clear();
									callaza_l_nNrOutRow = 0;
								}

								if (callaza_l_DataSetXml.Tables.Contains(callaza_l_sTable))
								{
									if (callaza_l_rowMAP.Table.Columns.Contains(callaza_i_sColTableP))
									{
                                        callaza_l_sTableParentRelation = callaza_l_rowMAP[callaza_i_sColTableP].ToString();
                                    }
                                    else
                                    {
                                        callaza_l_sTableParentRelation = "";
                                    }

									rows = null;
									if (callaza_l_sTableParentRelation != "")
									{
										// The selection keeps only rows linked to a parent through
										// the "<relation>_Id" key column that ReadXml generates.
										rows = callaza_l_DataSetXml.Tables[callaza_l_sTable].Select(callaza_l_sTableParentRelation + "_Id is not null");
									}
									else
									{
										// "''=''" is always true, so this selects every row of the
										// table.
										rows = callaza_l_DataSetXml.Tables[callaza_l_sTable].Select("''=''");
									}

									foreach(DataRow row in rows)
									{
										if (callaza_l_dentry.Value.ToString() == "G")
										{
											// One new grid row is added per XML row before its
											// cells are set, so callaza_l_nNrOutRow indexes the
											// row just added.
											callaza_l_dtGrid.Rows.Add(1);
										}

										//polozky na predvytvorene riadky v matici
										foreach (DataRow callaza_l_rowMAP1 in callaza_l_DataSetMAP.Tables[callaza_i_sTableMAP].Select("dsTable='" + callaza_l_sTable + "' and sboItem='" + callaza_l_sItem + "'"))
										{
											callaza_l_bGetDate = false;
											if (callaza_l_bIsDate && callaza_l_rowMAP1[callaza_i_sColDate].ToString() == "Y")
											{
												callaza_l_bGetDate = true;
											}
											callaza_l_bFullDateFormatAccepted = false;
											callaza_l_sDateFormat = "";
											// A custom date format is used only when the date flag
											// is "Y" and the format cell is not empty.
											if (callaza_l_bIsFullDateFormat & callaza_l_bGetDate && callaza_l_rowMAP1[callaza_i_sColFormat].ToString() != "")
											{
												callaza_l_bFullDateFormatAccepted = true;
												callaza_l_sDateFormat = callaza_l_rowMAP1[callaza_i_sColFormat].ToString();
											}

											callaza_l_sColumn = callaza_l_rowMAP1[callaza_i_sColAttr].ToString();
											try
											{
												callaza_l_nColumn = System.Int32.Parse(callaza_l_sColumn);
											}
											catch (Exception)
											{
												callaza_l_nColumn = -1;
											}
											
											// sboColumn names the target column. sboRow is the
											// fixed matrix row, used only for matrices.
											callaza_l_sOutItem = callaza_l_rowMAP1[callaza_i_sColSboColumn].ToString();
											callaza_l_sOutRowId = callaza_l_rowMAP1[callaza_i_sColSboRow].ToString();

											// A map row whose column is not in this table writes
											// nothing, so that cell keeps its value.
											if (row.Table.Columns.Contains(callaza_l_sColumn) || callaza_l_nColumn > -1)
											{
												if (callaza_l_nColumn > -1)
												{
													callaza_l_objValue = row[callaza_l_nColumn];
												}
												else
												{
													callaza_l_objValue = row[callaza_l_sColumn];
												}
												
												if (!string.IsNullOrEmpty(callaza_l_objValue.ToString()))
												{
													if (callaza_l_bGetDate)
													{
														if (callaza_l_bFullDateFormatAccepted)
														{
															// The parsed date replaces the raw text. Empty
															// values skip parsing and are written as they are.
															callaza_l_objValue = callaza_i_clsBussiness.CALLAZA_m_ParseDateTime(callaza_l_objValue.ToString(), callaza_l_sDateFormat);
														}
														else
														{
															callaza_l_objValue = callaza_i_clsBussiness.CALLAZA_m_ParseDateTime(callaza_l_objValue.ToString());
														}
													}
												}
								
												callaza_l_sMapType = callaza_l_dentry.Value.ToString();
												if (callaza_l_sMapType == "M")
												{
													// Each matrix value goes to the pre-created row
													// named by sboRow, not to a row following the XML
													// row. With several XML rows, later ones write to
													// the same cells.
													callaza_l_clsMatrix.CALLAZA_m_SetCellValue(callaza_l_sOutItem, System.Int32.Parse(callaza_l_sOutRowId), callaza_l_objValue.ToString());
												}
												else
												{
													// Grid cells get the value object itself, so a
													// parsed date is written as a date rather than as
													// text.
													callaza_l_dtGrid.SetValue(callaza_l_sOutItem, callaza_l_nNrOutRow, callaza_l_objValue);
												}
											}
										}
										// The counter moves forward once per XML row, in step with
										// the grid row added for that XML row.
										callaza_l_nNrOutRow = callaza_l_nNrOutRow + 1;
									}
									
								}
							}
						}
						
					}
				}
				else
				{
					// The form is unfrozen first, so the message box is not shown over a frozen
					// form.
					callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadVykaz_03");
					// The localized error text is looked up under the key
					// "CALLAZA_m_LoadVykaz_03", and the expected namespace is appended to it.
					callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_a_sNamespace + "!");
				}


				return;
			}
			catch (Exception ex)
			{
				// Exceptions are shown to the user and not rethrown, so callers cannot tell that
				// the load failed.
				callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
				callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("LoadVykaz2 :: " + ex.Message);
				return;
			}
			finally
			{
				if (callaza_l_DataSetXml != null)
				{
					// Disposing in finally releases both DataSets on success, on the mismatch
					// branch and after any error.
					callaza_l_DataSetXml.Dispose();
				}
				
				if (callaza_l_DataSetMAP != null)
				{
					callaza_l_DataSetMAP.Dispose();
				}
				
			}
		}

		/// <summary>
		/// Uses an empty TVJ and true for the two boolean arguments that follow it.
		/// </summary>
		public void CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu callaza_a_eTypVykazu, CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir)
		{
			try
			{
				CALLAZA_m_GenerujVykaz(callaza_a_eTypVykazu, callaza_a_clsForm, callaza_a_sTemplateName, callaza_a_sTemplateDir, callaza_a_sOutputDir, "", true, true);
			}
			catch (Exception ex)
			{
				// Each wrapper in the chain adds this prefix, so a failure reaching a caller of
				// this overload carries the prefix at least twice.
				throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujVykaz :: " + ex.Message);
			}
		}
		
		public void CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu callaza_a_eTypVykazu, CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, string callaza_a_sTVJ)
		{
			try
			{
				// Passes the given TVJ and true for both following booleans.
				CALLAZA_m_GenerujVykaz(callaza_a_eTypVykazu, callaza_a_clsForm, callaza_a_sTemplateName, callaza_a_sTemplateDir, callaza_a_sOutputDir, callaza_a_sTVJ, true, true);
			}
			catch (Exception ex)
			{
				throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujVykaz :: " + ex.Message);
			}
		}
		
		public void CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu callaza_a_eTypVykazu, CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, string callaza_a_sTVJ, bool callaza_a_bPrepareDiacritical)
		{
			try
			{
				// Only the last boolean defaults, to true.
				CALLAZA_m_GenerujVykaz(callaza_a_eTypVykazu, callaza_a_clsForm, callaza_a_sTemplateName, callaza_a_sTemplateDir, callaza_a_sOutputDir, callaza_a_sTVJ, callaza_a_bPrepareDiacritical, true);
			}
			catch (Exception ex)
			{
				throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujVykaz :: " + ex.Message);
			}
		}
		
		public void CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu callaza_a_eTypVykazu, CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, string callaza_a_sTVJ, bool callaza_a_bPrepareDiacritical, bool callaza_a_sNewThread)
		{
			try
			{
				// Forwards to the nine-argument overload with false as the final argument.
				CALLAZA_m_GenerujVykaz(callaza_a_eTypVykazu, callaza_a_clsForm, callaza_a_sTemplateName, callaza_a_sTemplateDir, callaza_a_sOutputDir, callaza_a_sTVJ, callaza_a_bPrepareDiacritical, callaza_a_sNewThread, false);
			}
			catch (Exception ex)
			{
				throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujVykaz :: " + ex.Message);
			}
		}
	}
}
