/*
 * Helpers for an SAP Business One add-on form layer: SeriesService calls, copying values between
 * add-on objects and form items, description and account lookups, and parsing and checking
 * bank-account and variable-symbol strings. The lookups fill an SQL template field
 * (callaza_i_s...) by replacing its "callaza_parameter" placeholder with the input after
 * CALLAZA_m_GetStringAsSqlString has doubled its quotes, then read the result through
 * CALLAZA_m_GetFirstValueFromRecord or CALLAZA_m_GetDataTable. Form helpers reach the add-on's own
 * wrapper of a form through CALLAZA_m_ConvertSboFormCallazaForm, keyed by the form's UniqueID.
 * Error handling differs by method: form helpers rethrow, while parsing, validation and lookup
 * helpers show the message in an SBO message box and return a fallback value.
 */
using System;
using System.Collections;
using System.Data;
using SAPbobsCOM;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;
using DataRow = System.Data.DataRow;
using Form = SAPbouiCOM.Form;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {

        /// <summary>
        /// Runs one SeriesService call chosen by method name. callaza_a_alParam holds the document
        /// code first, then the series, then the user, as each case needs. An unknown method name,
        /// or a setter call, returns null. When callaza_a_bThrow is false, errors are swallowed and
        /// also give null.
        /// </summary>
        public object CALLAZA_m_SeriesObjects(string callaza_a_sMethod, ArrayList callaza_a_alParam, bool callaza_a_bThrow)
        {
            object boObject = null;
            try
            {
                // A new SeriesService is fetched from the company connection on every call, so
                // nothing is cached between calls.
                CompanyService boCompanyService = CALLAZA_p_SboCompany.GetCompanyService();
                SeriesService boSeriesService = (SeriesService)boCompanyService.GetBusinessService(ServiceTypes.SeriesService);

                switch (callaza_a_sMethod)
                {
                    case "GetSeries":
                        SeriesParams boSeriesParams = (SeriesParams)boSeriesService.GetDataInterface(SeriesServiceDataInterfaces.ssdiSeriesParams);
                        // The series number comes from the first parameter's ToString; a missing
                        // or null element throws, and that error is then rethrown or swallowed
                        // according to callaza_a_bThrow.
                        boSeriesParams.Series = CALLAZA_m_ParseInt(callaza_a_alParam[0].ToString());
                        boObject = boSeriesService.GetSeries(boSeriesParams);
                        break;
                    case "GetDefaultSeries":
                        DocumentTypeParams boDocumentTypeParams = (DocumentTypeParams)boSeriesService.GetDataInterface(SeriesServiceDataInterfaces.ssdiDocumentTypeParams);
                        boDocumentTypeParams.Document = callaza_a_alParam[0].ToString();
                        // Each case that takes a document type sets the same sub type "--", so
                        // callers cannot choose a sub type through this method.
                        boDocumentTypeParams.DocumentSubType = "--";
                        boObject = boSeriesService.GetDefaultSeries(boDocumentTypeParams);
                        break;
                    case "GetDocumentSeries":
                        boSeriesService.GetDataInterface(SeriesServiceDataInterfaces.ssdiSeriesCollection);
                        boDocumentTypeParams = (DocumentTypeParams)boSeriesService.GetDataInterface(SeriesServiceDataInterfaces.ssdiDocumentTypeParams);
                        boDocumentTypeParams.Document = callaza_a_alParam[0].ToString();
                        boDocumentTypeParams.DocumentSubType = "--";
                        // The returned object is the SDK's series collection for the document
                        // type; callers must cast it themselves.
                        boObject = boSeriesService.GetDocumentSeries(boDocumentTypeParams);
                        break;
                    case "SetDefaultSeriesForCurrentUser":
                        DocumentSeriesParams boDocumentSeriesParams = (DocumentSeriesParams)boSeriesService.GetDataInterface(SeriesServiceDataInterfaces.ssdiDocumentSeriesParams);
                        boDocumentSeriesParams.Document = callaza_a_alParam[0].ToString();
                        boDocumentSeriesParams.DocumentSubType = "--";
                        // The second parameter is the series to make the default; the first is
                        // still the document code.
                        boDocumentSeriesParams.Series = CALLAZA_m_ParseInt(callaza_a_alParam[1].ToString());
                        boSeriesService.SetDefaultSeriesForCurrentUser(boDocumentSeriesParams);
                        break;
                    case "SetDefaultSeriesForAllUsers":
                        boDocumentSeriesParams = (DocumentSeriesParams)boSeriesService.GetDataInterface(SeriesServiceDataInterfaces.ssdiDocumentSeriesParams);
                        boDocumentSeriesParams.Document = callaza_a_alParam[0].ToString();
                        boDocumentSeriesParams.DocumentSubType = "--";
                        boDocumentSeriesParams.Series = CALLAZA_m_ParseInt(callaza_a_alParam[1].ToString());
                        boSeriesService.SetDefaultSeriesForAllUsers(boDocumentSeriesParams);
                        break;
                    case "SetDefaultSeriesForUser":
                        DocumentSeriesUserParams boDocumentSeriesUserParams =
                            (DocumentSeriesUserParams)boSeriesService.GetDataInterface(SeriesServiceDataInterfaces.ssdiDocumentSeriesUserParams);
                        boDocumentSeriesUserParams.Document = callaza_a_alParam[0].ToString();
                        boDocumentSeriesUserParams.DocumentSubType = "--";
                        boDocumentSeriesUserParams.Series = CALLAZA_m_ParseInt(callaza_a_alParam[1].ToString());
                        // Only this case reads a third parameter, the user, parsed to an int like
                        // the series.
                        boDocumentSeriesUserParams.User = CALLAZA_m_ParseInt(callaza_a_alParam[2].ToString());
                        boSeriesService.SetDefaultSeriesForUser(boDocumentSeriesUserParams);
                        break;
                }
            }
            catch (Exception e)
            {
                // In each case the assignment to boObject is the last step, so a failing call
                // leaves it null and the swallowed path returns null.
                if (callaza_a_bThrow)
                {
                    throw e;
                }
            }
            return boObject;
        }

        /// <summary>
        /// For each item ID in the list, reads the caption of its paired label and stores it as
        /// that item's mandatory-field error message on the add-on's form wrapper. The form must be
        /// in the forms collection and every ID must be a key of CALLAZA_p_Items; on any failure
        /// the error is rethrown, and items handled before it keep their new message.
        /// </summary>
        public void CALLAZA_m_SetMandatoryItems(Form callaza_a_sboForm, ArrayList callaza_a_alItems)
        {
            try
            {
                CALLAZA.Base.Form.CALLAZA_Form callazaForm = CALLAZA_m_ConvertSboFormCallazaForm(callaza_a_sboForm);
                int i; string s; StaticText stc;
                for (i = 0; i < callaza_a_alItems.Count; i++)
                {
                    s = callaza_a_alItems[i].ToString();
                    // Each item's label is found by the name "CALLAZA_L" followed by the item ID
                    // from its tenth character on (after "CALLAZA_" and the kind letter), e.g.
                    // CALLAZA_EDN has the label CALLAZA_LDN. Shorter item IDs make Substring throw.
                    stc = (StaticText)callaza_a_sboForm.Items.Item("CALLAZA_L" + s.Substring(9)).Specific;
                    // A label caption "Amount" gives the message "Amount:".
                    callazaForm.CALLAZA_p_Items[s].CALLAZA_p_MandatoryErrMsg = stc.Caption + ":";
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public CALLAZA.Base.Form.CALLAZA_Form CALLAZA_m_ConvertSboFormCallazaForm(Form callaza_a_sboForm)
        {
            CALLAZA.Base.Form.CALLAZA_Form callazaForm = null;
            try
            {
                // The cast assumes the collection entry for this UniqueID is a CALLAZA_Form; an
                // entry of another type throws InvalidCastException, which is rethrown.
                callazaForm = (CALLAZA.Base.Form.CALLAZA_Form)CALLAZA_p_AddOn.CALLAZA_p_FormsCollection[callaza_a_sboForm.UniqueID];
            }
            catch (Exception e) { throw e; }
            return callazaForm;
        }

        /// <summary>
        /// Copies the first row of the table into the form's user data sources, matching each
        /// column name to a user data source alias. A null table does nothing; a table with columns
        /// but no rows fails on Rows[0], and a column with no matching alias fails in Item, both
        /// rethrown. Rows after the first are ignored.
        /// </summary>
        public void CALLAZA_m_SetItemsUserDataSources(Form callaza_a_sboForm, DataTable callaza_a_dtValuesUDS)
        {
            try
            {
                if (callaza_a_dtValuesUDS != null)
                {
                    UserDataSources userDS = callaza_a_sboForm.DataSources.UserDataSources;
                    foreach (DataColumn col in callaza_a_dtValuesUDS.Columns)
                    {
                        // ToString turns a DBNull cell into an empty string, so such a source is
                        // cleared rather than skipped.
                        userDS.Item(col.ColumnName).ValueEx = callaza_a_dtValuesUDS.Rows[0][col].ToString();
                    }
                }
            }
            catch (Exception e) { throw e; }
        }

        public string CALLAZA_m_GetTableDescr(string callaza_a_sTableName)
        {
            // vráti description tabuky
            // pripadne visualCode (ak nemá tabuľka description vypĺnený)
            string sRetValue = "";
            string s;
            try
            {
                // The template's "callaza_parameter" placeholder is replaced by the quoted table
                // name before the query runs.
                s = callaza_i_sSelectTableDescr;
                s = s.Replace("callaza_parameter", CALLAZA_m_GetStringAsSqlString(callaza_a_sTableName));
                sRetValue = CALLAZA_m_GetFirstValueFromRecord(s);
                // An empty result, like any exception, falls back to the table name itself. A
                // found description loses every occurrence of the namespace prefix with each "_"
                // replaced by the add-on prefix plus "_": with namespace prefix "NS_" and add-on
                // prefix "AB", the text "NSAB_" is removed.
                if (sRetValue == "") sRetValue = callaza_a_sTableName;
                else
                {
                    // odbremeni nazov formulara; v pripade cudzich addOnov pomoze; v pripade nasich addOnov nie
                    sRetValue = sRetValue.Replace(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace.Replace("_", CALLAZA_p_AddOn.CALLAZA_p_AddOnPrefix + "_"), "");
                }
            }
            catch (Exception)
            {
                sRetValue = callaza_a_sTableName;
            }
            return sRetValue;
        }

        public string CALLAZA_m_GetColumnDescr(string callaza_a_sTableName, string a_sColumnName)
        {
            // vráti description stĺpca
            // pripadne visualCode (ak nemá tabuľka description vypĺnený)
            string retValue = "";
            string columnName;
            try
            {
                // A leading "U_" is dropped only for the lookup: "U_Amount" is queried as
                // "Amount", but if no description is found the method returns "U_Amount"
                // unchanged.
                if (a_sColumnName.StartsWith("U_"))
                    columnName = a_sColumnName.Substring(2);
                else
                    columnName = a_sColumnName;
                string queryString = callaza_i_sSelectColumnDescr;
                // The table name fills "callaza_parameter1" and the column name fills
                // "callaza_parameter2"; both are quoted first.
                queryString = queryString.Replace("callaza_parameter1", CALLAZA_m_GetStringAsSqlString(callaza_a_sTableName));
                queryString = queryString.Replace("callaza_parameter2", CALLAZA_m_GetStringAsSqlString(columnName));
                retValue = CALLAZA_m_GetFirstValueFromRecord(queryString);
                if (retValue == "")
                    retValue = a_sColumnName;
                else
                {
                    // odbremeni nazov formulara; v pripade cudzich addOnov pomoze; v pripade nasich addOnov nie
                    retValue = retValue.Replace(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace.Replace("_", CALLAZA_p_AddOn.CALLAZA_p_AddOnPrefix + "_"), "");
                }
            }
            catch
            {
                retValue = a_sColumnName;
            }
            return retValue;
        }

        /// <summary>
        /// Returns the active dimensions as DimCode to DimDesc from one query, and through the out
        /// parameters the UseMltDims and MDStyle values from the first row of another. Both outs
        /// stay "" when that query returns no rows. A repeated DimCode makes Hashtable.Add throw,
        /// and the error is rethrown.
        /// </summary>
        public Hashtable CALLAZA_m_GetMultiDimInfo(out string a_sUseMltDims, out string a_sMDStyle)
        {
            Hashtable aktDims = new Hashtable();
            a_sUseMltDims = "";
            a_sMDStyle = "";
            DataTable dt = null;
            try
            {
                string S = callaza_i_sSelectMultiDim;
                dt = CALLAZA_m_GetDataTable(S);
                if (dt != null && dt.Rows.Count > 0)
                {
                    a_sUseMltDims = dt.Rows[0]["UseMltDims"].ToString();
                    a_sMDStyle = dt.Rows[0]["MDStyle"].ToString();
                }
                S = callaza_i_sSelectActiveDim;
                dt = CALLAZA_m_GetDataTable(S);
                if (dt != null && dt.Rows.Count > 0)
                    foreach (DataRow dr in dt.Rows)
                        aktDims.Add(dr["DimCode"], dr["DimDesc"]);
            }
            catch (Exception e) { throw e; }
            finally { CALLAZA_m_ReleaseDataTable(dt); }
            return aktDims;
        }

        /// <summary>
        /// Returns one string per matrix row, rows 1 to RowCount, for the column given by
        /// callaza_a_oColumnIndex, which is passed unchanged to Columns.Item. An empty matrix gives
        /// an empty list.
        /// </summary>
        public ArrayList CALLAZA_m_GetMatrixCellsValues(Form callaza_a_sboForm, string callaza_a_sMatrix, object callaza_a_oColumnIndex)
        {
            ArrayList retValue = new ArrayList();
            try
            {
                Matrix matr = (Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;
                if (matr.RowCount > 0)
                {
                    string udsAlias = "";
                    string sRetVal;
                    // An empty TableName means the column is bound to a user data source, not to a
                    // database table.
                    string sTableName = matr.Columns.Item(callaza_a_oColumnIndex)
                            .DataBind.TableName;

                    if (sTableName != "")
                    {
                        _ = matr.Columns.Item(callaza_a_oColumnIndex).Cells;
                    }
                    else
                        udsAlias = matr.Columns.Item(callaza_a_oColumnIndex)
                                .DataBind.Alias;

                    for (int i = 1; i <= matr.RowCount; i++)
                    {
                        if (sTableName != "")
                        {
                            // Database-bound columns are read cell by cell through
                            // CALLAZA_m_GetMatrixCellValueFromSAPForm.
                            sRetVal = CALLAZA_m_GetMatrixCellValueFromSAPForm(matr, callaza_a_oColumnIndex, i);
                            retValue.Add(sRetVal);
                        }
                        else
                        {
                            // GetLineData loads row i into the column's user data source, and the
                            // value is then read from that source. After the loop the source holds
                            // the last row's value.
                            matr.GetLineData(i);
                            sRetVal = callaza_a_sboForm.DataSources.UserDataSources.Item(udsAlias).Value;
                            retValue.Add(sRetVal);
                        }
                    }
                }
            }
            catch (Exception e) { throw e; }
            return retValue;
        }



        /// <summary>
        /// Returns the trimmed text before the first "/", or the whole trimmed input when there is
        /// no "/": " 123 / 45 " gives "123". A null input is caught, shown in a message box, and ""
        /// is returned.
        /// </summary>
        public string CALLAZA_m_GetPrefixAndAccountFromComplex(string callaza_a_sUcet)
        {
            string sPrefixAndAccount = "";
            try
            {
                callaza_a_sUcet = callaza_a_sUcet.Trim();
                int poz = callaza_a_sUcet.IndexOf("/");
                if (poz < 0)
                    sPrefixAndAccount = callaza_a_sUcet;
                else
                    sPrefixAndAccount = callaza_a_sUcet.Substring(0, poz);
                sPrefixAndAccount = sPrefixAndAccount.Trim();
            }
            catch (Exception e) { CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", ""); }
            return sPrefixAndAccount;
        }


        /// <summary>
        /// Returns the text after the first "/", or "" when there is none. Only the whole input is
        /// trimmed, so "123 / 45" gives " 45" with its leading space.
        /// </summary>
        public string CALLAZA_m_GetBankFromComplex(string callaza_a_sStr)
        {
            // vráti sBankCode
            string sBank = "";
            try
            {
                callaza_a_sStr = callaza_a_sStr.Trim();
                int poz = callaza_a_sStr.IndexOf("/");
                if (poz > -1) sBank = callaza_a_sStr.Substring(poz + 1);
            }
            catch (Exception e) { CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", ""); }
            return sBank;
        }

        /// <summary>
        /// Reads the first row of one of two account templates, chosen by a_bSpecial, for the pay
        /// method. When its "mode" column is "2", DflAccount is passed through m_OdstranVeduceNuly;
        /// otherwise it is returned as read. No rows gives "", and errors are shown in a message
        /// box and also give "".
        /// </summary>
        public string CALLAZA_m_GetAccountNumber(string callaza_a_sPayMethCod, bool a_bSpecial)
        {
            // vráti default account
            string sAccountNumber = "";
            DataTable dtAccountNumber = null;
            try
            {
                string s;
                if (a_bSpecial)
                    s = callaza_i_sSelectAccountNumber239.Replace("callaza_parameter", CALLAZA_m_GetStringAsSqlString(callaza_a_sPayMethCod));
                else
                    s = callaza_i_sSelectAccountNumber.Replace("callaza_parameter", CALLAZA_m_GetStringAsSqlString(callaza_a_sPayMethCod));
                dtAccountNumber = CALLAZA_m_GetDataTable(s);
                if (dtAccountNumber != null && dtAccountNumber.Rows.Count > 0)
                {
                    if (dtAccountNumber.Rows[0]["mode"].ToString() == "2")
                        sAccountNumber = m_OdstranVeduceNuly(dtAccountNumber.Rows[0]["DflAccount"].ToString());
                    else
                        sAccountNumber = dtAccountNumber.Rows[0]["DflAccount"].ToString();
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            finally { CALLAZA_m_ReleaseDataTable(dtAccountNumber); }
            return sAccountNumber;
        }

        /// <summary>
        /// Validates a variable symbol and, in the long and special modes, may rewrite
        /// callaza_a_sVar through ref. After a true result, an empty callaza_a_sVar means the whole
        /// trimmed input was already valid, and a non-empty one is the shortened leading-digit part
        /// to use instead.
        /// </summary>
        public bool CALLAZA_m_IsVariableSymbolValid(ref string callaza_a_sVar, int callaza_a_iLength, bool callaza_a_bSpecial, bool a_bDlhyVarSym = false)
        {
            bool bRetVal = true;
            string sTmp = "";
            try
            {
                // The ref argument is trimmed in every mode, even when the result is false.
                callaza_a_sVar = callaza_a_sVar.Trim();
                // The long mode takes precedence over callaza_a_bSpecial when both flags are true.
                if (a_bDlhyVarSym)
                {
                    // The long mode ignores the caller's length and always cuts at 35 characters.
                    callaza_a_iLength = 35;
                    if (callaza_a_sVar == "")
                        bRetVal = false;
                    else
                    {
                        sTmp = callaza_a_sVar;
                        if (sTmp.Length > callaza_a_iLength)
                        {
                            sTmp = sTmp.Substring(0, callaza_a_iLength);
                        }
                        // Char.IsNumber also accepts non-ASCII numeric characters such as '½', so
                        // those pass as digits in every mode.
                        for (int i = 0; i <= sTmp.Length - 1; i++)
                        {
                            if (!Char.IsNumber(sTmp, i))
                            {
                                // A non-numeric first character makes the symbol invalid. A later
                                // one keeps only the digits before it: "12345AB" becomes "12345",
                                // and the method returns true with callaza_a_sVar set to "12345".
                                if (i == 0)
                                {
                                    bRetVal = false;
                                    break;
                                }
                                sTmp = sTmp.Substring(0, i);
                                break;
                            }
                        }
                        if (bRetVal)
                        {
                            // Cutting an all-digit input to the limit also counts as a rewrite: 40
                            // digits in long mode return true with the first 35 digits.
                            if (sTmp == callaza_a_sVar)
                                callaza_a_sVar = "";
                            else
                                callaza_a_sVar = sTmp;
                        }
                    }
                }
                else if (callaza_a_bSpecial)
                {
                    if (callaza_a_sVar == "")
                        bRetVal = false;
                    else
                    {
                        sTmp = callaza_a_sVar;
                        // The special mode follows the same steps as the long mode but cuts at the
                        // caller's callaza_a_iLength.
                        if (sTmp.Length > callaza_a_iLength)
                        {
                            sTmp = sTmp.Substring(0, callaza_a_iLength);
                        }
                        for (int i = 0; i <= sTmp.Length - 1; i++)
                        {
                            if (!Char.IsNumber(sTmp, i))
                            {
                                if (i == 0)
                                {
                                    bRetVal = false;
                                    break;
                                }
                                sTmp = sTmp.Substring(0, i);
                                break;
                            }
                        }
                        if (bRetVal)
                        {
                            if (sTmp == callaza_a_sVar)
                                callaza_a_sVar = "";
                            else
                                callaza_a_sVar = sTmp;
                        }
                    }
                }
                else
                {
                    // Strict mode rewrites nothing. The symbol must be non-empty, no longer than
                    // callaza_a_iLength, and all digits.
                    if (callaza_a_sVar == "")
                        bRetVal = false;
                    else if (callaza_a_sVar.Length > callaza_a_iLength)
                    {
                        // A symbol that is too long fails here, where the other modes would
                        // shorten it instead.
                        bRetVal = false;
                    }
                    else
                    {
                        for (int i = 0; i <= callaza_a_sVar.Length - 1; i++)
                        {
                            if (!Char.IsNumber(callaza_a_sVar, i))
                            {
                                bRetVal = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A null symbol throws on Trim and ends here, with a message box and false.
                bRetVal = false;
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            return bRetVal;
        }

        /// <summary>
        /// Splits the input into prefix and account, left-pads them with zeros to 6 and 10 digits,
        /// multiplies the digits left to right by the weights below, and needs each weighted sum to
        /// be divisible by 11. The prefix "19" becomes "000019", whose sum 1*2 + 9*1 = 11 passes;
        /// the account "123" becomes "0000000123", whose sum 1*4 + 2*2 + 3*1 = 11 passes too. An
        /// empty prefix pads to all zeros, with sum 0, and passes.
        /// </summary>
        public bool CALLAZA_m_CheckModulo11(string callaza_a_sPrefixAndAccount)
        {
            bool bRetValue = true;
            try
            {
                int lenPrefix = 6;
                int lenAccount = 10;
                ArrayList alPrefixWeights = new ArrayList();
                ArrayList alAccountWeights = new ArrayList();
                int prefixSum = 0, accountSum = 0;
                string prefix = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_a_sPrefixAndAccount);
                // PadLeft does not shorten, so only the first 6 characters of a longer prefix are
                // weighted.
                prefix = prefix.PadLeft(lenPrefix, '0');
                alPrefixWeights.Add(10); alPrefixWeights.Add(5); alPrefixWeights.Add(8);
                alPrefixWeights.Add(4); alPrefixWeights.Add(2); alPrefixWeights.Add(1);
                for (int i = 0; i < lenPrefix; i++)
                    prefixSum = prefixSum + CALLAZA_m_ParseInt(prefix.Substring(i, 1)) * CALLAZA_m_ParseInt(alPrefixWeights[i].ToString());
                // A failed sum returns false straight away, without a message box; only exceptions
                // show one.
                if (prefixSum % 11 != 0) { return false; }

                string account = CALLAZA_m_GetAccountOnlyFromAccount(callaza_a_sPrefixAndAccount);
                // Only the first 10 characters of a longer account are weighted.
                account = account.PadLeft(lenAccount, '0');
                alAccountWeights.Add(6); alAccountWeights.Add(3); alAccountWeights.Add(7); alAccountWeights.Add(9);
                alAccountWeights.Add(10); alAccountWeights.Add(5); alAccountWeights.Add(8);
                alAccountWeights.Add(4); alAccountWeights.Add(2); alAccountWeights.Add(1);
                for (int i = 0; i < lenAccount; i++)
                    accountSum = accountSum + int.Parse(account.Substring(i, 1)) * int.Parse(alAccountWeights[i].ToString());
                if (accountSum % 11 != 0) { return false; }
            }
            catch (Exception e)
            {
                bRetValue = false;
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            return bRetValue;
        }


        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal in the SQL
        /// templates: "a'b" becomes "a''b". A null input is caught and gives "".
        /// </summary>
        public string CALLAZA_m_GetStringAsSqlString(string callaza_a_sStr)
        {
            string sRetValue = "";
            try
            {
                sRetValue = callaza_a_sStr.Replace("'", "''");
            }
            catch (Exception) { }
            return sRetValue;
        }

        /// <summary>
        /// Looks up the submodule for the pay method and accepts it only when the add-on's
        /// CALLAZA_p_SubModuls contains the key "PLPR;" plus that value; a result "X" needs the key
        /// "PLPR;X".
        /// </summary>
        public string CALLAZA_m_GetSubModulFromPayMethCod(string callaza_a_sPayMethCod)
        {
            string sSubModul = "";
            try
            {
                string s = callaza_i_sSelectGetSubmodulPLPR.Replace("callaza_parameter", CALLAZA_m_GetStringAsSqlString(callaza_a_sPayMethCod));
                string subModul = CALLAZA_m_GetFirstValueFromRecord(s);
                if (subModul != "" && CALLAZA_p_AddOn.CALLAZA_p_SubModuls.ContainsKey("PLPR;" + subModul))
                    sSubModul = subModul;
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            // Reached as well after an exception, so a failed query shows two message boxes: the
            // exception text, then this one.
            if (sSubModul == "")
            {
                // The text is looked up by add-on code, form name and this method's key. It stays
                // in callaza_i_sErrMsg after the call returns.
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetSubModulFromPayMethCod_01");
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
            }
            return sSubModul;
        }
    }
}
