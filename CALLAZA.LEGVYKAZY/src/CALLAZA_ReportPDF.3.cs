/*
 * Turns a Crystal Reports template and a DataSet into a PDF on disk and tries to open it.
 * CALLAZA_m_CreatePDFAndSave loads the template, binds the DataSet, fills parameter fields from a
 * Hashtable by their declared type and sets A4 paper and margins. It then calls CALLAZA_m_Export,
 * which picks a numbered file name through CALLAZA_m_SetPath and exports. File names rotate
 * through suffixes 000 to 100, and older files are deleted so the folder holds a bounded set. A
 * name given to the four-argument overload is kept in callaza_i_sFileNamePDF for later calls on
 * the same instance, and the report document is closed and disposed on every path.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Collections;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.IO;
using System.Diagnostics;
using CALLAZA.Base;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Summary description for CALLAZA_ReportPDF.
	/// </summary>
	public class CALLAZA_ReportPDF
	{
		#region Constants
		/// <summary>
		/// Only pdf is handled by CALLAZA_m_Export; other values skip exporting.
		/// </summary>
		public enum FileType
		{
			pdf,
			htm,
			doc
		}
		#endregion

		//**************************************************************************
		//
		// Definicia premennych
		//
		//***************************************************************************
		#region CALLAZA_Variables

		CALLAZA_Bussiness callaza_i_clsBusiness = null;
		
		private string callaza_i_sFormName = "CALLAZA_ReportPDF";		// Nazov triedy
		/// <summary>
		/// Empty means the base name is taken from the template file; it is set only by the
		/// overload that takes a name and is kept across calls.
		/// </summary>
		private string callaza_i_sFileNamePDF = "";

		#endregion CALLAZA_Variables

		//**************************************************************************
		//
		// Definicia Constructora
		//
		//**************************************************************************
		#region CALLAZA_Constructor
		// Business
		public CALLAZA_ReportPDF(CALLAZA_Bussiness callaza_a_clsBusiness)
		{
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

		/// <summary>
		/// Metoda vytvorenie cesty pre ulozenie a vrati meno suboru s priponou
		/// </summary>
		/// <param name="callaza_a_ftOutput"></param>
		/// <param name="callaza_a_rdReport"></param>
		/// <param name="callaza_a_sPathToPdf"></param>
		/// <returns></returns>
		public string CALLAZA_m_Export(FileType callaza_a_ftOutput, ReportDocument callaza_a_rdReport, string callaza_a_sPathToPdf)
		{			
			try
			{
				string callaza_loc_sDatabaseFile;
				// Without an explicit name set through the four-argument
				// CALLAZA_m_CreatePDFAndSave, the base name comes from the template file name; for
				// example C:\R\Saldo.rpt gives Saldo.
				if(callaza_i_sFileNamePDF == "")
				{
					// With no backslash in the path, LastIndexOf gives -1, so the name starts at
					// index 0.
					int callaza_loc_iStart = callaza_a_rdReport.FilePath.LastIndexOf(@"\")+1;
					int callaza_loc_iStop = callaza_a_rdReport.FilePath.LastIndexOf(".") - callaza_loc_iStart;
					callaza_loc_sDatabaseFile = callaza_a_rdReport.FilePath.Substring(callaza_loc_iStart, callaza_loc_iStop);
				}
				else
				{
					callaza_loc_sDatabaseFile = callaza_i_sFileNamePDF;
				}

				// Folder and base name are joined by plain concatenation, so the folder needs a
				// trailing separator or it becomes part of the file name.
				string callaza_loc_FileName = callaza_a_sPathToPdf + callaza_loc_sDatabaseFile;

				CrystalDecisions.Shared.DiskFileDestinationOptions callaza_loc_diskOpts
					= new CrystalDecisions.Shared.DiskFileDestinationOptions();

				switch (callaza_a_ftOutput)
				{
					case FileType.pdf:
						// The numbered name replaces the base; for example folder\Saldo becomes
						// folder\Saldo003.pdf when Saldo000 to Saldo002 exist and Saldo003 does
						// not.
						callaza_loc_FileName = CALLAZA_m_SetPath(callaza_loc_FileName, callaza_a_ftOutput);
						callaza_a_rdReport.ExportOptions.ExportFormatType = ExportFormatType.PortableDocFormat;
						callaza_a_rdReport.ExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
						callaza_loc_diskOpts.DiskFileName = callaza_loc_FileName;
						callaza_a_rdReport.ExportOptions.DestinationOptions = callaza_loc_diskOpts;
						callaza_a_rdReport.Export();
						break;
				}
				// Only the file name, such as Saldo003.pdf, is returned, and the caller adds the
				// folder again; for other file types it is the base name with no suffix.
				FileInfo callaza_loc_FileInfo = new FileInfo(callaza_loc_FileName);
				return callaza_loc_FileInfo.Name;
			}
			catch(Exception p_exception)
			{
				throw p_exception;
			}
		}

		/// <summary>
		/// Metoda kontroly cesty a nasledne vytvorenie noveho mena suboru 
		/// </summary>
		/// <param name="callaza_a_sFile"></param>
		/// <param name="callaza_a_ftOutput"></param>
		/// <returns></returns>
		private string CALLAZA_m_SetPath(string callaza_a_sFile, FileType callaza_a_ftOutput)
		{
			string callaza_loc_sExtension;
			string callaza_loc_sFileOk;
			try
			{
				// The extension is the enum member's name, so FileType.pdf gives .pdf.
				callaza_loc_sExtension = "."+callaza_a_ftOutput.ToString();
				callaza_loc_sFileOk = "";
				int i = 0;
				// Suffixes are three digits, 000 to 100, and the first one with no existing file
				// is chosen. For example, with Saldo000 to Saldo049 present, 050 is picked and
				// Saldo091 to Saldo100 are deleted first, so that range is free when numbering
				// reaches it.
				for(i = 0; i <= 100; i++)
				{
					if(i < 100)
					{
						if(i < 10)
						{
							callaza_loc_sFileOk = callaza_a_sFile + "00" + i.ToString() + callaza_loc_sExtension;
						}
						else
						{
							callaza_loc_sFileOk = callaza_a_sFile + "0" + i.ToString() + callaza_loc_sExtension;
						}
					}
					else
					{
						callaza_loc_sFileOk = callaza_a_sFile + i.ToString() + callaza_loc_sExtension;
					}
					if(!File.Exists(callaza_loc_sFileOk))
					{
						if (i == 50)
						{
							string callaza_loc_sFileMazanie = "";
							for(int j = 90+1; j <= 100; j++)
							{
								if(j < 100)
								{
									callaza_loc_sFileMazanie = callaza_a_sFile + "0" + j.ToString() + callaza_loc_sExtension;
								}
								else
								{
									callaza_loc_sFileMazanie = callaza_a_sFile + j.ToString() + callaza_loc_sExtension;
								}

								if(File.Exists(callaza_loc_sFileMazanie))
								{
									File.Delete(callaza_loc_sFileMazanie);
								}
							}
						}
						break;// vstup do cyklu
					}
				}

				// Reached when 000 to 099 all exist and 100 is free: 000 to 090 are deleted and
				// 000 is returned, so the next call finds 000 taken and uses 001, and so on.
				if(i == 100)
				{
					i = 0;
					for(i = 0; i <= 90; i++)
					{
						if(i < 10)
						{
							callaza_loc_sFileOk = callaza_a_sFile + "00" + i.ToString() + callaza_loc_sExtension;
						}
						else
						{
							callaza_loc_sFileOk = callaza_a_sFile + "0" + i.ToString() + callaza_loc_sExtension;
						}

						if(File.Exists(callaza_loc_sFileOk))
						{
							File.Delete(callaza_loc_sFileOk);
						}
					}
					callaza_loc_sFileOk = callaza_a_sFile + "000" + callaza_loc_sExtension;
				}
			}
			catch(Exception p_exception)
			{
				throw p_exception;
			}
			return callaza_loc_sFileOk;
		}

		/// <summary>
		/// Metoda vytvorenia DataSetu z XMXSD schemy dat
		/// </summary>
		/// <param name="callaza_a_sPathToXSD"></param>
		/// <returns></returns>
		public DataSet CALLAZA_m_CreateDataSetFromXSDSchema(string callaza_a_sPathToXSD)
		{
			DataSet callaza_loc_dsCustomers = null;
			try
			{
				callaza_loc_dsCustomers = new DataSet();
				// The schema creates empty tables and columns; turning off EnforceConstraints lets
				// rows be added later without key and null rules being checked.
				callaza_loc_dsCustomers.ReadXmlSchema(callaza_a_sPathToXSD);
				callaza_loc_dsCustomers.EnforceConstraints = false;

			}
			catch(Exception p_exception)
			{
				throw p_exception;
			}
			return callaza_loc_dsCustomers;
		}

		/// <summary>
		/// Metoda kontroly ulozenia a nasledne vytvara na disku pdf subor 
		/// </summary>
		/// <param name="callaza_a_dsDataSet"></param>
		/// <param name="callaza_a_sPathToRpt"></param>
		/// <param name="callaza_a_sPathToPdf"></param>
		/// <param name="callaza_a_sFileNamePDF"></param>
		public void CALLAZA_m_CreatePDFAndSave(DataSet callaza_a_dsDataSet, string callaza_a_sPathToRpt, string callaza_a_sPathToPdf, string callaza_a_sFileNamePDF)
		{
			try
			{
				// The name stays set for later calls on this instance, including the shorter
				// overloads; passing an empty string returns to naming by template.
				callaza_i_sFileNamePDF = callaza_a_sFileNamePDF;
				CALLAZA_m_CreatePDFAndSave(callaza_a_dsDataSet, callaza_a_sPathToRpt, callaza_a_sPathToPdf);
			}
			catch(Exception p_exception)
			{
				throw p_exception;
			}
		}
		
		public void CALLAZA_m_CreatePDFAndSave(DataSet callaza_a_dsDataSet, string callaza_a_sPathToRpt, string callaza_a_sPathToPdf)
		{
			try
			{
				// An empty table makes the parameter step skip, so no parameter values are set
				// here.
				Hashtable callaza_loc_htTable = new Hashtable();
				CALLAZA_m_CreatePDFAndSave(callaza_a_dsDataSet, callaza_a_sPathToRpt, callaza_a_sPathToPdf, callaza_loc_htTable);
				
			}
			catch(Exception p_exception)
			{
				throw p_exception;
			}
		}

		/// <summary>
		/// Metoda fo Hashove tabulky s par. pre ReportDocument v tvare PDF
		/// </summary>
		/// <param name="callaza_a_dsDataSet"></param>
		/// <param name="callaza_a_sPathToRpt"></param>
		/// <param name="callaza_a_sPathToPdf"></param>
		/// <param name="callaza_a_htParams"></param>
		public void CALLAZA_m_CreatePDFAndSave(DataSet callaza_a_dsDataSet, string callaza_a_sPathToRpt, string callaza_a_sPathToPdf, Hashtable callaza_a_htParams)
		{
			ReportDocument callaza_loc_rdMainDocument = null;
			try
			{
				callaza_loc_rdMainDocument = new ReportDocument();
				callaza_loc_rdMainDocument.Load(callaza_a_sPathToRpt);
				callaza_loc_rdMainDocument.SetDataSource(callaza_a_dsDataSet);

				// Parameters are set only when the table is non-null and both the template and the
				// table have entries.
				if(callaza_a_htParams != null && callaza_loc_rdMainDocument.ParameterFields.Count > 0 && callaza_a_htParams.Count > 0)
				{
					ParameterFields callaza_loc_pfFields = callaza_loc_rdMainDocument.ParameterFields;

					// The loop follows the template's fields, so each field name must be a key in
					// the table. A missing key makes the indexer return null and ToString throw,
					// which ends the export.
					for (int j = 0; j < callaza_loc_rdMainDocument.ParameterFields.Count; j++)
					{
						ParameterField callaza_loc_pfField = callaza_loc_pfFields[j];

						string callaza_loc_sName = callaza_a_htParams[callaza_loc_pfField.Name].ToString();
						ParameterValues  callaza_loc_pvCollection = new ParameterValues();
						ParameterDiscreteValue callaza_loc_pdvControlValue = new ParameterDiscreteValue();

						// The value type's name selects the conversion; types not listed, such as
						// booleans, are passed as the raw text.
						switch(callaza_loc_pfField.ParameterValueType.ToString())
						{
							case "DateParameter":
								callaza_loc_pdvControlValue.Value = CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_loc_sName);
								break;
							case "NumberParameter":
								callaza_loc_pdvControlValue.Value = CALLAZA_p_Bussiness.CALLAZA_m_ParseInt(callaza_loc_sName);
								break;
							case "CurrencyParameter":
								callaza_loc_pdvControlValue.Value = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_loc_sName);
								break;
							default:
								callaza_loc_pdvControlValue.Value = callaza_loc_sName;
								break;
						}

						callaza_loc_pvCollection.Add(callaza_loc_pdvControlValue);
						callaza_loc_pfField.CurrentValues = callaza_loc_pvCollection;
					}
				}

				//Nastavenie tlace na A4
				callaza_loc_rdMainDocument.PrintOptions.PaperSize = PaperSize.PaperA4;
				// Only the top, left and bottom margins are changed; the right margin keeps the
				// template's value.
				PageMargins callaza_loc_pmMargins = callaza_loc_rdMainDocument.PrintOptions.PageMargins; 
				callaza_loc_pmMargins.topMargin = 800; 
				callaza_loc_pmMargins.leftMargin = 200; 
				callaza_loc_pmMargins.bottomMargin = 180; 
				callaza_loc_rdMainDocument.PrintOptions.ApplyPageMargins(callaza_loc_pmMargins);
					
				string callaza_loc_sFileName = CALLAZA_m_Export(FileType.pdf, callaza_loc_rdMainDocument, callaza_a_sPathToPdf);
				// The folder plus the returned name gives the full path of the exported file.
				callaza_a_sPathToPdf += callaza_loc_sFileName;
				try
				{
					// AcroRd32.exe is tried first and Acrobat.exe second; if both fail to start,
					// only a message is shown and the PDF stays on disk.
					System.Diagnostics.Process.Start(@"AcroRd32.exe", "\"" + callaza_a_sPathToPdf + "\"");
				}
				catch
				{
					try
					{
						System.Diagnostics.Process.Start(@"Acrobat.exe", "\"" + callaza_a_sPathToPdf + "\"");
					}
					catch
					{
						CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreatePDFAndSave_01"));
					}
				}
			}
			catch(Exception p_exception)
			{
				throw p_exception;
			}
			finally
			{
				// Runs after the export and the viewer launch, on success or failure, releasing
				// the template.
				if(callaza_loc_rdMainDocument != null)
				{
					callaza_loc_rdMainDocument.Close();
					callaza_loc_rdMainDocument.Dispose();
				}
			}

		}

		#endregion CALLAZA_Methods
	}
}
