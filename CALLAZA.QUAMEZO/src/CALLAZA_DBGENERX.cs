/*
 * Runs an SAP Business One form that maintains a main add-on and up to six segment rows in one of
 * three modes: switching segments on or off ("A"), choosing their modules ("M") or bringing the
 * company database up to the shipped versions ("U"). On load, a Hashtable work entry is built for
 * each add-on in callaza_i_alWork, with the main add-on first. Each entry holds stored and shipped
 * versions, dataset counts and the action chosen for its row, and the form rows are filled from
 * these entries. Pressing "1" in update mode hands the entries to CALLAZA_m_DBActivator or
 * CALLAZA_m_DBModulActivator, or to CALLAZA_m_AktualizaciaFirmy on a worker thread, which runs a
 * gated chain of generator steps per entry and writes to one shared log. Step processors stay in
 * fields while they run, so the cancel button can flag them, and their progress events drive one
 * progress bar.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.Record;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.MainAddOn;
using CALLAZA.Base.DBGenerSql;
using CALLAZA.Base.CodeListSql;
using CALLAZA.Base.UdfProcessor;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.UpgradeLog;
using DataTable = System.Data.DataTable;

namespace CALLAZA.QUAMEZO
{
	public partial class CALLAZA_DBGENERX : CALLAZA_Form
	{
		// Fields of this class (callaza_i_clsAddOn with this add-on's type).
		private CALLAZA_AddOn callaza_i_clsAddOn;
		/// <summary>
		/// Main add-on object. It comes from the SAPMENUX parent's add-on or from the parent
		/// itself, and it supplies the localisation code, the segment dictionary and the upgrade
		/// flags written back after a run.
		/// </summary>
		private CALLAZA_MainAddOn callaza_i_clsMainAddOn;
		/// <summary>
		/// One Hashtable per add-on. Index 0 is the main add-on, built by
		/// CALLAZA_m_InitializeResources, and indexes 1.. are the segments in dictionary order, so
		/// an entry's position equals its INDEX key and its row digit on the form.
		/// </summary>
		private ArrayList callaza_i_alWork;
		/// <summary>
		/// Work entry handed to the module form. It is the same Hashtable object as the one in
		/// callaza_i_alWork, not a copy, so anything written into it is seen later by
		/// CALLAZA_m_DBModulActivator.
		/// </summary>
		private Hashtable callaza_i_htParamsDBGENERXM;
		/// <summary>
		/// callaza_i_bAction becomes true once any upgrade step is attempted, and it makes closing
		/// the form ask for a restart. callaza_i_bEnabled is cleared by failed code-list checks on
		/// the main add-on. callaza_i_bStorno is raised by the cancel button. The three DBGENERXM
		/// flags coordinate with the module form.
		/// </summary>
		private bool callaza_i_bAction, callaza_i_bActivatedDBGENERXM, callaza_i_bCanceledDBGENERXM, callaza_i_bEnabled, callaza_i_bSelectedDBGENERXM, callaza_i_bStorno;
		/// <summary>
		/// Texts loaded once in the constructor and passed on to each processor. callaza_i_sLogFile
		/// holds the current log path and is empty when no log is open; that empty value makes the
		/// next run create a new file.
		/// </summary>
		private string callaza_i_sMode, callaza_i_sLogFile, callaza_i_sMessageIdent, callaza_i_sDistance, callaza_i_sExist, callaza_i_sGenOK, callaza_i_sGenChyba, callaza_i_sStorno, callaza_i_sModOK, callaza_i_sNotModOK;
		/// <summary>
		/// Status and action captions shown in the segment rows. In mode U the constructor wraps
		/// the two status texts in parentheses.
		/// </summary>
		private string callaza_i_sAktivny, callaza_i_sNeaktivny, callaza_i_sAktualny, callaza_i_sNeaktualny, callaza_i_sAktivovat, callaza_i_sDeaktivovat, callaza_i_sAktualizovat;
		/// <summary>
		/// Width used to align a step name and its result in the log. The worker sets it to 50
		/// before the first step.
		/// </summary>
		private int callaza_i_iProcessMessageWidth;
		/// <summary>
		/// Log writer passed by ref to every processor, so all of them write to the file opened by
		/// CALLAZA_m_CreateLog. It is null while no log is open.
		/// </summary>
		private StreamWriter callaza_i_swLog;
		/// <summary>
		/// Thread running CALLAZA_m_AktualizaciaFirmy. It is kept so that closing the form can
		/// abort a run that is still going.
		/// </summary>
		private Thread callaza_i_WorkThread;
		/// <summary>
		/// Progress bar bound to item CALLAZA_EPB, updated from the processors' progress events.
		/// </summary>
		private CALLAZA_ProgressBar callaza_i_clsProgressBar;
		/// <summary>
		/// Processor of the structure, procedure, object or permission step that is running now. It
		/// is set only during that step so the cancel button can reach its CALLAZA_p_Storno, and it
		/// is null between steps.
		/// </summary>
		private CALLAZA_DBGenerSQL callaza_i_clsDBGenerSQL;
		/// <summary>
		/// Code-list processor, held the same way during the delete and fill steps.
		/// </summary>
		private CALLAZA_CodeListSQL callaza_i_clsCodeListSQL;
		/// <summary>
		/// UDF processor, held only while the UDF pass of CALLAZA_m_FillCodeList runs.
		/// </summary>
		private CALLAZA_UdfProcessor callaza_i_clsUdfProcessor;
		/// <summary>
		/// Status text box CALLAZA_EPS, looked up by CALLAZA_m_InitItems. CALLAZA_m_ProgressMessage
		/// writes to it, so the lookup must happen before any step reports progress.
		/// </summary>
		private EditText callaza_DBGENER_sboEPS;

		#region "     Constructor     "

		/// <summary>
		/// The form works in one of three modes: "A" (activate or deactivate segments), "M"
		/// (configure modules) or "U" (upgrade). A parent of type CALLAZA_SAPMENUX supplies the mode
		/// through its code-list code. Any other non-null parent is taken to be the main add-on and
		/// forces "U". With a null parent the mode stays empty and pressing "1" runs nothing.
		/// </summary>
		public CALLAZA_DBGENERX(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			// Set before the message lookups below, which use the form name as the scope of each
			// text key.
			callaza_i_sFormName = "CALLAZA_DBGENERX";
			callaza_i_sErrMsg = String.Empty;
			callaza_i_htResize = new Hashtable();
			// An empty mode matches none of "A", "M" or "U", so "1" runs nothing unless a parent
			// sets the mode below.
			callaza_i_sMode = "";
			callaza_i_sLogFile = "";
			callaza_i_sMessageIdent = "";
			// Separator placed between a step name and its result in each log line, for example
			// "BatchActions" followed by this separator and then the OK text.
			callaza_i_sDistance = "\t..... ";
			callaza_i_sExist = "";
			callaza_i_sGenOK = "";
			callaza_i_sGenChyba = "";
			callaza_i_sStorno = "";
			callaza_i_sModOK = "";
			callaza_i_sNotModOK = "";
			callaza_i_sAktivny = "";
			callaza_i_sNeaktivny = "";
			callaza_i_sAktualny = "";
			callaza_i_sNeaktualny = "";
			callaza_i_sAktivovat = "";
			callaza_i_sDeaktivovat = "";
			callaza_i_sAktualizovat = "";
			callaza_i_alWork = new ArrayList();
			callaza_i_clsAddOn = callaza_a_clsAddOn;
			if (callaza_a_ParentObject != null)
			{
				// The parent type is compared by a full name built from the project namespace, so
				// only CALLAZA_SAPMENUX in this add-on's namespace counts as the menu form.
				if (callaza_a_ParentObject.GetType().FullName == (callaza_i_clsAddOn.CALLAZA_p_ProjectNamespace + "CALLAZA_SAPMENUX"))
				{
					CALLAZA_SAPMENUX callaza_cls_Parent = (CALLAZA_SAPMENUX)callaza_a_ParentObject;
					callaza_i_clsMainAddOn = callaza_cls_Parent.CALLAZA_p_AddOn.CALLAZA_p_MainAddOn;
					// The menu form's code-list code becomes the mode directly, so it must be "A",
					// "M" or "U" for "1" to do anything.
					callaza_i_sMode = callaza_cls_Parent.CALLAZA_p_KodCiselnika;
				}
				else
				{
					// Any other parent must be a CALLAZA_MainAddOn, or this cast throws
					// InvalidCastException.
					callaza_i_clsMainAddOn = (CALLAZA_MainAddOn)callaza_a_ParentObject;
					callaza_i_sMode = "U";
				}
			}
			// Each text is looked up by add-on code, form name and a numbered key. The keys _01 to
			// _13 are read once here rather than once per step.
			callaza_i_sExist = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_01");
			callaza_i_sGenOK = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_02");
			callaza_i_sModOK = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_03");
			callaza_i_sNotModOK = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_13");
			callaza_i_sGenChyba = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_04");
			// The cancel text starts with a line break, so it lands on its own line when a
			// processor writes it to the log.
			callaza_i_sStorno = "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_05");
			callaza_i_sAktivny = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_06");
			callaza_i_sNeaktivny = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_07");
			callaza_i_sAktualny = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_08");
			callaza_i_sNeaktualny = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_09");
			callaza_i_sAktivovat = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_10");
			callaza_i_sDeaktivovat = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_11");
			callaza_i_sAktualizovat = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_DBGENERX_12");
			// In upgrade mode the status column shows the state the segment had before, taken from
			// CALLAZA_p_AddOnWasActive, and the parentheses set it apart; a text "X" becomes
			// "(X)".
			if (callaza_i_sMode == "U")
			{
				callaza_i_sAktivny = "(" + callaza_i_sAktivny + ")";
				callaza_i_sNeaktivny = "(" + callaza_i_sNeaktivny + ")";
			}
		}

		#endregion
		#region "     Properties     "

		/// <summary>
		/// Main add-on that owns the segments shown on this form. It is null when the form was
		/// opened without a parent.
		/// </summary>
		public CALLAZA_MainAddOn CALLAZA_p_MainAddOn
		{
			get
			{
				return callaza_i_clsMainAddOn;
			}
		}

		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get
			{
				return callaza_i_clsAddOn;
			}
		}

		/// <summary>
		/// Business helper of this add-on, used for form values, version-table reads and data
		/// queries.
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get
			{
				return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
			}
		}

		/// <summary>
		/// Set true by CALLAZA_m_ModulActivator before the module form opens. While it is true, the
		/// activate handler leaves the Selected and Canceled flags untouched.
		/// </summary>
		public bool CALLAZA_p_ActivatedDBGENERXM
		{
			set
			{
				callaza_i_bActivatedDBGENERXM = value;
			}
			get
			{
				return callaza_i_bActivatedDBGENERXM;
			}
		}

		/// <summary>
		/// Write-only. The module form reports a confirmed selection here, and the activate handler
		/// reads the flag and clears it.
		/// </summary>
		public bool CALLAZA_p_SelectedDBGENERXM
		{
			set
			{
				callaza_i_bSelectedDBGENERXM = value;
			}
		}

		/// <summary>
		/// Write-only counterpart for a cancelled module form. The activate handler only clears it.
		/// </summary>
		public bool CALLAZA_p_CanceledDBGENERXM
		{
			set
			{
				callaza_i_bCanceledDBGENERXM = value;
			}
		}

		/// <summary>
		/// Work entry of the segment whose module button was pressed. It is the same object as the
		/// entry in callaza_i_alWork.
		/// </summary>
		public Hashtable CALLAZA_p_ParamsDBGENERXM
		{
			get
			{
				return callaza_i_htParamsDBGENERXM;
			}
		}

		#endregion
		#region "     FormLoadEvent     "

		/// <summary>
		/// The form is filled before the base handler runs.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			this.CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}

		/// <summary>
		/// Sets up the items, reads all version data into callaza_i_alWork and picks the starting
		/// form mode.
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			try
			{
				// All six toolbar icons are switched off while this form is shown.
				this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
				callaza_i_clsProgressBar = new CALLAZA_ProgressBar(this.CALLAZA_p_SboForm,"CALLAZA_EPB");
				// Each of the six segment rows has a checkbox (CALLAZA_OS) and a button (CALLAZA_BS) at
				// the same place; by default the checkbox shows and the button hides, and mode "M"
				// swaps them so module configuration uses buttons.
				for (int callaza_i = 1;  callaza_i <= 6; callaza_i++)
				{
					this.CALLAZA_p_Items["CALLAZA_OS" + callaza_i + "A"].CALLAZA_p_SboItem.Visible = true;
					this.CALLAZA_p_Items["CALLAZA_BS" + callaza_i + "A"].CALLAZA_p_SboItem.Visible = false;
				}
				if (callaza_i_sMode == "A")
				{
					// Modes A and M take their title from the text table. Mode U keeps the title
					// the form defines.
					this.CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
				}
				else if (callaza_i_sMode == "M")
				{
					this.CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_02");
					for (int callaza_i = 1;  callaza_i <= 6; callaza_i++)
					{
						this.CALLAZA_p_Items["CALLAZA_OS" + callaza_i + "A"].CALLAZA_p_SboItem.Visible = false;
						this.CALLAZA_p_Items["CALLAZA_BS" + callaza_i + "A"].CALLAZA_p_SboItem.Visible = true;
					}
				}
				// Starts true. CALLAZA_m_InitializeResources clears it if the main add-on's
				// code-list file fails a check.
				callaza_i_bEnabled = true;
				// The main entry must be built first. Segment entries take ENABLED as
				// callaza_i_bEnabled AND their own check, and the module button handler relies on
				// the main add-on holding index 0.
				this.CALLAZA_m_InitializeResources();
				this.CALLAZA_m_InitializeResourcesS();
				// A changed add-on version opens the form in update mode so that "1" runs the
				// action at once. Otherwise the form opens in OK mode and changes mode later, for
				// example when the module form confirms a selection.
				if (CALLAZA_p_AddOn.CALLAZA_p_AddonVersionChanged)
				{
					this.CALLAZA_m_ModeUpdate();
				}
				else
				{
					this.CALLAZA_m_ModeOk();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		#endregion
		#region "     Events     "

		#region "     FormResize Event     "

		/// <summary>
		/// The first resize only records baseline positions in callaza_i_htResize, and each later
		/// resize rebuilds the layout from them. Errors are swallowed and the base handler still
		/// runs.
		/// </summary>
		protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				if (callaza_i_bResize)
				{
					// CALLAZA_R02 is centred horizontally and stretched down to the bottom edge of the
					// last segment row (CALLAZA_LS62) plus one pixel.
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R02").Left = this.CALLAZA_p_SboForm.ClientWidth / 2 - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R02").Width / 2;
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R02").Height = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS62").Top + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS62").Height + 1 - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R02").Top;
					// The top frame spans the form width less 10 pixels and keeps the height
					// recorded at the first resize.
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R01").Width = this.CALLAZA_p_SboForm.ClientWidth - 10;
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R01").Height = (int)callaza_i_htResize["CALLAZA_R01_H"];
					// The status and progress boxes keep their recorded distance from the bottom
					// edge. With ClientHeight 400 and a top of 370 the stored gap is 30, so at
					// ClientHeight 500 the top becomes 470.
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Top = this.CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_EPS_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Width = this.CALLAZA_p_SboForm.ClientWidth - 10;
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Top = this.CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_EPB_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Width = this.CALLAZA_p_SboForm.ClientWidth - 10;
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS5N").Top = (int)callaza_i_htResize["CALLAZA_LS5N_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES5N").Top = (int)callaza_i_htResize["CALLAZA_LS5N_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES5A").Top = (int)callaza_i_htResize["CALLAZA_LS5N_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS51").Top = (int)callaza_i_htResize["CALLAZA_LS51_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES5V1").Top = (int)callaza_i_htResize["CALLAZA_LS51_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES5O").Top = (int)callaza_i_htResize["CALLAZA_LS51_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS52").Top = (int)callaza_i_htResize["CALLAZA_LS52_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES5V2").Top = (int)callaza_i_htResize["CALLAZA_LS52_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_OS5A").Top = (int)callaza_i_htResize["CALLAZA_LS52_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BS5A").Top = (int)callaza_i_htResize["CALLAZA_LS52_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS6N").Top = (int)callaza_i_htResize["CALLAZA_LS5N_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6N").Top = (int)callaza_i_htResize["CALLAZA_LS5N_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6A").Top = (int)callaza_i_htResize["CALLAZA_LS5N_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS61").Top = (int)callaza_i_htResize["CALLAZA_LS51_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6V1").Top = (int)callaza_i_htResize["CALLAZA_LS51_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6O").Top = (int)callaza_i_htResize["CALLAZA_LS51_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS62").Top = (int)callaza_i_htResize["CALLAZA_LS52_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6V2").Top = (int)callaza_i_htResize["CALLAZA_LS52_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_OS6A").Top = (int)callaza_i_htResize["CALLAZA_LS52_T"];
					this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BS6A").Top = (int)callaza_i_htResize["CALLAZA_LS52_T"];
				}
				else
				{
					// The bottom gaps are stored as ClientHeight minus Top, so they can be applied
					// again after any change in height.
					callaza_i_htResize.Add("CALLAZA_R01_H", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R01").Height);
					callaza_i_htResize.Add("CALLAZA_EPS_T", this.CALLAZA_p_SboForm.ClientHeight - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Top);
					callaza_i_htResize.Add("CALLAZA_EPB_T", this.CALLAZA_p_SboForm.ClientHeight - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPB").Top);
					callaza_i_htResize.Add("CALLAZA_LS5N_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS5N").Top);
					callaza_i_htResize.Add("CALLAZA_LS51_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS51").Top);
					callaza_i_htResize.Add("CALLAZA_LS52_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LS52").Top);
					// Setting the flag after the Adds makes this branch run once, so no key is
					// ever added twice to the table.
					callaza_i_bResize = true;
				}
			}
			catch
			{
			}
			base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		#endregion
		#region "     FormActivate     "

		protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// The base handler runs first, before the flags are looked at.
			base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
			try
			{
				// This runs when focus comes back from the module form (CALLAZA_DBGENERXM). It sets
				// the Selected/Canceled flags through the properties, and the flags are reset here
				// so they act only once. A confirmed selection puts the form into update mode so
				// "1" can save it.
				if (callaza_i_bSelectedDBGENERXM && !callaza_i_bActivatedDBGENERXM)
				{
					callaza_i_bSelectedDBGENERXM = false;
					// The form changes mode only when it is not already in update mode.
					if (this.CALLAZA_p_SboForm.Mode != BoFormMode.fm_UPDATE_MODE)
					{
						this.CALLAZA_m_ModeUpdate();
					}
				}
				else if (callaza_i_bCanceledDBGENERXM && !callaza_i_bActivatedDBGENERXM)
				{
					callaza_i_bCanceledDBGENERXM = false;
				}
			}
			catch
			{
			}
		}

		#endregion
		#region "     ItemPressed Event     "

		/// <summary>
		/// Runs before the click is processed. BubbleEvent is set false only when an action is
		/// refused, and in that case the base handler is not called.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;
			try
			{
				switch (pVal.ItemUID)
				{
					case "1":
					{
						// callaza_i_bEnabled is false when code-list validation fails while loading.
						// The form still opens, but it will not run any action.
						if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
						{
							if (callaza_i_bEnabled == true)
							{
								// The mode fixed in the constructor picks the action. An empty or
								// unknown mode runs nothing, and the click still bubbles.
								if (callaza_i_sMode == "A")
								{
									// Activation runs on this thread inside one company
									// transaction.
									this.CALLAZA_m_DBActivator();
								}
								else if (callaza_i_sMode == "U")
								{
									// The upgrade starts a worker thread and returns at once, so
									// the click completes while the steps are still running.
									this.CALLAZA_m_DBGenerator();
								}
								else if (callaza_i_sMode == "M")
								{
									this.CALLAZA_m_DBModulActivator();
								}
							}
							else
							{
								BubbleEvent = false;
								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
							}
						}
						break;
					}
					// Module buttons respond only in OK mode. A confirmed selection in the module
					// form then switches this form to update mode so "1" can save it.
					case "CALLAZA_BS1A":
					case "CALLAZA_BS2A":
					case "CALLAZA_BS3A":
					case "CALLAZA_BS4A":
					case "CALLAZA_BS5A":
					case "CALLAZA_BS6A":
					{
						if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
						{
							if (callaza_i_bEnabled == true)
							{
								// Character 10 (from 0) of "CALLAZA_BSnA" is the row digit n (1–6).
								// Because the main add-on sits at index 0 of callaza_i_alWork, this
								// digit is also the segment's index in that list.
								this.CALLAZA_m_ModulActivator(pVal.ItemUID.Substring(10, 1));
							}
							else
							{
								BubbleEvent = false;
								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
							}
						}
						break;
					}
					// Cancel only raises flags. The worker thread stops after the current segment,
					// and each processor that is still running checks its own CALLAZA_p_Storno. A
					// processor is null here when no step is running at the moment.
					case "CALLAZA_BST":
					{
						// The worker reads this flag only after finishing a selected entry. The
						// steps of the current entry carry on until its processor sees its own
						// flag.
						callaza_i_bStorno = true;
						if (callaza_i_clsDBGenerSQL != null)
						{
							callaza_i_clsDBGenerSQL.CALLAZA_p_Storno = true;
						}
						if (callaza_i_clsCodeListSQL != null)
						{
							callaza_i_clsCodeListSQL.CALLAZA_p_Storno = true;
						}
						if (callaza_i_clsUdfProcessor != null)
						{
							callaza_i_clsUdfProcessor.CALLAZA_p_Storno = true;
						}
						break;
					}
				}
			}
			catch
			{
			}
			if (BubbleEvent)
			{
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		#endregion
		#region "     FormClose Event     "

		/// <summary>
		/// Restores metadata auto-refresh, which the upgrade run turns off. Then it stops any
		/// worker, closes the log and, when any step ran, asks for a restart and takes down the
		/// segments' menus.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MetadataAutoRefresh = true;
				// The worker is aborted only if one was started and it has not been aborted
				// already.
				if (callaza_i_WorkThread != null && callaza_i_WorkThread.ThreadState != ThreadState.Aborted)
				{
					callaza_i_WorkThread.Abort();
				}
				this.CALLAZA_m_CloseLog();
				// Once the main add-on and every segment are current, the upgrade menu entries in
				// the semicolon list are removed under the add-on's menu prefix.
				if ((callaza_i_sMode == "U") && (CALLAZA_p_MainAddOn.CALLAZA_p_AllSegmentsUpgraded == true))
				{
					CALLAZA_p_Bussiness.CALLAZA_m_DeleteMenuItem(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_","3328;43523;AddOnA;Aktualizacia;UpgradeN");
				}
				if (callaza_i_bAction)
				{
					// The restart flag is set on the main add-on, and %par1% in the message is
					// replaced by the add-on name.
					callaza_i_clsMainAddOn.CALLAZA_p_RestartRequired = true;
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FORM_CLOSE_BeforeActionFALSE_01");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%",callaza_i_clsAddOn.CALLAZA_p_AddOnName);
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
					// Every segment, ticked or not, is switched off in memory and loses its menu.
					// The main add-on's menu is deleted last.
					foreach (Hashtable callaza_htTemp in callaza_i_alWork)
					{
						CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_clsAddSegm = (CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_htTemp["CLASS"];
						if ((bool)callaza_htTemp["MAIN"] == false)
						{
							callaza_clsAddSegm.CALLAZA_p_AddOnActive = false;
							callaza_clsAddSegm.CALLAZA_m_DeleteMenu();
						}
					}
					callaza_i_clsAddOn.CALLAZA_m_DeleteMenu();
				}
			}
			catch
			{
			}
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		#endregion

		#endregion
		#region "     Methods     "

		#region "     General     "

		/// <summary>
		/// This builds the work entry for the main add-on (INDEX "0", MAIN true). It is always the
		/// first entry in callaza_i_alWork, and it is always processed whatever the checkboxes say.
		/// </summary>
		private void CALLAZA_m_InitializeResources()
		{
			string callaza_sACod = "";
			string callaza_sAName = "";
			string callaza_sAVer = "";
			DataSet callaza_dsCompany = null;
			DataSet callaza_dsSP = null;
			DataSet callaza_dsOB = null;
			DataSet callaza_dsCL = null;
			DataSet callaza_dsUP = null;
			string callaza_sCompFV = "";
			string callaza_sSPFV = "";
			string callaza_sOBFV = "";
			string callaza_sUPFV = "";
			int callaza_iCompCnt = 0;
			int callaza_iSPCnt = 0;
			int callaza_iOBCnt = 0;
			int callaza_iCLCnt = 0;
			int callaza_iCLUDFCnt = 0;
			int callaza_iUPCnt = 0;
			// Name, code and version come from the add-on dataset. Without that dataset they stay
			// empty, and the empty code is then used for the version-table lookup.
			if (callaza_i_clsAddOn.CALLAZA_p_AddOnDataset != null)
			{
				DataSet callaza_dsAddOn = callaza_i_clsAddOn.CALLAZA_p_AddOnDataset;
				callaza_sAName = callaza_i_clsAddOn.CALLAZA_p_AddOnName;
				callaza_sACod = callaza_i_clsAddOn.CALLAZA_p_AddOnCode;
				// The main add-on reads mainaddonversion from table MainAddon, while segments read
				// addonversion from table Addon.
				callaza_sAVer = callaza_dsAddOn.Tables["MainAddon"].Rows[0]["mainaddonversion"].ToString();
			}
			if (callaza_i_clsAddOn.CALLAZA_p_CompanyDataset != null)
			{
				callaza_dsCompany = callaza_i_clsAddOn.CALLAZA_p_CompanyDataset;
				// The structure count is one per table plus one per column, as counted by
				// CALLAZA_m_GetPocetPoloziekDB. It adds to the progress total.
				callaza_iCompCnt = this.CALLAZA_m_GetPocetPoloziekDB(callaza_dsCompany);
				callaza_sCompFV = callaza_dsCompany.Tables["Company"].Rows[0]["version"].ToString();
			}
			if (callaza_i_clsAddOn.CALLAZA_p_SPDataset != null)
			{
				callaza_dsSP = callaza_i_clsAddOn.CALLAZA_p_SPDataset;
				// Procedures, functions and indexes are added up, so 3 procedures, 1 function and
				// 2 indexes give an SP count of 6. Any of the three tables may be absent.
				if (callaza_dsSP.Tables.Contains("procedure"))
				{
					callaza_iSPCnt += callaza_dsSP.Tables["procedure"].Rows.Count;
				}
				if (callaza_dsSP.Tables.Contains("function"))
				{
					callaza_iSPCnt += callaza_dsSP.Tables["function"].Rows.Count;
				}
				if (callaza_dsSP.Tables.Contains("index"))
				{
					callaza_iSPCnt += callaza_dsSP.Tables["index"].Rows.Count;
				}
				// The file version is read from row 0 of table SP, so that table must exist and
				// have a row whenever the dataset is set.
				callaza_sSPFV = callaza_dsSP.Tables["SP"].Rows[0]["version"].ToString();
			}
			if (callaza_i_clsAddOn.CALLAZA_p_OBDataset != null)
			{
				callaza_dsOB = callaza_i_clsAddOn.CALLAZA_p_OBDataset;
				// One progress unit per row of table Object. The version comes from table OB.
				callaza_iOBCnt = callaza_dsOB.Tables["Object"].Rows.Count;
				callaza_sOBFV = callaza_dsOB.Tables["OB"].Rows[0]["version"].ToString();
			}
			if (callaza_i_clsAddOn.CALLAZA_p_UPDataset != null)
			{
				callaza_dsUP = callaza_i_clsAddOn.CALLAZA_p_UPDataset;
				// Rows are counted in table Permission, while the version is read from table
				// Permissions.
				callaza_iUPCnt = callaza_dsUP.Tables["Permission"].Rows.Count;
				callaza_sUPFV = callaza_dsUP.Tables["Permissions"].Rows[0]["version"].ToString();
			}
			ArrayList callaza_alR = new ArrayList();
			Hashtable callaza_htTemp = new Hashtable();
			// The main add-on's row is kept in its own version table. Segments use a separate
			// table.
			string callaza_sTable = callaza_i_clsAddOn.CALLAZA_p_TableVERXX;
			// The returned hashtable is read without a check even when the version row does not
			// exist. This relies on CALLAZA_m_CheckVersionTable88 filling every key in either case.
			bool callaza_bExist = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable88(callaza_sTable, callaza_sACod, true, ref callaza_htTemp, false);
			string callaza_sAVEREX = callaza_htTemp["ad"].ToString();
			string callaza_sCompFVX = callaza_htTemp["db"].ToString();
			string callaza_sSPFVX = callaza_htTemp["sp"].ToString();
			string callaza_sOBFVX = callaza_htTemp["ob"].ToString();
			string callaza_sCLFVX = callaza_htTemp["cl"].ToString();
			string callaza_sCLCFVX = callaza_htTemp["clc"].ToString();
			string callaza_sAKT = callaza_htTemp["akt"].ToString();
			string callaza_sUPFVX = callaza_htTemp["up"].ToString();
			string callaza_sTDBFVX = callaza_htTemp["tdb"].ToString();
			// The header gets the name, the shipped version and the required localisation code.
			// The stored-version field CALLAZA_EAD1 is set only when a row exists.
			CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EAN", callaza_sAName);
			CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EAD2", callaza_sAVer);
			CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ECLC", callaza_i_clsAddOn.CALLAZA_p_CLCReq);
			// VERSIONS holds 14 values. Positions 0–6 are the stored versions (add-on, structure,
			// procedures, objects, code list, permissions, TDB file), or seven empty strings when
			// there is no row. Positions 7–13 are the shipped values in the same order.
			if (callaza_bExist == true)
			{
				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EAD1", callaza_sAVEREX);
				callaza_alR.Add(callaza_sAVEREX);
				callaza_alR.Add(callaza_sCompFVX);
				callaza_alR.Add(callaza_sSPFVX);
				callaza_alR.Add(callaza_sOBFVX);
				callaza_alR.Add(callaza_sCLFVX);
				callaza_alR.Add(callaza_sUPFVX);
				callaza_alR.Add(callaza_sTDBFVX);
			}
			else
			{
				callaza_alR.Add("");
				callaza_alR.Add("");
				callaza_alR.Add("");
				callaza_alR.Add("");
				callaza_alR.Add("");
				callaza_alR.Add("");
				callaza_alR.Add("");
			}
			// Shipped values: add-on version, structure, procedure and object file versions,
			// required code-list version, permission version and TDB file version.
			callaza_alR.Add(callaza_sAVer);
			callaza_alR.Add(callaza_sCompFV);
			callaza_alR.Add(callaza_sSPFV);
			callaza_alR.Add(callaza_sOBFV);
			callaza_alR.Add(callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionReq);
			callaza_alR.Add(callaza_sUPFV);
			callaza_alR.Add(callaza_i_clsAddOn.CALLAZA_p_CompanyTDBFileVersion);
			string callaza_sCLXML = "";
			string callaza_sCLXSD = "";
			string callaza_sCLPV = "";
			string callaza_sCLUDFXML = "";
			string callaza_sCLUDFXSD = "";
			// The code-list files are checked only when the stored code-list or TDB state is out
			// of date. Otherwise CL_XML stays empty and CL_CNT stays 0.
			if (!callaza_i_clsAddOn.CALLAZA_p_CompanyCLTestOK || !callaza_i_clsAddOn.CALLAZA_p_CompanyTDBTestOK)
			{
				// No required code-list version means no code list to import, so no file is
				// checked.
				if (callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionReq != "")
				{
					// Each file name joins the configured folder, "CodeList_", the main add-on's
					// localisation code and the configured extension. The schema file is taken
					// from the schema folder with the schema extension.
					callaza_sCLXML = CALLAZA_p_AddOn.CALLAZA_p_CodeListDirectoryPath + "CodeList_" + CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + CALLAZA_p_AddOn.CALLAZA_p_CodeListExtension;
					callaza_sCLXSD = CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CodeList_" + CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension;
					// A missing code-list file disables actions, with message _01. The schema file
					// is read only when the XML file exists.
					if (File.Exists(callaza_sCLXML) == true)
					{
						callaza_dsCL = new DataSet();
						callaza_dsCL.ReadXmlSchema(callaza_sCLXSD);
						callaza_dsCL.ReadXml(callaza_sCLXML);
						// The file must have CodeList and SubCodeList tables, and CodeList must
						// have CLC and Version columns and at least one row. Only row 0 is
						// compared.
						if ((callaza_dsCL.Tables.Contains("CodeList") == true) && (callaza_dsCL.Tables.Contains("SubCodeList") == true) && 
							(callaza_dsCL.Tables["CodeList"].Columns.Contains("CLC") == true) && (callaza_dsCL.Tables["CodeList"].Columns.Contains("Version") == true) && 
							(callaza_dsCL.Tables["CodeList"].Rows.Count > 0))
						{
							string callaza_sLCLC = callaza_dsCL.Tables["CodeList"].Rows[0]["CLC"].ToString();
							callaza_sCLPV = callaza_dsCL.Tables["CodeList"].Rows[0]["Version"].ToString();
							// A file for another localisation code disables actions with message
							// _02. A version other than the required one disables them with
							// message _03.
							if (callaza_sLCLC == CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq)
							{
								if (callaza_sCLPV == callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionReq)
								{
									foreach (DataTable callaza_tb in callaza_dsCL.Tables)
									{
										if (callaza_tb.TableName == "SubCodeList")
										{
											string callaza_sSboTable;
											foreach (DataRow callaza_r in callaza_tb.Rows)
											{
												callaza_sSboTable = callaza_r["SboTable"].ToString();
												// Only rows whose SboTable contains the add-on
												// prefix, or the second prefix when that is set, are
												// counted. Each counted row adds Records + 1, so a
												// row with Records "4" adds 5.
												if ((callaza_sSboTable.IndexOf(callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace)==-1)
													&& (!((callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace2 != "") && (callaza_sSboTable.IndexOf(callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace2)!=-1)))) continue;
												callaza_iCLCnt += (this.CALLAZA_m_ParseInt(callaza_r["Records"].ToString()) + 1);
											}
										}
									}
								}
								else
								{
									callaza_i_bEnabled = false;
									callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResources_03");
									CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + callaza_sCLXML, 1, "", "", "");
								}
							}
							else
							{
								callaza_i_bEnabled = false;
								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResources_02");
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + callaza_sCLXML, 1, "", "", "");
							}
						}
						// The DataSet is disposed once the count is taken. Only the counts and
						// paths go into the work entry.
						callaza_dsCL.Dispose();
						callaza_dsCL = null;
					}
					else
					{
						callaza_i_bEnabled = false;
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResources_01");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + callaza_sCLXML, 1, "", "", "");
					}
					// The UDF file is looked for even when the code-list file failed its check.
					// Its UDF rows are added to CL_UDFCNT, and an absent UDF file is not an error.
					callaza_sCLUDFXML = CALLAZA_p_AddOn.CALLAZA_p_CodeListUdfDirectoryPath + "ComboUdf_" + CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + CALLAZA_p_AddOn.CALLAZA_p_CodeListExtension;
					callaza_sCLUDFXSD = CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "ComboUdf_" + CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension;
					if (File.Exists(callaza_sCLUDFXML) == true)
					{
						callaza_dsCL = new DataSet();
						callaza_dsCL.ReadXmlSchema(callaza_sCLUDFXSD);
						callaza_dsCL.ReadXml(callaza_sCLUDFXML);
						if (callaza_dsCL.Tables.Contains("UDF"))
						{
							callaza_iCLUDFCnt += callaza_dsCL.Tables["UDF"].Rows.Count;
						}
						callaza_dsCL.Dispose();
						callaza_dsCL = null;
					}
				}
			}
			// The main entry has ACTION "N" and AKT "Y". It is processed on every upgrade run
			// without a checkbox.
			Hashtable callaza_htR = new Hashtable();
			callaza_htR.Add("INDEX", "0");
			callaza_htR.Add("MAIN", true);
			// PK is read without the existence check used for segments, so for the main add-on it
			// is whatever the version lookup filled in.
			callaza_htR.Add("PK", callaza_htTemp["pk"].ToString());
			callaza_htR.Add("ACOD", callaza_sACod);
			callaza_htR.Add("ANAM", callaza_sAName);
			callaza_htR.Add("AVER", callaza_sAVer);
			callaza_htR.Add("AVEREX", callaza_sAVEREX);
			callaza_htR.Add("TABLE", callaza_sTable);
			callaza_htR.Add("BEFORESQL", "");
			callaza_htR.Add("COMPANY_DS", callaza_dsCompany);
			callaza_htR.Add("COMPANY_CNT", callaza_iCompCnt);
			callaza_htR.Add("COMPANY_OK", callaza_i_clsAddOn.CALLAZA_p_CompanyTestOK);
			callaza_htR.Add("COMPANY_FV", callaza_sCompFV);
			callaza_htR.Add("SP_DS", callaza_dsSP);
			callaza_htR.Add("SP_CNT", callaza_iSPCnt);
			callaza_htR.Add("SP_OK", callaza_i_clsAddOn.CALLAZA_p_CompanySPTestOK);
			callaza_htR.Add("SP_FV", callaza_sSPFV);
			callaza_htR.Add("OB_DS", callaza_dsOB);
			callaza_htR.Add("OB_CNT", callaza_iOBCnt);
			callaza_htR.Add("OB_OK", callaza_i_clsAddOn.CALLAZA_p_CompanyOBTestOK);
			callaza_htR.Add("OB_FV", callaza_sOBFV);
			callaza_htR.Add("CL_XML", callaza_sCLXML);
			callaza_htR.Add("CL_XSD", callaza_sCLXSD);
			callaza_htR.Add("CL_CNT", callaza_iCLCnt);
			callaza_htR.Add("CL_OK", callaza_i_clsAddOn.CALLAZA_p_CompanyCLTestOK);
			callaza_htR.Add("CL_FV", callaza_i_clsAddOn.CALLAZA_p_CompanyCLVersionReq);
			// CL_VCLSDT and CL_VCLSAL start null. CALLAZA_m_ImportCodeList fills CL_VCLSDT, and
			// only for segments.
			callaza_htR.Add("CL_VCLSDT", null);
			callaza_htR.Add("CL_VCLSAL", null);
			callaza_htR.Add("CL_UDFXML", callaza_sCLUDFXML);
			callaza_htR.Add("CL_UDFXSD", callaza_sCLUDFXSD);
			callaza_htR.Add("CL_UDFCNT", callaza_iCLUDFCnt);
			callaza_htR.Add("ACTION", "N");
			callaza_htR.Add("AKT", "Y");
			// OK turns true only after CALLAZA_m_WriteResultToCompany has added the version row.
			callaza_htR.Add("OK", false);
			callaza_htR.Add("VERSIONS", callaza_alR);
			callaza_htR.Add("VER2007", null);
			callaza_htR.Add("CLASS", callaza_i_clsAddOn);
			// START is rewritten before each step to show whether it is the first step run for
			// this entry.
			callaza_htR.Add("START", false);
			// ENABLED is fixed here. Later code-list checks on segments do not change the main
			// entry.
			callaza_htR.Add("ENABLED", callaza_i_bEnabled);
			callaza_htR.Add("MODULES", null);
			callaza_htR.Add("SPECIFIC", null);
			callaza_htR.Add("UP_DS", callaza_dsUP);
			callaza_htR.Add("UP_CNT", callaza_iUPCnt);
			callaza_htR.Add("UP_OK", callaza_i_clsAddOn.CALLAZA_p_CompanyUPTestOK);
			callaza_htR.Add("UP_FV", callaza_sUPFV);
			callaza_htR.Add("TDB_OK", callaza_i_clsAddOn.CALLAZA_p_CompanyTDBTestOK);
			callaza_htR.Add("TDB_FV", callaza_i_clsAddOn.CALLAZA_p_CompanyTDBFileVersion);
			callaza_htR.Add("TDB_FVX", callaza_sTDBFVX);
			callaza_i_alWork.Add(callaza_htR);
			// A failed check adds one more general message after the specific one, so the user is
			// told that actions will be refused.
			if (callaza_i_bEnabled == false)
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResources_04");
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
			}
		}

		/// <summary>
		/// This builds one work entry for each segment of the main add-on, numbered 1.. in the same
		/// order as the dictionary and matched to the form rows CALLAZA_xSnx. There are six rows, so a
		/// seventh segment would find no form item.
		/// </summary>
		private void CALLAZA_m_InitializeResourcesS()
		{
			string callaza_sACod = "";
			string callaza_sAName = "";
			string callaza_sAVer = "";
			DataSet callaza_dsCompany = null;
			DataSet callaza_dsSP = null;
			DataSet callaza_dsOB = null;
			DataSet callaza_dsCL = null;
			DataSet callaza_dsUP = null;
			string callaza_sCompFV = "";
			string callaza_sSPFV = "";
			string callaza_sOBFV = "";
			string callaza_sUPFV = "";
			int callaza_iCompCnt = 0;
			int callaza_iSPCnt = 0;
			int callaza_iOBCnt = 0;
			int callaza_iCLCnt = 0;
			int callaza_iCLUDFCnt = 0;
			int callaza_iUPCnt = 0;

			// With no segments, only the main entry exists and the six rows stay as the form
			// defines them.
			if (CALLAZA_p_MainAddOn.CALLAZA_p_Segments.Count > 0)
			{
				bool callaza_bEnabled = true;
				int callaza_iSegmentIndex = 0;
				CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_clsAddSegm;
				foreach (KeyValuePair<string, List<CALLAZA_Segment>> callaza_kvpSegm in CALLAZA_p_MainAddOn.CALLAZA_p_Segments)
				{
					// The per-segment flag and all counters are reset for each segment, so nothing
					// carries over from the previous one.
					callaza_bEnabled = true;
					callaza_iSegmentIndex++;
					// Only the first CALLAZA_Segment in each list is used to represent the segment.
					callaza_clsAddSegm = callaza_kvpSegm.Value[0].CALLAZA_p_Class;
					callaza_dsCompany = null;
					callaza_dsSP = null;
					callaza_dsOB = null;
					callaza_dsCL = null;
					callaza_dsUP = null;
					callaza_sCompFV = "";
					callaza_sSPFV = "";
					callaza_sOBFV = "";
					callaza_sUPFV = "";
					callaza_iCompCnt = 0;
					callaza_iSPCnt = 0;
					callaza_iOBCnt = 0;
					callaza_iCLCnt = 0;
					callaza_iCLUDFCnt = 0;
					callaza_iUPCnt = 0;
					if (callaza_clsAddSegm.CALLAZA_p_AddOnDataset != null)
					{
						DataSet callaza_dsAddOn = callaza_clsAddSegm.CALLAZA_p_AddOnDataset;
						callaza_sAName = callaza_clsAddSegm.CALLAZA_p_AddOnName;
						callaza_sACod = callaza_clsAddSegm.CALLAZA_p_AddOnCode;
						callaza_sAVer = callaza_clsAddSegm.CALLAZA_p_AddOnDataset.Tables["Addon"].Rows[0]["addonversion"].ToString();
					}
					if (callaza_clsAddSegm.CALLAZA_p_CompanyDataset != null)
					{
						callaza_dsCompany = callaza_clsAddSegm.CALLAZA_p_CompanyDataset;
						callaza_iCompCnt = this.CALLAZA_m_GetPocetPoloziekDB(callaza_dsCompany);
						callaza_sCompFV = callaza_dsCompany.Tables["Company"].Rows[0]["version"].ToString();
					}
					if (callaza_clsAddSegm.CALLAZA_p_SPDataset != null)
					{
						callaza_dsSP = callaza_clsAddSegm.CALLAZA_p_SPDataset;
						if (callaza_dsSP.Tables.Contains("procedure"))
						{
							callaza_iSPCnt += callaza_dsSP.Tables["procedure"].Rows.Count;
						}
						if (callaza_dsSP.Tables.Contains("function"))
						{
							callaza_iSPCnt += callaza_dsSP.Tables["function"].Rows.Count;
						}
						if (callaza_dsSP.Tables.Contains("index"))
						{
							callaza_iSPCnt += callaza_dsSP.Tables["index"].Rows.Count;
						}
						callaza_sSPFV = callaza_dsSP.Tables["SP"].Rows[0]["version"].ToString();
					}
					if (callaza_clsAddSegm.CALLAZA_p_OBDataset != null)
					{
						callaza_dsOB = callaza_clsAddSegm.CALLAZA_p_OBDataset;
						callaza_iOBCnt = callaza_dsOB.Tables["Object"].Rows.Count;
						callaza_sOBFV = callaza_dsOB.Tables["OB"].Rows[0]["version"].ToString();
					}
					if (callaza_clsAddSegm.CALLAZA_p_UPDataset != null)
					{
						callaza_dsUP = callaza_clsAddSegm.CALLAZA_p_UPDataset;
						callaza_iUPCnt = callaza_dsUP.Tables["Permission"].Rows.Count;
						callaza_sUPFV = callaza_dsUP.Tables["Permissions"].Rows[0]["version"].ToString();
					}
					ArrayList callaza_alR = new ArrayList();
					Hashtable callaza_htTemp = new Hashtable();
					// Segments are looked up in the segment version table with the third argument
					// false, while the main add-on's lookup passes true.
					string callaza_sTable = callaza_i_clsAddOn.CALLAZA_p_TableSEGMXX;
					bool callaza_bExist = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable88(callaza_sTable, callaza_sACod, false, ref callaza_htTemp, false);
					string callaza_sAVEREX = callaza_htTemp["ad"].ToString();
					string callaza_sCompFVX = callaza_htTemp["db"].ToString();
					string callaza_sSPFVX = callaza_htTemp["sp"].ToString();
					string callaza_sOBFVX = callaza_htTemp["ob"].ToString();
					string callaza_sCLFVX = callaza_htTemp["cl"].ToString();
					string callaza_sCLCFVX = callaza_htTemp["clc"].ToString();
					string callaza_sAKT = callaza_htTemp["akt"].ToString();
					string callaza_sUPFVX = callaza_htTemp["up"].ToString();
					string callaza_sTDBFVX = callaza_htTemp["tdb"].ToString();
					string callaza_sAction = "";
					string callaza_sAText = "";
					string callaza_sAOText = "";
					string callaza_sActX = "";
					string callaza_sAktX = "";
					string callaza_sAct = "";
					bool callaza_bExist2007 = false;
					DataTable callaza_tbVer2007 = null;
					// When the segment table has no row, the table named prefix + "VER" is tried
					// through the 2007 lookup, and its values replace the ones read so far.
					if (callaza_bExist == false)
					{
						callaza_sTable = callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace + "VER";
						callaza_bExist2007 = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable2007(callaza_sTable, callaza_sACod, ref callaza_htTemp);
						callaza_sAVEREX = callaza_htTemp["ad"].ToString();
						callaza_sCompFVX = callaza_htTemp["db"].ToString();
						callaza_sSPFVX = callaza_htTemp["sp"].ToString();
						callaza_sOBFVX = callaza_htTemp["ob"].ToString();
						callaza_sCLFVX = callaza_htTemp["cl"].ToString();
						callaza_sCLCFVX = callaza_htTemp["clc"].ToString();
						callaza_sAKT = callaza_htTemp["akt"].ToString();
					}
					if (callaza_bExist == false)
					{
						// If that table has a row, CALLAZA_m_MoveVersionTable2007 returns its rows
						// as a DataTable kept in VER2007. CALLAZA_m_WriteResultToCompany later
						// copies each of those rows into the segment table.
						if (callaza_bExist2007 == true)
						{
							callaza_tbVer2007 = CALLAZA_p_Bussiness.CALLAZA_m_MoveVersionTable2007(callaza_sTable, callaza_sACod);
						}
						// TABLE ends up as the segment table in both branches, so any new row is
						// written there.
						callaza_sTable = callaza_i_clsAddOn.CALLAZA_p_TableSEGMXX;
					}
					// Mode A picks one action per segment. A segment that was active, has a row
					// and is not current gets "D" with AKT "N" and SPECIFIC "Y". Any other segment
					// that is not current gets "-". A current active segment gets "D" with AKT
					// "N", and a current inactive one gets "A" with AKT "Y".
					if (callaza_i_sMode == "A")
					{
						callaza_sAText = callaza_clsAddSegm.CALLAZA_p_AddOnActive == true ? callaza_i_sAktivny : callaza_i_sNeaktivny;
						callaza_sAOText = callaza_clsAddSegm.CALLAZA_p_AddOnAllOK == true ? callaza_i_sAktualny : callaza_i_sNeaktualny;
						if ((callaza_clsAddSegm.CALLAZA_p_AddOnWasActive == true) & (callaza_bExist == true) & (callaza_clsAddSegm.CALLAZA_p_AddOnAllOK == false))
						{
							callaza_sAction = "D";
							callaza_sAct = callaza_i_sDeaktivovat;
							callaza_sActX = "N";
							callaza_sAktX = "Y";
						}
						else if (callaza_clsAddSegm.CALLAZA_p_AddOnAllOK == false)
						{
							callaza_sAction = "-";
							callaza_sAct = "-";
						}
						else if (callaza_clsAddSegm.CALLAZA_p_AddOnActive == true)
						{
							callaza_sAction = "D";
							callaza_sAct = callaza_i_sDeaktivovat;
							callaza_sActX = "N";
						}
						else
						{
							callaza_sAction = "A";
							callaza_sAct = callaza_i_sAktivovat;
							callaza_sActX = "Y";
						}
					}
					else if (callaza_i_sMode == "M")
					{
						// Mode M needs no action code. A module button is enabled only for a
						// segment that is current, active and has at least one module.
						callaza_sAText = callaza_clsAddSegm.CALLAZA_p_AddOnActive == true ? callaza_i_sAktivny : callaza_i_sNeaktivny;
						callaza_sAOText = callaza_clsAddSegm.CALLAZA_p_AddOnAllOK == true ? callaza_i_sAktualny : callaza_i_sNeaktualny;
						if (callaza_clsAddSegm.CALLAZA_p_AddOnAllOK == true && callaza_clsAddSegm.CALLAZA_p_AddOnActive == true)
						{
							if (callaza_clsAddSegm.CALLAZA_p_Moduls.Count > 0)
							{
								this.CALLAZA_p_Items["CALLAZA_BS" + callaza_iSegmentIndex + "A"].CALLAZA_p_SboItem.Enabled = true;
							}
							else
							{
								this.CALLAZA_p_Items["CALLAZA_BS" + callaza_iSegmentIndex + "A"].CALLAZA_p_SboItem.Enabled = false;
							}
						}
						else
						{
							this.CALLAZA_p_Items["CALLAZA_BS" + callaza_iSegmentIndex + "A"].CALLAZA_p_SboItem.Enabled = false;
						}
					}
					else if (callaza_i_sMode == "U")
					{
						// Mode U shows the earlier state from CALLAZA_p_AddOnWasActive. A current
						// segment gets "-". An out-of-date one gets "U", with AKT "Y" only when
						// the stored akt value is "Y", so an upgrade keeps the segment's stored
						// active flag.
						callaza_sAText = callaza_clsAddSegm.CALLAZA_p_AddOnWasActive == true ? callaza_i_sAktivny : callaza_i_sNeaktivny;
						callaza_sAOText = callaza_clsAddSegm.CALLAZA_p_AddOnAllOK == true ? callaza_i_sAktualny : callaza_i_sNeaktualny;
						if (callaza_clsAddSegm.CALLAZA_p_AddOnAllOK == true)
						{
							callaza_sAction = "-";
							callaza_sAct = "-";
						}
						else
						{
							callaza_sAction = "U";
							callaza_sAct = callaza_i_sAktualizovat;
							callaza_sActX = (callaza_sAKT == "Y" ? "Y" : "N");
						}
					}
					// Form items are addressed by row number. For example, segment 2 writes
					// CALLAZA_ES2N, CALLAZA_ES2V2, CALLAZA_ES2A and CALLAZA_ES2O.
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ES" + callaza_iSegmentIndex + "N", callaza_sAName);
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ES" + callaza_iSegmentIndex + "V2", callaza_sAVer);
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ES" + callaza_iSegmentIndex + "A", callaza_sAText);
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ES" + callaza_iSegmentIndex + "O", callaza_sAOText);
					// In modes A and U the checkbox caption names the action. This code enables
					// the checkbox only when the action is not "-".
					if (callaza_i_sMode != "M")
					{
						this.CALLAZA_p_Items["CALLAZA_OS" + callaza_iSegmentIndex + "A"].CALLAZA_p_SboCheckBox.Caption = callaza_sAct;
						if (callaza_sAction != "-")
						{
							this.CALLAZA_p_Items["CALLAZA_OS" + callaza_iSegmentIndex + "A"].CALLAZA_p_SboItem.Enabled = true;
						}
					}
					// The stored-version column CALLAZA_ESnV1 and positions 0–6 of VERSIONS come
					// from whichever version table had a row.
					if ((callaza_bExist == true) || (callaza_bExist2007 == true))
					{
						CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ES" + callaza_iSegmentIndex + "V1", callaza_sAVEREX);
						callaza_alR.Add(callaza_sAVEREX);
						callaza_alR.Add(callaza_sCompFVX);
						callaza_alR.Add(callaza_sSPFVX);
						callaza_alR.Add(callaza_sOBFVX);
						callaza_alR.Add(callaza_sCLFVX);
						callaza_alR.Add(callaza_sUPFVX);
						callaza_alR.Add(callaza_sTDBFVX);
					}
					else
					{
						callaza_alR.Add("");
						callaza_alR.Add("");
						callaza_alR.Add("");
						callaza_alR.Add("");
						callaza_alR.Add("");
						callaza_alR.Add("");
						callaza_alR.Add("");
					}
					callaza_alR.Add(callaza_sAVer);
					callaza_alR.Add(callaza_sCompFV);
					callaza_alR.Add(callaza_sSPFV);
					callaza_alR.Add(callaza_sOBFV);
					callaza_alR.Add(callaza_clsAddSegm.CALLAZA_p_CompanyCLVersionReq);
					callaza_alR.Add(callaza_sUPFV);
					callaza_alR.Add(callaza_i_clsAddOn.CALLAZA_p_CompanyTDBFileVersion);
					callaza_iCLCnt = 0;
					callaza_iCLUDFCnt = 0;
					string callaza_sCLXML = "";
					string callaza_sCLXSD = "";
					string callaza_sCLPV = "";
					string callaza_sCLUDFXML = "";
					string callaza_sCLUDFXSD = "";
					// The same code-list file checks as for the main add-on, but a failure clears
					// only this segment's flag, using this method's _01 to _03 messages.
					if (!callaza_clsAddSegm.CALLAZA_p_CompanyCLTestOK || !callaza_clsAddSegm.CALLAZA_p_CompanyTDBTestOK)
					{
						if (callaza_clsAddSegm.CALLAZA_p_CompanyCLVersionReq != "")
						{
							// The localisation code is always the main add-on's, while folders and
							// extensions come from the segment.
							callaza_sCLXML = callaza_clsAddSegm.CALLAZA_p_CodeListDirectoryPath + "CodeList_" + CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + callaza_clsAddSegm.CALLAZA_p_CodeListExtension;
							callaza_sCLXSD = callaza_clsAddSegm.CALLAZA_p_SchemaDirectoryPath + "CodeList_" + CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + callaza_clsAddSegm.CALLAZA_p_SchemaExtension;
							if (File.Exists(callaza_sCLXML) == true)
							{
								callaza_dsCL = new DataSet();
								callaza_dsCL.ReadXmlSchema(callaza_sCLXSD);
								callaza_dsCL.ReadXml(callaza_sCLXML);
								if ((callaza_dsCL.Tables.Contains("CodeList") == true) && (callaza_dsCL.Tables.Contains("SubCodeList") == true) && 
									(callaza_dsCL.Tables["CodeList"].Columns.Contains("CLC") == true) && (callaza_dsCL.Tables["CodeList"].Columns.Contains("Version") == true) && 
									(callaza_dsCL.Tables["CodeList"].Rows.Count > 0))
								{
									string callaza_sLCLC = callaza_dsCL.Tables["CodeList"].Rows[0]["CLC"].ToString();
									callaza_sCLPV = callaza_dsCL.Tables["CodeList"].Rows[0]["Version"].ToString();
									if (callaza_sLCLC == CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq)
									{
										if (callaza_sCLPV == callaza_clsAddSegm.CALLAZA_p_CompanyCLVersionReq)
										{
											foreach (DataTable callaza_tb in callaza_dsCL.Tables)
											{
												if (callaza_tb.TableName == "SubCodeList")
												{
													string callaza_sSboTable;
													foreach (DataRow callaza_r in callaza_tb.Rows)
													{
														callaza_sSboTable = callaza_r["SboTable"].ToString();
														if ((callaza_sSboTable.IndexOf(callaza_clsAddSegm.CALLAZA_p_PrefixNamespace) == -1)
															&& (!((callaza_clsAddSegm.CALLAZA_p_PrefixNamespace2 != "") && (callaza_sSboTable.IndexOf(callaza_clsAddSegm.CALLAZA_p_PrefixNamespace2) != -1)))) continue;
														callaza_iCLCnt += (this.CALLAZA_m_ParseInt(callaza_r["Records"].ToString()) + 1);
													}
												}
											}
										}
										else
										{
											callaza_bEnabled = false;
											callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResourcesS_03");
											CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + callaza_sCLXML, 1, "", "", "");
										}
									}
									else
									{
										callaza_bEnabled = false;
										callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResourcesS_02");
										CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + callaza_sCLXML, 1, "", "", "");
									}
								}
								callaza_dsCL.Dispose();
								callaza_dsCL = null;
							}
							else
							{
								callaza_bEnabled = false;
								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResourcesS_01");
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + callaza_sCLXML, 1, "", "", "");
							}
							callaza_sCLUDFXML = callaza_clsAddSegm.CALLAZA_p_CodeListUdfDirectoryPath + "ComboUdf_" + CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + callaza_clsAddSegm.CALLAZA_p_CodeListExtension;
							callaza_sCLUDFXSD = callaza_clsAddSegm.CALLAZA_p_SchemaDirectoryPath + "ComboUdf_" + CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq + callaza_clsAddSegm.CALLAZA_p_SchemaExtension;
							if (File.Exists(callaza_sCLUDFXML) == true)
							{
								callaza_dsCL = new DataSet();
								callaza_dsCL.ReadXmlSchema(callaza_sCLUDFXSD);
								callaza_dsCL.ReadXml(callaza_sCLUDFXML);
								if (callaza_dsCL.Tables.Contains("UDF"))
								{
									callaza_iCLUDFCnt += callaza_dsCL.Tables["UDF"].Rows.Count;
								}
								callaza_dsCL.Dispose();
								callaza_dsCL = null;
							}
						}
					}
					// A segment may have its own CALLAZA_DBGENERX SQL file, and the first select in it
					// becomes the BEFORESQL check. If the file is missing or cannot be read, the
					// check is skipped.
					string callaza_sSQLXML = callaza_clsAddSegm.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_DBGENERX" + callaza_clsAddSegm.CALLAZA_p_SqlSourceExtension;
					string callaza_sBeforeSQL = "";
					if (File.Exists(callaza_sSQLXML) == true)
					{
						try 
						{
							callaza_sBeforeSQL = callaza_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_sSQLXML,1);
						}
						catch
						{
						}
					}
					Hashtable callaza_htR = new Hashtable();
					callaza_htR.Add("INDEX", callaza_iSegmentIndex.ToString());
					callaza_htR.Add("MAIN", false);
					// PK stays empty when there is no row in the segment table. An empty PK makes
					// CALLAZA_m_WriteResultToCompany insert a new row.
					callaza_htR.Add("PK", callaza_bExist == true ? callaza_htTemp["pk"].ToString() : "");
					callaza_htR.Add("ACOD", callaza_sACod);
					callaza_htR.Add("ANAM", callaza_sAName);
					callaza_htR.Add("AVER", callaza_sAVer);
					callaza_htR.Add("AVEREX", callaza_sAVEREX);
					callaza_htR.Add("TABLE", callaza_sTable);
					callaza_htR.Add("BEFORESQL", callaza_sBeforeSQL);
					callaza_htR.Add("COMPANY_DS", callaza_dsCompany);
					callaza_htR.Add("COMPANY_CNT", callaza_iCompCnt);
					callaza_htR.Add("COMPANY_OK", callaza_clsAddSegm.CALLAZA_p_CompanyTestOK);
					callaza_htR.Add("COMPANY_FV", callaza_sCompFV);
					callaza_htR.Add("SP_DS", callaza_dsSP);
					callaza_htR.Add("SP_CNT", callaza_iSPCnt);
					callaza_htR.Add("SP_OK", callaza_clsAddSegm.CALLAZA_p_CompanySPTestOK);
					callaza_htR.Add("SP_FV", callaza_sSPFV);
					callaza_htR.Add("OB_DS", callaza_dsOB);
					callaza_htR.Add("OB_CNT", callaza_iOBCnt);
					callaza_htR.Add("OB_OK", callaza_clsAddSegm.CALLAZA_p_CompanyOBTestOK);
					callaza_htR.Add("OB_FV", callaza_sOBFV);
					callaza_htR.Add("CL_XML", callaza_sCLXML);
					callaza_htR.Add("CL_XSD", callaza_sCLXSD);
					callaza_htR.Add("CL_CNT", callaza_iCLCnt);
					callaza_htR.Add("CL_OK", callaza_clsAddSegm.CALLAZA_p_CompanyCLTestOK);
					callaza_htR.Add("CL_FV", callaza_clsAddSegm.CALLAZA_p_CompanyCLVersionReq);
					callaza_htR.Add("CL_VCLSDT", null);
					callaza_htR.Add("CL_VCLSAL", null);
					callaza_htR.Add("CL_UDFXML", callaza_sCLUDFXML);
					callaza_htR.Add("CL_UDFXSD", callaza_sCLUDFXSD);
					callaza_htR.Add("CL_UDFCNT", callaza_iCLUDFCnt);
					callaza_htR.Add("ACTION", callaza_sAction);
					callaza_htR.Add("AKT", callaza_sActX);
					callaza_htR.Add("OK", false);
					callaza_htR.Add("VERSIONS", callaza_alR);
					callaza_htR.Add("VER2007", callaza_tbVer2007);
					callaza_htR.Add("CLASS", callaza_clsAddSegm);
					callaza_htR.Add("START", false);
					// A failed main check, which leaves callaza_i_bEnabled false, disables every
					// segment entry as well.
					callaza_htR.Add("ENABLED", callaza_i_bEnabled & callaza_bEnabled);
					callaza_htR.Add("MODULES", null);
					// SPECIFIC is "Y" only in the mode A case of a previously active, out-of-date
					// segment. CALLAZA_m_WriteActivationToCompany uses it to clear
					// CALLAZA_p_AddOnWasActive as well when that segment is switched off.
					callaza_htR.Add("SPECIFIC", callaza_sAktX);
					callaza_htR.Add("UP_DS", callaza_dsUP);
					callaza_htR.Add("UP_CNT", callaza_iUPCnt);
					callaza_htR.Add("UP_OK", callaza_clsAddSegm.CALLAZA_p_CompanyUPTestOK);
					callaza_htR.Add("UP_FV", callaza_sUPFV);
					// The TDB flags and the file version are the main add-on's, so every segment
					// entry follows the main add-on's TDB state.
					callaza_htR.Add("TDB_OK", callaza_i_clsAddOn.CALLAZA_p_CompanyTDBTestOK);
					callaza_htR.Add("TDB_FV", callaza_i_clsAddOn.CALLAZA_p_CompanyTDBFileVersion);
					callaza_htR.Add("TDB_FVX", callaza_sTDBFVX);
					callaza_i_alWork.Add(callaza_htR);
					// A segment that failed its check gets a message naming it. Outside mode M it
					// also gets a disabled checkbox captioned "-".
					if (callaza_bEnabled == false)
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_InitializeResourcesS_04");
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_clsAddSegm.CALLAZA_p_AddOnName);
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
						callaza_sAct = "-";
						if (callaza_i_sMode != "M")
						{
							this.CALLAZA_p_Items["CALLAZA_OS" + callaza_iSegmentIndex + "A"].CALLAZA_p_SboItem.Enabled = false;
							this.CALLAZA_p_Items["CALLAZA_OS" + callaza_iSegmentIndex + "A"].CALLAZA_p_SboCheckBox.Caption = callaza_sAct;
						}
					}
				}
			}
		}

		#region "     GetPocetPoloziekDB     "

		/// <summary>
		/// Counts one for each row of table Table plus one for each child row reached through
		/// relation Table_Column, so two tables with 3 and 5 columns give 2 + 8 = 10. The relation
		/// must exist in the dataset.
		/// </summary>
		private int CALLAZA_m_GetPocetPoloziekDB(DataSet callaza_a_dsCompanyDataSet)
		{
			int callaza_iR = 0;
			string callaza_sRelation = "Table_Column";
			foreach (DataRow callaza_r in callaza_a_dsCompanyDataSet.Tables["Table"].Rows)
			{
				DataRow[] callaza_rc = callaza_r.GetChildRows(callaza_sRelation);
				for (int callaza_i = 0; callaza_i < callaza_rc.Length; callaza_i++)
				{
					callaza_iR++;
				}
				callaza_iR++;
			}
			return callaza_iR;
		}

		#endregion

		#endregion
		#region "     DBGenerator     "

		/// <summary>
		/// Resets the status box and progress bar, starts the upgrade on a new thread and puts the
		/// form back in update mode. When the thread finishes, it calls CALLAZA_m_InitItems, which
		/// returns the form to OK mode.
		/// </summary>
		private void CALLAZA_m_DBGenerator()
		{
			try
			{
				this.CALLAZA_m_InitItems();
				// Each run creates a new thread and overwrites the field, so closing the form
				// aborts only the latest one.
				callaza_i_WorkThread = new Thread(CALLAZA_m_AktualizaciaFirmy);
				callaza_i_WorkThread.Start();
				this.CALLAZA_m_ModeUpdate();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Looks up the status box, clears it and the progress bar, and sets OK mode. It runs
		/// before each run and again when a run finishes.
		/// </summary>
		private void CALLAZA_m_InitItems()
		{
			try
			{
				callaza_DBGENER_sboEPS = (EditText) this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
				callaza_DBGENER_sboEPS.String = "";
				callaza_i_clsProgressBar.CALLAZA_m_Restore();
				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EPB", "");
				this.CALLAZA_m_ModeOk();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Upgrade run on the worker thread. A first pass adds up progress units for the selected
		/// entries and a log is opened. Each selected entry then goes through a fixed chain of
		/// steps, where a step runs only if every earlier one returned true. Only when no selected
		/// entry failed is the mail sent and every entry marked current in memory and on the form.
		/// </summary>
		private void CALLAZA_m_AktualizaciaFirmy()
		{
			try
			{
				// Buttons 1 and 2 stay disabled for the whole run and are enabled again at the end
				// of the try block.
				this.CALLAZA_m_SwitchItemEnable("1", false);
				this.CALLAZA_m_SwitchItemEnable("2", false);
				// Without a passing localisation check no step runs, but the buttons are still
				// enabled again and the items reset.
				if (CALLAZA_p_AddOn.CALLAZA_p_CLCTestOK == true)
				{
					int callaza_iStart;
					bool callaza_bStart, callaza_bCheck0, callaza_bCheck1, callaza_bCheck2, callaza_bCheck3, callaza_bCheck4, callaza_bCheck5, callaza_bCheck6, callaza_bCheck7, callaza_bCheck9, callaza_bCheck10, callaza_bCheckCod1;
					int callaza_iMaxCounter = 0;
					int callaza_iIncrementCount = 0;
					callaza_i_iProcessMessageWidth = 50;
					// Metadata auto-refresh stays off until the form closes, where it is switched
					// back on.
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MetadataAutoRefresh = false;
					string callaza_sItemIndex = "";
					foreach (Hashtable callaza_htTemp in callaza_i_alWork)
					{
						callaza_sItemIndex = callaza_htTemp["INDEX"].ToString();
						// An entry is selected when it is the main add-on, or when its row
						// checkbox is ticked and its action is not "-". The run loop below uses
						// the same test.
						if (((bool)callaza_htTemp["MAIN"] == true) || (CALLAZA_p_Items["CALLAZA_OS" + callaza_sItemIndex + "A"].CALLAZA_p_SboCheckBox.Checked == true && callaza_htTemp["ACTION"].ToString() != "-"))
						{
							// Only enabled entries add to the total, and only for parts that are
							// out of date. If only the structure (10 units) and the code list (20
							// rows, 4 UDFs) are out of date, the entry adds 34. SP and CL also
							// count when the TDB state is out of date.
							if ((bool)callaza_htTemp["ENABLED"] == true)
							{
								if ((bool)callaza_htTemp["COMPANY_OK"] == false)
								{
									callaza_iMaxCounter += (int)callaza_htTemp["COMPANY_CNT"];
								}
								if (((bool)callaza_htTemp["SP_OK"] == false) || ((bool)callaza_htTemp["TDB_OK"] == false))
								{
									callaza_iMaxCounter += (int)callaza_htTemp["SP_CNT"];
								}
								if ((bool)callaza_htTemp["OB_OK"] == false)
								{
									callaza_iMaxCounter += (int)callaza_htTemp["OB_CNT"];
								}
								if (((bool)callaza_htTemp["CL_OK"] == false) || ((bool)callaza_htTemp["TDB_OK"] == false))
								{
									callaza_iMaxCounter += (int)callaza_htTemp["CL_CNT"] + (int)callaza_htTemp["CL_UDFCNT"];
								}
								if ((bool)callaza_htTemp["UP_OK"] == false)
								{
									callaza_iMaxCounter += (int)callaza_htTemp["UP_CNT"];
								}
							}
						}
					}
					// The mail flag starts false and turns true only when a log could be opened.
					// If the log fails, no step runs.
					bool callaza_bSendUpgradeMail = false;
					// An empty callaza_i_sLogFile creates a new log with a header. Otherwise the
					// existing file is appended to.
					if (this.CALLAZA_m_CreateLog(callaza_i_sLogFile == "") == true)
					{
						callaza_bSendUpgradeMail = true;
						CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_clsAddSegm = null;
						string callaza_sMessage = "";
						foreach (Hashtable callaza_htTemp in callaza_i_alWork)
						{
							callaza_sItemIndex = callaza_htTemp["INDEX"].ToString();
							if (((bool)callaza_htTemp["MAIN"] == true) || (CALLAZA_p_Items["CALLAZA_OS" + callaza_sItemIndex + "A"].CALLAZA_p_SboCheckBox.Checked == true && callaza_htTemp["ACTION"].ToString() != "-"))
							{
								// The cancel button is switched on only when a segment entry
								// starts, not for the main add-on.
								if ((bool)callaza_htTemp["MAIN"] == false)
								{
									this.CALLAZA_m_SwitchItemEnable("CALLAZA_BST", true);
								}
								// All step results start true, so a skipped step (its part is
								// current or its file version is empty) does not stop the steps
								// after it.
								callaza_iStart = 0;
								callaza_bCheck0 = true;
								callaza_bCheck1 = true;
								callaza_bCheck2 = true;
								callaza_bCheck3 = true;
								callaza_bCheck4 = true;
								callaza_bCheck5 = true;
								callaza_bCheck6 = true;
								callaza_bCheck7 = true;
								callaza_bCheck9 = true;
								callaza_bCheck10 = true;
								callaza_bCheckCod1 = true;
								callaza_bStart = true;
								callaza_clsAddSegm = (CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_htTemp["CLASS"];
								// Every progress text for this entry starts with the entry's name
								// and " :: ".
								callaza_i_sMessageIdent = callaza_htTemp["ANAM"].ToString() + " :: ";
								this.CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent);
								// Each step follows the same pattern. It marks that an action
								// happened, sets START true only if no earlier step of this entry
								// ran (iStart still 0), counts itself and then runs.
								if (callaza_htTemp["BEFORESQL"].ToString() != "")
								{
									callaza_i_bAction = true;
									callaza_bCheck0 = false;
									callaza_bStart = ((callaza_iStart == 0) ? true : false);
									callaza_iStart = callaza_iStart + 1;
									callaza_htTemp["START"] = callaza_bStart;
									callaza_bCheck0 = this.CALLAZA_m_BeforeSQLActions(callaza_clsAddSegm, callaza_htTemp);
								}
								// The structure step runs only when the structure is out of date.
								if (callaza_bCheck0 == true && (bool)callaza_htTemp["COMPANY_OK"] == false)
								{
									callaza_i_bAction = true;
									callaza_bCheck1 = false;
									callaza_bStart = ((callaza_iStart == 0) ? true : false);
									callaza_iStart = callaza_iStart + 1;
									callaza_htTemp["START"] = callaza_bStart;
									callaza_bCheck1 = this.CALLAZA_m_GenerateStructureDB(callaza_clsAddSegm, callaza_htTemp, callaza_iMaxCounter, ref callaza_iIncrementCount);
								}
								// Procedures, objects, code lists and permissions are skipped when
								// their file version is empty, which is the case when the add-on
								// has no dataset or requirement for that part.
								if (callaza_bCheck0 == true && callaza_bCheck1 == true && callaza_htTemp["SP_FV"].ToString() != String.Empty)
								{
									if (((bool)callaza_htTemp["SP_OK"] == false) || ((bool)callaza_htTemp["TDB_OK"] == false))
									{
										callaza_i_bAction = true;
										callaza_bCheck2 = false;
										callaza_bStart = ((callaza_iStart == 0) ? true : false);
										callaza_iStart = callaza_iStart + 1;
										callaza_htTemp["START"] = callaza_bStart;
										callaza_bCheck2 = this.CALLAZA_m_GenerateStoredProcedures(callaza_clsAddSegm, callaza_htTemp, callaza_iMaxCounter, ref callaza_iIncrementCount);
									}
								}
								if (callaza_bCheck0 == true && callaza_bCheck1 == true && callaza_bCheck2 == true && callaza_htTemp["OB_FV"].ToString() != String.Empty)
								{
									if ((bool)callaza_htTemp["OB_OK"] == false)
									{
										callaza_i_bAction = true;
										callaza_bCheck3 = false;
										callaza_bStart = ((callaza_iStart == 0) ? true : false);
										callaza_iStart = callaza_iStart + 1;
										callaza_htTemp["START"] = callaza_bStart;
										callaza_bCheck3 = this.CALLAZA_m_GenerateObjects(callaza_clsAddSegm, callaza_htTemp, callaza_iMaxCounter, ref callaza_iIncrementCount);
									}
								}
								// Batch actions run whenever the earlier steps succeeded, even if
								// nothing was out of date. CALLAZA_m_BatchActions returns true
								// when the procedure does not exist.
								if (callaza_bCheck0 == true && callaza_bCheck1 == true && callaza_bCheck2 == true && callaza_bCheck3 == true)
								{
									callaza_i_bAction = true;
									callaza_bCheck4 = false;
									callaza_bStart = ((callaza_iStart == 0) ? true : false);
									callaza_iStart = callaza_iStart + 1;
									callaza_htTemp["START"] = callaza_bStart;
									callaza_bCheck4 = this.CALLAZA_m_BatchActions(callaza_clsAddSegm, callaza_htTemp);
								}
								if (callaza_bCheck0 == true && callaza_bCheck1 == true && callaza_bCheck2 == true && callaza_bCheck3 == true && callaza_bCheck4 == true && callaza_htTemp["CL_FV"].ToString() != String.Empty)
								{
									if (((bool)callaza_htTemp["CL_OK"] == false) || ((bool)callaza_htTemp["TDB_OK"] == false))
									{
										callaza_i_bAction = true;
										callaza_bCheck5 = false;
										callaza_bStart = ((callaza_iStart == 0) ? true : false);
										callaza_iStart = callaza_iStart + 1;
										callaza_htTemp["START"] = callaza_bStart;
										callaza_bCheck5 = this.CALLAZA_m_ImportCodeList(callaza_clsAddSegm, callaza_htTemp, callaza_iMaxCounter, ref callaza_iIncrementCount);
									}
								}
								// The permission step does not set callaza_bCheck9 false before
								// running, so when the step is skipped the flag keeps its starting
								// value true.
								if (callaza_bCheck0 == true && callaza_bCheck1 == true && callaza_bCheck2 == true && callaza_bCheck3 == true && callaza_bCheck4 == true && callaza_bCheck5 == true && callaza_htTemp["UP_FV"].ToString() != String.Empty)
								{
									if ((bool)callaza_htTemp["UP_OK"] == false)
									{
										callaza_i_bAction = true;
										callaza_bStart = ((callaza_iStart == 0) ? true : false);
										callaza_iStart = callaza_iStart + 1;
										callaza_htTemp["START"] = callaza_bStart;
										callaza_bCheck9 = this.CALLAZA_m_GenerateUserPermissionTree(callaza_clsAddSegm, callaza_htTemp, callaza_iMaxCounter, ref callaza_iIncrementCount);
									}
								}
								// After actions, modules, reports and report menus also run on
								// every successful pass. Each of them returns true when there is
								// nothing to do for this entry.
								if (callaza_bCheck0 == true && callaza_bCheck1 == true && callaza_bCheck2 == true && callaza_bCheck3 == true && callaza_bCheck4 == true && callaza_bCheck5 == true && callaza_bCheck9 == true)
								{
									callaza_i_bAction = true;
									callaza_bCheck6 = false;
									callaza_bStart = ((callaza_iStart == 0) ? true : false);
									callaza_iStart = callaza_iStart + 1;
									callaza_htTemp["START"] = callaza_bStart;
									callaza_bCheck6 = this.CALLAZA_m_AfterActions(callaza_clsAddSegm, callaza_htTemp);
								}
								if (callaza_bCheck0 == true && callaza_bCheck1 == true && callaza_bCheck2 == true && callaza_bCheck3 == true && callaza_bCheck4 == true && callaza_bCheck5 == true && callaza_bCheck9 == true && callaza_bCheck6 == true)
								{
									callaza_i_bAction = true;
									callaza_bCheck7 = false;
									callaza_bStart = ((callaza_iStart == 0) ? true : false);
									callaza_iStart = callaza_iStart + 1;
									callaza_htTemp["START"] = callaza_bStart;
									callaza_bCheck7 = this.CALLAZA_m_SetModuls(callaza_clsAddSegm, callaza_htTemp);
								}
								if (callaza_bCheck0 == true && callaza_bCheck1 == true && callaza_bCheck2 == true && callaza_bCheck3 == true && callaza_bCheck4 == true && callaza_bCheck5 == true && callaza_bCheck9 == true && callaza_bCheck6 == true && callaza_bCheck7 == true)
								{
									callaza_i_bAction = true;
									callaza_bCheck10 = false;
									callaza_bStart = ((callaza_iStart == 0) ? true : false);
									callaza_iStart = callaza_iStart + 1;
									callaza_htTemp["START"] = callaza_bStart;
									callaza_bCheck10 = this.CALLAZA_m_SetRpts(callaza_clsAddSegm, callaza_htTemp);
								}
								if (callaza_bCheck0 == true && callaza_bCheck1 == true && callaza_bCheck2 == true && callaza_bCheck3 == true && callaza_bCheck4 == true && callaza_bCheck5 == true && callaza_bCheck9 == true && callaza_bCheck6 == true && callaza_bCheck7 == true && callaza_bCheck10 == true)
								{
									callaza_i_bAction = true;
									callaza_bCheckCod1 = false;
									callaza_bStart = ((callaza_iStart == 0) ? true : false);
									callaza_iStart = callaza_iStart + 1;
									callaza_htTemp["START"] = callaza_bStart;
									callaza_bCheckCod1 = this.CALLAZA_m_SetRptSAPMenus(callaza_clsAddSegm, callaza_htTemp);
								}
								// The version row is written only when every step succeeded. Its
								// result is ANDed into the mail flag, and m_PrepareUpgradeMail
								// gets the add-on and the running message by ref.
								if (callaza_bCheck0 == true && callaza_bCheck1 == true && callaza_bCheck2 == true && callaza_bCheck3 == true && callaza_bCheck4 == true && callaza_bCheck5 == true && callaza_bCheck9 == true && callaza_bCheck6 == true && callaza_bCheck7 == true && callaza_bCheck10 == true && callaza_bCheckCod1 == true)
								{
									callaza_bSendUpgradeMail &= this.CALLAZA_m_WriteResultToCompany(callaza_clsAddSegm, callaza_htTemp);
									CALLAZA_p_Bussiness.m_PrepareUpgradeMail((bool)callaza_htTemp["MAIN"], ref callaza_clsAddSegm, ref callaza_sMessage);
								}
								else
								{
									// Any failed step clears the mail flag, and that flag later
									// selects the failure branch for the whole run.
									callaza_bSendUpgradeMail = false;
								}
							}
							else
							{
								// Segment rows that were not selected (unticked, or with action
								// "-") are disabled.
								if ((bool)callaza_htTemp["MAIN"] == false)
								{
									CALLAZA_p_Items["CALLAZA_OS" + callaza_sItemIndex + "A"].CALLAZA_p_SboItem.Enabled = false;
								}
							}
							// The cancel check is inside the selection test, so it takes effect
							// only after a selected entry.
							if (callaza_i_bStorno == true)
							{
								break;
							}
						}
						if (callaza_bSendUpgradeMail == true)
						{
							// The mail is sent only when the message collected some text.
							if (callaza_sMessage != "")
							{
								CALLAZA_p_Bussiness.m_SendUpgradeMail(callaza_sMessage);
							}
							// After a run with no failures, every entry is marked current so a
							// second run does nothing. callaza_bAllSegmentsUpgraded becomes true
							// only if the main add-on and every segment are current.
							// callaza_bUpgradeNotCompleted stays true while the main add-on is out
							// of date or a previously active segment is still out of date.
							bool callaza_bAllSegmentsUpgraded = false;
							bool callaza_bUpgradeNotCompleted = true;
							foreach (Hashtable callaza_htTemp in callaza_i_alWork)
							{
								callaza_htTemp["START"] = false;
								callaza_htTemp["COMPANY_OK"] = true;
								callaza_htTemp["SP_OK"] = true;
								callaza_htTemp["OB_OK"] = true;
								callaza_htTemp["CL_OK"] = true;
								callaza_htTemp["UP_OK"] = true;
								callaza_htTemp["TDB_OK"] = true;
								callaza_clsAddSegm = (CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_htTemp["CLASS"];
								if ((bool)callaza_htTemp["MAIN"] == true)
								{
									// The main entry comes first, so it sets both flags before the
									// segments are combined in with &= and |=. If the main add-on
									// and segment 1 are current but segment 2 was active and is
									// still out of date, AllSegmentsUpgraded is false and
									// UpgradeNotCompleted is true.
									callaza_bAllSegmentsUpgraded = callaza_clsAddSegm.CALLAZA_p_AddOnAllOK;
									callaza_bUpgradeNotCompleted = callaza_clsAddSegm.CALLAZA_p_AddOnAllOK == false ? true : false;
									// The header's stored-version field now shows the shipped
									// version.
									this.CALLAZA_p_Items["CALLAZA_EAD1"].CALLAZA_p_ValueConverted = callaza_htTemp["AVER"].ToString();
									callaza_htTemp["AVEREX"] = callaza_htTemp["AVER"];
								}
								else
								{
									callaza_bAllSegmentsUpgraded &= callaza_clsAddSegm.CALLAZA_p_AddOnAllOK;
									callaza_bUpgradeNotCompleted |= (callaza_clsAddSegm.CALLAZA_p_AddOnWasActive == true && callaza_clsAddSegm.CALLAZA_p_AddOnAllOK == false) ? true : false;
									if (callaza_htTemp["ACTION"].ToString() != "-")
									{
										callaza_sItemIndex = callaza_htTemp["INDEX"].ToString();
										// Ticked rows are shown as current: the stored version
										// equals the shipped one, the checkbox is unticked, its
										// caption is cleared and it is disabled.
										if (this.CALLAZA_p_Items["CALLAZA_OS" + callaza_sItemIndex + "A"].CALLAZA_p_SboCheckBox.Checked == true)
										{
											callaza_htTemp["AVEREX"] = callaza_htTemp["AVER"];
											this.CALLAZA_p_Items["CALLAZA_ES" + callaza_sItemIndex + "V1"].CALLAZA_p_ValueConverted = callaza_htTemp["AVER"].ToString();
											this.CALLAZA_p_Items["CALLAZA_OS" + callaza_sItemIndex + "A"].CALLAZA_p_ValueConverted = "N";
											this.CALLAZA_p_Items["CALLAZA_OS" + callaza_sItemIndex + "A"].CALLAZA_p_SboCheckBox.Caption = "";
											this.CALLAZA_p_Items["CALLAZA_ES" + callaza_sItemIndex + "O"].CALLAZA_p_ValueConverted = callaza_i_sAktualny;
											this.CALLAZA_p_Items["CALLAZA_OS" + callaza_sItemIndex + "A"].CALLAZA_p_SboItem.Enabled = false;
										}
									}
								}
							}
							// Both results are stored on the main add-on. On close,
							// AllSegmentsUpgraded decides whether the upgrade menu entries are
							// removed.
							CALLAZA_p_MainAddOn.CALLAZA_p_AllSegmentsUpgraded = callaza_bAllSegmentsUpgraded;
							CALLAZA_p_MainAddOn.CALLAZA_p_UpgradeNotCompleted = callaza_bUpgradeNotCompleted;
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_AktualizaciaFirmy_01");
							CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, CALLAZA_p_AddOn, "\r\n" + callaza_i_sErrMsg);
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
							this.CALLAZA_m_ModeOk();
						}
						else
						{
							// On failure, every actionable segment row that is still enabled is
							// unticked, loses its caption and is disabled, so the same segments
							// cannot be selected again on this form.
							foreach (Hashtable callaza_htTemp in callaza_i_alWork)
							{
								if ((bool)callaza_htTemp["MAIN"] == false)
								{
									if (callaza_htTemp["ACTION"].ToString() != "-")
									{
										callaza_sItemIndex = callaza_htTemp["INDEX"].ToString();
										if (CALLAZA_p_Items["CALLAZA_OS" + callaza_sItemIndex + "A"].CALLAZA_p_SboItem.Enabled)
										{
											this.CALLAZA_p_Items["CALLAZA_OS" + callaza_sItemIndex + "A"].CALLAZA_p_ValueConverted = "N";
											this.CALLAZA_p_Items["CALLAZA_OS" + callaza_sItemIndex + "A"].CALLAZA_p_SboCheckBox.Caption = "";
											this.CALLAZA_p_Items["CALLAZA_OS" + callaza_sItemIndex + "A"].CALLAZA_p_SboItem.Enabled = false;
										}
									}
								}
							}
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_AktualizaciaFirmy_02");
							CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, CALLAZA_p_AddOn, "\r\n" + callaza_i_sErrMsg);
							// The log path is added to the message before CALLAZA_m_CloseLog
							// clears callaza_i_sLogFile.
							callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_AktualizaciaFirmy_03");
							callaza_i_sErrMsg = callaza_i_sErrMsg + callaza_i_sLogFile;
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
						}
						// Closing the log empties callaza_i_sLogFile, so the next run creates a
						// new log file.
						this.CALLAZA_m_CloseLog();
					}
				}
				this.CALLAZA_m_SwitchItemEnable("1", true);
				this.CALLAZA_m_SwitchItemEnable("2", true);
				this.CALLAZA_m_SwitchItemEnable("CALLAZA_BST", false);
				// Clears the status text and progress bar and returns the form to OK mode.
				this.CALLAZA_m_InitItems();
			}
			catch (Exception ex)
			{
				// Any exception from a step ends the whole run and is shown in a message box.
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Runs the segment's BEFORESQL text through the segment's business helper. A false result
		/// logs the error text the helper returned, shows it to the user, and stops every later
		/// step of this entry.
		/// </summary>
		private bool CALLAZA_m_BeforeSQLActions(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp)
		{
			bool callaza_bR = false;
			try
			{
				// Starts a log section titled PRIMARY UPDATE for this entry.
				CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_a_clsAddSegm, callaza_a_htTemp, "PRIMARY UPDATE");
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BeforeSQLActions_01");
				this.CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);
				string callaza_sErr = "";
				// The select is trimmed before it is passed on.
				callaza_bR = callaza_a_clsAddSegm.CALLAZA_p_Bussiness.m_CheckBeforeActions(callaza_a_htTemp["BEFORESQL"].ToString().Trim(), ref callaza_sErr);
				if (callaza_bR == true)
				{
					CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, "BeforeSQLActions" + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
				}
				else
				{
					CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_sErr);
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_sErr, 1, "", "", "");
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return callaza_bR;
		}

		/// <summary>
		/// Creates a structure processor for this entry, gives it the shared log and texts, sends
		/// its progress to the bar and returns its result. The processor writes the updated
		/// progress count back through callaza_a_iIncrementCount.
		/// </summary>
		private bool CALLAZA_m_GenerateStructureDB(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
		{
			bool callaza_bR = false;
			// Cleared first, so a cancel click cannot reach a processor from an earlier step.
			callaza_i_clsDBGenerSQL = null;
			try
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerateStructureDB_01");
				this.CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);
				callaza_i_clsDBGenerSQL = new CALLAZA_DBGenerSQL(callaza_a_clsAddSegm, this.CALLAZA_p_SboCompany, ref callaza_i_swLog);
				// Each processor starts with its cancel flag false, and only the cancel button
				// sets it.
				callaza_i_clsDBGenerSQL.CALLAZA_p_Storno = false;
				callaza_i_clsDBGenerSQL.CALLAZA_p_ProcessMessageWidth = callaza_i_iProcessMessageWidth;
				callaza_i_clsDBGenerSQL.CALLAZA_p_Exist = callaza_i_sExist;
				callaza_i_clsDBGenerSQL.CALLAZA_p_GenOK = callaza_i_sGenOK;
				callaza_i_clsDBGenerSQL.CALLAZA_p_ModOK = callaza_i_sModOK;
				callaza_i_clsDBGenerSQL.CALLAZA_p_NotModOK = callaza_i_sNotModOK;
				callaza_i_clsDBGenerSQL.CALLAZA_p_GenChyba = callaza_i_sGenChyba;
				callaza_i_clsDBGenerSQL.CALLAZA_p_GenStorno = callaza_i_sStorno;
				// Progress events from the processor update the shared progress bar.
				callaza_i_clsDBGenerSQL.callaza_Inserting += new CALLAZA.Base.DBGenerSql.callaza_InsertingEventHandler(this.CALLAZA_m_OnInsertingDB);
				callaza_bR = callaza_i_clsDBGenerSQL.CALLAZA_m_DBGenerCompany(callaza_a_htTemp, callaza_a_iMaxCounter, out callaza_a_iIncrementCount);
			}
			catch (Exception ex)
			{
				callaza_bR = false;
				throw ex;
			}
			finally
			{
				if (callaza_i_clsDBGenerSQL != null)
				{
					// A new delegate for the same method and target is equal to the one that was
					// added, so this removes the handler. The field is then cleared so the cancel
					// button skips it.
					callaza_i_clsDBGenerSQL.callaza_Inserting -= new CALLAZA.Base.DBGenerSql.callaza_InsertingEventHandler(this.CALLAZA_m_OnInsertingDB);
					callaza_i_clsDBGenerSQL = null;
				}
				// A full garbage collection is forced after each step.
				GC.Collect();
			}
			return callaza_bR;
		}

		/// <summary>
		/// Same pattern as the structure step, but it runs the procedure, function and index
		/// scripts. The SQL text returned through callaza_sSQLQuery is not passed on.
		/// </summary>
		private bool CALLAZA_m_GenerateStoredProcedures(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
		{
			bool callaza_bR = false;
			string callaza_sSQLQuery = string.Empty;
			callaza_i_clsDBGenerSQL = null;
			try
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerateStoredProcedures_01");
				this.CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);
				callaza_i_clsDBGenerSQL = new CALLAZA_DBGenerSQL(callaza_a_clsAddSegm, this.CALLAZA_p_SboCompany, ref callaza_i_swLog);
				callaza_i_clsDBGenerSQL.CALLAZA_p_Storno = false;
				callaza_i_clsDBGenerSQL.CALLAZA_p_ProcessMessageWidth = callaza_i_iProcessMessageWidth;
				callaza_i_clsDBGenerSQL.CALLAZA_p_Exist = callaza_i_sExist;
				callaza_i_clsDBGenerSQL.CALLAZA_p_GenOK = callaza_i_sGenOK;
				callaza_i_clsDBGenerSQL.CALLAZA_p_ModOK = callaza_i_sModOK;
				callaza_i_clsDBGenerSQL.CALLAZA_p_NotModOK = callaza_i_sNotModOK;
				callaza_i_clsDBGenerSQL.CALLAZA_p_GenChyba = callaza_i_sGenChyba;
				callaza_i_clsDBGenerSQL.CALLAZA_p_GenStorno = callaza_i_sStorno;
				callaza_i_clsDBGenerSQL.callaza_Inserting += new CALLAZA.Base.DBGenerSql.callaza_InsertingEventHandler(this.CALLAZA_m_OnInsertingDB);
				callaza_bR = callaza_i_clsDBGenerSQL.CALLAZA_m_DBGenerStoredProcedures(callaza_a_htTemp, callaza_a_iMaxCounter, out callaza_a_iIncrementCount, out callaza_sSQLQuery);
			}
			catch (Exception ex)
			{
				callaza_bR = false;
				throw ex;
			}
			finally
			{
				if (callaza_i_clsDBGenerSQL != null)
				{
					callaza_i_clsDBGenerSQL.callaza_Inserting -= new CALLAZA.Base.DBGenerSql.callaza_InsertingEventHandler(this.CALLAZA_m_OnInsertingDB);
					callaza_i_clsDBGenerSQL = null;
				}
				GC.Collect();
			}
			return callaza_bR;
		}

		/// <summary>
		/// Same pattern as the structure step, generating the add-on's objects through
		/// CALLAZA_m_DBGenerObjects.
		/// </summary>
		private bool CALLAZA_m_GenerateObjects(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
		{
			bool callaza_bR = false;
			callaza_i_clsDBGenerSQL = null;
			try
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerateObjects_01");
				this.CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);
				callaza_i_clsDBGenerSQL = new CALLAZA_DBGenerSQL(callaza_a_clsAddSegm, this.CALLAZA_p_SboCompany, ref callaza_i_swLog);
				callaza_i_clsDBGenerSQL.CALLAZA_p_Storno = false;
				callaza_i_clsDBGenerSQL.CALLAZA_p_ProcessMessageWidth = callaza_i_iProcessMessageWidth;
				callaza_i_clsDBGenerSQL.CALLAZA_p_Exist = callaza_i_sExist;
				callaza_i_clsDBGenerSQL.CALLAZA_p_GenOK = callaza_i_sGenOK;
				callaza_i_clsDBGenerSQL.CALLAZA_p_ModOK = callaza_i_sModOK;
				callaza_i_clsDBGenerSQL.CALLAZA_p_NotModOK = callaza_i_sNotModOK;
				callaza_i_clsDBGenerSQL.CALLAZA_p_GenChyba = callaza_i_sGenChyba;
				callaza_i_clsDBGenerSQL.CALLAZA_p_GenStorno = callaza_i_sStorno;
				callaza_i_clsDBGenerSQL.callaza_Inserting += new CALLAZA.Base.DBGenerSql.callaza_InsertingEventHandler(this.CALLAZA_m_OnInsertingDB);
				callaza_bR = callaza_i_clsDBGenerSQL.CALLAZA_m_DBGenerObjects(callaza_a_htTemp, callaza_a_iMaxCounter, out callaza_a_iIncrementCount);
			}
			catch (Exception ex)
			{
				callaza_bR = false;
				throw ex;
			}
			finally
			{
				if (callaza_i_clsDBGenerSQL != null)
				{
					callaza_i_clsDBGenerSQL.callaza_Inserting -= new CALLAZA.Base.DBGenerSql.callaza_InsertingEventHandler(this.CALLAZA_m_OnInsertingDB);
					callaza_i_clsDBGenerSQL = null;
				}
				GC.Collect();
			}
			return callaza_bR;
		}

		/// <summary>
		/// Runs this entry's batch procedure if it exists. Its name is sp_ + main prefix + add-on
		/// code + _BatchActions, with X added for the main add-on. For prefix "AB" and code "CD"
		/// that is sp_ABCD_BatchActions or sp_ABCD_BatchActionsX. A procedure that does not exist
		/// counts as done.
		/// </summary>
		private bool CALLAZA_m_BatchActions(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp)
		{
			bool callaza_bR = false;
			bool callaza_bAction = false;
			// The prefix comes from the main add-on (CALLAZA_p_AddOn), for segments as well.
			string callaza_sNameSP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_a_htTemp["ACOD"].ToString() + "_BatchActions";
			if ((bool)callaza_a_htTemp["MAIN"] == true)
			{
				callaza_sNameSP += "X";
			}
			try
			{
				if (this.CALLAZA_m_VerifySP(callaza_sNameSP) == true)
				{
					CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_a_clsAddSegm, callaza_a_htTemp, "DATA UPDATE");
					callaza_bAction = true;
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BatchActions_01");
					this.CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);
					CALLAZA_StoredProc callaza_clsSP = new CALLAZA_StoredProc(CALLAZA_p_AddOn, this.CALLAZA_p_SboCompany);
					CALLAZA_ResultSP callaza_clsSPR = null;
					string callaza_sStep = "";
					ArrayList callaza_arPar = new ArrayList();
					// The main add-on passes three values: prefix, code and global table prefix. A
					// segment passes four: the second prefix when set, else the first; then its
					// code; then its add-on prefix; then code or add-on prefix depending on
					// CALLAZA_p_TablePrefix.
					if ((bool)callaza_a_htTemp["MAIN"] == true)
					{
						callaza_arPar.Add(callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace);
						callaza_arPar.Add(callaza_a_clsAddSegm.CALLAZA_p_AddOnCode);
						callaza_arPar.Add(callaza_a_clsAddSegm.CALLAZA_p_GlobalTablePrefix);
					}
					else
					{
						callaza_arPar.Add((callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace2 != "") ? callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace2 : callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace);
						callaza_arPar.Add(callaza_a_clsAddSegm.CALLAZA_p_AddOnCode);
						callaza_arPar.Add(callaza_a_clsAddSegm.CALLAZA_p_AddOnPrefix);
						callaza_arPar.Add((callaza_a_clsAddSegm.CALLAZA_p_TablePrefix == CALLAZA_e_TablePrefix.Addon) ? callaza_a_clsAddSegm.CALLAZA_p_AddOnCode : callaza_a_clsAddSegm.CALLAZA_p_AddOnPrefix);
					}
					callaza_clsSPR = callaza_clsSP.CALLAZA_m_RunSP(callaza_sNameSP, callaza_arPar);
					// On error, the log gets an aligned error line followed by the error text, and
					// the user gets a message box.
					if (callaza_clsSPR.CALLAZA_p_IsError == true)
					{
						callaza_bR = false;
						callaza_sStep = "";
						// The procedure can report the step that failed in the CALLAZA_LogErrCode
						// column, and this is added at the front of the error as "Step=...".
						if (callaza_clsSPR.CALLAZA_p_ResultTable.Rows.Count > 0)
						{
							if (callaza_clsSPR.CALLAZA_p_ResultTable.Columns.Contains("CALLAZA_LogErrCode"))
							{
								callaza_sStep = callaza_clsSPR.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString();
							}
							if (callaza_sStep != "")
							{
								callaza_sStep = "Step=" + callaza_sStep + "\r\n";
							}
						}
						CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, callaza_sNameSP + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
						CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_sStep + callaza_clsSPR.CALLAZA_p_ErrorDescription);
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_sStep + callaza_clsSPR.CALLAZA_p_ErrorDescription, 1, "", "", "");
					}
					else
					{
						CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, callaza_sNameSP + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
						callaza_bR = true;
					}
				}
				else
				{
					callaza_bR = true;
				}
			}
			catch (Exception ex)
			{
				callaza_bR = false;
				CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, ex.Message);
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			finally
			{
				// CALLAZA_DBEXEC.CALLAZA_m_ExecBatch runs only after the procedure existed and
				// succeeded. Its error text is not read, so it does not change the step's result.
				if (callaza_bAction == true)
				{
					if (callaza_bR == true)
					{
						string callaza_sError;
						CALLAZA_DBEXEC.CALLAZA_m_ExecBatch(CALLAZA_p_AddOn, this, callaza_a_htTemp, out callaza_sError);
					}
				}
			}
			return callaza_bR;
		}

		/// <summary>
		/// Returns true when a procedure with that name exists in the current schema, checked
		/// through SYS.OBJECTS. Errors are thrown again with a prefix naming this check.
		/// </summary>
		private bool CALLAZA_m_VerifySP(string callaza_a_sNameSP)
		{
			bool callaza_bR = false;
			CALLAZA_DataSupply callaza_cldata = null;
			string callaza_sSQLQuery = "SELECT * FROM SYS.OBJECTS WHERE SCHEMA_NAME=CURRENT_SCHEMA AND OBJECT_TYPE='PROCEDURE' AND OBJECT_NAME=N'callaza_parameter'";
			try
			{
				// Single quotes are doubled, so the name sp_A'B is compared as N'sp_A''B' and
				// stays one string literal.
				callaza_sSQLQuery = callaza_sSQLQuery.Replace("callaza_parameter", callaza_a_sNameSP.Replace("'", "''"));
				callaza_cldata = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_sSQLQuery);
				if (callaza_cldata.CALLAZA_p_Rows.Count > 0)
				{
					callaza_bR = true;
				}
			}
			catch (Exception ex)
			{
				throw new Exception("CALLAZA_StroredProc :: VerifySP :: " + ex.Message);
			}
			finally
			{
				if (callaza_cldata != null)
				{
					callaza_cldata.Dispose();
				}
			}
			return callaza_bR;
		}

		/// <summary>
		/// Deletes this add-on's code-list rows and inserts them again from the file, followed by
		/// the UDF values and the default-setup procedure. The fill runs only if the delete
		/// succeeded, and an exception becomes false with a message.
		/// </summary>
		private bool CALLAZA_m_ImportCodeList(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
		{
			bool callaza_bR = true;
			try
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportCodeList_01");
				this.CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);
				if ((bool)callaza_a_htTemp["MAIN"] == false)
				{
					// Segments load CL_VCLSDT through CALLAZA_m_GetVCLS before the delete. For the
					// main add-on it stays null.
					callaza_a_htTemp["CL_VCLSDT"] = callaza_a_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_GetVCLS(callaza_a_clsAddSegm.CALLAZA_p_AddOnCode);
				}
				callaza_bR = callaza_bR & this.CALLAZA_m_DeleteCodeList(callaza_a_clsAddSegm, callaza_a_htTemp, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount);
				if (callaza_bR == true)
				{
					callaza_bR = callaza_bR & this.CALLAZA_m_FillCodeList(callaza_a_clsAddSegm, callaza_a_htTemp, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount);
				}
			}
			catch (Exception ex)
			{
				callaza_bR = false;
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			return callaza_bR;
		}

		/// <summary>
		/// Creates the code-list processor, routes its delete progress to the bar and deletes the
		/// rows. The processor stays in the field during the call so a cancel can reach it.
		/// </summary>
		private bool CALLAZA_m_DeleteCodeList(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
		{
			bool callaza_bR = false;
			callaza_i_clsCodeListSQL = null;
			try
			{
				callaza_i_clsCodeListSQL = new CALLAZA_CodeListSQL(callaza_a_clsAddSegm, this.CALLAZA_p_SboCompany, ref callaza_i_swLog);
				callaza_i_clsCodeListSQL.CALLAZA_p_Storno = false;
				callaza_i_clsCodeListSQL.CALLAZA_p_ProcessMessageWidth = callaza_i_iProcessMessageWidth;
				callaza_i_clsCodeListSQL.CALLAZA_p_GenOK = callaza_i_sGenOK;
				callaza_i_clsCodeListSQL.CALLAZA_p_GenChyba = callaza_i_sGenChyba;
				callaza_i_clsCodeListSQL.CALLAZA_p_GenStorno = callaza_i_sStorno;
				callaza_i_clsCodeListSQL.callaza_Deleting += new callaza_DeletingEventHandler(this.CALLAZA_m_OnDeletingCL);
				// Only rows from this add-on's own CALLAZA user table are deleted. The table name is
				// "U_" + prefix + "CALLAZA".
				callaza_bR = callaza_i_clsCodeListSQL.CALLAZA_m_DeleteCodeListFromSQL(callaza_a_htTemp, "U_" + ((callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace2 != "") ? callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace2 : callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace) + "CALLAZA", "CALLAZA", callaza_a_iMaxCounter, out callaza_a_iIncrementCount);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (callaza_i_clsCodeListSQL != null)
				{
					callaza_i_clsCodeListSQL.callaza_Deleting -= new callaza_DeletingEventHandler(this.CALLAZA_m_OnDeletingCL);
					callaza_i_clsCodeListSQL = null;
				}
				GC.Collect();
			}
			return callaza_bR;
		}

		/// <summary>
		/// Inserts the code list, then runs the UDF processor when the UDF file had rows, then the
		/// default-setup procedure. Each stage runs only if the one before it succeeded, and both
		/// processors are unhooked and cleared in the finally block.
		/// </summary>
		private bool CALLAZA_m_FillCodeList(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
		{
			bool callaza_bR = true;
			callaza_i_clsCodeListSQL = null;
			callaza_i_clsUdfProcessor = null;
			try
			{
				callaza_i_clsCodeListSQL = new CALLAZA_CodeListSQL(callaza_a_clsAddSegm, this.CALLAZA_p_SboCompany, ref callaza_i_swLog);
				callaza_i_clsCodeListSQL.CALLAZA_p_Storno = false;
				callaza_i_clsCodeListSQL.CALLAZA_p_ProcessMessageWidth = callaza_i_iProcessMessageWidth;
				callaza_i_clsCodeListSQL.CALLAZA_p_GenOK = callaza_i_sGenOK;
				callaza_i_clsCodeListSQL.CALLAZA_p_GenChyba = callaza_i_sGenChyba;
				callaza_i_clsCodeListSQL.CALLAZA_p_GenStorno = callaza_i_sStorno;
				callaza_i_clsCodeListSQL.callaza_Inserting += new CALLAZA.Base.CodeListSql.callaza_InsertingEventHandler(this.CALLAZA_m_OnInsertingCL);
				callaza_bR = callaza_i_clsCodeListSQL.CALLAZA_m_InsertCodeListToSQL(callaza_a_htTemp, callaza_a_iMaxCounter, out callaza_a_iIncrementCount);
				if (callaza_bR == true)
				{
					if ((int)callaza_a_htTemp["CL_UDFCNT"] > 0)
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FillCodeList_01");
						this.CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);
						// The UDF processor works through the segment's business helper and writes
						// to the shared log.
						callaza_i_clsUdfProcessor = new CALLAZA_UdfProcessor(callaza_a_clsAddSegm.CALLAZA_p_Bussiness, ref callaza_i_swLog);
						callaza_i_clsUdfProcessor.CALLAZA_p_Storno = false;
						callaza_i_clsUdfProcessor.CALLAZA_p_ProcessMessageWidth = callaza_i_iProcessMessageWidth;
						callaza_i_clsUdfProcessor.CALLAZA_p_GenOK = callaza_i_sGenOK;
						callaza_i_clsUdfProcessor.CALLAZA_p_GenChyba = callaza_i_sGenChyba;
						callaza_i_clsUdfProcessor.CALLAZA_p_GenStorno = callaza_i_sStorno;
						callaza_i_clsUdfProcessor.callaza_Inserting += new CALLAZA.Base.UdfProcessor.callaza_InsertingEventHandler(this.CALLAZA_m_OnInsertingUDF);
						callaza_bR = callaza_i_clsUdfProcessor.CALLAZA_m_StartUdfProcessing(callaza_a_htTemp, callaza_a_iMaxCounter, out callaza_a_iIncrementCount);
					}
					if (callaza_bR == true)
					{
						callaza_bR = this.CALLAZA_m_DefaultSetup(callaza_a_clsAddSegm, callaza_a_htTemp);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (callaza_i_clsUdfProcessor != null)
				{
					callaza_i_clsUdfProcessor.callaza_Inserting -= new CALLAZA.Base.UdfProcessor.callaza_InsertingEventHandler(this.CALLAZA_m_OnInsertingUDF);
					callaza_i_clsUdfProcessor = null;
				}
				if (callaza_i_clsCodeListSQL != null)
				{
					callaza_i_clsCodeListSQL.callaza_Inserting -= new CALLAZA.Base.CodeListSql.callaza_InsertingEventHandler(this.CALLAZA_m_OnInsertingCL);
					callaza_i_clsCodeListSQL = null;
				}
				GC.Collect();
			}
			return callaza_bR;
		}

		/// <summary>
		/// Runs the procedure sp_ + main prefix + code + _AfterActions, with X added for the main
		/// add-on, if it exists. The add-on version is its only parameter, and a procedure that
		/// does not exist counts as success.
		/// </summary>
		private bool CALLAZA_m_AfterActions(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp)
		{
			bool callaza_bR = false;
			string callaza_sNameSP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_a_htTemp["ACOD"].ToString() + "_AfterActions";
			if ((bool)callaza_a_htTemp["MAIN"] == true)
			{
				callaza_sNameSP += "X";
			}
			try
			{
				if (this.CALLAZA_m_VerifySP(callaza_sNameSP) == true)
				{
					CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_a_clsAddSegm, callaza_a_htTemp, "AFTER UPDATE");
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_AfterActions_01");
					this.CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);
					CALLAZA_StoredProc callaza_clsSP = new CALLAZA_StoredProc(CALLAZA_p_AddOn, this.CALLAZA_p_SboCompany);
					CALLAZA_ResultSP callaza_clsSPR = null;
					string callaza_sStep = "";
					ArrayList callaza_arPar = new ArrayList();
					// Both branches pass the same single value.
					if ((bool)callaza_a_htTemp["MAIN"] == true)
					{
						callaza_arPar.Add(callaza_a_clsAddSegm.CALLAZA_p_AddOnVersion);
					}
					else
					{
						callaza_arPar.Add(callaza_a_clsAddSegm.CALLAZA_p_AddOnVersion);
					}
					callaza_clsSPR = callaza_clsSP.CALLAZA_m_RunSP(callaza_sNameSP, callaza_arPar);
					if (callaza_clsSPR.CALLAZA_p_IsError == true)
					{
						callaza_bR = false;
						callaza_sStep = "";
						if (callaza_clsSPR.CALLAZA_p_ResultTable.Rows.Count > 0)
						{
							if (callaza_clsSPR.CALLAZA_p_ResultTable.Columns.Contains("CALLAZA_LogErrCode"))
							{
								callaza_sStep = callaza_clsSPR.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString();
							}
							if (callaza_sStep != "")
							{
								callaza_sStep = "Step=" + callaza_sStep + "\r\n";
							}
						}
						CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, callaza_sNameSP + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
						CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_sStep + callaza_clsSPR.CALLAZA_p_ErrorDescription);
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_sStep + callaza_clsSPR.CALLAZA_p_ErrorDescription, 1, "", "", "");
					}
					else
					{
						CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, callaza_sNameSP + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
						callaza_bR = true;
					}
				}
				else
				{
					callaza_bR = true;
				}
			}
			catch (Exception ex)
			{
				callaza_bR = false;
				CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, ex.Message);
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			return callaza_bR;
		}

		/// <summary>
		/// Same pattern as the other generator steps, building the permission tree through
		/// CALLAZA_m_DBGenerPermission.
		/// </summary>
		private bool CALLAZA_m_GenerateUserPermissionTree(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
		{
			bool callaza_bR = false;
			callaza_i_clsDBGenerSQL = null;
			try
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerateUserPermissionTree_01");
				this.CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);
				callaza_i_clsDBGenerSQL = new CALLAZA_DBGenerSQL(callaza_a_clsAddSegm, this.CALLAZA_p_SboCompany, ref callaza_i_swLog);
				callaza_i_clsDBGenerSQL.CALLAZA_p_Storno = false;
				callaza_i_clsDBGenerSQL.CALLAZA_p_ProcessMessageWidth = callaza_i_iProcessMessageWidth;
				callaza_i_clsDBGenerSQL.CALLAZA_p_Exist = callaza_i_sExist;
				callaza_i_clsDBGenerSQL.CALLAZA_p_GenOK = callaza_i_sGenOK;
				callaza_i_clsDBGenerSQL.CALLAZA_p_ModOK = callaza_i_sModOK;
				callaza_i_clsDBGenerSQL.CALLAZA_p_NotModOK = callaza_i_sNotModOK;
				callaza_i_clsDBGenerSQL.CALLAZA_p_GenChyba = callaza_i_sGenChyba;
				callaza_i_clsDBGenerSQL.CALLAZA_p_GenStorno = callaza_i_sStorno;
				callaza_i_clsDBGenerSQL.callaza_Inserting += new CALLAZA.Base.DBGenerSql.callaza_InsertingEventHandler(this.CALLAZA_m_OnInsertingDB);
				callaza_bR = callaza_i_clsDBGenerSQL.CALLAZA_m_DBGenerPermission(callaza_a_htTemp, callaza_a_iMaxCounter, out callaza_a_iIncrementCount);
			}
			catch (Exception ex)
			{
				callaza_bR = false;
				throw ex;
			}
			finally
			{
				if (callaza_i_clsDBGenerSQL != null)
				{
					callaza_i_clsDBGenerSQL.callaza_Inserting -= new CALLAZA.Base.DBGenerSql.callaza_InsertingEventHandler(this.CALLAZA_m_OnInsertingDB);
					callaza_i_clsDBGenerSQL = null;
				}
				GC.Collect();
			}
			return callaza_bR;
		}

		/// <summary>
		/// Copies the event's maximum and current values to the progress bar and redraws it. The
		/// handler runs on whichever thread raises the event, here the worker.
		/// </summary>
		private void CALLAZA_m_OnInsertingDB(object sender, CALLAZA.Base.DBGenerSql.CALLAZA_InsertingEventArgs callaza_EventArgs)
		{
			try
			{
				callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
				callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
				callaza_i_clsProgressBar.CALLAZA_m_Refresh();
				string callaza_sObject = callaza_EventArgs.CALLAZA_p_InsertingCurrentObject;
				string callaza_sMessage = callaza_EventArgs.CALLAZA_p_InsertingCurrentMessage;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Setting the parameters to null affects only local copies. A forced collection
				// follows each progress event.
				callaza_EventArgs = null;
				sender = null;
				GC.Collect();
			}
		}

		/// <summary>
		/// Progress handler for the code-list delete step.
		/// </summary>
		private void CALLAZA_m_OnDeletingCL(object sender, CALLAZA_DeletingEventArgs callaza_EventArgs)
		{
			try
			{
				callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_DeletingProgressMaxValue;
				callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_DeletingProgressCurrentValue;
				callaza_i_clsProgressBar.CALLAZA_m_Refresh();
				string callaza_sObject = callaza_EventArgs.CALLAZA_p_DeletingCurrentObject;
				string callaza_sMessage = callaza_EventArgs.CALLAZA_p_DeletingCurrentMessage;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				callaza_EventArgs = null;
				sender = null;
				GC.Collect();
			}
		}

		/// <summary>
		/// Progress handler for the code-list insert step.
		/// </summary>
		private void CALLAZA_m_OnInsertingCL(object sender, CALLAZA.Base.CodeListSql.CALLAZA_InsertingEventArgs callaza_EventArgs)
		{
			try
			{
				callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
				callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
				callaza_i_clsProgressBar.CALLAZA_m_Refresh();
				string callaza_sObject = callaza_EventArgs.CALLAZA_p_InsertingCurrentObject;
				string callaza_sMessage = callaza_EventArgs.CALLAZA_p_InsertingCurrentMessage;
				int callaza_TableRows = callaza_EventArgs.CALLAZA_p_InsertingTableRowsCount;
				int callaza_iTableRow = callaza_EventArgs.CALLAZA_p_InsertingTableCurrentRow;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				callaza_EventArgs = null;
				sender = null;
				GC.Collect();
			}
		}

		/// <summary>
		/// Progress handler for the UDF step.
		/// </summary>
		private void CALLAZA_m_OnInsertingUDF(object sender, CALLAZA.Base.UdfProcessor.CALLAZA_InsertingEventArgs callaza_EventArgs)
		{
			try
			{
				callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
				callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
				callaza_i_clsProgressBar.CALLAZA_m_Refresh();
				string callaza_sObject = callaza_EventArgs.CALLAZA_p_InsertingCurrentObject;
				string callaza_sMessage = callaza_EventArgs.CALLAZA_p_InsertingCurrentMessage;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				callaza_EventArgs = null;
				sender = null;
				GC.Collect();
			}
		}

		/// <summary>
		/// Replaces the status text. CALLAZA_m_InitItems must have set callaza_DBGENER_sboEPS
		/// before this runs.
		/// </summary>
		private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
		{
			callaza_DBGENER_sboEPS.String = callaza_a_sMessage;
		}

		/// <summary>
		/// Formats the company's last error, for example "ErrorCode: -1; Description: " followed by
		/// the text.
		/// </summary>
		private string CALLAZA_m_CompanyGetLastErrorMessage()
		{
			int callaza_iErrorCode;
			string callaza_sErrorDescription;
			this.CALLAZA_p_SboCompany.GetLastError(out callaza_iErrorCode, out callaza_sErrorDescription);
			return "ErrorCode: " + callaza_iErrorCode.ToString() + "; Description: " + callaza_sErrorDescription;
		}

		/// <summary>
		/// Pads the number's text with leading zeros, so 12 padded to 8 gives "00000012".
		/// </summary>
		private string CALLAZA_m_DoplnNaPocetZnakov(int callaza_a_iInputValue, int callaza_a_iPocetZnakov)
		{
			return this.CALLAZA_m_DoplnNaPocetZnakov(callaza_a_iInputValue.ToString(), callaza_a_iPocetZnakov);
		}

		/// <summary>
		/// Pads with leading zeros to the given length. The length is measured after trimming, but
		/// the untrimmed text is kept. A text that is already that long or longer, such as
		/// "123456789" for 8, comes back unchanged.
		/// </summary>
		private string CALLAZA_m_DoplnNaPocetZnakov(string callaza_a_sInputString, int callaza_a_iPocetZnakov)
		{
			string callaza_sR = "";
			try
			{
				int callaza_iPocetZnakovInp = callaza_a_sInputString.Trim().Length;
				int callaza_iDopln = callaza_a_iPocetZnakov - callaza_iPocetZnakovInp;
				string callaza_sDopln = "";
				if (callaza_iDopln > 0)
				{
					for (int callaza_i = 1; callaza_i <= callaza_iDopln; callaza_i++)
					{
						callaza_sDopln = callaza_sDopln + "0";
					}
					callaza_sR = callaza_sDopln + callaza_a_sInputString;
				}
				else
				{
					callaza_sR = callaza_a_sInputString;
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return callaza_sR;
		}

		/// <summary>
		/// When true is passed, a new log named DBGENERX_&lt;date&gt;_&lt;time&gt;.log is created
		/// in the reports folder, with a header describing the connection. When false is passed,
		/// the file named in callaza_i_sLogFile is opened for appending. On failure the path and writer
		/// are cleared so later log calls get a null writer.
		/// </summary>
		private bool CALLAZA_m_CreateLog(bool callaza_a_bCreate)
		{
			bool callaza_bR = false;
			try
			{
				if (callaza_a_bCreate == true)
				{
					callaza_i_sLogFile = callaza_i_clsAddOn.CALLAZA_p_ReportsDirectoryPath;
					callaza_i_sLogFile = callaza_i_sLogFile + "DBGENERX";
					// The file name is the reports folder plus DBGENERX_, then the date and time
					// strings from the business helper, then .log.
					callaza_i_sLogFile = callaza_i_sLogFile + "_" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
					callaza_i_sLogFile = callaza_i_sLogFile + "_" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentTimeForSQL();
					callaza_i_sLogFile = callaza_i_sLogFile + ".log";
					// Any existing file of that name is overwritten. AutoFlush writes each line
					// through at once, so the log is complete up to the last written step.
					callaza_i_swLog = new StreamWriter(callaza_i_sLogFile, false, UTF8Encoding.UTF8);
					callaza_i_swLog.AutoFlush = true;
					callaza_i_swLog.WriteLine("This Log File        = " + callaza_i_sLogFile);
					callaza_i_swLog.WriteLine("Add-on Name          = " + callaza_i_clsAddOn.CALLAZA_p_AddOnName);
					callaza_i_swLog.WriteLine("Localization         = " + CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq);
					callaza_i_swLog.WriteLine("Company Name         = " + this.CALLAZA_p_SboCompany.CompanyName);
					callaza_i_swLog.WriteLine("Server Type          = " + this.CALLAZA_p_SboCompany.DbServerType.ToString());
					callaza_i_swLog.WriteLine("Server Name          = " + this.CALLAZA_p_SboCompany.Server);
					callaza_i_swLog.WriteLine("User DB              = " + this.CALLAZA_p_SboCompany.DbUserName);
					callaza_i_swLog.WriteLine("UseTrusted           = " + this.CALLAZA_p_SboCompany.UseTrusted.ToString());
					callaza_i_swLog.WriteLine("Database             = " + this.CALLAZA_p_SboCompany.CompanyDB);
					callaza_i_swLog.WriteLine("Company Version      = " + this.CALLAZA_p_SboCompany.Version.ToString());
					callaza_i_swLog.WriteLine("User SAP             = " + this.CALLAZA_p_SboCompany.UserName);
				}
				else
				{
					// Appending reopens the same path, so consecutive runs can share one file.
					callaza_i_swLog = new StreamWriter(callaza_i_sLogFile, true, UTF8Encoding.UTF8);
				}
				callaza_bR = true;
			}
			catch (Exception ex)
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateLog_01");
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_i_sLogFile + "\r\n" + ex.Message, 1, "", "", "");
				callaza_i_sLogFile = "";
				callaza_i_swLog = null;
			}
			return callaza_bR;
		}

		/// <summary>
		/// Closes and releases the writer and empties the path so the next run starts a new log. If
		/// closing fails, the writer is still dropped.
		/// </summary>
		private void CALLAZA_m_CloseLog()
		{
			try
			{
				if (callaza_i_swLog != null)
				{
					callaza_i_swLog.Close();
					callaza_i_swLog.Dispose();
					callaza_i_swLog = null;
					callaza_i_sLogFile = "";
				}
			}
			catch (Exception ex)
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sFormName, "CALLAZA_m_CloseLog_01");
				this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + ex.Message, 1, "", "", "");
				callaza_i_swLog = null;
			}
		}

		/// <summary>
		/// Runs the procedure sp_ + main prefix + code + _DefaultSetup, with X added for the main
		/// add-on, if it exists. The main add-on passes prefix, code and global table prefix. A
		/// segment passes its prefix, then code or add-on prefix, then global table prefix. A
		/// procedure that does not exist counts as success.
		/// </summary>
		private bool CALLAZA_m_DefaultSetup(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp)
		{
			bool callaza_bR = false;
			string callaza_sNameSP = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_a_htTemp["ACOD"].ToString() + "_DefaultSetup";
			if ((bool)callaza_a_htTemp["MAIN"] == true)
			{
				callaza_sNameSP += "X";
			}
			try
			{
				if (this.CALLAZA_m_VerifySP(callaza_sNameSP) == true)
				{
					CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_a_clsAddSegm, callaza_a_htTemp, "DEFAULT SETUP");
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DefaultSetup_01");
					this.CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);
					CALLAZA_StoredProc callaza_clsSP = new CALLAZA_StoredProc(CALLAZA_p_AddOn, this.CALLAZA_p_SboCompany);
					CALLAZA_ResultSP callaza_clsSPR = null;
					string callaza_sStep = "";
					ArrayList callaza_arPar = new ArrayList();
					if ((bool)callaza_a_htTemp["MAIN"] == true)
					{
						callaza_arPar.Add(callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace);
						callaza_arPar.Add(callaza_a_clsAddSegm.CALLAZA_p_AddOnCode);
						callaza_arPar.Add(callaza_a_clsAddSegm.CALLAZA_p_GlobalTablePrefix);
					}
					else
					{
						callaza_arPar.Add((callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace2 != "") ? callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace2 : callaza_a_clsAddSegm.CALLAZA_p_PrefixNamespace);
						callaza_arPar.Add((callaza_a_clsAddSegm.CALLAZA_p_TablePrefix == CALLAZA_e_TablePrefix.Addon) ? callaza_a_clsAddSegm.CALLAZA_p_AddOnCode : callaza_a_clsAddSegm.CALLAZA_p_AddOnPrefix);
						callaza_arPar.Add(callaza_a_clsAddSegm.CALLAZA_p_GlobalTablePrefix);
					}
					callaza_clsSPR = callaza_clsSP.CALLAZA_m_RunSP(callaza_sNameSP, callaza_arPar);
					if (callaza_clsSPR.CALLAZA_p_IsError == true)
					{
						callaza_bR = false;
						callaza_sStep = "";
						if (callaza_clsSPR.CALLAZA_p_ResultTable.Rows.Count > 0)
						{
							if (callaza_clsSPR.CALLAZA_p_ResultTable.Columns.Contains("CALLAZA_LogErrCode"))
							{
								callaza_sStep = callaza_clsSPR.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString();
							}
							if (callaza_sStep != "")
							{
								// Here the step code goes in front of the error text without the
								// Step= label used for the other procedures.
								callaza_sStep = callaza_sStep + "\r\n";
							}
						}
						CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, callaza_sNameSP + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
						CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_sStep + callaza_clsSPR.CALLAZA_p_ErrorDescription);
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_sStep + callaza_clsSPR.CALLAZA_p_ErrorDescription, 1, "", "", "");
					}
					else
					{
						CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, callaza_sNameSP + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
						callaza_bR = true;
					}
				}
				else
				{
					callaza_bR = true;
				}
			}
			catch (Exception ex)
			{
				callaza_bR = false;
				CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, ex.Message);
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			return callaza_bR;
		}

		/// <summary>
		/// For a segment with modules, passes one row per sub-module to the segment's business
		/// helper. Each row holds both parts of the sub-module key, the third part of the module's
		/// value and the third part of the sub-module's value. Key "M1;S1", module value "a;b;c"
		/// and sub-module value "d;e;f" give M1, S1, c, f. Any other entry returns true without
		/// logging.
		/// </summary>
		private bool CALLAZA_m_SetModuls(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp)
		{
			bool callaza_bR = true;
			try
			{
				if ((bool)callaza_a_htTemp["MAIN"] == false && callaza_a_clsAddSegm.CALLAZA_p_Moduls.Count > 0)
				{
					CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_a_clsAddSegm, callaza_a_htTemp, "SET MODULS");
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SetModuls_01");
					this.CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);
					callaza_bR = false;
					ArrayList callaza_ctData = new ArrayList();
					string[] callaza_sKeyParts, callaza_sValueParts1, callaza_sValueParts2;
					foreach (DictionaryEntry callaza_de in callaza_a_clsAddSegm.CALLAZA_p_SubModuls)
					{
						callaza_sKeyParts = callaza_de.Key.ToString().Split(';');
						// The module is looked up by the first part of the sub-module key, so each
						// such key must name an existing module.
						callaza_sValueParts1 = callaza_a_clsAddSegm.CALLAZA_p_Moduls[callaza_sKeyParts[0]].ToString().Split(';');
						callaza_sValueParts2 = callaza_de.Value.ToString().Split(';');
						// The same list is cleared and refilled for each sub-module.
						callaza_ctData.Clear();
						callaza_ctData.Add(callaza_sKeyParts[0]);
						callaza_ctData.Add(callaza_sKeyParts[1]);
						callaza_ctData.Add(callaza_sValueParts1[2]);
						callaza_ctData.Add(callaza_sValueParts2[2]);
						callaza_a_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_SetModuls(callaza_ctData);
					}
					// The OK line is written only after every sub-module went through. An
					// exception ends the loop and returns false.
					CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, "SetModuls" + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
					callaza_bR = true;
				}
			}
			catch (Exception ex)
			{
				callaza_bR = false;
				CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, ex.Message);
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			return callaza_bR;
		}

		/// <summary>
		/// Registers a segment's report entries when the main add-on has CALLAZA_p_Functionality88
		/// on. Each row is the key plus the first five ';' parts of its value. All entries are
		/// tried even after one fails, and the result is true only if all of them succeeded.
		/// </summary>
		private bool CALLAZA_m_SetRpts(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp)
		{
			bool callaza_bR = true;
			try
			{
				if ((bool)callaza_a_htTemp["MAIN"] == false && callaza_a_clsAddSegm.CALLAZA_p_Rpts.Count > 0 && CALLAZA_p_MainAddOn.CALLAZA_p_Functionality88)
				{
					CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_a_clsAddSegm, callaza_a_htTemp, "SET RPTS");
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SetRpts_01");
					this.CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);
					callaza_bR = false;
					ArrayList callaza_ctD = new ArrayList();
					string callaza_sK;
					string[] callaza_sPs;
					ArrayList callaza_ctR = new ArrayList();
					bool callaza_bAllOK = true;
					bool callaza_bOK;
					foreach (DictionaryEntry callaza_de in callaza_a_clsAddSegm.CALLAZA_p_Rpts)
					{
						callaza_sK = callaza_de.Key.ToString();
						callaza_sPs = callaza_de.Value.ToString().Split(';');
						callaza_ctD.Clear();
						callaza_ctD.Add(callaza_sK);
						callaza_ctD.Add(callaza_sPs[0]);
						callaza_ctD.Add(callaza_sPs[1]);
						callaza_ctD.Add(callaza_sPs[2]);
						callaza_ctD.Add(callaza_sPs[3]);
						callaza_ctD.Add(callaza_sPs[4]);
						callaza_bOK = callaza_a_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_SetRpts(callaza_ctD, out callaza_ctR);
						callaza_bAllOK = callaza_bAllOK && callaza_bOK;
						foreach (string callaza_sR in callaza_ctR)
						{
							// The helper returns result lines marked "...T" for success and "...F"
							// otherwise. The marker is removed and the line is logged with the OK
							// or the error text.
							if (callaza_sR.IndexOf("...T") > -1)
							{
								CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, callaza_sR.Replace("...T", "") + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
							}
							else
							{
								CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, callaza_sR.Replace("...F", "") + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
							}
						}
					}
					callaza_bR = callaza_bAllOK;
				}
			}
			catch (Exception ex)
			{
				callaza_bR = false;
				CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, ex.Message);
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			return callaza_bR;
		}

		/// <summary>
		/// Same scheme for report menu entries, switched on per segment by CALLAZA_p_RptSAPMenu.
		/// Values are split on '|', and the first seven parts follow the key.
		/// </summary>
		private bool CALLAZA_m_SetRptSAPMenus(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp)
		{
			bool callaza_bR = true;
			try
			{
				if ((bool)callaza_a_htTemp["MAIN"] == false && callaza_a_clsAddSegm.CALLAZA_p_RptSAPMenu && callaza_a_clsAddSegm.CALLAZA_p_RptSAPMenus.Count > 0)
				{
					CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_a_clsAddSegm, callaza_a_htTemp, "SET RPTSAPMENUS");
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SetRptSAPMenus_01");
					this.CALLAZA_m_ProgressMessage(callaza_i_sMessageIdent + callaza_i_sErrMsg);
					callaza_bR = false;
					ArrayList callaza_ctD = new ArrayList();
					string callaza_sK;
					string[] callaza_sPs;
					ArrayList callaza_ctR = new ArrayList();
					bool callaza_bAllOK = true;
					bool callaza_bOK;
					foreach (DictionaryEntry callaza_de in callaza_a_clsAddSegm.CALLAZA_p_RptSAPMenus)
					{
						callaza_sK = callaza_de.Key.ToString();
						callaza_sPs = callaza_de.Value.ToString().Split('|');
						callaza_ctD.Clear();
						callaza_ctD.Add(callaza_sK);
						callaza_ctD.Add(callaza_sPs[0]);
						callaza_ctD.Add(callaza_sPs[1]);
						callaza_ctD.Add(callaza_sPs[2]);
						callaza_ctD.Add(callaza_sPs[3]);
						callaza_ctD.Add(callaza_sPs[4]);
						callaza_ctD.Add(callaza_sPs[5]);
						callaza_ctD.Add(callaza_sPs[6]);
						callaza_bOK = callaza_a_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_SetRptSAPMenus(callaza_ctD, out callaza_ctR);
						callaza_bAllOK = callaza_bAllOK && callaza_bOK;
						foreach (string callaza_sR in callaza_ctR)
						{
							if (callaza_sR.IndexOf("...T") > -1)
							{
								CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, callaza_sR.Replace("...T", "") + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
							}
							else
							{
								CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, callaza_sR.Replace("...F", "") + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
							}
						}
					}
					callaza_bR = callaza_bAllOK;
				}
			}
			catch (Exception ex)
			{
				callaza_bR = false;
				CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, ex.Message);
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			return callaza_bR;
		}

		/// <summary>
		/// Adds a version row when the entry has no row yet (empty PK), when the shipped add-on
		/// version differs from the stored one, or when the TDB file version differs; otherwise it
		/// returns true without writing. A successful add marks the add-on current, refreshes its
		/// menu and deletes its user forms. Exceptions are swallowed and give false.
		/// </summary>
		private bool CALLAZA_m_WriteResultToCompany(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddSegm, Hashtable callaza_a_htTemp)
		{
			bool callaza_bR = false;
			CALLAZA_Record callaza_clsRecord = null;
			try
			{
				if (callaza_a_htTemp["PK"].ToString() == "" || callaza_a_htTemp["AVER"].ToString() != callaza_a_htTemp["AVEREX"].ToString() || callaza_a_htTemp["TDB_FV"].ToString() != callaza_a_htTemp["TDB_FVX"].ToString())
				{
					string callaza_sUserDefinedPrimaryKey = "";
					// Rows moved out of the prefix + VER table are copied first, one new row each.
					// Every copy gets SGACT "Y", an empty ACODE and AVER equal to its own add-on
					// version.
					if (callaza_a_htTemp["VER2007"] != null)
					{
						foreach (DataRow callaza_r in ((DataTable)callaza_a_htTemp["VER2007"]).Rows)
						{
							callaza_clsRecord = new CALLAZA_Record(this.CALLAZA_p_SboCompany, callaza_a_htTemp["TABLE"].ToString());
							callaza_sUserDefinedPrimaryKey = this.CALLAZA_m_GetVersionTableNewPrimaryKey(callaza_a_htTemp["TABLE"].ToString());
							this.CALLAZA_m_SetVersionTablePrimaryKey(callaza_a_htTemp["TABLE"].ToString(), callaza_sUserDefinedPrimaryKey, callaza_clsRecord);
							// Code is the new key padded to eight digits, so key 12 gives
							// "00000012", and Name repeats it.
							callaza_clsRecord.CALLAZA_p_Code = this.CALLAZA_m_DoplnNaPocetZnakov(callaza_sUserDefinedPrimaryKey, 8);
							callaza_clsRecord.CALLAZA_p_Name = callaza_clsRecord.CALLAZA_p_Code;
							callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_SGCODE", callaza_a_clsAddSegm.CALLAZA_p_AddOnCode);
							callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_SGACT", "Y");
							callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VSG", callaza_r["ad"].ToString());
							callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VDB", callaza_r["db"].ToString());
							callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VSP", callaza_r["sp"].ToString());
							callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VOB", callaza_r["ob"].ToString());
							callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VCL", callaza_r["cl"].ToString());
							callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_CLC", callaza_r["clc"].ToString());
							callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_DTIN", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSqlSeparated(callaza_r["dt"].ToString()));
							callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_ACODE", "");
							callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_AVER", callaza_r["ad"].ToString());
							callaza_clsRecord.CALLAZA_m_Add();
						}
					}
					callaza_clsRecord = new CALLAZA_Record(this.CALLAZA_p_SboCompany, callaza_a_htTemp["TABLE"].ToString());
					callaza_sUserDefinedPrimaryKey = this.CALLAZA_m_GetVersionTableNewPrimaryKey(callaza_a_htTemp["TABLE"].ToString());
					this.CALLAZA_m_SetVersionTablePrimaryKey(callaza_a_htTemp["TABLE"].ToString(), callaza_sUserDefinedPrimaryKey, callaza_clsRecord);
					callaza_clsRecord.CALLAZA_p_Code = this.CALLAZA_m_DoplnNaPocetZnakov(callaza_sUserDefinedPrimaryKey, 8);
					callaza_clsRecord.CALLAZA_p_Name = callaza_clsRecord.CALLAZA_p_Code;
					// Only the main entry keeps its new key in PK. Its row holds the add-on code
					// and the shipped versions.
					if ((bool)callaza_a_htTemp["MAIN"] == true)
					{
						callaza_a_htTemp["PK"] = callaza_sUserDefinedPrimaryKey;
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_ACODE", callaza_a_htTemp["ACOD"].ToString());
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VAD", callaza_a_htTemp["AVER"].ToString());
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VDB", callaza_a_htTemp["COMPANY_FV"].ToString());
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VSP", callaza_a_htTemp["SP_FV"].ToString());
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VOB", callaza_a_htTemp["OB_FV"].ToString());
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VCL", callaza_a_htTemp["CL_FV"].ToString());
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_CLC", CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq);
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_DTIN", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL("-"));
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_TDB", callaza_a_htTemp["TDB_FV"].ToString());
					}
					else
					{
						// A segment row records the segment code, its AKT flag, the shipped
						// versions and the main add-on's code and version. The permission version
						// is written only when there is one.
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_SGCODE", callaza_a_htTemp["ACOD"].ToString());
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_SGACT", callaza_a_htTemp["AKT"].ToString());
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VSG", callaza_a_htTemp["AVER"].ToString());
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VDB", callaza_a_htTemp["COMPANY_FV"].ToString());
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VSP", callaza_a_htTemp["SP_FV"].ToString());
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VOB", callaza_a_htTemp["OB_FV"].ToString());
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VCL", callaza_a_htTemp["CL_FV"].ToString());
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_CLC", CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq);
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_DTIN", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL("-"));
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_ACODE", callaza_i_clsAddOn.CALLAZA_p_AddOnCode);
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_AVER", callaza_i_clsAddOn.CALLAZA_p_AddOnVersion);
						if (callaza_a_htTemp["UP_FV"].ToString() != String.Empty)
						{
							callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VUP", callaza_a_htTemp["UP_FV"].ToString());
						}
						callaza_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_TDB", callaza_a_htTemp["TDB_FV"].ToString());
					}
					// Success is judged on the result of this add.
					if (callaza_clsRecord.CALLAZA_m_Add().CALLAZA_p_IsError == false)
					{
						callaza_bR = true;
						callaza_a_htTemp["OK"] = true;
						callaza_a_clsAddSegm.CALLAZA_p_CompanyTestOK = true;
						callaza_a_clsAddSegm.CALLAZA_p_CompanySPTestOK = true;
						callaza_a_clsAddSegm.CALLAZA_p_CompanyOBTestOK = true;
						callaza_a_clsAddSegm.CALLAZA_p_CompanyCLTestOK = true;
						callaza_a_clsAddSegm.CALLAZA_p_CompanyTDBTestOK = true;
						callaza_a_clsAddSegm.CALLAZA_p_AddonVersionChanged = false;
						callaza_a_clsAddSegm.CALLAZA_p_AddOnAllOK = true;
						if ((bool)callaza_a_htTemp["MAIN"] == true)
						{
							callaza_a_clsAddSegm.CALLAZA_p_AddOnActive = true;
						}
						else
						{
							// A segment's active state follows AKT. The main add-on is always
							// active after a write.
							callaza_a_clsAddSegm.CALLAZA_p_AddOnActive = (callaza_a_htTemp["AKT"].ToString() == "Y") ? true : false;
						}
						callaza_a_clsAddSegm.CALLAZA_m_RefreshMenu();
						callaza_a_clsAddSegm.CALLAZA_m_DeleteUserForms();
					}
				}
				else
				{
					callaza_bR = true;
				}
			}
			catch
			{
			}
			finally
			{
				if (callaza_clsRecord != null)
				{
					callaza_clsRecord.Dispose();
				}
			}
			return callaza_bR;
		}

		/// <summary>
		/// The key column is U_CALLAZA_ plus the table name after its last "_", with the first two
		/// characters dropped. The next key is MAX + 1. An empty table gives 1 only if
		/// CALLAZA_m_ParseInt turns NULL into 0. If no row comes back, the method returns "0".
		/// </summary>
		private string CALLAZA_m_GetVersionTableNewPrimaryKey(string callaza_a_sUserTableName)
		{
			int callaza_iPK = 0;
			CALLAZA_DataSupply callaza_clsDataSupply = null;
			try
			{
				int callaza_ipos = callaza_a_sUserTableName.LastIndexOf("_");
				// For a table named ABC_XYVER, the text after the last "_" is XYVER, two
				// characters are dropped, and the field becomes U_CALLAZA_VER.
				string callaza_sFieldName = "U_CALLAZA_" + callaza_a_sUserTableName.Substring(callaza_ipos + 1 + 2);
				// Double quotes in the names are doubled, and the table is addressed with the "@"
				// prefix that user tables carry.
				string callaza_sSQLQuery = "SELECT MAX(\"" + callaza_sFieldName.Replace("\"", "\"\"") + "\") FROM \"@" + callaza_a_sUserTableName.Replace("\"", "\"\"") + "\"";
				callaza_clsDataSupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_sSQLQuery);
				if (callaza_clsDataSupply.CALLAZA_p_Rows.Count > 0)
				{
					// If the current maximum is 41, the new key is 42.
					callaza_iPK = this.CALLAZA_m_ParseInt(callaza_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value);
					callaza_iPK++;
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (callaza_clsDataSupply != null)
				{
					callaza_clsDataSupply.Dispose();
				}
			}
			return callaza_iPK.ToString();
		}

		/// <summary>
		/// Writes the key into the same derived field that CALLAZA_m_GetVersionTableNewPrimaryKey
		/// reads its maximum from.
		/// </summary>
		private void CALLAZA_m_SetVersionTablePrimaryKey(string callaza_a_sUserTableName, string callaza_a_sValuePrimaryKey, CALLAZA_Record callaza_a_clsRecord)
		{
			try
			{
				int callaza_ipos = callaza_a_sUserTableName.LastIndexOf("_");
				string callaza_sFieldName = "U_CALLAZA_" + callaza_a_sUserTableName.Substring(callaza_ipos + 1 + 2);
				callaza_a_clsRecord.CALLAZA_m_SetUserFieldAndValue(callaza_sFieldName, callaza_a_sValuePrimaryKey);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		#endregion
		#region "     DBActivator     "

		/// <summary>
		/// Writes the new active flag of every ticked segment inside one company transaction and
		/// stops at the first failure. It commits and returns to OK mode when all writes succeeded,
		/// and otherwise rolls back.
		/// </summary>
		private void CALLAZA_m_DBActivator()
		{
			try
			{
				bool callaza_bAllOK = true;
				string callaza_sItemIndex = "";
				// The transaction is opened before any update, so either all rows change or none
				// does.
				this.CALLAZA_p_SboCompany.StartTransaction();
				foreach (Hashtable callaza_htTemp in callaza_i_alWork)
				{
					// callaza_bAllOK is checked after every segment, including unchecked ones.
					// Because it only changes when a checked segment fails, unchecked ones never
					// stop the loop.
					if ((bool)callaza_htTemp["MAIN"] == false && callaza_htTemp["ACTION"].ToString() != "-")
					{
						callaza_sItemIndex = callaza_htTemp["INDEX"].ToString();
						if (this.CALLAZA_p_Items["CALLAZA_OS" + callaza_sItemIndex + "A"].CALLAZA_p_SboCheckBox.Checked == true)
						{
							callaza_bAllOK = callaza_bAllOK & this.CALLAZA_m_WriteActivationToCompany(callaza_htTemp);
						}
						if (callaza_bAllOK == false)
						{
							break;
						}
					}
				}
				if (callaza_bAllOK == true)
				{
					this.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
					this.CALLAZA_m_ModeOk();
				}
				else if (this.CALLAZA_p_SboCompany.InTransaction == true)
				{
					this.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
				}
			}
			catch (Exception ex)
			{
				if (this.CALLAZA_p_SboCompany.InTransaction == true)
				{
					this.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
				}
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Sets U_CALLAZA_SGACT of the entry's row, found by TABLE and PK, to AKT through the
		/// form's data process. Then it applies the new state to the segment in memory: the active
		/// flag, the menu, and either its form and event registrations or their removal.
		/// </summary>
		private bool CALLAZA_m_WriteActivationToCompany(Hashtable callaza_a_htTemp)
		{
			bool callaza_bR = false;
			try
			{
				// The shared additive-values list is cleared, so values from an earlier entry are
				// not sent again.
				this.CALLAZA_p_AdditiveValues.Clear();
				this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_CALLAZA_SGACT", callaza_a_htTemp["TABLE"].ToString(), "U_CALLAZA_SGACT", callaza_a_htTemp["AKT"].ToString());
				CALLAZA_RecordResult callaza_clsResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_a_htTemp["TABLE"].ToString(), callaza_a_htTemp["PK"].ToString(), null, this.CALLAZA_p_AdditiveValues);
				callaza_bR = !callaza_clsResult.CALLAZA_p_IsError;
				if (callaza_bR == true)
				{
					CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_clsAddSegm = (CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_htTemp["CLASS"];
					callaza_clsAddSegm.CALLAZA_p_AddOnActive = (callaza_a_htTemp["AKT"].ToString() == "Y") ? true : false;
					// When a previously active, out-of-date segment is switched off (SPECIFIC
					// "Y"), CALLAZA_p_AddOnWasActive becomes false too, so later loads no longer
					// treat it as previously active.
					if (callaza_a_htTemp["SPECIFIC"].ToString() == "Y" && callaza_a_htTemp["AKT"].ToString() == "N")
					{
						callaza_clsAddSegm.CALLAZA_p_AddOnWasActive = callaza_clsAddSegm.CALLAZA_p_AddOnActive;
					}
					callaza_clsAddSegm.CALLAZA_m_RefreshMenu();
					if (callaza_clsAddSegm.CALLAZA_p_AddOnActive == true)
					{
						// Activating opens the segment's CALLAZA_SAPFORM with this form as parent
						// and registers the segment's events.
						callaza_clsAddSegm.CALLAZA_m_CreateForm("CALLAZA_SAPFORM", this);
						callaza_clsAddSegm.CALLAZA_m_RegistryEvents(callaza_clsAddSegm.CALLAZA_p_RegisteredAppEvent, callaza_clsAddSegm.CALLAZA_p_RegisteredMenuEvent, callaza_clsAddSegm.CALLAZA_p_RegisteredItemEvent, callaza_clsAddSegm.CALLAZA_p_RegisteredFormDataEvent, callaza_clsAddSegm.CALLAZA_p_RegisteredRightClickEvent);
					}
					else
					{
						callaza_clsAddSegm.CALLAZA_m_UnRegistryEvents(callaza_clsAddSegm.CALLAZA_p_RegisteredAppEvent, callaza_clsAddSegm.CALLAZA_p_RegisteredMenuEvent, callaza_clsAddSegm.CALLAZA_p_RegisteredItemEvent, callaza_clsAddSegm.CALLAZA_p_RegisteredFormDataEvent, callaza_clsAddSegm.CALLAZA_p_RegisteredRightClickEvent);
					}
				}
				else
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_clsResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			return callaza_bR;
		}

		#endregion
		#region "     DBModulActivator     "

		/// <summary>
		/// Saves the module choices of each segment entry whose MODULES list has been filled,
		/// inside one transaction. It stops at the first failure and rolls back, and otherwise
		/// commits and returns to OK mode. Entries built at load have MODULES null, so a segment is
		/// included only after MODULES was set on its entry.
		/// </summary>
		private void CALLAZA_m_DBModulActivator()
		{
			try
			{
				bool callaza_bAllOK = true;
				this.CALLAZA_p_SboCompany.StartTransaction();
				foreach (Hashtable callaza_htTemp in callaza_i_alWork)
				{
					if ((bool)callaza_htTemp["MAIN"] == false && callaza_htTemp["MODULES"] != null)
					{
						callaza_bAllOK = callaza_bAllOK & this.CALLAZA_m_ModulActivationToCompany(callaza_htTemp);
						if (callaza_bAllOK == false)
						{
							break;
						}
					}
				}
				if (callaza_bAllOK == true)
				{
					this.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
					this.CALLAZA_m_ModeOk();
				}
				else if (this.CALLAZA_p_SboCompany.InTransaction == true)
				{
					this.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
				}
			}
			catch (Exception ex)
			{
				if (this.CALLAZA_p_SboCompany.InTransaction == true)
				{
					this.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
				}
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Each MODULES string has at least three ';' parts and is passed on as a three-item list:
		/// category, code and value. "C1;M1;V" gives C1, M1, V. The menu is refreshed once, after
		/// all rows.
		/// </summary>
		private bool CALLAZA_m_ModulActivationToCompany(Hashtable callaza_a_htTemp)
		{
			bool callaza_bR = false;
			try
			{
				CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_clsAddSegm = (CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_htTemp["CLASS"];
				ArrayList callaza_ctRows = new ArrayList();
				string callaza_sCat, callaza_sCode;
				string[] callaza_sRow;
				foreach (object callaza_o in (ArrayList)callaza_a_htTemp["MODULES"])
				{
					callaza_sRow = ((string)callaza_o).Split(';');
					callaza_sCat = callaza_sRow[0];
					callaza_sCode = callaza_sRow[1];
					callaza_ctRows.Clear();
					callaza_ctRows.Add(callaza_sCat);
					callaza_ctRows.Add(callaza_sCode);
					callaza_ctRows.Add(callaza_sRow[2]);
					callaza_clsAddSegm.CALLAZA_p_Bussiness.CALLAZA_m_ActiveModuls(callaza_ctRows);
				}
				callaza_bR = true;
				callaza_clsAddSegm.CALLAZA_m_RefreshMenu();
			}
			catch (Exception ex)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			return callaza_bR;
		}

		/// <summary>
		/// This opens the module form for one segment. The Activated flag is set before the form
		/// opens so that activation of this form is ignored while the child form is open. The child
		/// form reads the segment's work entry from CALLAZA_p_ParamsDBGENERXM.
		/// </summary>
		private void CALLAZA_m_ModulActivator(string callaza_a_sIndex)
		{
			try
			{
				callaza_i_bActivatedDBGENERXM = true;
				callaza_i_bSelectedDBGENERXM = false;
				callaza_i_bCanceledDBGENERXM = false;
				// The row digit is the list index, so CALLAZA_BS3A gives "3" and selects the third
				// segment's entry at index 3.
				callaza_i_htParamsDBGENERXM = (Hashtable)callaza_i_alWork[this.CALLAZA_m_ParseInt(callaza_a_sIndex)];
				CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_DBGENERXM", this, true);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		#endregion

		#endregion
	}
}
