/*
 * Builds a PDF of a statement form from three inputs: a statement data row, a hashtable of
 * first-page values and a table of descriptions. CALLAZA_m_TlacVykazZiStROPO creates an empty
 * DataSet from an XSD schema and has CALLAZA_m_FillDataSet fill it. It then passes the DataSet and
 * a template of the same base name to CALLAZA_ReportPDF, which writes the PDF to the output
 * directory. The fill step adds one VykazZiStROPO row first, then attaches one Popisy row and one
 * Stlpce row to it as children, so that order has to stay. If the output directory does not exist,
 * no PDF is written and a message box shows the path instead.
 */
using System;
using System.Collections;
using System.Data;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
	//************************************************************************************
	// CALLAZA_TlacVykazZiStROPO trieda zabezpecuje tlac tlaciva
	//************************************************************************************
	public class CALLAZA_TlacVykazZiStROPO
	{
		#region Deklaracie premennych
		/// <summary>
		/// Business object passed to the constructor; every path, the output directory and the
		/// application used for messages are read through it.
		/// </summary>
		private CALLAZA_Bussiness callaza_i_clsBusiness;
		/// <summary>
		/// Holds the text of the last error message shown to the user.
		/// </summary>
		private string callaza_i_sErrMsg							= string.Empty;					// chybova sprava
		#endregion
        #region Udalosti - Public, Private
        #endregion

        #region Public funkcie a procedury
		/// <summary>
		/// Only stores the business object; nothing is loaded until the print method runs.
		/// </summary>
		public CALLAZA_TlacVykazZiStROPO(CALLAZA_Bussiness callaza_a_clsBusiness)
		{
            callaza_i_clsBusiness = callaza_a_clsBusiness;	
		}
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get { return callaza_i_clsBusiness; }
		}
        /// <summary>
        /// vyvtorenie a vytlacenie vykazu
        /// </summary>
		public void CALLAZA_m_TlacVykazZiStROPO(DataRow callaza_a_drVykazZiSt, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
		{
			CALLAZA_ReportPDF callaza_l_clsReport;
			String callaza_l_sReportPath	= "";
			String callaza_l_sOutputDir		= "";
            try
            {
                // A new report helper is made on each call and shares this instance's business
                // object.
                callaza_l_clsReport = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);
                // The schema has to define the tables VykazZiStROPO, Popisy and Stlpce, because
                // the fill step looks them up by name.
                DataSet callaza_l_dsVykazZiSt = callaza_l_clsReport.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_VykazZiStROPO2006sk_1" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                // The fill method returns the same DataSet instance it was given, now filled.
                callaza_l_dsVykazZiSt = CALLAZA_m_FillDataSet(callaza_l_dsVykazZiSt,callaza_a_drVykazZiSt,callaza_a_htPrvaStrana,callaza_a_dtPopisy);

                // The template path is built like the schema path but from the report directory
                // and extension, so both files share the base name.
                callaza_l_sReportPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_VykazZiStROPO2006sk_1" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                callaza_l_sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                // Only an empty string triggers the fallback to the add-on reports directory.
                if (callaza_l_sOutputDir == "")
                    callaza_l_sOutputDir = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // The DataSet is already filled at this point, so fill errors are thrown even when
                // the directory is missing.
                if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sOutputDir))
                    callaza_l_clsReport.CALLAZA_m_CreatePDFAndSave(callaza_l_dsVykazZiSt, callaza_l_sReportPath, callaza_l_sOutputDir);
                else
                {
                    // The message is looked up by add-on code, section and key, and its %par1%
                    // placeholder is then replaced with the missing directory path.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");

                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputDir), 1, "", "", "");
                }
            }
            catch (Exception callaza_e_exErr)
            {
                // Every exception goes back to the caller; none is handled here.
                throw callaza_e_exErr;
            }
		}
        #endregion
        #region Privatne procedury a funkcie
        /// <summary>
        /// naplnenie datasetu riadkami osnovy
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsVykazZiSt,DataRow callaza_a_drVykazZiSt,Hashtable callaza_a_htPrvaStrana,DataTable callaza_a_dtPopisy)
        {
            DataRow callaza_l_drRow       = null;
            try
            {
                // The culture is switched before any parsing, because the double.Parse calls below
                // depend on the current culture.
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // ItemArray.Length is the column count of the row's table. If either source is
                // empty, the else branch builds a blank form instead.
                if (callaza_a_drVykazZiSt.ItemArray.Length != 0 && callaza_a_htPrvaStrana.Count > 0)
                {
                    // Header values come from two sources: period and date fields from the
                    // hashtable, and identifier and address fields from the statement row. A
                    // missing hashtable key yields null, and ToString then throws.
                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].NewRow();
                    callaza_l_drRow["CALLAZA_CD"]   = callaza_a_htPrvaStrana["CALLAZA_CD"].ToString();
                    callaza_l_drRow["CALLAZA_CM"]   = callaza_a_htPrvaStrana["CALLAZA_CM"].ToString();
                    callaza_l_drRow["CALLAZA_CR"]   = callaza_a_htPrvaStrana["CALLAZA_CR"].ToString();
                    callaza_l_drRow["CALLAZA_EICO"] = callaza_a_drVykazZiSt["CALLAZA_EICO"].ToString();
                    callaza_l_drRow["CALLAZA_EMES"] = callaza_a_htPrvaStrana["CALLAZA_EMES"].ToString();
                    callaza_l_drRow["CALLAZA_EROK"] = callaza_a_htPrvaStrana["CALLAZA_EROK"].ToString();
                    callaza_l_drRow["CALLAZA_EOKR"] = callaza_a_drVykazZiSt["CALLAZA_EOKR"].ToString();
                    callaza_l_drRow["CALLAZA_EOBC"] = callaza_a_drVykazZiSt["CALLAZA_EOBC"].ToString();
                    callaza_l_drRow["CALLAZA_EOM1"] = callaza_a_drVykazZiSt["CALLAZA_EOM1"].ToString();
                    callaza_l_drRow["CALLAZA_EOM2"] = callaza_a_htPrvaStrana["CALLAZA_EOM2"].ToString();
                    callaza_l_drRow["CALLAZA_CPF"]  = callaza_a_htPrvaStrana["CALLAZA_CPF"].ToString();
                    callaza_l_drRow["CALLAZA_EULC"] = callaza_a_drVykazZiSt["CALLAZA_EULC"].ToString();
                    callaza_l_drRow["CALLAZA_EPSC"] = callaza_a_drVykazZiSt["CALLAZA_EPSC"].ToString();
                    callaza_l_drRow["CALLAZA_EOBEC"] = callaza_a_drVykazZiSt["CALLAZA_EOBEC"].ToString();
                    callaza_l_drRow["CALLAZA_EPT"]  = callaza_a_drVykazZiSt["CALLAZA_EPT"].ToString();
                    callaza_l_drRow["CALLAZA_ETEL"] = callaza_a_drVykazZiSt["CALLAZA_ETEL"].ToString();
                    callaza_l_drRow["CALLAZA_EFAX"] = callaza_a_drVykazZiSt["CALLAZA_EFAX"].ToString();
                    callaza_l_drRow["CALLAZA_EM"]   = callaza_a_htPrvaStrana["CALLAZA_EM"].ToString();
                    callaza_l_drRow["CALLAZA_CDZ"]   = callaza_a_htPrvaStrana["CALLAZA_CDZ"].ToString();
                    callaza_l_drRow["CALLAZA_CMZ"]   = callaza_a_htPrvaStrana["CALLAZA_CMZ"].ToString();
                    callaza_l_drRow["CALLAZA_CRZ"]   = callaza_a_htPrvaStrana["CALLAZA_CRZ"].ToString();
                    callaza_l_drRow["CALLAZA_EODD"] = callaza_a_htPrvaStrana["CALLAZA_EODD"].ToString();
                    // This row is added before the child rows, because they are linked to Rows[0]
                    // of this table.
                    callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].Rows.Add(callaza_l_drRow);

                    // Popisy gets a single row whose columns are named by the description data.
                    // For NazovItemu "R01", Popis goes into column R01 and Ucet into R01U. A
                    // repeated name overwrites the earlier one, and a name missing from the schema
                    // throws.
                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["Popisy"].NewRow();
                    foreach (DataRow callaza_l_drRow1 in callaza_a_dtPopisy.Rows)
                    {
                        callaza_l_drRow[callaza_l_drRow1["NazovItemu"].ToString()]        = callaza_l_drRow1["Popis"].ToString();
                        callaza_l_drRow[callaza_l_drRow1["NazovItemu"].ToString() + "U"]  = callaza_l_drRow1["Ucet"].ToString();
                    }
                    callaza_a_dsVykazZiSt.Tables["Popisy"].Rows.Add(callaza_l_drRow);
                    // Rows[0] is the row just added, because the DataSet is freshly created from
                    // the schema. The link uses the DataSet's relation between the two tables.
                    callaza_a_dsVykazZiSt.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].Rows[0]);

                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["Stlpce"].NewRow();
                    // Stlpce also gets a single row, one column per statement value that passes
                    // the name filters below.
                    double callaza_l_dValue = 0;
                    foreach (DataColumn callaza_lCol in callaza_a_drVykazZiSt.Table.Columns)
                    {
                        // Only statement value columns whose names contain "CALLAZA_E0" or
                        // "CALLAZA_E9" are copied. Header columns such as CALLAZA_EICO do not
                        // match.
                        if (callaza_lCol.ColumnName.IndexOf("CALLAZA_E0",0) > -1 || callaza_lCol.ColumnName.IndexOf("CALLAZA_E9",0) > -1)
                        {
                            // Excludes columns whose last character is 9, A, B, C, D or E. For
                            // example, CALLAZA_E0011 is copied but CALLAZA_E0019 and CALLAZA_E001A
                            // are not. Only the final character is tested, because the search
                            // starts at Length - 1.
                            if (callaza_lCol.ColumnName.IndexOf("9", callaza_lCol.ColumnName.Length - 1) == -1 &&
                                callaza_lCol.ColumnName.IndexOf("A", callaza_lCol.ColumnName.Length - 1) == -1 &&
                                callaza_lCol.ColumnName.IndexOf("B", callaza_lCol.ColumnName.Length - 1) == -1 &&
                                callaza_lCol.ColumnName.IndexOf("C", callaza_lCol.ColumnName.Length - 1) == -1 &&
                                callaza_lCol.ColumnName.IndexOf("D", callaza_lCol.ColumnName.Length - 1) == -1 &&
                                callaza_lCol.ColumnName.IndexOf("E", callaza_lCol.ColumnName.Length - 1) == -1
                               )
                            {
                                // An empty or DBNull value becomes "", which double.Parse rejects
                                // with a FormatException.
                                callaza_l_dValue = double.Parse(callaza_a_drVykazZiSt[callaza_lCol.ColumnName].ToString());
                                // Truncates toward zero: 1234.99 gives 1234 and -1234.99 gives
                                // -1234, whereas Math.Floor alone would give -1235.
                                callaza_l_dValue = Math.Sign(callaza_l_dValue)*Math.Floor(Math.Abs(callaza_l_dValue));
                                callaza_l_drRow[callaza_lCol.ColumnName] = Convert.ToInt64(Math.Floor(callaza_l_dValue));
                            }
                        }
                    }
                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows.Add(callaza_l_drRow);
                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].Rows[0]);
                }
                else
                {
                    // Blank-form case: one header row with a null CALLAZA_EICO and one linked
                    // Stlpce row with a null CALLAZA_E0011, and no Popisy row is added.
                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].NewRow();
                    callaza_l_drRow["CALLAZA_EICO"] = System.DBNull.Value;
                    callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].Rows.Add(callaza_l_drRow);
                    callaza_l_drRow     = callaza_a_dsVykazZiSt.Tables["Stlpce"].NewRow();
                    callaza_l_drRow["CALLAZA_E0011"] = System.DBNull.Value;
                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows.Add(callaza_l_drRow);
                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].Rows[0]);
                }
            }
            catch (Exception callaza_e_exErr)
            { 
                throw callaza_e_exErr;
            }
			// Returns the same DataSet object that was passed in.
			return callaza_a_dsVykazZiSt;
        }
        #endregion
	}
}
