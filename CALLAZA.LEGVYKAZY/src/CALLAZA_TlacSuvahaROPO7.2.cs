/*
 * Builds a balance-sheet PDF by creating a DataSet from an XSD schema, filling it from a row of
 * figures, a hashtable of first-page fields and a table of descriptions, then rendering it with a
 * report file chosen by the template name. The template and rounding setters must be called before
 * printing: the template names the report file and selects where the email value comes from, and
 * the rounding flag controls both the truncation of figures and a formula passed to the report.
 */
using System;
using System.Data;
using System.Collections;
using CALLAZA.Base;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.LEGVYKAZY
{
	public class CALLAZA_TlacSuvahaROPO7
	{
		private CALLAZA_Bussiness callaza_i_clsBusiness;
		private string callaza_i_sErrMsg = string.Empty;
		/// <summary>
		/// The report path is "CALLAZA_" plus this value plus the report extension, so if it is
		/// left empty the path becomes "CALLAZA_" plus the extension.
		/// </summary>
		private string callaza_i_sTemplateSuvaha = "";
		private bool callaza_i_bZaokruhlovanie = true;


		/// <summary>
		/// Constructor of class
		/// </summary>
		/// <param name="callaza_a_clsBusiness">obcasti a objekty biznis vrstvy</param>
		public CALLAZA_TlacSuvahaROPO7(CALLAZA_Bussiness callaza_a_clsBusiness)
		{
			callaza_i_clsBusiness = callaza_a_clsBusiness;
		}


		/// <summary>
		/// Podnikove zalezitosti a objekty
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get { return callaza_i_clsBusiness; }
		}


		public string CALLAZA_p_TemplateSuvaha
		{
			set { callaza_i_sTemplateSuvaha = value; }
		}


		public bool CALLAZA_p_Zaokruhlovanie
		{
			set { callaza_i_bZaokruhlovanie = value; }
		}


		/// <summary>
		/// Builds and fills the DataSet first, then resolves the report path and output folder, and
		/// writes the PDF only if that folder exists.
		/// </summary>
		public void CALLAZA_m_TlacSuvahaROPO7(DataRow callaza_a_drSuvaha, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
		{
			CALLAZA_ReportPDF clsReportPDF;
			DataSet dsSuvahaROPO;

			string sRptPath = "";
			string sOutputDir = "";

			try
			{
				clsReportPDF = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);
				dsSuvahaROPO = clsReportPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_SuvahaROPO2007sk_1" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

				dsSuvahaROPO = this.CALLAZA_m_FillDataSet(dsSuvahaROPO, callaza_a_drSuvaha, callaza_a_htPrvaStrana, callaza_a_dtPopisy);

				//Nastavím cestu tlačovej zostavy
				sRptPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_" + callaza_i_sTemplateSuvaha + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;

				//Následne určim výstupný priečinok do ktorého sa má vygenerovat PDF súbor
				//najskôr prvý priečinok pre výstupné zostavy z nastavení užívateľa
				sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
				// An empty user output folder falls back to the add-on's reports directory.
				if (sOutputDir == "")
				{
					//ak nebol ešte zadany zadny tak ziskam standardny priečinok
					sOutputDir = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
				}

				// If the folder is missing, the localized error text has %par1% replaced by the
				// folder path and is shown in a message box. No PDF is produced and no exception
				// is raised.
				if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sOutputDir))
				{
					Hashtable htSourceFormulas = new Hashtable();
					htSourceFormulas.Add("@Zaokruhlenie", callaza_i_bZaokruhlovanie);

					clsReportPDF.CALLAZA_m_CreatePDFAndSave(dsSuvahaROPO, sRptPath, sOutputDir, htSourceFormulas);
				}
				else
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
					CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", sOutputDir), 1, "", "", "");
				}
			}

			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Naplni dataset
		/// </summary>
		/// <param name="callaza_a_dsSuvaha">DataSet</param>
		/// <param name="callaza_a_drSuvaha">DataRow</param>
		/// <param name="callaza_a_htPrvaStrana">Hashtable</param>
		/// <param name="callaza_a_dtPopisy">DataTable</param>
		/// <returns>DataSet</returns>
		private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsSuvaha, DataRow callaza_a_drSuvaha, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
		{
			DataRow drRowSuvahaROPO = null;

			try
			{
				// This runs before the double.Parse calls below, which parse using the current
				// culture.
				CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

				// Both the figures row and the hashtable must be non-empty. Otherwise the else
				// branch adds placeholder rows so the report still has data to bind. Every
				// hashtable key read below must exist, because a missing key returns null and
				// ToString then throws.
				if (callaza_a_drSuvaha.ItemArray.Length > 0 && callaza_a_htPrvaStrana.Count > 0)
				{
					drRowSuvahaROPO = callaza_a_dsSuvaha.Tables["SuvahaROPO"].NewRow();

					drRowSuvahaROPO["CALLAZA_CD"] = callaza_a_htPrvaStrana["CALLAZA_CD"].ToString();
					drRowSuvahaROPO["CALLAZA_CM"] = callaza_a_htPrvaStrana["CALLAZA_CM"].ToString();
					drRowSuvahaROPO["CALLAZA_CR"] = callaza_a_htPrvaStrana["CALLAZA_CR"].ToString();
					// Only the value "1" sets the mark "x". Any other value leaves the column at
					// its default.
					if (callaza_a_htPrvaStrana["CALLAZA_OUZR"].ToString() == "1")
					{
						drRowSuvahaROPO["CALLAZA_OUZR"] = "x";
					}

					if (callaza_a_htPrvaStrana["CALLAZA_OUZM"].ToString() == "1")
					{
						drRowSuvahaROPO["CALLAZA_OUZM"] = "x";
					}

					drRowSuvahaROPO["CALLAZA_EICO"] = callaza_a_drSuvaha["CALLAZA_EICO"].ToString();
					drRowSuvahaROPO["CALLAZA_CMOO"] = callaza_a_htPrvaStrana["CALLAZA_CMOO"].ToString();
					drRowSuvahaROPO["CALLAZA_CROO"] = callaza_a_htPrvaStrana["CALLAZA_CROO"].ToString();
					drRowSuvahaROPO["CALLAZA_CMOD"] = callaza_a_htPrvaStrana["CALLAZA_CMOD"].ToString();
					drRowSuvahaROPO["CALLAZA_CROD"] = callaza_a_htPrvaStrana["CALLAZA_CROD"].ToString();
					drRowSuvahaROPO["CALLAZA_EOM1"] = callaza_a_drSuvaha["CALLAZA_EOM1"].ToString();
					drRowSuvahaROPO["CALLAZA_EOM2"] = callaza_a_htPrvaStrana["CALLAZA_EOM2"].ToString();

					drRowSuvahaROPO["CALLAZA_EULC"] = callaza_a_drSuvaha["CALLAZA_EULC"].ToString();
					drRowSuvahaROPO["CALLAZA_EPSC"] = callaza_a_drSuvaha["CALLAZA_EPSC"].ToString();
					drRowSuvahaROPO["CALLAZA_EOBEC"] = callaza_a_drSuvaha["CALLAZA_EOBEC"].ToString();
					drRowSuvahaROPO["CALLAZA_ETEL"] = callaza_a_drSuvaha["CALLAZA_ETEL"].ToString();
					drRowSuvahaROPO["CALLAZA_EFAX"] = callaza_a_drSuvaha["CALLAZA_EFAX"].ToString();
					// Only for the template "suvahaROPO2009sk_1" is the email taken from the
					// figures row. Every other template takes it from the first-page hashtable.
					if (callaza_i_sTemplateSuvaha == "suvahaROPO2009sk_1")
					{
						drRowSuvahaROPO["CALLAZA_EMA"] = callaza_a_drSuvaha["CALLAZA_EMA"].ToString();
					}
					else
					{
						drRowSuvahaROPO["CALLAZA_EMA"] = callaza_a_htPrvaStrana["CALLAZA_EMA"].ToString();
					}

					drRowSuvahaROPO["CALLAZA_CDZ"] = callaza_a_htPrvaStrana["CALLAZA_CDZ"].ToString();
					drRowSuvahaROPO["CALLAZA_CMZ"] = callaza_a_htPrvaStrana["CALLAZA_CMZ"].ToString();
					drRowSuvahaROPO["CALLAZA_CRZ"] = callaza_a_htPrvaStrana["CALLAZA_CRZ"].ToString();
					drRowSuvahaROPO["CALLAZA_EODD"] = callaza_a_htPrvaStrana["CALLAZA_EODD"].ToString();
					drRowSuvahaROPO["CALLAZA_EZAO"] = callaza_a_htPrvaStrana["CALLAZA_EZAO"].ToString();

					callaza_a_dsSuvaha.Tables["SuvahaROPO"].Rows.Add(drRowSuvahaROPO);

					//Teraz vyplnim 2 tabulku
					drRowSuvahaROPO = callaza_a_dsSuvaha.Tables["Popisy"].NewRow();

					string sOznac;
					string sPopis;

					// Each description row names its target columns in OznacItem and PopisItem. An
					// empty name skips that value, and a later row naming the same column
					// overwrites an earlier one.
					foreach (DataRow callazaRow in callaza_a_dtPopisy.Rows)
					{
						sOznac = callazaRow["OznacItem"].ToString();
						sPopis = callazaRow["PopisItem"].ToString();

						if (sOznac != "")
							drRowSuvahaROPO[sOznac] = callazaRow["Oznac"].ToString();

						if (sPopis != "")
							drRowSuvahaROPO[sPopis] = callazaRow["Popis"].ToString();
					}

					callaza_a_dsSuvaha.Tables["Popisy"].Rows.Add(drRowSuvahaROPO);
					// Only one header row was added, so index 0 is the parent for this row.
					callaza_a_dsSuvaha.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaROPO"].Rows[0]);

					//Teraz vyplnim 3 tabulku
					drRowSuvahaROPO = callaza_a_dsSuvaha.Tables["Stlpce"].NewRow();
					double dValueToZeroDecs = 0.0;

					foreach (DataColumn callaza_Column in callaza_a_drSuvaha.Table.Columns)
					{
						// A column is copied if its name contains one of these four markers
						// anywhere, and its last character is not 7, 8, 9 or a. Each IndexOf
						// starts at Length-1, so it tests only the final character. For example,
						// CALLAZA_E0011 is copied while CALLAZA_E0017 is skipped.
						if (callaza_Column.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || callaza_Column.ColumnName.IndexOf("CALLAZA_E1", 0) > -1 || callaza_Column.ColumnName.IndexOf("CALLAZA_E9", 0) > -1 || callaza_Column.ColumnName.IndexOf("CALLAZA_E8", 0) > -1)
						{
							if (callaza_Column.ColumnName.IndexOf("7", callaza_Column.ColumnName.Length - 1) == -1)
							{
								if (callaza_Column.ColumnName.IndexOf("8", callaza_Column.ColumnName.Length - 1) == -1)
								{
									if (callaza_Column.ColumnName.IndexOf("9", callaza_Column.ColumnName.Length - 1) == -1)
									{
										if (callaza_Column.ColumnName.IndexOf("a", callaza_Column.ColumnName.Length - 1) == -1)
										{
											if (callaza_i_bZaokruhlovanie)
											{
												dValueToZeroDecs = double.Parse(callaza_a_drSuvaha[callaza_Column.ColumnName].ToString());
												// Truncates toward zero. For example, 12.7 gives
												// 1*Floor(12.7) = 12, and -12.7 gives -1*Floor(12.7)
												// = -12. The Floor call on the next line then leaves
												// -12 unchanged.
												dValueToZeroDecs = (Math.Sign(dValueToZeroDecs) * (Math.Floor(Math.Abs(dValueToZeroDecs))));
												drRowSuvahaROPO[callaza_Column.ColumnName] = Convert.ToInt64(Math.Floor(dValueToZeroDecs));
											}
											else
											{
												// Without rounding the parsed value is stored with
												// its decimals.
												drRowSuvahaROPO[callaza_Column.ColumnName] = double.Parse(callaza_a_drSuvaha[callaza_Column.ColumnName].ToString());
											}
										}
									}
								}
							}
						}
					}

					callaza_a_dsSuvaha.Tables["Stlpce"].Rows.Add(drRowSuvahaROPO);
					callaza_a_dsSuvaha.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaROPO"].Rows[0]);
				}
				else
				{
					// In the placeholder branch, the header gets a DBNull ICO and Stlpce gets one
					// DBNull row linked to it. No Popisy row is added.
					drRowSuvahaROPO = callaza_a_dsSuvaha.Tables["SuvahaROPO"].NewRow();
					drRowSuvahaROPO["CALLAZA_EICO"] = System.DBNull.Value;
					callaza_a_dsSuvaha.Tables["SuvahaROPO"].Rows.Add(drRowSuvahaROPO);
					//musim vyplnit jednu dummy riadku v dataset-e
					drRowSuvahaROPO = callaza_a_dsSuvaha.Tables["Stlpce"].NewRow();
					drRowSuvahaROPO["CALLAZA_E0011"] = System.DBNull.Value;
					callaza_a_dsSuvaha.Tables["Stlpce"].Rows.Add(drRowSuvahaROPO);
					callaza_a_dsSuvaha.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaROPO"].Rows[0]);
				}
			}
			catch (Exception ex)
			{
				// Exceptions are rethrown to the caller, so a parse failure or missing column
				// stops the whole print.
				throw ex;
			}

			return callaza_a_dsSuvaha;
		}
	}
}
