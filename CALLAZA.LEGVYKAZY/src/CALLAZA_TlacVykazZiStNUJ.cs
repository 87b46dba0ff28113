using System;
using System.IO;
using System.Data;
using System.Collections;
using CALLAZA.Base;
using CrystalDecisions.CrystalReports.Engine;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Class for Printing of Financial Statements - Non Unit Accounting
	/// </summary>
	public class CALLAZA_TlacVykazZiStNUJ 
	{
		// business class
		private CALLAZA_Bussiness callaza_i_clsBusiness;
		// error message
		private string callaza_i_sErrMsg = string.Empty;
		
		/// <summary>
		/// Public constructor
		/// </summary>
		public CALLAZA_TlacVykazZiStNUJ(CALLAZA_Bussiness callaza_a_clsBusiness)
		{
			// Store the reference to the business class
			callaza_i_clsBusiness = callaza_a_clsBusiness;
		}

		/// <summary>
		/// Read-only property CALLAZA_Bussiness
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get
			{
				return callaza_i_clsBusiness;
			}
		}

		/// <summary>
		/// Print Financial Statements - Non Unit Accounting
		/// </summary>
		public void CALLAZA_m_TlacVykazZiStNUJ(DataRow callaza_a_drVykazZiSt, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
		{
			CALLAZA_ReportPDF	callaza_l_clsReportPDF;
			string			callaza_l_sFileNameRPT = "";
			string			callaza_l_sDirOfFileRPT = "";
			
			try
			{
				// Creates an instance of the CALLAZA_ReportPDF class
				callaza_l_clsReportPDF = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);
				// Empty DataSet created from a schema in XSD file (typed dataset)
				DataSet callaza_l_dsVykazZiSt = callaza_l_clsReportPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_VykazZiStNUJ2006sk_1" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
				// The filled set replaces the empty one; filling runs before the output folder is
				// checked, so bad input fails even when nothing would be exported.
				callaza_l_dsVykazZiSt = CALLAZA_m_FillDataSet(callaza_l_dsVykazZiSt, callaza_a_drVykazZiSt, callaza_a_htPrvaStrana, callaza_a_dtPopisy);

				// Path of the RPT file
				callaza_l_sFileNameRPT = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_VykazZiStNUJ2006sk_1" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
				// Get dir. of PDF
				callaza_l_sDirOfFileRPT = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
				// An empty output folder falls back to the reports directory, and that fallback is
				// then checked for existence like any other path.
				if (callaza_l_sDirOfFileRPT == "")
				{
					// Directory with Reports (PDF)
					callaza_l_sDirOfFileRPT = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
				}
				// If the directory exists then creates a PDF file by exporting RPT file from a directory App.Directory\Rpt (CALLAZA_p_RptDirectoryPath)
				if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sDirOfFileRPT))	
				{
					// Creates a PDF file by exporting rpt file from a directory App.Directory\Rpt (CALLAZA_p_RptDirectoryPath)
					callaza_l_clsReportPDF.CALLAZA_m_CreatePDFAndSave(callaza_l_dsVykazZiSt, callaza_l_sFileNameRPT, callaza_l_sDirOfFileRPT);
				}
				else 
				{
					//Directory %par1% does not exists. Please check if the machine has installed a shared printing directory called REPORTS.
					callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
					// Only the first %par1% placeholder matters here; every occurrence is replaced
					// with the folder that was checked, and no PDF is created on this path.
					CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sDirOfFileRPT), 1, "", "", "");
				}
			}
			catch(Exception callaza_a_ex)
			{
				// Rethrowing the caught object this way resets its stack trace to this method.
				throw callaza_a_ex;
			}
		}

		/// <summary>
		/// Fills the data set of the report
		/// </summary>
		private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsVykazZiSt, DataRow callaza_a_drVykazZiSt, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
		{
			DataRow		callaza_l_drVykazZiStDataSet = null;
			double      callaza_l_dDouble = 0;

			try 
			{
				// The US culture is set before Double.Parse below, so amounts with a dot decimal
				// separator such as "1067.40" parse the same on any regional setting.
				CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

				// Both the source row and the first-page table must hold data; otherwise a
				// placeholder row set is built so the layout still prints.
				if (callaza_a_drVykazZiSt.ItemArray.Length != 0 && callaza_a_htPrvaStrana.Count > 0)
				{
					callaza_l_drVykazZiStDataSet = callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].NewRow();

					callaza_l_drVykazZiStDataSet["CALLAZA_CD"] = callaza_a_htPrvaStrana["CALLAZA_CD"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_CM"] = callaza_a_htPrvaStrana["CALLAZA_CM"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_CR"] = callaza_a_htPrvaStrana["CALLAZA_CR"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_EMOO"] = callaza_a_htPrvaStrana["CALLAZA_EMOO"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_EROO"] = callaza_a_htPrvaStrana["CALLAZA_EROO"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_EMOD"] = callaza_a_htPrvaStrana["CALLAZA_EMOD"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_EROD"] = callaza_a_htPrvaStrana["CALLAZA_EROD"].ToString();
					// Overovatel uctovnych zavierok - Auditor
					if (callaza_a_htPrvaStrana["CALLAZA_OSPV1"].ToString() == "1")
					{
						callaza_l_drVykazZiStDataSet["CALLAZA_OSPV1"] = "x";
					}
					// Ucteny osobou povinnou viest ucovnictvo - Bookkeeper
					if (callaza_a_htPrvaStrana["CALLAZA_OSPV2"].ToString() == "1")
					{
						callaza_l_drVykazZiStDataSet["CALLAZA_OSPV2"] = "x";
					}
					// Statutary orgán - Statutory body
					if (callaza_a_htPrvaStrana["CALLAZA_OSPV3"].ToString() == "1")
					{
						callaza_l_drVykazZiStDataSet["CALLAZA_OSPV3"] = "x";
					}
					// Identity and address fields come from the source row, while dates and period
					// fields come from the first-page table; a missing key throws on ToString.
					callaza_l_drVykazZiStDataSet["CALLAZA_EICO"] = callaza_a_drVykazZiSt["CALLAZA_EICO"].ToString();
					
					callaza_l_drVykazZiStDataSet["CALLAZA_EOM1"] = callaza_a_drVykazZiSt["CALLAZA_EOM1"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_EOM2"] = callaza_a_htPrvaStrana["CALLAZA_EOM2"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_CPF"] = callaza_a_htPrvaStrana["CALLAZA_CPF"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_EULC1"] = callaza_a_drVykazZiSt["CALLAZA_EULC1"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_EULC2"] = callaza_a_htPrvaStrana["CALLAZA_EULC2"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_EPSC"] = callaza_a_drVykazZiSt["CALLAZA_EPSC"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_EOBEC"] = callaza_a_drVykazZiSt["CALLAZA_EOBEC"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_EPT"] = callaza_a_drVykazZiSt["CALLAZA_EPT"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_ETEL"] = callaza_a_drVykazZiSt["CALLAZA_ETEL"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_EFAX"] = callaza_a_drVykazZiSt["CALLAZA_EFAX"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_EM"] = callaza_a_htPrvaStrana["CALLAZA_EM"].ToString();

					// Values of the Predchadzajuce obdobie (The time index of the previous period)
					callaza_l_drVykazZiStDataSet["CALLAZA_CDZ"] = callaza_a_htPrvaStrana["CALLAZA_CDZ"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_CMZ"] = callaza_a_htPrvaStrana["CALLAZA_CMZ"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_CRZ"] = callaza_a_htPrvaStrana["CALLAZA_CRZ"].ToString();
					callaza_l_drVykazZiStDataSet["CALLAZA_EODD"] = callaza_a_htPrvaStrana["CALLAZA_EODD"].ToString();

					// The header row must be added before the child rows below, since they link to
					// Rows[0] of this table.
					callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows.Add(callaza_l_drVykazZiStDataSet);

					// Created texts in the left column
					callaza_l_drVykazZiStDataSet = callaza_a_dsVykazZiSt.Tables["Popisy"].NewRow();
					// Each caption row fills two columns: its item name holds the caption, and the
					// same name with a "U" suffix holds the account; a name absent from the schema
					// throws.
					foreach(DataRow drPopis in callaza_a_dtPopisy.Rows)
					{
						callaza_l_drVykazZiStDataSet[drPopis["NazovItemu"].ToString()] = drPopis["Popis"].ToString();
						callaza_l_drVykazZiStDataSet[drPopis["NazovItemu"].ToString() + "U"] = drPopis["Ucet"].ToString();
					}
					callaza_a_dsVykazZiSt.Tables["Popisy"].Rows.Add(callaza_l_drVykazZiStDataSet);
					// The caption row is linked to the single header row so the report can join
					// them.
					callaza_a_dsVykazZiSt.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows[0]);
					
					// Loads the whole-number values of columns
					callaza_l_drVykazZiStDataSet = callaza_a_dsVykazZiSt.Tables["Stlpce"].NewRow();
					callaza_l_dDouble = 0;
					foreach (DataColumn callaza_l_dcDataColumn in callaza_a_drVykazZiSt.Table.Columns)
					{
						// Only amount columns containing "CALLAZA_E0" or "CALLAZA_E9" are copied;
						// names ending in "9" or "A" are skipped by the next test.
						if (callaza_l_dcDataColumn.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || callaza_l_dcDataColumn.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)
						{
							if (callaza_l_dcDataColumn.ColumnName.IndexOf("9", callaza_l_dcDataColumn.ColumnName.Length - 1) == -1 && callaza_l_dcDataColumn.ColumnName.IndexOf("A", callaza_l_dcDataColumn.ColumnName.Length - 1) == -1)
							{
								callaza_l_dDouble = Double.Parse(callaza_a_drVykazZiSt[callaza_l_dcDataColumn.ColumnName].ToString());
								// For example 1067.40 => 1067, -1067.40 => -1067
								callaza_l_dDouble = Math.Sign(callaza_l_dDouble) * Math.Floor(Math.Abs(callaza_l_dDouble));
								// The value is already whole, so this Floor changes nothing; an
								// empty or non-numeric source cell makes Double.Parse throw.
								callaza_l_drVykazZiStDataSet[callaza_l_dcDataColumn.ColumnName] = Convert.ToInt64(Math.Floor(callaza_l_dDouble));
							}
						}
					}
					callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows.Add(callaza_l_drVykazZiStDataSet);
					callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows[0]);
				}
				else
				{
					// Added empty row, otherwise the report does not print the headers, footers
					callaza_l_drVykazZiStDataSet = callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].NewRow();
					// One DBNull field is enough to create the header row the report needs to draw
					// headers and footers.
					callaza_l_drVykazZiStDataSet["CALLAZA_EICO"] = System.DBNull.Value;
					callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows.Add(callaza_l_drVykazZiStDataSet);
					callaza_l_drVykazZiStDataSet = callaza_a_dsVykazZiSt.Tables["Stlpce"].NewRow();
					// The amounts row likewise gets a single DBNull so it exists and links to the
					// header row.
					callaza_l_drVykazZiStDataSet["CALLAZA_E0011"] = System.DBNull.Value;
					callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows.Add(callaza_l_drVykazZiStDataSet);
					callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStNUJ"].Rows[0]);
				}
			} 
			catch(Exception callaza_a_ex) 
			{
				throw callaza_a_ex;
			}
			return callaza_a_dsVykazZiSt;
		}
	}
}
