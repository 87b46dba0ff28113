/*
 * Runs the form for updating the add-on's licences. It shows the add-on and SAP Business One
 * system identifiers, builds one row per segment of the main add-on, and lets the user load a
 * licence file, import the key of each row, or request new licences. Per-row state lives in
 * callaza_i_alWork, a list of Hashtables; a row's position in the list is its row number minus
 * one, and its INDEX entry names the numbered form items of that row. Picking a file starts an STA
 * thread that opens the dialog, resets the rows and hands the list to the add-on's licence parser,
 * which fills each row's parse result. The row buttons read those results to register a key, and
 * the request button checks the entered dates and passes the same list to CALLAZA_FDLICRX.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;

using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;
using CALLAZA.Base.MainAddOn;

using System.Windows.Forms;
using System.Threading;
using System.Security.Cryptography;
using System.IO;

namespace CALLAZA.QUAMEZO
{
    /// <summary>
    /// Formulár <c>CALLAZA_FDLICX</c> je formulár pre aktualizáciu licencií doplíhku DF.
    /// </summary>
    public partial class CALLAZA_FDLICX : CALLAZA_Form
    {
        // Fields of this class (callaza_i_clsAddOn with this add-on's type).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Set only when the parent object is the menu form. Otherwise it stays null, yet
        /// CALLAZA_m_InitializeFormS reads the segment table through it.
        /// </summary>
        private CALLAZA_MainAddOn callaza_i_clsMainAddOn;
        /// <summary>
        /// One Hashtable per licence row, built by CALLAZA_m_InitializeFormS. The parser updates
        /// the same list in place by reference, the button handlers read it, and it is handed whole
        /// to CALLAZA_FDLICRX.
        /// </summary>
        private ArrayList callaza_i_alWork;
        /// <summary>
        /// Read by CALLAZA_FDLICRX through CALLAZA_p_ParamsForFDLICRX. It is filled only by
        /// CALLAZA_m_LicenceRequest, just before that form is created.
        /// </summary>
        private Hashtable callaza_i_htParamsForFDLICRX;
        /// <summary>
        /// callaza_i_sDFLVer is passed by reference to the licence parser. The other four hold the
        /// localized texts chosen per row for an active or inactive add-on and for a valid or
        /// invalid licence.
        /// </summary>
        private String callaza_i_sDFLVer, callaza_i_sAktivny, callaza_i_sNeaktivny, callaza_i_sPlatny, callaza_i_sNeplatny;

        #region KONŠTRUKTOR A ŠPECIÁLNE PROPERTY (INICIALIZÁCIA VŠETKÝCH LOKÁLNYCH ŠPECIÁLNYCH DÁT)

        /// <summary>
        /// Konštruktor časti "DF Form" doplíhku DF.
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Inštancia triedy <c>CALLAZA_AddOn</c> (resp. ňou odvodenej triedy <c>CALLAZA_MainAddOn</c>) doplíhku DF.</param>
        /// <param name="callaza_a_sFormName">Textový reťazec obsahujúci názov formulára.</param>
        /// <param name="callaza_a_ParentObject">Nadradený objekt (napr. formulár <c>CALLAZA_SAPMENUX</c>).</param>
        public CALLAZA_FDLICX(CALLAZA_AddOn callaza_a_clsAddOn, String callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The resize table starts empty for each new form instance. The first resize event
            // fills it and later events read it.
            this.callaza_i_sFormName = "CALLAZA_FDLICX";
            this.callaza_i_sErrMsg = String.Empty;
            this.callaza_i_htResize = new Hashtable();
            this.callaza_i_htParamsForFDLICRX = new Hashtable();
            this.callaza_i_sDFLVer = "";
            this.callaza_i_alWork = new ArrayList();
            this.callaza_i_sAktivny = "";
            this.callaza_i_sNeaktivny = "";
            this.callaza_i_sPlatny = "";
            this.callaza_i_sNeplatny = "";

            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The parent is matched by its exact full type name, built from the add-on's project
            // namespace. Only on a match is the main add-on taken from the parent's add-on; any
            // other parent, or null, leaves callaza_i_clsMainAddOn null.
            if (callaza_a_ParentObject != null && callaza_a_ParentObject.GetType().FullName == this.callaza_i_clsAddOn.CALLAZA_p_ProjectNamespace + ("CALLAZA_SAPMENUX"))
            {
                CALLAZA_SAPMENUX callaza_l_frmParentSAPMENUX = (CALLAZA_SAPMENUX)callaza_a_ParentObject;
                this.callaza_i_clsMainAddOn = (CALLAZA_MainAddOn)callaza_l_frmParentSAPMENUX.CALLAZA_p_AddOn.CALLAZA_p_MainAddOn;
            }

            // The four status texts are loaded once per form from the language table, by form name
            // and message code. Rows filled later reuse them without further lookups.
            this.callaza_i_sAktivny = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_FDLICX_01");
            this.callaza_i_sNeaktivny = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_FDLICX_02");
            this.callaza_i_sPlatny = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_FDLICX_03");
            this.callaza_i_sNeplatny = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_FDLICX_04");
        }

        /// <summary>
        /// Vráti inštanciu triedy <c>CALLAZA_MainAddOn</c> (resp. odvodeného objektu) doplíhku DF.
        /// </summary>
        public CALLAZA_MainAddOn CALLAZA_p_MainAddOn
        {
            get { return this.callaza_i_clsMainAddOn; }
        }

        /// <summary>
        /// Vráti inštanciu triedy <c>CALLAZA_AddOn</c> doplíhku DF.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Vráti inštanciu triedy <c>CALLAZA_Bussiness</c> doplíhku DF.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Forwards to the add-on's business object on each read; nothing is cached in this
            // form.
            get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Hashtable zo vstupnými údajmi pre formulár <c>CALLAZA_FDLICRX</c>.
        /// </summary>
        public Hashtable CALLAZA_p_ParamsForFDLICRX
        {
            // The same Hashtable instance is returned every time, so a holder of the reference
            // also sees entries added later.
            get { return this.callaza_i_htParamsForFDLICRX; }
        }

        #endregion

        #region INICIALIZAČNÉ, FINALIZAČNÉ PROCEDÚRY FORMULÁRA

        /// <summary>
        /// Udalosť pri načítaní formulára.
        /// </summary>
        /// <seealso href="CALLAZA_FDLICX.htm#CALLAZA_m_FormLoadEvent">CALLAZA Doc API - CALLAZA_m_FormLoadEvent</seealso>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form items are filled and the rows built before the base load handler runs.
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        #endregion

        #region ŠPECIÁLNE SPOLOČNÉ METÓDY POUŽITÉ VO FORMULÁRI (PRÁCA SAP NATÍVNYMI OBJEKTMI)

        /// <summary>
        /// Metóda načíta formulár <c>CALLAZA_FDLICX</c>.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // Any failure is rethrown to the load event. A missing item or a null main add-on
            // therefore stops loading rather than leaving a half-filled form.
            try
            {
                //************************************************************
                // NASTAVENIE PANELA
                //************************************************************
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                //************************************************************
                // NAČÍTANIE HODNÔT Z INŠTANCIE TRIEDY DO EDIT TEXTOV
                //************************************************************
                this.CALLAZA_p_Items["CALLAZA_EAN"].CALLAZA_p_ValueConverted = this.CALLAZA_p_AddOn.CALLAZA_p_AddOnName;
                this.CALLAZA_p_Items["CALLAZA_ECLC"].CALLAZA_p_Value = this.CALLAZA_p_AddOn.CALLAZA_p_CLCReq;
                this.CALLAZA_p_Items["CALLAZA_EVAD"].CALLAZA_p_Value = this.CALLAZA_p_AddOn.CALLAZA_p_AddOnVersion;
                this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_ValueConverted = this.CALLAZA_p_AddOn.CALLAZA_p_CompanyICO;
                // The installation, system and hardware key numbers shown here are the same add-on
                // properties that CALLAZA_m_RegistryLicenceKey puts into the licence hash.
                this.CALLAZA_p_Items["CALLAZA_ECI"].CALLAZA_p_Value = this.CALLAZA_p_AddOn.CALLAZA_p_SBOInstallationNumber;
                this.CALLAZA_p_Items["CALLAZA_ECS"].CALLAZA_p_Value = this.CALLAZA_p_AddOn.CALLAZA_p_SBOSystemNumber;
                this.CALLAZA_p_Items["CALLAZA_EHWK"].CALLAZA_p_Value = this.CALLAZA_p_AddOn.CALLAZA_p_SBOHardwareKeyNumber;

                // Builds callaza_i_alWork and the visible rows. It must run before any button
                // handler, because every handler looks rows up in that list.
                this.CALLAZA_m_InitializeFormS();

                // Pane 1 is shown until a licence file is chosen; CALLAZA_m_ThreadSetFile then
                // switches to pane 2.
                this.CALLAZA_p_SboForm.PaneLevel = 1;
                this.CALLAZA_m_ModeOk();
            }
            catch (Exception callaza_l_e)
            {
                throw callaza_l_e;
            }
        }

        #endregion

        #region METÓDY UDALOSTÍ FORMULÁRA PODĽA POPISU UDALOSTI TRIEDY SBOFORM

        /// <summary>
        /// Udalosť <c>FORM_RESIZE_BeforeActionFALSE</c> formulára.
        /// <br />Reaguje na udalosť, ktorá nastane pri zmene veľkosti aktivného formulára, keď pomocou formulárov a menu Windows mení okno.
        /// Táto metóda sa vykoná pred vykonaním akcie.
        /// </summary>
        /// <param name="pVal">Inštancia triedy <c>ItemEvent</c> informácií o udalosti na danom formulári.</param>
        /// <param name="BubbleEvent">Logická hodnota zakazujúca vykonanie udalosti na natívnej strane systému.</param>
        /// <seealso href="CALLAZA_FDLICX.htm#CALLAZA_m_FORM_RESIZE_BeforeActionFALSE">CALLAZA Doc API - CALLAZA_m_FORM_RESIZE_BeforeActionFALSE</seealso>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            try
            {
                // The first resize event only records the original positions. Every later one lays
                // the form out from those recorded values.
                if (this.callaza_i_bResize)
                {
                    // Centres R03 in the client area using integer division: with ClientWidth 600
                    // and a width of 400, the left edge becomes 600 / 2 - 400 / 2 = 100.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R03").Left = this.CALLAZA_p_SboForm.ClientWidth / 2 - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R03").Width / 2;
                    // Stretches R03 down to one pixel below the bottom of LS6L2. With LS6L2 at top
                    // 300 and height 14 and R03 at top 20, the height is 300 + 14 + 1 - 20 = 295.
                    // LS6L2 is moved further down in this branch, so this step uses its position
                    // from before this event's changes.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R03").Height = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS6L2").Top + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS6L2").Height + 1 -
                        this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R03").Top;

                    // Left and width of these items are restored to the recorded values, so they
                    // keep their original place whatever the window size.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R02").Left = (int)this.callaza_i_htResize["CALLAZA_R02_L"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R02").Width = (int)this.callaza_i_htResize["CALLAZA_R02_W"];

                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_L2").Left = (int)this.callaza_i_htResize["CALLAZA_L2_L"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_L2").Width = (int)this.callaza_i_htResize["CALLAZA_L2_W"];

                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LCI").Left = (int)this.callaza_i_htResize["CALLAZA_LCI_L"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LCI").Width = (int)this.callaza_i_htResize["CALLAZA_LCI_W"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ECI").Left = (int)this.callaza_i_htResize["CALLAZA_ECI_L"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ECI").Width = (int)this.callaza_i_htResize["CALLAZA_ECI_W"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LCS").Left = (int)this.callaza_i_htResize["CALLAZA_LCS_L"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LCS").Width = (int)this.callaza_i_htResize["CALLAZA_LCS_W"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ECS").Left = (int)this.callaza_i_htResize["CALLAZA_ECS_L"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ECS").Width = (int)this.callaza_i_htResize["CALLAZA_ECS_W"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LHWK").Left = (int)this.callaza_i_htResize["CALLAZA_LHWK_L"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LHWK").Width = (int)this.callaza_i_htResize["CALLAZA_LHWK_W"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EHWK").Left = (int)this.callaza_i_htResize["CALLAZA_EHWK_L"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EHWK").Width = (int)this.callaza_i_htResize["CALLAZA_EHWK_W"];

                    // ELF is widened to end exactly where BLF starts: ELF at left 100 and BLF at
                    // left 400 gives a width of 300.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ELF").Width = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BLF").Left - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ELF").Left;

                    // Every item in rows 3 and 4 takes its top from the values recorded for row
                    // 3's labels, so both rows sit on the same three lines.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS3N").Top = (int)this.callaza_i_htResize["CALLAZA_LS3N_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES3N").Top = (int)this.callaza_i_htResize["CALLAZA_LS3N_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES3A").Top = (int)this.callaza_i_htResize["CALLAZA_LS3N_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS3L1").Top = (int)this.callaza_i_htResize["CALLAZA_LS3L1_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES3L11").Top = (int)this.callaza_i_htResize["CALLAZA_LS3L1_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES3L12").Top = (int)this.callaza_i_htResize["CALLAZA_LS3L1_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES3P").Top = (int)this.callaza_i_htResize["CALLAZA_LS3L1_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS3L2").Top = (int)this.callaza_i_htResize["CALLAZA_LS3L2_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES3L21").Top = (int)this.callaza_i_htResize["CALLAZA_LS3L2_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES3L22").Top = (int)this.callaza_i_htResize["CALLAZA_LS3L2_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_OS3R").Top = (int)this.callaza_i_htResize["CALLAZA_LS3L2_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BS3I").Top = (int)this.callaza_i_htResize["CALLAZA_LS3L2_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS4N").Top = (int)this.callaza_i_htResize["CALLAZA_LS3N_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES4N").Top = (int)this.callaza_i_htResize["CALLAZA_LS3N_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES4A").Top = (int)this.callaza_i_htResize["CALLAZA_LS3N_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS4L1").Top = (int)this.callaza_i_htResize["CALLAZA_LS3L1_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES4L11").Top = (int)this.callaza_i_htResize["CALLAZA_LS3L1_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES4L12").Top = (int)this.callaza_i_htResize["CALLAZA_LS3L1_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES4P").Top = (int)this.callaza_i_htResize["CALLAZA_LS3L1_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS4L2").Top = (int)this.callaza_i_htResize["CALLAZA_LS3L2_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES4L21").Top = (int)this.callaza_i_htResize["CALLAZA_LS3L2_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES4L22").Top = (int)this.callaza_i_htResize["CALLAZA_LS3L2_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_OS4R").Top = (int)this.callaza_i_htResize["CALLAZA_LS3L2_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BS4I").Top = (int)this.callaza_i_htResize["CALLAZA_LS3L2_T"];

                    // Rows 5 and 6 share the tops recorded for row 5 in the same way.
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS5N").Top = (int)this.callaza_i_htResize["CALLAZA_LS5N_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES5N").Top = (int)this.callaza_i_htResize["CALLAZA_LS5N_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES5A").Top = (int)this.callaza_i_htResize["CALLAZA_LS5N_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS5L1").Top = (int)this.callaza_i_htResize["CALLAZA_LS5L1_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES5L11").Top = (int)this.callaza_i_htResize["CALLAZA_LS5L1_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES5L12").Top = (int)this.callaza_i_htResize["CALLAZA_LS5L1_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES5P").Top = (int)this.callaza_i_htResize["CALLAZA_LS5L1_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS5L2").Top = (int)this.callaza_i_htResize["CALLAZA_LS5L2_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES5L21").Top = (int)this.callaza_i_htResize["CALLAZA_LS5L2_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES5L22").Top = (int)this.callaza_i_htResize["CALLAZA_LS5L2_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_OS5R").Top = (int)this.callaza_i_htResize["CALLAZA_LS5L2_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BS5I").Top = (int)this.callaza_i_htResize["CALLAZA_LS5L2_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS6N").Top = (int)this.callaza_i_htResize["CALLAZA_LS5N_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6N").Top = (int)this.callaza_i_htResize["CALLAZA_LS5N_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6A").Top = (int)this.callaza_i_htResize["CALLAZA_LS5N_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS6L1").Top = (int)this.callaza_i_htResize["CALLAZA_LS5L1_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6L11").Top = (int)this.callaza_i_htResize["CALLAZA_LS5L1_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6L12").Top = (int)this.callaza_i_htResize["CALLAZA_LS5L1_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6P").Top = (int)this.callaza_i_htResize["CALLAZA_LS5L1_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS6L2").Top = (int)this.callaza_i_htResize["CALLAZA_LS5L2_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6L21").Top = (int)this.callaza_i_htResize["CALLAZA_LS5L2_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6L22").Top = (int)this.callaza_i_htResize["CALLAZA_LS5L2_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_OS6R").Top = (int)this.callaza_i_htResize["CALLAZA_LS5L2_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BS6I").Top = (int)this.callaza_i_htResize["CALLAZA_LS5L2_T"];
                }
                else
                {
                    // Hashtable.Add throws on a duplicate key. This branch runs only while
                    // callaza_i_bResize is false, and that flag is set at the end of the branch,
                    // so the keys are added once.
                    this.callaza_i_htResize.Add("CALLAZA_R02_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R02").Left);
                    this.callaza_i_htResize.Add("CALLAZA_R02_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R02").Width);
                    this.callaza_i_htResize.Add("CALLAZA_L2_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_L2").Left);
                    this.callaza_i_htResize.Add("CALLAZA_L2_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_L2").Width);
                    this.callaza_i_htResize.Add("CALLAZA_LCI_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LCI").Left);
                    this.callaza_i_htResize.Add("CALLAZA_LCI_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LCI").Width);
                    this.callaza_i_htResize.Add("CALLAZA_ECI_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ECI").Left);
                    this.callaza_i_htResize.Add("CALLAZA_ECI_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ECI").Width);
                    this.callaza_i_htResize.Add("CALLAZA_LCS_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LCS").Left);
                    this.callaza_i_htResize.Add("CALLAZA_LCS_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LCS").Width);
                    this.callaza_i_htResize.Add("CALLAZA_ECS_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ECS").Left);
                    this.callaza_i_htResize.Add("CALLAZA_ECS_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ECS").Width);
                    this.callaza_i_htResize.Add("CALLAZA_LHWK_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LHWK").Left);
                    this.callaza_i_htResize.Add("CALLAZA_LHWK_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LHWK").Width);
                    this.callaza_i_htResize.Add("CALLAZA_EHWK_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EHWK").Left);
                    this.callaza_i_htResize.Add("CALLAZA_EHWK_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EHWK").Width);

                    // Only the tops of the row 3 and row 5 labels are recorded; rows 4 and 6 reuse
                    // them when the layout is applied.
                    this.callaza_i_htResize.Add("CALLAZA_LS3N_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS3N").Top);
                    this.callaza_i_htResize.Add("CALLAZA_LS3L1_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS3L1").Top);
                    this.callaza_i_htResize.Add("CALLAZA_LS3L2_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS3L2").Top);
                    this.callaza_i_htResize.Add("CALLAZA_LS5N_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS5N").Top);
                    this.callaza_i_htResize.Add("CALLAZA_LS5L1_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS5L1").Top);
                    this.callaza_i_htResize.Add("CALLAZA_LS5L2_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS5L2").Top);

                    this.callaza_i_bResize = true;
                }
            }
            catch { }

            // Errors above are swallowed, so the base resize handling runs whether or not the
            // layout step succeeded.
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalosť <c>GOT_FOCUS_BeforeActionFALSE</c> formulára.
        /// <br />Reaguje na udalosť, ktorá nastane, keď sa na danom formulári si niektorý objekt formulára stane aktívny (klik na objekt alebo postupné prechádzanie objektov pomocou TAB-u).
        /// Táto metóda sa vykoná pred vykonaním akcie.
        /// </summary>
        /// <param name="pVal">Inštancia triedy <c>ItemEvent</c> informácií o udalosti na danom formulári.</param>
        /// <param name="BubbleEvent">Logická hodnota zakazujúca vykonanie udalosti na natívnej strane systému.</param>
        /// <seealso href="CALLAZA_FDLICX.htm#CALLAZA_m_GOT_FOCUS_BeforeActionFALSE">CALLAZA Doc API - CALLAZA_m_GOT_FOCUS_BeforeActionFALSE</seealso>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            try
            {
                // Items whose id contains "CALLAZA_M" are not recorded as the focused item. A
                // lookup of an id missing from CALLAZA_p_Items falls to the empty catch.
                if (this.CALLAZA_p_Items.Count > 0 && pVal.ItemUID.IndexOf("CALLAZA_M") < 0)
                {
                    //************************************************************
                    // Get the actual focused item
                    //************************************************************
                    this.CALLAZA_p_FocusedItem = (CALLAZA.Base.Form.CALLAZA_Item)this.CALLAZA_p_Items[pVal.ItemUID];
                }
            }
            catch { }

            // The base handler runs in every case, including when the item lookup failed.
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalosť <c>ITEM_PRESSED_BeforeActionTRUE</c> objektu formulára.
        /// <br />Reaguje na udalosť, ktorá nastane, keď je daný objekt formulára aktívny (obyčajný klik na objekt).
        /// Táto metóda sa vykoná pred vykonaním akcie.
        /// </summary>
        /// <param name="pVal">Inštancia triedy <c>ItemEvent</c> informácií o udalosti na danom formulári.</param>
        /// <param name="BubbleEvent">Logická hodnota zakazujúca vykonanie udalosti na natívnej strane systému.</param>
        /// <seealso href="CALLAZA_FDLICX.htm#CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE">CALLAZA Doc API - CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE</seealso>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            // The press goes through unless a check below cancels it. The base handler is called
            // only while BubbleEvent is still true.
            BubbleEvent = true;

            try
            {
                String callaza_l_sIndex = "";
                // The pressed item's id selects the action. Ids not listed here reach the base
                // handler unchanged.
                switch (pVal.ItemUID)
                {
                    //***************
                    // PŘEVZÍT A UŽÍVAT
                    //***************
                    case "CALLAZA_OS1R":
                    case "CALLAZA_OS2R":
                    case "CALLAZA_OS3R":
                    case "CALLAZA_OS4R":
                    case "CALLAZA_OS5R":
                    case "CALLAZA_OS6R":
                        // The row number is the eleventh character of the item id: "CALLAZA_OS3R"
                        // gives "3". This only holds while ids keep the "CALLAZA_" prefix and a
                        // single-digit row, so at most nine rows can be addressed this way.
                        callaza_l_sIndex = pVal.ItemUID.Substring(10, 1);
                        // When the box reads as checked, the row must have OK true, copied from
                        // CALLAZA_p_AddOnAllOK when the rows were built; otherwise the press is
                        // cancelled with a message. A row id with no entry in callaza_i_alWork,
                        // such as row 5 when only three segments exist, matches nothing and the
                        // press goes through.
                        if (this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked)
                        {
                            foreach (Hashtable callaza_l_htWork in callaza_i_alWork)
                            {
                                if (callaza_l_htWork["INDEX"].ToString() == callaza_l_sIndex)
                                {
                                    // The search stops at the first row with this INDEX; each row
                                    // number occurs once in the list.
                                    if ((Boolean)callaza_l_htWork["OK"])
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        BubbleEvent = false;
                                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_02");
                                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, ("OK"), "", "");
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // When the box reads as unchecked, the row's requested date fields are
                            // emptied.
                            this.CALLAZA_p_Items["CALLAZA_ES" + callaza_l_sIndex + "L21"].CALLAZA_p_ValueConverted = "";
                            this.CALLAZA_p_Items["CALLAZA_ES" + callaza_l_sIndex + "L22"].CALLAZA_p_ValueConverted = "";
                        }
                        break;

                    case "CALLAZA_BS1I":
                    case "CALLAZA_BS2I":
                    case "CALLAZA_BS3I":
                    case "CALLAZA_BS4I":
                    case "CALLAZA_BS5I":
                    case "CALLAZA_BS6I":
                        // The same eleventh-character rule as for the check boxes: "CALLAZA_BS5I"
                        // gives row "5".
                        callaza_l_sIndex = pVal.ItemUID.Substring(10, 1);
                        foreach (Hashtable callaza_l_htWork in callaza_i_alWork)
                        {
                            if (callaza_l_htWork["INDEX"].ToString() == callaza_l_sIndex)
                            {
                                // Valid is the parse result set by the licence parser. It is a
                                // different key from VALID, which holds the add-on's licence state
                                // at form load.
                                if ((Boolean)callaza_l_htWork["Valid"])
                                {
                                    // The row string is turned back into the 1-based row number
                                    // that CALLAZA_m_RegistryLicenceKey uses to index
                                    // callaza_i_alWork.
                                    this.CALLAZA_m_RegistryLicenceKey(this.CALLAZA_m_ParseInt(callaza_l_sIndex));
                                    break;
                                }
                                else
                                {
                                    // An invalid row that was parsed shows the parser's own
                                    // ErrMsg. A row still marked Parsed false shows a general
                                    // message instead. Both cancel the press.
                                    if ((Boolean)callaza_l_htWork["Parsed"])
                                    {
                                        BubbleEvent = false;
                                        this.callaza_i_sErrMsg = callaza_l_htWork["ErrMsg"].ToString();
                                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, ("OK"), "", "");
                                        break;
                                    }
                                    else
                                    {
                                        BubbleEvent = false;
                                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_03");
                                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, ("OK"), "", "");
                                        break;
                                    }
                                }
                            }
                        }
                        break;

                    //***************
                    // VYBRAT
                    //***************
                    case "CALLAZA_BLF":
                        // The file dialog runs on its own thread, so this handler returns at once
                        // and the press is not cancelled.
                        this.CALLAZA_m_SetFile();
                        break;

                    //***************
                    // ZAŽADAT
                    //***************
                    case "CALLAZA_BLR":
                        // A licence request needs the company ID. With an empty one, the press is
                        // cancelled and a message is shown.
                        if (this.callaza_i_clsAddOn.CALLAZA_p_CompanyICO != "")
                        {
                            this.CALLAZA_m_LicenceRequest();
                        }
                        else
                        {
                            BubbleEvent = false;
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "OK", "", "");
                        }
                        break;
                }
            }
            catch { }

            // Exceptions inside the switch are swallowed, and BubbleEvent keeps whatever value it
            // had when the exception occurred.
            if (BubbleEvent)
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Udalosť <c>FORM_CLOSE_BeforeActionTRUE</c> formulára.
        /// <br />Reaguje na udalosť, ktorá nastane pri každom zatvorení formulára. Toto zahŕňa normálne zatvorenie formulára tlačidlami na formulári alebo aplikáciou a abnormálne zatvorenie formulára ukončením aplikácie.
        /// Táto metóda sa vykoná pred vykonaním akcie.
        /// </summary>
        /// <param name="pVal">Inštancia triedy <c>ItemEvent</c> informácií o udalosti na danom formulári.</param>
        /// <param name="BubbleEvent">Logická hodnota zakazujúca vykonanie udalosti na natívnej strane systému.</param>
        /// <seealso href="CALLAZA_FDLICX.htm#CALLAZA_m_FORM_CLOSE_BeforeActionTRUE">CALLAZA Doc API - CALLAZA_m_FORM_CLOSE_BeforeActionTRUE</seealso>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                // Closing is refused while the file-dialog thread runs. That thread clears the
                // flag in its finally block, so closing works again once the dialog and file
                // processing end.
                if (this.callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch { }

            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Uvedenie formulára do stavov uvedených v parametroch.
        /// </summary>
        private void CALLAZA_m_InitializeFormS()
        {
            //******************************
            // INICIALIZÁCIA TABUĽKY
            //******************************
            String callaza_l_sName = String.Empty;
            // Rows are numbered from 1 in the enumeration order of the segment table, and that
            // number is built into each row's item ids (ES1N, OS1R, BS1I and so on). The event
            // handlers in this form handle rows 1 to 6.
            Int32 callaza_l_iIndex = 0;
            CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_l_clsAddOn;
            // With no segments, the list stays empty and no row is filled or enabled.
            if (this.CALLAZA_p_MainAddOn.CALLAZA_p_Segments.Count > 0)
            {
                foreach (KeyValuePair<String, List<CALLAZA.Base.MainAddOn.CALLAZA_Segment>> callaza_l_kvpSegment in this.CALLAZA_p_MainAddOn.CALLAZA_p_Segments)
                {
                    callaza_l_iIndex += 1;
                    // Only the first segment of each entry supplies the add-on shown in the row.
                    callaza_l_clsAddOn = callaza_l_kvpSegment.Value[0].CALLAZA_p_Class;
                    callaza_l_sName = callaza_l_clsAddOn.CALLAZA_p_AddOnName;
                    String callaza_l_sActive = "";
                    String callaza_l_sValid = "";
                    callaza_l_sActive = callaza_l_clsAddOn.CALLAZA_p_AddOnActive ? this.callaza_i_sAktivny : this.callaza_i_sNeaktivny;
                    callaza_l_sValid = callaza_l_clsAddOn.CALLAZA_p_LicenceValid ? this.callaza_i_sPlatny : this.callaza_i_sNeplatny;

                    // Name, current licence dates and the two status texts go to the fields ending
                    // N, L11, L12, A and P of row n.
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ES" + callaza_l_iIndex.ToString() + "N", callaza_l_sName);
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ES" + callaza_l_iIndex.ToString() + "L11", callaza_l_clsAddOn.CALLAZA_p_DFLicenceFrom);
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ES" + callaza_l_iIndex.ToString() + "L12", callaza_l_clsAddOn.CALLAZA_p_DFLicenceTo);
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ES" + callaza_l_iIndex.ToString() + "A", callaza_l_sActive);
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ES" + callaza_l_iIndex.ToString() + "P", callaza_l_sValid);

                    // Only rows backed by a segment get their new-date fields and check box
                    // enabled. Items of unused rows keep the state set in the form definition.
                    this.CALLAZA_p_Items["CALLAZA_ES" + callaza_l_iIndex.ToString() + "L21"].CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items["CALLAZA_ES" + callaza_l_iIndex.ToString() + "L22"].CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items["CALLAZA_OS" + callaza_l_iIndex.ToString() + "R"].CALLAZA_p_SboItem.Enabled = true;

                    // Each row keeps its add-on object under CLASS, so later steps act on that
                    // add-on directly.
                    Hashtable callaza_l_htTemp = new Hashtable();
                    callaza_l_htTemp.Add("INDEX", callaza_l_iIndex.ToString());
                    callaza_l_htTemp.Add("ACOD", callaza_l_clsAddOn.CALLAZA_p_AddOnCode);
                    callaza_l_htTemp.Add("ANAM", callaza_l_clsAddOn.CALLAZA_p_AddOnName);
                    callaza_l_htTemp.Add("AVER", callaza_l_clsAddOn.CALLAZA_p_AddOnVersion);
                    // OK gates the check box and the licence request. VALID records the licence
                    // state at load and is separate from the parser's Valid key.
                    callaza_l_htTemp.Add("OK", (Boolean)callaza_l_clsAddOn.CALLAZA_p_AddOnAllOK);
                    callaza_l_htTemp.Add("VALID", (Boolean)callaza_l_clsAddOn.CALLAZA_p_LicenceValid);
                    callaza_l_htTemp.Add("CLASS", callaza_l_clsAddOn);
                    // MODULS, LIC, FDLICX and the CALLAZA_E and CALLAZA_H entries start empty. The
                    // code here only initialises them, and they reach CALLAZA_FDLICRX with the
                    // list.
                    callaza_l_htTemp.Add("MODULS", (DataRow[])null);
                    // TESTOK, DATE1 and DATE2 are overwritten by CALLAZA_m_LicenceRequest for
                    // every row with OK true.
                    callaza_l_htTemp.Add("TESTOK", false);
                    callaza_l_htTemp.Add("DATE1", "");
                    callaza_l_htTemp.Add("DATE2", "");
                    callaza_l_htTemp.Add("LIC", "N");
                    callaza_l_htTemp.Add("FDLICX", false);

                    callaza_l_htTemp.Add("CALLAZA_EPARN", "");
                    callaza_l_htTemp.Add("CALLAZA_ETELF", "");
                    callaza_l_htTemp.Add("CALLAZA_EODO", "");
                    callaza_l_htTemp.Add("CALLAZA_ETELO", "");
                    callaza_l_htTemp.Add("CALLAZA_EEMO", "");
                    callaza_l_htTemp.Add("CALLAZA_EEMP", "");
                    callaza_l_htTemp.Add("CALLAZA_HSMYN", "");
                    callaza_l_htTemp.Add("CALLAZA_ESMHO", "");
                    callaza_l_htTemp.Add("CALLAZA_ESMPO", "");
                    callaza_l_htTemp.Add("CALLAZA_HSMSS", "");
                    callaza_l_htTemp.Add("CALLAZA_HSMDC", "");
                    callaza_l_htTemp.Add("CALLAZA_ESMUS", "");
                    callaza_l_htTemp.Add("CALLAZA_ESMPA", "");
                    callaza_l_htTemp.Add("CALLAZA_ESMDO", "");
                    callaza_l_htTemp.Add("CALLAZA_EOD", "");

                    // These entries are reset before each licence file is parsed and are filled by
                    // CALLAZA_m_ParseLicenceDFL, which receives this list by reference.
                    callaza_l_htTemp.Add("ESMPA", "");
                    callaza_l_htTemp.Add("Parsed", false);
                    callaza_l_htTemp.Add("ClientID", "");
                    callaza_l_htTemp.Add("LStart", "");
                    callaza_l_htTemp.Add("LStop", "");
                    callaza_l_htTemp.Add("LKey", "");
                    // Modul starts as null but is read as DataRow[] when a key is registered.
                    // Casting null succeeds, so a row without module data reaches module
                    // registration as null.
                    callaza_l_htTemp.Add("Modul", (DataRow)null);
                    callaza_l_htTemp.Add("ErrMsg", "");
                    callaza_l_htTemp.Add("Valid", false);
                    // Rows are appended, never replaced. The list position therefore equals the
                    // row number minus one, which CALLAZA_m_RegistryLicenceKey relies on.
                    this.callaza_i_alWork.Add(callaza_l_htTemp);
                }
            }
        }

        /// <summary>
        /// Metóda vyvolá dialóg pre načítanie externého súboru.
        /// </summary>
        private void CALLAZA_m_SetFile()
        {
            try
            {
                // The thread is set to STA before it starts, the apartment state that Windows
                // Forms dialogs require.
                Thread callaza_l_thrSetFile = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSetFile));
                callaza_l_thrSetFile.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_l_thrSetFile.Start();
            }
            catch (Exception callaza_l_e)
            {
                // Only creating or starting the thread can fail here. Errors inside the dialog
                // thread are handled in that thread.
                throw callaza_l_e;
            }
        }

        /// <summary>
        /// Metóda vyvolá dialóg pre načítanie externého súboru.
        /// </summary>
        private void CALLAZA_m_ThreadSetFile()
        {
            try
            {
                // Set before the dialog opens, so FORM_CLOSE is refused for the whole time the
                // thread runs.
                this.callaza_i_bThread = true;
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ThreadSetFile_01");
                // The localized dialog text and the "DFL" argument go to the add-on's dialog
                // helper, which starts at the add-on's start-up path.
                String callaza_l_sName = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnStartUpPath, this.callaza_i_sErrMsg, "DFL");
                // An empty result means no file was chosen, and nothing on the form changes.
                if (callaza_l_sName != "")
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SendKeys("{END}");
                    // A path that does not point to an existing file is ignored without a message.
                    if (File.Exists(callaza_l_sName))
                    {
                        this.CALLAZA_p_SboForm.PaneLevel = 2;

                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ELF", callaza_l_sName);

                        // From here on, every row's new-date fields are emptied and disabled and
                        // the request button is disabled. The code here does not enable them
                        // again.
                        for (Int32 callaza_l_iIndex = 1; callaza_l_iIndex <= (Int32)this.callaza_i_alWork.Count; callaza_l_iIndex++)
                        {
                            this.CALLAZA_p_Items["CALLAZA_ES" + (callaza_l_iIndex).ToString() + "L21"].CALLAZA_p_ValueConverted = "";
                            this.CALLAZA_p_Items["CALLAZA_ES" + (callaza_l_iIndex).ToString() + "L22"].CALLAZA_p_ValueConverted = "";
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_ES" + (callaza_l_iIndex).ToString() + "L21", false);
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_ES" + (callaza_l_iIndex).ToString() + "L22", false);
                        }

                        this.CALLAZA_p_Items["CALLAZA_BLR"].CALLAZA_p_SboItem.Enabled = false;

                        this.CALLAZA_m_ProcessLicenceFile();
                    }
                }
            }
            catch (Exception callaza_l_e)
            {
                // Errors are shown in a message box. The finally block still clears the thread
                // flag so the form can be closed.
                this.CALLAZA_p_SboApplication.MessageBox(callaza_l_e.Message, 1, "", "", "");
            }
            finally
            {
                this.callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Metóda načíta externý súbor a spracuje ho vo formátku.
        /// </summary>
        private void CALLAZA_m_ProcessLicenceFile()
        {
            try
            {
                // Results from an earlier file are cleared first, so a row the new file does not
                // cover ends with Parsed false and Valid false.
                foreach (Hashtable callaza_l_htWork in this.callaza_i_alWork)
                {
                    callaza_l_htWork["Parsed"] = false;
                    callaza_l_htWork["ClientID"] = "";
                    callaza_l_htWork["LStart"] = "";
                    callaza_l_htWork["LStop"] = "";
                    callaza_l_htWork["LKey"] = "";
                    callaza_l_htWork["Modul"] = (DataRow)null;
                    callaza_l_htWork["ErrMsg"] = "";
                    callaza_l_htWork["Valid"] = false;
                }
                // The add-on's SBO licence data is read again before the file is parsed.
                this.CALLAZA_p_AddOn.CALLAZA_m_GetSboLicence(false, true);
                // The parser reads the path from ELF and fills the rows of callaza_i_alWork in
                // place. The file version it reads goes back through callaza_i_sDFLVer.
                if (this.CALLAZA_p_AddOn.CALLAZA_m_ParseLicenceDFL(this.CALLAZA_p_Items["CALLAZA_ELF"].CALLAZA_p_Value, this.CALLAZA_p_SboForm, ref this.callaza_i_sDFLVer, ref this.callaza_i_alWork))
                {
                    // On success every row's import button is enabled, including rows that failed;
                    // pressing one of those shows the row's message instead of registering.
                    for (Int32 callaza_l_iIndex = 1; callaza_l_iIndex <= (Int32)this.callaza_i_alWork.Count; callaza_l_iIndex++)
                    {
                        this.CALLAZA_p_Items["CALLAZA_BS" + (callaza_l_iIndex).ToString() + "I"].CALLAZA_p_SboItem.Enabled = true;
                    }
                }
            }
            catch (Exception callaza_l_e)
            {
                // Parser errors end in a message box, and the import buttons are left as they
                // were.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_e.Message, 1, "OK", "", "");
            }
        }

        /// <summary>
        /// Metóda vypíše data na systémovú tabuľku pre nový sériový kľúč zo súboru <c>DFL</c> o licenciách doplíhku DF.
        /// </summary>
        /// <param name="callaza_a_iIndex">Index riadku v Hashtable v ArrayList pri práci s licenciami.</param>
        private void CALLAZA_m_RegistryLicenceKey(Int32 callaza_a_iIndex)
        {
            try
            {
                // callaza_a_iIndex is 1-based: row 3 reads list position 2.
                Hashtable callaza_l_htWork = (Hashtable)this.callaza_i_alWork[callaza_a_iIndex - 1];
                CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_l_clsSegment = (CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_l_htWork["CLASS"];

                // The current licence is backed up before any licence property is overwritten.
                callaza_l_clsSegment.CALLAZA_p_Bussiness.CALLAZA_m_BackupOldLicence();

                // Dates and client ID come from the parse result. The add-on code is the segment's
                // own, not a value taken from the file.
                callaza_l_clsSegment.CALLAZA_p_DFLicenceFrom = callaza_l_htWork["LStart"].ToString();
                callaza_l_clsSegment.CALLAZA_p_DFLicenceTo = callaza_l_htWork["LStop"].ToString();
                callaza_l_clsSegment.CALLAZA_p_DFLicenceACOD = callaza_l_clsSegment.CALLAZA_p_AddOnCode;
                callaza_l_clsSegment.CALLAZA_p_DFLicenceICO = callaza_l_htWork["ClientID"].ToString();

                // The hash key is the first character of the add-on code, then the add-on name,
                // then the second character, as ASCII; code "XY" with name "Demo" gives the bytes
                // of "XDemoY". A code shorter than two characters makes Substring throw, which
                // ends in the message box below.
                Byte[] callaza_l_baKeyHash = System.Text.Encoding.ASCII.GetBytes(callaza_l_clsSegment.CALLAZA_p_AddOnCode.Substring(0, 1) + callaza_l_clsSegment.CALLAZA_p_AddOnName + callaza_l_clsSegment.CALLAZA_p_AddOnCode.Substring(1, 1));
                // The hashed text joins, without separators and in this order, the licence dates,
                // the installation, system and hardware key numbers, the add-on code and the
                // client ID.
                String callaza_l_sTextForHash = callaza_l_clsSegment.CALLAZA_p_DFLicenceFrom + callaza_l_clsSegment.CALLAZA_p_DFLicenceTo +
                    callaza_l_clsSegment.CALLAZA_p_SBOInstallationNumber + callaza_l_clsSegment.CALLAZA_p_SBOSystemNumber + callaza_l_clsSegment.CALLAZA_p_SBOHardwareKeyNumber +
                    callaza_l_clsSegment.CALLAZA_p_DFLicenceACOD + callaza_l_clsSegment.CALLAZA_p_DFLicenceICO;
                String callaza_l_sHash = new CALLAZA.Base.Hash.CALLAZA_Hashing(callaza_l_baKeyHash, System.Text.Encoding.ASCII).CALLAZA_m_ComputeHash(callaza_l_sTextForHash);

                // The hash is written before verification, and CALLAZA_m_VerifyLicences then
                // decides which branch runs.
                callaza_l_clsSegment.CALLAZA_m_RegistryLicenceKeyDB2(callaza_l_sHash);

                if (callaza_l_clsSegment.CALLAZA_m_VerifyLicences())
                {
                    // On success the key and the file's modules are registered and
                    // CALLAZA_m_UseDemoSettingF is called. On failure, CALLAZA_m_UseDemoSettingT
                    // is called instead.
                    callaza_l_clsSegment.CALLAZA_m_RegistryLicenceKeyDB();
                    String callaza_l_sMsg = this.CALLAZA_m_RegistryModuls(callaza_l_clsSegment, (DataRow[])callaza_l_htWork["Modul"]);
                    callaza_l_clsSegment.CALLAZA_m_UseDemoSettingF();
                    // The row's requested dates become its current dates, the request fields are
                    // emptied and the status shows the valid text.
                    this.CALLAZA_p_Items["CALLAZA_ES" + (callaza_a_iIndex).ToString() + "L11"].CALLAZA_p_ValueConverted = this.CALLAZA_p_Items["CALLAZA_ES" + (callaza_a_iIndex).ToString() + "L21"].CALLAZA_p_ValueConverted;
                    this.CALLAZA_p_Items["CALLAZA_ES" + (callaza_a_iIndex).ToString() + "L12"].CALLAZA_p_ValueConverted = this.CALLAZA_p_Items["CALLAZA_ES" + (callaza_a_iIndex).ToString() + "L22"].CALLAZA_p_ValueConverted;
                    this.CALLAZA_p_Items["CALLAZA_ES" + (callaza_a_iIndex).ToString() + "L21"].CALLAZA_p_ValueConverted = "";
                    this.CALLAZA_p_Items["CALLAZA_ES" + (callaza_a_iIndex).ToString() + "L22"].CALLAZA_p_ValueConverted = "";
                    this.CALLAZA_p_Items["CALLAZA_ES" + (callaza_a_iIndex).ToString() + "P"].CALLAZA_p_ValueConverted = this.callaza_i_sPlatny;

                    // Disabling the import button keeps the same row from being registered a
                    // second time from the loaded file.
                    this.CALLAZA_p_Items["CALLAZA_BS" + (callaza_a_iIndex).ToString() + "I"].CALLAZA_p_SboItem.Enabled = false;

                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_RegistryLicenceKey_01");
                    this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    // The module message is shown only when modules were registered; an empty
                    // string means none were.
                    if (callaza_l_sMsg != "")
                    {
                        this.CALLAZA_p_SboApplication.MessageBox(callaza_l_sMsg, 1, "", "", "");
                    }
                }
                else
                {
                    callaza_l_clsSegment.CALLAZA_m_UseDemoSettingT();
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_RegistryLicenceKey_02");
                    this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }
                // The add-on's menu is refreshed after both success and failure, but not when an
                // exception ends the method early.
                callaza_l_clsSegment.CALLAZA_m_RefreshMenu();
            }
            catch (Exception callaza_l_e)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_e.Message, 1, "OK", "", "");
            }
        }

        /// <summary>
        /// Metóda pre doplnok DF vypíše data o moduloch na systémovú tabuľku z parametra <c>callaza_a_drcLicM</c> o licenciách.
        /// </summary>
        /// <param name="callaza_a_clsSegment">Objekt <c>CALLAZA_AddOn</c> alebo odvodený z doplnku DF.</param>
        /// <param name="callaza_a_drcLicM">Pole DataRow s dátami o moduloch doplnku DF v licenčnom súbore.</param>
        /// <returns>Vracia reťazec so správou o zaregistrovaných moduloch doplnku DF, alebo prázdny reťazec.</returns>
        private String CALLAZA_m_RegistryModuls(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsSegment, DataRow[] callaza_a_drcLicM)
        {
            // Stays empty when the array is null or has no rows, so the caller skips the second
            // message.
            String callaza_l_sErrMsg = "";
            try
            {
                if (callaza_a_drcLicM != null && callaza_a_drcLicM.Length > 0)
                {
                    // One list is cleared and refilled for each row, so the business object
                    // receives the same instance every time, holding code, subcode and reg.
                    ArrayList callaza_l_alVals = new ArrayList();
                    foreach (DataRow callaza_l_drLicM in callaza_a_drcLicM)
                    {
                        callaza_l_alVals.Clear();
                        callaza_l_alVals.Add(callaza_l_drLicM["code"]);
                        callaza_l_alVals.Add(callaza_l_drLicM["subcode"]);
                        callaza_l_alVals.Add(callaza_l_drLicM["reg"]);
                        callaza_a_clsSegment.CALLAZA_p_Bussiness.CALLAZA_m_RegistryModuls(callaza_l_alVals);
                    }
                    callaza_l_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_RegistryModuls_01");
                    // %par1% in the localized text is replaced by a line break.
                    callaza_l_sErrMsg = callaza_l_sErrMsg.Replace("%par1%", "\r\n");
                }
            }
            catch (Exception callaza_l_e)
            {
                // Failures are rethrown to CALLAZA_m_RegistryLicenceKey, which shows them. By then
                // the licence key is already registered.
                throw callaza_l_e;
            }
            return callaza_l_sErrMsg;
        }

        /// <summary>
        /// Metóda načíta údaje o dátumoch pre zažiadanie o licenciu a spustí formulár <c>CALLAZA_FDLICRX</c>.
        /// </summary>
        private void CALLAZA_m_LicenceRequest()
        {
            try
            {
                Boolean callaza_l_bOK = false;
                Int32 callaza_l_iOK = 0;
                Int32 callaza_l_iTestOK = 0;
                String callaza_l_sIndex = "";
                // Today's date and both requested dates are compared as integers parsed from their
                // strings.
                String callaza_l_sActDate = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                String callaza_l_sDate1 = "";
                String callaza_l_sDate2 = "";

                foreach (Hashtable callaza_l_htWork in this.callaza_i_alWork)
                {
                    // Rows with OK false are skipped entirely and keep their previous TESTOK and
                    // date entries.
                    if ((Boolean)callaza_l_htWork["OK"])
                    {
                        callaza_l_sIndex = callaza_l_htWork["INDEX"].ToString();
                        if (this.CALLAZA_p_Items["CALLAZA_OS" + callaza_l_sIndex + "R"].CALLAZA_p_SboCheckBox.Checked)
                        {
                            callaza_l_iOK++;
                            // Reset for every checked row, so one row's result cannot carry over
                            // to the next.
                            callaza_l_bOK = false;
                            callaza_l_sDate1 = this.CALLAZA_p_Items["CALLAZA_ES" + callaza_l_sIndex + "L21"].CALLAZA_p_ValueConverted;
                            callaza_l_sDate2 = this.CALLAZA_p_Items["CALLAZA_ES" + callaza_l_sIndex + "L22"].CALLAZA_p_ValueConverted;
                            // A checked row passes only when both dates are filled, the end is not
                            // before the start, and the end lies after today. With start 5, end 9
                            // and today 7 the row passes; with end 6 it fails, because 6 is not
                            // greater than 7.
                            if (callaza_l_sDate1 != "" && callaza_l_sDate2 != "" && (Int32)this.CALLAZA_m_ParseInt(callaza_l_sDate2) >= (Int32)this.CALLAZA_m_ParseInt(callaza_l_sDate1) && (Int32)this.CALLAZA_m_ParseInt(callaza_l_sDate2) > (Int32)this.CALLAZA_m_ParseInt(callaza_l_sActDate))
                            {
                                callaza_l_bOK = true;
                            }
                            if (callaza_l_bOK)
                            {
                                callaza_l_htWork["TESTOK"] = true;
                                callaza_l_htWork["DATE1"] = callaza_l_sDate1;
                                callaza_l_htWork["DATE2"] = callaza_l_sDate2;
                                callaza_l_iTestOK++;
                            }
                            else
                            {
                                callaza_l_htWork["TESTOK"] = false;
                                callaza_l_htWork["DATE1"] = "";
                                callaza_l_htWork["DATE2"] = "";
                            }
                        }
                        else
                        {
                            callaza_l_htWork["TESTOK"] = false;
                            callaza_l_htWork["DATE1"] = "";
                            callaza_l_htWork["DATE2"] = "";
                        }
                    }
                }

                // The request proceeds only when at least one row is checked and every checked row
                // passed the date test.
                if (callaza_l_iOK > 0 && callaza_l_iTestOK == callaza_l_iOK)
                {
                    // Cleared first because Hashtable.Add throws on a key already present, which a
                    // second request from the same form would hit.
                    this.callaza_i_htParamsForFDLICRX.Clear();
                    // The list itself is stored under WORK, not a copy, so the child form sees the
                    // TESTOK and DATE values just set. This form is passed as the child's parent.
                    this.callaza_i_htParamsForFDLICRX.Add("WORK", this.callaza_i_alWork);
                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDLICRX", this, true);
                }
                else if (callaza_l_iOK == 0)
                {
                    // No checked row among the OK rows gives message _01. Checked rows that failed
                    // the date test give message _02.
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LicenceRequest_01");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, ("OK"), "", "");
                }
                else
                {
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LicenceRequest_02");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, ("OK"), "", "");
                }
            }
            catch (Exception callaza_l_e)
            {
                // Errors are shown here rather than rethrown, so the button handler receives no
                // exception.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_e.Message, 1, "", "", "");
            }
        }

        #endregion
    }
}
