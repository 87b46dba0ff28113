/*
 * Builds a PDF of a statement form in the same way as the older print class, but the report
 * template and the rounding are chosen by the caller. The caller sets the template base name and
 * the rounding flag through write-only properties before calling CALLAZA_m_TlacVykazZiStROPO7. The
 * schema name stays fixed, while the template name and, for one template, the source of CALLAZA_EM
 * follow the template property. The rounding flag controls how CALLAZA_m_FillDataSet stores
 * amounts, and it is also passed to the report as the @Zaokruhlenie parameter. The output
 * directory fallback and the missing-directory message work as in the older class.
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
	// CALLAZA_TlacVykazZiStROPO7 trieda zabezpecuje tlac tlaciva
	//************************************************************************************
	public class CALLAZA_TlacVykazZiStROPO7
	{
		#region Deklaracie premennych
		/// <summary>
		/// Business object from the constructor; paths, the output directory and the message-box
		/// application all come from it.
		/// </summary>
		private CALLAZA_Bussiness   callaza_i_clsBusiness;
		/// <summary>
		/// Holds the text of the last error message shown to the user.
		/// </summary>
		private string          callaza_i_sErrMsg				= string.Empty;		                // chybova sprava
        /// <summary>
        /// Template base name; it forms the report file name and selects where CALLAZA_EM is read
        /// from.
        /// </summary>
        private string          callaza_i_sTemplateVZS          = "";
        /// <summary>
        /// Amounts are truncated to whole numbers unless the caller sets CALLAZA_p_Zaokruhlovanie
        /// to false.
        /// </summary>
        private bool            callaza_i_bZaokruhlovanie       = true;
		#endregion
		#region Udalosti - Public, Private
		#endregion
		#region Public funkcie a procedury
		/// <summary>
		/// Only stores the business object; the template and rounding keep their defaults until
		/// they are set.
		/// </summary>
		public CALLAZA_TlacVykazZiStROPO7(CALLAZA_Bussiness callaza_a_clsBusiness)
		{
            callaza_i_clsBusiness = callaza_a_clsBusiness;	
		}
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBusiness; }
        }
        /// <summary>
        /// Write-only; it must be set before printing for the template path to name a real file.
        /// </summary>
        public string CALLAZA_p_TemplateVZS
		{
			set { this.callaza_i_sTemplateVZS = value; }
		}
        /// <summary>
        /// Write-only; one flag drives both the truncation in the fill step and the report
        /// parameter.
        /// </summary>
        public bool CALLAZA_p_Zaokruhlovanie
        {
            set { this.callaza_i_bZaokruhlovanie = value; }
        }
        /// <summary>
        /// vyvtorenie a vytlacenie vykazu
        /// </summary>
		public void CALLAZA_m_TlacVykazZiStROPO7(DataRow callaza_a_drVykazZiSt,Hashtable callaza_a_htPrvaStrana,DataTable callaza_a_dtPopisy)
		{
			CALLAZA_ReportPDF               callaza_l_clsReport;
			String                      callaza_l_sReportPath	= "";
			String                      callaza_l_sOutputDir    = "";
			try
			{
                callaza_l_clsReport = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);
                // The schema base name is fixed whatever template is chosen, so every template has
                // to read the same tables: VykazZiStROPO, Popisy and Stlpce.
                DataSet callaza_l_dsVykazZiSt = callaza_l_clsReport.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_VykazZiStROPO2007sk_1" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                callaza_l_dsVykazZiSt = CALLAZA_m_FillDataSet(callaza_l_dsVykazZiSt,callaza_a_drVykazZiSt,callaza_a_htPrvaStrana,callaza_a_dtPopisy);
                
                // The template file name is built from the value set through
                // CALLAZA_p_TemplateVZS. If that property is never set, the path becomes
                // "CALLAZA_" plus the extension.
                callaza_l_sReportPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_" + callaza_i_sTemplateVZS + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;

                callaza_l_sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                // Only an empty string triggers the fallback to the add-on reports directory.
                if (callaza_l_sOutputDir == "")
                    callaza_l_sOutputDir = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sOutputDir))
                {
                    // A single parameter is passed, which lets the report apply the same rounding
                    // choice that the fill step used.
                    Hashtable callaza_l_htReportParam = new Hashtable();
                    callaza_l_htReportParam.Add("@Zaokruhlenie",this.callaza_i_bZaokruhlovanie);
                    callaza_l_clsReport.CALLAZA_m_CreatePDFAndSave(callaza_l_dsVykazZiSt, callaza_l_sReportPath, callaza_l_sOutputDir, callaza_l_htReportParam);
                }
                else
                {
                    // The message text is looked up by add-on code, section and key, and %par1% is
                    // then replaced with the directory path.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");

                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputDir), 1, "", "", "");
                }

            }
            catch (Exception callaza_e_exErr)
            {
                // Every exception goes back to the caller unhandled.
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
            DataRow callaza_l_drRow     = null;
            try
            {
                // The culture is set before the double.Parse calls below, which depend on it.
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // If the statement row has no columns or the hashtable is empty, the else branch
                // produces a blank form.
                if (callaza_a_drVykazZiSt.ItemArray.Length != 0 && callaza_a_htPrvaStrana.Count > 0)
                {
                    // A hashtable key that is missing for any of these fields yields null, and
                    // ToString then throws.
                    callaza_l_drRow             = callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].NewRow();
                    callaza_l_drRow["CALLAZA_CD"]   = callaza_a_htPrvaStrana["CALLAZA_CD"].ToString();
                    callaza_l_drRow["CALLAZA_CM"]   = callaza_a_htPrvaStrana["CALLAZA_CM"].ToString();
                    callaza_l_drRow["CALLAZA_CR"]   = callaza_a_htPrvaStrana["CALLAZA_CR"].ToString();
                    // Only the value "1" marks the box with "x". Any other value leaves the column
                    // at its default.
                    if (callaza_a_htPrvaStrana["CALLAZA_OUZR"].ToString() == "1")
                    {
                        callaza_l_drRow["CALLAZA_OUZR"] = "x";
                    }
                    if (callaza_a_htPrvaStrana["CALLAZA_OUZM"].ToString() == "1")
                    {
                        callaza_l_drRow["CALLAZA_OUZM"] = "x";
                    }
                    callaza_l_drRow["CALLAZA_EICO"] = callaza_a_drVykazZiSt["CALLAZA_EICO"].ToString();
                    callaza_l_drRow["CALLAZA_CMOO"] = callaza_a_htPrvaStrana["CALLAZA_CMOO"].ToString();
                    callaza_l_drRow["CALLAZA_CROO"] = callaza_a_htPrvaStrana["CALLAZA_CROO"].ToString();
                    callaza_l_drRow["CALLAZA_CMOD"] = callaza_a_htPrvaStrana["CALLAZA_CMOD"].ToString();
                    callaza_l_drRow["CALLAZA_CROD"] = callaza_a_htPrvaStrana["CALLAZA_CROD"].ToString();
                    // Unlike the 2006 form, CALLAZA_EOM1 is read from the first-page hashtable
                    // rather than from the statement row.
                    callaza_l_drRow["CALLAZA_EOM1"] = callaza_a_htPrvaStrana["CALLAZA_EOM1"].ToString();
                    callaza_l_drRow["CALLAZA_EOM2"] = callaza_a_htPrvaStrana["CALLAZA_EOM2"].ToString();
                    callaza_l_drRow["CALLAZA_EULC"] = callaza_a_drVykazZiSt["CALLAZA_EULC"].ToString();
                    callaza_l_drRow["CALLAZA_EPSC"] = callaza_a_drVykazZiSt["CALLAZA_EPSC"].ToString();
                    callaza_l_drRow["CALLAZA_EOBEC"] = callaza_a_drVykazZiSt["CALLAZA_EOBEC"].ToString();
                    callaza_l_drRow["CALLAZA_ETEL"] = callaza_a_drVykazZiSt["CALLAZA_ETEL"].ToString();
                    callaza_l_drRow["CALLAZA_EFAX"] = callaza_a_drVykazZiSt["CALLAZA_EFAX"].ToString();
                    // Only the vykazZiStROPO2009sk_1 template takes CALLAZA_EM from the statement
                    // row. All other templates take it from the first-page data.
                    if (this.callaza_i_sTemplateVZS == "vykazZiStROPO2009sk_1")
                    {
                        callaza_l_drRow["CALLAZA_EM"]   = callaza_a_drVykazZiSt["CALLAZA_EM"].ToString();
                    }
                    else
                    {
                        callaza_l_drRow["CALLAZA_EM"] = callaza_a_htPrvaStrana["CALLAZA_EM"].ToString();
                    }
                    callaza_l_drRow["CALLAZA_CDZ"]   = callaza_a_htPrvaStrana["CALLAZA_CDZ"].ToString();
                    callaza_l_drRow["CALLAZA_CMZ"]   = callaza_a_htPrvaStrana["CALLAZA_CMZ"].ToString();
                    callaza_l_drRow["CALLAZA_CRZ"]   = callaza_a_htPrvaStrana["CALLAZA_CRZ"].ToString();
                    callaza_l_drRow["CALLAZA_EODD"] = callaza_a_htPrvaStrana["CALLAZA_EODD"].ToString();
                    // CALLAZA_EZAO is a header field that the 2006 form does not have.
                    callaza_l_drRow["CALLAZA_EZAO"] = callaza_a_htPrvaStrana["CALLAZA_EZAO"].ToString();
                    callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].Rows.Add(callaza_l_drRow);

                    // Each description row names its own target columns. With UcetItem "U01" and
                    // PopisItem "P01", Ucet goes to U01 and Popis to P01. An empty name skips that
                    // half, and a repeated name overwrites the earlier value.
                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["Popisy"].NewRow();
                    string callaza_l_sUcet;
                    string callaza_l_sPopis;
                    foreach (DataRow callaza_l_drRow1 in callaza_a_dtPopisy.Rows)
                    {
                        callaza_l_sUcet  = callaza_l_drRow1["UcetItem"].ToString();
                        callaza_l_sPopis = callaza_l_drRow1["PopisItem"].ToString();
                        if (callaza_l_sUcet != "")
                        {
                            callaza_l_drRow[callaza_l_drRow1["UcetItem"].ToString()]        = callaza_l_drRow1["Ucet"].ToString();
                        }
                        if (callaza_l_sPopis != "")
                        {
                            callaza_l_drRow[callaza_l_drRow1["PopisItem"].ToString()]  = callaza_l_drRow1["Popis"].ToString();
                        }
                    }
                    callaza_a_dsVykazZiSt.Tables["Popisy"].Rows.Add(callaza_l_drRow);
                    // Rows[0] is the row just added to the freshly created table, and it is linked
                    // to the header row through the DataSet relation.
                    callaza_a_dsVykazZiSt.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].Rows[0]);

                    callaza_l_drRow = callaza_a_dsVykazZiSt.Tables["Stlpce"].NewRow();
                    double callaza_l_dValue = 0;
                    string callaza_l_sColName;
                    foreach (DataColumn callaza_l_Col in callaza_a_drVykazZiSt.Table.Columns)
                    {
                        callaza_l_sColName = callaza_l_Col.ColumnName;
                        // Compared with the 2006 form, "CALLAZA_E1" columns are also copied.
                        if (callaza_l_sColName.IndexOf("CALLAZA_E0", 0) > -1 || callaza_l_sColName.IndexOf("CALLAZA_E1", 0) > -1 || callaza_l_sColName.IndexOf("CALLAZA_E9", 0) > -1)
                        {
                            // Only a final character of 9 or A excludes a column here, so names
                            // ending in B to E, such as CALLAZA_E001B, are copied, unlike in the
                            // 2006 form.
                            if (callaza_l_sColName.IndexOf("9", callaza_l_sColName.Length - 1) == -1 &&
                                callaza_l_sColName.IndexOf("A", callaza_l_sColName.Length - 1) == -1)
                            {
                                // With rounding on, 1234.56 is stored as 1234 and -1234.56 as
                                // -1234. With it off, 1234.56 is stored unchanged.
                                if (this.callaza_i_bZaokruhlovanie)
                                {
                                    // An empty or DBNull value gives "", which double.Parse
                                    // rejects with a FormatException in both branches.
                                    callaza_l_dValue = double.Parse(callaza_a_drVykazZiSt[callaza_l_sColName].ToString());
                                    callaza_l_dValue = Math.Sign(callaza_l_dValue)*Math.Floor(Math.Abs(callaza_l_dValue));
                                    callaza_l_drRow[callaza_l_sColName] = Convert.ToInt64(Math.Floor(callaza_l_dValue));
                                }
                                else
                                {
                                    callaza_l_drRow[callaza_l_sColName] = double.Parse(callaza_a_drVykazZiSt[callaza_l_sColName].ToString());
                                }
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
                    callaza_l_drRow             = callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].NewRow();
                    callaza_l_drRow["CALLAZA_EICO"] = System.DBNull.Value;
                    callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].Rows.Add(callaza_l_drRow);
                    callaza_l_drRow             = callaza_a_dsVykazZiSt.Tables["Stlpce"].NewRow();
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
