/*
 * Shows, inside an SAP Business One add-on form, the documents behind one row of a VAT report
 * opened from a parent report form, and lets the user switch rows through a combo box. The
 * constructor runs its steps in a fixed order. It keeps the add-on, works out which of seventeen
 * parent form types opened it, copies the period, currency-conversion and group-VAT settings from
 * that parent, and loads two SQL templates from the form's XML source. On load, a parent with a
 * selected row fills the template and row combos and loads the document list; later combo changes
 * reload it. The list comes from placeholder replacement in the document template, run against the
 * company database and, under group VAT, also against the group database, with S_U_M_A marker rows
 * dropped before the rows fill the matrix.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CrystalDecisions.Windows.Forms;
using System.IO.Compression;

namespace CALLAZA.LEGVYKAZY {
	/// <summary>
	/// Widok formularza DPH - Zoznam dokladov.
	/// </summary>
	public class CALLAZA_FZDDPH : CALLAZA_Form {// begin CALLAZA_FZDDPH

		#region Private deklarations
		/// <summary>
		/// Add-on context, assigned first in the constructor. CALLAZA_p_AddOn and
		/// CALLAZA_p_Bussiness both read through this field, so every settings method called after
		/// it depends on it already being set.
		/// </summary>
		private CALLAZA_AddOn callaza_i_clsAddOn;
		/// <summary>
		/// Period start and end as the parent form holds them. CALLAZA_m_SettingFormParams copies
		/// them here and converts them into the two SQL date fields below. They stay empty if no
		/// recognised parent opened the form.
		/// </summary>
		private string callaza_i_sDatumOd = "";
		private string callaza_i_sDatumDo = "";
		/// <summary>
		/// Currency conversion value taken from the parent and put into the query for
		/// callaza_parameter4 and callaza_PrepocetFC. A CALLAZA_FDDPH parent leaves it empty,
		/// because that branch copies only the dates.
		/// </summary>
		private string callaza_i_sPrepocetCM = "";
		/// <summary>
		/// SQL-formatted dates, computed once in the constructor and reused by every list refresh.
		/// Changing the parent's dates later has no effect on an open list.
		/// </summary>
		private string callaza_i_sSQLDateFrom = "";
		private string callaza_i_sSQLDateTo = "";
		/// <summary>
		/// Starts at 1 and is only read or written through CALLAZA_p_Form392Count.
		/// </summary>
		private int callaza_i_iForm392Count = 1;

		/// <summary>
		/// Group database name and the group-VAT switch. Only the FDDPH12, 18, 20, 21 and 25
		/// parents set them. When the switch is on, each refresh runs the document query a second
		/// time against this database and appends the rows it returns.
		/// </summary>
		private string callaza_i_sDatabazaSKUP = "";
		private bool callaza_i_bSkupinovaDPH = false;

		/// <summary>
		/// SQL templates read from the XML source. The first is the document list, with
		/// PrefixNamespace and AddOnCode already replaced. The second fills the CALLAZA_CKOL row
		/// combo, and its callaza_parameter1 is replaced in place during load.
		/// </summary>
		private string callaza_i_sSelectZoznamDokladov = "";
		private string callaza_i_sSelectZoznamKoloniek = "";

		/// <summary>
		/// Typed references to the parent form. CALLAZA_m_SettingParentForms sets at most one of
		/// them, chosen by the parent's runtime type. Every later method tests them in a fixed
		/// order to decide which parent supplies values, so at most one branch of each chain runs.
		/// </summary>
		private CALLAZA_FDDPH callaza_i_clsFDDPH = null;
		private CALLAZA_FDDPH7 callaza_i_clsFDDPH7 = null;
		private CALLAZA_FDDPH9 callaza_i_clsFDDPH9 = null;
		private CALLAZA_FDDPH10 callaza_i_clsFDDPH10 = null;
		private CALLAZA_FDDPHCZ callaza_i_clsFDDPHCZ = null;
		private CALLAZA_FDDPH11 callaza_i_clsFDDPH11 = null;
		private CALLAZA_FDDPHPL callaza_i_clsFDDPHPL = null;
		private CALLAZA_FDDPHCZ11 callaza_i_clsFDDPHCZ11 = null;
		private CALLAZA_FDDPH12 callaza_i_clsFDDPH12 = null;
		private CALLAZA_FDDPHCZ13 callaza_i_clsFDDPHCZ13 = null;
		private CALLAZA_FDDPHPL14 callaza_i_clsFDDPHPL14 = null;
		private CALLAZA_FDDPH18 callaza_i_clsFDDPH18 = null;
		private CALLAZA_FDDPHCZ19 callaza_i_clsFDDPHCZ19 = null;
		private CALLAZA_FDDPH20 callaza_i_clsFDDPH20 = null;
		private CALLAZA_FDDPH21 callaza_i_clsFDDPH21 = null;
		private CALLAZA_FDDPHCZ25 callaza_i_clsFDDPHCZ25 = null;
		private CALLAZA_FDDPH25 callaza_i_clsFDDPH25 = null;
		#endregion Private deklarations

		#region Konstruktory
		/// <summary>
		/// Zakladny konstruktor.
		/// </summary>
		/// <param name="callaza_a_clsAddOn">Instancia triedy CALLAZA_AddOn.</param>
		/// <param name="callaza_a_sFormName">ID vytvarania instancie triedy.</param>
		/// <param name="callaza_a_ParentObject">Instancia rodicovskeho formulara.</param>
		public CALLAZA_FZDDPH(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject) {// begin CALLAZA_FZDDPH
			// Must come before the three settings calls. CALLAZA_m_SettingFormSelects and
			// CALLAZA_m_SettingFormParams use CALLAZA_p_Bussiness, which reads the add-on through
			// this field.
			callaza_i_clsAddOn = callaza_a_clsAddOn;

			// Order matters here. The typed parent field must be set first, because the parameter
			// copy and the template choice both pick their branch from whichever parent field is
			// non-null.
			CALLAZA_m_SettingParentForms();
			CALLAZA_m_SettingFormParams();
			CALLAZA_m_SettingFormSelects();

		}// end CALLAZA_FZDDPH
		#endregion Konstruktory

		#region Metody
		/// <summary>
		/// Priradenie instancie rodicovskeho form-a do adekvatnej premennej.
		/// </summary>
		private void CALLAZA_m_SettingParentForms() {// begin CALLAZA_m_SettingParentForms
			// The switch compares the full type name as a string. A parent of any other type,
			// including a subclass of a listed type, matches no case. In that case all seventeen
			// fields stay null, and the later methods fall through to their defaults.
			if (CALLAZA_p_ParentObject != null) {
				switch (CALLAZA_p_ParentObject.GetType().FullName) {
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH":
						callaza_i_clsFDDPH = (CALLAZA_FDDPH)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH7":
						callaza_i_clsFDDPH7 = (CALLAZA_FDDPH7)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH9":
						callaza_i_clsFDDPH9 = (CALLAZA_FDDPH9)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH10":
						callaza_i_clsFDDPH10 = (CALLAZA_FDDPH10)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ":
						callaza_i_clsFDDPHCZ = (CALLAZA_FDDPHCZ)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH11":
						callaza_i_clsFDDPH11 = (CALLAZA_FDDPH11)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHPL":
						callaza_i_clsFDDPHPL = (CALLAZA_FDDPHPL)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ11":
						callaza_i_clsFDDPHCZ11 = (CALLAZA_FDDPHCZ11)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH12":
						callaza_i_clsFDDPH12 = (CALLAZA_FDDPH12)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ13":
						callaza_i_clsFDDPHCZ13 = (CALLAZA_FDDPHCZ13)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHPL14":
						callaza_i_clsFDDPHPL14 = (CALLAZA_FDDPHPL14)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH18":
						callaza_i_clsFDDPH18 = (CALLAZA_FDDPH18)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ19":
						callaza_i_clsFDDPHCZ19 = (CALLAZA_FDDPHCZ19)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH20":
						callaza_i_clsFDDPH20 = (CALLAZA_FDDPH20)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21":
						callaza_i_clsFDDPH21 = (CALLAZA_FDDPH21)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ25":
						callaza_i_clsFDDPHCZ25 = (CALLAZA_FDDPHCZ25)CALLAZA_p_ParentObject;
						break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH25":
						callaza_i_clsFDDPH25 = (CALLAZA_FDDPH25)CALLAZA_p_ParentObject;
						break;
				}
			}
		}// end CALLAZA_m_SettingParentForms
		
		/// <summary>
		/// Nastavenie sql prikazov pre naplnenie zoznamov.
		/// </summary>
		private void CALLAZA_m_SettingFormSelects() {// begin CALLAZA_m_SettingFormSelects
			int poradie = 0;
			if (CALLAZA_p_ParentObject != null) {
				// Maps the parent to a template index: CALLAZA_FDDPH gives 0, FDDPH7 gives 1,
				// FDDPH9 gives 2 and FDDPH10 gives 3. Every other parent, including CZ, PL and all
				// numbered forms from 11 upward, gives 4. For example, a CALLAZA_FDDPH21 parent
				// loads the document template at index 4.
				if (CALLAZA_p_ParentFormFDDPH != null) poradie = 0;
				else if (CALLAZA_p_ParentFormFDDPH7 != null) poradie = 1;
				else if (CALLAZA_p_ParentFormFDDPH9 != null) poradie = 2;
				else if (CALLAZA_p_ParentFormFDDPH10 != null) poradie = 3;
				else poradie = 4;

				// Reads the document template for that index from the form's SQL source file
				// through the business layer.
				callaza_i_sSelectZoznamDokladov = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, poradie);
				// Fills in the namespace prefix and the add-on code, so the template can refer to
				// add-on specific objects. These two values never change for the form, so they are
				// replaced once here rather than on each refresh.
				callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("PrefixNamespace", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace);
				callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("AddOnCode", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);

				// Index 5 is the row-list template for the CALLAZA_CKOL combo, and it is the same
				// for every parent. It gets no namespace or add-on code substitution; only
				// callaza_parameter1 is filled later, in CALLAZA_m_LoadForm.
				callaza_i_sSelectZoznamKoloniek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);

			}
		}// end CALLAZA_m_SettingFormSelects
		
		/// <summary>
		/// Naplnenie pomocnych premennych instancie triedy.
		/// </summary>
		private void CALLAZA_m_SettingFormParams() {// begin CALLAZA_m_SettingFormParams
			// With no parent object, all fields keep their empty defaults and no date conversion
			// runs. Otherwise at most one typed parent is set, so at most one branch below copies
			// values. The first eight branches read through the CALLAZA_p_ParentForm properties
			// and the rest read the fields directly.
			if (CALLAZA_p_ParentObject != null) {
				// The base FDDPH parent supplies only the two dates; callaza_i_sPrepocetCM keeps
				// its empty default.
				if (CALLAZA_p_ParentFormFDDPH != null) {
					callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPH.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPH.CALLAZA_p_DatumDo;
				}else if (CALLAZA_p_ParentFormFDDPH7 != null) {
					callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_DatumDo;
					// From FDDPH7 onward each parent also supplies the conversion value used by
					// the query.
					callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_PrepocetCM;
				}else if (CALLAZA_p_ParentFormFDDPH9 != null) {
					callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_DatumDo;
					callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_PrepocetCM;
				}else if (CALLAZA_p_ParentFormFDDPH10 != null) {
					callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_DatumDo;
					callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_PrepocetCM;
				}else if (CALLAZA_p_ParentFormFDDPHCZ != null) {
					callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_DatumDo;
					callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_PrepocetCM;
				}else if (CALLAZA_p_ParentFormFDDPH11 != null) {
					callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_DatumDo;
					callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_PrepocetCM;
				}else if (CALLAZA_p_ParentFormFDDPHPL != null) {
					callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_DatumDo;
					callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_PrepocetCM;
				}else if (CALLAZA_p_ParentFormFDDPHCZ11 != null) {
					callaza_i_sDatumOd = CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_DatumDo;
					callaza_i_sPrepocetCM = CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_PrepocetCM;
				}else if (callaza_i_clsFDDPH12 != null) {
					callaza_i_sDatumOd = callaza_i_clsFDDPH12.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = callaza_i_clsFDDPH12.CALLAZA_p_DatumDo;
					callaza_i_sPrepocetCM = callaza_i_clsFDDPH12.CALLAZA_p_PrepocetCM;
					callaza_i_bSkupinovaDPH = callaza_i_clsFDDPH12.CALLAZA_p_SkupinovaDPH;
					callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH12.CALLAZA_p_DatabazaSKUP;
				}else if (callaza_i_clsFDDPHCZ13 != null) {
					callaza_i_sDatumOd = callaza_i_clsFDDPHCZ13.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = callaza_i_clsFDDPHCZ13.CALLAZA_p_DatumDo;
					callaza_i_sPrepocetCM = callaza_i_clsFDDPHCZ13.CALLAZA_p_PrepocetCM;
				} else if (callaza_i_clsFDDPHPL14 != null) {
					callaza_i_sDatumOd = callaza_i_clsFDDPHPL14.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = callaza_i_clsFDDPHPL14.CALLAZA_p_DatumDo;
					callaza_i_sPrepocetCM = callaza_i_clsFDDPHPL14.CALLAZA_p_PrepocetCM;
				} else if (callaza_i_clsFDDPH18 != null) {
					callaza_i_sDatumOd = callaza_i_clsFDDPH18.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = callaza_i_clsFDDPH18.CALLAZA_p_DatumDo;
					callaza_i_sPrepocetCM = callaza_i_clsFDDPH18.CALLAZA_p_PrepocetCM;
					callaza_i_bSkupinovaDPH = callaza_i_clsFDDPH18.CALLAZA_p_SkupinovaDPH;
					callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH18.CALLAZA_p_DatabazaSKUP;
				} else if (callaza_i_clsFDDPHCZ19 != null) {
					callaza_i_sDatumOd = callaza_i_clsFDDPHCZ19.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = callaza_i_clsFDDPHCZ19.CALLAZA_p_DatumDo;
					callaza_i_sPrepocetCM = callaza_i_clsFDDPHCZ19.CALLAZA_p_PrepocetCM;
				} else if (callaza_i_clsFDDPH20 != null) {
					callaza_i_sDatumOd = callaza_i_clsFDDPH20.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = callaza_i_clsFDDPH20.CALLAZA_p_DatumDo;
					callaza_i_sPrepocetCM = callaza_i_clsFDDPH20.CALLAZA_p_PrepocetCM;
					callaza_i_bSkupinovaDPH = callaza_i_clsFDDPH20.CALLAZA_p_SkupinovaDPH;
					callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH20.CALLAZA_p_DatabazaSKUP;
				} else if (callaza_i_clsFDDPH21 != null) {
					callaza_i_sDatumOd = callaza_i_clsFDDPH21.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = callaza_i_clsFDDPH21.CALLAZA_p_DatumDo;
					callaza_i_sPrepocetCM = callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM;
					callaza_i_bSkupinovaDPH = callaza_i_clsFDDPH21.CALLAZA_p_SkupinovaDPH;
					callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH21.CALLAZA_p_DatabazaSKUP;
				} else if (callaza_i_clsFDDPHCZ25 != null) {
					callaza_i_sDatumOd = callaza_i_clsFDDPHCZ25.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = callaza_i_clsFDDPHCZ25.CALLAZA_p_DatumDo;
					callaza_i_sPrepocetCM = callaza_i_clsFDDPHCZ25.CALLAZA_p_PrepocetCM;
				} else if (callaza_i_clsFDDPH25 != null) {
					callaza_i_sDatumOd = callaza_i_clsFDDPH25.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = callaza_i_clsFDDPH25.CALLAZA_p_DatumDo;
					callaza_i_sPrepocetCM = callaza_i_clsFDDPH25.CALLAZA_p_PrepocetCM;
					callaza_i_bSkupinovaDPH = callaza_i_clsFDDPH25.CALLAZA_p_SkupinovaDPH;
					callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH25.CALLAZA_p_DatabazaSKUP;
				}
				// Converts the SAP-format dates to SQL text once. This runs whenever a parent
				// object exists, even if none of the branches matched, in which case the empty
				// strings are passed.
				callaza_i_sSQLDateFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, false, CALLAZA_p_SboCompany);
				callaza_i_sSQLDateTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumDo, false, CALLAZA_p_SboCompany);
			}
		}// end CALLAZA_m_SettingFormParams
		#endregion Metody

		#region Properties
		/// <summary>
		/// Instancia triedy CALLAZA_AddOn.
		/// </summary>
		public CALLAZA_AddOn CALLAZA_p_AddOn {
			get {
				// Set once in the constructor; never reassigned.
				return callaza_i_clsAddOn;
			}
		}// CALLAZA_p_AddOn

		/// <summary>
		/// Instancia triedy CALLAZA_Bussiness.
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness {
			// Reads through the add-on, so it is usable only once callaza_i_clsAddOn has been
			// assigned.
			get {
				return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
			}
		}// CALLAZA_p_Business

		/// <summary>
		/// Parent accessors exist only for the first eight parent types. Each returns null unless
		/// that exact type opened the form.
		/// </summary>
		public CALLAZA_FDDPH CALLAZA_p_ParentFormFDDPH {
			get {
				return callaza_i_clsFDDPH;
			}
		}

		public CALLAZA_FDDPH7 CALLAZA_p_ParentFormFDDPH7 {
			get {
				return callaza_i_clsFDDPH7;
			}
		}

		public CALLAZA_FDDPH9 CALLAZA_p_ParentFormFDDPH9 {
			get {
				return callaza_i_clsFDDPH9;
			}
		}

		public CALLAZA_FDDPH10 CALLAZA_p_ParentFormFDDPH10 {
			get {
				return callaza_i_clsFDDPH10;
			}
		}

		public CALLAZA_FDDPHCZ CALLAZA_p_ParentFormFDDPHCZ {
			get {
				return callaza_i_clsFDDPHCZ;
			}
		}

		public CALLAZA_FDDPH11 CALLAZA_p_ParentFormFDDPH11 {
			get {
				return callaza_i_clsFDDPH11;
			}
		}

		public CALLAZA_FDDPHPL CALLAZA_p_ParentFormFDDPHPL {
			get {
				return callaza_i_clsFDDPHPL;
			}
		}

		public CALLAZA_FDDPHCZ11 CALLAZA_p_ParentFormFDDPHCZ11 {
			get {
				return callaza_i_clsFDDPHCZ11;
			}
		}

		/// <summary>
		/// Pocet prehladov (vysetrovania) DPH
		/// </summary>
		public int CALLAZA_p_Form392Count {
			get {
				// Holds the value last set through this property; nothing else in this class uses
				// it.
				return callaza_i_iForm392Count;
			}
			set {
				callaza_i_iForm392Count = value;
			}
		}
		#endregion Properties

		#region Eventy formulara
		/// <summary>
		/// Udalost po nacitani formulara.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent() {
			// Fills the combos and loads the list first, then lets the base class finish its own
			// load handling.
			CALLAZA_m_LoadForm();

			base.CALLAZA_m_FormLoadEvent();
		}// CALLAZA_m_FormLoadEvent
		#endregion Eventy formulara

		#region Udalosti
		/// <summary>
		/// Nacitavacie udalosti formulara.
		/// </summary>
		private void CALLAZA_m_LoadForm() {// begin CALLAZA_m_LoadForm
			try {
				// Passes false for all six toolbar icon switches while this list form is open.
				CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

				// Nastavanie parametrov pri otvoreni formulara na zakladne parametrov z rodicovskeho formu
				if (CALLAZA_p_ParentFormFDDPH != null && CALLAZA_p_ParentFormFDDPH.CALLAZA_p_Riadok != "") {// begin if
					// This form's CALLAZA_ESAB value is used again on every refresh as the
					// template code in the query, so it must be set before the list is loaded.
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					// Replace writes its result back into the field, so callaza_parameter1 is gone
					// after this call. A second call would find no placeholder left to replace.
					callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
					// The combo's valid values must exist before its value is set on the next
					// line, so that the parent's row is among the offered choices.
					CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);
					CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH.CALLAZA_p_Riadok;
					// Loads the list explicitly with callaza_a_bLoad true, which keeps the status
					// bar silent during the initial load.
					CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPH.CALLAZA_p_Riadok, true);
				} else if (CALLAZA_p_ParentFormFDDPH7 != null && CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Riadok != "") {// begin if
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
					CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);
					CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Riadok;
					CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Riadok, true);
				} else if (CALLAZA_p_ParentFormFDDPH9 != null && CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Riadok != "") {// begin if 
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
					CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);
					CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Riadok;
					CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Riadok, true);
				} else if (CALLAZA_p_ParentFormFDDPH10 != null && CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Riadok != "") {// begin if
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
					CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);
					CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Riadok;
					CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Riadok, true);
				} else if (CALLAZA_p_ParentFormFDDPHCZ != null && CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Riadok != "") {// begin if
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
					CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);
					CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Riadok;
					CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Riadok, true);
				} else if (CALLAZA_p_ParentFormFDDPH11 != null && CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Riadok != "") {// begin if
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
					CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);
					CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Riadok;
					CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Riadok, true);
				} else if (CALLAZA_p_ParentFormFDDPHPL != null && CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Riadok != "") {// begin if
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
					CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);
					CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Riadok;
					CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Riadok, true);
				} else if (CALLAZA_p_ParentFormFDDPHCZ11 != null && CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Riadok != "") {// begin if
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
					CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);
					CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Riadok;
					CALLAZA_m_AktualizujZoznam(CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Riadok, true);
				} else if (callaza_i_clsFDDPH12 != null && callaza_i_clsFDDPH12.CALLAZA_p_Riadok != "") {// begin if
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
					CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);
					CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Riadok;
					CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPH12.CALLAZA_p_Riadok, true);
				} else if (callaza_i_clsFDDPHCZ13 != null && callaza_i_clsFDDPHCZ13.CALLAZA_p_Riadok != "") {// begin if
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
					CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);
					CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Riadok;
					CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPHCZ13.CALLAZA_p_Riadok, true);
				} else if (callaza_i_clsFDDPHPL14 != null && callaza_i_clsFDDPHPL14.CALLAZA_p_Riadok != "") {// begin if
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDDPHPL14.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
					CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);
					CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = callaza_i_clsFDDPHPL14.CALLAZA_p_Riadok;
					CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPHPL14.CALLAZA_p_Riadok, true);
				} else if (callaza_i_clsFDDPH18 != null && callaza_i_clsFDDPH18.CALLAZA_p_Riadok != "") {// begin if
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
					CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);
					CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = callaza_i_clsFDDPH18.CALLAZA_p_Riadok;
					CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPH18.CALLAZA_p_Riadok, true);
				} else if (callaza_i_clsFDDPHCZ19 != null && callaza_i_clsFDDPHCZ19.CALLAZA_p_Riadok != "") {// begin if
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
					CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);
					CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Riadok;
					CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPHCZ19.CALLAZA_p_Riadok, true);
				} else if (callaza_i_clsFDDPH20 != null && callaza_i_clsFDDPH20.CALLAZA_p_Riadok != "") {// begin if
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
					CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);
					CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = callaza_i_clsFDDPH20.CALLAZA_p_Riadok;
					CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPH20.CALLAZA_p_Riadok, true);
				} else if (callaza_i_clsFDDPH21 != null && callaza_i_clsFDDPH21.CALLAZA_p_Riadok != "") {// begin if
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
					CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);
					CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Riadok;
					CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPH21.CALLAZA_p_Riadok, true);
				} else if (callaza_i_clsFDDPHCZ25 != null && callaza_i_clsFDDPHCZ25.CALLAZA_p_Riadok != "") {// begin if
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
					CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);
					CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Riadok;
					CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPHCZ25.CALLAZA_p_Riadok, true);
				} else if (callaza_i_clsFDDPH25 != null && callaza_i_clsFDDPH25.CALLAZA_p_Riadok != "") {// begin if
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					callaza_i_sSelectZoznamKoloniek = callaza_i_sSelectZoznamKoloniek.Replace("callaza_parameter1", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
					CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKoloniek, true);
					CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value = callaza_i_clsFDDPH25.CALLAZA_p_Riadok;
					CALLAZA_m_AktualizujZoznam(callaza_i_clsFDDPH25.CALLAZA_p_Riadok, true);
				}

			} catch (Exception e) {
				// Passes the exception on to the caller; no message is shown at this level.
				throw e;
			}
		}// end CALLAZA_m_LoadForm

		#endregion Udalosti

		#region ItemEventy
		/// <summary>
		/// Udalosti spustajuce sa pred zmenou comba.
		/// </summary>
		/// <param name="pVal">ItemEvent</param>
		/// <param name="BubbleEvent">bool</param>
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent) {// begin CALLAZA_m_COMBO_SELECT_BeforeActionFALSE
			try {
				// Reacts only to CALLAZA_CKOL, and only when its selection actually changed. It
				// then reloads the documents for the newly chosen row, with status bar messages,
				// because callaza_a_bLoad is false.
				if (pVal.ItemChanged && pVal.ItemUID == "CALLAZA_CKOL") {
					CALLAZA_m_AktualizujZoznam(CALLAZA_p_Items["CALLAZA_CKOL"].CALLAZA_p_Value, false);
				}
			} catch (Exception e) {
				throw e;
			} finally {
				// Runs in finally so the base handler always assigns BubbleEvent. As an out
				// parameter, BubbleEvent must be set before the method leaves, and the catch
				// rethrows.
				base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
			}
		}// end CALLAZA_m_COMBO_SELECT_BeforeActionFALSE
		#endregion ItemEventy

		#region BeforeAction
		#endregion BeforeAction
		#region AfterAction
		#endregion AfterAction
		#region EventMenuBeforeAction
		#endregion EventMenuBeforeAction

		#region Logika a FormatovanieTabulky
		/// <summary>
		/// Aktualizacia zoznamu dokladov naplnenych do tabulky.
		/// </summary>
		/// <param name="callaza_a_sRiadok">Riadok</param>
		/// <param name="callaza_a_bLoad">Zobrazovat hlasku pri nacitavani.</param>
		private void CALLAZA_m_AktualizujZoznam(string callaza_a_sRiadok, bool callaza_a_bLoad) {// begin CALLAZA_m_AktualizujZoznam
			// Receives the text listing missing mandatory items, which is shown when the check
			// fails.
			string callaza_l_sErrorList = "";
			System.Data.DataTable callaza_l_dtZoznam = null;

			try {

				// Puts the form into update mode before the mandatory-item check and the matrix
				// fill.
				CALLAZA_m_ModeUpdate();
				// The query is built and run only when every mandatory item is filled. Otherwise
				// the collected error list is shown in a message box and the matrix is left as it
				// was.
				if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_l_sErrorList)) {// begin if 
					string sSelect = "";
					// Puts the chosen row into both placeholder styles the templates use: numbered
					// (callaza_parameter3) and named (callaza_Kolonka). For example, row 21 turns
					// "callaza_Kolonka" into "21". Every value goes in as plain text, so it must
					// already be in the form the SQL expects.
					sSelect = callaza_i_sSelectZoznamDokladov.Replace("callaza_parameter3", callaza_a_sRiadok);
					sSelect = sSelect.Replace("callaza_Kolonka", callaza_a_sRiadok);
					// An empty string here skips the whole query, so the matrix is neither cleared
					// nor refilled.
					if (sSelect != "") {// begin if
						// These substitutions apply to every parent: the two SQL dates, the fixed
						// value 2 for callaza_PrizDatum, and the conversion value. Each value is
						// written under both its numbered and its named placeholder, so either
						// template style is served.
						sSelect = sSelect.Replace("callaza_parameter1", callaza_i_sSQLDateFrom);
						sSelect = sSelect.Replace("callaza_DatumOd", callaza_i_sSQLDateFrom);
						sSelect = sSelect.Replace("callaza_parameter2", callaza_i_sSQLDateTo);
						sSelect = sSelect.Replace("callaza_DatumDo", callaza_i_sSQLDateTo);
						sSelect = sSelect.Replace("callaza_PrizDatum", "2");
						sSelect = sSelect.Replace("callaza_parameter4", callaza_i_sPrepocetCM);
						sSelect = sSelect.Replace("callaza_PrepocetFC", callaza_i_sPrepocetCM);

						// The FDDPH7, 9 and 10 templates take the tax period, month, quarter and
						// year as callaza_parameter5 to callaza_parameter8.
						if (CALLAZA_p_ParentFormFDDPH7 != null) {// begin if
							sSelect = sSelect.Replace("callaza_parameter5", CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_ZdanObdobie);
							sSelect = sSelect.Replace("callaza_parameter6", CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Mesiac);
							sSelect = sSelect.Replace("callaza_parameter7", CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Kvartal);
							sSelect = sSelect.Replace("callaza_parameter8", CALLAZA_p_ParentFormFDDPH7.CALLAZA_p_Rok);

						} else if (CALLAZA_p_ParentFormFDDPH9 != null) {// begin else if 
							sSelect = sSelect.Replace("callaza_parameter5", CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_ZdanObdobie);
							sSelect = sSelect.Replace("callaza_parameter6", CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Mesiac);
							sSelect = sSelect.Replace("callaza_parameter7", CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Kvartal);
							sSelect = sSelect.Replace("callaza_parameter8", CALLAZA_p_ParentFormFDDPH9.CALLAZA_p_Rok);
							// FDDPH9 and FDDPH10 also take the template code from this form's
							// CALLAZA_ESAB as callaza_parameter9; FDDPH7 does not.
							sSelect = sSelect.Replace("callaza_parameter9", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);

						} else if (CALLAZA_p_ParentFormFDDPH10 != null) {// begin else if
							sSelect = sSelect.Replace("callaza_parameter5", CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_ZdanObdobie);
							sSelect = sSelect.Replace("callaza_parameter6", CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Mesiac);
							sSelect = sSelect.Replace("callaza_parameter7", CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Kvartal);
							sSelect = sSelect.Replace("callaza_parameter8", CALLAZA_p_ParentFormFDDPH10.CALLAZA_p_Rok);
							sSelect = sSelect.Replace("callaza_parameter9", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);

						} else {// begin else
							if (CALLAZA_p_ParentFormFDDPHCZ != null) {// begin if
								// Picks the procedure name by comparing the template currency with
								// the company's local currency. Equal gives DPH_1 and anything
								// else gives DPHCM_1, so a template in a foreign currency selects
								// DPHCM_1.
								if (CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
									sSelect = sSelect.Replace("callazaProcName", "DPH_1");
								else
									sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
								sSelect = sSelect.Replace("callaza_ZdanObdobie", CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_ZdanObdobie);
								sSelect = sSelect.Replace("callaza_Mesiac", CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Mesiac);
								sSelect = sSelect.Replace("callaza_Kvartal", CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Kvartal);
								sSelect = sSelect.Replace("callaza_Rok", CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_Rok);
								// The template code comes from this form's own CALLAZA_ESAB item,
								// which was copied from the parent during load.
								sSelect = sSelect.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
								// The parent's time stamp and form number tie the query to the
								// data that parent produced; the number is turned into text with
								// ToString.
								sSelect = sSelect.Replace("callaza_Znacka", CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_CasovaZnacka);
								sSelect = sSelect.Replace("callaza_FormNumber", CALLAZA_p_ParentFormFDDPHCZ.CALLAZA_p_FormNumber.ToString());
								// Action code 4 is fixed and is the same for every
								// named-placeholder parent.
								sSelect = sSelect.Replace("callaza_Akcia", "4");
							} else if (CALLAZA_p_ParentFormFDDPH11 != null) {// begin else if
								if (CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
									sSelect = sSelect.Replace("callazaProcName", "DPH_1");
								else
									sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
								sSelect = sSelect.Replace("callaza_ZdanObdobie", CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_ZdanObdobie);
								sSelect = sSelect.Replace("callaza_Mesiac", CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Mesiac);
								sSelect = sSelect.Replace("callaza_Kvartal", CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Kvartal);
								sSelect = sSelect.Replace("callaza_Rok", CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_Rok);
								sSelect = sSelect.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
								sSelect = sSelect.Replace("callaza_Znacka", CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_CasovaZnacka);
								sSelect = sSelect.Replace("callaza_FormNumber", CALLAZA_p_ParentFormFDDPH11.CALLAZA_p_FormNumber.ToString());
								sSelect = sSelect.Replace("callaza_Akcia", "4");
							} else if (CALLAZA_p_ParentFormFDDPHPL != null) {// begin else if
								if (CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
									sSelect = sSelect.Replace("callazaProcName", "DPH_1");
								else
									sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
								sSelect = sSelect.Replace("callaza_ZdanObdobie", CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_ZdanObdobie);
								sSelect = sSelect.Replace("callaza_Mesiac", CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Mesiac);
								sSelect = sSelect.Replace("callaza_Kvartal", CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Kvartal);
								sSelect = sSelect.Replace("callaza_Rok", CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_Rok);
								sSelect = sSelect.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
								sSelect = sSelect.Replace("callaza_Znacka", CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_CasovaZnacka);
								sSelect = sSelect.Replace("callaza_FormNumber", CALLAZA_p_ParentFormFDDPHPL.CALLAZA_p_FormNumber.ToString());
								sSelect = sSelect.Replace("callaza_Akcia", "4");
							} else if (CALLAZA_p_ParentFormFDDPHCZ11 != null) {// begin else if
								if (CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
									sSelect = sSelect.Replace("callazaProcName", "DPH_1");
								else
									sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
								sSelect = sSelect.Replace("callaza_ZdanObdobie", CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_ZdanObdobie);
								sSelect = sSelect.Replace("callaza_Mesiac", CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Mesiac);
								sSelect = sSelect.Replace("callaza_Kvartal", CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Kvartal);
								sSelect = sSelect.Replace("callaza_Rok", CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_Rok);
								sSelect = sSelect.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
								sSelect = sSelect.Replace("callaza_Znacka", CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_CasovaZnacka);
								sSelect = sSelect.Replace("callaza_FormNumber", CALLAZA_p_ParentFormFDDPHCZ11.CALLAZA_p_FormNumber.ToString());
								sSelect = sSelect.Replace("callaza_Akcia", "4");
							} else if (callaza_i_clsFDDPH12 != null) {// begin else if
								if (callaza_i_clsFDDPH12.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
									sSelect = sSelect.Replace("callazaProcName", "DPH_1");
								else
									sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
								sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_i_clsFDDPH12.CALLAZA_p_ZdanObdobie);
								sSelect = sSelect.Replace("callaza_Mesiac", callaza_i_clsFDDPH12.CALLAZA_p_Mesiac);
								sSelect = sSelect.Replace("callaza_Kvartal", callaza_i_clsFDDPH12.CALLAZA_p_Kvartal);
								sSelect = sSelect.Replace("callaza_Rok", callaza_i_clsFDDPH12.CALLAZA_p_Rok);
								sSelect = sSelect.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
								sSelect = sSelect.Replace("callaza_Znacka", callaza_i_clsFDDPH12.CALLAZA_p_CasovaZnacka);
								sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_clsFDDPH12.CALLAZA_p_FormNumber.ToString());
								sSelect = sSelect.Replace("callaza_Akcia", "4");
							} else if (callaza_i_clsFDDPHCZ13 != null) {// begin else if
								if (callaza_i_clsFDDPHCZ13.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
									sSelect = sSelect.Replace("callazaProcName", "DPH_1");
								else
									sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
								sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_i_clsFDDPHCZ13.CALLAZA_p_ZdanObdobie);
								sSelect = sSelect.Replace("callaza_Mesiac", callaza_i_clsFDDPHCZ13.CALLAZA_p_Mesiac);
								sSelect = sSelect.Replace("callaza_Kvartal", callaza_i_clsFDDPHCZ13.CALLAZA_p_Kvartal);
								sSelect = sSelect.Replace("callaza_Rok", callaza_i_clsFDDPHCZ13.CALLAZA_p_Rok);
								sSelect = sSelect.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
								sSelect = sSelect.Replace("callaza_Znacka", callaza_i_clsFDDPHCZ13.CALLAZA_p_CasovaZnacka);
								sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_clsFDDPHCZ13.CALLAZA_p_FormNumber.ToString());
								sSelect = sSelect.Replace("callaza_Akcia", "4");
							} else if (callaza_i_clsFDDPHPL14 != null) {// begin else if
								if (callaza_i_clsFDDPHPL14.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
									sSelect = sSelect.Replace("callazaProcName", "DPH_1");
								else
									sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
								sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_i_clsFDDPHPL14.CALLAZA_p_ZdanObdobie);
								sSelect = sSelect.Replace("callaza_Mesiac", callaza_i_clsFDDPHPL14.CALLAZA_p_Mesiac);
								sSelect = sSelect.Replace("callaza_Kvartal", callaza_i_clsFDDPHPL14.CALLAZA_p_Kvartal);
								sSelect = sSelect.Replace("callaza_Rok", callaza_i_clsFDDPHPL14.CALLAZA_p_Rok);
								sSelect = sSelect.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
								sSelect = sSelect.Replace("callaza_Znacka", callaza_i_clsFDDPHPL14.CALLAZA_p_CasovaZnacka);
								sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_clsFDDPHPL14.CALLAZA_p_FormNumber.ToString());
								sSelect = sSelect.Replace("callaza_Akcia", "4");
							} else if (callaza_i_clsFDDPH18 != null) {// begin else if
								if (callaza_i_clsFDDPH18.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
									sSelect = sSelect.Replace("callazaProcName", "DPH_1");
								else
									sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
								sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_i_clsFDDPH18.CALLAZA_p_ZdanObdobie);
								sSelect = sSelect.Replace("callaza_Mesiac", callaza_i_clsFDDPH18.CALLAZA_p_Mesiac);
								sSelect = sSelect.Replace("callaza_Kvartal", callaza_i_clsFDDPH18.CALLAZA_p_Kvartal);
								sSelect = sSelect.Replace("callaza_Rok", callaza_i_clsFDDPH18.CALLAZA_p_Rok);
								sSelect = sSelect.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
								sSelect = sSelect.Replace("callaza_Znacka", callaza_i_clsFDDPH18.CALLAZA_p_CasovaZnacka);
								sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_clsFDDPH18.CALLAZA_p_FormNumber.ToString());
								sSelect = sSelect.Replace("callaza_Akcia", "4");
							} else if (callaza_i_clsFDDPHCZ19 != null) {// begin else if
								if (callaza_i_clsFDDPHCZ19.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
									sSelect = sSelect.Replace("callazaProcName", "DPH_1");
								else
									sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
								sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_i_clsFDDPHCZ19.CALLAZA_p_ZdanObdobie);
								sSelect = sSelect.Replace("callaza_Mesiac", callaza_i_clsFDDPHCZ19.CALLAZA_p_Mesiac);
								sSelect = sSelect.Replace("callaza_Kvartal", callaza_i_clsFDDPHCZ19.CALLAZA_p_Kvartal);
								sSelect = sSelect.Replace("callaza_Rok", callaza_i_clsFDDPHCZ19.CALLAZA_p_Rok);
								sSelect = sSelect.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
								sSelect = sSelect.Replace("callaza_Znacka", callaza_i_clsFDDPHCZ19.CALLAZA_p_CasovaZnacka);
								sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_clsFDDPHCZ19.CALLAZA_p_FormNumber.ToString());
								sSelect = sSelect.Replace("callaza_Akcia", "4");
							} else if (callaza_i_clsFDDPH20 != null) {// begin else if
								if (callaza_i_clsFDDPH20.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
									sSelect = sSelect.Replace("callazaProcName", "DPH_1");
								else
									sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
								sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_i_clsFDDPH20.CALLAZA_p_ZdanObdobie);
								sSelect = sSelect.Replace("callaza_Mesiac", callaza_i_clsFDDPH20.CALLAZA_p_Mesiac);
								sSelect = sSelect.Replace("callaza_Kvartal", callaza_i_clsFDDPH20.CALLAZA_p_Kvartal);
								sSelect = sSelect.Replace("callaza_Rok", callaza_i_clsFDDPH20.CALLAZA_p_Rok);
								sSelect = sSelect.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
								sSelect = sSelect.Replace("callaza_Znacka", callaza_i_clsFDDPH20.CALLAZA_p_CasovaZnacka);
								sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_clsFDDPH20.CALLAZA_p_FormNumber.ToString());
								sSelect = sSelect.Replace("callaza_Akcia", "4");
							} else if (callaza_i_clsFDDPH21 != null) {// begin else if
								if (callaza_i_clsFDDPH21.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
									sSelect = sSelect.Replace("callazaProcName", "DPH_1");
								else
									sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
								sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_i_clsFDDPH21.CALLAZA_p_ZdanObdobie);
								sSelect = sSelect.Replace("callaza_Mesiac", callaza_i_clsFDDPH21.CALLAZA_p_Mesiac);
								sSelect = sSelect.Replace("callaza_Kvartal", callaza_i_clsFDDPH21.CALLAZA_p_Kvartal);
								sSelect = sSelect.Replace("callaza_Rok", callaza_i_clsFDDPH21.CALLAZA_p_Rok);
								sSelect = sSelect.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
								sSelect = sSelect.Replace("callaza_Znacka", callaza_i_clsFDDPH21.CALLAZA_p_CasovaZnacka);
								sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_clsFDDPH21.CALLAZA_p_FormNumber.ToString());
								sSelect = sSelect.Replace("callaza_Akcia", "4");
							} else if (callaza_i_clsFDDPHCZ25 != null) {// begin else if
								if (callaza_i_clsFDDPHCZ25.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
									sSelect = sSelect.Replace("callazaProcName", "DPH_1");
								else
									sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
								sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_i_clsFDDPHCZ25.CALLAZA_p_ZdanObdobie);
								sSelect = sSelect.Replace("callaza_Mesiac", callaza_i_clsFDDPHCZ25.CALLAZA_p_Mesiac);
								sSelect = sSelect.Replace("callaza_Kvartal", callaza_i_clsFDDPHCZ25.CALLAZA_p_Kvartal);
								sSelect = sSelect.Replace("callaza_Rok", callaza_i_clsFDDPHCZ25.CALLAZA_p_Rok);
								sSelect = sSelect.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
								sSelect = sSelect.Replace("callaza_Znacka", callaza_i_clsFDDPHCZ25.CALLAZA_p_CasovaZnacka);
								sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_clsFDDPHCZ25.CALLAZA_p_FormNumber.ToString());
								sSelect = sSelect.Replace("callaza_Akcia", "4");
							} else if (callaza_i_clsFDDPH25 != null) {// begin else if
								if (callaza_i_clsFDDPH25.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
									sSelect = sSelect.Replace("callazaProcName", "DPH_1");
								else
									sSelect = sSelect.Replace("callazaProcName", "DPHCM_1");
								sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_i_clsFDDPH25.CALLAZA_p_ZdanObdobie);
								sSelect = sSelect.Replace("callaza_Mesiac", callaza_i_clsFDDPH25.CALLAZA_p_Mesiac);
								sSelect = sSelect.Replace("callaza_Kvartal", callaza_i_clsFDDPH25.CALLAZA_p_Kvartal);
								sSelect = sSelect.Replace("callaza_Rok", callaza_i_clsFDDPH25.CALLAZA_p_Rok);
								sSelect = sSelect.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
								sSelect = sSelect.Replace("callaza_Znacka", callaza_i_clsFDDPH25.CALLAZA_p_CasovaZnacka);
								sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_clsFDDPH25.CALLAZA_p_FormNumber.ToString());
								sSelect = sSelect.Replace("callaza_Akcia", "4");
							}
						}// end else
						// Removes any remaining callaza_Identifikator placeholder by replacing it
						// with an empty string.
						sSelect = sSelect.Replace("callaza_Identifikator", "");

						// The database placeholders are applied to a copy, sSelectDB, so sSelect
						// keeps them for the optional group query. For the company's own query,
						// callaza_DatabazaSKUP1 becomes the current company database name.
						string sSelectDB = sSelect.Replace("callaza_DatabazaSKUP1", CALLAZA_p_SboCompany.CompanyDB);
						// Under group VAT, callaza_DatabazaSKUP2 becomes the company database name
						// prefixed with #; otherwise it is replaced with an empty string.
						sSelectDB = sSelectDB.Replace("callaza_DatabazaSKUP2", callaza_i_bSkupinovaDPH ? $"#{CALLAZA_p_SboCompany.CompanyDB}" : "");
						// The matrix is cleared before the query runs, so a failing query leaves
						// it empty rather than showing the previous row's documents.
						CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_m_Clear();
						// Status messages appear only for user-driven refreshes. The load path
						// passes true and stays silent.
						if (!callaza_a_bLoad) {// begin if
							CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_05"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
						}
						callaza_l_dtZoznam = null;

						// Fills a new table from the company query. The last argument passes on
						// the business layer's CALLAZA_p_GetDataTableAsXML setting.
						CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelectDB, ref callaza_l_dtZoznam, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
						// Drops rows whose S_Col15 holds the S_U_M_A marker. Select returns an
						// array, so deleting rows inside this loop does not disturb the
						// enumeration.
						foreach (DataRow callaza_l_drSum in callaza_l_dtZoznam.Select("S_Col15='S_U_M_A'")) {
							callaza_l_drSum.Delete();
						}
						// Under group VAT the query is rebuilt from sSelect, which still holds
						// both database placeholders, and both are set to the group database name.
						if (callaza_i_bSkupinovaDPH) {
							sSelectDB = sSelect.Replace("callaza_DatabazaSKUP1", callaza_i_sDatabazaSKUP);
							sSelectDB = sSelectDB.Replace("callaza_DatabazaSKUP2", callaza_i_sDatabazaSKUP);
							System.Data.DataTable callaza_l_dtZoznamCRD = null;

							// The group rows go into their own table and are then merged, so the
							// marker rows can be removed the same way first.
							CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelectDB, ref callaza_l_dtZoznamCRD, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
							foreach (DataRow callaza_l_drSum in callaza_l_dtZoznamCRD.Select("S_Col15='S_U_M_A'")) {
								callaza_l_drSum.Delete();
							}
							// Appends each group row to the company table, copying values column
							// by column by name. Every column of the group result must exist in
							// the company table, or the indexer throws and the catch below reports
							// it.
							foreach (DataRow row in callaza_l_dtZoznamCRD.Rows) {
								DataRow dr = callaza_l_dtZoznam.NewRow();
								foreach (System.Data.DataColumn cl in callaza_l_dtZoznamCRD.Columns) {
									dr[cl.ColumnName] = row[cl.ColumnName];
								}
								callaza_l_dtZoznam.Rows.Add(dr);
							}
						}
						// Freezes the form while the matrix is filled and columns are shown or
						// hidden. The finally block unfreezes it again if anything throws in
						// between.
						CALLAZA_p_SboForm.Freeze(true);

						// Fills CALLAZA_MDOK from the possibly merged table.
						CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_m_SetMatrixFromDataTable(callaza_l_dtZoznam, true);


						// Col23 and Col24 are hidden whenever group VAT is off. Nothing in this
						// method makes them visible again.
						if (!callaza_i_bSkupinovaDPH) {
							CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_p_SboMatrix.Columns.Item("Col23").Visible = false;
							CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_p_SboMatrix.Columns.Item("Col24").Visible = false;
						}
						// Col25 is set explicitly on every refresh. It is visible only for CZ19
						// and CZ25 parents, again matched by full type name, and hidden for all
						// others.
						switch (CALLAZA_p_ParentObject.GetType().FullName) {
							case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ19":
							case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ25":
								CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_p_SboMatrix.Columns.Item("Col25").Visible = true;
								break;
							default:
								CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_p_SboMatrix.Columns.Item("Col25").Visible = false;
								break;
						}
						// Clears the loading message that was set before the query.
						if (!callaza_a_bLoad) {
							CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
						}
						// Unfreezes before Update so that the redraw shows the filled matrix.
						CALLAZA_p_SboForm.Freeze(false);
						CALLAZA_p_SboForm.Update();
					}
				} else {
					// Shows the missing mandatory items; nothing is queried or cleared.
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrorList);
				}
			} catch (Exception e) {
				// Any failure is reported in a message box with the form name and method name, and
				// is not passed on. The list stays as it was after the last clear.
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_AktualizujZoznam :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
			} finally {
				// Makes sure the form never stays frozen, even when the query or the matrix fill
				// throws after the freeze.
				CALLAZA_p_SboForm.Freeze(false);
			}
		}// end CALLAZA_m_AktualizujZoznam
		
		/// <summary>
		/// Naplnenie sumarizacnych poloziek.
		/// </summary>
		/// <param name="callaza_a_clsMatrix">CALLAZA_Matrix</param>
		private bool CALLAZA_m_FillSumy(ref CALLAZA_Matrix callaza_a_clsMatrix) {// begin CALLAZA_m_FillSumy
			// Moves the totals from a matrix's marker row into three edit fields. Cell positions
			// 3, 4 and 5 are read from that row and go, in that order, to CALLAZA_ECRD,
			// CALLAZA_EDBT and CALLAZA_EVYS.
			ArrayList callaza_l_Sumy = new ArrayList();
			ArrayList callaza_l_Position = new ArrayList();
			callaza_l_Position.Add(3);
			callaza_l_Position.Add(4);
			callaza_l_Position.Add(5);
			try {
				// Looks for the row whose Col15 holds S_U_M_A. A result of 0 or less means no such
				// row, and nothing is changed.
				int iSearhRow = callaza_a_clsMatrix.CALLAZA_m_GetRowContainValue("Col15", "S_U_M_A");
				if (iSearhRow > 0) {
					callaza_l_Sumy = callaza_a_clsMatrix.CALLAZA_m_GetCellsValues(callaza_l_Position, iSearhRow);
					// The values are read before the row is deleted, so the totals survive while
					// the marker row leaves the matrix.
					callaza_a_clsMatrix.CALLAZA_m_DeleteRow(iSearhRow);
					if (callaza_l_Sumy.Count > 0) {
						// Indexes 0 to 2 follow the order of callaza_l_Position; for example, the
						// value at position 4 goes to CALLAZA_EDBT.
						CALLAZA_p_Items["CALLAZA_ECRD"].CALLAZA_p_Value = callaza_l_Sumy[0].ToString();
						CALLAZA_p_Items["CALLAZA_EDBT"].CALLAZA_p_Value = callaza_l_Sumy[1].ToString();
						CALLAZA_p_Items["CALLAZA_EVYS"].CALLAZA_p_Value = callaza_l_Sumy[2].ToString();
					}
				}
			} catch (Exception e) {
				// Errors are shown to the user and not passed on.
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_FillSumy :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
			}
			// Returns true in every case, including after an error or when no marker row was
			// found.
			return true;
		}// end CALLAZA_m_FillSumy
		#endregion Logika
	}// end CALLAZA_FZDDPH
}// CALLAZA.LEGVYKAZY
