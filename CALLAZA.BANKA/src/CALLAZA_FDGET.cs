/*
 * Runs a small prompt on behalf of one of three calling forms, recognised by the exact runtime
 * type name of the parent object: CALLAZA_SAPFORM, CALLAZA_FDFAKT or CALLAZA_FDPLN. The
 * constructor keeps a typed reference to that caller and reads its CALLAZA_p_ParamGET string.
 * Loading then switches to pane 1, 2 or 3 and fills the controls from that string. Pressing
 * CALLAZA_BDO writes the answer back into the caller's CALLAZA_p_ParamGET, sets its selected flag
 * and closes the form; closing in any other way sets the caller's canceled flag and an empty
 * parameter. Both paths clear the caller's activated flag, so whichever runs first decides the
 * outcome.
 */
using System;

using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;


namespace CALLAZA.BANKA
{
    public partial class CALLAZA_FDGET : CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// At most one of these three is set, by the constructor; every handler tests them in this
        /// same order and acts only on that caller.
        /// </summary>
        private CALLAZA_FDFAKT callaza_i_clsFDFAKT;
        private CALLAZA_FDPLN callaza_i_clsFDPLN;
        private CALLAZA_SAPFORM callaza_i_clsSAPFORM;
        /// <summary>
        /// _sNextParams holds the CALLAZA_FDPLN parameter fields after the first, each with a
        /// leading ';', and _sFormUID996 holds field 6; both stay empty for the other callers.
        /// </summary>
        private string _sFormUID996, _sNextParams, callaza_i_sParam;

        public CALLAZA_FDGET(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject) : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = String.Empty;
            callaza_i_sParam = "";
            // _sNextParams must start empty because CALLAZA_m_LoadForm appends to it.
            _sNextParams = "";
            _sFormUID996 = "";
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // CALLAZA_p_ParentObject is set by the base constructor. The match is on the exact
            // full type name, so a parent of any other type, a derived class included, leaves all
            // three references null; the form then fills nothing and does nothing on confirm or
            // close.
            if (CALLAZA_p_ParentObject is  not null)
            {
                if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_SAPFORM")
                {
                    this.callaza_i_clsSAPFORM = (CALLAZA_SAPFORM)(this.CALLAZA_p_ParentObject);

                    this.callaza_i_sParam = callaza_i_clsSAPFORM.CALLAZA_p_ParamGET;
                }
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_FDFAKT")
                {
                    this.callaza_i_clsFDFAKT = (CALLAZA_FDFAKT)(this.CALLAZA_p_ParentObject);

                    this.callaza_i_sParam = callaza_i_clsFDFAKT.CALLAZA_p_ParamGET;
                }
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_FDPLN")
                {
                    this.callaza_i_clsFDPLN = (CALLAZA_FDPLN)(this.CALLAZA_p_ParentObject);

                    this.callaza_i_sParam = callaza_i_clsFDPLN.CALLAZA_p_ParamGET;
                }
            }
        }

        /// <summary>
        /// Hides the base property to hand out the add-on typed as CALLAZA_AddOn, as stored by the
        /// constructor.
        /// </summary>
        public new CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Reaches the business layer through the stored add-on.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Controls are filled before the base load event runs.
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Only a press of CALLAZA_BDO is handled. The result is written only while the caller is
        /// still activated, which stops a second press from overwriting it.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out Boolean BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID == "CALLAZA_BDO")
                {
                    if (this.callaza_i_clsSAPFORM is not null)
                    {
                        if (this.callaza_i_clsSAPFORM.CALLAZA_p_ActivatedGET)
                        {
                            // Clearing the activated flag before Close matters: the close handler
                            // then finds it false and does not turn this confirmed result into a
                            // cancel.
                            this.callaza_i_clsSAPFORM.CALLAZA_p_ActivatedGET = false;

                            this.callaza_i_clsSAPFORM.CALLAZA_p_SelectedGET = true;
                            // "AD" is the default result; it is replaced by "PD" only when the
                            // CALLAZA_OPD option is selected.
                            this.callaza_i_clsSAPFORM.CALLAZA_p_ParamGET = "AD";

                            if (this.CALLAZA_p_Items.Item("CALLAZA_OPD").CALLAZA_p_SboOptionButton.Selected) this.callaza_i_clsSAPFORM.CALLAZA_p_ParamGET = "PD";

                            this.CALLAZA_p_SboForm.Close();
                        }
                    }
                    else if (this.callaza_i_clsFDFAKT is not null)
                    {
                        if (this.callaza_i_clsFDFAKT.CALLAZA_p_ActivatedGET)
                        {
                            this.callaza_i_clsFDFAKT.CALLAZA_p_ActivatedGET = false;

                            this.callaza_i_clsFDFAKT.CALLAZA_p_SelectedGET = true;
                            // Example: year "A" and position "7" are returned as "A;7", the same
                            // layout CALLAZA_m_LoadForm splits on load.
                            this.callaza_i_clsFDFAKT.CALLAZA_p_ParamGET = this.CALLAZA_p_Items.Item("CALLAZA_EDVYR").CALLAZA_p_ValueConverted + ";" + this.CALLAZA_p_Items.Item("CALLAZA_EPOZN").CALLAZA_p_ValueConverted;

                            this.CALLAZA_p_SboForm.Close();
                        }
                    }
                    else if (this.callaza_i_clsFDPLN is not null)
                    {
                        if (this.callaza_i_clsFDPLN.CALLAZA_p_ActivatedGET)
                        {
                            // The form whose UID was field 6 of the parameter is closed first. Any
                            // error, such as no open form with that UID, is ignored so the confirm
                            // goes on.
                            try { this.CALLAZA_p_SboApplication.Forms.Item(_sFormUID996).Close(); } catch { }
                            this.callaza_i_clsFDPLN.CALLAZA_p_ActivatedGET = false;

                            this.callaza_i_clsFDPLN.CALLAZA_p_SelectedGET = true;
                            // Example: after loading "S;a;b;c;d;e;U", with CALLAZA_ESort edited to
                            // "T", the caller gets back "T;a;b;c;d;e;U"; only the first field can
                            // change.
                            this.callaza_i_clsFDPLN.CALLAZA_p_ParamGET = this.CALLAZA_p_Items.Item("CALLAZA_ESort").CALLAZA_p_ValueConverted + _sNextParams;

                            this.CALLAZA_p_SboForm.Close();
                        }
                    }
                }
            }
            catch
            {
                // Any exception while confirming is turned into a cancel with an empty parameter
                // for the active caller; the base handler below still runs.
                if (this.callaza_i_clsSAPFORM is not null)
                {
                    this.callaza_i_clsSAPFORM.CALLAZA_p_ActivatedGET = false;
                    this.callaza_i_clsSAPFORM.CALLAZA_p_CanceledGET = true;
                    this.callaza_i_clsSAPFORM.CALLAZA_p_ParamGET = "";
                }
                else if (this.callaza_i_clsFDFAKT is not null)
                {
                    this.callaza_i_clsFDFAKT.CALLAZA_p_ActivatedGET = false;
                    this.callaza_i_clsFDFAKT.CALLAZA_p_CanceledGET = true;
                    this.callaza_i_clsFDFAKT.CALLAZA_p_ParamGET = "";
                }
                else if (this.callaza_i_clsFDPLN is not null)
                {
                    this.callaza_i_clsFDPLN.CALLAZA_p_ActivatedGET = false;
                    this.callaza_i_clsFDPLN.CALLAZA_p_CanceledGET = true;
                    this.callaza_i_clsFDPLN.CALLAZA_p_ParamGET = "";
                }
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Runs for every close, including the Close calls in the press handler. It marks a cancel
        /// only if the caller is still activated, which means no confirm has happened.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out Boolean BubbleEvent)
        {
            try
            {
                if (this.callaza_i_clsSAPFORM is not null)
                {
                    if (this.callaza_i_clsSAPFORM.CALLAZA_p_ActivatedGET)
                    {
                        this.callaza_i_clsSAPFORM.CALLAZA_p_ActivatedGET = false;

                        this.callaza_i_clsSAPFORM.CALLAZA_p_CanceledGET = true;
                        this.callaza_i_clsSAPFORM.CALLAZA_p_ParamGET = "";
                    }
                }
                else if (this.callaza_i_clsFDFAKT is not null)
                {
                    if (this.callaza_i_clsFDFAKT.CALLAZA_p_ActivatedGET)
                    {
                        this.callaza_i_clsFDFAKT.CALLAZA_p_ActivatedGET = false;

                        this.callaza_i_clsFDFAKT.CALLAZA_p_CanceledGET = true;
                        this.callaza_i_clsFDFAKT.CALLAZA_p_ParamGET = "";
                    }
                }
                else if (this.callaza_i_clsFDPLN is not null)
                {
                    if (this.callaza_i_clsFDPLN.CALLAZA_p_ActivatedGET)
                    {
                        this.callaza_i_clsFDPLN.CALLAZA_p_ActivatedGET = false;

                        this.callaza_i_clsFDPLN.CALLAZA_p_CanceledGET = true;
                        this.callaza_i_clsFDPLN.CALLAZA_p_ParamGET = "";
                    }
                }
            }
            catch
            {
            }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Called from the load event. The pane level picks which group of controls is shown, one
        /// pane per caller type.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All toolbar icons are switched off while this prompt is open.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                if (this.callaza_i_clsSAPFORM is not null)
                {
                    this.CALLAZA_p_SboForm.PaneLevel = 1;

                    SAPbouiCOM.StaticText StaticText1 = (SAPbouiCOM.StaticText)(this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LGET").Specific);
                    // The label text carries the placeholder %par1%, which is replaced by the
                    // caller's parameter.
                    StaticText1.Caption = StaticText1.Caption.Replace("%par1%", this.callaza_i_sParam);

                    // Preselecting CALLAZA_OAD matches the "AD" default returned on confirm.
                    this.CALLAZA_p_Items.Item("CALLAZA_OAD").CALLAZA_p_SboOptionButton.Selected = true;
                }
                else if (this.callaza_i_clsFDFAKT is not null)
                {
                    this.CALLAZA_p_SboForm.PaneLevel = 2;

                    // A CALLAZA_FDFAKT caller passes "year;position". Both fields are required, or
                    // the second index throws.
                    string[] as_pretvaranje = this.callaza_i_sParam.Split(new Char[] { ';' });

                    this.CALLAZA_p_Items.Item("CALLAZA_EDVYR").CALLAZA_p_ValueConverted = as_pretvaranje[0];
                    this.CALLAZA_p_Items.Item("CALLAZA_EPOZN").CALLAZA_p_ValueConverted = as_pretvaranje[1];
                }
                else if (this.callaza_i_clsFDPLN is not null)
                {
                    this.CALLAZA_p_SboForm.PaneLevel = 3;

                    string[] as_pretvaranje = this.callaza_i_sParam.Split(new Char[] { ';' });

                    // Field 0 is the only value the user can edit in this pane.
                    this.CALLAZA_p_Items.Item("CALLAZA_ESort").CALLAZA_p_ValueConverted = as_pretvaranje[0];
                    for (int nL = 1; nL < as_pretvaranje.Length; nL++)
                    {
                        // Fields 1 onward are rejoined with a ';' before each one; for "S;a;b"
                        // this gives ";a;b", which confirm appends after the sort value.
                        _sNextParams = _sNextParams + ";" + as_pretvaranje[nL];
                    }

                    // The parameter from a CALLAZA_FDPLN caller must have at least seven
                    // ';'-separated fields; field 6 is the UID of another form that is closed on
                    // confirm. With fewer fields the index throws and the load fails.
                    _sFormUID996 = as_pretvaranje[6];
                }
            }
            catch (Exception e2) { throw e2; }
        }
    }
}
