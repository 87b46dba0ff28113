/*
 * Shows, in matrix CALLAZA_MDOK, the documents for one row picked in combo CALLAZA_CKOL, on behalf
 * of a parent form passed in at construction. The constructor sorts the parent into one typed
 * field by its runtime type name, copies its dates and flags, and loads two SQL templates from the
 * add-on's SQL source: one for the combo values and one for the document list. On form load the
 * parent's CALLAZA_ESAB value and CALLAZA_p_Riadok seed the combo and the first list, and each
 * later combo change refills the list. A refill substitutes text tokens, runs the query, drops
 * marker rows, may append rows from a second database, and loads the matrix.
 */
using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.DataBase;
using System;
using System.Collections;
using System.Data;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

// REV 9.0.0 START
namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Form class built on the shared CALLAZA_Form base, which supplies the items, matrices,
    /// company and application handles used throughout; the overridden load and combo-select hooks
    /// below are the entry points from the base event handling.
    /// </summary>
    public class CALLAZA_FZDDPH : CALLAZA_Form
    {
        /// <summary>
        /// Add-on instance from the constructor; CALLAZA_p_AddOn returns it, and
        /// CALLAZA_p_Bussiness reaches the query helper through it.
        /// </summary>
        private CALLAZA_LEGVYKAZY.CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Typed references to the parent form, one per known parent type.
        /// CALLAZA_m_SettingParentForms sets at most one of them, so at most one is non-null, and
        /// every later method picks its branch by testing them in a fixed order.
        /// </summary>
        private CALLAZA_LEGVYKAZY.CALLAZA_FDDPH callaza_i_clsFDDPH;
        private CALLAZA_LEGVYKAZY.CALLAZA_FDDPH7 callaza_i_clsFDDPH7;
        private CALLAZA_LEGVYKAZY.CALLAZA_FDDPH9 callaza_i_clsFDDPH9;
        private CALLAZA_LEGVYKAZY.CALLAZA_FDDPH10 callaza_i_clsFDDPH10;
        /// <summary>
        /// From this parent type on, the document-list template is filled through named tokens such
        /// as callazaProcName and callaza_ZdanObdobie instead of callaza_parameter5 to
        /// callaza_parameter9; see CALLAZA_m_AktualizujZoznam.
        /// </summary>
        private CALLAZA_LEGVYKAZY.CALLAZA_FDDPHCZ callaza_i_clsFDDPHCZ;
        private CALLAZA_LEGVYKAZY.CALLAZA_FDDPH11 callaza_i_clsFDDPH11;
        private CALLAZA_LEGVYKAZY.CALLAZA_FDDPHPL callaza_i_clsFDDPHPL;
        private CALLAZA_LEGVYKAZY.CALLAZA_FDDPHCZ11 callaza_i_clsFDDPHCZ11;
        // REV 5.0.1 START
        private CALLAZA_LEGVYKAZY.CALLAZA_FDDPH12 callaza_i_clsFDDPH12;
        /// <summary>
        /// The parent types from here down have no public typed accessor in this class, so the
        /// methods below read them through these private fields directly.
        /// </summary>
        private CALLAZA_LEGVYKAZY.CALLAZA_FDDPHCZ13 callaza_i_clsFDDPHCZ13;
        private CALLAZA_LEGVYKAZY.CALLAZA_FDDPHPL14 callaza_i_clsFDDPHPL14;
        /// <summary>
        /// CALLAZA_FDDPH12, CALLAZA_FDDPH18, CALLAZA_FDDPH20, CALLAZA_FDDPH21 and CALLAZA_FDDPH25
        /// are the only parents whose group flag and second database name are copied in
        /// CALLAZA_m_SettingFormParams.
        /// </summary>
        private CALLAZA_LEGVYKAZY.CALLAZA_FDDPH18 callaza_i_clsFDDPH18;
        /// <summary>
        /// CALLAZA_FDDPHCZ19 and CALLAZA_FDDPHCZ25 are the only parents for which matrix column
        /// Col25 is made visible after a refresh.
        /// </summary>
        private CALLAZA_LEGVYKAZY.CALLAZA_FDDPHCZ19 callaza_i_clsFDDPHCZ19;
        private CALLAZA_LEGVYKAZY.CALLAZA_FDDPH20 callaza_i_clsFDDPH20;
        private CALLAZA_LEGVYKAZY.CALLAZA_FDDPH21 callaza_i_clsFDDPH21;
        private CALLAZA_LEGVYKAZY.CALLAZA_FDDPHCZ25 callaza_i_clsFDDPHCZ25;
        private CALLAZA_LEGVYKAZY.CALLAZA_FDDPH25 callaza_i_clsFDDPH25;
        // REV 5.0.1 END

        // REV 5.0.3 START
        private string callaza_i_sDatumOd;
        /// <summary>
        /// This field and callaza_i_sDatumOd hold the period end and start exactly as read from the
        /// parent; only their SQL forms below are put into the query.
        /// </summary>
        private string callaza_i_sDatumDo;
        /// <summary>
        /// Copied from the parent's CALLAZA_p_PrepocetCM and substituted for callaza_parameter4 and
        /// callaza_PrepocetFC; it stays empty for a CALLAZA_FDDPH parent, whose branch copies only
        /// the dates.
        /// </summary>
        private string callaza_i_sPrepocetCM;
        /// <summary>
        /// Start date after CALLAZA_m_ConvertDateSapToSql, substituted for both callaza_parameter1
        /// and callaza_DatumOd in the document-list template.
        /// </summary>
        private string callaza_i_sSQLDateFrom;
        /// <summary>
        /// End date in the same SQL form, substituted for callaza_parameter2 and callaza_DatumDo.
        /// </summary>
        private string callaza_i_sSQLDateTo;
        /// <summary>
        /// Counter exposed read-write through CALLAZA_p_Form392Count; it starts at 1 and this class
        /// only stores it.
        /// </summary>
        private int callaza_i_iForm392Count;
        /// <summary>
        /// When true, the list query runs a second time against callaza_i_sDatabazaSKUP and those
        /// rows are appended; the flag also decides the callaza_DatabazaSKUP2 token and whether
        /// Col23 and Col24 are left visible.
        /// </summary>
        private bool callaza_i_bSkupinovaDPH;
        /// <summary>
        /// Second database name used only when callaza_i_bSkupinovaDPH is true; it replaces both
        /// callaza_DatabazaSKUP tokens in the second query.
        /// </summary>
        private string callaza_i_sDatabazaSKUP;
        /// <summary>
        /// Document-list template with PrefixNamespace and AddOnCode already replaced; its other
        /// tokens are kept so each refresh substitutes fresh values into a copy.
        /// </summary>
        private string callaza_i_sSelectZoznamDokladov;
        /// <summary>
        /// Template for the combo values; its callaza_parameter1 token is replaced in place, inside
        /// this field, on form load.
        /// </summary>
        private string callaza_i_sSelectZoznamKoloniek;
        // REV 5.0.3 END

        public CALLAZA_FZDDPH(CALLAZA_LEGVYKAZY.CALLAZA_AddOn callaza_a_clsAddOn, String callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // REV 5.0.3 START
            callaza_i_sDatumOd = "";
            // Empty strings rather than null matter here: with no parent both templates stay
            // empty, so the Replace at the start of CALLAZA_m_AktualizujZoznam returns empty text
            // and the list is skipped instead of throwing.
            callaza_i_sDatumDo = "";
            callaza_i_sPrepocetCM = "";
            callaza_i_sSQLDateFrom = "";
            callaza_i_sSQLDateTo = "";
            callaza_i_iForm392Count = 1;
            // Group mode stays off unless one of the parents that carry the flag turns it on in
            // CALLAZA_m_SettingFormParams.
            callaza_i_bSkupinovaDPH = false;
            callaza_i_sDatabazaSKUP = "";
            callaza_i_sSelectZoznamDokladov = "";
            callaza_i_sSelectZoznamKoloniek = "";
            // REV 5.0.3 END

            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Order matters: the typed parent fields must be set first, because
            // CALLAZA_m_SettingFormParams and CALLAZA_m_SettingFormSelects both choose their
            // branch by testing those fields.
            CALLAZA_m_SettingParentForms();
            // Copies the period, PrepocetCM and group settings from the parent and converts the
            // dates to SQL form.
            CALLAZA_m_SettingFormParams();            
            // Loads the two templates that the load and refresh methods fill in later.
            CALLAZA_m_SettingFormSelects();
        }

        // REV 5.0.1 START
        private void CALLAZA_m_SettingParentForms()
        {
            // Sorts the parent into one typed field. Matching compares the exact full type name
            // string, so a parent of any other type, a subclass of a listed one included, sets no
            // field and leaves every later branch unmatched. A null parent leaves all fields null.
            if (CALLAZA_p_ParentObject != null)
            {
                // Each test reads GetType().FullName again and, on a match, casts the parent into
                // the corresponding field.
                if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH")
                    callaza_i_clsFDDPH = (CALLAZA_LEGVYKAZY.CALLAZA_FDDPH)CALLAZA_p_ParentObject;
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH7")
                    callaza_i_clsFDDPH7 = (CALLAZA_LEGVYKAZY.CALLAZA_FDDPH7)CALLAZA_p_ParentObject;
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH9")
                    callaza_i_clsFDDPH9 = (CALLAZA_LEGVYKAZY.CALLAZA_FDDPH9)CALLAZA_p_ParentObject;
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH10")
                    callaza_i_clsFDDPH10 = (CALLAZA_LEGVYKAZY.CALLAZA_FDDPH10)CALLAZA_p_ParentObject;
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ")
                    callaza_i_clsFDDPHCZ = (CALLAZA_LEGVYKAZY.CALLAZA_FDDPHCZ)CALLAZA_p_ParentObject;
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH11")
                    callaza_i_clsFDDPH11 = (CALLAZA_LEGVYKAZY.CALLAZA_FDDPH11)CALLAZA_p_ParentObject;
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHPL")
                    callaza_i_clsFDDPHPL = (CALLAZA_LEGVYKAZY.CALLAZA_FDDPHPL)CALLAZA_p_ParentObject;
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ11")
                    callaza_i_clsFDDPHCZ11 = (CALLAZA_LEGVYKAZY.CALLAZA_FDDPHCZ11)CALLAZA_p_ParentObject;
                // REV 5.0.1 START
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH12")
                    callaza_i_clsFDDPH12 = (CALLAZA_LEGVYKAZY.CALLAZA_FDDPH12)CALLAZA_p_ParentObject;
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ13")
                    callaza_i_clsFDDPHCZ13 = (CALLAZA_LEGVYKAZY.CALLAZA_FDDPHCZ13)CALLAZA_p_ParentObject;
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHPL14")
                    callaza_i_clsFDDPHPL14 = (CALLAZA_LEGVYKAZY.CALLAZA_FDDPHPL14)CALLAZA_p_ParentObject;
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH18")
                    callaza_i_clsFDDPH18 = (CALLAZA_LEGVYKAZY.CALLAZA_FDDPH18)CALLAZA_p_ParentObject;
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ19")
                    callaza_i_clsFDDPHCZ19 = (CALLAZA_LEGVYKAZY.CALLAZA_FDDPHCZ19)CALLAZA_p_ParentObject;
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH20")
                    callaza_i_clsFDDPH20 = (CALLAZA_LEGVYKAZY.CALLAZA_FDDPH20)CALLAZA_p_ParentObject;
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21")
                    callaza_i_clsFDDPH21 = (CALLAZA_LEGVYKAZY.CALLAZA_FDDPH21)CALLAZA_p_ParentObject;
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ25")
                    callaza_i_clsFDDPHCZ25 = (CALLAZA_LEGVYKAZY.CALLAZA_FDDPHCZ25)CALLAZA_p_ParentObject;
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH25")
                    callaza_i_clsFDDPH25 = (CALLAZA_LEGVYKAZY.CALLAZA_FDDPH25)CALLAZA_p_ParentObject;
                // REV 5.0.1 END
            }
        }

        /// <summary>
        /// Chooses which stored select builds the document list: index 0 for a CALLAZA_FDDPH
        /// parent, 1 for CALLAZA_FDDPH7, 2 for CALLAZA_FDDPH9, 3 for CALLAZA_FDDPH10, and 4 for any
        /// other parent, so all the later parent types share select 4. The combo select is index 5
        /// for every parent.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // Assigned in every branch of the chain below before it is read.
            int iSelect;
          
            // With no parent neither template is loaded, which later makes
            // CALLAZA_m_AktualizujZoznam do nothing.
            if (CALLAZA_p_ParentObject != null)
            {
                if (CALLAZA_p_ParentFormFDDPH != null)
                    iSelect = 0;
                else if (CALLAZA_p_ParentFormFDDPH7 != null)
                    iSelect = 1;
                else if (CALLAZA_p_ParentFormFDDPH9 != null)
                    iSelect = 2;
                else if (CALLAZA_p_ParentFormFDDPH10 != null)
                    iSelect = 3;
                else
                    iSelect = 4;

                // Reads the select with the chosen index from the add-on's SQL source file through
                // the business helper.
                callaza_i_sSelectZoznamDokladov = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, iSelect);
                // The fixed tokens are replaced once here; the per-refresh tokens stay in the text
                // for CALLAZA_m_AktualizujZoznam.
                callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("PrefixNamespace", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace);
                // AddOnCode takes CALLAZA_p_AddOnCode, the same value later used to look up the
                // status-bar text.
                callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("AddOnCode", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);

                // The combo select gets no replacement here; its callaza_parameter1 is filled on
                // form load, once this form's CALLAZA_ESAB value is known.
                callaza_i_sSelectZoznamKoloniek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);                
            }
        }

        /// <summary>
        /// Copies the period bounds and, where the parent has them, PrepocetCM, the group flag and
        /// the second database name. The chain stops at the first non-null field; since at most one
        /// is set, the order only decides which properties are read. A CALLAZA_FDDPH parent
        /// supplies only the two dates.
        /// </summary>
        private void CALLAZA_m_SettingFormParams()
        {
            // Without a parent nothing is copied and both SQL dates stay empty strings.
            if (CALLAZA_p_ParentObject != null)
            {
                if (CALLAZA_p_ParentFormFDDPH != null)
                {
                    // Dates are taken as the parent holds them; conversion happens once, after the
                    // chain.
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPH.CALLAZA_p_DatumDo;
                }
                else if (CALLAZA_p_ParentFormFDDPH7 != null)
                {
                    // From this parent type on, CALLAZA_p_PrepocetCM is copied as well as the
                    // dates.
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_DatumDo;
                    callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_PrepocetCM;
                }
                else if (CALLAZA_p_ParentFormFDDPH9 != null)
                {
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_DatumDo;
                    callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_PrepocetCM;
                }
                else if (CALLAZA_p_ParentFormFDDPH10 != null)
                {
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_DatumDo;
                    callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_PrepocetCM;
                }
                else if (CALLAZA_p_ParentFormFDDPHCZ != null)
                {
                    // The CZ and PL parents copy only dates and PrepocetCM, so group mode stays
                    // off for them.
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_DatumDo;
                    callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_PrepocetCM;
                }
                else if (CALLAZA_p_ParentFormFDDPH11 != null)
                {
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_DatumDo;
                    callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_PrepocetCM;
                }
                else if (CALLAZA_p_ParentFormFDDPHPL != null)
                {
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_DatumDo;
                    callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_PrepocetCM;
                }
                else if (CALLAZA_p_ParentFormFDDPHCZ11 != null)
                {
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_DatumDo;
                    callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_PrepocetCM;
                }
                // REV 5.0.1 START
                else if (callaza_i_clsFDDPH12 != null)
                {
                    // From here the parents are read through the private fields, because these
                    // types have no typed accessor in this class.
                    callaza_i_sDatumOd = callaza_i_clsFDDPH12.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = callaza_i_clsFDDPH12.CALLAZA_p_DatumDo;
                    callaza_i_sPrepocetCM = callaza_i_clsFDDPH12.CALLAZA_p_PrepocetCM;
                    // Flag and database name come from the same parent in the same branch, so the
                    // second query in CALLAZA_m_AktualizujZoznam uses the database that parent
                    // paired with the flag.
                    callaza_i_bSkupinovaDPH = callaza_i_clsFDDPH12.CALLAZA_p_SkupinovaDPH;
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH12.CALLAZA_p_DatabazaSKUP;
                }
                else if (callaza_i_clsFDDPHCZ13 != null)
                {
                    // Like the earlier CZ and PL parents, CALLAZA_FDDPHCZ13 supplies no group
                    // settings.
                    callaza_i_sDatumOd = callaza_i_clsFDDPHCZ13.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = callaza_i_clsFDDPHCZ13.CALLAZA_p_DatumDo;
                    callaza_i_sPrepocetCM = callaza_i_clsFDDPHCZ13.CALLAZA_p_PrepocetCM;
                }
                else if (callaza_i_clsFDDPHPL14 != null)
                {
                    callaza_i_sDatumOd = callaza_i_clsFDDPHPL14.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = callaza_i_clsFDDPHPL14.CALLAZA_p_DatumDo;
                    callaza_i_sPrepocetCM = callaza_i_clsFDDPHPL14.CALLAZA_p_PrepocetCM;
                }
                else if (callaza_i_clsFDDPH18 != null)
                {
                    // Same five values as the CALLAZA_FDDPH12 branch, read from a CALLAZA_FDDPH18
                    // parent.
                    callaza_i_sDatumOd = callaza_i_clsFDDPH18.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = callaza_i_clsFDDPH18.CALLAZA_p_DatumDo;
                    callaza_i_sPrepocetCM = callaza_i_clsFDDPH18.CALLAZA_p_PrepocetCM;
                    callaza_i_bSkupinovaDPH = callaza_i_clsFDDPH18.CALLAZA_p_SkupinovaDPH;
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH18.CALLAZA_p_DatabazaSKUP;
                }
                else if (callaza_i_clsFDDPHCZ19 != null)
                {
                    callaza_i_sDatumOd = callaza_i_clsFDDPHCZ19.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = callaza_i_clsFDDPHCZ19.CALLAZA_p_DatumDo;
                    callaza_i_sPrepocetCM = callaza_i_clsFDDPHCZ19.CALLAZA_p_PrepocetCM;
                }
                else if (callaza_i_clsFDDPH20 != null)
                {
                    callaza_i_sDatumOd = callaza_i_clsFDDPH20.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = callaza_i_clsFDDPH20.CALLAZA_p_DatumDo;
                    callaza_i_sPrepocetCM = callaza_i_clsFDDPH20.CALLAZA_p_PrepocetCM;
                    callaza_i_bSkupinovaDPH = callaza_i_clsFDDPH20.CALLAZA_p_SkupinovaDPH;
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH20.CALLAZA_p_DatabazaSKUP;
                }
                else if (callaza_i_clsFDDPH21 != null)
                {
                    callaza_i_sDatumOd = callaza_i_clsFDDPH21.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = callaza_i_clsFDDPH21.CALLAZA_p_DatumDo;
                    callaza_i_sPrepocetCM = callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM;
                    callaza_i_bSkupinovaDPH = callaza_i_clsFDDPH21.CALLAZA_p_SkupinovaDPH;
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH21.CALLAZA_p_DatabazaSKUP;
                }
                else if (callaza_i_clsFDDPHCZ25 != null)
                {
                    // CALLAZA_FDDPHCZ25 supplies only dates and PrepocetCM; CALLAZA_FDDPH25 below
                    // is the last parent that can turn group mode on.
                    callaza_i_sDatumOd = callaza_i_clsFDDPHCZ25.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = callaza_i_clsFDDPHCZ25.CALLAZA_p_DatumDo;
                    callaza_i_sPrepocetCM = callaza_i_clsFDDPHCZ25.CALLAZA_p_PrepocetCM;
                }
                else if (callaza_i_clsFDDPH25 != null)
                {
                    callaza_i_sDatumOd = callaza_i_clsFDDPH25.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = callaza_i_clsFDDPH25.CALLAZA_p_DatumDo;
                    callaza_i_sPrepocetCM = callaza_i_clsFDDPH25.CALLAZA_p_PrepocetCM;
                    callaza_i_bSkupinovaDPH = callaza_i_clsFDDPH25.CALLAZA_p_SkupinovaDPH;
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH25.CALLAZA_p_DatabazaSKUP;
                }
                // REV 5.0.1 END

                callaza_i_sSQLDateFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, false, CALLAZA_p_SboCompany);
                callaza_i_sSQLDateTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumDo, false, CALLAZA_p_SboCompany);
            }
        }

        /// <summary>
        /// Typed view of the add-on stored by the constructor; CALLAZA_p_PrefixNamespace,
        /// CALLAZA_p_AddOnCode, CALLAZA_p_LocalCurrency and the application handle are read through
        /// it.
        /// </summary>
        public CALLAZA_LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
        /// <summary>
        /// Query helper reached through the add-on on each access; it supplies the selects, the
        /// date conversion, the query execution and the message-box caption.
        /// </summary>
        public CALLAZA_LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }
        // REV 5.0.1 START
        public CALLAZA_LEGVYKAZY.CALLAZA_FDDPH CALLAZA_p_ParentFormFDDPH { get { return callaza_i_clsFDDPH; } }
        /// <summary>
        /// Typed parent accessors for the older parent types; each returns null unless the parent
        /// was of exactly that type.
        /// </summary>
        public CALLAZA_LEGVYKAZY.CALLAZA_FDDPH7 CALLAZA_p_ParentFormFDDPH7 { get { return callaza_i_clsFDDPH7; } }
        public CALLAZA_LEGVYKAZY.CALLAZA_FDDPH9 CALLAZA_p_ParentFormFDDPH9 { get { return callaza_i_clsFDDPH9; } }
        public CALLAZA_LEGVYKAZY.CALLAZA_FDDPH10 CALLAZA_p_ParentFormFDDPH10 { get { return callaza_i_clsFDDPH10; } }
        public CALLAZA_LEGVYKAZY.CALLAZA_FDDPHCZ CALLAZA_p_ParentFormFDDPHCZ { get { return callaza_i_clsFDDPHCZ; } }
        public CALLAZA_LEGVYKAZY.CALLAZA_FDDPH11 CALLAZA_p_ParentFormFDDPH11 { get { return callaza_i_clsFDDPH11; } }
        public CALLAZA_LEGVYKAZY.CALLAZA_FDDPHPL CALLAZA_p_ParentFormFDDPHPL { get { return callaza_i_clsFDDPHPL; } }
        public CALLAZA_LEGVYKAZY.CALLAZA_FDDPHCZ11 CALLAZA_p_ParentFormFDDPHCZ11 { get { return callaza_i_clsFDDPHCZ11; } }
        // REV 5.0.1 END

        public int CALLAZA_p_Form392Count
        {
            // Read and written by code outside this class; starts at 1.
            get { return callaza_i_iForm392Count; }
            set { callaza_i_iForm392Count = value; }
        }

        /// <summary>
        /// Fills the form before the base handler runs, so an exception from CALLAZA_m_LoadForm
        /// leaves the base load handling undone.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Seeds the form from the parent: copies its CALLAZA_ESAB value, fills the combo with the
        /// rows for that value, selects the parent's current row and loads the list for it. Only
        /// the first parent in the chain that exists and has a non-empty CALLAZA_p_Riadok is used;
        /// if that text is empty the form opens with an empty combo and matrix.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // REV 5.0.1 START - zmena podmienok
            try
            {
                // All six toolbar flags are passed as false before anything is filled.
                base.CALLAZA_m_SwitchToolBarIcons(false,false,false,false, false, false);

                // Each branch repeats the same four steps for a different parent type; a change to
                // one step has to be made in every branch.
                if ((CALLAZA_p_ParentFormFDDPH != null) && (CALLAZA_p_ParentFormFDDPH.CALLAZA_p_Riadok != ""))
                {
                    // CALLAZA_ESAB is copied first because the next step builds the combo query
                    // from the value now held in this form's own item.
                    base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value;

                    // The result is written back into the field, so the token is gone after the
                    // first pass and any later pass leaves the query unchanged.
                    callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                    // Loads the combo's valid values from the query result before a value is set,
                    // so the parent's row can be selected among them.
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);

                    // Selects the parent's current row in the combo.
                    base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH.CALLAZA_p_Riadok;
                    // Passes true so the first list loads without the status-bar message shown for
                    // user changes.
                    CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPH.CALLAZA_p_Riadok, true);
                }
                else if ((CALLAZA_p_ParentFormFDDPH7 != null) && (CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Riadok != ""))
                {
                    // Same four steps with a CALLAZA_FDDPH7 parent as the source.
                    base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value;

                    callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);

                    base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Riadok;
                    CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Riadok, true);
                }
                else if ((CALLAZA_p_ParentFormFDDPH9 != null) && (CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Riadok != ""))
                {
                    base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value;

                    callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);

                    base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Riadok;
                    CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Riadok, true);
                }
                else if ((CALLAZA_p_ParentFormFDDPH10 != null) && (CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Riadok != ""))
                {
                    base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value;

                    callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);

                    base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Riadok;
                    CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Riadok, true);
                }
                else if ((CALLAZA_p_ParentFormFDDPHCZ != null) && (CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Riadok != ""))
                {
                    base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value;

                    callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);

                    base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Riadok;
                    CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Riadok, true);
                }
                else if ((CALLAZA_p_ParentFormFDDPH11 != null) && (CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Riadok != ""))
                {
                    base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value;

                    callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);

                    base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Riadok;
                    CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Riadok, true);
                }
                else if ((CALLAZA_p_ParentFormFDDPHPL != null) && (CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Riadok != ""))
                {
                    base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value;

                    callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);

                    base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Riadok;
                    CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Riadok, true);
                }
                else if ((CALLAZA_p_ParentFormFDDPHCZ11 != null) && (CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Riadok != ""))
                {
                    base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value;

                    callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);

                    base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Riadok;
                    CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Riadok, true);
                }
                else if ((callaza_i_clsFDDPH12 != null) && (callaza_i_clsFDDPH12.CALLAZA_p_Riadok != ""))
                {
                    // First branch that reads the parent through a private field; the steps are
                    // unchanged.
                    base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value;

                    callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);

                    base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Riadok;
                    CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPH12.CALLAZA_p_Riadok, true);
                }
                else if ((callaza_i_clsFDDPHCZ13 != null) && (callaza_i_clsFDDPHCZ13.CALLAZA_p_Riadok != ""))
                {
                    base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value;

                    callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);

                    base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Riadok;
                    CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPHCZ13.CALLAZA_p_Riadok, true);
                }
                else if ((callaza_i_clsFDDPHPL14 != null) && (callaza_i_clsFDDPHPL14.CALLAZA_p_Riadok != ""))
                {
                    base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value = callaza_i_clsFDDPHPL14.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value;

                    callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);

                    base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_Value = callaza_i_clsFDDPHPL14.CALLAZA_p_Riadok;
                    CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPHPL14.CALLAZA_p_Riadok, true);
                }
                else if ((callaza_i_clsFDDPH18 != null) && (callaza_i_clsFDDPH18.CALLAZA_p_Riadok != ""))
                {
                    base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value;

                    callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);

                    base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Riadok;
                    CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPH18.CALLAZA_p_Riadok, true);
                }
                else if ((callaza_i_clsFDDPHCZ19 != null) && (callaza_i_clsFDDPHCZ19.CALLAZA_p_Riadok != ""))
                {
                    base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value;

                    callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);

                    base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Riadok;
                    CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPHCZ19.CALLAZA_p_Riadok, true);
                }
                else if ((callaza_i_clsFDDPH20 != null) && (callaza_i_clsFDDPH20.CALLAZA_p_Riadok != ""))
                {
                    base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value;

                    callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);

                    base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Riadok;
                    CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPH20.CALLAZA_p_Riadok, true);
                }
                else if ((callaza_i_clsFDDPH21 != null) && (callaza_i_clsFDDPH21.CALLAZA_p_Riadok != ""))
                {
                    base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value;

                    callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);

                    base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Riadok;
                    CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPH21.CALLAZA_p_Riadok, true);
                }
                else if ((callaza_i_clsFDDPHCZ25 != null) && (callaza_i_clsFDDPHCZ25.CALLAZA_p_Riadok != ""))
                {
                    base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value;

                    callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);

                    base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Riadok;
                    CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPHCZ25.CALLAZA_p_Riadok, true);
                }
                else if ((callaza_i_clsFDDPH25 != null) && (callaza_i_clsFDDPH25.CALLAZA_p_Riadok != ""))
                {
                    base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value;

                    callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);

                    base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Riadok;
                    CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPH25.CALLAZA_p_Riadok, true);
                }
            }
            catch (Exception err)
            {
                // Rethrown unchanged to CALLAZA_m_FormLoadEvent; no message box is shown here,
                // unlike the list refresh, which reports its own errors.
                throw err;
            }
            // REV 5.0.1 END
        }
        
        /// <summary>
        /// Refreshes the list when the user picks a different row in CALLAZA_CKOL, with the
        /// status-bar message shown. The refresh runs in this before-action pass only when
        /// ItemChanged is set, and the base handler runs afterwards for every item.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if ((pVal.ItemChanged) && (pVal.ItemUID == "CALLAZA_CKOL"))
            {
                // The row value is taken from the combo item after the change.
                CALLAZA_m_AktualizujZoznam(base.CALLAZA_p_Items.ITEM("CALLAZA_CKOL").CALLAZA_p_Value, false);
            }
            // Called on every combo event, so BubbleEvent is always set by the base class, never
            // by this override.
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
       
        /// <summary>
        /// Builds the list query for one row and shows its result in CALLAZA_MDOK; callaza_a_bLoad
        /// true suppresses the status-bar messages. Mandatory items are checked first, failures are
        /// shown in message boxes rather than thrown, and the finally block unfreezes the form on
        /// every exit.
        /// </summary>
        private void CALLAZA_m_AktualizujZoznam(string callaza_a_sRiadok, bool callaza_a_bLoad)
        {
            // Filled by the mandatory-item check and shown when the check fails.
            string sErrorDesc;
            string sSelect;
            // Copy of sSelect with the database tokens replaced; built once per query so sSelect
            // keeps those tokens.
            string sSelect2;
            string sIdentifikator;
            DataTable dtDokumenty;
            // Filled only in group mode; its rows are copied into dtDokumenty.
            DataTable dtDokumenty2;            

            try
            {                
                // Switches the form to update mode before the mandatory check.
                base.CALLAZA_m_ModeUpdate();
                // REV 5.0.1 START
                if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out sErrorDesc))
                {
                    // Each refresh starts from the stored template, so the tokens go into a new
                    // string and the template keeps them for the next row.
                    sSelect = "";
                    // The row value fills both token spellings; Replace returns the text unchanged
                    // when a token is absent, so a template may use either spelling.
                    sSelect = callaza_i_sSelectZoznamDokladov.Replace("callaza_parameter3", callaza_a_sRiadok);
                    sSelect = sSelect.Replace("callaza_Kolonka", callaza_a_sRiadok);
                    // REV 5.0.1 END
                    if (sSelect != "")
                    {
                        // An empty template, as with no parent, skips all of this; the dates go in
                        // already in SQL form, both spellings again.
                        sSelect = sSelect.Replace("callaza_parameter1", callaza_i_sSQLDateFrom);
                        sSelect = sSelect.Replace("callaza_DatumOd", callaza_i_sSQLDateFrom);
                        sSelect = sSelect.Replace("callaza_parameter2", callaza_i_sSQLDateTo);
                        sSelect = sSelect.Replace("callaza_DatumDo", callaza_i_sSQLDateTo);
                        // callaza_PrizDatum always receives the fixed text 2.
                        sSelect = sSelect.Replace("callaza_PrizDatum", "2");
                        // PrepocetCM goes in as copied from the parent; for a CALLAZA_FDDPH parent
                        // it is empty text.
                        sSelect = sSelect.Replace("callaza_parameter4", callaza_i_sPrepocetCM);
                        sSelect = sSelect.Replace("callaza_PrepocetFC", callaza_i_sPrepocetCM);
                        // REV 5.0.1 START
                        if (CALLAZA_p_ParentFormFDDPH7 != null)
                        {
                            // CALLAZA_FDDPH7, CALLAZA_FDDPH9 and CALLAZA_FDDPH10 fill
                            // callaza_parameter5 to callaza_parameter8 from the parent's
                            // CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal and
                            // CALLAZA_p_Rok in that order; a CALLAZA_FDDPH parent has no branch,
                            // so these tokens stay in its text.
                            sSelect = sSelect.Replace("callaza_parameter5", CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_ZdanObdobie);
                            sSelect = sSelect.Replace("callaza_parameter6", CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Mesiac);
                            sSelect = sSelect.Replace("callaza_parameter7", CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Kvartal);
                            sSelect = sSelect.Replace("callaza_parameter8", CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Rok);
                        }
                        else if (CALLAZA_p_ParentFormFDDPH9 != null)
                        {
                            // CALLAZA_FDDPH9 and CALLAZA_FDDPH10 also put this form's CALLAZA_ESAB
                            // value into callaza_parameter9; CALLAZA_FDDPH7 does not.
                            sSelect = sSelect.Replace("callaza_parameter5", CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_ZdanObdobie);
                            sSelect = sSelect.Replace("callaza_parameter6", CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Mesiac);
                            sSelect = sSelect.Replace("callaza_parameter7", CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Kvartal);
                            sSelect = sSelect.Replace("callaza_parameter8", CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Rok);
                            sSelect = sSelect.Replace("callaza_parameter9", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                        }
                        else if (CALLAZA_p_ParentFormFDDPH10 != null)
                        {
                            sSelect = sSelect.Replace("callaza_parameter5", CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_ZdanObdobie);
                            sSelect = sSelect.Replace("callaza_parameter6", CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Mesiac);
                            sSelect = sSelect.Replace("callaza_parameter7", CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Kvartal);
                            sSelect = sSelect.Replace("callaza_parameter8", CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Rok);
                            sSelect = sSelect.Replace("callaza_parameter9", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                        }
                        else if (CALLAZA_p_ParentFormFDDPHCZ != null)
                        {
                            // The remaining parents choose the procedure name by comparing the
                            // parent's CALLAZA_p_MenaSablony with the add-on's local currency:
                            // equal text gives DPH_1, any other value gives DPHCM_1.
                            if (CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                sSelect = sSelect.Replace("callazaProcName", "DPH_1");
                            else
                                sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
                            // The named tokens take the parent's period values, this form's
                            // CALLAZA_ESAB value, the parent's CALLAZA_p_CasovaZnacka and its
                            // CALLAZA_p_FormNumber as text.
                            sSelect = sSelect.Replace("callaza_ZdanObdobie", CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_ZdanObdobie);
                            sSelect = sSelect.Replace("callaza_Mesiac", CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Mesiac);
                            sSelect = sSelect.Replace("callaza_Kvartal", CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Kvartal);
                            sSelect = sSelect.Replace("callaza_Rok", CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Rok);
                            sSelect = sSelect.Replace("callaza_Sablona", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                            sSelect = sSelect.Replace("callaza_Znacka", CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_CasovaZnacka);
                            sSelect = sSelect.Replace("callaza_FormNumber", CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_FormNumber.ToString());
                            // callaza_Akcia receives the fixed text 4 in every one of these
                            // branches.
                            sSelect = sSelect.Replace("callaza_Akcia", "4");
                        }
                        else if (CALLAZA_p_ParentFormFDDPH11 != null)
                        {
                            if (CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                sSelect = sSelect.Replace("callazaProcName", "DPH_1");
                            else
                                sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
                            sSelect = sSelect.Replace("callaza_ZdanObdobie", CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_ZdanObdobie);
                            sSelect = sSelect.Replace("callaza_Mesiac", CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Mesiac);
                            sSelect = sSelect.Replace("callaza_Kvartal", CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Kvartal);
                            sSelect = sSelect.Replace("callaza_Rok", CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Rok);
                            sSelect = sSelect.Replace("callaza_Sablona", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                            sSelect = sSelect.Replace("callaza_Znacka", CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_CasovaZnacka);
                            sSelect = sSelect.Replace("callaza_FormNumber", CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_FormNumber.ToString());
                            sSelect = sSelect.Replace("callaza_Akcia", "4");
                        }
                        else if (CALLAZA_p_ParentFormFDDPHPL != null)
                        {
                            if (CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                sSelect = sSelect.Replace("callazaProcName", "DPH_1");
                            else
                                sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
                            sSelect = sSelect.Replace("callaza_ZdanObdobie", CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_ZdanObdobie);
                            sSelect = sSelect.Replace("callaza_Mesiac", CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Mesiac);
                            sSelect = sSelect.Replace("callaza_Kvartal", CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Kvartal);
                            sSelect = sSelect.Replace("callaza_Rok", CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Rok);
                            sSelect = sSelect.Replace("callaza_Sablona", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                            sSelect = sSelect.Replace("callaza_Znacka", CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_CasovaZnacka);
                            sSelect = sSelect.Replace("callaza_FormNumber", CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_FormNumber.ToString());
                            sSelect = sSelect.Replace("callaza_Akcia", "4");
                        }
                        else if (CALLAZA_p_ParentFormFDDPHCZ11 != null)
                        {
                            if (CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                sSelect = sSelect.Replace("callazaProcName", "DPH_1");
                            else
                                sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
                            sSelect = sSelect.Replace("callaza_ZdanObdobie", CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_ZdanObdobie);
                            sSelect = sSelect.Replace("callaza_Mesiac", CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Mesiac);
                            sSelect = sSelect.Replace("callaza_Kvartal", CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Kvartal);
                            sSelect = sSelect.Replace("callaza_Rok", CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Rok);
                            sSelect = sSelect.Replace("callaza_Sablona", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                            sSelect = sSelect.Replace("callaza_Znacka", CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_CasovaZnacka);
                            sSelect = sSelect.Replace("callaza_FormNumber", CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_FormNumber.ToString());
                            sSelect = sSelect.Replace("callaza_Akcia", "4");
                        }
                        else if (callaza_i_clsFDDPH12 != null)
                        {
                            // Same substitutions as the branches above, read through the private
                            // field for this parent type.
                            if (callaza_i_clsFDDPH12.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                sSelect = sSelect.Replace("callazaProcName", "DPH_1");
                            else
                                sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
                            sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_i_clsFDDPH12.CALLAZA_p_ZdanObdobie);
                            sSelect = sSelect.Replace("callaza_Mesiac", callaza_i_clsFDDPH12.CALLAZA_p_Mesiac);
                            sSelect = sSelect.Replace("callaza_Kvartal", callaza_i_clsFDDPH12.CALLAZA_p_Kvartal);
                            sSelect = sSelect.Replace("callaza_Rok", callaza_i_clsFDDPH12.CALLAZA_p_Rok);
                            sSelect = sSelect.Replace("callaza_Sablona", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                            sSelect = sSelect.Replace("callaza_Znacka", callaza_i_clsFDDPH12.CALLAZA_p_CasovaZnacka);
                            sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_clsFDDPH12.CALLAZA_p_FormNumber.ToString());
                            sSelect = sSelect.Replace("callaza_Akcia", "4");
                        }
                        else if (callaza_i_clsFDDPHCZ13 != null)
                        {
                            if (callaza_i_clsFDDPHCZ13.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                sSelect = sSelect.Replace("callazaProcName", "DPH_1");
                            else
                                sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
                            sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_i_clsFDDPHCZ13.CALLAZA_p_ZdanObdobie);
                            sSelect = sSelect.Replace("callaza_Mesiac", callaza_i_clsFDDPHCZ13.CALLAZA_p_Mesiac);
                            sSelect = sSelect.Replace("callaza_Kvartal", callaza_i_clsFDDPHCZ13.CALLAZA_p_Kvartal);
                            sSelect = sSelect.Replace("callaza_Rok", callaza_i_clsFDDPHCZ13.CALLAZA_p_Rok);
                            sSelect = sSelect.Replace("callaza_Sablona", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                            sSelect = sSelect.Replace("callaza_Znacka", callaza_i_clsFDDPHCZ13.CALLAZA_p_CasovaZnacka);
                            sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_clsFDDPHCZ13.CALLAZA_p_FormNumber.ToString());
                            sSelect = sSelect.Replace("callaza_Akcia", "4");
                        }
                        else if (callaza_i_clsFDDPHPL14 != null)
                        {
                            if (callaza_i_clsFDDPHPL14.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                sSelect = sSelect.Replace("callazaProcName", "DPH_1");
                            else
                                sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
                            sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_i_clsFDDPHPL14.CALLAZA_p_ZdanObdobie);
                            sSelect = sSelect.Replace("callaza_Mesiac", callaza_i_clsFDDPHPL14.CALLAZA_p_Mesiac);
                            sSelect = sSelect.Replace("callaza_Kvartal", callaza_i_clsFDDPHPL14.CALLAZA_p_Kvartal);
                            sSelect = sSelect.Replace("callaza_Rok", callaza_i_clsFDDPHPL14.CALLAZA_p_Rok);
                            sSelect = sSelect.Replace("callaza_Sablona", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                            sSelect = sSelect.Replace("callaza_Znacka", callaza_i_clsFDDPHPL14.CALLAZA_p_CasovaZnacka);
                            sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_clsFDDPHPL14.CALLAZA_p_FormNumber.ToString());
                            sSelect = sSelect.Replace("callaza_Akcia", "4");
                        }
                        else if (callaza_i_clsFDDPH18 != null)
                        {
                            if (callaza_i_clsFDDPH18.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                sSelect = sSelect.Replace("callazaProcName", "DPH_1");
                            else
                                sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
                            sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_i_clsFDDPH18.CALLAZA_p_ZdanObdobie);
                            sSelect = sSelect.Replace("callaza_Mesiac", callaza_i_clsFDDPH18.CALLAZA_p_Mesiac);
                            sSelect = sSelect.Replace("callaza_Kvartal", callaza_i_clsFDDPH18.CALLAZA_p_Kvartal);
                            sSelect = sSelect.Replace("callaza_Rok", callaza_i_clsFDDPH18.CALLAZA_p_Rok);
                            sSelect = sSelect.Replace("callaza_Sablona", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                            sSelect = sSelect.Replace("callaza_Znacka", callaza_i_clsFDDPH18.CALLAZA_p_CasovaZnacka);
                            sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_clsFDDPH18.CALLAZA_p_FormNumber.ToString());
                            sSelect = sSelect.Replace("callaza_Akcia", "4");
                        }
                        else if (callaza_i_clsFDDPHCZ19 != null)
                        {
                            if (callaza_i_clsFDDPHCZ19.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                sSelect = sSelect.Replace("callazaProcName", "DPH_1");
                            else
                                sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
                            sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_i_clsFDDPHCZ19.CALLAZA_p_ZdanObdobie);
                            sSelect = sSelect.Replace("callaza_Mesiac", callaza_i_clsFDDPHCZ19.CALLAZA_p_Mesiac);
                            sSelect = sSelect.Replace("callaza_Kvartal", callaza_i_clsFDDPHCZ19.CALLAZA_p_Kvartal);
                            sSelect = sSelect.Replace("callaza_Rok", callaza_i_clsFDDPHCZ19.CALLAZA_p_Rok);
                            sSelect = sSelect.Replace("callaza_Sablona", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                            sSelect = sSelect.Replace("callaza_Znacka", callaza_i_clsFDDPHCZ19.CALLAZA_p_CasovaZnacka);
                            sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_clsFDDPHCZ19.CALLAZA_p_FormNumber.ToString());
                            sSelect = sSelect.Replace("callaza_Akcia", "4");
                        }
                        else if (callaza_i_clsFDDPH20 != null)
                        {
                            if (callaza_i_clsFDDPH20.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                sSelect = sSelect.Replace("callazaProcName", "DPH_1");
                            else
                                sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
                            sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_i_clsFDDPH20.CALLAZA_p_ZdanObdobie);
                            sSelect = sSelect.Replace("callaza_Mesiac", callaza_i_clsFDDPH20.CALLAZA_p_Mesiac);
                            sSelect = sSelect.Replace("callaza_Kvartal", callaza_i_clsFDDPH20.CALLAZA_p_Kvartal);
                            sSelect = sSelect.Replace("callaza_Rok", callaza_i_clsFDDPH20.CALLAZA_p_Rok);
                            sSelect = sSelect.Replace("callaza_Sablona", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                            sSelect = sSelect.Replace("callaza_Znacka", callaza_i_clsFDDPH20.CALLAZA_p_CasovaZnacka);
                            sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_clsFDDPH20.CALLAZA_p_FormNumber.ToString());
                            sSelect = sSelect.Replace("callaza_Akcia", "4");
                        }
                        else if (callaza_i_clsFDDPH21 != null)
                        {
                            if (callaza_i_clsFDDPH21.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                sSelect = sSelect.Replace("callazaProcName", "DPH_1");
                            else
                                sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
                            sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_i_clsFDDPH21.CALLAZA_p_ZdanObdobie);
                            sSelect = sSelect.Replace("callaza_Mesiac", callaza_i_clsFDDPH21.CALLAZA_p_Mesiac);
                            sSelect = sSelect.Replace("callaza_Kvartal", callaza_i_clsFDDPH21.CALLAZA_p_Kvartal);
                            sSelect = sSelect.Replace("callaza_Rok", callaza_i_clsFDDPH21.CALLAZA_p_Rok);
                            sSelect = sSelect.Replace("callaza_Sablona", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                            sSelect = sSelect.Replace("callaza_Znacka", callaza_i_clsFDDPH21.CALLAZA_p_CasovaZnacka);
                            sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_clsFDDPH21.CALLAZA_p_FormNumber.ToString());
                            sSelect = sSelect.Replace("callaza_Akcia", "4");
                        }
                        else if (callaza_i_clsFDDPHCZ25 != null)
                        {
                            if (callaza_i_clsFDDPHCZ25.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                sSelect = sSelect.Replace("callazaProcName", "DPH_1");
                            else
                                sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
                            sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_i_clsFDDPHCZ25.CALLAZA_p_ZdanObdobie);
                            sSelect = sSelect.Replace("callaza_Mesiac", callaza_i_clsFDDPHCZ25.CALLAZA_p_Mesiac);
                            sSelect = sSelect.Replace("callaza_Kvartal", callaza_i_clsFDDPHCZ25.CALLAZA_p_Kvartal);
                            sSelect = sSelect.Replace("callaza_Rok", callaza_i_clsFDDPHCZ25.CALLAZA_p_Rok);
                            sSelect = sSelect.Replace("callaza_Sablona", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                            sSelect = sSelect.Replace("callaza_Znacka", callaza_i_clsFDDPHCZ25.CALLAZA_p_CasovaZnacka);
                            sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_clsFDDPHCZ25.CALLAZA_p_FormNumber.ToString());
                            sSelect = sSelect.Replace("callaza_Akcia", "4");
                        }
                        else if (callaza_i_clsFDDPH25 != null)
                        {
                            // Last branch; a parent type not listed in the chain leaves
                            // callazaProcName and the named tokens in the text.
                            if (callaza_i_clsFDDPH25.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                sSelect = sSelect.Replace("callazaProcName", "DPH_1");
                            else
                                sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
                            sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_i_clsFDDPH25.CALLAZA_p_ZdanObdobie);
                            sSelect = sSelect.Replace("callaza_Mesiac", callaza_i_clsFDDPH25.CALLAZA_p_Mesiac);
                            sSelect = sSelect.Replace("callaza_Kvartal", callaza_i_clsFDDPH25.CALLAZA_p_Kvartal);
                            sSelect = sSelect.Replace("callaza_Rok", callaza_i_clsFDDPH25.CALLAZA_p_Rok);
                            sSelect = sSelect.Replace("callaza_Sablona", base.CALLAZA_p_Items.ITEM("CALLAZA_ESAB").CALLAZA_p_Value);
                            sSelect = sSelect.Replace("callaza_Znacka", callaza_i_clsFDDPH25.CALLAZA_p_CasovaZnacka);
                            sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_clsFDDPH25.CALLAZA_p_FormNumber.ToString());
                            sSelect = sSelect.Replace("callaza_Akcia", "4");
                        }
                        // REV 5.0.1 END
                        sIdentifikator = "";
                       
                        // callaza_Identifikator always becomes empty text, since sIdentifikator is
                        // set to empty just before.
                        sSelect = sSelect.Replace("callaza_Identifikator", sIdentifikator);
                        // callaza_DatabazaSKUP1 gets the company database of the current
                        // connection for the first query.
                        sSelect2 = sSelect.Replace("callaza_DatabazaSKUP1", base.CALLAZA_p_SboCompany.CompanyDB);
                        // callaza_DatabazaSKUP2 becomes '#' plus the company database name in
                        // group mode and empty text otherwise; for a database named ABC in group
                        // mode the token becomes #ABC.
                        sSelect2 = sSelect2.Replace("callaza_DatabazaSKUP2", callaza_i_bSkupinovaDPH ? "#" + base.CALLAZA_p_SboCompany.CompanyDB : "");
                        
                        // REV 5.0.2 START
                        base.CALLAZA_p_Matrixes.ITEM("CALLAZA_MDOK").CALLAZA_m_Clear();

                        if (callaza_a_bLoad == false)
                        {
                            // Only user-triggered refreshes show the loading message; its text is
                            // looked up by add-on code and message keys.
                            CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_05"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                        }
                        // REV 5.0.2 END

                        CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect2, out dtDokumenty, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);

                        // Rows whose S_Col15 equals S_U_M_A are removed before display. Select
                        // returns a separate array, so deleting inside the loop does not disturb
                        // the enumeration.
                        foreach (DataRow row in dtDokumenty.Select("S_Col15='S_U_M_A'"))
                        {
                            row.Delete();
                        }

                        // In group mode the same substituted query runs a second time with both
                        // database tokens set to callaza_i_sDatabazaSKUP, and its rows are
                        // appended to the first table.
                        if (callaza_i_bSkupinovaDPH)
                        {
                            sSelect2 = sSelect.Replace("callaza_DatabazaSKUP1", callaza_i_sDatabazaSKUP);
                            sSelect2 = sSelect2.Replace("callaza_DatabazaSKUP2", callaza_i_sDatabazaSKUP);
                            // Uses the same helper options as the first query.
                            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect2, out dtDokumenty2, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);

                            // Marker rows are stripped from the second result too, so neither
                            // database contributes one to the merged list.
                            foreach (DataRow row in dtDokumenty2.Select("S_Col15='S_U_M_A'"))
                            {
                                row.Delete();
                            }

                            // Each remaining row becomes a new row of dtDokumenty; a column of
                            // dtDokumenty2 that dtDokumenty lacks makes the DataRow indexer throw,
                            // and that is reported by the catch below.
                            foreach (DataRow rowPridaj in dtDokumenty2.Rows)
                            {
                                DataRow rowNew = dtDokumenty.NewRow();

                                foreach (DataColumn col in dtDokumenty2.Columns)
                                {
                                    // Recordset_Id is skipped, compared case-insensitively through
                                    // ToUpper, so that column is not copied from the second
                                    // result.
                                    if (col.ColumnName.ToUpper() != "Recordset_Id".ToUpper())
                                        rowNew[col.ColumnName] = rowPridaj[col.ColumnName];
                                }
                                // Each row is added only after all its columns are set.
                                dtDokumenty.Rows.Add(rowNew);
                            }
                        }

                        // Freezing suppresses redraws while the matrix is reloaded and columns are
                        // toggled.
                        base.CALLAZA_p_SboForm.Freeze(true);
                        // Fills CALLAZA_MDOK from the merged table.
                        base.CALLAZA_p_Matrixes.ITEM("CALLAZA_MDOK").CALLAZA_m_SetMatrixFromDataTable(dtDokumenty, true);
                        // Col23 and Col24 are hidden outside group mode; in group mode this code
                        // leaves their visibility as the matrix load set it.
                        if (!callaza_i_bSkupinovaDPH)
                        {
                            base.CALLAZA_p_Matrixes.ITEM("CALLAZA_MDOK").CALLAZA_p_SboMatrix.Columns.Item("Col23").Visible = false;
                            base.CALLAZA_p_Matrixes.ITEM("CALLAZA_MDOK").CALLAZA_p_SboMatrix.Columns.Item("Col24").Visible = false;
                        }

                        // Col25 is shown only when the parent's full type name is
                        // CALLAZA_FDDPHCZ19 or CALLAZA_FDDPHCZ25 and hidden for every other
                        // parent, on every refresh.
                        if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ19" || CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ25")
                            base.CALLAZA_p_Matrixes.ITEM("CALLAZA_MDOK").CALLAZA_p_SboMatrix.Columns.Item("Col25").Visible = true;
                        else
                            base.CALLAZA_p_Matrixes.ITEM("CALLAZA_MDOK").CALLAZA_p_SboMatrix.Columns.Item("Col25").Visible = false;

                        // REV 5.0.2 START
                        if (callaza_a_bLoad == false)
                        {
                            // Clears the loading message set earlier on the same path.
                            CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                        }
                        // REV 5.0.2 END

                        base.CALLAZA_p_SboForm.Freeze(false);
                        // Unfreezes and redraws; the finally block unfreezes again, which covers
                        // the paths that skip this point or throw.
                        base.CALLAZA_p_SboForm.Update();
                    }
                }
                else
                {
                    // Shows the text produced by the mandatory-item check; no query runs.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sErrorDesc, 1, "", "", "");
                }
            }
            catch (Exception err)
            {
                // Any failure in building, running or displaying the query ends here with the form
                // name and method name prefixed; the exception is not rethrown.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_AktualizujZoznam :: " + err.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Runs on every exit, so an exception after Freeze(true) does not leave the form
                // frozen.
                base.CALLAZA_p_SboForm.Freeze(false);
            }
        }

        /// <summary>
        /// Moves the matrix's marker row into the total fields: finds the row whose Col15 holds
        /// S_U_M_A, reads three of its cells, deletes the row, then writes the values into
        /// CALLAZA_ECRD, CALLAZA_EDBT and CALLAZA_EVYS. Errors are shown in a message box and the
        /// method returns true either way.
        /// </summary>
        private bool CALLAZA_m_FillSumy(ref CALLAZA_Matrix callaza_a_clsMatrix)
        {

            try
            {
                ArrayList aCellsValues = new ArrayList();
                // Column positions 3, 4 and 5 to read from the marker row; their order decides
                // which field receives which value.
                ArrayList aCols = new ArrayList();

                aCols.Add(3);
                aCols.Add(4);
                aCols.Add(5);

                // A result of 0 or less means no marker row was found, and nothing is changed.
                int iRow = callaza_a_clsMatrix.CALLAZA_m_GetRowContainValue("Col15", "S_U_M_A");
                if (iRow > 0)
                {
                    // Values are read first because the delete removes the row they come from.
                    aCellsValues = callaza_a_clsMatrix.CALLAZA_m_GetCellsValues(aCols, iRow);
                    callaza_a_clsMatrix.CALLAZA_m_DeleteRow(iRow);

                    // Fields are written only when the read returned values.
                    if (aCellsValues.Count > 0)
                    {
                        // Values go in list order: the first to CALLAZA_ECRD, the second to
                        // CALLAZA_EDBT, the third to CALLAZA_EVYS.
                        base.CALLAZA_p_Items.ITEM("CALLAZA_ECRD").CALLAZA_p_Value = aCellsValues[0].ToString();
                        base.CALLAZA_p_Items.ITEM("CALLAZA_EDBT").CALLAZA_p_Value = aCellsValues[1].ToString();
                        base.CALLAZA_p_Items.ITEM("CALLAZA_EVYS").CALLAZA_p_Value = aCellsValues[2].ToString();

                    }
                }
                
            }
            catch (Exception err)
            {
                // Reported with the form and method name; the error is not rethrown.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_FillSumy :: " + err.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }

            // Always true, so a caller cannot tell from the result whether the marker row was
            // found or an error occurred.
            return true;
        }

    }
}
// REV 9.0.0 END
