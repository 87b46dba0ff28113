/*
 * Exports payment batches to bank files and moves rows between SAP Business One UI matrices and
 * their data sources. CALLAZA_m_CreateFileToBank reads the output directory, extension and name
 * prefix for a payment method and builds a file name from that prefix and the current date. It
 * checks that name with CALLAZA_m_CheckFile, hands it to the writer chosen by the output structure
 * code, then records the result through CALLAZA_m_SaveFinished and reports it in a message box.
 * The matrix helpers copy values row by row between a DataTable or Hashtable, the form's user data
 * sources, a DB data source and the matrix, using 1-based GetLineData and SetLineData calls and
 * writing each row's number into a row-id user data source. CALLAZA_m_CreateFileToBank and
 * CALLAZA_m_CreateDraft both leave their shown text in the shared field callaza_i_sErrMsg, and the
 * bank export rewrites the select template field callaza_i_sSelectPLPR_01 in place.
 */
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        #region /// CALLAZA uložené funkcie ///

        /// <summary>
        /// Returns true only when a writer produced a file and CALLAZA_m_SaveFinished then
        /// succeeded. callaza_a_sStrOut picks the format, a_sTypPlatby picks which status text
        /// follows the result ("PLN", "PPL" or none), and a_sSpecific is used only in the C04O and
        /// C05O file names. Every failure is reported to the user here and shows up only as a false
        /// return, and exceptions are caught and shown rather than thrown.
        /// </summary>
        public bool CALLAZA_m_CreateFileToBank(string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string a_sTypPlatby, string callaza_a_sStrOut, string callaza_a_sSeries, string a_sSpecific, out bool a_bErrSoft)
        {
            bool callaza_loc_bReturn = false;
            // Filled by the writer through its out parameter with the full path of the written
            // file. It stays empty when no writer runs, and only the success branch below reads
            // it.
            string callaza_loc_sFinalFile = "";

            // An out parameter must be set on every path, so it starts as false here. Only the
            // C04O, C05O and P01O writers are given it and can change it.
            a_bErrSoft = false;

            try
            {
                string callaza_loc_sBaseFileName = "";
                string callaza_loc_sFilePartExtension = "";
                string callaza_loc_sFileModCode;
                // Acts as the single go/no-go flag for the rest of the method. It turns false
                // after a missing directory or extension, a failed name check, an unknown
                // structure code, or a writer that returns false. The final message and save step
                // then run only if it is still true.
                bool callaza_loc_bCreateFile = true;

                // Looks up the settings for this payment method: the target directory, the file
                // extension and a code that becomes the leading part of every file name built
                // below.
                CALLAZA_m_GetOutputDir(callaza_a_sPayMethCod, out callaza_loc_sBaseFileName, out callaza_loc_sFilePartExtension, out callaza_loc_sFileModCode);
                // An extension of just "." counts as missing. This guard also keeps the Substring
                // calls below from running on an empty string, where they would throw.
                if ((callaza_loc_sBaseFileName == "") || (callaza_loc_sFilePartExtension == "") || (callaza_loc_sFilePartExtension == "."))
                {
                    callaza_loc_bCreateFile = false;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_05");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                }

                if (callaza_loc_bCreateFile == true)
                {
                    // Adds a trailing backslash when the directory lacks one, so that directory +
                    // name + extension forms a valid path.
                    if (callaza_loc_sBaseFileName.Substring(callaza_loc_sBaseFileName.Length - 1, 1) != "\\")
                    {
                        callaza_loc_sBaseFileName = callaza_loc_sBaseFileName + "\\";
                    }
                    // Adds the leading dot when the setting has none, so "txt" becomes ".txt". An
                    // extension that already starts with a dot is kept as it is.
                    if (callaza_loc_sFilePartExtension.Substring(0, 1) != ".")
                    {
                        callaza_loc_sFilePartExtension = "." + callaza_loc_sFilePartExtension;
                    }

                    // When the U_WELRILIO_ZPPD setting is "Y", the alternative select template
                    // replaces the default one. This swap must happen before the placeholder
                    // substitution below, so that the chosen template is the one that gets filled
                    // in.
                    if (_drNastavenia["U_WELRILIO_ZPPD"].ToString() == "Y")
                    {
                        // The instance field itself is overwritten, so the alternative template
                        // stays in place for the rest of this object's life, not only for this
                        // call.
                        callaza_i_sSelectPLPR_01 = callaza_i_sSelectPLPR_01X;
                    }

                    // The result is stored back into the same field. Once the placeholder has been
                    // replaced with "N", later calls find nothing left to replace.
                    callaza_i_sSelectPLPR_01 = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Ext01)", "N");

                    // Each case builds the base file name, checks it with CALLAZA_m_CheckFile and
                    // then calls the format-specific writer. If the check returns false, the break
                    // inside the if leaves the whole switch with callaza_loc_bCreateFile set to
                    // false. In that case no file is written and no result message is shown.
                    switch (callaza_a_sStrOut)
                    {
                        // The name is the module code, then six characters taken from index 2 of
                        // the date string returned by CALLAZA_m_GetCurrentDateForSQL, then the
                        // counter "001". Throughout the switch, the integer handed to each writer
                        // matches the number of digits in this trailing counter: 3 for "001" or
                        // "PAIN001001", and 2 for "01" or "-01".
                        case "K01O":
                            string callaza_loc_sFileNameK01O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameK01O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_KM_T(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameK01O, callaza_loc_sFilePartExtension, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        case "G01O":
                            string callaza_loc_sFileNameG01O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameG01O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_Gemini_T(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameG01O, callaza_loc_sFilePartExtension, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        // Three structure codes share one name pattern and one writer. The code
                        // itself is passed on, so CALLAZA_m_CreateFile_Gemini_Z receives the value
                        // that tells them apart.
                        case "G02O":
                        case "G03O":
                        case "G04O":
                            string callaza_loc_sFileNameZG2O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameZG2O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_Gemini_Z(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameZG2O, callaza_loc_sFilePartExtension, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        case "V01O":
                            string callaza_loc_sFileNameV01O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameV01O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_VB_SDF_T(callaza_a_sStrOut, callaza_loc_sBaseFileName, 
                                callaza_loc_sFileNameV01O, callaza_loc_sFilePartExtension, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        case "V02O":
                            string callaza_loc_sFileNameV02O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameV02O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_VB_SDF_Z(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameV02O, callaza_loc_sFilePartExtension, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        // The M, C and D formats in this switch use the shorter two-digit counter
                        // "01" and pass 2 to their writers.
                        case "M01O":
                            string callaza_loc_sFileNameM01Oi = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameM01Oi + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_MC3_2CZ_T(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameM01Oi, callaza_loc_sFilePartExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        case "M03O":
                            string callaza_loc_sFileNameM03Oi = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameM03Oi + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_MC3_2SK_T(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameM03Oi, callaza_loc_sFilePartExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        case "M02O":
                            string callaza_loc_sFileNameM02Oz = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameM02Oz + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_MC3_2CZ_Z(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameM02Oz, callaza_loc_sFilePartExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        case "M04O":
                            string callaza_loc_sFileNameM04Oz = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameM04Oz + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_MC3_2SK_Z(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameM04Oz, callaza_loc_sFilePartExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        case "A01O":
                            string callaza_loc_sFileNameAO1O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameAO1O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_ABO_T(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameAO1O, callaza_loc_sFilePartExtension, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        case "C01O":
                            string callaza_loc_sFileNameC01O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameC01O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_CitiDirect_T(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameC01O, callaza_loc_sFilePartExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        case "C02O":
                            string callaza_loc_sFileNameC02O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameC02O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_CitiDirect_Z(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameC02O, callaza_loc_sFilePartExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        case "D01O":
                            string callaza_loc_sFileNameD01O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameD01O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_Derby_T(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameD01O, callaza_loc_sFilePartExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        case "D02O":
                            string callaza_loc_sFileNameD02O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameD02O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_Derby_Z(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameD02O, callaza_loc_sFilePartExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        case "C03O":
                            string callaza_loc_sFileNameC03O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameC03O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_CDF_Z(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameC03O, callaza_loc_sFilePartExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        // The XML formats append the whole date string rather than a six-character
                        // slice, followed by the fixed text "PAIN001001". The writer receives the
                        // fixed extension ".xml" instead of the configured one.
                        case "S01O":
                            string callaza_loc_sFileNameSEPA01 = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false) + "PAIN001001";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameSEPA01 + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_SEPA01(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameSEPA01, ".xml", 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        case "S02O":
                            string callaza_loc_sFileNameSEPACB = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false) + "PAIN001001";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameSEPACB + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_SEPACB(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameSEPACB, ".xml", 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        // Only this case and C05O put a_sSpecific into the name, between "LCY-"
                        // and the date, with hyphens around it and "-01" at the end.
                        case "C04O":
                            string callaza_loc_sFileNameC04O = callaza_loc_sFileModCode + "LCY-" + a_sSpecific + "-" + CALLAZA_m_GetCurrentDateForSQL(false) + "-01";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameC04O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            // This writer also sets a_bErrSoft, so the caller can tell this
                            // outcome apart by the out flag even when the method's return value is
                            // the same.
                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_CitiBank_T(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameC04O, callaza_loc_sFilePartExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile, out a_bErrSoft);
                            break;

                        case "C05O":
                            string callaza_loc_sFileNameC05O = callaza_loc_sFileModCode + "FCY-" + a_sSpecific + "-" + CALLAZA_m_GetCurrentDateForSQL(false) + "-01";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameC05O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_CitiBank_Z(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameC05O, callaza_loc_sFilePartExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile, out a_bErrSoft);
                            break;

                        // Uses the whole date string with the fixed suffix "CBDOM001", and C07O
                        // below uses "CBFOR001". Both writers are given ".xml" as the extension.
                        case "C06O":
                            string callaza_loc_sFileNameC06O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false) + "CBDOM001";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameC06O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_CitiBank_TX(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameC06O, ".xml", 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        case "C07O":
                            string callaza_loc_sFileNameC07O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false) + "CBFOR001";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameC07O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_CitiBank_ZX(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameC07O, ".xml", 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        case "S03O":
                            string callaza_loc_sFileNameS03O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false) + "PAIN001001";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameS03O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_CitiBank_SX(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameS03O, ".xml", 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        case "A02O":
                            string callaza_loc_sFileNameA02O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameA02O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_ABO_Z(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameA02O, callaza_loc_sFilePartExtension, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        case "S04O":
                            string callaza_loc_sFileNameS04O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false) + "PAIN001001";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameS04O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_SEPA04(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameS04O, ".xml", 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        case "B01O":
                            string callaza_loc_sFileNameB01O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false) + "PAIN001001";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameB01O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_BofA_01(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameB01O, ".xml", 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        // Uses the six-character date slice with "001", but the writer gets the
                        // fixed extension ".csv". Like the CitiBank text formats, it reports
                        // a_bErrSoft back through the out parameter.
                        case "P01O":
                            string callaza_loc_sFileNameP01O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameP01O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_PP01_T(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameP01O, ".csv", 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile, out a_bErrSoft);
                            break;

                        case "M05O":
                            string callaza_loc_sFileNameM05O = callaza_loc_sFileModCode + CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";

                            if (CALLAZA_m_CheckFile(callaza_loc_sFileNameM05O + callaza_loc_sFilePartExtension) == false)
                            {
                                callaza_loc_bCreateFile = false;
                                break;
                            }

                            callaza_loc_bCreateFile = CALLAZA_m_CreateFile_MC_CSOBCZ(callaza_a_sStrOut, callaza_loc_sBaseFileName,
                                callaza_loc_sFileNameM05O, callaza_loc_sFilePartExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sFinalFile);
                            break;

                        // An unrecognised structure code writes nothing. It shows its own message
                        // and clears the flag, so the success block below is skipped.
                        default:
                            callaza_loc_bCreateFile = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_01");
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                            break;
                    }
                }

                // Reached with the flag still true only if a writer ran and returned true, so
                // callaza_loc_sFinalFile holds a path here.
                if (callaza_loc_bCreateFile == true)
                {
                    string callaza_loc_sMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_02");
                    // The newline is added to the whole message after %par1% is replaced, so it
                    // comes at the end of the text. The status line chosen below is appended after
                    // it when the box is shown.
                    callaza_loc_sMessage = callaza_loc_sMessage.Replace("%par1%", callaza_loc_sFinalFile) + "\n";
                    callaza_loc_sMessage = callaza_loc_sMessage.Replace("%par2%", callaza_a_sSeries);

                    // Strips the directory part and keeps only the file name and extension. For
                    // example, a base of "Out\" and a final path of "Out\AB001.txt" give
                    // "AB001.txt", which is what CALLAZA_m_SaveFinished stores for the series.
                    string callaza_loc_sReturnedLine = callaza_loc_sFinalFile.Replace(callaza_loc_sBaseFileName, "");

                    // Only this save decides the return value. When it fails, the file already
                    // exists on disk but the method still returns false.
                    if (CALLAZA_m_SaveFinished(a_sTypPlatby, callaza_a_sSeries, callaza_loc_sReturnedLine))
                    {
                        callaza_loc_bReturn = true;

                        // "PLN" and "PPL" each have their own pair of success (_03, _06) and
                        // failure (_04, _07) texts. Any other payment type adds nothing after the
                        // file message.
                        if (a_sTypPlatby == "PLN")
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_03");
                        }
                        else
                        {
                            if (a_sTypPlatby == "PPL")
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_06");
                            }
                            else
                            {
                                callaza_i_sErrMsg = "";
                            }
                        }
                    }
                    else
                    {
                        if (a_sTypPlatby == "PLN")
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_04");
                        }
                        else
                        {
                            if (a_sTypPlatby == "PPL")
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_07");
                            }
                            else
                            {
                                callaza_i_sErrMsg = "";
                            }
                        }
                    }

                    // The user always sees the file message here, whether or not saving the
                    // finished state succeeded. Only the appended status text differs.
                    CALLAZA_p_SboApplication.MessageBox(callaza_loc_sMessage + callaza_i_sErrMsg, 1, "OK", "", "");
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by a writer or by CALLAZA_m_SaveFinished,
                // ends up here. The method then returns false with whatever a_bErrSoft the writer
                // had set.
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }

            return callaza_loc_bReturn;
        }

        /// <summary>
        /// Returns what CALLAZA_m_SaveDraft reports. A success message naming the series is shown
        /// only when the save succeeds, and a false result produces no message here. Exceptions are
        /// caught and shown, and the method then returns false.
        /// </summary>
        public bool CALLAZA_m_CreateDraft(string callaza_a_sSeries)
        {
            bool callaza_loc_bReturn = false;

            try
            {
                if (CALLAZA_m_SaveDraft(callaza_a_sSeries))
                {
                    callaza_loc_bReturn = true;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateDraft_01");
                    // The template's %par1% placeholder is replaced with the series, and the
                    // result is also left in callaza_i_sErrMsg after the box closes.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sSeries);
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }

            return callaza_loc_bReturn;
        }

        /// <summary>
        /// Creates an item on the given form and applies position, size, state, link and pane range
        /// in one call. The item is returned to the caller, and any exception from the UI API
        /// passes on to the caller.
        /// </summary>
        public SAPbouiCOM.Item CALLAZA_m_FormItemAdd(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sName, SAPbouiCOM.BoFormItemTypes callaza_a_sboBoFormItemTypes, int callaza_a_iTop, int callaza_a_iLeft, int callaza_a_iWidth, int callaza_a_iHeight, string callaza_a_sLinkTo, bool callaza_a_bEnabled, bool callaza_a_bVisible, int callaza_a_iFromPane, int callaza_a_iToPane)
        {
            SAPbouiCOM.Item callaza_loc_sbouiItem = null;

            try
            {
                callaza_loc_sbouiItem = callaza_a_sboForm.Items.Add(callaza_a_sName, callaza_a_sboBoFormItemTypes);
                callaza_loc_sbouiItem.Top = callaza_a_iTop;
                callaza_loc_sbouiItem.Left = callaza_a_iLeft;
                callaza_loc_sbouiItem.Width = callaza_a_iWidth;
                callaza_loc_sbouiItem.Height = callaza_a_iHeight;
                callaza_loc_sbouiItem.Enabled = callaza_a_bEnabled;
                callaza_loc_sbouiItem.Visible = callaza_a_bVisible;
                callaza_loc_sbouiItem.LinkTo = callaza_a_sLinkTo;
                callaza_loc_sbouiItem.FromPane = callaza_a_iFromPane;
                callaza_loc_sbouiItem.ToPane = callaza_a_iToPane;
                // With this property false, editing the item does not switch the form's mode, so
                // helper controls added this way do not mark the form as changed.
                callaza_loc_sbouiItem.AffectsFormMode = false;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return callaza_loc_sbouiItem;
        }

        /// <summary>
        /// Fills a select template with the module and the upper-cased variable name and returns
        /// the first value of the result. Single quotes are doubled so the values stay inside their
        /// SQL string literals, for example "a'b" becomes "A''B". A null module is treated as
        /// empty.
        /// </summary>
        public string CALLAZA_m_GetOption(string callaza_a_sModul, string callaza_a_sVariable)
        {
            string callaza_loc_sReturn = "";
            try
            {
                string callaza_loc_sSelect = callaza_i_sSelectOption.Replace("callaza_parameter1", (callaza_a_sModul ?? "").Replace("'", "''"));
                callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_parameter2", callaza_a_sVariable.ToUpper().Replace("'", "''"));
                callaza_loc_sReturn = CALLAZA_m_GetFirstValueFromRecord(callaza_loc_sSelect);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return callaza_loc_sReturn;
        }

        /// <summary>
        /// Rewrites user-data-source values into every existing matrix row. For each 1-based row,
        /// GetLineData loads the row into the data sources, the row-id source gets the row number,
        /// and each column of the DataTable row with the same 0-based index is written to the user
        /// data source of that name. SetLineData then stores the row back. The DataTable needs at
        /// least as many rows as the matrix and a user data source for every column name. An empty
        /// matrix is left untouched.
        /// </summary>
        public void CALLAZA_m_SetMatrixUserDataSources(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, string callaza_a_sMtxRowID, DataTable callaza_a_dtValuesUDS)
        {
            try
            {
                int callaza_loc_iMatrixRowCount = callaza_a_sboMatrix.RowCount;

                if (callaza_loc_iMatrixRowCount > 0)
                {
                    UserDataSources callaza_loc_sboUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;
                    UserDataSource callaza_loc_sboUserDataSource = callaza_loc_sboUserDataSources.Item(callaza_a_sMtxRowID);

                    for (int callaza_loc_iIndex = 0; callaza_loc_iIndex < callaza_loc_iMatrixRowCount; callaza_loc_iIndex++)
                    {
                        // Loading the line first keeps the values of bound columns that this loop
                        // does not set, so SetLineData writes them back unchanged.
                        callaza_a_sboMatrix.GetLineData(callaza_loc_iIndex + 1);
                        callaza_loc_sboUserDataSource.ValueEx = (callaza_loc_iIndex + 1).ToString();

                        if (callaza_a_dtValuesUDS != null)
                        {
                            foreach (DataColumn callaza_loc_dcColumn in callaza_a_dtValuesUDS.Columns)
                            {
                                // Matrix row index + 1 maps to DataTable row index, so matrix row
                                // 1 takes its values from Rows[0].
                                callaza_loc_sboUserDataSources.Item(callaza_loc_dcColumn.ColumnName).ValueEx = callaza_a_dtValuesUDS.Rows[callaza_loc_iIndex][callaza_loc_dcColumn].ToString();
                            }
                        }

                        callaza_a_sboMatrix.SetLineData(callaza_loc_iIndex + 1);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Reloads the matrix from a DB data source filtered by one condition, then fills the user
        /// data sources row by row in the same way as CALLAZA_m_SetMatrixUserDataSources. If the
        /// query returns no records, the matrix stays cleared and no row is processed.
        /// </summary>
        public void CALLAZA_m_SetMatrixFromDataSources(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, SAPbouiCOM.DBDataSource callaza_a_sboDBDataSource, string callaza_a_sConditionAlias, SAPbouiCOM.BoConditionOperation callaza_a_sboConditionOperation, string callaza_a_sConditionValue, string callaza_a_sMtxRowID, DataTable callaza_a_dtValuesUDS)
        {
            try
            {
                callaza_a_sboMatrix.Clear();

                SAPbouiCOM.Conditions callaza_loc_sboConditions = new Conditions();
                SAPbouiCOM.Condition callaza_loc_sboCondition = callaza_loc_sboConditions.Add();

                callaza_loc_sboCondition.Alias = callaza_a_sConditionAlias;
                callaza_loc_sboCondition.Operation = callaza_a_sboConditionOperation;

                // A not-null test takes no comparison value, so CondVal is set only for the other
                // operators and callaza_a_sConditionValue is ignored for co_NOT_NULL.
                if (callaza_a_sboConditionOperation != SAPbouiCOM.BoConditionOperation.co_NOT_NULL)
                {
                    callaza_loc_sboCondition.CondVal = callaza_a_sConditionValue;
                }

                callaza_a_sboDBDataSource.Query(callaza_loc_sboConditions);

                if (callaza_a_sboDBDataSource.Size > 0)
                {
                    callaza_a_sboMatrix.LoadFromDataSource();

                    UserDataSources callaza_loc_sboUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;
                    UserDataSource callaza_loc_sboUserDataSource = callaza_loc_sboUserDataSources.Item(callaza_a_sMtxRowID);

                    // The row count is read once, after LoadFromDataSource, so the loop covers
                    // exactly the rows just loaded from the query.
                    for (int callaza_loc_iIndex = 0, callaza_loc_iMatrixRowCount = callaza_a_sboMatrix.RowCount; callaza_loc_iIndex < callaza_loc_iMatrixRowCount; callaza_loc_iIndex++)
                    {
                        callaza_a_sboMatrix.GetLineData(callaza_loc_iIndex + 1);
                        callaza_loc_sboUserDataSource.ValueEx = (callaza_loc_iIndex + 1).ToString();

                        if (callaza_a_dtValuesUDS != null)
                        {
                            foreach (DataColumn callaza_loc_dcColumn in callaza_a_dtValuesUDS.Columns)
                            {
                                callaza_loc_sboUserDataSources.Item(callaza_loc_dcColumn.ColumnName).ValueEx = callaza_a_dtValuesUDS.Rows[callaza_loc_iIndex][callaza_loc_dcColumn].ToString();
                            }
                        }

                        callaza_a_sboMatrix.SetLineData(callaza_loc_iIndex + 1);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// callaza_a_iRow is the 1-based matrix row. The DB data source is addressed with
        /// callaza_a_iRow - 1 because its records start at 0.
        /// </summary>
        public void CALLAZA_m_SetMatrixRowFromDataSources(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, SAPbouiCOM.DBDataSource callaza_a_sboDBDataSource, int callaza_a_iRow, string callaza_a_sMtxRowID, Hashtable callaza_a_htNamesAndValuesDBDS, Hashtable callaza_a_htNamesAndValuesUDS)
        {
            try
            {
                // Values are written into the DB data source record first, so the following
                // SetLineData picks them up together with the user-data-source values.
                if (callaza_a_htNamesAndValuesDBDS != null)
                {
                    foreach (DictionaryEntry callaza_loc_deValues in callaza_a_htNamesAndValuesDBDS)
                    {
                        callaza_a_sboDBDataSource.SetValue(callaza_loc_deValues.Key.ToString(), (callaza_a_iRow) - 1, callaza_loc_deValues.Value.ToString());
                    }
                }

                // Moving the data source offset to this record is needed before SetLineData, which
                // takes the DB-bound column values from the current offset.
                callaza_a_sboDBDataSource.Offset = callaza_a_iRow - 1;

                UserDataSources callaza_loc_sboUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;
                // Each matrix row carries its own 1-based number in the row-id user data source,
                // the same convention the other matrix helpers keep.
                callaza_loc_sboUserDataSources.Item(callaza_a_sMtxRowID).ValueEx = callaza_a_iRow.ToString();

                if (callaza_a_htNamesAndValuesUDS != null)
                {
                    foreach (DictionaryEntry callaza_loc_deValues in callaza_a_htNamesAndValuesUDS)
                    {
                        callaza_loc_sboUserDataSources.Item(callaza_loc_deValues.Key.ToString()).ValueEx = callaza_loc_deValues.Value.ToString();
                    }
                }

                // Here the 1-based row number goes to the matrix unchanged, unlike the DB data
                // source calls above, which use row - 1.
                callaza_a_sboMatrix.SetLineData(callaza_a_iRow);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Replaces the data sources' and the matrix's contents with the rows of a DataTable. Each
        /// DataTable column is routed by name: a matching user data source wins, otherwise a
        /// matching DB data source field, and a column that matches neither is ignored. An empty
        /// DataTable leaves both the DB data source and the matrix cleared.
        /// </summary>
        public void CALLAZA_m_SetMatrixDataSources(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, SAPbouiCOM.DBDataSource callaza_a_sboDBDataSource, string callaza_a_sMtxRowID, DataTable callaza_a_dtValues)
        {
            try
            {
                callaza_a_sboDBDataSource.Clear();
                callaza_a_sboMatrix.Clear();

                int callaza_loc_iValuesCount = callaza_a_dtValues.Rows.Count;

                if (callaza_loc_iValuesCount > 0)
                {
                    ArrayList callaza_loc_alUserDataSourcesColumns = new ArrayList();
                    UserDataSources callaza_loc_sboUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;

                    // The row-id source is left out of the lookup list, so a DataTable column with
                    // that name cannot overwrite the row number written in the loop.
                    foreach (UserDataSource callaza_loc_sboUserDataSource in callaza_loc_sboUserDataSources)
                    {
                        if (callaza_loc_sboUserDataSource.UID != callaza_a_sMtxRowID)
                        {
                            callaza_loc_alUserDataSourcesColumns.Add(callaza_loc_sboUserDataSource.UID);
                        }
                    }

                    ArrayList callaza_loc_alDBDataSourcesColumns = new ArrayList();
                    foreach (SAPbouiCOM.Field callaza_loc_sboDBDataSourceField in callaza_a_sboDBDataSource.Fields)
                    {
                        callaza_loc_alDBDataSourcesColumns.Add(callaza_loc_sboDBDataSourceField.Name);
                    }

                    UserDataSource callaza_loc_sboUserDataSourceMtxRowID = callaza_loc_sboUserDataSources.Item(callaza_a_sMtxRowID);
                    for (int callaza_loc_iValuesIndex = 0; callaza_loc_iValuesIndex < callaza_loc_iValuesCount; callaza_loc_iValuesIndex++)
                    {
                        // Adds DB record n for DataTable row n, so DB records, DataTable rows and
                        // matrix rows (n + 1) stay aligned by index.
                        callaza_a_sboDBDataSource.InsertRecord(callaza_loc_iValuesIndex);

                        // The offset must point at the new record before SetLineData, which reads
                        // DB-bound values from the current offset.
                        callaza_a_sboDBDataSource.Offset = callaza_loc_iValuesIndex;
                        callaza_a_sboMatrix.AddRow(1);

                        callaza_loc_sboUserDataSourceMtxRowID.ValueEx = (callaza_loc_iValuesIndex + 1).ToString();
                        DataRow callaza_loc_drRow = callaza_a_dtValues.Rows[callaza_loc_iValuesIndex];

                        foreach (DataColumn callaza_loc_dcColumn in callaza_a_dtValues.Columns)
                        {
                            string callaza_loc_sColumn = callaza_loc_dcColumn.ColumnName;

                            // User data sources are tested first. A column whose name exists both
                            // as a user data source and as a DB field goes only to the user data
                            // source.
                            if (callaza_loc_alUserDataSourcesColumns.Contains(callaza_loc_sColumn))
                            {
                                callaza_loc_sboUserDataSources.Item(callaza_loc_sColumn).ValueEx = callaza_loc_drRow[callaza_loc_sColumn].ToString();
                            }
                            else
                            {
                                if (callaza_loc_alDBDataSourcesColumns.Contains(callaza_loc_sColumn))
                                {
                                    callaza_a_sboDBDataSource.SetValue(callaza_loc_sColumn, callaza_loc_iValuesIndex, callaza_loc_drRow[callaza_loc_sColumn].ToString());
                                }
                            }
                        }

                        // Stores the prepared values into the matrix row just added. Its 1-based
                        // number is the DataTable index + 1.
                        callaza_a_sboMatrix.SetLineData(callaza_loc_iValuesIndex + 1);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion

        #region /// CALLAZA vlastné funkcie ///

        /// <summary>
        /// Counts duplicates of a code by filling a select template with it and parsing the first
        /// value of the result. Single quotes are doubled, and a null code is treated as empty.
        /// </summary>
        public int CALLAZA_m_GetBarCodeDupl(string callaza_loc_sCode)
        {
            int callaza_loc_iReturn = 0;
            try
            {

                string callaza_loc_sSelect = callaza_i_sSelectDuplOSCN.Replace("callaza_parameter", (callaza_loc_sCode ?? "").Replace("'", "''"));
                callaza_loc_iReturn = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(callaza_loc_sSelect));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return callaza_loc_iReturn;
        }

        /// <summary>
        /// Sets the mandatory-value message of each listed matrix column to its visible title
        /// followed by a colon, for example a column titled "Amount" gets "Amount:". Each UID in
        /// the list must exist both as a column of the UI matrix and in the wrapper form's column
        /// collection for that matrix.
        /// </summary>
        public void CALLAZA_m_SetMandatoryColumns(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, ArrayList callaza_a_alColumns)
        {
            try
            {
                // The wrapper form holds the matrix and column settings, including the mandatory
                // message, that the UI API's own Form object does not carry.
                CALLAZA_Form callaza_loc_sCALLAZAForm = CALLAZA_m_ConvertSboFormCallazaForm(callaza_a_sboForm);

                Matrix callaza_loc_sboMatrix = (Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;
                for (int callaza_loc_iIndex = 0; callaza_loc_iIndex < callaza_a_alColumns.Count; callaza_loc_iIndex++)
                {
                    Column callaza_loc_sColumn = callaza_loc_sboMatrix.Columns.Item(callaza_a_alColumns[callaza_loc_iIndex].ToString());

                    // The wrapper's matrix and column collections are keyed by the same UIDs as
                    // the UI objects, so one list entry addresses both the caption source and the
                    // setting being changed.
                    callaza_loc_sCALLAZAForm.CALLAZA_p_Matrixes[callaza_a_sMatrix].CALLAZA_p_ColumnsMtx[callaza_a_alColumns[callaza_loc_iIndex].ToString()].CALLAZA_p_MandatoryErrMsg = callaza_loc_sColumn.TitleObject.Caption + ":";
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion
    }
}
