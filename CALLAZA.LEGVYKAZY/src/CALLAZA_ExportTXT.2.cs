/*
 * Writes DataTable rows as delimited text lines into one file held open by the callaza_i_strReport
 * writer. Callers call CALLAZA_m_CreateReportFile first, then CALLAZA_m_Export any number of
 * times, then CALLAZA_m_CloseReportFile. Rows exported before a file is created are dropped,
 * because the write step skips a null writer. Creation resolves the output folder through the
 * business object and prefixes it to the name passed by reference. Creation errors are shown and
 * turned into false, while write and close errors are shown and rethrown.
 */
using System;
using System.Data;
using CALLAZA.Base;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Summary description for CALLAZA_ExportTXT.
	/// </summary>
	public class CALLAZA_ExportTXT
	{
		//**********************************************************************************
		//
		// Definicia premennych
		//
		//**********************************************************************************
		#region CALLAZA_Variables
		CALLAZA_Bussiness callaza_i_clsBusiness = null;
		/// <summary>
		/// Null until CALLAZA_m_CreateReportFile succeeds; every write and the close go through
		/// this one writer.
		/// </summary>
		System.IO.StreamWriter callaza_i_strReport;
		/// <summary>
		/// Prefixed to the method name in the error message boxes.
		/// </summary>
		private string callaza_i_sFormName = "CALLAZA_ExportTXT";						// Nazov trieda pre ErrMsg
		private string callaza_i_sErrMsg = System.String.Empty;						// Chybova correspondence
		#endregion CALLAZA_Variables

		//**********************************************************************************
		//
		// Definicia Constructora
		//
		//**********************************************************************************
		#region CALLAZA_Constructor

		public CALLAZA_ExportTXT(CALLAZA_Bussiness callaza_a_clsBusiness)
		{
			callaza_i_clsBusiness = callaza_a_clsBusiness;
		}
		#endregion CALLAZA_Constructor

		//**********************************************************************************
		//
		// Definicia Properties
		//
		//**********************************************************************************
		#region CALLAZA_Properies

		// Pristup k CALLAZA_Bussiness
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get
			{
				return callaza_i_clsBusiness;
			}
		}

		#endregion CALLAZA_Properies

		//**********************************************************************************
		//
		// Definicia metod
		//
		//**********************************************************************************
		#region CALLAZA_Methods

		/// <summary>
		/// Metoda zapis datovej tabulky do textoveho suboru
		/// </summary>
		/// <param name="callaza_a_dtInputTable"></param>
		/// <param name="callaza_a_sSeparator"></param>
		public void CALLAZA_m_Export(ref DataTable callaza_a_dtInputTable, string callaza_a_sSeparator)
		{
			try
			{
				string callaza_loc_sReport = "";

				// hodnoty DataTabulky
				foreach (DataRow dataRow in callaza_a_dtInputTable.Rows)
				{
					callaza_loc_sReport = "";
					//hodnoty riadku
					for(int i = 0; i < dataRow.ItemArray.Length; i++)
					{
						// The separator is added before every column except the first, so empty
						// values keep their position; for example values "", "A", "B" with ";"
						// give ";A;B".
						if(i > 0)
						{
							callaza_loc_sReport = callaza_loc_sReport + callaza_a_sSeparator;
						}
						// DBNull values become empty text, and numbers and dates use their
						// ToString formatting in the current culture.
						callaza_loc_sReport = callaza_loc_sReport + dataRow[i].ToString();
					}
					// WriteLine ends each row with the writer's line terminator, so one row is one
					// line.
					CALLAZA_m_WriteReportFile(callaza_loc_sReport);

				}
			}
			catch (Exception p_exception)
			{
				throw p_exception;
			}
		}

		/// <summary>
		/// Metoda pre vytvorenie textoveho suboru
		/// </summary>
		/// <param name="callaza_a_sReportsPathFile"></param>
		/// <param name="callaza_a_bAppend"></param>
		/// <returns></returns>
		public bool CALLAZA_m_CreateReportFile(ref string callaza_a_sReportsPathFile, bool callaza_a_bAppend, string callaza_a_sEncoding)
		{
			bool callaza_loc_bResult = false;

			try
			{
				string callaza_loc_sPathSuc;
				// When the folder check returns false, the method returns false without a message
				// and leaves reporting to the caller.
				if (CALLAZA_p_Bussiness.CALLAZA_m_GetVerifyOutputDir(out callaza_loc_sPathSuc))
				{
					// Folder and name are joined by plain concatenation, so the name passed in
					// comes back as the full path used in the caller's messages.
					callaza_a_sReportsPathFile = callaza_loc_sPathSuc + callaza_a_sReportsPathFile;

					// Upper-casing makes the match case-insensitive; any other text, including an
					// empty one, selects UTF-8.
					switch (callaza_a_sEncoding.ToUpper())
					{
						case "UNICODE":
							// On the .NET Framework, Encoding.Unicode is UTF-16 little-endian and
							// Encoding.Default is the system's ANSI code page.
							callaza_i_strReport = new System.IO.StreamWriter(@callaza_a_sReportsPathFile, callaza_a_bAppend, System.Text.Encoding.Unicode);
							break;
						case "ANSI":
							callaza_i_strReport = new System.IO.StreamWriter(@callaza_a_sReportsPathFile, callaza_a_bAppend, System.Text.Encoding.Default);
							break;
						default: //UTF8
							// Encoding.UTF8 makes the writer emit a byte order mark at the start
							// of the file.
							callaza_i_strReport = new System.IO.StreamWriter(@callaza_a_sReportsPathFile, callaza_a_bAppend, System.Text.Encoding.UTF8);
							break;
					}

					callaza_i_strReport.Flush();
					callaza_loc_bResult = true;
				}
			}
			catch (Exception p_exception)
			{
				// Failures such as an invalid path or denied access are shown here and reported as
				// false instead of being thrown.
				CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_CreateReportFile :: " + p_exception.Message);
			}

			return callaza_loc_bResult;
		}

		/// <summary>
		/// Metoda zapis textu do suboru
		/// </summary>
		/// <param name="callaza_a_sText"></param>
		private void CALLAZA_m_WriteReportFile(string callaza_a_sText)
		{
			try
			{
				// Writes are silently skipped while no file is open.
				if(callaza_i_strReport != null)
				{
					callaza_i_strReport.WriteLine(callaza_a_sText);
				}
			}
			catch(Exception p_exception)
			{
				CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_WriteReportFile :: " + p_exception.Message);
				throw p_exception;
			}
		}

		/// <summary>
		/// Metoda pre zatvorenia suboru
		/// </summary>
		public void CALLAZA_m_CloseReportFile()
		{
			try
			{
				if(callaza_i_strReport != null)
				{
					callaza_i_strReport.Flush();
					callaza_i_strReport.Close();
				}
			}
			catch(Exception p_exception)
			{
				CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_CloseReportFile :: " + p_exception.Message);
				throw p_exception;
			}
		}

		#endregion CALLAZA_Methods

	}
}
