/*
 * Builds a report by replacing placeholders in text templates with values from a form, driven by a
 * map file that says which form item or matrix column feeds which placeholder.
 * CALLAZA_m_GenerujVykazZMatrixu5 loads a main template (_1) and four section templates (_2 to
 * _5), reads the map into a DataSet, then makes two passes over the map rows: the first fills
 * paged copies of the section templates from matrix records, the second fills the main template
 * from single form items. The filled pages are then joined into the main template at its
 * CALLAZA_TemplateString2 to 5 markers. The result is saved as a file and opened in a PDF reader,
 * or handed to a save dialog as XML. The instance fields for directories, file name and current
 * value are shared working state that each call resets first, and CALLAZA_m_GetTemplateString is
 * the four-argument loader the first step calls.
 */
using System;
using System.Collections;
using System.Data;

namespace CALLAZA.LEGVYKAZY
{
	public partial class ReportGenerator
	{
		/// <summary>
		/// Takes the report type, the form whose items and matrixes supply values, the template
		/// base name, the template and fallback output directories, and how many matrix rows one
		/// section page holds. The page size sets both the number of page copies each section gets
		/// and the zero-padded width of row numbers in placeholders. Returns nothing; errors come
		/// out as a new Exception whose message is prefixed with this method's name.
		/// </summary>
		public void CALLAZA_m_GenerujVykazZMatrixu5(ReportGenerator.ReportType callaza_a_eTypVykazu, CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, int callaza_a_iCountRowsOnPage)
		{
			// Stays null when the output directory check fails, which is why the finally block
			// tests it before disposing.
			DataSet dataSet = null;
			// Set when the map file has an option table; radio-button mappings are only filled
			// when it is true.
			bool hasFdfOptions = false;
			// Template _1, which receives single item values and, at the end, the joined section
			// pages.
			string mainTemplate = string.Empty;
			string template2 = string.Empty;
			string template3 = string.Empty;
			string template4 = string.Empty;
			string template5 = string.Empty;
			// Working copy of the section page being filled; reused at the end as the buffer for
			// joining pages.
			string pageTemplate = string.Empty;
			string sboItem = string.Empty;
			string templateValue = string.Empty;
			string rowPlaceholder = string.Empty;
			string extraSign = string.Empty;
			string radioButton = string.Empty;
			string checkBox = string.Empty;
			string comboDesc = string.Empty;
			string isNumber = string.Empty;
			string numNoDecimal = string.Empty;
			string numNoSign = string.Empty;
			string sboColumn = string.Empty;
			string isSboMatrix = string.Empty;
			string sboColumnRow = string.Empty;
			string rowNumber = string.Empty;
			string isDate = "";
			// The German culture is used for the default date text, where the short pattern "d"
			// gives day, month and year separated by dots.
			System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("de-DE");
			DateTime dateTime;
			string format = "";
			// One list per section template, _2 to _5. Each entry is the text of one page,
			// starting as a copy of the template and overwritten by its filled text as rows are
			// written.
			ArrayList pages2 = new ArrayList();
			ArrayList pages3 = new ArrayList();
			ArrayList pages4 = new ArrayList();
			ArrayList pages5 = new ArrayList();
			// Index into the current section's page list; set back to 0 for each matrix mapping.
			int pageIndex = -1;
			// The shared instance fields are cleared first so nothing from an earlier call leaks
			// into this one.
			this.callaza_i_sTemplateDirPath = "";
			this.callaza_i_sOutputDirPath = "";
			this.callaza_i_sDateExtension = "";
			this.callaza_i_sYearMonthExtension = "";
			this.callaza_i_sOutputFileName = "";
			this.callaza_i_sValue = "";
			try
			{
				this.callaza_i_sTemplateDirPath = callaza_a_sTemplateDir;
				// The output directory from the business layer wins; the argument is used only
				// when that returns an empty string.
				this.callaza_i_sOutputDirPath = this.callaza_i_clsBussiness.CALLAZA_m_GetOutputDir();
				if (this.callaza_i_sOutputDirPath == "")
				{
					this.callaza_i_sOutputDirPath = callaza_a_sOutputDir;
				}
				// When the directory does not exist, nothing is loaded or written and only a
				// message naming the directory is shown.
				if (this.callaza_i_clsBussiness.CALLAZA_m_DirectoryExists(this.callaza_i_sOutputDirPath))
				{
					// callaza_i_sDateExtension goes into the default XML file name, while
					// callaza_i_sYearMonthExtension, built with "110", goes into the PDF file
					// name.
					this.callaza_i_sDateExtension = this.CALLAZA_m_GetDateExtension(DateTime.Now);
					this.callaza_i_sYearMonthExtension = this.CALLAZA_m_GetDateExtension(DateTime.Now, "110");
					this.callaza_i_sOutputFileName = callaza_a_sTemplateName;
					// Templates are read with the configured encoding when one is set, otherwise
					// with the default one. In both branches a NumericXml report loads its
					// templates as type Xml2, so both XML kinds share the same template files.
					if (this.callaza_i_Encoding == null)
					{
						mainTemplate = this.CALLAZA_m_GetTemplateString(string.Concat(callaza_a_sTemplateName, "_1"), this.callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == ReportGenerator.ReportType.NumericXml ? ReportGenerator.ReportType.Xml2 : callaza_a_eTypVykazu), this.callaza_i_EncodingDefault);
						template2 = this.CALLAZA_m_GetTemplateString(string.Concat(callaza_a_sTemplateName, "_2"), this.callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == ReportGenerator.ReportType.NumericXml ? ReportGenerator.ReportType.Xml2 : callaza_a_eTypVykazu), this.callaza_i_EncodingDefault);
						template3 = this.CALLAZA_m_GetTemplateString(string.Concat(callaza_a_sTemplateName, "_3"), this.callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == ReportGenerator.ReportType.NumericXml ? ReportGenerator.ReportType.Xml2 : callaza_a_eTypVykazu), this.callaza_i_EncodingDefault);
						template4 = this.CALLAZA_m_GetTemplateString(string.Concat(callaza_a_sTemplateName, "_4"), this.callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == ReportGenerator.ReportType.NumericXml ? ReportGenerator.ReportType.Xml2 : callaza_a_eTypVykazu), this.callaza_i_EncodingDefault);
						template5 = this.CALLAZA_m_GetTemplateString(string.Concat(callaza_a_sTemplateName, "_5"), this.callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == ReportGenerator.ReportType.NumericXml ? ReportGenerator.ReportType.Xml2 : callaza_a_eTypVykazu), this.callaza_i_EncodingDefault);
					}
					else
					{
						mainTemplate = this.CALLAZA_m_GetTemplateString(string.Concat(callaza_a_sTemplateName, "_1"), this.callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == ReportGenerator.ReportType.NumericXml ? ReportGenerator.ReportType.Xml2 : callaza_a_eTypVykazu), this.callaza_i_Encoding);
						template2 = this.CALLAZA_m_GetTemplateString(string.Concat(callaza_a_sTemplateName, "_2"), this.callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == ReportGenerator.ReportType.NumericXml ? ReportGenerator.ReportType.Xml2 : callaza_a_eTypVykazu), this.callaza_i_Encoding);
						template3 = this.CALLAZA_m_GetTemplateString(string.Concat(callaza_a_sTemplateName, "_3"), this.callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == ReportGenerator.ReportType.NumericXml ? ReportGenerator.ReportType.Xml2 : callaza_a_eTypVykazu), this.callaza_i_Encoding);
						template4 = this.CALLAZA_m_GetTemplateString(string.Concat(callaza_a_sTemplateName, "_4"), this.callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == ReportGenerator.ReportType.NumericXml ? ReportGenerator.ReportType.Xml2 : callaza_a_eTypVykazu), this.callaza_i_Encoding);
						template5 = this.CALLAZA_m_GetTemplateString(string.Concat(callaza_a_sTemplateName, "_5"), this.callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == ReportGenerator.ReportType.NumericXml ? ReportGenerator.ReportType.Xml2 : callaza_a_eTypVykazu), this.callaza_i_Encoding);
					}
					dataSet = new DataSet();
					// The map file lies in the template directory under the template name plus the
					// map extension; ReadXml infers its tables from the file.
					dataSet.ReadXml(string.Concat(this.callaza_i_sTemplateDirPath, callaza_a_sTemplateName, this.callaza_i_sMapExtension));
					if (dataSet.Tables.Contains(this.callaza_i_sTableFdfOption))
					{
						hasFdfOptions = true;
					}
					// Only map rows with a non-empty item id are used, sorted by the matrix flag.
					// Both passes below walk this same array and each skips the rows meant for the
					// other, so every row is handled exactly once.
					DataRow[] mapRows = dataSet.Tables[this.callaza_i_sTableMAP].Select("sboItem<>''", "isSboMatrix");
					// Decimal separator, digit count, date flag and format are optional map
					// columns. Each is reset to empty per row and read only when its column
					// exists, so a map without them still loads.
					string decSeparator = "";
					string decDigits = "";
					for (int i = 0; i < mapRows.Length; i++)
					{
						DataRow mapRow = mapRows[i];
						sboItem = mapRow[this.callaza_i_sColSboItem].ToString();
						templateValue = mapRow[this.callaza_i_sColTemplateValue].ToString();
						extraSign = mapRow[this.callaza_i_sColExtraSign].ToString();
						radioButton = mapRow[this.callaza_i_sColRadioBtn].ToString();
						checkBox = mapRow[this.callaza_i_sColCheckBox].ToString();
						comboDesc = mapRow[this.callaza_i_sColComboDesc].ToString();
						isNumber = mapRow[this.callaza_i_sColNum].ToString();
						numNoDecimal = mapRow[this.callaza_i_sColNumNoDecimal].ToString();
						numNoSign = mapRow[this.callaza_i_sColNumNoSign].ToString();
						sboColumn = mapRow[this.callaza_i_sColSboColumn].ToString();
						isSboMatrix = mapRow[this.callaza_i_sColIsSboMatrix].ToString();
						sboColumnRow = mapRow[this.callaza_i_sColSboColumnRow].ToString();
						decSeparator = "";
						if (mapRow.Table.Columns.IndexOf(this.callaza_i_sColDecSeparator) > -1)
						{
							decSeparator = mapRow[this.callaza_i_sColDecSeparator].ToString();
						}
						decDigits = "";
						if (mapRow.Table.Columns.IndexOf(this.callaza_i_sColDecDigits) > -1)
						{
							decDigits = mapRow[this.callaza_i_sColDecDigits].ToString();
						}
						isDate = "";
						if (mapRow.Table.Columns.IndexOf(this.callaza_i_sColDate) > -1)
						{
							isDate = mapRow[this.callaza_i_sColDate].ToString();
						}
						format = "";
						if (mapRow.Table.Columns.IndexOf(this.callaza_i_sColFormat) > -1)
						{
							format = mapRow[this.callaza_i_sColFormat].ToString();
						}
						// First pass: matrix mappings only; item mappings are left for the second
						// pass.
						if (isSboMatrix != "Y")
						{
							continue;
						}
						// A matrix with no rows leaves its section untouched; when no mapping of a
						// section has rows, its page list stays empty and its marker is later
						// replaced by an empty string.
						if (callaza_a_clsForm.CALLAZA_p_Matrixes[sboItem].CALLAZA_m_RowsCount() <= 0)
						{
							continue;
						}
						DataTable records = callaza_a_clsForm.CALLAZA_p_Matrixes[sboItem].CALLAZA_m_GetRecords();
						// Each mapping starts again at the first page, so several columns of the
						// same matrix write into the same pages one after another.
						pageIndex = 0;
						// The last character of the item id picks the section. Suffix "1" fills
						// template _2 and CALLAZA_TemplateString2, and so on up to suffix "4",
						// which fills _5. No other suffix has a page list.
						string suffix = sboItem.Substring(sboItem.Length - 1, 1);
						if (suffix == "1")
						{
							// The page list is built only once per section, by the first mapping
							// that reaches it. The loop runs while j is below rows divided by page
							// size as a decimal, which rounds up: 25 rows at 10 per page gives
							// 2.5, so j takes 0, 1 and 2 and three pages are made, while 20 rows
							// gives exactly two. A page size of 0 makes the division throw, which
							// ends in the outer catch.
							if (pages2.Count == 0)
							{
								for (int j = 0; j < Convert.ToDecimal(records.Rows.Count) / Convert.ToDecimal(callaza_a_iCountRowsOnPage); j++)
								{
									pages2.Add(template2);
								}
							}
							// Later mappings of the same section start from page 0 as stored by
							// earlier columns, because the list holds filled text rather than
							// fresh copies.
							pageTemplate = pages2[pageIndex].ToString();
						}
						else if (suffix == "2")
						{
							if (pages3.Count == 0)
							{
								for (int k = 0; k < Convert.ToDecimal(records.Rows.Count) / Convert.ToDecimal(callaza_a_iCountRowsOnPage); k++)
								{
									pages3.Add(template3);
								}
							}
							pageTemplate = pages3[pageIndex].ToString();
						}
						else if (suffix == "3")
						{
							if (pages4.Count == 0)
							{
								for (int l = 0; l < Convert.ToDecimal(records.Rows.Count) / Convert.ToDecimal(callaza_a_iCountRowsOnPage); l++)
								{
									pages4.Add(template4);
								}
							}
							pageTemplate = pages4[pageIndex].ToString();
						}
						else if (suffix == "4")
						{
							if (pages5.Count == 0)
							{
								for (int m = 0; m < Convert.ToDecimal(records.Rows.Count) / Convert.ToDecimal(callaza_a_iCountRowsOnPage); m++)
								{
									pages5.Add(template5);
								}
							}
							pageTemplate = pages5[pageIndex].ToString();
						}
						// Each record fills one row placeholder in the current page. The value
						// comes from the mapped column of the record and is kept in the shared
						// field callaza_i_sValue, which the branches below rewrite in place before
						// it is inserted.
						foreach (DataRow recordRow in records.Rows)
						{
							this.callaza_i_sValue = recordRow[sboColumn].ToString();
							// Without a row-number column every record counts as row 1, so all
							// records aim at the same placeholder and, once the first replacement
							// has consumed it, later records of that page find nothing to replace.
							if (sboColumnRow == "")
							{
								rowNumber = "1";
							}
							else
							{
								rowNumber = recordRow[sboColumnRow].ToString();
							}
							// Radio mappings need the option table; without it this branch does
							// nothing and the raw value still goes through the placeholder step
							// below.
							if (radioButton == "Y")
							{
								if (hasFdfOptions)
								{
									// Option rows are the map row's children through the relation
									// named by the MAP table name, an underscore and the option
									// table name; their order numbers the options from 1.
									DataRow[] childRows = mapRow.GetChildRows(string.Concat(this.callaza_i_sTableMAP, "_", this.callaza_i_sTableFdfOption));
									int optionIndex = 0;
									// PDF: the value is the chosen option number, an empty value
									// meaning 0, so no option. With three options and value "2",
									// the second option's placeholder gets the true marker and the
									// first and third are blanked. A value that is not an integer
									// makes int.Parse throw.
									if (callaza_a_eTypVykazu == ReportGenerator.ReportType.pdf)
									{
										int selectedOption = 0;
										if (this.callaza_i_sValue != "")
										{
											selectedOption = int.Parse(this.callaza_i_sValue);
										}
										optionIndex = 0;
										foreach (DataRow childRow in childRows)
										{
											templateValue = childRow[this.callaza_i_sColTemplateValue].ToString();
											optionIndex++;
											if (selectedOption == optionIndex)
											{
												pageTemplate = pageTemplate.Replace(templateValue, this.callaza_i_sFdfTrue);
											}
											else
											{
												pageTemplate = pageTemplate.Replace(templateValue, "");
											}
										}
									}
									else if (callaza_a_eTypVykazu == ReportGenerator.ReportType.Xml2)
									{
										// Xml2 writes the raw value into the placeholder of the
										// first option row only; with no option rows, childRows[0]
										// throws.
										templateValue = childRows[0][this.callaza_i_sColTemplateValue].ToString();
										pageTemplate = pageTemplate.Replace(templateValue, this.callaza_i_sValue);
									}
									else if (callaza_a_eTypVykazu == ReportGenerator.ReportType.NumericXml)
									{
										// NumericXml marks each option by its own numeric flag: a
										// numeric option gets "1" when chosen and "0" otherwise, a
										// non-numeric one gets the true marker or an empty string.
										int selectedOption = 0;
										if (this.callaza_i_sValue != "")
										{
											selectedOption = int.Parse(this.callaza_i_sValue);
										}
										foreach (DataRow childRow in childRows)
										{
											templateValue = childRow[this.callaza_i_sColTemplateValue].ToString();
											optionIndex++;
											if (selectedOption == optionIndex)
											{
												if (childRow[this.callaza_i_sColNum].ToString() == "Y")
												{
													pageTemplate = pageTemplate.Replace(templateValue, "1");
												}
												else
												{
													pageTemplate = pageTemplate.Replace(templateValue, this.callaza_i_sFdfTrue);
												}
											}
											else if (childRow[this.callaza_i_sColNum].ToString() == "Y")
											{
												pageTemplate = pageTemplate.Replace(templateValue, "0");
											}
											else
											{
												pageTemplate = pageTemplate.Replace(templateValue, "");
											}
										}
									}
								}
							}
							else if (checkBox == "Y")
							{
								// A checkbox value counts as checked only when it is "Y". A
								// numeric checkbox outside PDF becomes "1" or "0"; otherwise "Y"
								// becomes the true marker in PDF and stays "Y" in XML, and any
								// other value becomes empty.
								if (isNumber == "Y" && callaza_a_eTypVykazu != ReportGenerator.ReportType.pdf)
								{
									if (this.callaza_i_sValue == "Y")
									{
										this.callaza_i_sValue = "1";
									}
									else
									{
										this.callaza_i_sValue = "0";
									}
								}
								else if (this.callaza_i_sValue == "Y")
								{
									if (callaza_a_eTypVykazu == ReportGenerator.ReportType.pdf)
									{
										this.callaza_i_sValue = this.callaza_i_sFdfTrue;
									}
								}
								else
								{
									this.callaza_i_sValue = "";
								}
							}
							else if (isNumber == "Y")
							{
								// An empty number is left empty and gets no sign field here. A
								// non-empty one is first converted to its SQL-style text, which
								// the steps below treat as having "." for the decimal point, and
								// parsed to decimal for the zero test and the sign.
								if (this.callaza_i_sValue != "")
								{
									decimal amount = new decimal();
									this.callaza_i_sValue = this.callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(this.callaza_i_sValue);
									this.callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
									amount = this.callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(this.callaza_i_sValue);
									// An amount of zero is written as an empty field, not as 0.
									if (amount != Decimal.Zero)
									{
										if (numNoDecimal != "Y")
										{
											// Fixes the number of decimals without rounding. With
											// 2 digits, "12" becomes "12.00"; "12.5" has length 4
											// and point at 2, so 4 - 2 = 2 is within 2 and one
											// zero is added for "12.50"; "12.345" gives 6 - 2 = 4,
											// so it is cut to its first 2 + 2 + 1 = 5 characters,
											// "12.34".
											if (decDigits != "")
											{
												int digits = int.Parse(decDigits);
												int length = this.callaza_i_sValue.Length;
												int pointIndex = this.callaza_i_sValue.IndexOf(".");
												if (pointIndex <= -1 || length - pointIndex <= digits)
												{
													if (pointIndex <= -1)
													{
														this.callaza_i_sValue = string.Concat(this.callaza_i_sValue, ".", "".PadRight(digits, '0'));
													}
													else
													{
														this.callaza_i_sValue += "".PadRight(digits - (length - pointIndex - 1), '0');
													}
												}
												else
												{
													this.callaza_i_sValue = this.callaza_i_sValue.Substring(0, pointIndex + digits + 1);
												}
											}
											// The point is then swapped for a comma when the map
											// gives no separator, or for the mapped separator, so
											// "12.50" becomes "12,50" by default.
											if (decSeparator == "")
											{
												this.callaza_i_sValue = this.callaza_i_sValue.Replace(".", ",");
											}
											else
											{
												this.callaza_i_sValue = this.callaza_i_sValue.Replace(".", decSeparator);
											}
										}
										else
										{
											// Drops the decimals by truncation, so "12.99" becomes
											// "12". A value without "." is kept as it is.
											int pointIndex = this.callaza_i_sValue.IndexOf(".");
											if (pointIndex > -1)
											{
												this.callaza_i_sValue = this.callaza_i_sValue.Substring(0, pointIndex);
											}
										}
										// numNoSign strips every "-" from the finished text.
										if (numNoSign == "Y")
										{
											this.callaza_i_sValue = this.callaza_i_sValue.Replace("-", "");
										}
									}
									else
									{
										this.callaza_i_sValue = "";
									}
									// In PDF the sign goes into its own field, named as the
									// row placeholder plus the sign suffix. It is taken from the
									// parsed amount, so it stays correct when numNoSign has
									// removed the "-".
									if (callaza_a_eTypVykazu == ReportGenerator.ReportType.pdf && extraSign == "Y")
									{
										string sign = "";
										if (amount > Decimal.Zero)
										{
											sign = "+";
										}
										else if (amount < Decimal.Zero)
										{
											sign = "-";
										}
										else if (amount == Decimal.Zero)
										{
											sign = "";
										}
										// Example: template value "S*", page size 10 and row "4"
										// put the sign into the placeholder "S04" followed by
										// callaza_i_sFdfSign.
										pageTemplate = pageTemplate.Replace(string.Concat(templateValue.Replace("*", rowNumber.PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')), this.callaza_i_sFdfSign), sign);
									}
								}
							}
							else if (comboDesc == "Y")
							{
								// Combo mappings take the form item's description instead of the
								// matrix cell, so every record of the matrix writes that same
								// text.
								this.callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sboItem].CALLAZA_p_ComboDescription;
							}
							else if (isDate == "Y" && this.callaza_i_sValue != "" && this.callaza_i_sValue != "0")
							{
								// Dates are converted only when the value is non-empty and not
								// "0"; otherwise the raw text passes through. Without a map format
								// the German short date is used, else the business layer formats
								// the date with the given format.
								dateTime = this.callaza_i_clsBussiness.CALLAZA_m_ConvertDateSapToDateTime(this.callaza_i_sValue);
								if (format == "")
								{
									this.callaza_i_sValue = dateTime.ToString("d", cultureInfo);
								}
								else
								{
									this.callaza_i_sValue = this.callaza_i_clsBussiness.CALLAZA_m_ConvertDateTimeToFormat(dateTime, format);
								}
							}
							if (templateValue.IndexOf("*") > -1)
							{
								// A "*" in the template value marks where the row number goes,
								// zero-padded to as many digits as the page size has. Page size 10
								// gives width 2, so row "3" turns "F*" into "F03"; page size 100
								// would give "F003". Without "*" the placeholder is the same for
								// every row.
								rowPlaceholder = templateValue.Replace("*", rowNumber.PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0'));
							}
							else
							{
								rowPlaceholder = templateValue;
							}
							// In this pass the entity step runs for every report type, PDF
							// included, unlike the item pass, which runs it only for the XML
							// types.
							this.CALLAZA_m_ZnakoveEntity(ref this.callaza_i_sValue);
							pageTemplate = pageTemplate.Replace(rowPlaceholder, this.callaza_i_sValue);
							// When the row number text equals the page size, the page is full: it
							// is stored back and the next page copy becomes current. The test is
							// on text, so row "10" matches page size 10 but "010" would not. On
							// the last page the index stays put and the page is only stored.
							if (rowNumber == callaza_a_iCountRowsOnPage.ToString())
							{
								suffix = sboItem.Substring(sboItem.Length - 1, 1);
								if (suffix == "1")
								{
									pages2[pageIndex] = pageTemplate;
									if (pageIndex < pages2.Count - 1)
									{
										pageIndex++;
										pageTemplate = pages2[pageIndex].ToString();
									}
								}
								else if (suffix == "2")
								{
									pages3[pageIndex] = pageTemplate;
									if (pageIndex < pages3.Count - 1)
									{
										pageIndex++;
										pageTemplate = pages3[pageIndex].ToString();
									}
								}
								else if (suffix == "3")
								{
									pages4[pageIndex] = pageTemplate;
									if (pageIndex < pages4.Count - 1)
									{
										pageIndex++;
										pageTemplate = pages4[pageIndex].ToString();
									}
								}
								else if (suffix == "4")
								{
									pages5[pageIndex] = pageTemplate;
									if (pageIndex < pages5.Count - 1)
									{
										pageIndex++;
										pageTemplate = pages5[pageIndex].ToString();
									}
								}
							}
						}
						// A page that ended short of full still has placeholders for its unused
						// rows. They are blanked from the row after the last written one up to the
						// page size, and the page is stored. Example: page size 10 and last row
						// "7" blank this mapping's rows 08, 09 and 10. rowNumber must parse as an
						// integer here.
						if (rowNumber != callaza_a_iCountRowsOnPage.ToString())
						{
							for (int q = int.Parse(rowNumber) + 1; q <= callaza_a_iCountRowsOnPage; q++)
							{
								pageTemplate = pageTemplate.Replace(templateValue.Replace("*", q.ToString().PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')), "");
							}
							suffix = sboItem.Substring(sboItem.Length - 1, 1);
							if (suffix == "1")
							{
								pages2[pageIndex] = pageTemplate;
							}
							else if (suffix == "2")
							{
								pages3[pageIndex] = pageTemplate;
							}
							else if (suffix == "3")
							{
								pages4[pageIndex] = pageTemplate;
							}
							else if (suffix == "4")
							{
								pages5[pageIndex] = pageTemplate;
							}
						}
					}
					// Second pass: single form items go into the main template. Matrix mappings
					// are skipped, and every other mapping reads its value from the form item
					// named by its map row.
					for (int r = 0; r < mapRows.Length; r++)
					{
						DataRow mapRow = mapRows[r];
						sboItem = mapRow[this.callaza_i_sColSboItem].ToString();
						templateValue = mapRow[this.callaza_i_sColTemplateValue].ToString();
						extraSign = mapRow[this.callaza_i_sColExtraSign].ToString();
						radioButton = mapRow[this.callaza_i_sColRadioBtn].ToString();
						checkBox = mapRow[this.callaza_i_sColCheckBox].ToString();
						comboDesc = mapRow[this.callaza_i_sColComboDesc].ToString();
						isNumber = mapRow[this.callaza_i_sColNum].ToString();
						numNoDecimal = mapRow[this.callaza_i_sColNumNoDecimal].ToString();
						numNoSign = mapRow[this.callaza_i_sColNumNoSign].ToString();
						sboColumn = mapRow[this.callaza_i_sColSboColumn].ToString();
						isSboMatrix = mapRow[this.callaza_i_sColIsSboMatrix].ToString();
						sboColumnRow = mapRow[this.callaza_i_sColSboColumnRow].ToString();
						decSeparator = "";
						if (mapRow.Table.Columns.IndexOf(this.callaza_i_sColDecSeparator) > -1)
						{
							decSeparator = mapRow[this.callaza_i_sColDecSeparator].ToString();
						}
						decDigits = "";
						if (mapRow.Table.Columns.IndexOf(this.callaza_i_sColDecDigits) > -1)
						{
							decDigits = mapRow[this.callaza_i_sColDecDigits].ToString();
						}
						isDate = "";
						if (mapRow.Table.Columns.IndexOf(this.callaza_i_sColDate) > -1)
						{
							isDate = mapRow[this.callaza_i_sColDate].ToString();
						}
						format = "";
						if (mapRow.Table.Columns.IndexOf(this.callaza_i_sColFormat) > -1)
						{
							format = mapRow[this.callaza_i_sColFormat].ToString();
						}
						if (isSboMatrix == "Y")
						{
							continue;
						}
						// From here the branches mirror the matrix pass, but they write into
						// mainTemplate and use template values without row numbers.
						this.callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sboItem].CALLAZA_p_Value;
						if (radioButton == "Y")
						{
							if (hasFdfOptions)
							{
								DataRow[] childRows = mapRow.GetChildRows(string.Concat(this.callaza_i_sTableMAP, "_", this.callaza_i_sTableFdfOption));
								int optionIndex = 0;
								// Same option numbering as in the matrix pass: the n-th child row
								// is option n, and 0 selects none.
								if (callaza_a_eTypVykazu == ReportGenerator.ReportType.pdf)
								{
									int selectedOption = 0;
									if (this.callaza_i_sValue != "")
									{
										selectedOption = int.Parse(this.callaza_i_sValue);
									}
									foreach (DataRow childRow in childRows)
									{
										templateValue = childRow[this.callaza_i_sColTemplateValue].ToString();
										optionIndex++;
										if (selectedOption == optionIndex)
										{
											mainTemplate = mainTemplate.Replace(templateValue, this.callaza_i_sFdfTrue);
										}
										else
										{
											mainTemplate = mainTemplate.Replace(templateValue, "");
										}
									}
								}
								else if (callaza_a_eTypVykazu == ReportGenerator.ReportType.Xml2)
								{
									templateValue = childRows[0][this.callaza_i_sColTemplateValue].ToString();
									mainTemplate = mainTemplate.Replace(templateValue, this.callaza_i_sValue);
								}
								else if (callaza_a_eTypVykazu == ReportGenerator.ReportType.NumericXml)
								{
									int selectedOption = 0;
									if (this.callaza_i_sValue != "")
									{
										selectedOption = int.Parse(this.callaza_i_sValue);
									}
									foreach (DataRow childRow in childRows)
									{
										templateValue = childRow[this.callaza_i_sColTemplateValue].ToString();
										optionIndex++;
										if (selectedOption == optionIndex)
										{
											if (childRow[this.callaza_i_sColNum].ToString() == "Y")
											{
												mainTemplate = mainTemplate.Replace(templateValue, "1");
											}
											else
											{
												mainTemplate = mainTemplate.Replace(templateValue, this.callaza_i_sFdfTrue);
											}
										}
										else if (childRow[this.callaza_i_sColNum].ToString() == "Y")
										{
											mainTemplate = mainTemplate.Replace(templateValue, "0");
										}
										else
										{
											mainTemplate = mainTemplate.Replace(templateValue, "");
										}
									}
								}
							}
						}
						else if (checkBox == "Y")
						{
							if (isNumber == "Y" && callaza_a_eTypVykazu != ReportGenerator.ReportType.pdf)
							{
								if (this.callaza_i_sValue == "Y")
								{
									this.callaza_i_sValue = "1";
								}
								else
								{
									this.callaza_i_sValue = "0";
								}
							}
							else if (this.callaza_i_sValue == "Y")
							{
								if (callaza_a_eTypVykazu == ReportGenerator.ReportType.pdf)
								{
									this.callaza_i_sValue = this.callaza_i_sFdfTrue;
								}
							}
							else
							{
								this.callaza_i_sValue = "";
							}
						}
						else if (isNumber == "Y")
						{
							if (this.callaza_i_sValue != "")
							{
								decimal amount = new decimal();
								this.callaza_i_sValue = this.callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(this.callaza_i_sValue);
								this.callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
								amount = this.callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(this.callaza_i_sValue);
								if (amount != Decimal.Zero)
								{
									if (numNoDecimal != "Y")
									{
										if (decDigits != "")
										{
											int digits = int.Parse(decDigits);
											int length = this.callaza_i_sValue.Length;
											int pointIndex = this.callaza_i_sValue.IndexOf(".");
											if (pointIndex <= -1 || length - pointIndex <= digits)
											{
												if (pointIndex <= -1)
												{
													this.callaza_i_sValue = string.Concat(this.callaza_i_sValue, ".", "".PadRight(digits, '0'));
												}
												else
												{
													this.callaza_i_sValue += "".PadRight(digits - (length - pointIndex - 1), '0');
												}
											}
											else
											{
												this.callaza_i_sValue = this.callaza_i_sValue.Substring(0, pointIndex + digits + 1);
											}
										}
										if (decSeparator == "")
										{
											this.callaza_i_sValue = this.callaza_i_sValue.Replace(".", ",");
										}
										else
										{
											this.callaza_i_sValue = this.callaza_i_sValue.Replace(".", decSeparator);
										}
									}
									else
									{
										int pointIndex = this.callaza_i_sValue.IndexOf(".");
										if (pointIndex > -1)
										{
											this.callaza_i_sValue = this.callaza_i_sValue.Substring(0, pointIndex);
										}
									}
									if (numNoSign == "Y")
									{
										this.callaza_i_sValue = this.callaza_i_sValue.Replace("-", "");
									}
								}
								else
								{
									this.callaza_i_sValue = "";
								}
								// Unlike the matrix pass, the sign placeholder here is the plain
								// template value plus the sign suffix, with no row number.
								if (callaza_a_eTypVykazu == ReportGenerator.ReportType.pdf && extraSign == "Y")
								{
									string sign = "";
									if (amount > Decimal.Zero)
									{
										sign = "+";
									}
									else if (amount < Decimal.Zero)
									{
										sign = "-";
									}
									else if (amount == Decimal.Zero)
									{
										sign = "";
									}
									mainTemplate = mainTemplate.Replace(string.Concat(templateValue, this.callaza_i_sFdfSign), sign);
								}
							}
							else if (callaza_a_eTypVykazu == ReportGenerator.ReportType.pdf && extraSign == "Y")
							{
								mainTemplate = mainTemplate.Replace(string.Concat(templateValue, this.callaza_i_sFdfSign), "");
							}
						}
						else if (comboDesc == "Y")
						{
							this.callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sboItem].CALLAZA_p_ComboDescription;
						}
						else if (isDate == "Y" && this.callaza_i_sValue != "" && this.callaza_i_sValue != "0")
						{
							dateTime = this.callaza_i_clsBussiness.CALLAZA_m_ConvertDateSapToDateTime(this.callaza_i_sValue);
							if (format == "")
							{
								this.callaza_i_sValue = dateTime.ToString("d", cultureInfo);
							}
							else
							{
								this.callaza_i_sValue = this.callaza_i_clsBussiness.CALLAZA_m_ConvertDateTimeToFormat(dateTime, format);
							}
						}
						else if (templateValue == this.callaza_i_sPdfPath && callaza_a_eTypVykazu == ReportGenerator.ReportType.pdf)
						{
							this.callaza_i_sValue = string.Concat(this.callaza_i_sTemplateDirPath.Replace("\\", "\\\\"), callaza_a_sTemplateName, this.callaza_i_sPdfExtension);
						}
						// Only the XML types get the entity step in this pass; PDF text gets
						// CALLAZA_m_PrepareDiacriticalFdf once for the whole document below.
						if (callaza_a_eTypVykazu == ReportGenerator.ReportType.Xml2 || callaza_a_eTypVykazu == ReportGenerator.ReportType.NumericXml)
						{
							this.CALLAZA_m_ZnakoveEntity(ref this.callaza_i_sValue);
						}
						// String.Replace changes every occurrence, so one map row can fill several
						// spots in the main template.
						mainTemplate = mainTemplate.Replace(templateValue, this.callaza_i_sValue);
					}
					// Each section's pages are joined in list order and put at its marker; a
					// section without pages replaces its marker with an empty string.
					if (callaza_a_eTypVykazu == ReportGenerator.ReportType.pdf)
					{
						pageTemplate = "";
						for (int u = 0; u < pages2.Count; u++)
						{
							pageTemplate = string.Concat(pageTemplate, pages2[u].ToString());
						}
						mainTemplate = mainTemplate.Replace("CALLAZA_TemplateString2", pageTemplate);
						pageTemplate = "";
						for (int v = 0; v < pages3.Count; v++)
						{
							pageTemplate = string.Concat(pageTemplate, pages3[v].ToString());
						}
						mainTemplate = mainTemplate.Replace("CALLAZA_TemplateString3", pageTemplate);
						pageTemplate = "";
						for (int w = 0; w < pages4.Count; w++)
						{
							pageTemplate = string.Concat(pageTemplate, pages4[w].ToString());
						}
						mainTemplate = mainTemplate.Replace("CALLAZA_TemplateString4", pageTemplate);
						pageTemplate = "";
						for (int x = 0; x < pages5.Count; x++)
						{
							pageTemplate = string.Concat(pageTemplate, pages5[x].ToString());
						}
						mainTemplate = mainTemplate.Replace("CALLAZA_TemplateString5", pageTemplate);
						// Diacritics are prepared on the whole joined text, after all sections are
						// in place, so page text is covered as well.
						this.CALLAZA_m_PrepareDiacriticalFdf(ref mainTemplate);
						if (this.callaza_i_Encoding != null)
						{
							// The file is written to the output directory as the template name, an
							// underscore, the year-month extension and the report type name as
							// file extension.
							this.CALLAZA_m_SaveTemplateString(mainTemplate, string.Concat(new string[] { this.callaza_i_sOutputDirPath, this.callaza_i_sOutputFileName, "_", this.callaza_i_sYearMonthExtension, ".", callaza_a_eTypVykazu.ToString() }), this.callaza_i_Encoding);
						}
						else
						{
							this.CALLAZA_m_SaveTemplateString(mainTemplate, string.Concat(new string[] { this.callaza_i_sOutputDirPath, this.callaza_i_sOutputFileName, "_", this.callaza_i_sYearMonthExtension, ".", callaza_a_eTypVykazu.ToString() }), this.callaza_i_EncodingDefault);
						}
						// The saved file is opened with AcroRd32.exe, then with Acrobat.exe;
						// Process.Start throws when a program cannot be started, and if both fail
						// a localized message is shown. The file stays written either way.
						try
						{
							System.Diagnostics.Process.Start("AcroRd32.exe", string.Concat(new string[] { "\"", this.callaza_i_sOutputDirPath, this.callaza_i_sOutputFileName, "_", this.callaza_i_sYearMonthExtension, ".", callaza_a_eTypVykazu.ToString(), "\"" }));
						}
						catch
						{
							try
							{
								System.Diagnostics.Process.Start("Acrobat.exe", string.Concat(new string[] { "\"", this.callaza_i_sOutputDirPath, this.callaza_i_sOutputFileName, "_", this.callaza_i_sYearMonthExtension, ".", callaza_a_eTypVykazu.ToString(), "\"" }));
							}
							catch
							{
								this.callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_OpenPDF_01"), 1, "", "", "");
							}
						}
					}
					else if (callaza_a_eTypVykazu == ReportGenerator.ReportType.Xml2 || callaza_a_eTypVykazu == ReportGenerator.ReportType.NumericXml)
					{
						// The XML types join the pages in the same way, but no diacritic step runs
						// on this text.
						pageTemplate = "";
						for (int y = 0; y < pages2.Count; y++)
						{
							pageTemplate = string.Concat(pageTemplate, pages2[y].ToString());
						}
						mainTemplate = mainTemplate.Replace("CALLAZA_TemplateString2", pageTemplate);
						pageTemplate = "";
						for (int z = 0; z < pages3.Count; z++)
						{
							pageTemplate = string.Concat(pageTemplate, pages3[z].ToString());
						}
						mainTemplate = mainTemplate.Replace("CALLAZA_TemplateString3", pageTemplate);
						pageTemplate = "";
						for (int aa = 0; aa < pages4.Count; aa++)
						{
							pageTemplate = string.Concat(pageTemplate, pages4[aa].ToString());
						}
						mainTemplate = mainTemplate.Replace("CALLAZA_TemplateString4", pageTemplate);
						pageTemplate = "";
						for (int ab = 0; ab < pages5.Count; ab++)
						{
							pageTemplate = string.Concat(pageTemplate, pages5[ab].ToString());
						}
						mainTemplate = mainTemplate.Replace("CALLAZA_TemplateString5", pageTemplate);
						if (this.callaza_i_Encoding != null)
						{
							// The XML text is not written directly: it goes to the add-on's save
							// dialog with the output directory, a default name built from the date
							// extension, a localized filter label ending in ".xml", and "xml" as
							// the extension.
							this.callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(mainTemplate, this.callaza_i_sOutputDirPath, string.Concat(this.callaza_i_sOutputFileName, "_", this.callaza_i_sDateExtension), string.Concat(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01"), ".xml"), "xml", this.callaza_i_Encoding);
						}
						else
						{
							this.callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(mainTemplate, this.callaza_i_sOutputDirPath, string.Concat(this.callaza_i_sOutputFileName, "_", this.callaza_i_sDateExtension), string.Concat(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01"), ".xml"), "xml", this.callaza_i_EncodingDefault);
						}
					}
				}
				else
				{
					// Shown when the output directory is missing; no exception is raised in that
					// case.
					this.callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(string.Concat("Adresár ", this.callaza_i_sOutputDirPath, " neexistuje!"), 1, "", "", "");
				}
			}
			catch (Exception exception)
			{
				// Any failure, such as a parse error or a missing table, column or form item, is
				// rethrown as a plain Exception carrying only the original message behind this
				// method's name.
				throw new Exception(string.Concat("ReportGenerator.CALLAZA_m_GenerujVykazZMatrixu5 :: ", exception.Message));
			}
			finally
			{
				// The DataSet is disposed on every path once it has been created, including when
				// an exception is thrown.
				if (dataSet != null)
				{
					dataSet.Dispose();
				}
			}
			return;
		}

		/// <summary>
		/// Loads one template's text by calling the five-argument overload with false as its last
		/// argument, and rethrows any error as a new Exception with this method's name prefixed to
		/// the message.
		/// </summary>
		private string CALLAZA_m_GetTemplateString(string callaza_a_sTemplateName, string callaza_a_sTemplateDirPath, ReportGenerator.ReportType callaza_a_eTypVykazu, System.Text.Encoding callaza_a_Encoding)
		{
			string templateString = string.Empty;
			try
			{
				templateString = this.CALLAZA_m_GetTemplateString(callaza_a_sTemplateName, callaza_a_sTemplateDirPath, callaza_a_eTypVykazu, callaza_a_Encoding, false);
			}
			catch (Exception exception)
			{
				throw new Exception(string.Concat("ReportGenerator.CALLAZA_m_GetTemplateString :: ", exception.Message));
			}
			return templateString;
		}
	}
}
