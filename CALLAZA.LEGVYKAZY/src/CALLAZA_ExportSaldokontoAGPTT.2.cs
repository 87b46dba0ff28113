/*
 * Builds a delimited text export from three query results: a header query, a data query run after
 * a placeholder substitution, and a file-settings query whose first row supplies the separator,
 * name parts and encoding. When every result has rows, the first header row gets the caller's date
 * and type, and a file is created through CALLAZA_ExportTXT. Header lines are then written before
 * data lines and the file is closed. The method returns true only on that path; an empty result or
 * a failed file creation shows a message box and returns false. Exceptions from the queries or
 * from writing are rethrown to the caller.
 */
using System;
using System.Data;
using CALLAZA.Base;
namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Summary description for CALLAZA_ExportSaldokontoAGPTT.
	/// </summary>
	public class CALLAZA_ExportSaldokontoAGPTT
	{
		//**************************************************************************
		//
		// Definicia Premennych
		//
		//**************************************************************************
		#region CALLAZA_Variables
		CALLAZA_Bussiness callaza_i_clsBusiness = null;
		/// <summary>
		/// Passed as the class key to CALLAZA_m_GetErrMsgBusiness together with message ids such as
		/// CALLAZA_m_ExportSaldokontoAGPTT_01.
		/// </summary>
		private string callaza_i_clsClassName = "CALLAZA_ExportSaldokontoAGPTT";		// Nazov triedy pre ErrMsg
		private string callaza_i_sErrMsg = System.String.Empty;						// Chybova correspondence
		#endregion CALLAZA_Variables

		//**************************************************************************
		//
		// Definicia Constructora
		//
		//**************************************************************************
		#region CALLAZA_Constructor
		
		// Business
		public CALLAZA_ExportSaldokontoAGPTT(CALLAZA_Bussiness callaza_a_clsBusiness)
		{
			// The stored business object runs the queries, supplies messages and is handed to each
			// CALLAZA_ExportTXT this class creates.
			callaza_i_clsBusiness = callaza_a_clsBusiness;
		}
		#endregion CALLAZA_Constructor

		//**************************************************************************
		//
		// Definicia Properties
		//
		//**************************************************************************
		#region CALLAZA_Properties

		// Pristup k Business triede
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get
			{
				return callaza_i_clsBusiness;
			}
		}
		#endregion CALLAZA_Properties

		//**************************************************************************
		//
		// Definicia Metod
		//
		//**************************************************************************
		#region CALLAZA_Methods

		public bool CALLAZA_m_ExportSaldokontoAGPTT(string callaza_a_sSelectReportAGPTTHlavicka,
												string callaza_a_sDatum,
												string callaza_a_sTyp,
												string callaza_a_sSelectExecSaldokonto,
												string callaza_a_sSelectReportAGPTTSubor,
												ref string callaza_a_sReportsPathFile)

		{
			bool callaza_loc_bResult = false;
			System.Data.DataTable callaza_loc_dtSaldokontoHlavicka	= null;
			System.Data.DataTable callaza_loc_dtDataTable			= null;
			System.Data.DataTable callaza_loc_dtSaldokontoSubor		= null;
			// A new exporter per call owns the open file for just this export; it shares the
			// business object, so the output folder is resolved the same way.
			CALLAZA_ExportTXT callaza_loc_clsExportTxt					= new CALLAZA_ExportTXT(CALLAZA_p_Bussiness);
			string callaza_loc_sSeparator							= string.Empty;

			// Cleared first, so it stays empty when any query comes back without rows.
			callaza_a_sReportsPathFile = string.Empty;

			try
			{
				callaza_loc_dtSaldokontoHlavicka 	= CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectReportAGPTTHlavicka);
				// The placeholder token 'callaza_Akcia', quotes included, is replaced with the
				// literal 5, so the query must carry that exact quoted token or it runs unchanged.
				callaza_loc_dtDataTable				= CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectExecSaldokonto.Replace("'callaza_Akcia'", "5"));
				callaza_loc_dtSaldokontoSubor		= CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectReportAGPTTSubor);

				// All three row counts are checked; the settings table is read only for its first
				// row and is never written to the file.
				if(callaza_loc_dtSaldokontoHlavicka.Rows.Count > 0 & callaza_loc_dtDataTable.Rows.Count > 0 & callaza_loc_dtSaldokontoSubor.Rows.Count > 0)
				{
					// Only the first header row receives the date and type; the header query must
					// return columns named Datum and TypReportu or the DataRow indexer throws.
					callaza_loc_dtSaldokontoHlavicka.Rows[0]["Datum"]			= callaza_a_sDatum;
					callaza_loc_dtSaldokontoHlavicka.Rows[0]["TypReportu"]		= callaza_a_sTyp;

					// One separator, taken from the first settings row, is used for both header
					// and data lines.
					callaza_loc_sSeparator = callaza_loc_dtSaldokontoSubor.Rows[0]["OddelovacPoloziek"].ToString();

					// File name is NazovSuboru + type + PriponaSuboru; it is only a bare name
					// here, the output directory is prefixed inside CALLAZA_m_CreateReportFile and
					// the full path is returned through the ref parameter.
					callaza_a_sReportsPathFile = callaza_loc_dtSaldokontoSubor.Rows[0]["NazovSuboru"].ToString() + callaza_a_sTyp + callaza_loc_dtSaldokontoSubor.Rows[0]["PriponaSuboru"].ToString();


					// Append false makes the writer replace any existing file of that name; a
					// false result means the output folder was not verified or the writer could
					// not be opened.
					if (callaza_loc_clsExportTxt.CALLAZA_m_CreateReportFile(
												ref callaza_a_sReportsPathFile,
												false,
											 callaza_loc_dtSaldokontoSubor.Rows[0]["Encoding"].ToString()))
					{
						// Header rows are written before data rows, one line per row, so the file
						// starts with the header.
						callaza_loc_clsExportTxt.CALLAZA_m_Export(ref callaza_loc_dtSaldokontoHlavicka, callaza_loc_sSeparator);
						callaza_loc_clsExportTxt.CALLAZA_m_Export(ref callaza_loc_dtDataTable, callaza_loc_sSeparator);

						// Closing flushes buffered text; without it the end of the file could be
						// missing.
						callaza_loc_clsExportTxt.CALLAZA_m_CloseReportFile();

						callaza_loc_bResult = true;
					}
					else
					{
						// %par1% receives the path as returned by the exporter, which already
						// includes the output folder when that folder was verified.
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_clsClassName, "CALLAZA_m_ExportSaldokontoAGPTT_01");
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sReportsPathFile);
						CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
					}
				}
				else
				{
					// One message per empty result is concatenated with nothing between them; for
					// example an empty header and an empty settings result give message 03
					// followed by message 05, which is then placed into message 02.
					callaza_i_sErrMsg = (callaza_loc_dtSaldokontoHlavicka.Rows.Count == 0 ? CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_clsClassName, "CALLAZA_m_ExportSaldokontoAGPTT_03") : "") +
									(callaza_loc_dtDataTable.Rows.Count == 0 ? CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_clsClassName, "CALLAZA_m_ExportSaldokontoAGPTT_04") : "") +
									(callaza_loc_dtSaldokontoSubor.Rows.Count == 0 ? CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_clsClassName, "CALLAZA_m_ExportSaldokontoAGPTT_05") : "");
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_clsClassName, "CALLAZA_m_ExportSaldokontoAGPTT_02").Replace("%par1%", callaza_i_sErrMsg);
					CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
				}
			}
			catch(Exception p_exception)
			{
				throw p_exception;
			}
			return callaza_loc_bResult;
		}
		#endregion CALLAZA_Methods
	}
}
