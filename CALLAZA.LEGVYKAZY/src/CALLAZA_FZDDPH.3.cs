/*
 * Fills the matrix CALLAZA_MDOK with the rows that SQL templates return for one value chosen in
 * the combo CALLAZA_CKOL. The constructor stores the parent object in a field typed by its exact
 * runtime type. It then copies that parent's CALLAZA_p_DatumOd and CALLAZA_p_DatumDo dates,
 * currency flag and CALLAZA_p_SkupinovaDPH settings into instance fields, and loads the SQL
 * templates from XML. On form load, the parent's CALLAZA_ESAB value and CALLAZA_p_Riadok seed the
 * combo and trigger the first list load. Each later combo change reloads the list.
 * CALLAZA_m_AktualizujZoznam does the placeholder substitution, runs one or two queries, merges
 * them into one DataTable and pushes it into the matrix. The order of the constructor calls
 * matters, because both later steps read the parent fields that CALLAZA_m_SettingParentForms
 * assigns.
 */
using System;
using System.Data;
using System.Collections;
using SAPbouiCOM;

using CALLAZA.Base.Form;
using CALLAZA.Base;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FZDDPH: CALLAZA_Form
    {
        #region "--- Constructors ---"

        /// <summary>
        /// The three setup calls must stay in this order. CALLAZA_m_SettingFormParams and
        /// CALLAZA_m_SettingFormSelects both branch on the typed parent fields, which only
        /// CALLAZA_m_SettingParentForms fills. Moving them earlier would leave every field null, so
        /// dates, flags and template index would fall back to their defaults.
        /// </summary>
        public CALLAZA_FZDDPH(CALLAZA_AddOn callaza_a_clsAddOn, String callaza_a_sFormName, Object callaza_a_ParentObject): base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            //--- "Set initial vars"
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            callaza_i_sPrepocetCM = "";
            callaza_i_sSQLDateFrom = "";
            callaza_i_sSQLDateTo = "";
            // The counter starts at 1. It is exposed read/write through CALLAZA_p_Form392Count.
            callaza_i_iForm392Count = 1;
            // Stays empty unless the parent is one of the types whose branch copies
            // CALLAZA_p_DatabazaSKUP (12, 18, 20, 21 and 25).
            callaza_i_sDatabazaSKUP = "";
            // An empty list template makes CALLAZA_m_AktualizujZoznam skip the whole query,
            // because its "!= \"\"" guard fails after the replacements.
            callaza_i_sSelectZoznamDokladov = "";
            callaza_i_sSelectZoznamKoloniek = "";
            // Must be assigned before CALLAZA_m_SettingFormSelects runs, because CALLAZA_p_AddOn
            // and CALLAZA_p_Bussiness both read this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            //--- "Setting Dependent forms"
            CALLAZA_m_SettingParentForms();

            //--- "Setting initial parms"
            CALLAZA_m_SettingFormParams();

            //--- "Setting Selects"
            CALLAZA_m_SettingFormSelects();
        }

        #endregion

        #region "--- Private Methods ---"

        /// <summary>
        /// Casts the parent object into exactly one of the typed fields, chosen by comparing its
        /// full runtime type name against a fixed list. A subclass of a listed type has a different
        /// FullName and matches nothing. An unmatched type leaves every typed field null, which
        /// makes this form behave as if it had no parent.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // With a null parent no field is set, and the later setup steps also skip their work
            // because they test the same property.
            if (this.CALLAZA_p_ParentObject != null)
            {
                // Matching is by exact, case-sensitive string. Adding a new parent type needs a
                // new case here, plus matching branches in CALLAZA_m_SettingFormParams,
                // CALLAZA_m_LoadForm and CALLAZA_m_AktualizujZoznam.
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH":
                        // The cast cannot fail here, because the case label is the type's own full
                        // name.
                        callaza_i_clsFDDPH = (CALLAZA_FDDPH)this.CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH7":
                        callaza_i_clsFDDPH7 = (CALLAZA_FDDPH7)this.CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH9":
                        callaza_i_clsFDDPH9 = (CALLAZA_FDDPH9)this.CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH10":
                        callaza_i_clsFDDPH10 = (CALLAZA_FDDPH10)this.CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ":
                        callaza_i_clsFDDPHCZ = (CALLAZA_FDDPHCZ)this.CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH11":
                        callaza_i_clsFDDPH11 = (CALLAZA_FDDPH11)this.CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHPL":
                        callaza_i_clsFDDPHPL = (CALLAZA_FDDPHPL)this.CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ11":
                        callaza_i_clsFDDPHCZ11 = (CALLAZA_FDDPHCZ11)this.CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH12":
                        callaza_i_clsFDDPH12 = (CALLAZA_FDDPH12)this.CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ13":
                        callaza_i_clsFDDPHCZ13 = (CALLAZA_FDDPHCZ13)this.CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHPL14":
                        callaza_i_clsFDDPHPL14 = (CALLAZA_FDDPHPL14)this.CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH18":
                        callaza_i_clsFDDPH18 = (CALLAZA_FDDPH18)this.CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ19":
                        callaza_i_clsFDDPHCZ19 = (CALLAZA_FDDPHCZ19)this.CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH20":
                        callaza_i_clsFDDPH20 = (CALLAZA_FDDPH20)this.CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21":
                        callaza_i_clsFDDPH21 = (CALLAZA_FDDPH21)this.CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ25":
                        callaza_i_clsFDDPHCZ25 = (CALLAZA_FDDPHCZ25)this.CALLAZA_p_ParentObject;
                        break;
                    // Last listed type. Since cases are exclusive, at most one typed parent field
                    // is non-null after this method returns.
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH25":
                        callaza_i_clsFDDPH25 = (CALLAZA_FDDPH25)this.CALLAZA_p_ParentObject;
                        break;
                }
            }
        }


        /// <summary>
        /// Picks which SQL template to load for the list. Index 0 is for CALLAZA_FDDPH, 1 for
        /// CALLAZA_FDDPH7, 2 for CALLAZA_FDDPH9, 3 for CALLAZA_FDDPH10, and 4 for every other
        /// parent. The combo's template is always index 5. For example, a CALLAZA_FDDPHCZ19 parent
        /// leaves the first four properties null, so it lands on index 4.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // The initial 0 only matters as a compile-time default. Every path inside the
            // non-null-parent block assigns it again.
            int callaza_l_iSelect = 0;

            // With no parent both template fields stay empty. The combo then gets no template and
            // the list query is never built.
            if (CALLAZA_p_ParentObject != null)
            {
                //--- "Selects for selecting DOK"
                if (CALLAZA_p_ParentFormFDDPH != null)
                {
                    callaza_l_iSelect = 0;
                }
                else if(CALLAZA_p_ParentFormFDDPH7 != null)
                {
                    callaza_l_iSelect = 1;
                }
                else if(CALLAZA_p_ParentFormFDDPH9 != null)
                {
                    callaza_l_iSelect = 2;
                }
                else if (CALLAZA_p_ParentFormFDDPH10 != null)
                {
                    callaza_l_iSelect = 3;
                }
                else
                {
                    // This branch also covers a parent of an unmatched type. In that case all
                    // typed fields are null, yet template 4 is still loaded.
                    callaza_l_iSelect = 4;
                }

                // Reads the template numbered callaza_l_iSelect from the XML file named by
                // CALLAZA_p_SqlSourceFileName. The same file also provides template 5 for the
                // combo CALLAZA_CKOL.
                callaza_i_sSelectZoznamDokladov = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, callaza_l_iSelect);

                // These two tokens are replaced once, at construction. Every later reload starts
                // from a template that already carries the add-on's prefix namespace and add-on
                // code.
                callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("PrefixNamespace", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace);
                // Only the list template gets these two replacements. The combo template loaded
                // next keeps any such tokens unreplaced.
                callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("AddOnCode", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);

                //--- "Selects for selecting values in column Kolonka"
                callaza_i_sSelectZoznamKoloniek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
            }
        }


        /// <summary>
        /// Copies the parent's CALLAZA_p_DatumOd and CALLAZA_p_DatumDo dates and
        /// CALLAZA_p_PrepocetCM value. For five parent types it also copies CALLAZA_p_SkupinovaDPH
        /// and CALLAZA_p_DatabazaSKUP. Both dates are then converted once into SQL form, for the
        /// placeholder substitution in CALLAZA_m_AktualizujZoznam. The branches are tested in a
        /// fixed order, and the first non-null typed field wins.
        /// </summary>
        private void CALLAZA_m_SettingFormParams()
        {
            // A null parent leaves both dates and both SQL dates empty, so the date placeholders
            // are later replaced with "".
            if (CALLAZA_p_ParentObject != null)
            {
                //--- Nastavenie hodnot poloziek klonovanej formy
                if (CALLAZA_p_ParentFormFDDPH != null)
                {
                    // The plain CALLAZA_FDDPH branch copies only the dates, so
                    // callaza_i_sPrepocetCM keeps the empty value from the constructor.
                    this.callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPH.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPH.CALLAZA_p_DatumDo;
                }
                else if (CALLAZA_p_ParentFormFDDPH7 != null)
                {
                    // Same three values for CALLAZA_FDDPH7 and the following branches, up to
                    // CALLAZA_FDDPHCZ11. None of them touch the CALLAZA_p_SkupinovaDPH fields.
                    this.callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_DatumDo;
                    this.callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_PrepocetCM;
                }
                else if (CALLAZA_p_ParentFormFDDPH9 != null)
                {
                    this.callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_DatumDo;
                    this.callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_PrepocetCM;
                }
                else if (CALLAZA_p_ParentFormFDDPH10 != null)
                {
                    this.callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_DatumDo;
                    this.callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_PrepocetCM;
                }
                else if (CALLAZA_p_ParentFormFDDPHCZ != null)
                {
                    this.callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_DatumDo;
                    this.callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_PrepocetCM;
                }
                else if (CALLAZA_p_ParentFormFDDPH11 != null)
                {
                    this.callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_DatumDo;
                    this.callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_PrepocetCM;
                }
                else if (CALLAZA_p_ParentFormFDDPHPL != null)
                {
                    this.callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_DatumDo;
                    this.callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_PrepocetCM;
                }
                else if (CALLAZA_p_ParentFormFDDPHCZ11 != null)
                {
                    this.callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_DatumDo;
                    this.callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_PrepocetCM;
                }
                else if (this.callaza_i_clsFDDPH12 != null)
                {
                    // Parent types from 12 onward are read through the private fields directly,
                    // since no typed public property is defined for them here.
                    this.callaza_i_sDatumOd = this.callaza_i_clsFDDPH12.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = this.callaza_i_clsFDDPH12.CALLAZA_p_DatumDo;
                    this.callaza_i_sPrepocetCM = this.callaza_i_clsFDDPH12.CALLAZA_p_PrepocetCM;
                    // This flag later decides two things: whether a second query against
                    // callaza_i_sDatabazaSKUP runs, and whether matrix columns Col23 and Col24
                    // stay visible.
                    this.callaza_i_bSkupinovaDPH = this.callaza_i_clsFDDPH12.CALLAZA_p_SkupinovaDPH;
                    // Holds the other database's name. It is substituted into the second query's
                    // DatabazaSKUP tokens only when callaza_i_bSkupinovaDPH is true.
                    this.callaza_i_sDatabazaSKUP = this.callaza_i_clsFDDPH12.CALLAZA_p_DatabazaSKUP;
                }
                else if (this.callaza_i_clsFDDPHCZ13 != null)
                {
                    // CZ13, PL14, CZ19 and CZ25 carry no CALLAZA_p_SkupinovaDPH data here. For
                    // them callaza_i_bSkupinovaDPH is not assigned by this method.
                    this.callaza_i_sDatumOd = this.callaza_i_clsFDDPHCZ13.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = this.callaza_i_clsFDDPHCZ13.CALLAZA_p_DatumDo;
                    this.callaza_i_sPrepocetCM = this.callaza_i_clsFDDPHCZ13.CALLAZA_p_PrepocetCM;
                }
                else if (this.callaza_i_clsFDDPHPL14 != null)
                {
                    this.callaza_i_sDatumOd = this.callaza_i_clsFDDPHPL14.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = this.callaza_i_clsFDDPHPL14.CALLAZA_p_DatumDo;
                    this.callaza_i_sPrepocetCM = this.callaza_i_clsFDDPHPL14.CALLAZA_p_PrepocetCM;
                }
                else if (this.callaza_i_clsFDDPH18 != null)
                {
                    this.callaza_i_sDatumOd = this.callaza_i_clsFDDPH18.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = this.callaza_i_clsFDDPH18.CALLAZA_p_DatumDo;
                    this.callaza_i_sPrepocetCM = this.callaza_i_clsFDDPH18.CALLAZA_p_PrepocetCM;
                    // Same pair of values as the 12 branch. Branches 20, 21 and 25 below repeat
                    // it.
                    this.callaza_i_bSkupinovaDPH = this.callaza_i_clsFDDPH18.CALLAZA_p_SkupinovaDPH;
                    this.callaza_i_sDatabazaSKUP = this.callaza_i_clsFDDPH18.CALLAZA_p_DatabazaSKUP;
                }
                else if (this.callaza_i_clsFDDPHCZ19 != null)
                {
                    this.callaza_i_sDatumOd = this.callaza_i_clsFDDPHCZ19.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = this.callaza_i_clsFDDPHCZ19.CALLAZA_p_DatumDo;
                    this.callaza_i_sPrepocetCM = this.callaza_i_clsFDDPHCZ19.CALLAZA_p_PrepocetCM;
                }
                else if (this.callaza_i_clsFDDPH20 != null)
                {
                    this.callaza_i_sDatumOd = this.callaza_i_clsFDDPH20.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = this.callaza_i_clsFDDPH20.CALLAZA_p_DatumDo;
                    this.callaza_i_sPrepocetCM = this.callaza_i_clsFDDPH20.CALLAZA_p_PrepocetCM;
                    this.callaza_i_bSkupinovaDPH = this.callaza_i_clsFDDPH20.CALLAZA_p_SkupinovaDPH;
                    this.callaza_i_sDatabazaSKUP = this.callaza_i_clsFDDPH20.CALLAZA_p_DatabazaSKUP;
                }
                else if (this.callaza_i_clsFDDPH21 != null)
                {
                    this.callaza_i_sDatumOd = this.callaza_i_clsFDDPH21.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = this.callaza_i_clsFDDPH21.CALLAZA_p_DatumDo;
                    this.callaza_i_sPrepocetCM = this.callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM;
                    this.callaza_i_bSkupinovaDPH = this.callaza_i_clsFDDPH21.CALLAZA_p_SkupinovaDPH;
                    this.callaza_i_sDatabazaSKUP = this.callaza_i_clsFDDPH21.CALLAZA_p_DatabazaSKUP;
                }
                else if (this.callaza_i_clsFDDPHCZ25 != null)
                {
                    this.callaza_i_sDatumOd = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_DatumDo;
                    this.callaza_i_sPrepocetCM = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_PrepocetCM;
                }
                else if (this.callaza_i_clsFDDPH25 != null)
                {
                    this.callaza_i_sDatumOd = this.callaza_i_clsFDDPH25.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = this.callaza_i_clsFDDPH25.CALLAZA_p_DatumDo;
                    this.callaza_i_sPrepocetCM = this.callaza_i_clsFDDPH25.CALLAZA_p_PrepocetCM;
                    this.callaza_i_bSkupinovaDPH = this.callaza_i_clsFDDPH25.CALLAZA_p_SkupinovaDPH;
                    this.callaza_i_sDatabazaSKUP = this.callaza_i_clsFDDPH25.CALLAZA_p_DatabazaSKUP;
                }

                //--- Prepocty na potreby SQL selektu
                callaza_i_sSQLDateFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, false, this.CALLAZA_p_SboCompany);
                // Both dates go through the same conversion with the same false flag and the
                // company connection. An empty source date is converted just like a filled one, so
                // the result for "" depends on CALLAZA_m_ConvertDateSapToSql.
                callaza_i_sSQLDateTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumDo, false, this.CALLAZA_p_SboCompany);
            }
        }
        #endregion

        #region "--- Public Properties ---"

        /// <summary>
        /// Returns the add-on passed to the constructor. Everything reached through
        /// CALLAZA_p_Bussiness depends on it being set.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get{return callaza_i_clsAddOn;}
        }

        /// <summary>
        /// Shared business helper used here for the XML templates, the date conversion, the query
        /// execution and message constants.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Typed accessor. It is non-null only when the parent's runtime type is exactly
        /// CALLAZA_FDDPH.
        /// </summary>
        public CALLAZA_FDDPH CALLAZA_p_ParentFormFDDPH
        {
            get { return callaza_i_clsFDDPH; }
        }

        /// <summary>
        /// Non-null only for an exact CALLAZA_FDDPH7 parent. It selects template 1, and its period
        /// values fill callaza_parameter5 to callaza_parameter8.
        /// </summary>
        public CALLAZA_FDDPH7 CALLAZA_p_ParentFormFDDPH7
        {
            get { return callaza_i_clsFDDPH7; }
        }

        /// <summary>
        /// Non-null only for an exact CALLAZA_FDDPH9 parent. It is the first of the two types that
        /// also fill callaza_parameter9 with CALLAZA_ESAB.
        /// </summary>
        public CALLAZA_FDDPH9 CALLAZA_p_ParentFormFDDPH9
        {
            get { return callaza_i_clsFDDPH9; }
        }

        /// <summary>
        /// Non-null only for an exact CALLAZA_FDDPH10 parent. It is the last type with a template
        /// index of its own (3).
        /// </summary>
        public CALLAZA_FDDPH10 CALLAZA_p_ParentFormFDDPH10
        {
            get { return callaza_i_clsFDDPH10; }
        }

        /// <summary>
        /// Non-null only for an exact CALLAZA_FDDPHCZ parent. Its period values fill the named
        /// placeholders such as callaza_ZdanObdobie.
        /// </summary>
        public CALLAZA_FDDPHCZ CALLAZA_p_ParentFormFDDPHCZ
        {
            get { return callaza_i_clsFDDPHCZ; }
        }

        /// <summary>
        /// Same role as the CZ accessor, for the CALLAZA_FDDPH11 parent type.
        /// </summary>
        public CALLAZA_FDDPH11 CALLAZA_p_ParentFormFDDPH11
        {
            get { return callaza_i_clsFDDPH11; }
        }

        /// <summary>
        /// Same role, for the CALLAZA_FDDPHPL parent type.
        /// </summary>
        public CALLAZA_FDDPHPL CALLAZA_p_ParentFormFDDPHPL
        {
            get { return callaza_i_clsFDDPHPL; }
        }

        /// <summary>
        /// Same role, for the CALLAZA_FDDPHCZ11 parent type. This is the last parent type with a
        /// public typed accessor in this class.
        /// </summary>
        public CALLAZA_FDDPHCZ11 CALLAZA_p_ParentFormFDDPHCZ11
        {
            get { return callaza_i_clsFDDPHCZ11; }
        }

        /// <summary>
        /// Read/write counter that the constructor sets to 1. Callers may change it freely, since
        /// nothing in this class constrains its range.
        /// </summary>
        public int CALLAZA_p_Form392Count
        {
            get{return callaza_i_iForm392Count;}
            set{callaza_i_iForm392Count = value;}
        }

        #endregion

        #region "--- Protected overrides ---"

        /// <summary>
        /// The list is filled before the base load handler runs, so the base sees the form with its
        /// combo and matrix already populated.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            //--- "Form loading"
            CALLAZA_m_LoadForm();
            // Runs after CALLAZA_m_LoadForm. Any exception thrown there propagates out before this
            // call.
            base.CALLAZA_m_FormLoadEvent();
        }
        #endregion

        #region "--- Form events management ---"

        #region "--- Private methods ---"
        /// <summary>
        /// Seeds the form from the first parent whose CALLAZA_p_Riadok is non-empty: it copies
        /// CALLAZA_ESAB, loads the combo's valid values, selects the row code and loads the list
        /// quietly (bLoad true). If the matching parent has an empty CALLAZA_p_Riadok, no branch
        /// runs and the form opens with an empty combo and matrix.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // Exceptions are not handled here. They are rethrown to the caller, which is
            // CALLAZA_m_FormLoadEvent.
            try
            {
                //--- "Disable toolbar icons"
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Both conditions are needed. The null check short-circuits before
                // CALLAZA_p_Riadok is read, and an empty row code means there is nothing to
                // preselect.
                if (CALLAZA_p_ParentFormFDDPH != null && CALLAZA_p_ParentFormFDDPH.CALLAZA_p_Riadok != "")
                {
                    // CALLAZA_ESAB must be copied first, because the next line substitutes this
                    // form's own CALLAZA_ESAB value into the combo template.
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    // The substitution rewrites the stored field itself. After the first load,
                    // callaza_parameter1 is gone from it, so a later change of CALLAZA_ESAB would
                    // not change the combo's query.
                    this.callaza_i_sSelectZoznamKoloniek = this.callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    // Fills CALLAZA_CKOL's valid values from the database using the
                    // now-parameterized template. This comes before the value is set, so the row
                    // code can be selected from the loaded choices.
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamKoloniek, true);
                    // Selects the parent's row code in the combo. Doing this programmatically is
                    // separate from the user-driven combo event that also reloads the list.
                    this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH.CALLAZA_p_Riadok;
                    // The true flag suppresses the status-bar loading messages that a user-driven
                    // reload shows.
                    this.CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPH.CALLAZA_p_Riadok, true);
                }
                else if (CALLAZA_p_ParentFormFDDPH7 != null && CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Riadok != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sSelectZoznamKoloniek = this.callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamKoloniek, true);
                    this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Riadok;
                    this.CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Riadok, true);
                }
                else if (CALLAZA_p_ParentFormFDDPH9 != null && CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Riadok != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sSelectZoznamKoloniek = this.callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamKoloniek, true);
                    this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Riadok;
                    this.CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Riadok, true);
                }
                else if (CALLAZA_p_ParentFormFDDPH10 != null && CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Riadok != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sSelectZoznamKoloniek = this.callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamKoloniek, true);
                    this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Riadok;
                    this.CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Riadok, true);
                }
                else if (CALLAZA_p_ParentFormFDDPHCZ != null && CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Riadok != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sSelectZoznamKoloniek = this.callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamKoloniek, true);
                    this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Riadok;
                    this.CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Riadok, true);
                }
                else if (CALLAZA_p_ParentFormFDDPH11 != null && CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Riadok != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sSelectZoznamKoloniek = this.callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamKoloniek, true);
                    this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Riadok;
                    this.CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Riadok, true);
                }
                else if (CALLAZA_p_ParentFormFDDPHPL != null && CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Riadok != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sSelectZoznamKoloniek = this.callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamKoloniek, true);
                    this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Riadok;
                    this.CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Riadok, true);
                }
                else if (CALLAZA_p_ParentFormFDDPHCZ11 != null && CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Riadok != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sSelectZoznamKoloniek = this.callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamKoloniek, true);
                    this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Riadok;
                    this.CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Riadok, true);
                }
                else if (this.callaza_i_clsFDDPH12 != null && this.callaza_i_clsFDDPH12.CALLAZA_p_Riadok != "")
                {
                    // From here on the parent types without public accessors go through their
                    // fields. The five steps are otherwise identical to the branches above.
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sSelectZoznamKoloniek = this.callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamKoloniek, true);
                    this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = this.callaza_i_clsFDDPH12.CALLAZA_p_Riadok;
                    // Same quiet initial load as every other branch. Only the source of
                    // CALLAZA_p_Riadok differs.
                    this.CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPH12.CALLAZA_p_Riadok, true);
                }
                else if (this.callaza_i_clsFDDPHCZ13 != null && this.callaza_i_clsFDDPHCZ13.CALLAZA_p_Riadok != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sSelectZoznamKoloniek = this.callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamKoloniek, true);
                    this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ13.CALLAZA_p_Riadok;
                    this.CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPHCZ13.CALLAZA_p_Riadok, true);
                }
                else if (this.callaza_i_clsFDDPHPL14 != null && this.callaza_i_clsFDDPHPL14.CALLAZA_p_Riadok != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.callaza_i_clsFDDPHPL14.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sSelectZoznamKoloniek = this.callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamKoloniek, true);
                    this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = this.callaza_i_clsFDDPHPL14.CALLAZA_p_Riadok;
                    this.CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPHPL14.CALLAZA_p_Riadok, true);
                }
                else if (this.callaza_i_clsFDDPH18 != null && this.callaza_i_clsFDDPH18.CALLAZA_p_Riadok != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sSelectZoznamKoloniek = this.callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamKoloniek, true);
                    this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = this.callaza_i_clsFDDPH18.CALLAZA_p_Riadok;
                    this.CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPH18.CALLAZA_p_Riadok, true);
                }
                else if (this.callaza_i_clsFDDPHCZ19 != null && this.callaza_i_clsFDDPHCZ19.CALLAZA_p_Riadok != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sSelectZoznamKoloniek = this.callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamKoloniek, true);
                    this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ19.CALLAZA_p_Riadok;
                    this.CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPHCZ19.CALLAZA_p_Riadok, true);
                }
                else if (this.callaza_i_clsFDDPH20 != null && this.callaza_i_clsFDDPH20.CALLAZA_p_Riadok != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sSelectZoznamKoloniek = this.callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamKoloniek, true);
                    this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = this.callaza_i_clsFDDPH20.CALLAZA_p_Riadok;
                    this.CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPH20.CALLAZA_p_Riadok, true);
                }
                else if (this.callaza_i_clsFDDPH21 != null && this.callaza_i_clsFDDPH21.CALLAZA_p_Riadok != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sSelectZoznamKoloniek = this.callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamKoloniek, true);
                    this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = this.callaza_i_clsFDDPH21.CALLAZA_p_Riadok;
                    this.CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPH21.CALLAZA_p_Riadok, true);
                }
                else if (this.callaza_i_clsFDDPHCZ25 != null && this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Riadok != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sSelectZoznamKoloniek = this.callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamKoloniek, true);
                    this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Riadok;
                    this.CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPHCZ25.CALLAZA_p_Riadok, true);
                }
                else if (this.callaza_i_clsFDDPH25 != null && this.callaza_i_clsFDDPH25.CALLAZA_p_Riadok != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    this.callaza_i_sSelectZoznamKoloniek = this.callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamKoloniek, true);
                    this.CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = this.callaza_i_clsFDDPH25.CALLAZA_p_Riadok;
                    // Last branch. A parent of an unlisted type, or no parent, reaches none of
                    // them.
                    this.CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPH25.CALLAZA_p_Riadok, true);
                }
                
            }
            catch (Exception ex)
            {
                // Rethrowing the caught object hands the failure back to the form-load caller
                // instead of showing a message box here.
                throw ex;
            }
        }
        #endregion
               
        #region "--- Protected methods ---"
                     
        /// <summary>
        /// Reloads the list when the user picks another value in CALLAZA_CKOL. ItemChanged filters
        /// out selections that leave the value unchanged. The base handler is always called
        /// afterwards, and it assigns the out parameter BubbleEvent.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Without a change, no query runs. Reselecting the same row code costs nothing.
            if (pVal.ItemChanged == true)
            {
                // Only CALLAZA_CKOL is handled. Combo events from other items pass straight to the
                // base handler.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_CKOL":
                        // Passes the newly selected value with bLoad false, so the user sees the
                        // loading status-bar message during the query.
                        CALLAZA_m_AktualizujZoznam(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value, false);
                        break;
                }
            }

            //--- AFTER EVENT
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region "--- Private methods ---"
        /// <summary>
        /// Builds and runs the list query for one row code and shows the result in CALLAZA_MDOK. It
        /// fills each placeholder from the instance fields and the active parent, runs the query
        /// for the current company, and, when callaza_i_bSkupinovaDPH is set, runs it again for
        /// callaza_i_sDatabazaSKUP and appends those rows. Rows whose S_Col15 equals S_U_M_A are
        /// deleted from both tables. Errors are shown in a message box, not rethrown.
        /// </summary>
        private void CALLAZA_m_AktualizujZoznam(string callaza_a_sRiadok, bool callaza_a_bLoad)
        {
            try
            {
                // Filled by CALLAZA_m_TestMandatoryItems when a mandatory item is missing, and
                // shown in the else branch below.
                string callaza_l_sMessage = "";

                // The form is switched to update mode before validation, on every call, including
                // the initial quiet load.
                this.CALLAZA_m_ModeUpdate();

                //--- "Test all mandatory items"
                if (this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_l_sMessage))
                {
                    // Local copy, so the stored template keeps its placeholders and can be reused
                    // for the next row code.
                    string callaza_l_sSelect = "";

                    //--- "Get select for CALLAZA_CBDOK"
                    callaza_l_sSelect = this.callaza_i_sSelectZoznamDokladov.Replace("callaza_parameter3", callaza_a_sRiadok);               
                    
                    //--- The same at next running
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Kolonka", callaza_a_sRiadok);

                    //--- "Replace"
                    if (callaza_l_sSelect != "")
                    {
                        //--- DateFrom
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", this.callaza_i_sSQLDateFrom);
                        // Each value fills two alternative token names, numbered and named.
                        // Templates using either spelling are covered, and a token absent from the
                        // template is simply left alone.
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_DatumOd", this.callaza_i_sSQLDateFrom);

                        //--- DateTo
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", this.callaza_i_sSQLDateTo);
                        // DateTo mirrors DateFrom. Both values were converted to SQL form once, in
                        // CALLAZA_m_SettingFormParams.
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_DatumDo", this.callaza_i_sSQLDateTo);                        
                        
                        //--- Priznak datumu: 1- podla sablony so zadanim datumu obdobia dane a dph; 2- podla spolocneho datumu; 3- podla sablony FM, SU, SD, som posli cislo, ci je z FM(1), SU(2), alebo SD(3)
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_PrizDatum","2");
                        
                        //--- Prepocitavat cudzie meny                
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter4", this.callaza_i_sPrepocetCM);
                        // The same callaza_i_sPrepocetCM value fills both token spellings. For a
                        // plain CALLAZA_FDDPH parent this is the empty string set in the
                        // constructor.
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_PrepocetFC", this.callaza_i_sPrepocetCM);
                        
                        //--- Zdanovacie obdobie 1=mesac; 2=kvartal
                        //--- Dokument bez datumu podania 0-Vlastny datum ( bez podania danoveho priznania );
                        //---                             1-Krajsi mesac;
                        //---                             2-Krajsi kvartal
                        if (CALLAZA_p_ParentFormFDDPH7 != null)
                        {
                            // CALLAZA_FDDPH7 fills callaza_parameter5 to callaza_parameter8 only.
                            // Unlike the 9 and 10 branches, callaza_parameter9 stays in the text
                            // unreplaced.
                            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter5", CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_ZdanObdobie);
                            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter6", CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Mesiac);
                            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter7", CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Kvartal);
                            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter8", CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Rok);
                        }
                        else if (CALLAZA_p_ParentFormFDDPH9 != null)
                        {
                            // These branches test the same typed parents in the same order as
                            // CALLAZA_m_SettingFormSelects, so template 1, 2 or 3 always meets the
                            // matching numbered parameters here.
                            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter5", CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_ZdanObdobie);
                            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter6", CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Mesiac);
                            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter7", CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Kvartal);
                            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter8", CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Rok);
                            // Fills callaza_parameter9 with this form's CALLAZA_ESAB value, which
                            // CALLAZA_m_LoadForm copied from the parent.
                            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter9", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                        }
                        else if (CALLAZA_p_ParentFormFDDPH10 != null)
                        {
                            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter5", CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_ZdanObdobie);
                            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter6", CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Mesiac);
                            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter7", CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Kvartal);
                            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter8", CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Rok);
                            // Same extra callaza_parameter9 fill as in the CALLAZA_FDDPH9 branch.
                            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter9", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                        }
                        else
                        {
                            // Reached for template-4 parents and also for a plain CALLAZA_FDDPH
                            // parent. For the latter none of the inner branches match, so no
                            // period tokens are replaced.
                            if (CALLAZA_p_ParentFormFDDPHCZ != null)
                            {
                                // Chooses the procedure name put into callazaProcName. If
                                // CALLAZA_p_MenaSablony equals the add-on's local currency it uses
                                // "DPH_1", otherwise "DPHCM_1". Both sides must match exactly,
                                // since plain string equality is used.
                                if (CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_MenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPH_1");
                                }
                                else
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPHCM_1");
                                }
                                // The named tokens used by template 4 take the parent's
                                // CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal and
                                // CALLAZA_p_Rok values as given, with no conversion.
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_ZdanObdobie", CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_ZdanObdobie);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Mesiac", CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Mesiac);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Kvartal", CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Kvartal);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Rok", CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Rok);
                                // callaza_Sablona comes from this form's CALLAZA_ESAB item, not
                                // from the parent.
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sablona", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                                // Carries the parent's CALLAZA_p_CasovaZnacka value into the
                                // query, so the query can match data tagged with the same value.
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Znacka", CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_CasovaZnacka);
                                // The parent's form number is converted with ToString before
                                // substitution.
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_FormNumber", CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_FormNumber.ToString());
                                // Every template-4 branch writes the same fixed value "4" into
                                // callaza_Akcia.
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Akcia", "4");
                            }
                            else if(CALLAZA_p_ParentFormFDDPH11 != null)
                            {
                                // Same substitution set as the CZ branch, taken from the
                                // CALLAZA_FDDPH11 parent. Only the source object differs in this
                                // branch and the ones below.
                                if (CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_MenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPH_1");
                                }
                                else
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPHCM_1");
                                }
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_ZdanObdobie", CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_ZdanObdobie);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Mesiac", CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Mesiac);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Kvartal", CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Kvartal);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Rok", CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Rok);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sablona", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Znacka", CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_CasovaZnacka);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_FormNumber", CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_FormNumber.ToString());
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Akcia", "4");
                            }
                            else if (CALLAZA_p_ParentFormFDDPHPL != null)
                            {
                                if (CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_MenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPH_1");
                                }
                                else
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPHCM_1");
                                }
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_ZdanObdobie", CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_ZdanObdobie);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Mesiac", CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Mesiac);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Kvartal", CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Kvartal);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Rok", CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Rok);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sablona", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Znacka", CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_CasovaZnacka);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_FormNumber", CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_FormNumber.ToString());
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Akcia", "4");
                            }
                            else if (CALLAZA_p_ParentFormFDDPHCZ11 != null)
                            {
                                if (CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_MenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPH_1");
                                }
                                else
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPHCM_1");
                                }
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_ZdanObdobie", CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_ZdanObdobie);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Mesiac", CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Mesiac);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Kvartal", CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Kvartal);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Rok", CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Rok);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sablona", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Znacka", CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_CasovaZnacka);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_FormNumber", CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_FormNumber.ToString());
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Akcia", "4");
                            }
                            else if (this.callaza_i_clsFDDPH12 != null)
                            {
                                // From this branch on, the parent is read through its field. The
                                // currency test and the token set are unchanged.
                                if (this.callaza_i_clsFDDPH12.CALLAZA_p_MenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPH_1");
                                }
                                else
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPHCM_1");
                                }
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_ZdanObdobie", this.callaza_i_clsFDDPH12.CALLAZA_p_ZdanObdobie);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Mesiac", this.callaza_i_clsFDDPH12.CALLAZA_p_Mesiac);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Kvartal", this.callaza_i_clsFDDPH12.CALLAZA_p_Kvartal);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Rok", this.callaza_i_clsFDDPH12.CALLAZA_p_Rok);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sablona", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Znacka", this.callaza_i_clsFDDPH12.CALLAZA_p_CasovaZnacka);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_FormNumber", this.callaza_i_clsFDDPH12.CALLAZA_p_FormNumber.ToString());
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Akcia", "4");
                            }
                            else if (this.callaza_i_clsFDDPHCZ13 != null)
                            {
                                if (this.callaza_i_clsFDDPHCZ13.CALLAZA_p_MenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPH_1");
                                }
                                else
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPHCM_1");
                                }
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_ZdanObdobie", this.callaza_i_clsFDDPHCZ13.CALLAZA_p_ZdanObdobie);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Mesiac", this.callaza_i_clsFDDPHCZ13.CALLAZA_p_Mesiac);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Kvartal", this.callaza_i_clsFDDPHCZ13.CALLAZA_p_Kvartal);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Rok", this.callaza_i_clsFDDPHCZ13.CALLAZA_p_Rok);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sablona", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Znacka", this.callaza_i_clsFDDPHCZ13.CALLAZA_p_CasovaZnacka);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_FormNumber", this.callaza_i_clsFDDPHCZ13.CALLAZA_p_FormNumber.ToString());
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Akcia", "4");
                            }
                            else if (this.callaza_i_clsFDDPHPL14 != null)
                            {
                                if (this.callaza_i_clsFDDPHPL14.CALLAZA_p_MenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPH_1");
                                }
                                else
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPHCM_1");
                                }
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_ZdanObdobie", this.callaza_i_clsFDDPHPL14.CALLAZA_p_ZdanObdobie);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Mesiac", this.callaza_i_clsFDDPHPL14.CALLAZA_p_Mesiac);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Kvartal", this.callaza_i_clsFDDPHPL14.CALLAZA_p_Kvartal);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Rok", this.callaza_i_clsFDDPHPL14.CALLAZA_p_Rok);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sablona", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Znacka", this.callaza_i_clsFDDPHPL14.CALLAZA_p_CasovaZnacka);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_FormNumber", this.callaza_i_clsFDDPHPL14.CALLAZA_p_FormNumber.ToString());
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Akcia", "4");
                            }
                            else if (this.callaza_i_clsFDDPH18 != null)
                            {
                                if (this.callaza_i_clsFDDPH18.CALLAZA_p_MenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPH_1");
                                }
                                else
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPHCM_1");
                                }
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_ZdanObdobie", this.callaza_i_clsFDDPH18.CALLAZA_p_ZdanObdobie);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Mesiac", this.callaza_i_clsFDDPH18.CALLAZA_p_Mesiac);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Kvartal", this.callaza_i_clsFDDPH18.CALLAZA_p_Kvartal);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Rok", this.callaza_i_clsFDDPH18.CALLAZA_p_Rok);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sablona", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Znacka", this.callaza_i_clsFDDPH18.CALLAZA_p_CasovaZnacka);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_FormNumber", this.callaza_i_clsFDDPH18.CALLAZA_p_FormNumber.ToString());
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Akcia", "4");
                            }
                            else if (this.callaza_i_clsFDDPHCZ19 != null)
                            {
                                if (this.callaza_i_clsFDDPHCZ19.CALLAZA_p_MenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPH_1");
                                }
                                else
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPHCM_1");
                                }
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_ZdanObdobie", this.callaza_i_clsFDDPHCZ19.CALLAZA_p_ZdanObdobie);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Mesiac", this.callaza_i_clsFDDPHCZ19.CALLAZA_p_Mesiac);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Kvartal", this.callaza_i_clsFDDPHCZ19.CALLAZA_p_Kvartal);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Rok", this.callaza_i_clsFDDPHCZ19.CALLAZA_p_Rok);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sablona", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Znacka", this.callaza_i_clsFDDPHCZ19.CALLAZA_p_CasovaZnacka);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_FormNumber", this.callaza_i_clsFDDPHCZ19.CALLAZA_p_FormNumber.ToString());
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Akcia", "4");
                            }
                            else if (this.callaza_i_clsFDDPH20 != null)
                            {
                                if (this.callaza_i_clsFDDPH20.CALLAZA_p_MenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPH_1");
                                }
                                else
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPHCM_1");
                                }
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_ZdanObdobie", this.callaza_i_clsFDDPH20.CALLAZA_p_ZdanObdobie);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Mesiac", this.callaza_i_clsFDDPH20.CALLAZA_p_Mesiac);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Kvartal", this.callaza_i_clsFDDPH20.CALLAZA_p_Kvartal);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Rok", this.callaza_i_clsFDDPH20.CALLAZA_p_Rok);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sablona", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Znacka", this.callaza_i_clsFDDPH20.CALLAZA_p_CasovaZnacka);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_FormNumber", this.callaza_i_clsFDDPH20.CALLAZA_p_FormNumber.ToString());
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Akcia", "4");
                            }
                            else if (this.callaza_i_clsFDDPH21 != null)
                            {
                                if (this.callaza_i_clsFDDPH21.CALLAZA_p_MenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPH_1");
                                }
                                else
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPHCM_1");
                                }
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_ZdanObdobie", this.callaza_i_clsFDDPH21.CALLAZA_p_ZdanObdobie);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Mesiac", this.callaza_i_clsFDDPH21.CALLAZA_p_Mesiac);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Kvartal", this.callaza_i_clsFDDPH21.CALLAZA_p_Kvartal);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Rok", this.callaza_i_clsFDDPH21.CALLAZA_p_Rok);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sablona", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Znacka", this.callaza_i_clsFDDPH21.CALLAZA_p_CasovaZnacka);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_FormNumber", this.callaza_i_clsFDDPH21.CALLAZA_p_FormNumber.ToString());
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Akcia", "4");
                            }
                            else if (this.callaza_i_clsFDDPHCZ25 != null)
                            {
                                if (this.callaza_i_clsFDDPHCZ25.CALLAZA_p_MenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPH_1");
                                }
                                else
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPHCM_1");
                                }
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_ZdanObdobie", this.callaza_i_clsFDDPHCZ25.CALLAZA_p_ZdanObdobie);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Mesiac", this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Mesiac);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Kvartal", this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Kvartal);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Rok", this.callaza_i_clsFDDPHCZ25.CALLAZA_p_Rok);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sablona", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Znacka", this.callaza_i_clsFDDPHCZ25.CALLAZA_p_CasovaZnacka);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_FormNumber", this.callaza_i_clsFDDPHCZ25.CALLAZA_p_FormNumber.ToString());
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Akcia", "4");
                            }
                            else if (this.callaza_i_clsFDDPH25 != null)
                            {
                                // Last template-4 branch. If no branch matched, callazaProcName
                                // and the named period tokens stay unreplaced.
                                if (this.callaza_i_clsFDDPH25.CALLAZA_p_MenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPH_1");
                                }
                                else
                                {
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callazaProcName", "DPHCM_1");
                                }
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_ZdanObdobie", this.callaza_i_clsFDDPH25.CALLAZA_p_ZdanObdobie);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Mesiac", this.callaza_i_clsFDDPH25.CALLAZA_p_Mesiac);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Kvartal", this.callaza_i_clsFDDPH25.CALLAZA_p_Kvartal);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Rok", this.callaza_i_clsFDDPH25.CALLAZA_p_Rok);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sablona", this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Znacka", this.callaza_i_clsFDDPH25.CALLAZA_p_CasovaZnacka);
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_FormNumber", this.callaza_i_clsFDDPH25.CALLAZA_p_FormNumber.ToString());
                                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Akcia", "4");
                            }
                        }

                        //--- Identifikovat, ze sa jedna o tuto konkretnu formu, aby sa vykonal spravny select pre rozsirenu maticu.
                        //--- Zatial moze byt prazdny retazec, ak sa nejedna o ziadny z tychto modulov.
                        string callaza_l_sIdentifikator = "";

                        // The identifier is always empty here, so the callaza_Identifikator token
                        // is simply removed from the query.
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Identifikator", callaza_l_sIdentifikator);

                        // Builds the current-company variant in a separate string and leaves
                        // callaza_l_sSelect with its DatabazaSKUP tokens for the optional second
                        // query. callaza_DatabazaSKUP1 becomes the logged-in company database.
                        string callaza_l_sSelectSKUP = callaza_l_sSelect.Replace("callaza_DatabazaSKUP1", this.CALLAZA_p_SboCompany.CompanyDB);
                        // With callaza_i_bSkupinovaDPH set, callaza_DatabazaSKUP2 becomes "#" plus
                        // the company database; otherwise it is removed. For example, company
                        // database X gives "#X" in the first case and "" in the second.
                        callaza_l_sSelectSKUP = callaza_l_sSelectSKUP.Replace("callaza_DatabazaSKUP2", this.callaza_i_bSkupinovaDPH ? "#" + this.CALLAZA_p_SboCompany.CompanyDB : "");

                        //--- "Load selects to matriks CALLAZA_MDOK."
                        this.CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_m_Clear();
                        // Status messages appear only for user-triggered reloads. The initial load
                        // stays silent.
                        if (!callaza_a_bLoad)
                        {
                            // The message text is looked up by add-on code and message key, so its
                            // wording lives outside this method.
                            this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_05"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                        }

                        // Passed by ref as null and filled by CALLAZA_m_GetDataTable. If that call
                        // leaves it null, the Select on the next line throws and the catch below
                        // shows the error.
                        System.Data.DataTable callaza_l_dtDatatable = null;

                        //--- nacitanie tabulky DDPH_DOK za databazu firmy, v ktorej sme prihlaseny

                        CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectSKUP, ref callaza_l_dtDatatable, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
                        // DataTable.Select returns a separate array of the matching rows. Deleting
                        // them in the loop therefore does not alter a collection that is being
                        // enumerated.
                        DataRow[] callaza_l_odstranit = callaza_l_dtDatatable.Select("S_Col15='S_U_M_A'");
                        foreach(DataRow r in callaza_l_odstranit)
                        {
                            // DataRow.Delete removes a newly added row at once and marks other
                            // rows as Deleted, so they are excluded from normal row access.
                            r.Delete();
                        }

                        //--- nacitanie skupinovej dane
                        //--- pokial je zaskrtnuta poloziuka skupinova DPH vo formulari 392 (skupina firiem)
                        //--- tak vybermi aj riadky z DDPH_DOKF(druha hlavna firma) a vloz medzi riadky v datatable hlavnej firmy
                        if (callaza_i_bSkupinovaDPH)
                        {
                            // The second query uses callaza_i_sDatabazaSKUP for both tokens, so
                            // neither token gets the "#" prefix.
                            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_DatabazaSKUP1", this.callaza_i_sDatabazaSKUP);
                            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_DatabazaSKUP2", this.callaza_i_sDatabazaSKUP);
                            System.Data.DataTable callaza_l_dtDatatablefirma2 = null;
                            // Same execution path and flags as the first query. Only the database
                            // tokens differ.
                            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect, ref callaza_l_dtDatatablefirma2, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
                            // Applies the same S_U_M_A row removal to the second company's table
                            // as to the first.
                            foreach (DataRow r in callaza_l_dtDatatablefirma2.Select("S_Col15='S_U_M_A'"))
                            {
                                r.Delete();
                            }


                            // Copies each remaining row of the second table into a new row of the
                            // first, matched by column name. Every copied column must exist in the
                            // first table, or the indexer throws. Copied rows go after the first
                            // company's rows.
                            foreach (DataRow tlac in callaza_l_dtDatatablefirma2.Rows)
                            {
                                // NewRow gives a row with the first table's schema. It joins the
                                // table only when Rows.Add is called.
                                DataRow pom = callaza_l_dtDatatable.NewRow();
                                foreach (System.Data.DataColumn stlpec in callaza_l_dtDatatablefirma2.Columns)
                                {
                                    // Recordset_Id is skipped using a case-insensitive comparison
                                    // (both sides upper-cased), so the new row keeps its own value
                                    // for that column.
                                    if(stlpec.ColumnName.ToUpper()!="Recordset_Id".ToUpper())
                                        pom[stlpec.ColumnName] = tlac[stlpec.ColumnName];
                                }
                                // Adding in loop order keeps the second table's row order.
                                callaza_l_dtDatatable.Rows.Add(pom);
                            }
                        }

                        //--- "Fill matriks with DataTable"
                        this.CALLAZA_p_SboForm.Freeze(true);
                        // The DataTable is written into the matrix while the form is frozen, so
                        // the form is not redrawn row by row.
                        this.CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_m_SetMatrixFromDataTable(callaza_l_dtDatatable, true);                        

                        // Col23 and Col24 are hidden only when callaza_i_bSkupinovaDPH is off.
                        // This method never sets them visible, so their visible state otherwise
                        // comes from the form definition.
                        if (!callaza_i_bSkupinovaDPH)
                        {
                            //schovanie stlpca firmy a parneru pokial nie sme v skupinovej DPH
                            ((SAPbouiCOM.Matrix)this.CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_p_SboMatrix).Columns.Item("Col23").Visible = false;
                            ((SAPbouiCOM.Matrix)this.CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_p_SboMatrix).Columns.Item("Col24").Visible = false;
                        }

                        //zobrazenie stlpca cislovania dokladu pre 19 a 25 ak bol definovany
                        if (this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ19" || this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ25")
                        {
                            ((SAPbouiCOM.Matrix)this.CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_p_SboMatrix).Columns.Item("Col25").Visible = true;
                        }
                        else
                        {
                            ((SAPbouiCOM.Matrix)this.CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_p_SboMatrix).Columns.Item("Col25").Visible = false;
                        }

                        //--- "Free SBO form"
                        if (!callaza_a_bLoad)
                        {
                            // Clears the loading message shown earlier, again only for
                            // user-triggered reloads.
                            this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                        }
                        // Unfreezes before Update so the refresh draws the new matrix contents.
                        this.CALLAZA_p_SboForm.Freeze(false);
                        // Forces a refresh once, after all rows and column visibility are in
                        // place.
                        this.CALLAZA_p_SboForm.Update();
                    }
                }
                else
                {
                    // Validation failure skips the query, so the matrix keeps its previous rows.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sMessage, 1);
                }
            }
            catch (Exception ex)
            {
                // Errors are reported with this form's name and the method name, and not rethrown,
                // so the combo event and form load continue after the message.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("" + this.CALLAZA_p_FormName + ".CALLAZA_m_AktualizujZoznam :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                //--- Free SBO form
                this.CALLAZA_p_SboForm.Freeze(false);
            }
        }

        /// <summary>
        /// Finds the first matrix row whose Col15 holds S_U_M_A and copies its cells from columns
        /// 3, 4 and 5 into the items CALLAZA_ECRD, CALLAZA_EDBT and CALLAZA_EVYS. It then deletes
        /// that row from the matrix. The method returns true in every case, including when no row
        /// is found or an exception is caught.
        /// </summary>
        private bool CALLAZA_m_FillSumy(ref CALLAZA_Matrix callaza_a_clsMatrix)
        {
            try
            {
                //--- Get value from venue field
                ArrayList callaza_l_aSumyItemy = new ArrayList();
                // Column positions passed to CALLAZA_m_GetCellsValues. Their order decides which
                // item receives which value.
                ArrayList callaza_l_aSumyCols = new ArrayList();

                // Order matters here: column 3 goes to CALLAZA_ECRD, column 4 to CALLAZA_EDBT and
                // column 5 to CALLAZA_EVYS.
                callaza_l_aSumyCols.Add(3);
                callaza_l_aSumyCols.Add(4);
                callaza_l_aSumyCols.Add(5);

                // Only a positive result counts as found. Zero or a negative value leaves the
                // matrix and the three items untouched.
                int callaza_l_iSumyRow = callaza_a_clsMatrix.CALLAZA_m_GetRowContainValue("Col15", "S_U_M_A");

                //--- In case when value wasn't founded in matrix, don't make any action
                if (callaza_l_iSumyRow > 0)
                {
                    //--- Fill item value from matrix
                    callaza_l_aSumyItemy = callaza_a_clsMatrix.CALLAZA_m_GetCellsValues(callaza_l_aSumyCols, callaza_l_iSumyRow);

                    //--- Remove row from matrix
                    callaza_a_clsMatrix.CALLAZA_m_DeleteRow(callaza_l_iSumyRow);
                    
                    //--- Set values
                    if (callaza_l_aSumyItemy.Count > 0)
                    {
                        // The value list is expected to hold one entry per requested column, in
                        // the order 3, 4, 5. Indexes 0, 1 and 2 are read directly.
                        this.CALLAZA_p_Items["CALLAZA_ECRD"].CALLAZA_p_Value = callaza_l_aSumyItemy[0].ToString();
                        // Second requested column (4) goes to CALLAZA_EDBT.
                        this.CALLAZA_p_Items["CALLAZA_EDBT"].CALLAZA_p_Value = callaza_l_aSumyItemy[1].ToString();
                        // Third requested column (5) goes to CALLAZA_EVYS.
                        this.CALLAZA_p_Items["CALLAZA_EVYS"].CALLAZA_p_Value = callaza_l_aSumyItemy[2].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is shown as a message with this form and method name. Execution then
                // continues to the return below.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("" + this.CALLAZA_p_FormName + ".CALLAZA_m_FillSumy :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }

            // The result is true whether or not a row was found and whether or not an exception
            // occurred.
            return true;
        }
        #endregion

        #endregion
    }
}
