/*
 * Turns one source DataRow, a Hashtable of first-page values and a table of label rows into a PDF.
 * CALLAZA_m_TlacSuvahaROPO7 creates a DataSet from an XSD schema and has CALLAZA_m_FillDataSet
 * fill its SuvahaROPO, Popisy and Stlpce tables. It then passes the DataSet and the rounding flag
 * to CALLAZA_ReportPDF, which renders it through a .rpt file picked by the template name and saves
 * the result in the output folder. Set the template and rounding setters before printing, because
 * both are read while filling and rendering. If the output folder does not exist, a message box is
 * shown and no PDF is made.
 */
using System;
using System.Data;
using System.Collections;
using CALLAZA.Base;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.AddOn;
using SAPbobsCOM;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Tlač Súvahy ROPO
	/// </summary>
	public partial class CALLAZA_TlacSuvahaROPO7
	{
        /// <summary>
        /// Set only when the output folder is missing, and then shown to the user with the folder
        /// path filled in.
        /// </summary>
        private string      callaza_i_sErrMsg;
        /// <summary>
        /// Picks the .rpt file. When it equals "suvahaROPO2009sk_1" exactly, it also makes
        /// CALLAZA_EMA come from the source row instead of the hashtable.
        /// </summary>
        private string      callaza_i_sTemplateSuvaha;
        /// <summary>
        /// When true, the selected amount columns are cut to whole numbers toward zero in the data,
        /// and the same flag is passed to the report.
        /// </summary>
        private bool        callaza_i_bZaokruhlovanie;

        public CALLAZA_TlacSuvahaROPO7(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            callaza_i_sErrMsg           = string.Empty;
            callaza_i_sTemplateSuvaha   = ""; //default nastavenie
            callaza_i_bZaokruhlovanie   = true; //default nastavenie
            // The business object supplies every directory path, the output folder and the SBO
            // application used for message boxes.
            callaza_i_clsBusiness       = callaza_a_clsBusiness;
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBusiness;}
        }
        /// <summary>
        /// Write-only. It must be set before printing, since both the report path and one field
        /// choice in the fill step read it.
        /// </summary>
        public string CALLAZA_p_TemplateSuvaha
        {
            set { callaza_i_sTemplateSuvaha = value; }
        }
        /// <summary>
        /// Write-only. Leaving it unset keeps rounding on.
        /// </summary>
        public bool Rounding
        {
            set { callaza_i_bZaokruhlovanie = value; }
        }
        /// <summary>
        /// Fills the DataSet first and checks the folder afterwards, so a missing folder still
        /// costs the full fill. Exceptions from filling or rendering are rethrown to the caller.
        /// </summary>
        public void CALLAZA_m_TlacSuvahaROPO7(DataRow callaza_a_drSuvaha, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
	    {
            CALLAZA_ReportPDF       clsReportPDF        = null;
            string              sPathReportRPT      = "";
            string              sPathSaveFolder     = "";
	        try
	        {
                clsReportPDF = new CALLAZA.Base.CALLAZA_ReportPDF(CALLAZA_p_Bussiness);
                // The schema must define the SuvahaROPO, Popisy and Stlpce tables and their
                // relations, because the fill step indexes them by name and calls SetParentRow.
                DataSet dsPrint = clsReportPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_SuvahaROPO2007sk_1"+CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                dsPrint = CALLAZA_m_FillDataSet(dsPrint, callaza_a_drSuvaha, callaza_a_htPrvaStrana, callaza_a_dtPopisy);
                // The report file name comes from the template. With the default empty template,
                // the name is just "CALLAZA_" plus the extension.
                sPathReportRPT   = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_" + callaza_i_sTemplateSuvaha + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                // An empty output directory falls back to the add-on's reports directory, which
                // then goes through the same existence check.
                sPathSaveFolder  = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (sPathSaveFolder == "")
                {
                    sPathSaveFolder = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                }
                if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sPathSaveFolder))
                {
                    Hashtable htFormulasSuvaha = new Hashtable();
                    htFormulasSuvaha.Add("@Zaokruhlenie",callaza_i_bZaokruhlovanie); //parameter predavany do reportu, parametricke zaokruhlovanie na cela cisla
                    clsReportPDF.CALLAZA_m_CreatePDFAndSave(dsPrint, sPathReportRPT, sPathSaveFolder, htFormulasSuvaha);
                }
                else
                {
                    // The message text contains %par1%, which is replaced with the folder that was
                    // not found.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", sPathSaveFolder),1,"","","");
                }
            }
            catch(Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Returns the same DataSet it was given. In the full branch it adds one row to each of the
        /// three tables and links the Popisy and Stlpce rows to the SuvahaROPO row. Otherwise it
        /// adds only a nearly empty SuvahaROPO row and a linked Stlpce row.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsSuvaha, DataRow callaza_a_drSuvaha, Hashtable callaza_a_htPrvaStrana, DataTable callaza_a_dtPopisy)
        {
            DataRow   drData;
            try
            {
                // Runs before the double.Parse calls below, which use the current culture's number
                // format because no provider is passed.
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // ItemArray.Length is the column count of the row, so a row whose values are all
                // empty still takes the full branch. Every hashtable key read below must be
                // present, since a missing key yields null and ToString then throws.
                if (callaza_a_drSuvaha.ItemArray.Length != 0 && callaza_a_htPrvaStrana.Count > 0)
                {
                    drData = callaza_a_dsSuvaha.Tables["SuvahaROPO"].NewRow();
                    drData["CALLAZA_CD"]   = callaza_a_htPrvaStrana["CALLAZA_CD"].ToString();
                    drData["CALLAZA_CM"]   = callaza_a_htPrvaStrana["CALLAZA_CM"].ToString();
                    drData["CALLAZA_CR"]   = callaza_a_htPrvaStrana["CALLAZA_CR"].ToString();
                    // Only the text "1" puts an "x" in the flag column. Any other value leaves the
                    // column at its schema default.
                    if (callaza_a_htPrvaStrana["CALLAZA_OUZR"].ToString() == "1")
                        drData["CALLAZA_OUZR"] = "x";
                    if (callaza_a_htPrvaStrana["CALLAZA_OUZM"].ToString() == "1")
                        drData["CALLAZA_OUZM"] = "x";
                    // Address and contact fields come from the source row, while period and date
                    // fields come from the hashtable. Each name must exist in both the source and
                    // the target table.
                    drData["CALLAZA_EICO"] = callaza_a_drSuvaha["CALLAZA_EICO"].ToString();
                    drData["CALLAZA_CMOO"] = callaza_a_htPrvaStrana["CALLAZA_CMOO"].ToString();
                    drData["CALLAZA_CROO"] = callaza_a_htPrvaStrana["CALLAZA_CROO"].ToString();
                    drData["CALLAZA_CMOD"] = callaza_a_htPrvaStrana["CALLAZA_CMOD"].ToString();
                    drData["CALLAZA_CROD"] = callaza_a_htPrvaStrana["CALLAZA_CROD"].ToString();
                    drData["CALLAZA_EOM1"] = callaza_a_drSuvaha["CALLAZA_EOM1"].ToString();
                    drData["CALLAZA_EOM2"] = callaza_a_htPrvaStrana["CALLAZA_EOM2"].ToString();
                    drData["CALLAZA_EULC"] = callaza_a_drSuvaha["CALLAZA_EULC"].ToString();
                    drData["CALLAZA_EPSC"] = callaza_a_drSuvaha["CALLAZA_EPSC"].ToString(); 
                    drData["CALLAZA_EOBEC"] = callaza_a_drSuvaha["CALLAZA_EOBEC"].ToString();
                    drData["CALLAZA_ETEL"] = callaza_a_drSuvaha["CALLAZA_ETEL"].ToString();
                    drData["CALLAZA_EFAX"] = callaza_a_drSuvaha["CALLAZA_EFAX"].ToString();
                    if (callaza_i_sTemplateSuvaha == "suvahaROPO2009sk_1") //bohuzial musim takto natvrdo
                        drData["CALLAZA_EMA"] = callaza_a_drSuvaha["CALLAZA_EMA"].ToString();
                    else
                        drData["CALLAZA_EMA"] = callaza_a_htPrvaStrana["CALLAZA_EMA"].ToString();
                    drData["CALLAZA_CDZ"] = callaza_a_htPrvaStrana["CALLAZA_CDZ"].ToString();
                    drData["CALLAZA_CMZ"] = callaza_a_htPrvaStrana["CALLAZA_CMZ"].ToString();
                    drData["CALLAZA_CRZ"] = callaza_a_htPrvaStrana["CALLAZA_CRZ"].ToString();
                    drData["CALLAZA_EODD"] = callaza_a_htPrvaStrana["CALLAZA_EODD"].ToString();
                    drData["CALLAZA_EZAO"] = callaza_a_htPrvaStrana["CALLAZA_EZAO"].ToString();
                    callaza_a_dsSuvaha.Tables["SuvahaROPO"].Rows.Add(drData);

                    //Popisy
                    drData = callaza_a_dsSuvaha.Tables["Popisy"].NewRow();
                    // Each label row names up to two target columns through OznacItem and
                    // PopisItem, and an empty name skips that half. If two rows name the same
                    // column, the later one wins. A name that is not a Popisy column throws.
                    foreach(DataRow drTMP in callaza_a_dtPopisy.Rows)
                    {
                        string sOznac = drTMP["OznacItem"].ToString();
                        string sPopis = drTMP["PopisItem"].ToString();
                        if(sOznac != "")
                        {
                            drData[sOznac]        = drTMP["Oznac"].ToString();
                        }
                        if(sPopis != "")
                        {
                           drData[sPopis]         = drTMP["Popis"].ToString();
                        }
                    }
                    callaza_a_dsSuvaha.Tables["Popisy"].Rows.Add(drData);
                    // Rows[0] is the row just added, because the DataSet comes fresh from the
                    // schema. Each table gets exactly one row here.
                    callaza_a_dsSuvaha.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaROPO"].Rows[0]);

                    drData = callaza_a_dsSuvaha.Tables["Stlpce"].NewRow();
                    double dTemp = 0;
                    // Picks source columns whose name contains CALLAZA_E0, CALLAZA_E1, CALLAZA_E9
                    // or CALLAZA_E8 and whose last character is not 7, 8, 9 or "a". For example,
                    // CALLAZA_E0011 is copied and CALLAZA_E0017 is skipped. Every picked column
                    // must also exist in Stlpce.
                    foreach (DataColumn dcColumn in callaza_a_drSuvaha.Table.Columns)
                    {
                        if(dcColumn.ColumnName.IndexOf("CALLAZA_E0",0) > -1 || dcColumn.ColumnName.IndexOf("CALLAZA_E1",0) > -1 || dcColumn.ColumnName.IndexOf("CALLAZA_E9",0) > -1|| dcColumn.ColumnName.IndexOf("CALLAZA_E8",0) > -1) 
                        {
                            if(dcColumn.ColumnName.IndexOf("7",dcColumn.ColumnName.Length - 1) == -1 && dcColumn.ColumnName.IndexOf("8",dcColumn.ColumnName.Length - 1) == -1 && dcColumn.ColumnName.IndexOf("9",dcColumn.ColumnName.Length - 1) == -1 && dcColumn.ColumnName.IndexOf("a",dcColumn.ColumnName.Length - 1) == -1 )
                            { 
                                if(callaza_i_bZaokruhlovanie)
                                {
                                    // The source value must parse as a number, so an empty or
                                    // DBNull value throws FormatException.
                                    dTemp = double.Parse(callaza_a_drSuvaha[dcColumn.ColumnName].ToString());
                                    // This truncates toward zero instead of flooring. For -1234.56
                                    // it gives -1 * 1234 = -1234, while Math.Floor alone would
                                    // give -1235. The outer Math.Floor on the next line leaves the
                                    // whole number unchanged before it is converted to Int64.
                                    dTemp = Math.Sign(dTemp) * Math.Floor(Math.Abs(dTemp));
                                    drData[dcColumn.ColumnName]  = Convert.ToInt64(Math.Floor(dTemp));
                                }
                                else
                                    drData[dcColumn.ColumnName] = double.Parse(callaza_a_drSuvaha[dcColumn.ColumnName].ToString());
                            }
                        }
                    }   
                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows.Add(drData);
                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaROPO"].Rows[0]);

                }
                else
                {
                    // Placeholder rows give the report a parent row and one linked Stlpce row to
                    // bind to. No Popisy row is added in this branch.
                    drData = callaza_a_dsSuvaha.Tables["SuvahaROPO"].NewRow();
                    drData["CALLAZA_EICO"]   = System.DBNull.Value;
                    callaza_a_dsSuvaha.Tables["SuvahaROPO"].Rows.Add(drData);

                    drData = callaza_a_dsSuvaha.Tables["Stlpce"].NewRow();
                    drData["CALLAZA_E0011"]   = System.DBNull.Value;
                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows.Add(drData);
                    callaza_a_dsSuvaha.Tables["Stlpce"].Rows[0].SetParentRow(callaza_a_dsSuvaha.Tables["SuvahaROPO"].Rows[0]);
                }
                    
            }
            catch(Exception e)
            {
                throw e;
            }
            return callaza_a_dsSuvaha;
        }
	}
}
