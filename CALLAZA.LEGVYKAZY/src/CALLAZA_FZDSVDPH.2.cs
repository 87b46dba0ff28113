/*
 * Shows a list of documents for one VAT number chosen from a combo box, opened from one of several
 * VAT report parent forms. The constructor first finds which parent type opened the form, then
 * copies that parent's dates, group-VAT settings and the SQL template. On load, the form fills the
 * combo box from the parent's matrix and runs the query once. Later combo changes run it again
 * through CALLAZA_m_AktualizujZoznam. That method fills the template's placeholders and puts the
 * rows into the matrix, and in group-VAT mode it merges in rows from a second database.
 * CALLAZA_m_GetJournalEntry opens a journal entry by its number in the standard entry form.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;
using DataRow = System.Data.DataRow;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
	/**********************************************
	*	class CALLAZA_FZDSVDPH
	*	Zoznam dokladov podľa IČ DPH
	**********************************************/
	public class CALLAZA_FZDSVDPH: CALLAZA.Base.Form.CALLAZA_Form
	{
		/// <summary>
		/// Typed reference to the add-on, kept next to the base class copy so that members specific
		/// to LEGVYKAZY, such as CALLAZA_p_Bussiness, can be reached without a cast.
		/// </summary>
		CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_i_clsAddOn = null;

		/// <summary>
		/// At most one of these parent references is set, by CALLAZA_m_SettingParentForms. All
		/// later branching in the class tests which one is non-null to pick matrices, queries and
		/// placeholder values.
		/// </summary>
		CALLAZA_FDSVDPH callaza_i_clsFDSVDPH = null;
		CALLAZA_FDSVDPHCZ callaza_i_clsFDSVDPHCZ = null;
		CALLAZA_FDSVDPH9 callaza_i_clsFDSVDPH9 = null;
		CALLAZA_FDSVDPH10 callaza_i_clsFDSVDPH10 = null;
		CALLAZA_FDSVDPHCZ13 callaza_i_clsFDSVDPHCZ13 = null;
		CALLAZA_FDSVDPH20 callaza_i_clsFDSVDPH20 = null;
		CALLAZA_FDSVDPHCZ20 callaza_i_clsFDSVDPHCZ20 = null;
		CALLAZA_FDSVDPHCZ25 callaza_i_clsFDSVDPHCZ25 = null;

		/// <summary>
		/// Period limits copied from the parent in the date format the parent uses; an empty value
		/// means the parent gave no limit.
		/// </summary>
		string callaza_i_sDatumOd = "";
		string callaza_i_sDatumDo = "";
		/// <summary>
		/// The same limits after conversion to SQL form. They stay empty when the matching period
		/// value above is empty, and they are substituted into every query run.
		/// </summary>
		string callaza_i_sSQLDateFrom = "";
		string callaza_i_sSQLDateTo = "";
		/// <summary>
		/// Only the FDSVDPH10 and FDSVDPH20 parents set this flag and the database name below. For
		/// every other parent the flag stays false and the second query in
		/// CALLAZA_m_AktualizujZoznam is never run.
		/// </summary>
		bool callaza_i_bSkupinovaDPH;
		string callaza_i_sDatabazaSKUP = "";
		/// <summary>
		/// Pane shown on the form. It stays 1 unless a parent of type 20, CZ20 or CZ25 reports pane
		/// 2.
		/// </summary>
		int callaza_i_iPane = 1;
		/// <summary>
		/// Matrix that receives the rows. Pane 2 switches it to CALLAZA_MDOK2.
		/// </summary>
		string callaza_i_sMatrix = "CALLAZA_MDOK";
		/// <summary>
		/// Prefix for column UIDs, used so that the same code reaches "Col13" on pane 1 and
		/// "2Col13" on pane 2.
		/// </summary>
		string callaza_i_sCol = "";

		/// <summary>
		/// SQL template read once per form. Its per-query placeholders stay in place here, and each
		/// refresh works on a copy of it.
		/// </summary>
		string callaza_i_sSelectDoklady = "";

		/*Creates new CALLAZA_FZDSVDPH form object*/
		public CALLAZA_FZDSVDPH(CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
			: base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, (object)callaza_a_ParentObject)
		{
			callaza_i_clsAddOn = callaza_a_clsAddOn;

			// Order matters here: the parent reference must be resolved first, because both
			// following methods read it to decide which dates and which SQL template to take.
			CALLAZA_m_SettingParentForms();
			CALLAZA_m_SettingFormParams();
			CALLAZA_m_SettingFormSelects();
		}

		/*Setting parent forms for form*/
		private void CALLAZA_m_SettingParentForms()
		{
			if (CALLAZA_p_ParentObject != null)
			{
				// The match is on the exact runtime type name, so an object of a derived type
				// matches no case. Any unmatched or null parent leaves every parent field null,
				// the template empty and the list never filled.
				switch (CALLAZA_p_ParentObject.GetType().FullName)
				{
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPH": callaza_i_clsFDSVDPH = (CALLAZA_FDSVDPH)this.CALLAZA_p_ParentObject; break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPH9": callaza_i_clsFDSVDPH9 = (CALLAZA_FDSVDPH9)this.CALLAZA_p_ParentObject; break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPH10": callaza_i_clsFDSVDPH10 = (CALLAZA_FDSVDPH10)this.CALLAZA_p_ParentObject; break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ": callaza_i_clsFDSVDPHCZ = (CALLAZA_FDSVDPHCZ)this.CALLAZA_p_ParentObject; break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ13": callaza_i_clsFDSVDPHCZ13 = (CALLAZA_FDSVDPHCZ13)this.CALLAZA_p_ParentObject; break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPH20": callaza_i_clsFDSVDPH20 = (CALLAZA_FDSVDPH20)this.CALLAZA_p_ParentObject; break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ20": callaza_i_clsFDSVDPHCZ20 = (CALLAZA_FDSVDPHCZ20)this.CALLAZA_p_ParentObject; break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ25": callaza_i_clsFDSVDPHCZ25 = (CALLAZA_FDSVDPHCZ25)this.CALLAZA_p_ParentObject; break;
				}
			}
		}

		/*Set form selects*/
		private void CALLAZA_m_SettingFormSelects()
		{
			// Picks the template index in the XML source by parent type. The FDSVDPH10, FDSVDPH20
			// and all CZ parents share index 3. If no branch matches, the template stays empty and
			// CALLAZA_m_AktualizujZoznam skips the query.
			if (CALLAZA_p_ParentFormFDSVDPH != null)
			{
				callaza_i_sSelectDoklady = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 0);
			}
			else if (CALLAZA_p_ParentFormFDSVDPH9 != null)
			{
				callaza_i_sSelectDoklady = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
			}
			else if (CALLAZA_p_ParentFormFDSVDPH10 != null || CALLAZA_p_ParentFormFDSVDPH20 != null)
			{
				callaza_i_sSelectDoklady = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
			}
			else if (callaza_i_clsFDSVDPHCZ != null || callaza_i_clsFDSVDPHCZ13 != null || callaza_i_clsFDSVDPHCZ20 != null || callaza_i_clsFDSVDPHCZ25 != null)
			{
				callaza_i_sSelectDoklady = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
			}
			// These placeholders are filled once for the whole life of the form. The per-query
			// placeholders are filled in CALLAZA_m_AktualizujZoznam.
			callaza_i_sSelectDoklady = callaza_i_sSelectDoklady.Replace("PrefixNamespace", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace);
			callaza_i_sSelectDoklady = callaza_i_sSelectDoklady.Replace("AddOnCode", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
		}

		/*Settings form params*/
		private void CALLAZA_m_SettingFormParams()
		{
			// The same else-if order as in the other methods selects one parent. Each branch
			// copies the period, and the FDSVDPH10 and FDSVDPH20 branches also copy the group-VAT
			// settings.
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

			// Converts only non-empty dates, so a missing limit reaches the query as an empty
			// substitution rather than as a conversion of an empty value.
			if (!callaza_i_sDatumOd.Equals(string.Empty))
			{
				callaza_i_sSQLDateFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, false, CALLAZA_p_SboCompany);
			}
			if (!callaza_i_sDatumDo.Equals(string.Empty))
			{
				callaza_i_sSQLDateTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumDo, false, CALLAZA_p_SboCompany);
			}
		}

		/*Properties*/
		public CALLAZA.LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
		/// <summary>
		/// Resolved through the add-on on every access, so this form always uses the add-on's
		/// current business object.
		/// </summary>
		public CALLAZA.LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }
		public CALLAZA_FDSVDPH CALLAZA_p_ParentFormFDSVDPH { get { return callaza_i_clsFDSVDPH; } }
		public CALLAZA_FDSVDPH9 CALLAZA_p_ParentFormFDSVDPH9 { get { return callaza_i_clsFDSVDPH9; } }
		public CALLAZA_FDSVDPH10 CALLAZA_p_ParentFormFDSVDPH10 { get { return callaza_i_clsFDSVDPH10; } }
		public CALLAZA_FDSVDPH20 CALLAZA_p_ParentFormFDSVDPH20 { get { return callaza_i_clsFDSVDPH20; } }

		/*Form event - FORM_LOAD*/
		protected override void CALLAZA_m_FormLoadEvent()
		{
			// The form content is built before the base load handler runs, so the base handler
			// sees a form that already holds data.
			this.CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}

		/*Form load*/
		private void CALLAZA_m_LoadForm()
		{
			try
			{
				// Turns off all six toolbar icons, because this form only lists documents and
				// offers no record actions.
				this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

				// In each branch the template field is copied from the parent first, then the
				// combo box is filled, and then the list is loaded with the parent's current VAT
				// number.
				if (CALLAZA_p_ParentFormFDSVDPH != null)
				{
					// The template value is copied from the parent before the list is built,
					// because the query reads CALLAZA_ESAB as the template.
					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDSVDPH.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

					CALLAZA_m_NaplnCICD(CALLAZA_p_ParentFormFDSVDPH.CALLAZA_p_ICDPH);
					CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDSVDPH.CALLAZA_p_ICDPH, true);
				}
				else if (CALLAZA_p_ParentFormFDSVDPH9 != null)
				{
					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDSVDPH9.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

					CALLAZA_m_NaplnCICD(CALLAZA_p_ParentFormFDSVDPH9.CALLAZA_p_ICDPH);
					CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDSVDPH9.CALLAZA_p_ICDPH, true);
				}
				else if (CALLAZA_p_ParentFormFDSVDPH10 != null)
				{
					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDSVDPH10.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

					CALLAZA_m_NaplnCICD(CALLAZA_p_ParentFormFDSVDPH10.CALLAZA_p_ICDPH);
					CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDSVDPH10.CALLAZA_p_ICDPH, true);
				}
				else if (callaza_i_clsFDSVDPHCZ != null)
				{
					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDSVDPHCZ.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

					CALLAZA_m_NaplnCICD(callaza_i_clsFDSVDPHCZ.CALLAZA_p_ICDPH);
					CALLAZA_m_AktualizujZoznam(callaza_i_clsFDSVDPHCZ.CALLAZA_p_ICDPH, true);
				}
				else if (callaza_i_clsFDSVDPHCZ13 != null)
				{
					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDSVDPHCZ13.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

					CALLAZA_m_NaplnCICD(callaza_i_clsFDSVDPHCZ13.CALLAZA_p_ICDPH);
					CALLAZA_m_AktualizujZoznam(callaza_i_clsFDSVDPHCZ13.CALLAZA_p_ICDPH, true);
				}
				else if (CALLAZA_p_ParentFormFDSVDPH20 != null)
				{
					// The pane, matrix and column prefix are set before CALLAZA_m_NaplnCICD and
					// CALLAZA_m_AktualizujZoznam run, because both read them. With pane 2, the
					// combo box comes from CALLAZA_MS22 and the rows go to CALLAZA_MDOK2.
					callaza_i_iPane = CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_Pane;
					this.CALLAZA_p_SboForm.PaneLevel = callaza_i_iPane;

					if (callaza_i_iPane == 2)
					{
						this.CALLAZA_p_SboForm.PaneLevel = 2;
						callaza_i_sMatrix = "CALLAZA_MDOK2";
						callaza_i_sCol = "2";

						// Adds the caption of the parent's label for the chosen pane to the title.
						// For example, a title "List" and a label "Received" give "List -
						// Received".
						this.CALLAZA_p_SboForm.Title = this.CALLAZA_p_SboForm.Title + " - " + CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_Items["CALLAZA_LC2"].CALLAZA_p_SboStaticText.Caption;
					}
					else
					{
						this.CALLAZA_p_SboForm.Title = this.CALLAZA_p_SboForm.Title + " - " + CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_Items["CALLAZA_LC1"].CALLAZA_p_SboStaticText.Caption;
					}

					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

					CALLAZA_m_NaplnCICD(CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_ICDPH);
					CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_ICDPH, true);
				}
				else if (callaza_i_clsFDSVDPHCZ20 != null)
				{
					// Same pane handling as for the FDSVDPH20 parent, but the title takes the
					// caption of the parent's CALLAZA_LOC or CALLAZA_LOB label.
					callaza_i_iPane = callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Pane;
					this.CALLAZA_p_SboForm.PaneLevel = callaza_i_iPane;

					if (callaza_i_iPane == 2)
					{
						this.CALLAZA_p_SboForm.PaneLevel = 2;
						callaza_i_sMatrix = "CALLAZA_MDOK2";
						callaza_i_sCol = "2";

						this.CALLAZA_p_SboForm.Title = this.CALLAZA_p_SboForm.Title + " - " + callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Items["CALLAZA_LOC"].CALLAZA_p_SboStaticText.Caption;
					}
					else
					{
						this.CALLAZA_p_SboForm.Title = this.CALLAZA_p_SboForm.Title + " - " + callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Items["CALLAZA_LOB"].CALLAZA_p_SboStaticText.Caption;
					}

					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

					CALLAZA_m_NaplnCICD(callaza_i_clsFDSVDPHCZ20.CALLAZA_p_ICDPH);
					CALLAZA_m_AktualizujZoznam(callaza_i_clsFDSVDPHCZ20.CALLAZA_p_ICDPH, true);
				}
				else if (callaza_i_clsFDSVDPHCZ25 != null)
				{
					callaza_i_iPane = callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Pane;
					this.CALLAZA_p_SboForm.PaneLevel = callaza_i_iPane;

					if (callaza_i_iPane == 2)
					{
						this.CALLAZA_p_SboForm.PaneLevel = 2;
						callaza_i_sMatrix = "CALLAZA_MDOK2";
						callaza_i_sCol = "2";

						this.CALLAZA_p_SboForm.Title = this.CALLAZA_p_SboForm.Title + " - " + callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Items["CALLAZA_LOC"].CALLAZA_p_SboStaticText.Caption;
					}
					else
					{
						this.CALLAZA_p_SboForm.Title = this.CALLAZA_p_SboForm.Title + " - " + callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Items["CALLAZA_LOB"].CALLAZA_p_SboStaticText.Caption;
					}

					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

					CALLAZA_m_NaplnCICD(callaza_i_clsFDSVDPHCZ25.CALLAZA_p_ICDPH);
					CALLAZA_m_AktualizujZoznam(callaza_i_clsFDSVDPHCZ25.CALLAZA_p_ICDPH, true);
				}

				// Picks a localized label by the add-on's country code: SK and CZ use different
				// message keys. For any other code sEsab stays empty.
				string sEsab = "";
				switch (CALLAZA_p_AddOn.CALLAZA_p_CLCEx)
				{
					case "SK":
						sEsab = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_LoadForm_01");
						break;

					case "CZ":
						sEsab = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_LoadForm_02");
						break;

					default:
						break;
				}

				// Puts the label in place of "param1" in both the caption and the required-field
				// message, so the message matches the visible label.
				this.CALLAZA_p_Items["CALLAZA_LICD"].CALLAZA_p_SboStaticText.Caption = this.CALLAZA_p_Items["CALLAZA_LICD"].CALLAZA_p_SboStaticText.Caption.Replace("param1", sEsab);
				this.CALLAZA_p_Items["CALLAZA_LICD"].CALLAZA_p_MandatoryErrMsg = this.CALLAZA_p_Items["CALLAZA_LICD"].CALLAZA_p_MandatoryErrMsg.Replace("param1", sEsab);

				// Uses the matrix and column prefix chosen above, so the header is set on
				// whichever matrix this pane shows.
				this.CALLAZA_p_Matrixes[callaza_i_sMatrix].CALLAZA_p_SboMatrix.Columns.Item(callaza_i_sCol + "Col3").TitleObject.Caption = sEsab;

				// Only the pane 2 matrix has column "2Col10". It gets a second label, chosen by
				// country code in the same way.
				if (callaza_i_iPane == 2)
				{
					switch (CALLAZA_p_AddOn.CALLAZA_p_CLCEx)
					{
						case "SK":
							sEsab = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_LoadForm_03");
							break;

						case "CZ":
							sEsab = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_LoadForm_04");
							break;

						default:
							break;
					}

					this.CALLAZA_p_Matrixes[callaza_i_sMatrix].CALLAZA_p_SboMatrix.Columns.Item("2Col10").TitleObject.Caption = sEsab;
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally { }
		}

		/*Form event - COMBO_SELECT - BeforeActionFALSE*/
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Refreshes only when the CALLAZA_CICD selection has actually changed. Other combo
			// boxes and reselecting the same value do not trigger a query.
			if (pVal.ItemChanged == true)
			{
				if (pVal.ItemUID == "CALLAZA_CICD")
				{
					// Passes false for the load flag, so a status bar message is shown while the
					// query runs and cleared after it.
					CALLAZA_m_AktualizujZoznam(this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value, false);
				}
			}
			// The base handler is called after the refresh and is the one that sets BubbleEvent.
			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/*Escape text value for SQL literal*/
		private static string CALLAZA_m_SqlText(string callaza_a_sValue)
		{
			// Doubles single quotes so a value can sit inside a quoted SQL literal; for example
			// O'Hara becomes O''Hara. Null is returned unchanged.
			return callaza_a_sValue == null ? callaza_a_sValue : callaza_a_sValue.Replace("'", "''");
		}

		/*Update jornal entries by selection*/
		private void CALLAZA_m_AktualizujZoznam(string callaza_a_sICDPH, bool callaza_a_bLoad)
		{
			try
			{
				// Stays empty in this method, so the identifier placeholder is always replaced
				// with an empty string.
				string sEsab = string.Empty;

				this.CALLAZA_m_ModeUpdate();

				string sSql = "";
				// Works on a copy of the template, so the stored template keeps its placeholders
				// for the next refresh.
				sSql = callaza_i_sSelectDoklady.Replace("callaza_ICDPH", CALLAZA_m_SqlText(callaza_a_sICDPH));

				// An empty result means no template was loaded for this parent. In that case
				// nothing is cleared or queried, and the matrix keeps its old rows.
				if (!sSql.Equals(""))
				{
					sSql = sSql.Replace("callaza_DatumOd", callaza_i_sSQLDateFrom);
					sSql = sSql.Replace("callaza_DatumDo", callaza_i_sSQLDateTo);
					sSql = sSql.Replace("callaza_Identifikator", sEsab);

					// Only the parents with further settings fill the month, quarter, year,
					// template, time stamp, form number and action placeholders. For FDSVDPH and
					// FDSVDPH9 parents these placeholders are left as they are.
					if (callaza_i_clsFDSVDPHCZ != null)
					{
						// The procedure name depends on currency: SVDPH_1 is used when the
						// parent's template currency equals the local currency, and SVDPHCM_1 is
						// used otherwise.
						if (callaza_i_clsFDSVDPHCZ.CALLAZA_p_MenaSablony.Equals(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency))
						{
							sSql = sSql.Replace("callazaProcName", "SVDPH_1");
						}
						else
						{
							sSql = sSql.Replace("callazaProcName", "SVDPHCM_1");
						}
						
						sSql = sSql.Replace("callaza_Mesiac", callaza_i_clsFDSVDPHCZ.CALLAZA_p_Mesiac);
						sSql = sSql.Replace("callaza_Kvartal", callaza_i_clsFDSVDPHCZ.CALLAZA_p_Kvartal);
						sSql = sSql.Replace("callaza_Rok", callaza_i_clsFDSVDPHCZ.CALLAZA_p_Rok);
						// Only the values typed on this form go through CALLAZA_m_SqlText. The
						// other values come straight from the parent's properties.
						sSql = sSql.Replace("callaza_Sablona", CALLAZA_m_SqlText(this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value));
						sSql = sSql.Replace("callaza_Znacka", callaza_i_clsFDSVDPHCZ.CALLAZA_p_CasovaZnacka);
						sSql = sSql.Replace("callaza_FormNumber", callaza_i_clsFDSVDPHCZ.CALLAZA_p_FormNumber.ToString());
						// These parents use a single action code "4". The pane-aware parents below
						// add a pane digit to it.
						sSql = sSql.Replace("callaza_Akcia", "4");
					}
					else if (callaza_i_clsFDSVDPH10 != null)
					{
						if (callaza_i_clsFDSVDPH10.CALLAZA_p_MenaSablony.Equals(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency))
						{
							sSql = sSql.Replace("callazaProcName", "SVDPH_1");
						}
						else
						{
							sSql = sSql.Replace("callazaProcName", "SVDPHCM_1");
						}
						
						sSql = sSql.Replace("callaza_Mesiac", callaza_i_clsFDSVDPH10.CALLAZA_p_Mesiac);
						sSql = sSql.Replace("callaza_Kvartal", callaza_i_clsFDSVDPH10.CALLAZA_p_Kvartal);
						sSql = sSql.Replace("callaza_Rok", callaza_i_clsFDSVDPH10.CALLAZA_p_Rok);
						sSql = sSql.Replace("callaza_Sablona", CALLAZA_m_SqlText(this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value));
						sSql = sSql.Replace("callaza_Znacka", callaza_i_clsFDSVDPH10.CALLAZA_p_CasovaZnacka);
						sSql = sSql.Replace("callaza_FormNumber", callaza_i_clsFDSVDPH10.CALLAZA_p_FormNumber.ToString());
						sSql = sSql.Replace("callaza_Akcia", "4");
					}
					else if (callaza_i_clsFDSVDPHCZ13 != null)
					{
						if (callaza_i_clsFDSVDPHCZ13.CALLAZA_p_MenaSablony.Equals(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency))
						{
							sSql = sSql.Replace("callazaProcName", "SVDPH_1");
						}
						else
						{
							sSql = sSql.Replace("callazaProcName", "SVDPHCM_1");
						}
						
						sSql = sSql.Replace("callaza_Mesiac", callaza_i_clsFDSVDPHCZ13.CALLAZA_p_Mesiac);
						sSql = sSql.Replace("callaza_Kvartal", callaza_i_clsFDSVDPHCZ13.CALLAZA_p_Kvartal);
						sSql = sSql.Replace("callaza_Rok", callaza_i_clsFDSVDPHCZ13.CALLAZA_p_Rok);
						sSql = sSql.Replace("callaza_Sablona", CALLAZA_m_SqlText(this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value));
						sSql = sSql.Replace("callaza_Znacka", callaza_i_clsFDSVDPHCZ13.CALLAZA_p_CasovaZnacka);
						sSql = sSql.Replace("callaza_FormNumber", callaza_i_clsFDSVDPHCZ13.CALLAZA_p_FormNumber.ToString());
						sSql = sSql.Replace("callaza_Akcia", "4");
					}
					else if (callaza_i_clsFDSVDPH20 != null)
					{
						if (callaza_i_clsFDSVDPH20.CALLAZA_p_MenaSablony.Equals(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency))
						{
							sSql = sSql.Replace("callazaProcName", "SVDPH_1");
						}
						else
						{
							sSql = sSql.Replace("callazaProcName", "SVDPHCM_1");
						}
						
						sSql = sSql.Replace("callaza_Mesiac", callaza_i_clsFDSVDPH20.CALLAZA_p_Mesiac);
						sSql = sSql.Replace("callaza_Kvartal", callaza_i_clsFDSVDPH20.CALLAZA_p_Kvartal);
						sSql = sSql.Replace("callaza_Rok", callaza_i_clsFDSVDPH20.CALLAZA_p_Rok);
						sSql = sSql.Replace("callaza_Sablona", CALLAZA_m_SqlText(this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value));
						sSql = sSql.Replace("callaza_Znacka", callaza_i_clsFDSVDPH20.CALLAZA_p_CasovaZnacka);
						sSql = sSql.Replace("callaza_FormNumber", callaza_i_clsFDSVDPH20.CALLAZA_p_FormNumber.ToString());
						// Adds the pane digit to the action code: pane 2 gives "42" and any other
						// pane gives "41".
						sSql = sSql.Replace("callaza_Akcia", "4" + (callaza_i_iPane == 2 ? "2" : "1"));
					}
					else if (callaza_i_clsFDSVDPHCZ20 != null)
					{
						if (callaza_i_clsFDSVDPHCZ20.CALLAZA_p_MenaSablony.Equals(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency))
						{
							sSql = sSql.Replace("callazaProcName", "SVDPH_1");
						}
						else
						{
							sSql = sSql.Replace("callazaProcName", "SVDPHCM_1");
						}
						
						sSql = sSql.Replace("callaza_Mesiac", callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Mesiac);
						sSql = sSql.Replace("callaza_Kvartal", callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Kvartal);
						sSql = sSql.Replace("callaza_Rok", callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Rok);
						sSql = sSql.Replace("callaza_Sablona", CALLAZA_m_SqlText(this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value));
						sSql = sSql.Replace("callaza_Znacka", callaza_i_clsFDSVDPHCZ20.CALLAZA_p_CasovaZnacka);
						sSql = sSql.Replace("callaza_FormNumber", callaza_i_clsFDSVDPHCZ20.CALLAZA_p_FormNumber.ToString());
						sSql = sSql.Replace("callaza_Akcia", "4" + (callaza_i_iPane == 2 ? "2" : "1"));
					}
					else if (callaza_i_clsFDSVDPHCZ25 != null)
					{
						if (callaza_i_clsFDSVDPHCZ25.CALLAZA_p_MenaSablony.Equals(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency))
						{
							sSql = sSql.Replace("callazaProcName", "SVDPH_1");
						}
						else
						{
							sSql = sSql.Replace("callazaProcName", "SVDPHCM_1");
						}

						sSql = sSql.Replace("callaza_Mesiac", callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Mesiac);
						sSql = sSql.Replace("callaza_Kvartal", callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Kvartal);
						sSql = sSql.Replace("callaza_Rok", callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Rok);
						sSql = sSql.Replace("callaza_Sablona", CALLAZA_m_SqlText(this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value));
						sSql = sSql.Replace("callaza_Znacka", callaza_i_clsFDSVDPHCZ25.CALLAZA_p_CasovaZnacka);
						sSql = sSql.Replace("callaza_FormNumber", callaza_i_clsFDSVDPHCZ25.CALLAZA_p_FormNumber.ToString());
						sSql = sSql.Replace("callaza_Akcia", "4" + (callaza_i_iPane == 2 ? "2" : "1"));
					}
					// Builds the first query against the current company database. sSql itself is
					// kept unchanged, so the group query below can be built from it with a
					// different database.
					string sSqlCALLAZA = sSql.Replace("callaza_DatabazaSKUP1", this.CALLAZA_p_SboCompany.CompanyDB);
					// In group-VAT mode the second placeholder gets the company name with a
					// leading "#" (for example "#DEMO"); otherwise it gets an empty string.
					sSqlCALLAZA = sSqlCALLAZA.Replace("callaza_DatabazaSKUP2", callaza_i_bSkupinovaDPH ? "#" + this.CALLAZA_p_SboCompany.CompanyDB : "");

					// Clears the target matrix before fetching, so old rows are gone even if the
					// query returns nothing.
					this.CALLAZA_p_Matrixes[callaza_i_sMatrix].CALLAZA_m_Clear();

					// The status message is shown only on user-driven refreshes; during form load
					// (load flag true) it is not set.
					if (!callaza_a_bLoad)
					{
						this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_05"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
					}

					/*Get datatable of documents*/
					DataTable dtAll = null;
					// dtAll receives the rows from the current company and later also receives any
					// group rows merged below.
					CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSqlCALLAZA, out dtAll, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);

					if (callaza_i_bSkupinovaDPH)
					{
						// The second query replaces both database placeholders with the group
						// database name and takes its action and period values from the same sSql.
						sSqlCALLAZA = sSql.Replace("callaza_DatabazaSKUP1", callaza_i_sDatabazaSKUP);
						sSqlCALLAZA = sSqlCALLAZA.Replace("callaza_DatabazaSKUP2", callaza_i_sDatabazaSKUP);

						DataTable dtAR2 = null;
						CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSqlCALLAZA, out dtAR2, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);

						// Each group row is copied column by column by name into a new dtAll row.
						// Every column of the group result must therefore exist in dtAll, or the
						// DataRow indexer throws.
						foreach (DataRow drNew in dtAR2.Rows)
						{
							DataRow dr = dtAll.NewRow();
							foreach (DataColumn dc in dtAR2.Columns)
							{
								dr[dc.ColumnName] = drNew[dc.ColumnName];
							}
							dtAll.Rows.Add(dr);
						}
					}

					// The form stays frozen while the matrix is filled and its columns are
					// changed, so the form is not redrawn for each row.
					this.CALLAZA_p_SboForm.Freeze(true);

					// Fills the matrix from the merged table. The true argument is passed to
					// CALLAZA_m_SetMatrixFromDataTable, which is defined outside this class.
					this.CALLAZA_p_Matrixes[callaza_i_sMatrix].CALLAZA_m_SetMatrixFromDataTable(dtAll, true);

					// Columns 13 and 14 are hidden unless group VAT is on. The prefix makes this
					// apply to the matrix of the active pane.
					if (!callaza_i_bSkupinovaDPH)
					{
						this.CALLAZA_p_Matrixes[callaza_i_sMatrix].CALLAZA_p_SboMatrix.Columns.Item(callaza_i_sCol + "Col13").Visible = false;
						this.CALLAZA_p_Matrixes[callaza_i_sMatrix].CALLAZA_p_SboMatrix.Columns.Item(callaza_i_sCol + "Col14").Visible = false;
					}

					// Indexes the columns after the rows and their visibility have been set.
					this.CALLAZA_p_Matrixes[callaza_i_sMatrix].CALLAZA_m_IndexColumns();

					// Clears the warning shown earlier for user-driven refreshes; during form load
					// there is nothing to clear.
					if (!callaza_a_bLoad)
					{
						this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
					}

					// Unfreezes the form before Update, so the final redraw shows the new rows.
					this.CALLAZA_p_SboForm.Freeze(false);
					this.CALLAZA_p_SboForm.Update();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/*Zoznam ičdph č1*/
		private void CALLAZA_m_NaplnCICD(string callaza_a_sICDPH)
		{
			// Fills the CALLAZA_CICD combo box with VAT numbers from the parent's summary matrix.
			// Each entry joins the Col1 and Col2 values, so "AB" and "123" give "AB123". If the
			// source matrix has no rows, the combo box stays empty and no value is selected.
			if (CALLAZA_p_ParentFormFDSVDPH != null)
			{
				if (CALLAZA_p_ParentFormFDSVDPH.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_RowsCount() > 0)
				{
					// For this parent each VAT number is added once, even if the parent lists it
					// on several rows.
					ArrayList alICDPH = new ArrayList();
					foreach (DataRow dr in CALLAZA_p_ParentFormFDSVDPH.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_GetRecords().Rows)
					{
						// Col2 is joined as an object through string concatenation, so a DBNull
						// there adds nothing to the key.
						string sCol = dr["Col1"].ToString() + dr["Col2"];
						if (!alICDPH.Contains(sCol))
						{
							// The same text is used as both value and description. The Contains
							// check keeps ValidValues.Add from getting a duplicate value.
							this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(sCol, sCol);
							alICDPH.Add(sCol);
						}
					}
					// Selects the VAT number the parent passed in. This value is also the one used
					// for the first query in CALLAZA_m_LoadForm.
					this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
				}
			}
			else if (CALLAZA_p_ParentFormFDSVDPH9 != null)
			{
				// Here the key is added to the list even when it is already present. The list may
				// then hold repeats, but the combo box still receives each key only once.
				if (CALLAZA_p_ParentFormFDSVDPH9.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_RowsCount() > 0)
				{
					DataTable dt = CALLAZA_p_ParentFormFDSVDPH9.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_GetRecords();

					ArrayList alICDPH = new ArrayList();
					string sCol = "";
					foreach (DataRow dr in dt.Rows)
					{
						sCol = dr["Col1"].ToString() + dr["Col2"];
						if (!alICDPH.Contains(sCol))
						{
							this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(sCol, sCol);
						}
						alICDPH.Add(sCol);
					}
					this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
				}
			}
			else if (CALLAZA_p_ParentFormFDSVDPH10 != null)
			{
				if (CALLAZA_p_ParentFormFDSVDPH10.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_RowsCount() > 0)
				{
					DataTable dt = CALLAZA_p_ParentFormFDSVDPH10.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_GetRecords();

					ArrayList alICDPH = new ArrayList();
					string sCol = "";
					foreach (DataRow dr in dt.Rows)
					{
						sCol = dr["Col1"].ToString() + dr["Col2"];
						if (!alICDPH.Contains(sCol))
						{
							this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(sCol, sCol);
						}
						alICDPH.Add(sCol);
					}
					this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
				}
			}
			else if (callaza_i_clsFDSVDPHCZ != null)
			{
				if (callaza_i_clsFDSVDPHCZ.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_RowsCount() > 0)
				{
					DataTable dt = callaza_i_clsFDSVDPHCZ.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_GetRecords();

					ArrayList alICDPH = new ArrayList();
					string sCol = "";
					foreach (DataRow dr in dt.Rows)
					{
						sCol = dr["Col1"].ToString() + dr["Col2"];
						if (!alICDPH.Contains(sCol))
						{
							this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(sCol, sCol);
						}
						alICDPH.Add(sCol);
					}
					this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
				}
			}
			else if (callaza_i_clsFDSVDPHCZ13 != null)
			{
				if (callaza_i_clsFDSVDPHCZ13.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_RowsCount() > 0)
				{
					DataTable dt = callaza_i_clsFDSVDPHCZ13.CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_GetRecords();

					ArrayList alICDPH = new ArrayList();
					string sCol = "";
					foreach (DataRow dr in dt.Rows)
					{
						sCol = dr["Col1"].ToString() + dr["Col2"];
						if (!alICDPH.Contains(sCol))
						{
							this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(sCol, sCol);
						}
						alICDPH.Add(sCol);
					}
					this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
				}
			}
			else if (CALLAZA_p_ParentFormFDSVDPH20 != null)
			{
				// These parents keep one matrix per pane, so the combo box follows the pane chosen
				// in CALLAZA_m_LoadForm: CALLAZA_MS21 on pane 1 and CALLAZA_MS22 on pane 2.
				if (callaza_i_iPane != 2)
				{
					if (CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() > 0)
					{
						DataTable dt = CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_GetRecords();

						ArrayList alICDPH = new ArrayList();
						string sCol = "";
						foreach (DataRow dr in dt.Rows)
						{
							sCol = dr["Col1"].ToString() + dr["Col2"];
							if (!alICDPH.Contains(sCol))
							{
								this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(sCol, sCol);
							}
							alICDPH.Add(sCol);
						}
						this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
					}
				}
				else
				{
					// Pane 2 reads CALLAZA_MS22, matching the CALLAZA_MDOK2 list this form shows
					// on that pane.
					if (CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_Matrixes["CALLAZA_MS22"].CALLAZA_m_RowsCount() > 0)
					{
						DataTable dt = CALLAZA_p_ParentFormFDSVDPH20.CALLAZA_p_Matrixes["CALLAZA_MS22"].CALLAZA_m_GetRecords();

						ArrayList alICDPH = new ArrayList();
						string sCol = "";
						foreach (DataRow dr in dt.Rows)
						{
							sCol = dr["Col1"].ToString() + dr["Col2"];
							if (!alICDPH.Contains(sCol))
							{
								this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(sCol, sCol);
							}
							alICDPH.Add(sCol);
						}
						this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
					}
				}

			}
			else if (callaza_i_clsFDSVDPHCZ20 != null)
			{
				// Same pane split as for the FDSVDPH20 parent, reading this parent's CALLAZA_MS21
				// or CALLAZA_MS22 matrix.
				if (callaza_i_iPane != 2)
				{
					if (callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() > 0)
					{
						DataTable dt = callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_GetRecords();

						ArrayList alICDPH = new ArrayList();
						string sCol = "";
						foreach (DataRow dr in dt.Rows)
						{
							sCol = dr["Col1"].ToString() + dr["Col2"];
							if (!alICDPH.Contains(sCol))
							{
								this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(sCol, sCol);
							}
							alICDPH.Add(sCol);
						}
						this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
					}
				}
				else
				{
					if (callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Matrixes["CALLAZA_MS22"].CALLAZA_m_RowsCount() > 0)
					{
						DataTable dt = callaza_i_clsFDSVDPHCZ20.CALLAZA_p_Matrixes["CALLAZA_MS22"].CALLAZA_m_GetRecords();

						ArrayList alICDPH = new ArrayList();
						string sCol = "";
						foreach (DataRow dr in dt.Rows)
						{
							sCol = dr["Col1"].ToString() + dr["Col2"];
							if (!alICDPH.Contains(sCol))
							{
								this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(sCol, sCol);
							}
							alICDPH.Add(sCol);
						}
						this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
					}
				}

			}
			else if (callaza_i_clsFDSVDPHCZ25 != null)
			{
				// Same pane split as for the FDSVDPH20 parent, reading this parent's CALLAZA_MS21
				// or CALLAZA_MS22 matrix.
				if (callaza_i_iPane != 2)
				{
					if (callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() > 0)
					{
						DataTable dt = callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_GetRecords();

						ArrayList alICDPH = new ArrayList();
						string sCol = "";
						foreach (DataRow dr in dt.Rows)
						{
							sCol = dr["Col1"].ToString() + dr["Col2"];
							if (!alICDPH.Contains(sCol))
							{
								this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(sCol, sCol);
							}
							alICDPH.Add(sCol);
						}
						this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
					}
				}
				else
				{
					if (callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Matrixes["CALLAZA_MS22"].CALLAZA_m_RowsCount() > 0)
					{
						DataTable dt = callaza_i_clsFDSVDPHCZ25.CALLAZA_p_Matrixes["CALLAZA_MS22"].CALLAZA_m_GetRecords();

						ArrayList alICDPH = new ArrayList();
						string sCol = "";
						foreach (DataRow dr in dt.Rows)
						{
							sCol = dr["Col1"].ToString() + dr["Col2"];
							if (!alICDPH.Contains(sCol))
							{
								this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_SboComboBox.ValidValues.Add(sCol, sCol);
							}
							alICDPH.Add(sCol);
						}
						this.CALLAZA_p_Items["CALLAZA_CICD"].CALLAZA_p_Value = callaza_a_sICDPH;
					}
				}
			}
		}

        /*Open journal entry*/
        public void CALLAZA_m_GetJournalEntry(string callaza_a_sTransNo)
        {
			try
			{
				// Menu 1540 opens a new journal entry form, which is then the active form.
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1540");
				// The form is taken as the active form right after the menu call, so this step
				// depends on the opened form having focus when it is read.
				SAPbouiCOM.Form oFormJe = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.ActiveForm;

				// Find mode must be set before the number is entered, so the number works as a
				// search key and does not create a new entry.
				oFormJe.Mode = SAPbouiCOM.BoFormMode.fm_FIND_MODE;
				oFormJe.Freeze(true);

				// Writes the transaction number into item "5" of the entry form.
				this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(oFormJe, "5", callaza_a_sTransNo);

				// Clicking item "1" in find mode runs the search and loads the matching entry.
				oFormJe.Items.Item("1").Click(SAPbouiCOM.BoCellClickType.ct_Regular);

				// Unfreezes the form before Update, so the loaded entry is redrawn once.
				oFormJe.Freeze(false);
				oFormJe.Update();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally { }
		}
	}
}
