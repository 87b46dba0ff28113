/*
 * Turns one data row of statement figures, a hashtable of first-page values and a table of
 * descriptions into a PDF through a DataSet built from a schema. CALLAZA_m_TlacVykazZiStROPO
 * creates the empty DataSet from the schema and hands it to CALLAZA_m_FillDataSet. It then picks
 * the output folder and asks CALLAZA_ReportPDF to render and save. CALLAZA_m_FillDataSet adds one
 * row each to VykazZiStROPO, Popisy and Stlpce and links the last two to the header row, or adds
 * placeholder rows when the input is empty. The instance holds the business object from the
 * constructor and the last error message.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using CrystalDecisions.Shared;
using CALLAZA.Base;
using CrystalDecisions.CrystalReports.Engine;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_TlacVykazZiStROPO
    {
        /// <summary>
        /// Source of the paths, the output folder, the SBO application and the language lookups
        /// used below; set by the constructor and exposed read-only.
        /// </summary>
        private CALLAZA_Bussiness callaza_i_clsBusiness;
        /// <summary>
        /// Holds the last localized folder message; it is set only when the output folder is
        /// missing.
        /// </summary>
        private string callaza_i_sErrMsg;
        public CALLAZA_TlacVykazZiStROPO(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            callaza_i_sErrMsg = string.Empty;
            callaza_i_clsBusiness = callaza_a_clsBusiness;
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsBusiness;
            }
        }

        /// <summary>
        /// Builds the 2006 statement from the fixed CALLAZA_VykazZiStROPO2006sk_1 schema and
        /// template and saves it as a PDF. When the output folder does not exist, nothing is saved
        /// and only a message box is shown, so the caller gets no exception for that case.
        /// </summary>
        public void CALLAZA_m_TlacVykazZiStROPO(DataRow callaza_a_drVykazZiSt, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
        {
            CALLAZA_ReportPDF callaza_l_clsReport;
            string callaza_l_sFullPathRptName = "";
            string callaza_l_sFullReportsPathName = string.Empty;

            try
            {
                callaza_l_clsReport = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);
                // The DataSet starts empty, which CALLAZA_m_FillDataSet relies on when it links
                // rows through Rows[0].
                DataSet callaza_l_dsVykazZiSt = callaza_l_clsReport.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_VykazZiStROPO2006sk_1" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                callaza_l_dsVykazZiSt = CALLAZA_m_FillDataSet(callaza_l_dsVykazZiSt,callaza_a_drVykazZiSt,callaza_a_htPrvaStrana,callaza_a_dtPopisy);

                callaza_l_sFullPathRptName = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_VykazZiStROPO2006sk_1" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                // An empty string from CALLAZA_m_GetOutputDir means no folder was chosen, so the
                // add-on's reports folder is used instead.
                callaza_l_sFullReportsPathName = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (callaza_l_sFullReportsPathName == "")
                {
                    callaza_l_sFullReportsPathName = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                }
                if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sFullReportsPathName))
                {
                    callaza_l_clsReport.CALLAZA_m_CreatePDFAndSave(callaza_l_dsVykazZiSt,callaza_l_sFullPathRptName, callaza_l_sFullReportsPathName);
                }
                else
                {
                    
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    // %par1% in the localized text is replaced by the folder path that was
                    // checked.
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sFullReportsPathName), 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fills the schema DataSet in place and returns the same instance. Real data is used only
        /// when the data row has columns and the hashtable has entries; otherwise placeholders are
        /// added. Each hashtable key read below must be present, because a missing key yields null
        /// and ToString then throws. Each data row column must also exist, or DataRow indexing
        /// throws.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsVykazZiSt, DataRow callaza_a_drVykazZiSt, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
        {
            DataRow callaza_l_drNew = null;

            try
            {
                // Called before the double.Parse calls below, which read amounts with the current
                // culture, so any culture set by this call decides how text such as 1234.56 is
                // read.
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                if (callaza_a_drVykazZiSt.ItemArray.Length > 0 && callaza_a_htPrvaStrana.Count > 0)
                {
                    // Header fields come from two sources, first-page values from the hashtable
                    // and the remaining fields from the data row, and all are stored as strings.
                    callaza_l_drNew = callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].NewRow();
                    callaza_l_drNew["CALLAZA_CD"] = callaza_a_htPrvaStrana["CALLAZA_CD"].ToString();
                    callaza_l_drNew["CALLAZA_CM"] = callaza_a_htPrvaStrana["CALLAZA_CM"].ToString();
                    callaza_l_drNew["CALLAZA_CR"] = callaza_a_htPrvaStrana["CALLAZA_CR"].ToString();
                    callaza_l_drNew["CALLAZA_EICO"] = callaza_a_drVykazZiSt["CALLAZA_EICO"].ToString();
                    callaza_l_drNew["CALLAZA_EMES"] = callaza_a_htPrvaStrana["CALLAZA_EMES"].ToString();
                    callaza_l_drNew["CALLAZA_EROK"] = callaza_a_htPrvaStrana["CALLAZA_EROK"].ToString();
                    callaza_l_drNew["CALLAZA_EOKR"] = callaza_a_drVykazZiSt["CALLAZA_EOKR"].ToString();
                    callaza_l_drNew["CALLAZA_EOBC"] = callaza_a_drVykazZiSt["CALLAZA_EOBC"].ToString();
                    callaza_l_drNew["CALLAZA_EOM1"] = callaza_a_drVykazZiSt["CALLAZA_EOM1"].ToString();
                    callaza_l_drNew["CALLAZA_EOM2"] = callaza_a_htPrvaStrana["CALLAZA_EOM2"].ToString();
                    callaza_l_drNew["CALLAZA_CPF"] = callaza_a_htPrvaStrana["CALLAZA_CPF"].ToString();
                    callaza_l_drNew["CALLAZA_EULC"] = callaza_a_drVykazZiSt["CALLAZA_EULC"].ToString();
                    callaza_l_drNew["CALLAZA_EPSC"] = callaza_a_drVykazZiSt["CALLAZA_EPSC"].ToString();
                    callaza_l_drNew["CALLAZA_EOBEC"] = callaza_a_drVykazZiSt["CALLAZA_EOBEC"].ToString();
                    callaza_l_drNew["CALLAZA_EPT"] = callaza_a_drVykazZiSt["CALLAZA_EPT"].ToString();
                    callaza_l_drNew["CALLAZA_ETEL"] = callaza_a_drVykazZiSt["CALLAZA_ETEL"].ToString();
                    callaza_l_drNew["CALLAZA_EFAX"] = callaza_a_drVykazZiSt["CALLAZA_EFAX"].ToString();
                    callaza_l_drNew["CALLAZA_EM"] = callaza_a_htPrvaStrana["CALLAZA_EM"].ToString();
                    callaza_l_drNew["CALLAZA_CDZ"] = callaza_a_htPrvaStrana["CALLAZA_CDZ"].ToString();
                    callaza_l_drNew["CALLAZA_CMZ"] = callaza_a_htPrvaStrana["CALLAZA_CMZ"].ToString();
                    callaza_l_drNew["CALLAZA_CRZ"] = callaza_a_htPrvaStrana["CALLAZA_CRZ"].ToString();
                    callaza_l_drNew["CALLAZA_EODD"] = callaza_a_htPrvaStrana["CALLAZA_EODD"].ToString();
                    callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].Rows.Add(callaza_l_drNew);

                    // One Popisy row collects every description: for each input row, the column
                    // named by NazovItemu gets Popis and the same name with U appended gets Ucet.
                    // A repeated NazovItemu overwrites the earlier values, and an empty table
                    // still adds one row with default values.
                    callaza_l_drNew = callaza_a_dsVykazZiSt.Tables["Popisy"].NewRow();
                    foreach (DataRow callaza_l_drDataTable in callaza_a_dtPopisy.Rows)
                    {
                        callaza_l_drNew[callaza_l_drDataTable["NazovItemu"].ToString()] = callaza_l_drDataTable["Popis"].ToString();
                        callaza_l_drNew[callaza_l_drDataTable["NazovItemu"].ToString() + "U"] = callaza_l_drDataTable["Ucet"].ToString();
                    }
                    callaza_a_dsVykazZiSt.Tables["Popisy"].Rows.Add(callaza_l_drNew);
                    // Rows[0] is the row just added because the DataSet came empty from the
                    // schema; SetParentRow relies on the relation between VykazZiStROPO and Popisy
                    // defined there.
                    callaza_a_dsVykazZiSt.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].Rows[0]);

                    callaza_l_drNew = callaza_a_dsVykazZiSt.Tables["Stlpce"].NewRow();
                    double callaza_l_dZaokruhli = 0;
                    // Walks every column of the source row's table, so each selected amount goes
                    // into Stlpce under the same name, and the Stlpce schema must have that column
                    // or the assignment throws.
                    foreach (DataColumn callaza_l_dcColumn in callaza_a_drVykazZiSt.Table.Columns)
                    {
                        // Only columns with CALLAZA_E0 or CALLAZA_E9 in their name are amounts for
                        // Stlpce; all other columns of the data row are ignored.
                        if (callaza_l_dcColumn.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || callaza_l_dcColumn.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)
                        {
                            // IndexOf starting at Length - 1 tests only the last character, so
                            // names ending in 9, A, B, C, D or E are skipped. For example,
                            // CALLAZA_E0011 is copied but a name ending in A is not.
                            if (callaza_l_dcColumn.ColumnName.IndexOf("9", callaza_l_dcColumn.ColumnName.Length - 1) == -1 && callaza_l_dcColumn.ColumnName.IndexOf("A", callaza_l_dcColumn.ColumnName.Length - 1) == -1 && callaza_l_dcColumn.ColumnName.IndexOf("B", callaza_l_dcColumn.ColumnName.Length - 1) == -1 && callaza_l_dcColumn.ColumnName.IndexOf("C", callaza_l_dcColumn.ColumnName.Length - 1) == -1 && callaza_l_dcColumn.ColumnName.IndexOf("D", callaza_l_dcColumn.ColumnName.Length - 1) == -1 && callaza_l_dcColumn.ColumnName.IndexOf("E", callaza_l_dcColumn.ColumnName.Length - 1) == -1)
                            {                               
                                // A DBNull or empty value turns into empty text, and double.Parse
                                // then throws a FormatException that reaches the caller.
                                callaza_l_dZaokruhli = double.Parse(callaza_a_drVykazZiSt[callaza_l_dcColumn.ColumnName].ToString());
                                // Truncates toward zero: 1234.99 becomes 1234 and -1234.99 becomes
                                // -1234, where Math.Floor alone would give -1235.
                                callaza_l_dZaokruhli = Math.Sign(callaza_l_dZaokruhli) * Math.Floor(Math.Abs(callaza_l_dZaokruhli));
                                // The value is already whole, so this Floor changes nothing;
                                // Convert.ToInt64 stores it as a long and throws OverflowException
                                // outside the Int64 range.
                                callaza_l_drNew[callaza_l_dcColumn.ColumnName] = Convert.ToInt64(Math.Floor(callaza_l_dZaokruhli));
                            }
                        }
                    }
                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows.Add(callaza_l_drNew);
                    // Links the amounts row to the same header row as Popisy.
                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].Rows[0]);
                }
                else
                {
                    // Fallback: a header row with a null CALLAZA_EICO and a linked Stlpce row with
                    // a null CALLAZA_E0011. Popisy gets no row.
                    callaza_l_drNew = callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].NewRow();
                    callaza_l_drNew["CALLAZA_EICO"] = System.DBNull.Value;
                    callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].Rows.Add(callaza_l_drNew);

                    callaza_l_drNew = callaza_a_dsVykazZiSt.Tables["Stlpce"].NewRow();
                    callaza_l_drNew["CALLAZA_E0011"] = System.DBNull.Value;
                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows.Add(callaza_l_drNew);
                    callaza_a_dsVykazZiSt.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsVykazZiSt.Tables["VykazZiStROPO"].Rows[0]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return callaza_a_dsVykazZiSt;
        }

    }
}
