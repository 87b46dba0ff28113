/*
 * Shows, in a child SAP Business One form, the documents behind a VAT report for one VAT number,
 * for whichever of eight report forms opened it. The constructor finds the parent by its runtime
 * type, copies the report period and VAT group settings from it, and resolves the SQL template
 * once. All of this runs before form load, which reads these fields. On load the template code is
 * copied from the parent, the VAT number combo is filled from the parent's matrix and the list is
 * queried; each later combo change reruns the query. For a VAT group the query runs a second time
 * against the group database and the rows are merged.
 */
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbobsCOM;
using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Holds one reference per possible parent type, and at most one of them is non-null. Every
    /// branching method below tests them in turn to choose its variant, so a new parent type needs
    /// a field, a case in the parent switch and a branch in each of those methods.
    /// </summary>
    public class CALLAZA_FZDSVDPH : CALLAZA_Form
    {
        #region ATTRIBUTES

        /// <summary>
        /// Kept from the constructor argument because CALLAZA_p_AddOn and CALLAZA_p_Bussiness both
        /// read through it; it must be set before any setting method runs.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// VAT group flag. Only the SK10 and SK20 parents can set it to true, and it decides
        /// whether a second query runs and whether columns 13 and 14 stay visible.
        /// </summary>
        private bool callaza_i_bSkupinovaDPH = false;

        /// <summary>
        /// Parent references, each assigned only by the type switch in CALLAZA_m_SettingParentForms
        /// and not changed afterwards.
        /// </summary>
        private CALLAZA_FDSVDPH callaza_i_clsFDSVDPH;
        private CALLAZA_FDSVDPH9 callaza_i_clsFDSVDPH9;
        private CALLAZA_FDSVDPH10 callaza_i_clsFDSVDPH10;

        /// <summary>
        /// The Czech parents have no public property on this class, so the methods below test these
        /// fields directly.
        /// </summary>
        private CALLAZA_FDSVDPHCZ callaza_i_clsFDSVDPHCZ;
        private CALLAZA_FDSVDPHCZ13 callaza_i_clsFDSVDPHCZ13;

        /// <summary>
        /// The 20 variants, together with CZ25, are the ones with two panes; on load, their
        /// parent's pane value picks the matrix and the column prefix.
        /// </summary>
        private CALLAZA_FDSVDPH20 callaza_i_clsFDSVDPH20;
        private CALLAZA_FDSVDPHCZ20 callaza_i_clsFDSVDPHCZ20;

        /// <summary>
        /// Shares the two-pane handling and the "41"/"42" action codes of the 20 variants.
        /// </summary>
        private CALLAZA_FDSVDPHCZ25 callaza_i_clsFDSVDPHCZ25;

        /// <summary>
        /// Report period in the parent's SAP date format. It stays empty when no parent matched,
        /// which also leaves the SQL dates below empty.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";

        /// <summary>
        /// SQL forms of the period, filled only from non-empty SAP dates and inserted into the
        /// callaza_DatumOd and callaza_DatumDo placeholders on every query.
        /// </summary>
        private string callaza_i_sSQLDateFrom = "";
        private string callaza_i_sSQLDateTo = "";

        /// <summary>
        /// Name of the group database, used for both group placeholders in the second query; it is
        /// read only when the group flag is true.
        /// </summary>
        private string callaza_i_sDatabazaSKUP = "";

        /// <summary>
        /// Defaults to 1 and changes only for the 20 and 25 parents during load. It later chooses
        /// the source matrix for the combo and the last digit of the action code.
        /// </summary>
        private int callaza_i_iPane = 1;

        /// <summary>
        /// Matrix id and column id prefix used for every column lookup. Pane 2 switches them to
        /// "CALLAZA_MDOK2" and "2", so column Col3 is then looked up as "2Col3".
        /// </summary>
        private string callaza_i_sMatrix = "CALLAZA_MDOK";
        private string callaza_i_sCol = "";

        /// <summary>
        /// Document select after the prefix and add-on code placeholders are resolved. Each query
        /// works on a copy made by Replace, so this stored text keeps its other placeholders for
        /// the next reload.
        /// </summary>
        private string callaza_i_sSelectDoklady = "";
        #endregion ATTRIBUTES

        #region METHODS

        /// <summary>
        /// The three setting calls need this order. The other two calls test the parent fields that
        /// the first call sets, and the stored add-on must be assigned before all of them because
        /// CALLAZA_p_Bussiness reads through it.
        /// </summary>
        public CALLAZA_FZDSVDPH(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormParams();
            CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// The parent is matched by its full type name, so renaming or moving a parent class makes
        /// this form fall through with no parent set.
        /// </summary>
        private void CALLAZA_m_SettingParentForms() 
        {
            // With no parent object every reference stays null, so later methods take none of
            // their branches: no dates, an empty select, and a form load that fills neither the
            // combo nor the list.
            if (CALLAZA_p_ParentObject != null)
            {
                // The switch compares exact full type names, so an instance of a class derived
                // from one of these forms has a different name and matches no case.
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPH":
                        // The cast after the name match cannot fail, since the runtime type is
                        // exactly the named class.
                        callaza_i_clsFDSVDPH = (CALLAZA_FDSVDPH)CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPH9":
                        callaza_i_clsFDSVDPH9 = (CALLAZA_FDSVDPH9)CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPH10":
                        callaza_i_clsFDSVDPH10 = (CALLAZA_FDSVDPH10)CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ":
                        callaza_i_clsFDSVDPHCZ = (CALLAZA_FDSVDPHCZ)CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ13":
                        callaza_i_clsFDSVDPHCZ13 = (CALLAZA_FDSVDPHCZ13)CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPH20":
                        callaza_i_clsFDSVDPH20 = (CALLAZA_FDSVDPH20)CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ20":
                        callaza_i_clsFDSVDPHCZ20 = (CALLAZA_FDSVDPHCZ20)CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ25":
                        callaza_i_clsFDSVDPHCZ25 = (CALLAZA_FDSVDPHCZ25)CALLAZA_p_ParentObject;
                        break;
                }
            }
        }

        /// <summary>
        /// Picks the document select from the XML source by index: 0 for SK, 1 for SK9, 3 for SK10,
        /// SK20 and all CZ variants. If no parent matches, the select stays empty and later loading
        /// does nothing.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // The branches are tested in order and the first non-null parent wins. Since at most
            // one reference is set, the order matters only when a new variant is added.
            if (CALLAZA_p_ParentFormFDSVDPH != null)
            {
                callaza_i_sSelectDoklady = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 0); //DOKLADY SK
            }
            else if (CALLAZA_p_ParentFormFDSVDPH9 != null)
            {
                // SK9 is the only variant that reads index 1.
                callaza_i_sSelectDoklady = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1); //DOKLADY SK
            }
            else if (CALLAZA_p_ParentFormFDSVDPH10 != null || CALLAZA_p_ParentFormFDSVDPH20 != null)
            {
                // SK10 and SK20 share index 3 with every CZ variant, so one XML select serves all
                // the newer forms; no branch here reads index 2.
                callaza_i_sSelectDoklady = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3); //DOKLADY SKv2
            }
            else if (callaza_i_clsFDSVDPHCZ != null || callaza_i_clsFDSVDPHCZ13 != null || callaza_i_clsFDSVDPHCZ20 != null || callaza_i_clsFDSVDPHCZ25 != null)
            {
                callaza_i_sSelectDoklady = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
            }

            // The prefix and add-on code placeholders are resolved once here, so every later query
            // reuses the same base text.
            callaza_i_sSelectDoklady = callaza_i_sSelectDoklady.Replace("PrefixNamespace", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace);
            // An empty select stays empty after these replacements, and CALLAZA_m_AktualizujZoznam
            // checks for that to skip querying.
            callaza_i_sSelectDoklady = callaza_i_sSelectDoklady.Replace("AddOnCode", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
        }

        /// <summary>
        /// Copies the report period from the parent form; only the SK10 and SK20 parents also
        /// supply the VAT group flag and the group database.
        /// </summary>
        private void CALLAZA_m_SettingFormParams() 
        {
            // Each branch copies only the two dates, except the SK10 and SK20 branches, which also
            // take the group flag and the group database; all other variants keep the group flag
            // false.
            if (CALLAZA_p_ParentFormFDSVDPH != null)
            {
                callaza_i_sDatumOd = CALLAZA_p_ParentFormFDSVDPH.CALLAZA_p_DatumOd;
                callaza_i_sDatumDo = CALLAZA_p_ParentFormFDSVDPH.CALLAZA_p_DatumDo;
            }
            else if (CALLAZA_p_ParentFormFDSVDPH9 != null)
            {
                callaza_i_sDatumOd = CALLAZA_p_ParentFormFDSVDPH9.CALLAZA_p_DatumOd;
                callaza_i_sDatumDo = CALLAZA_p_ParentFormFDSVDPH9.CALLAZA_p_DatumDo;
            }
            else if (CALLAZA_p_ParentFormFDSVDPH10 != null)
            {
                callaza_i_sDatumOd = CALLAZA_p_ParentFormFDSVDPH10.CALLAZA_p_DatumOd;
                callaza_i_sDatumDo = CALLAZA_p_ParentFormFDSVDPH10.CALLAZA_p_DatumDo;
                // Read once here, so a later change of the group setting on the parent form does
                // not reach this form.
                callaza_i_bSkupinovaDPH = CALLAZA_p_ParentFormFDSVDPH10.CALLAZA_p_SkupinovaDPH;
                callaza_i_sDatabazaSKUP = CALLAZA_p_ParentFormFDSVDPH10.CALLAZA_p_DatabazaSKUP;
            }
            else if (callaza_i_clsFDSVDPHCZ != null)
            {
                callaza_i_sDatumOd = callaza_i_clsFDSVDPHCZ.CALLAZA_p_DatumOd;
                callaza_i_sDatumDo = callaza_i_clsFDSVDPHCZ.CALLAZA_p_DatumDo;
            }
            else if (callaza_i_clsFDSVDPHCZ13 != null)
            {
                callaza_i_sDatumOd = callaza_i_clsFDSVDPHCZ13.CALLAZA_p_DatumOd;
                callaza_i_sDatumDo = callaza_i_clsFDSVDPHCZ13.CALLAZA_p_DatumDo;
            }
            else if (CALLAZA_p_ParentFormFDSVDPH20 != null)
            {
                callaza_i_sDatumOd = CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_DatumOd;
                callaza_i_sDatumDo = CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_DatumDo;
                callaza_i_bSkupinovaDPH = CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_SkupinovaDPH;
                callaza_i_sDatabazaSKUP = CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_DatabazaSKUP;
            }
            else if (callaza_i_clsFDSVDPHCZ20 != null)
            {
                callaza_i_sDatumOd = callaza_i_clsFDSVDPHCZ20.CALLAZA_p_DatumOd;
                callaza_i_sDatumDo = callaza_i_clsFDSVDPHCZ20.CALLAZA_p_DatumDo;
            }
            else if (callaza_i_clsFDSVDPHCZ25 != null)
            {
                callaza_i_sDatumOd = callaza_i_clsFDSVDPHCZ25.CALLAZA_p_DatumOd;
                callaza_i_sDatumDo = callaza_i_clsFDSVDPHCZ25.CALLAZA_p_DatumDo;
            }

            // An empty date leaves the SQL date empty, and the date placeholders then resolve to
            // nothing in the query.
            if (!callaza_i_sDatumOd.Equals(string.Empty))
            {
                // The conversion runs once here, with the base's SBO company, not on every reload.
                callaza_i_sSQLDateFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, false, base.CALLAZA_p_SboCompany);
            }

            if (!callaza_i_sDatumDo.Equals(string.Empty))
            {
                // The end date is converted on its own, so a period with only one date yields one
                // filled SQL date and one empty SQL date.
                callaza_i_sSQLDateTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumDo, false, base.CALLAZA_p_SboCompany);
            }
        }

        /// <summary>
        /// Returns the add-on given to the constructor; the business layer, the localisation code
        /// and the currency used below are all reached through it.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Each call reads through the add-on, so it works only after the constructor has stored
        /// the add-on.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Only the four Slovak parent types are exposed as properties; the methods in this class
        /// use these getters for them and the fields for the Czech parents.
        /// </summary>
        public CALLAZA_FDSVDPH CALLAZA_p_ParentFormFDSVDPH
        {
            get
            {
                return callaza_i_clsFDSVDPH;
            }
        }

        public CALLAZA_FDSVDPH9 CALLAZA_p_ParentFormFDSVDPH9
        {
            get
            {
                return callaza_i_clsFDSVDPH9;
            }
        }

        public CALLAZA_FDSVDPH10 CALLAZA_p_ParentFormFDSVDPH10
        {
            get
            {
                return callaza_i_clsFDSVDPH10;
            }
        }

        public CALLAZA_FDSVDPH20 CALLAZA_p_ParentFormFDSVDPH20
        {
            get
            {
                return callaza_i_clsFDSVDPH20;
            }
        }

        /// <summary>
        /// An exception from CALLAZA_m_LoadForm propagates before the base handler is reached, so
        /// the base form-load step is skipped when loading fails.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }//CALLAZA_m_FormLoadEvent

        /// <summary>
        /// Mirrors the parent: copies the template, fills the VAT number combo, loads the list,
        /// then retitles the VAT number column by localisation.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six flags are passed as false before any parent branch runs, for every
                // variant.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                if (CALLAZA_p_ParentFormFDSVDPH != null)
                {
                    // The template code is copied before the list is queried. For the SK10, 20 and
                    // CZ variants the query reads callaza_Sablona from this form's item, not from
                    // the parent.
                    base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDSVDPH.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    // The combo is filled first. The list is then loaded with the parent's own VAT
                    // number rather than the combo value, and true marks the first fill so no
                    // status messages appear.
                    CALLAZA_m_NaplnCICD(CALLAZA_p_ParentFormFDSVDPH.CALLAZA_p_ICDPH);
                    CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDSVDPH.CALLAZA_p_ICDPH, true);
                }
                else if (CALLAZA_p_ParentFormFDSVDPH9 != null)
                {
                    base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDSVDPH9.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    CALLAZA_m_NaplnCICD(CALLAZA_p_ParentFormFDSVDPH9.CALLAZA_p_ICDPH);
                    CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDSVDPH9.CALLAZA_p_ICDPH, true);
                }
                else if (CALLAZA_p_ParentFormFDSVDPH10 != null)
                {
                    base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDSVDPH10.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    CALLAZA_m_NaplnCICD(CALLAZA_p_ParentFormFDSVDPH10.CALLAZA_p_ICDPH);
                    CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDSVDPH10.CALLAZA_p_ICDPH, true);
                }
                else if (callaza_i_clsFDSVDPHCZ != null)
                {
                    base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDSVDPHCZ.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    CALLAZA_m_NaplnCICD(callaza_i_clsFDSVDPHCZ.CALLAZA_p_ICDPH);
                    CALLAZA_m_AktualizujZoznam(callaza_i_clsFDSVDPHCZ.CALLAZA_p_ICDPH, true);
                }
                else if (callaza_i_clsFDSVDPHCZ13 != null)
                {
                    base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDSVDPHCZ13.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    CALLAZA_m_NaplnCICD(callaza_i_clsFDSVDPHCZ13.CALLAZA_p_ICDPH);
                    CALLAZA_m_AktualizujZoznam(callaza_i_clsFDSVDPHCZ13.CALLAZA_p_ICDPH, true);
                }
                else if (CALLAZA_p_ParentFormFDSVDPH20 != null)
                {
                    // For the 20 and 25 variants the parent decides the pane; pane 2 switches to
                    // the second matrix, whose column ids carry the prefix "2".
                    callaza_i_iPane = CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_Pane;
                    base.CALLAZA_p_SboForm.PaneLevel = callaza_i_iPane;

                    if (callaza_i_iPane == 2)
                    {
                        base.CALLAZA_p_SboForm.PaneLevel = 2;

                        callaza_i_sMatrix = "CALLAZA_MDOK2";
                        callaza_i_sCol = "2";

                        // The title gains the caption of the parent's section label, so the user
                        // sees which section the list belongs to.
                        base.CALLAZA_p_SboForm.Title += " - " + CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_Items["CALLAZA_LC2"].CALLAZA_p_SboStaticText.Caption;
                    }
                    else
                    {
                        // Pane 1 takes its title suffix from the parent's CALLAZA_LC1 label; the
                        // CZ 20 and 25 parents use CALLAZA_LOB and CALLAZA_LOC instead.
                        base.CALLAZA_p_SboForm.Title += " - " + CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_Items["CALLAZA_LC1"].CALLAZA_p_SboStaticText.Caption;
                    }

                    // Pane and matrix fields are set before the combo fill and the query, because
                    // both read callaza_i_iPane and callaza_i_sMatrix.
                    base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    CALLAZA_m_NaplnCICD(CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_ICDPH);
                    CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_ICDPH, true);
                }
                else if (callaza_i_clsFDSVDPHCZ20 != null)
                {
                    // Same pane handling as the SK20 branch, but the title takes the parent's
                    // CALLAZA_LOC or CALLAZA_LOB label.
                    callaza_i_iPane = callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Pane;
                    base.CALLAZA_p_SboForm.PaneLevel = callaza_i_iPane;

                    if (callaza_i_iPane == 2)
                    {
                        base.CALLAZA_p_SboForm.PaneLevel = 2;

                        callaza_i_sMatrix = "CALLAZA_MDOK2";
                        callaza_i_sCol = "2";

                        base.CALLAZA_p_SboForm.Title += " - " + callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Items["CALLAZA_LOC"].CALLAZA_p_SboStaticText.Caption;
                    }
                    else
                    {
                        base.CALLAZA_p_SboForm.Title += " - " + callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Items["CALLAZA_LOB"].CALLAZA_p_SboStaticText.Caption;
                    }

                    base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    CALLAZA_m_NaplnCICD(callaza_i_clsFDSVDPHCZ20.CALLAZA_p_ICDPH);
                    CALLAZA_m_AktualizujZoznam(callaza_i_clsFDSVDPHCZ20.CALLAZA_p_ICDPH, true);
                }
                else if (callaza_i_clsFDSVDPHCZ25 != null)
                {
                    // Same as the CZ20 branch, apart from the parent reference.
                    callaza_i_iPane = callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Pane;
                    base.CALLAZA_p_SboForm.PaneLevel = callaza_i_iPane;

                    if (callaza_i_iPane == 2)
                    {
                        base.CALLAZA_p_SboForm.PaneLevel = 2;

                        callaza_i_sMatrix = "CALLAZA_MDOK2";
                        callaza_i_sCol = "2";

                        base.CALLAZA_p_SboForm.Title += " - " + callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Items["CALLAZA_LOC"].CALLAZA_p_SboStaticText.Caption;
                    }
                    else
                    {
                        base.CALLAZA_p_SboForm.Title += " - " + callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Items["CALLAZA_LOB"].CALLAZA_p_SboStaticText.Caption;
                    }

                    base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    CALLAZA_m_NaplnCICD(callaza_i_clsFDSVDPHCZ25.CALLAZA_p_ICDPH);
                    CALLAZA_m_AktualizujZoznam(callaza_i_clsFDSVDPHCZ25.CALLAZA_p_ICDPH, true);
                }

                //nastavenie nazvu stlpcu ICD
                string callaza_l_sIcd = "";
                // Only SK and CZ set a column label; for any other localisation the "param1"
                // placeholders are replaced with an empty string.
                switch (CALLAZA_p_AddOn.CALLAZA_p_CLCEx)
                {
                    case "SK":
                        callaza_l_sIcd = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_LoadForm_01"); //IČ DPH preberať z Definícia kódu
                        break;
                    case "CZ":
                        callaza_l_sIcd = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_LoadForm_02"); //DIČ preberať z Definícia kódu
                        break;
                }

                // The same text is used for the label caption, its mandatory error message and the
                // Col3 header below, so all three stay the same for a given localisation.
                base.CALLAZA_p_Items["CALLAZA_LICD"].CALLAZA_p_SboStaticText.Caption = base.CALLAZA_p_Items["CALLAZA_LICD"].CALLAZA_p_SboStaticText.Caption.Replace("param1", callaza_l_sIcd);
                base.CALLAZA_p_Items["CALLAZA_LICD"].CALLAZA_p_MandatoryErrMsg = base.CALLAZA_p_Items["CALLAZA_LICD"].CALLAZA_p_MandatoryErrMsg.Replace("param1", callaza_l_sIcd);

                // Uses the pane's matrix and column prefix, so on pane 2 the header changed is
                // "2Col3" in "CALLAZA_MDOK2".
                base.CALLAZA_p_Matrixes[callaza_i_sMatrix].CALLAZA_p_SboMatrix.Columns.Item(callaza_i_sCol + "Col3").TitleObject.Caption = callaza_l_sIcd;

                // On pane 2 column 10 is retitled with a localisation-specific caption as well.
                if (callaza_i_iPane == 2)
                {
                    // When the localisation is neither SK nor CZ, callaza_l_sIcd is still the
                    // empty string from the first switch, so the column 10 header is emptied.
                    switch (CALLAZA_p_AddOn.CALLAZA_p_CLCEx)
                    {
                        case "SK":
                            callaza_l_sIcd = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_LoadForm_03");//Druh oberace
                            break;
                        case "CZ":
                            callaza_l_sIcd = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_LoadForm_04");//Typ 
                            break;
                    }
                    // The id is the literal "2Col10" rather than one built from callaza_i_sCol,
                    // which is "2" in this branch in any case.
                    base.CALLAZA_p_Matrixes[callaza_i_sMatrix].CALLAZA_p_SboMatrix.Columns.Item("2Col10").TitleObject.Caption = callaza_l_sIcd;
                }
            }
            catch (System.Exception ex)
            {
                // The rethrow passes the failure to CALLAZA_m_FormLoadEvent, which then does not
                // reach the base handler.
                throw ex;
            }
        }//CALLAZA_m_LoadForm

        /// <summary>
        /// Reloads the list only when the VAT number combo really changed value.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // ItemChanged filters out selections that leave the combo value as it was, so picking
            // the same VAT number again does not rerun the query.
            if (pVal.ItemChanged == true)
            {
                if (pVal.ItemUID == "CALLAZA_CICD")
                {
                    // Passes false as the load flag, so the user sees the loading message, and it
                    // is cleared after the fill.
                    CALLAZA_m_AktualizujZoznam(base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value, false);
                }
            }

            // The base handler is called for every item, and it assigns the out parameter
            // BubbleEvent, which the language requires before return.
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }//CALLAZA_m_COMBO_SELECT_BeforeActionFALSE

        /// <summary>
        /// Builds the document query for one VAT number from the stored template, runs it, merges a
        /// second run for a VAT group, and refills the current pane's matrix. For example, for an
        /// SK20 parent on pane 2 with a local-currency template, callazaProcName becomes SVDPH_1
        /// and callaza_Akcia becomes "42". The matrix is then "CALLAZA_MDOK2", and columns "2Col13"
        /// and "2Col14" are hidden outside a group.
        /// </summary>
        private void CALLAZA_m_AktualizujZoznam(String callaza_a_sICDPH, bool callaza_a_bLoad)
        {
            try
            {
                String callaza_l_sIdentifikator = String.Empty;

                // Called before the empty-template check, so it runs even when nothing is queried.
                base.CALLAZA_m_ModeUpdate();

                String callaza_l_sSQL = "";

                // The VAT number is the only value inserted here that comes from a combo choice;
                // single quotes are doubled so a quote inside it cannot end the SQL string
                // literal. A null number becomes an empty string, not a failure.
                callaza_l_sSQL = callaza_i_sSelectDoklady.Replace("callaza_ICDPH", (callaza_a_sICDPH ?? "").Replace("'", "''"));

                // The template is empty when no known parent form set it, and then nothing is
                // queried and the matrix keeps its old content.
                if (callaza_l_sSQL != "")
                {
                    // The dates come from the fields converted in the constructor, so every reload
                    // uses the same period.
                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_DatumOd", callaza_i_sSQLDateFrom);
                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_DatumDo", callaza_i_sSQLDateTo);
                    // The identifier is always empty in this method, so the placeholder is removed
                    // rather than filled.
                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Identifikator", callaza_l_sIdentifikator);

                    // Only one of these parent branches runs, in this fixed order; the order
                    // differs from the one used when the select is chosen, so keep them aligned
                    // when adding a variant. The SK and SK9 parents fill none of these
                    // placeholders, which their select must not need.
                    if (callaza_i_clsFDSVDPHCZ != null)
                    {
                        // The procedure name depends on the template currency: SVDPH_1 when it
                        // equals the local currency, otherwise SVDPHCM_1.
                        if (callaza_i_clsFDSVDPHCZ.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                        {
                            // For example, when the template currency equals the local currency,
                            // the text callazaProcName becomes SVDPH_1; a template in another
                            // currency gives SVDPHCM_1.
                            callaza_l_sSQL = callaza_l_sSQL.Replace("callazaProcName", "SVDPH_1");
                        }
                        else
                        {
                            callaza_l_sSQL = callaza_l_sSQL.Replace("callazaProcName", "SVDPHCM_1");
                        }

                        // Month, quarter, year and timestamp are read from the parent at query
                        // time, not copied in the constructor, so each reload uses the parent's
                        // current values.
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Mesiac", callaza_i_clsFDSVDPHCZ.CALLAZA_p_Mesiac);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Kvartal", callaza_i_clsFDSVDPHCZ.CALLAZA_p_Kvartal);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Rok", callaza_i_clsFDSVDPHCZ.CALLAZA_p_Rok);
                        // The template code is read from this form's own item, which was copied
                        // from the parent on load, and its quotes are doubled like the VAT
                        // number's.
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Sablona", (base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value ?? "").Replace("'", "''"));
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Znacka", callaza_i_clsFDSVDPHCZ.CALLAZA_p_CasovaZnacka);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_FormNumber", callaza_i_clsFDSVDPHCZ.CALLAZA_p_FormNumber.ToString());
                        // The older variants pass the action code "4" with no pane digit.
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Akcia", "4");
                    }
                    else if (callaza_i_clsFDSVDPH10 != null)
                    {
                        if (callaza_i_clsFDSVDPH10.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                        {
                            callaza_l_sSQL = callaza_l_sSQL.Replace("callazaProcName", "SVDPH_1");
                        }
                        else
                        {
                            callaza_l_sSQL = callaza_l_sSQL.Replace("callazaProcName", "SVDPHCM_1");
                        }

                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Mesiac", callaza_i_clsFDSVDPH10.CALLAZA_p_Mesiac);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Kvartal", callaza_i_clsFDSVDPH10.CALLAZA_p_Kvartal);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Rok", callaza_i_clsFDSVDPH10.CALLAZA_p_Rok);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Sablona", (base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value ?? "").Replace("'", "''"));
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Znacka", callaza_i_clsFDSVDPH10.CALLAZA_p_CasovaZnacka);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_FormNumber", callaza_i_clsFDSVDPH10.CALLAZA_p_FormNumber.ToString());
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Akcia", "4");
                    }
                    else if (callaza_i_clsFDSVDPHCZ13 != null)
                    {
                        if (callaza_i_clsFDSVDPHCZ13.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                        {
                            callaza_l_sSQL = callaza_l_sSQL.Replace("callazaProcName", "SVDPH_1");
                        }
                        else
                        {
                            callaza_l_sSQL = callaza_l_sSQL.Replace("callazaProcName", "SVDPHCM_1");
                        }

                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Mesiac", callaza_i_clsFDSVDPHCZ13.CALLAZA_p_Mesiac);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Kvartal", callaza_i_clsFDSVDPHCZ13.CALLAZA_p_Kvartal);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Rok", callaza_i_clsFDSVDPHCZ13.CALLAZA_p_Rok);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Sablona", (base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value ?? "").Replace("'", "''"));
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Znacka", callaza_i_clsFDSVDPHCZ13.CALLAZA_p_CasovaZnacka);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_FormNumber", callaza_i_clsFDSVDPHCZ13.CALLAZA_p_FormNumber.ToString());
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Akcia", "4");
                    }
                    else if (callaza_i_clsFDSVDPH20 != null)
                    {
                        if (callaza_i_clsFDSVDPH20.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                        {
                            callaza_l_sSQL = callaza_l_sSQL.Replace("callazaProcName", "SVDPH_1");
                        }
                        else
                        {
                            callaza_l_sSQL = callaza_l_sSQL.Replace("callazaProcName", "SVDPHCM_1");
                        }

                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Mesiac", callaza_i_clsFDSVDPH20.CALLAZA_p_Mesiac);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Kvartal", callaza_i_clsFDSVDPH20.CALLAZA_p_Kvartal);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Rok", callaza_i_clsFDSVDPH20.CALLAZA_p_Rok);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Sablona", (base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value ?? "").Replace("'", "''"));
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Znacka", callaza_i_clsFDSVDPH20.CALLAZA_p_CasovaZnacka);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_FormNumber", callaza_i_clsFDSVDPH20.CALLAZA_p_FormNumber.ToString());
                        // For the 20 and 25 variants the action code carries the pane: "41" for
                        // the first pane and "42" for the second, against plain "4" for the older
                        // variants.
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Akcia", "4" + (callaza_i_iPane != 2 ? "1" : "2"));
                    }
                    else if (callaza_i_clsFDSVDPHCZ20 != null)
                    {
                        if (callaza_i_clsFDSVDPHCZ20.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                        {
                            callaza_l_sSQL = callaza_l_sSQL.Replace("callazaProcName", "SVDPH_1");
                        }
                        else
                        {
                            callaza_l_sSQL = callaza_l_sSQL.Replace("callazaProcName", "SVDPHCM_1");
                        }

                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Mesiac", callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Mesiac);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Kvartal", callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Kvartal);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Rok", callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Rok);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Sablona", (base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value ?? "").Replace("'", "''"));
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Znacka", callaza_i_clsFDSVDPHCZ20.CALLAZA_p_CasovaZnacka);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_FormNumber", callaza_i_clsFDSVDPHCZ20.CALLAZA_p_FormNumber.ToString());
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Akcia", "4" + (callaza_i_iPane != 2 ? "1" : "2"));
                    }
                    else if (callaza_i_clsFDSVDPHCZ25 != null)
                    {
                        if (callaza_i_clsFDSVDPHCZ25.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                        {
                            callaza_l_sSQL = callaza_l_sSQL.Replace("callazaProcName", "SVDPH_1");
                        }
                        else
                        {
                            callaza_l_sSQL = callaza_l_sSQL.Replace("callazaProcName", "SVDPHCM_1");
                        }

                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Mesiac", callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Mesiac);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Kvartal", callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Kvartal);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Rok", callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Rok);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Sablona", (base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value ?? "").Replace("'", "''"));
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Znacka", callaza_i_clsFDSVDPHCZ25.CALLAZA_p_CasovaZnacka);
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_FormNumber", callaza_i_clsFDSVDPHCZ25.CALLAZA_p_FormNumber.ToString());
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_Akcia", "4" + (callaza_i_iPane != 2 ? "1" : "2"));
                    }

                    //skupinova DPH nahradit databazy za viac firiem
                    String callaza_l_sSQLSKUP = callaza_l_sSQL.Replace("callaza_DatabazaSKUP1", CALLAZA_p_SboCompany.CompanyDB);
                    // Built from a separate string so the unresolved template in callaza_l_sSQL can
                    // still be reused for the group database further down.
                    callaza_l_sSQLSKUP = callaza_l_sSQLSKUP.Replace("callaza_DatabazaSKUP2", (callaza_i_bSkupinovaDPH == true ? "#" + CALLAZA_p_SboCompany.CompanyDB : ""));

                    // The matrix is cleared before querying, so if a query throws the user sees an
                    // empty list rather than the old rows.
                    base.CALLAZA_p_Matrixes[callaza_i_sMatrix].CALLAZA_m_Clear();

                    // The loading message is shown only when the user changes the VAT number, not
                    // on the first fill during form load.
                    if (!callaza_a_bLoad)
                    {
                        // The text comes from the shared CALLAZA_LOAD message set rather than from
                        // this form's own messages, and it stays up until it is cleared after the
                        // fill.
                        base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_05"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    }

                    // Starts as null and is filled by reference by CALLAZA_m_GetDataTable.
                    DataTable callaza_l_dtResult = null;

                    // The primary query runs with the group placeholders resolved to the current
                    // company database, and for a VAT group the second placeholder becomes "#"
                    // plus that name; the exact meaning of the prefix lives in the SQL template,
                    // so keep both replacements in step with it.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSQLSKUP, ref callaza_l_dtResult, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);

                    // The group flag was fixed in the constructor, so every reload merges the same
                    // pair of databases.
                    if (callaza_i_bSkupinovaDPH == true)
                    {
                        // For a VAT group the same template is run again against the group
                        // database, with both placeholders pointing at it, and its rows are
                        // appended to the primary result, so the matrix shows both companies'
                        // documents in one list.
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_DatabazaSKUP1", callaza_i_sDatabazaSKUP);
                        // Unlike the first run, where the second placeholder gets a "#" prefix,
                        // here both placeholders take the group database name unchanged.
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_DatabazaSKUP2", callaza_i_sDatabazaSKUP);

                        DataTable callaza_l_dtResultSKUP = null;

                        // All other placeholders were resolved above, so both queries share the
                        // period, the VAT number, the procedure name and the action code.
                        CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSQL, ref callaza_l_dtResultSKUP, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);

                        // Rows are copied by column name, so the group query must return every
                        // column the primary query returns; a column missing from the primary
                        // result makes the assignment throw, which the catch below rethrows.
                        foreach (DataRow callaza_l_dr in callaza_l_dtResultSKUP.Rows)
                        {
                            // NewRow uses the primary table's schema, so merged rows take the
                            // first query's column types and follow all primary rows.
                            DataRow callaza_l_newrow = callaza_l_dtResult.NewRow();

                            foreach (DataColumn callaza_l_col in callaza_l_dtResultSKUP.Columns)
                            {
                                // Values are copied column by column, so a group result with fewer
                                // columns leaves the other columns of the new row at their default
                                // values.
                                callaza_l_newrow[callaza_l_col.ColumnName] = callaza_l_dr[callaza_l_col.ColumnName];
                            }

                            callaza_l_dtResult.Rows.Add(callaza_l_newrow);
                        }

                    }

                    // Freeze is set only after both queries finish, so a failing query leaves the
                    // form unfrozen; the matrix fill and column changes happen while frozen to
                    // avoid repainting row by row.
                    base.CALLAZA_p_SboForm.Freeze(true);

                    // The matrix is filled from the merged table in one call, with the primary
                    // rows first and the group rows after them.
                    base.CALLAZA_p_Matrixes[callaza_i_sMatrix].CALLAZA_m_SetMatrixFromDataTable(callaza_l_dtResult, true);

                    // Columns 13 and 14 are hidden outside a VAT group; they are shown only when
                    // rows from several companies are merged.
                    if (callaza_i_bSkupinovaDPH == false)
                    {
                        // Columns are only hidden here and never shown again. That holds because
                        // the group flag does not change while the form is open.
                        base.CALLAZA_p_Matrixes[callaza_i_sMatrix].CALLAZA_p_SboMatrix.Columns.Item(callaza_i_sCol + "Col13").Visible = false;
                        base.CALLAZA_p_Matrixes[callaza_i_sMatrix].CALLAZA_p_SboMatrix.Columns.Item(callaza_i_sCol + "Col14").Visible = false;
                    }

                    if (!callaza_a_bLoad)
                    {
                        // Clears the loading message set before the query; on the first load no
                        // message was set.
                        base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                    }

                    // Update is called after unfreezing, so the form redraws once with the new
                    // rows and column visibility.
                    base.CALLAZA_p_SboForm.Freeze(false);
                    base.CALLAZA_p_SboForm.Update();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }//CALLAZA_m_AktualizujZoznam

        /// <summary>
        /// Fills the VAT number combo from the parent's matrix, joining Col1 and Col2 of each row
        /// as both the value and the description. Every branch skips repeats, since ValidValues
        /// does not accept the same value twice.
        /// </summary>
        private void CALLAZA_m_NaplnCICD(String callaza_a_sICDPH)
        {
            // The branches follow the parent order of CALLAZA_m_SettingFormParams, and each
            // repeats one pattern: read the parent's matrix, add each distinct joined value, then
            // select the requested number.
            if (CALLAZA_p_ParentFormFDSVDPH != null)
            {
                // For example, rows ("A","BC") and ("AB","C") both join to "ABC", because no
                // separator is put between the columns, so the combo gets a single entry for both.
                if (CALLAZA_p_ParentFormFDSVDPH.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_RowsCount() > 0)
                {
                    ArrayList callaza_l_alICDPH = new ArrayList();
                    foreach (DataRow callaza_l_dr in CALLAZA_p_ParentFormFDSVDPH.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_GetRecords().Rows)
                    {
                        // Each joined value is added once, even if the parent matrix lists it on
                        // several rows.
                        string callaza_l_sICDPH = callaza_l_dr["Col1"].ToString() + callaza_l_dr["Col2"].ToString();
                        if (!callaza_l_alICDPH.Contains(callaza_l_sICDPH))
                        {
                            base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_l_sICDPH, callaza_l_sICDPH);
                            callaza_l_alICDPH.Add(callaza_l_sICDPH);
                        }
                    }

                    // The chosen value is set only when the parent matrix has rows; with an empty
                    // matrix the combo stays empty.
                    base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
                }
            }
            else if (CALLAZA_p_ParentFormFDSVDPH9 != null)
            {
                // Here the joined value goes into the list on every row, even when it is already
                // there; only Contains is checked, so the combo ends up the same as in the SK
                // branch.
                if (CALLAZA_p_ParentFormFDSVDPH9.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_RowsCount() > 0)
                {
                    DataTable callaza_l_dt = CALLAZA_p_ParentFormFDSVDPH9.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_GetRecords();

                    ArrayList callaza_l_alPridaneCKUZJ = new ArrayList();
                    String callaza_l_sPridaneCKUZJ = "";

                    foreach (DataRow callaza_l_dr in callaza_l_dt.Rows)
                    {
                        callaza_l_sPridaneCKUZJ = callaza_l_dr["Col1"].ToString() + callaza_l_dr["Col2"].ToString();

                        if (!callaza_l_alPridaneCKUZJ.Contains(callaza_l_sPridaneCKUZJ))
                        {
                            base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_l_sPridaneCKUZJ, callaza_l_sPridaneCKUZJ);
                        }

                        callaza_l_alPridaneCKUZJ.Add(callaza_l_sPridaneCKUZJ);
                    }

                    base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
                }
            }
            else if (CALLAZA_p_ParentFormFDSVDPH10 != null)
            {
                // Same pattern, reading CALLAZA_MS2 of the SK10 parent.
                if (CALLAZA_p_ParentFormFDSVDPH10.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_RowsCount() > 0)
                {
                    DataTable callaza_l_dt = CALLAZA_p_ParentFormFDSVDPH10.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_GetRecords();

                    ArrayList callaza_l_alPridaneCKUZJ = new ArrayList();
                    String callaza_l_sPridaneCKUZJ = "";

                    foreach (DataRow callaza_l_dr in callaza_l_dt.Rows)
                    {
                        callaza_l_sPridaneCKUZJ = callaza_l_dr["Col1"].ToString() + callaza_l_dr["Col2"].ToString();

                        if (!callaza_l_alPridaneCKUZJ.Contains(callaza_l_sPridaneCKUZJ))
                        {
                            base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_l_sPridaneCKUZJ, callaza_l_sPridaneCKUZJ);
                        }

                        callaza_l_alPridaneCKUZJ.Add(callaza_l_sPridaneCKUZJ);
                    }

                    base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
                }
            }
            else if (callaza_i_clsFDSVDPHCZ != null)
            {
                // Same pattern, reading CALLAZA_MS2 of the CZ parent through its field.
                if (callaza_i_clsFDSVDPHCZ.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_RowsCount() > 0)
                {
                    DataTable callaza_l_dt = callaza_i_clsFDSVDPHCZ.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_GetRecords();

                    ArrayList callaza_l_alPridaneCKUZJ = new ArrayList();
                    String callaza_l_sPridaneCKUZJ = "";

                    foreach (DataRow callaza_l_dr in callaza_l_dt.Rows)
                    {
                        callaza_l_sPridaneCKUZJ = callaza_l_dr["Col1"].ToString() + callaza_l_dr["Col2"].ToString();

                        if (!callaza_l_alPridaneCKUZJ.Contains(callaza_l_sPridaneCKUZJ))
                        {
                            base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_l_sPridaneCKUZJ, callaza_l_sPridaneCKUZJ);
                        }

                        callaza_l_alPridaneCKUZJ.Add(callaza_l_sPridaneCKUZJ);
                    }

                    base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
                }
            }
            else if (callaza_i_clsFDSVDPHCZ13 != null)
            {
                // Same pattern for the CZ13 parent.
                if (callaza_i_clsFDSVDPHCZ13.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_RowsCount() > 0)
                {
                    DataTable callaza_l_dt = callaza_i_clsFDSVDPHCZ13.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_GetRecords();

                    ArrayList callaza_l_alPridaneCKUZJ = new ArrayList();
                    String callaza_l_sPridaneCKUZJ = "";

                    foreach (DataRow callaza_l_dr in callaza_l_dt.Rows)
                    {
                        callaza_l_sPridaneCKUZJ = callaza_l_dr["Col1"].ToString() + callaza_l_dr["Col2"].ToString();

                        if (!callaza_l_alPridaneCKUZJ.Contains(callaza_l_sPridaneCKUZJ))
                        {
                            base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_l_sPridaneCKUZJ, callaza_l_sPridaneCKUZJ);
                        }

                        callaza_l_alPridaneCKUZJ.Add(callaza_l_sPridaneCKUZJ);
                    }

                    base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
                }
            }
            else if (CALLAZA_p_ParentFormFDSVDPH20 != null)
            {
                // The source matrix follows the pane: CALLAZA_MS21 on the first pane, CALLAZA_MS22 on the
                // second.
                if (callaza_i_iPane != 2)
                {
                    // CALLAZA_m_LoadForm sets callaza_i_iPane from this parent before calling this
                    // method, so the pane test already reflects the parent's pane.
                    if (CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() > 0)
                    {
                        DataTable callaza_l_dt = CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_GetRecords();

                        ArrayList callaza_l_alPridaneCKUZJ = new ArrayList();
                        String callaza_l_sPridaneCKUZJ = "";

                        foreach (DataRow callaza_l_dr in callaza_l_dt.Rows)
                        {
                            callaza_l_sPridaneCKUZJ = callaza_l_dr["Col1"].ToString() + callaza_l_dr["Col2"].ToString();

                            if (!callaza_l_alPridaneCKUZJ.Contains(callaza_l_sPridaneCKUZJ))
                            {
                                base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_l_sPridaneCKUZJ, callaza_l_sPridaneCKUZJ);
                            }

                            callaza_l_alPridaneCKUZJ.Add(callaza_l_sPridaneCKUZJ);
                        }

                        base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
                    }
                }
                else
                {
                    // An empty second-pane matrix leaves the combo without values, but the list is
                    // still loaded with the parent's VAT number.
                    if (CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_Matrixes["CALLAZA_MS22"].CALLAZA_m_RowsCount() > 0)
                    {
                        DataTable callaza_l_dt = CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_Matrixes["CALLAZA_MS22"].CALLAZA_m_GetRecords();

                        ArrayList callaza_l_alPridaneCKUZJ = new ArrayList();
                        String callaza_l_sPridaneCKUZJ = "";

                        foreach (DataRow callaza_l_dr in callaza_l_dt.Rows)
                        {
                            callaza_l_sPridaneCKUZJ = callaza_l_dr["Col1"].ToString() + callaza_l_dr["Col2"].ToString();

                            if (!callaza_l_alPridaneCKUZJ.Contains(callaza_l_sPridaneCKUZJ))
                            {
                                base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_l_sPridaneCKUZJ, callaza_l_sPridaneCKUZJ);
                            }

                            callaza_l_alPridaneCKUZJ.Add(callaza_l_sPridaneCKUZJ);
                        }

                        base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
                    }
                }
            }
            else if (callaza_i_clsFDSVDPHCZ20 != null)
            {
                // Same pane split as the SK20 branch: CALLAZA_MS21 for pane 1 and CALLAZA_MS22 for
                // pane 2.
                if (callaza_i_iPane != 2)
                {
                    if (callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() > 0)
                    {
                        DataTable callaza_l_dt = callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_GetRecords();

                        ArrayList callaza_l_alPridaneCKUZJ = new ArrayList();
                        String callaza_l_sPridaneCKUZJ = "";

                        foreach (DataRow callaza_l_dr in callaza_l_dt.Rows)
                        {
                            callaza_l_sPridaneCKUZJ = callaza_l_dr["Col1"].ToString() + callaza_l_dr["Col2"].ToString();

                            if (!callaza_l_alPridaneCKUZJ.Contains(callaza_l_sPridaneCKUZJ))
                            {
                                base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_l_sPridaneCKUZJ, callaza_l_sPridaneCKUZJ);
                            }

                            callaza_l_alPridaneCKUZJ.Add(callaza_l_sPridaneCKUZJ);
                        }

                        base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
                    }
                }
                else
                {
                    if (callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Matrixes["CALLAZA_MS22"].CALLAZA_m_RowsCount() > 0)
                    {
                        DataTable callaza_l_dt = callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Matrixes["CALLAZA_MS22"].CALLAZA_m_GetRecords();

                        ArrayList callaza_l_alPridaneCKUZJ = new ArrayList();
                        String callaza_l_sPridaneCKUZJ = "";

                        foreach (DataRow callaza_l_dr in callaza_l_dt.Rows)
                        {
                            callaza_l_sPridaneCKUZJ = callaza_l_dr["Col1"].ToString() + callaza_l_dr["Col2"].ToString();

                            if (!callaza_l_alPridaneCKUZJ.Contains(callaza_l_sPridaneCKUZJ))
                            {
                                base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_l_sPridaneCKUZJ, callaza_l_sPridaneCKUZJ);
                            }

                            callaza_l_alPridaneCKUZJ.Add(callaza_l_sPridaneCKUZJ);
                        }

                        base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
                    }
                }
            }
            else if (callaza_i_clsFDSVDPHCZ25 != null)
            {
                // Same as the CZ20 branch, reading the CZ25 parent's matrices.
                if (callaza_i_iPane != 2)
                {
                    if (callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() > 0)
                    {
                        DataTable callaza_l_dt = callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_GetRecords();

                        ArrayList callaza_l_alPridaneCKUZJ = new ArrayList();
                        String callaza_l_sPridaneCKUZJ = "";

                        foreach (DataRow callaza_l_dr in callaza_l_dt.Rows)
                        {
                            callaza_l_sPridaneCKUZJ = callaza_l_dr["Col1"].ToString() + callaza_l_dr["Col2"].ToString();

                            if (!callaza_l_alPridaneCKUZJ.Contains(callaza_l_sPridaneCKUZJ))
                            {
                                base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_l_sPridaneCKUZJ, callaza_l_sPridaneCKUZJ);
                            }

                            callaza_l_alPridaneCKUZJ.Add(callaza_l_sPridaneCKUZJ);
                        }

                        base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
                    }
                }
                else
                {
                    if (callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Matrixes["CALLAZA_MS22"].CALLAZA_m_RowsCount() > 0)
                    {
                        DataTable callaza_l_dt = callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Matrixes["CALLAZA_MS22"].CALLAZA_m_GetRecords();

                        ArrayList callaza_l_alPridaneCKUZJ = new ArrayList();
                        String callaza_l_sPridaneCKUZJ = "";

                        foreach (DataRow callaza_l_dr in callaza_l_dt.Rows)
                        {
                            callaza_l_sPridaneCKUZJ = callaza_l_dr["Col1"].ToString() + callaza_l_dr["Col2"].ToString();

                            if (!callaza_l_alPridaneCKUZJ.Contains(callaza_l_sPridaneCKUZJ))
                            {
                                base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_l_sPridaneCKUZJ, callaza_l_sPridaneCKUZJ);
                            }

                            callaza_l_alPridaneCKUZJ.Add(callaza_l_sPridaneCKUZJ);
                        }

                        base.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
                    }
                }
            }

        }//CALLAZA_m_NaplnCICD

        /// <summary>
        /// Opens the journal entry window through its menu and searches it by transaction number in
        /// find mode.
        /// </summary>
        public void CALLAZA_m_GetJournalEntry(string callaza_a_sTransNo)
        {
            try
            {
                // The transaction number is passed on as the given string, with no conversion or
                // check here.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1540");
                // The journal window just opened by the menu is the active form.
                Form callaza_l_sbofrmNewJE = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.ActiveForm;

                //Nastavenie modu
                callaza_l_sbofrmNewJE.Mode = BoFormMode.fm_FIND_MODE;
                // Find mode is set before the number is written, so item 5 receives it as a search
                // value; freezing keeps the field change and the click from repainting the window
                // step by step.
                callaza_l_sbofrmNewJE.Freeze(true);
                // Item "5" takes the transaction number, and clicking item "1" runs the search.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_l_sbofrmNewJE, "5", callaza_a_sTransNo);
                callaza_l_sbofrmNewJE.Items.Item("1").Click(BoCellClickType.ct_Regular);

                // The form is unfrozen only after the search click, so the window shows the result
                // of the search once the click has run.
                callaza_l_sbofrmNewJE.Freeze(false);
                callaza_l_sbofrmNewJE.Update();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }//CALLAZA_m_GetJournalEntry
        #endregion METHODS
    }
}
