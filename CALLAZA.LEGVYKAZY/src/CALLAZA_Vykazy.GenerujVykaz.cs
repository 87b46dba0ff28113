/*
 * Fills a report template with values read from the items of a form, following an XML map that
 * pairs each form item with a placeholder in the template, and then saves the result as an FDF
 * file or as XML. CALLAZA_m_GenerujVykaz first resolves the output directory and loads the
 * template text and its map. It then walks the map rows and turns each item value into template
 * text according to the row's flags, replacing placeholders in one shared template string. Finally
 * it writes the FDF beside a copied template and opens it, or hands the XML to a save dialog. The
 * work goes through instance fields such as callaza_i_sValue and callaza_i_sTemplateString, which
 * are reset at the start of each call. CALLAZA_m_GenerujVykazZMatrixu only forwards to a longer
 * overload.
 */
namespace CALLAZA.LEGVYKAZY
{
  using SAPbouiCOM;
  using CALLAZA.Base;
  using CALLAZA.Base.Form;
  using System;
  using System.Data;
  using System.IO;
  using System.Diagnostics;

  /// <summary>
  /// Classs for generating FDF, PDF & PDF from Template
  /// </summary>
  public partial class CALLAZA_Vykazy
  {
    /// <summary>
    /// Builds one report of the given type from the form's items. callaza_a_sTVJ adds an optional
    /// name suffix to the PDF file names. callaza_a_bZmenEntity turns on character-entity
    /// conversion for FDF output. callaza_a_bPrepareDiacritical runs the diacritics step before the
    /// FDF is saved. callaza_a_sNewThread picks which save-dialog overload is used for XML. If a
    /// file copy fails, the method shows a message and returns without writing any output.
    /// </summary>
    public void CALLAZA_m_GenerujVykaz(callaza_TypVykazu callaza_a_eTypVykazu, CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, string callaza_a_sTVJ, bool callaza_a_bPrepareDiacritical, bool callaza_a_sNewThread, bool callaza_a_bZmenEntity)
    {
      // Declared outside the try block so that the finally block can dispose it on every path,
      // including early returns.
      DataSet callaza_dsMap = null;
      // Radio-button rows are only handled when the map contains the option table; without it they
      // fall through to the plain replacement at the end of the loop.
      bool callaza_bTableOptionExists = false;

      // Clears the shared instance fields so that values from an earlier call cannot leak into
      // this report.
      callaza_i_sTemplateDirPath = "";
      callaza_i_sOutputDirPath = "";
      callaza_i_sDateExtension = "";
      callaza_i_sYearMonthExtension = "";
      callaza_i_sOutputFileName = "";
      callaza_i_sValue = "";
      callaza_i_sTemplateString = "";

      try
      {
        callaza_i_sTemplateDirPath = callaza_a_sTemplateDir;
        // A directory from the business layer takes precedence; the callaza_a_sOutputDir argument
        // is used only when that call returns an empty string.
        callaza_i_sOutputDirPath = callaza_i_clsBussiness.CALLAZA_m_GetOutputDir();
        if (callaza_i_sOutputDirPath == "")
        {
          callaza_i_sOutputDirPath = callaza_a_sOutputDir;
        }

        // When the directory does not exist, nothing is generated and only the message in the else
        // branch is shown.
        if (callaza_i_clsBussiness.CALLAZA_m_DirectoryExists(callaza_i_sOutputDirPath))
        {
          // The full date extension names the XML output, while the year-month extension from the
          // "110" format names the FDF and PDF outputs.
          callaza_i_sDateExtension = CALLAZA_m_GetDateExtension(System.DateTime.Now);

          callaza_i_sYearMonthExtension = CALLAZA_m_GetDateExtension(System.DateTime.Now, "110");

          // The output base name starts as the template name; the date suffixes are appended when
          // the files are written.
          callaza_i_sOutputFileName = callaza_a_sTemplateName;

          // Falls back to the default encoding when none is set. The xml1 report type is mapped to
          // xml here, so both types load the same template file.
          if (callaza_i_Encoding != null)
          {
            callaza_i_sTemplateString = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName, callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == callaza_TypVykazu.xml1) ? callaza_TypVykazu.xml : callaza_a_eTypVykazu, callaza_i_Encoding);
          }
          else
          {
            callaza_i_sTemplateString = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName, callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == callaza_TypVykazu.xml1) ? callaza_TypVykazu.xml : callaza_a_eTypVykazu, callaza_i_EncodingDefault);
          }
          callaza_dsMap = new DataSet();
          // The path is formed by plain concatenation, so callaza_i_sTemplateDirPath must already
          // end with a path separator. The same holds for every later path built from the template
          // and output directories.
          callaza_dsMap.ReadXml(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + callaza_i_sMapExtension);
          if (callaza_dsMap.Tables.Contains(callaza_i_sTableFdfOption))
          {
            callaza_bTableOptionExists = true;
          }
          //Create rows set
          DataRow[] Rows = callaza_dsMap.Tables[callaza_i_sTableMAP].Select();
          // These optional-column values are declared once but cleared again for each row, so a
          // value from one row never carries over to the next.
          string dataNumNoPrefixZero = "";
          string dataDecSeparator = "";
          string dataDecDigits = "";
          string dataValueOption = "";
          string dataValueChecked = "";
          string dataValueNoChecked = "";
          string dataSboSTATIC = "";
          //read rows, fill map template
          foreach (DataRow callaza_drData in Rows)
          {
            string SboItem = callaza_drData[callaza_i_sColSboItem].ToString();
            dataSboSTATIC = "";
            // Optional columns are looked up with IndexOf, so maps that lack them read as empty
            // strings. Required columns are read directly and throw if they are missing, and that
            // error ends up wrapped by the outer catch.
            if (callaza_drData.Table.Columns.IndexOf(callaza_i_sColSboSTATIC) > -1)
            {
              dataSboSTATIC = callaza_drData[callaza_i_sColSboSTATIC].ToString();
            }
            string TemplateValue = callaza_drData[callaza_i_sColTemplateValue].ToString();
            string ExtraSign = callaza_drData[callaza_i_sColExtraSign].ToString();
            string RadioBtn = callaza_drData[callaza_i_sColRadioBtn].ToString();
            dataValueOption = "";
            if (callaza_drData.Table.Columns.IndexOf(callaza_i_sColValueOption) > -1)
            {
              dataValueOption = callaza_drData[callaza_i_sColValueOption].ToString();
            }
            dataValueChecked = "";
            if (callaza_drData.Table.Columns.IndexOf(callaza_i_sColValueChecked) > -1)
            {
              dataValueChecked = callaza_drData[callaza_i_sColValueChecked].ToString();
            }
            dataValueNoChecked = "";
            if (callaza_drData.Table.Columns.IndexOf(callaza_i_sColValueNoChecked) > -1)
            {
              dataValueNoChecked = callaza_drData[callaza_i_sColValueNoChecked].ToString();
            }

            string CheckBox = callaza_drData[callaza_i_sColCheckBox].ToString();
            string ComboDesc = callaza_drData[callaza_i_sColComboDesc].ToString();

            string Num = callaza_drData[callaza_i_sColNum].ToString();
            string NumNoDecimal = callaza_drData[callaza_i_sColNumNoDecimal].ToString();
            string NumNoSign = callaza_drData[callaza_i_sColNumNoSign].ToString();
            dataNumNoPrefixZero = "";
            if (callaza_drData.Table.Columns.IndexOf(callaza_i_sColNumNoPrefixZero) > -1)
            {
              dataNumNoPrefixZero = callaza_drData[callaza_i_sColNumNoPrefixZero].ToString();
            }
            dataDecSeparator = "";
            if (callaza_drData.Table.Columns.IndexOf(callaza_i_sColDecSeparator) > -1)
            {
              dataDecSeparator = callaza_drData[callaza_i_sColDecSeparator].ToString();
            }
            dataDecDigits = "";
            if (callaza_drData.Table.Columns.IndexOf(callaza_i_sColDecDigits) > -1)
            {
              dataDecDigits = callaza_drData[callaza_i_sColDecDigits].ToString();
            }

            //Load value from SAP B1 Item
            if (dataSboSTATIC == "Y")
            {
              callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[SboItem].CALLAZA_p_SboStaticText.Caption;
            }
            else
            {
              callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[SboItem].CALLAZA_p_Value;
            }

            // RadioBtn
            if (RadioBtn == "Y")
            {
              #region RadioBtn
              // => Group FDFOption
              if (callaza_bTableOptionExists)//Pokud existuje tabulka group Fdf option tak pouzij, ve vsech ostatnich pripadech je tento zpusob nepouzitelny
              {
                // The relation name joins the two table names with an underscore, matching the
                // name that DataSet.ReadXml gives to nested elements.
                DataRow[] childRows = callaza_drData.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);
                if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf)
                {
                  // The item value is read as a 1-based option position. An empty value becomes 0,
                  // which matches no option, so every option placeholder is cleared. A non-numeric
                  // value makes int.Parse throw.
                  int value = 0;
                  if (callaza_i_sValue != "")
                    value = int.Parse(callaza_i_sValue);
                  // The position counts every child row, including rows with an empty placeholder,
                  // so positions follow map order. Example: value 2 with options A, B, C clears A
                  // and C and sets B to callaza_i_sFdfTrue, or to the row's option value if one is
                  // set.
                  int iPosition = 0;

                  foreach (DataRow row in childRows)
                  {
                    TemplateValue = row[callaza_i_sColTemplateValue].ToString();
                    iPosition = iPosition + 1;
                    if (TemplateValue != "")
                    {
                      if (value == iPosition)
                      {
                        if (dataValueOption.Equals(string.Empty))
                        {
                          callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(@TemplateValue, callaza_i_sFdfTrue);
                        }
                        else
                        {
                          callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(@TemplateValue, dataValueOption);
                        }
                      }
                      else
                      {
                        callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(@TemplateValue, "");
                      }
                    }
                  }
                }
                else if (callaza_a_eTypVykazu == callaza_TypVykazu.xml || callaza_a_eTypVykazu == callaza_TypVykazu.xml1)
                {
                  int iPosition = 0;
                  if (callaza_a_eTypVykazu == callaza_TypVykazu.xml)
                  {
                    // Plain xml writes the raw item value into the first option's placeholder
                    // only. If the item has no option rows, this index throws and the error is
                    // rethrown wrapped.
                    TemplateValue = childRows[0][callaza_i_sColTemplateValue].ToString();
                    callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(@TemplateValue, callaza_i_sValue);
                  }
                  else if (callaza_a_eTypVykazu == callaza_TypVykazu.xml1)
                  {
                    // Because TemplateValue is reassigned inside these loops, the common
                    // replacement after the flag chain uses the last option's placeholder, not the
                    // map row's own placeholder.
                    int value = 0;
                    if (callaza_i_sValue != "")
                      value = int.Parse(callaza_i_sValue);
                    foreach (DataRow row in childRows)
                    {
                      TemplateValue = row[callaza_i_sColTemplateValue].ToString();
                      iPosition = iPosition + 1;
                      if (TemplateValue == "")
                        continue;
                      if (value == iPosition)
                      {
                        // An option row whose Num column is "Y" gets "1" or "0". Any other option
                        // row gets callaza_i_sFdfTrue or an empty string.
                        if (row[callaza_i_sColNum].ToString() == "Y")
                        {
                          callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(@TemplateValue, "1");
                        }
                        else
                        {
                          callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(@TemplateValue, callaza_i_sFdfTrue);
                        }
                      }
                      else
                      {
                        if (row[callaza_i_sColNum].ToString() == "Y")
                        {
                          callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(@TemplateValue, "0");
                        }
                        else
                        {
                          callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(@TemplateValue, "");
                        }
                      }
                    }
                  }
                }
              }
              #endregion
              // => Group CheckBox & !RadioBtn
            }
            else if (CheckBox == "Y")
            {
              #region CheckBox & !RadioBtn
              // Explicit checked and unchecked texts in the map take priority over every other
              // check-box rule, for all report types. Any value other than "Y" counts as
              // unchecked.
              if (dataValueChecked != "" || dataValueNoChecked != "")
              {
                if (callaza_i_sValue == "Y")//Checked
                {
                  callaza_i_sValue = dataValueChecked;
                }
                else
                {
                  callaza_i_sValue = dataValueNoChecked;
                }
              }
              else
              {
                // A numeric check box becomes "1" or "0", but only for non-FDF output; an FDF
                // numeric check box takes the else branch.
                if (Num == "Y" && (callaza_a_eTypVykazu != callaza_TypVykazu.fdf))
                {
                  if (callaza_i_sValue == "Y")//Checked
                  {
                    callaza_i_sValue = "1";
                  }
                  else
                  {
                    callaza_i_sValue = "0";
                  }
                }
                else
                {
                  // A checked box becomes callaza_i_sFdfTrue only for FDF; for other report types
                  // it keeps "Y". An unchecked box always becomes empty.
                  if (callaza_i_sValue == "Y")//Checked
                  {
                    if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf)
                    {
                      callaza_i_sValue = callaza_i_sFdfTrue;
                    }
                  }
                  else
                  {
                    callaza_i_sValue = "";
                  }
                }
              }
              #endregion
              // => Group Num & !RadioBtn & !CheckBox
            }
            else if (Num == "Y")
            {
              #region Num & !RadioBtn & !CheckBox
              // An empty value skips all formatting and the sign step, and the placeholder is
              // replaced with an empty string.
              if (callaza_i_sValue != "")
              {
                decimal callaza_dDecimal;
                callaza_dDecimal = 0;

                // The value is normalized by the business layer and the culture is switched before
                // parsing. The steps below look for "." as the decimal point in the normalized
                // string.
                callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);
                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                callaza_dDecimal = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);

                // => vsekninove transformace
                #region Values transformetion
                if (callaza_dDecimal == 0)
                {
                  callaza_i_sValue = "";
                }
                else
                {
                  // => NumNoPrefixZero
                  if (dataNumNoPrefixZero == "Y")
                  {
                    // The value is replaced by its floor as an integer, so 12.75 gives "12" and
                    // -12.25 gives "-13". If the decimal-digits setting also applies, it pads the
                    // result, for example "12" with 2 digits becomes "12.00".
                    callaza_i_sValue = Convert.ToInt64(Math.Floor(callaza_dDecimal)).ToString();
                  }

                  // => NumNoDecimal
                  if (NumNoDecimal == "Y")
                  {
                    // Cuts off the fractional part without rounding: "1234.56" becomes "1234". The
                    // separator and decimal-digits steps are skipped in this case.
                    int callaza_iDotPos = callaza_i_sValue.IndexOf(".");
                    if (callaza_iDotPos > -1)
                    {
                      callaza_i_sValue = callaza_i_sValue.Substring(0, callaza_iDotPos);
                    }
                  }
                  else
                  {
                    // => DecDigits
                    if (dataDecDigits != "")
                    {
                      // Fixes the number of decimals by cutting or padding the string, never by
                      // rounding. With 2 digits: "12.3456" becomes "12.34" (the fractional part is
                      // 5 characters including the dot, more than 2), "12.3" becomes "12.30", and
                      // "12" becomes "12.00".
                      int iDecDigits = int.Parse(dataDecDigits);
                      int iValueLength = callaza_i_sValue.Length;
                      int iPos = callaza_i_sValue.IndexOf(".");

                      if (iPos > -1 && (iValueLength - iPos) > iDecDigits)
                      {
                        callaza_i_sValue = callaza_i_sValue.Substring(0, iPos + iDecDigits + 1);
                      }
                      else if (iPos > -1)
                      {
                        callaza_i_sValue = callaza_i_sValue + "".PadRight((iDecDigits - (iValueLength - iPos - 1)), '0');
                      }
                      else
                      {
                        callaza_i_sValue = callaza_i_sValue + "." + "".PadRight(iDecDigits, '0');
                      }
                    }
                    // => DecSeparator
                    if (dataDecSeparator != "")
                    {
                      // Uses the map's separator when one is given; otherwise the dot is always
                      // replaced by a comma.
                      callaza_i_sValue = callaza_i_sValue.Replace(".", dataDecSeparator);
                    }
                    // v pripade ze neni znaceno defaultne ciarkou... inac tak systemova hodnota bodkou
                    else
                    {
                      callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
                    }
                  }

                  // => NumNoSign
                  if (NumNoSign == "Y")
                  {
                    // Drops the minus sign from the formatted text. The sign placeholder below
                    // still uses the parsed amount, so -5 can be written as "5" with "-" in the
                    // sign field.
                    callaza_i_sValue = callaza_i_sValue.Replace("-", "");
                  }
                }
                #endregion

                // For FDF, the sign goes into a separate placeholder made of the row's placeholder
                // plus the callaza_i_sFdfSign suffix. This replacement runs before the value's own
                // placeholder is replaced.
                if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf && ExtraSign == "Y")
                {
                  string Sign = "";
                  if (callaza_dDecimal > 0)
                  {
                    Sign = "+";
                  }
                  else if (callaza_dDecimal < 0)
                  {
                    Sign = "-";
                  }
                  else if (callaza_dDecimal == 0)
                  {
                    Sign = "";
                  }
                  callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(@TemplateValue + callaza_i_sFdfSign, Sign);
                }
              }
              #endregion
              // => ComboDesc & !Num & !RadioBtn & !CheckBox
            }
            else if (ComboDesc == "Y")
            {
              // Writes the combo box's description text instead of its stored value.
              callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[SboItem].CALLAZA_p_ComboDescription;
            }
            else if (TemplateValue == callaza_i_sPdfPath && callaza_a_eTypVykazu == callaza_TypVykazu.fdf)
            {
              string callaza_sPath = "";
              switch (callaza_i_TypVykazu2)
              {
                case callaza_TypVykazu2.save:
                  // In save mode the PDF template, with the optional suffix, is copied over any
                  // existing output file of the same month. The backslashes in the path are
                  // doubled because backslash is the escape character inside PDF literal strings.
                  callaza_sPath = callaza_i_sOutputDirPath + callaza_a_sTemplateName + "_" + callaza_i_sYearMonthExtension + ((callaza_a_sTVJ != "") ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension;
                  try
                  {
                    File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + ((callaza_a_sTVJ != "") ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension, callaza_sPath, true);
                    callaza_i_sValue = callaza_sPath.Replace(@"\", @"\\");//a2(\) b2(\\)
                  }
                  catch (Exception err)
                  {
                    // On copy failure a localized message shows the target path and the error,
                    // then the method returns. Nothing is written, and the replacements made so
                    // far are discarded.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_sPath);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + err.Message;
                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    return;
                  }
                  break;
                case callaza_TypVykazu2.save1:
                  // In save1 mode the target path comes from CALLAZA_m_SetPath, given a prefix
                  // ending in "_" and the extension without its dot. The copy and the escaping are
                  // the same as in save mode.
                  callaza_sPath = callaza_i_clsBussiness.CALLAZA_m_SetPath(callaza_i_sOutputDirPath + callaza_a_sTemplateName + "_" + callaza_i_sYearMonthExtension + ((callaza_a_sTVJ != "") ? "_" + callaza_a_sTVJ : "") + "_", callaza_i_sPdfExtension.TrimStart('.'));
                  try
                  {
                    File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + ((callaza_a_sTVJ != "") ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension, callaza_sPath, true);
                    callaza_i_sValue = callaza_sPath.Replace(@"\", @"\\");//a2(\) b2(\\)
                  }
                  catch (Exception err)
                  {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_sPath);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + err.Message;
                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    return;
                  }
                  break;
                case callaza_TypVykazu2.save2:
                  callaza_sPath = callaza_i_clsBussiness.CALLAZA_m_SetPath(callaza_i_sOutputDirPath + callaza_a_sTemplateName + "_" + callaza_i_sYearMonthExtension + ((callaza_a_sTVJ != "") ? "_" + callaza_a_sTVJ : "") + "_", callaza_i_sPdfExtension.TrimStart('.'));
                  try
                  {
                    File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + ((callaza_a_sTVJ != "") ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension, callaza_sPath, true);
                    // save2 stores the path relative to the output directory, without doubled
                    // backslashes. Example: output dir C:\out\ and target C:\out\R_x.pdf give
                    // "R_x.pdf".
                    callaza_i_sValue = callaza_sPath.Replace(callaza_i_sOutputDirPath, "");
                  }
                  catch (Exception err)
                  {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_sPath);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + err.Message;
                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    return;
                  }
                  break;
                default:
                  // With no save mode, nothing is copied and the FDF points at the template PDF
                  // itself. Only the directory part of the path has its backslashes doubled.
                  callaza_sPath = callaza_i_sTemplateDirPath.Replace(@"\", @"\\");//a2(\) b2(\\)
                  callaza_i_sValue = callaza_sPath + callaza_a_sTemplateName + ((callaza_a_sTVJ != "") ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension;
                  break;
              }
            }
            // Every row with a non-empty placeholder ends here, and String.Replace replaces every
            // occurrence. Because & binds tighter than |, entities are converted for FDF only when
            // callaza_a_bZmenEntity is set, but always for xml and xml1.
            if (TemplateValue != "")
            {
              if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf & callaza_a_bZmenEntity | callaza_a_eTypVykazu == callaza_TypVykazu.xml | callaza_a_eTypVykazu == callaza_TypVykazu.xml1)
              {
                CALLAZA_m_ZnakoveEntity(ref callaza_i_sValue);
              }
              callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(@TemplateValue, callaza_i_sValue);
            }
          }
          #region Save File
          // For FDF, the template FDF is first copied to the target path, and the filled string is
          // then written to that same path.
          if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf)
          {
            string callaza_sOutputPathFile = "";
            switch (callaza_i_TypVykazu2)
            {
              case callaza_TypVykazu2.save1:
                // save1 and save2 get their FDF name from CALLAZA_m_SetPath; the extension is the
                // enum name, "fdf".
                callaza_sOutputPathFile = callaza_i_clsBussiness.CALLAZA_m_SetPath(callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "_", callaza_a_eTypVykazu.ToString());
                try
                {
                  File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + "." + callaza_a_eTypVykazu.ToString(), callaza_sOutputPathFile, true);
                }
                catch (Exception err)
                {
                  callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                  callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_sOutputPathFile);
                  callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + err.Message;
                  callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                  return;
                }
                break;
              case callaza_TypVykazu2.save2:
                callaza_sOutputPathFile = callaza_i_clsBussiness.CALLAZA_m_SetPath(callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "_", callaza_a_eTypVykazu.ToString());
                try
                {
                  File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + "." + callaza_a_eTypVykazu.ToString(), callaza_sOutputPathFile, true);
                }
                catch (Exception err)
                {
                  callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                  callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_sOutputPathFile);
                  callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + err.Message;
                  callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                  return;
                }
                break;
              case callaza_TypVykazu2.save:
              case callaza_TypVykazu2.edit:
              default:
                // save, edit and any other mode use a fixed name built from the year-month
                // extension, so a second run in the same month overwrites the earlier file.
                callaza_sOutputPathFile = callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString();
                try
                {
                  File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + "." + callaza_a_eTypVykazu.ToString(), callaza_sOutputPathFile, true);
                }
                catch (Exception err)
                {
                  callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                  callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_sOutputPathFile);
                  callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + err.Message;
                  callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                  return;
                }
                break;
            }
            // Diacritics are prepared on the whole filled string, after all replacements and just
            // before it is written.
            if (callaza_a_bPrepareDiacritical)//Pokud je soucasti Templatu i FDF tabulka Diakritickych znaku
            {
              CALLAZA_m_PrepareDiacriticalFdf(ref callaza_i_sTemplateString);
            }
            if (callaza_i_Encoding != null)
            {
              CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, callaza_sOutputPathFile, callaza_i_Encoding);
            }
            else
            {
              CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, callaza_sOutputPathFile, callaza_i_EncodingDefault);
            }

            //7. Open PDF file
            try
            {
              // Tries the first viewer executable, then the second. If both fail, only a localized
              // message is shown, because the file has already been saved.
              Process.Start("AcroRd32.exe", "\"" + callaza_sOutputPathFile + "\"");
            }
            catch
            {
              try
              {
                Process.Start("Acrobat.exe", "\"" + callaza_sOutputPathFile + "\"");
              }
              catch
              {
                //osetreni vyjimky
                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OpenPDF_01"), 1, "", "", "");
              }
            }
          }
          // => Save xml
          if (callaza_a_eTypVykazu == callaza_TypVykazu.xml | callaza_a_eTypVykazu == callaza_TypVykazu.xml1)
          {
            if (callaza_i_Encoding != null)
            {
              if (!callaza_a_sNewThread)
              {
                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_i_sTemplateString, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", callaza_i_Encoding);
              }
              else
              {
                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_i_sTemplateString, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", null, callaza_i_Encoding);
              }
            }
            else
            {
              if (!callaza_a_sNewThread)
              {
                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_i_sTemplateString, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", callaza_i_EncodingDefault);
              }
              else
              {
                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_i_sTemplateString, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", null, callaza_i_EncodingDefault);
              }
            }
          }
          #endregion
        }
        else
        {
          // Shows a message naming the missing directory; no report is generated.
          callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(("Adresár " + callaza_i_sOutputDirPath + " neexistuje!"), 1, "", "", "");
        }
      }
      catch (Exception err)
      {
        // Every failure is rethrown as a plain Exception whose message is prefixed with the method
        // name. The original exception type and stack trace are not kept, because no inner
        // exception is passed.
        throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujVykaz :: " + err.Message);
      }
      finally
      {
        // Frees the map DataSet on success, on early returns and on errors alike.
        if (callaza_dsMap != null) { callaza_dsMap.Dispose(); }
      }
    }
    /// <summary>
    /// the method will create template view from matrix each CALLAZA_Matrix two rows ( create FDF, PDF into callaza_a_sTemplateName and fill in sidn code to TemplateName) and calls CALLAZA_m_GenerujVykaaz to create separate templates for each page (defined by callaza_a_iCountRowsOnPage)
    /// </summary>
    /// <param name="callaza_a_eTypVykazu"></param>
    /// <param name="callaza_a_clsForm"></param>
    /// <param name="callaza_a_sTemplateName"></param>
    /// <param name="callaza_a_sTemplateDir"></param>
    /// <param name="callaza_a_sOutputDir"></param>
    /// <param name="callaza_a_iCountRowsOnPage"></param>
    public void CALLAZA_m_GenerujVykazZMatrixu(callaza_TypVykazu callaza_a_eTypVykazu, CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, int callaza_a_iCountRowsOnPage)
    {
      // Delegates to the eight-argument overload, passing an empty string and true for the last
      // two arguments, and wraps any error with this method's name.
      try
      {
        CALLAZA_m_GenerujVykazZMatrixu(callaza_a_eTypVykazu, callaza_a_clsForm, callaza_a_sTemplateName, callaza_a_sTemplateDir, callaza_a_sOutputDir, callaza_a_iCountRowsOnPage, "", true);
      }
      catch (Exception err)
      {
        throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujVykazZMatrixu :: " + err.Message);
      }
    }
  }
}
