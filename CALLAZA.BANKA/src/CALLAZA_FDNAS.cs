/*
 * Drives a settings form bound to the one row of user table WELRILIO_BNAS: on load it reads that
 * row with a query taken from an XML file, or creates the row when there is none, shows only the
 * tabs of licensed modules, decrypts the stored passwords and ends in OK mode. Item events set
 * each edited item's CALLAZA_p_ValueChanged flag. Pressing button 1 in update mode validates the
 * form, writes the flagged items and the re-encrypted passwords, then reloads the row and the
 * add-on settings. Field-name combos are filled from the XML queries on first click, and the
 * layout is captured on the first resize and replayed on later ones. Folder and file pickers run
 * on STA worker threads that write the chosen path into an edit, and while one runs the form
 * cannot close.
 */
using System;
using System.Linq;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;

using SAPbobsCOM;

using SAPbouiCOM;
using COMPANY = SAPbobsCOM.Company;
using CFL = SAPbouiCOM.ChooseFromList;

namespace CALLAZA.BANKA
{
  /// <summary>
  /// Settings screen for the single record in user table WELRILIO_BNAS. It keeps one settings row,
  /// lays its items out on resize, fills combo boxes lazily, runs folder and file dialogs on their
  /// own threads, and stores the two passwords encrypted.
  /// </summary>
  public class CALLAZA_FDNAS : CALLAZA_Form
  {
    // Fields of the form (the state its constructor and event handlers keep).
    private CALLAZA_AddOn callaza_i_clsAddOn;

    /// <summary>
    /// Reused for every localized error text before it goes to a message box. Dialog threads also
    /// write to it.
    /// </summary>
    private string callaza_i_sErrMsg;
    /// <summary>
    /// True from construction until the end of CALLAZA_m_LoadForm. While it is set, the password
    /// and XML-name checks in the validate handler are skipped, so that filling the fields from the
    /// record does not trigger them.
    /// </summary>
    private bool callaza_i_bLoad;
    /// <summary>
    /// Layout values captured on the first resize, keyed by item UID plus _T, _L, _W or _H. Every
    /// key read in the resize branch must also be added in the capture branch.
    /// </summary>
    private Hashtable callaza_i_htResize;
    /// <summary>
    /// Combo UID mapped to whether its valid values have already been loaded. Only UIDs listed here
    /// are filled on first click.
    /// </summary>
    private Hashtable callaza_i_htItemComboLoad;
    /// <summary>
    /// Set while a folder or file dialog thread is running. While it is set, the form refuses to
    /// close.
    /// </summary>
    private bool callaza_i_bThread;

    /// <summary>
    /// These nine fields hold query texts read from the SQL source XML in the constructor.
    /// callaza_i_sSelectNastavenia feeds the form's data supply on load. The DocFieldName,
    /// JDT1FieldName and PaymentFieldName pairs fill the field-name combos, and each C variant is
    /// chosen when the combo handler passes true.
    /// </summary>
    private string callaza_i_sSelectNastavenia;
    private string callaza_i_sSelectDocFieldName;
    private string callaza_i_sSelectJDT1FieldName;
    private string callaza_i_sSelectDocFieldNameC;
    private string callaza_i_sSelectDocFieldNameCfromLV;
    private string callaza_i_sSelectJDT1FieldNameC;
    private string callaza_i_sSelectPaymentFieldName;
    private string callaza_i_sSelectPaymentFieldNameC;
    /// <summary>
    /// Valid-values query for the CALLAZA_CPPDPM combo. It is applied once on load when PLPR is
    /// licensed, not through the click-time lazy fill.
    /// </summary>
    private string _sSelectVV_PM;

    /// <summary>
    /// Snapshot of CALLAZA_TPODP taken after load and after each save. It is compared on save
    /// because a change to this item is not flagged by the item events.
    /// </summary>
    private string callaza_i_sValueTPODP;

    /// <summary>
    /// Button UID of the last path dialog. The dialog threads derive the label (L) and edit (E)
    /// UIDs from it by replacing the B.
    /// </summary>
    private string callaza_i_sItemUID;

    /// <summary>
    /// These choose-from-list objects are created in CALLAZA_m_LoadForm only when the FAKTOR module
    /// is licensed, and stay null otherwise. The choose-from-list handler works from the event's
    /// item UID and does not read these fields.
    /// </summary>
    private CFL callaza_i_sboCFL_FPPAC;
    private CFL callaza_i_sboCFL_FOPAC;
    private CFL callaza_i_sboCFL_FSO;
    private CFL callaza_i_sboCFL_FPM;

    /// <summary>
    /// Extensions offered in the logo file dialog, one filter entry each.
    /// </summary>
    private string[] _sFilterExtension;

    /// <summary>
    /// Sets the table and form names, creates the lookup tables and loads the nine queries before
    /// any event can reach the form. Every query lookup goes through CALLAZA_p_Bussiness, which
    /// reads the add-on field, so the order of assignments in this body matters.
    /// </summary>
    public CALLAZA_FDNAS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
      : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
    {
      // This inherited field names the table that every establish, delete and update call in this
      // class targets, so the whole form works against this one table.
      this.callaza_i_sUserTableName = "WELRILIO_BNAS";
      this.callaza_i_sFormName = "CALLAZA_FDNAS";
      // Every message path assigns this field before showing it, so its starting value is never
      // displayed.
      this.callaza_i_sErrMsg = String.Empty;
      // The table stays empty until the first resize event. The resize handler reads from it only
      // after callaza_i_bResize is set at the end of a complete capture.
      this.callaza_i_htResize = new Hashtable();
      this.callaza_i_bLoad = true;
      // Entries are added below for every combo that is filled on first click. Entries for other
      // UIDs would be ignored unless the click switch also handles them.
      this.callaza_i_htItemComboLoad = new Hashtable();
      // Replaced with the loaded CALLAZA_TPODP value near the end of CALLAZA_m_LoadForm, and
      // refreshed again on every save attempt.
      this.callaza_i_sValueTPODP = String.Empty;
      // Empty until a report, log or logo button is pressed. The import-folder button does not set
      // it, because its thread writes a fixed UID.
      this.callaza_i_sItemUID = String.Empty;
      // CALLAZA_m_ThreadSetFile adds these strings to a Hashtable with Add, keyed by the
      // extension. A duplicate entry in this array would throw there and the dialog would not
      // open.
      this._sFilterExtension = new string[] { "png", "jpg" };

      this.callaza_i_sSelectNastavenia = "";
      this.callaza_i_sSelectDocFieldName = "";
      this.callaza_i_sSelectJDT1FieldName = "";
      this.callaza_i_sSelectDocFieldNameC = "";
      this.callaza_i_sSelectJDT1FieldNameC = "";
      this.callaza_i_sSelectPaymentFieldName = "";
      this.callaza_i_sSelectPaymentFieldNameC = "";
      this._sSelectVV_PM = "";
      this.callaza_i_sSelectDocFieldNameCfromLV = "";
      
      // This must be assigned before the query lookups below. CALLAZA_p_Bussiness reads
      // CALLAZA_p_AddOn, which returns this field, so any lookup placed above this line would run
      // against a null add-on.
      callaza_i_clsAddOn = callaza_a_clsAddOn;

      // Sql načítaj z externého súboru
      this.callaza_i_sSelectNastavenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
      // Each field takes the query returned for its number from the same XML source, and numbers 1
      // to 9 map one to one onto the nine fields. Changing the order of entries in that file
      // changes which query each combo uses.
      this.callaza_i_sSelectDocFieldName = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
      this.callaza_i_sSelectJDT1FieldName = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
      this.callaza_i_sSelectDocFieldNameC = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
      this.callaza_i_sSelectJDT1FieldNameC = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
      this.callaza_i_sSelectPaymentFieldName = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
      this.callaza_i_sSelectPaymentFieldNameC = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 7);
      // Number 8 is the valid-values query for CALLAZA_CPPDPM. It is used eagerly in
      // CALLAZA_m_LoadForm, not on click.
      this._sSelectVV_PM= this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 8);
      // Number 9 is used only for CALLAZA_CCDPA. CALLAZA_m_IsValidDocField picks it by UID when
      // its bool argument is true.
      this.callaza_i_sSelectDocFieldNameCfromLV = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 9);
    
      // All start as not loaded. CALLAZA_m_CLICK_BeforeActionTRUE fills each combo on its first
      // click and then flips its entry to true.
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CICPD", false);
      // Hashtable.Add throws on a key that already exists, so listing one UID twice here would
      // make the constructor throw and the form could not be created.
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CKS", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CSS", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CPOZ", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CKBPD", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CACPD", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CIBPD", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CKS30", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CSS30", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CPOZ30", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CKB30", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CAC30", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CIB30", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CBP30", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CKS24", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CSS24", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CPOZ24", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CKB24", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CAC24", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CIB24", false);
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CBP24", false);
      // CALLAZA_CCDPA is filled lazily like the grid combos. The resize pass positions it on its
      // own row (NFYV), not in the three-column grid.
      this.callaza_i_htItemComboLoad.Add("CALLAZA_CCDPA", false);
    }

    /// <summary>
    /// Returns the add-on passed to the constructor. CALLAZA_p_Bussiness and the dialog helpers
    /// reach the application objects through it.
    /// </summary>
    public CALLAZA_AddOn CALLAZA_p_AddOn
    {
      get { return this.callaza_i_clsAddOn; }
    }
    /// <summary>
    /// Evaluated on each access, not cached. It serves query lookups, module licence checks,
    /// password encryption and the item writes done from the dialog threads.
    /// </summary>
    public CALLAZA_Bussiness CALLAZA_p_Bussiness
    {
      get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
    }

    /// <summary>
    /// The form's own load runs before the base load handler. This method has no try block, so an
    /// exception from CALLAZA_m_LoadForm propagates and the base handler is not reached.
    /// </summary>
    protected override void CALLAZA_m_FormLoadEvent()
    {
      this.CALLAZA_m_LoadForm();
      base.CALLAZA_m_FormLoadEvent();
    }

    /// <summary>
    /// On the first call this method captures the designed positions. On later calls it reapplies
    /// them against the current client size.
    /// </summary>
    protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // One try block covers the whole layout. The first missing item UID or hashtable key ends
      // the rest of the layout for this event, and items after it keep their current positions. On
      // the capture pass the flag at the end is then never set.
      try
      {
        // Items anchored to the bottom keep their distance from the bottom edge. For example,
        // ClientHeight 500 and Top 460 store 40, so at height 600 the item moves to Top 560.
        if (this.callaza_i_bResize)
        {
          // R0 follows the form width minus a 10 margin and keeps its captured height. At
          // ClientWidth 800 it becomes 790 wide.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R0").Width = this.CALLAZA_p_SboForm.ClientWidth - 10;
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R0").Height = (int)this.callaza_i_htResize["CALLAZA_R0_H"];

          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Top = this.CALLAZA_p_SboForm.ClientHeight - (int)this.callaza_i_htResize["CALLAZA_LOUT_T"];
          // For bottom-anchored rows only Top follows the height. Left and Width stay at their
          // captured absolute values.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Left = (int)this.callaza_i_htResize["CALLAZA_LOUT_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Width = (int)this.callaza_i_htResize["CALLAZA_LOUT_W"];
          // The button is both bottom and right anchored, so it moves with both height and width
          // changes.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Top = this.CALLAZA_p_SboForm.ClientHeight - (int)this.callaza_i_htResize["CALLAZA_BOUT_T"];
          // Buttons anchored to the right keep their distance from the right edge, captured as
          // ClientWidth minus Left.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Left = this.CALLAZA_p_SboForm.ClientWidth - (int)this.callaza_i_htResize["CALLAZA_BOUT_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Width = (int)this.callaza_i_htResize["CALLAZA_BOUT_W"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EOUT").Top = this.CALLAZA_p_SboForm.ClientHeight - (int)this.callaza_i_htResize["CALLAZA_EOUT_T"];
          // The edit box stretches to fill the gap between the end of its label and the button.
          // Label Left 10 and Width 100 with button Left 400 give edit Left 110 and Width 290.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EOUT").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Width;
          // This uses the button Left set just above, so the button must be positioned before the
          // edit.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EOUT").Width = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Left - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Left - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Width;

          // All three header labels take LUND's captured Top, so they stay on one row. Their Lefts
          // become the columns of the combo grid below.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LUND").Top = (int)this.callaza_i_htResize["CALLAZA_LUND_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LUDP").Top = (int)this.callaza_i_htResize["CALLAZA_LUND_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LUUZ").Top = (int)this.callaza_i_htResize["CALLAZA_LUND_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LUND").Left = (int)this.callaza_i_htResize["CALLAZA_LUND_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LUDP").Left = (int)this.callaza_i_htResize["CALLAZA_LUDP_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LUUZ").Left = (int)this.callaza_i_htResize["CALLAZA_LUUZ_L"];
          // Grid row Tops are absolute values from the first pass. This block does not move when
          // the form grows, unlike the bottom-anchored rows.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LICPD").Top = (int)this.callaza_i_htResize["CALLAZA_LICPD_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS").Top = (int)this.callaza_i_htResize["CALLAZA_LKS_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS").Top = (int)this.callaza_i_htResize["CALLAZA_LSS_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ").Top = (int)this.callaza_i_htResize["CALLAZA_LPOZ_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LKBPD").Top = (int)this.callaza_i_htResize["CALLAZA_LKBPD_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LACPD").Top = (int)this.callaza_i_htResize["CALLAZA_LACPD_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LIBPD").Top = (int)this.callaza_i_htResize["CALLAZA_LIBPD_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP24").Top = (int)this.callaza_i_htResize["CALLAZA_LBP24_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LICPD").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          // All labels in this block share the column of CALLAZA_LICPD.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LKBPD").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LACPD").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LIBPD").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP24").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          // The ICPD row has a combo only in the LUND column, with no 24 or 30 partner.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CICPD").Top = (int)this.callaza_i_htResize["CALLAZA_LICPD_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS").Top = (int)this.callaza_i_htResize["CALLAZA_LKS_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS").Top = (int)this.callaza_i_htResize["CALLAZA_LSS_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ").Top = (int)this.callaza_i_htResize["CALLAZA_LPOZ_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CKBPD").Top = (int)this.callaza_i_htResize["CALLAZA_LKBPD_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CACPD").Top = (int)this.callaza_i_htResize["CALLAZA_LACPD_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CIBPD").Top = (int)this.callaza_i_htResize["CALLAZA_LIBPD_T"];
          // The three combo columns reuse the Left of their header labels LUND, LUDP and LUUZ.
          // Each row takes its Top from the label in the same row.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CICPD").Left = (int)this.callaza_i_htResize["CALLAZA_LUND_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS").Left = (int)this.callaza_i_htResize["CALLAZA_LUND_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS").Left = (int)this.callaza_i_htResize["CALLAZA_LUND_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ").Left = (int)this.callaza_i_htResize["CALLAZA_LUND_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CKBPD").Left = (int)this.callaza_i_htResize["CALLAZA_LUND_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CACPD").Left = (int)this.callaza_i_htResize["CALLAZA_LUND_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CIBPD").Left = (int)this.callaza_i_htResize["CALLAZA_LUND_L"];
          // The LUDP column starts at the KS row, because there is no CICPD24. It also has a combo
          // in the BP24 row, which the LUND column lacks.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS24").Top = (int)this.callaza_i_htResize["CALLAZA_LKS_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS24").Top = (int)this.callaza_i_htResize["CALLAZA_LSS_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ24").Top = (int)this.callaza_i_htResize["CALLAZA_LPOZ_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CKB24").Top = (int)this.callaza_i_htResize["CALLAZA_LKBPD_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CAC24").Top = (int)this.callaza_i_htResize["CALLAZA_LACPD_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CIB24").Top = (int)this.callaza_i_htResize["CALLAZA_LIBPD_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CBP24").Top = (int)this.callaza_i_htResize["CALLAZA_LBP24_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS24").Left = (int)this.callaza_i_htResize["CALLAZA_LUDP_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS24").Left = (int)this.callaza_i_htResize["CALLAZA_LUDP_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ24").Left = (int)this.callaza_i_htResize["CALLAZA_LUDP_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CKB24").Left = (int)this.callaza_i_htResize["CALLAZA_LUDP_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CAC24").Left = (int)this.callaza_i_htResize["CALLAZA_LUDP_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CIB24").Left = (int)this.callaza_i_htResize["CALLAZA_LUDP_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CBP24").Left = (int)this.callaza_i_htResize["CALLAZA_LUDP_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS30").Top = (int)this.callaza_i_htResize["CALLAZA_LKS_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS30").Top = (int)this.callaza_i_htResize["CALLAZA_LSS_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ30").Top = (int)this.callaza_i_htResize["CALLAZA_LPOZ_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CKB30").Top = (int)this.callaza_i_htResize["CALLAZA_LKBPD_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CAC30").Top = (int)this.callaza_i_htResize["CALLAZA_LACPD_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CIB30").Top = (int)this.callaza_i_htResize["CALLAZA_LIBPD_T"];
          // CBP30 and CBP24 take their row position from label LBP24. There is no separate LBP30.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CBP30").Top = (int)this.callaza_i_htResize["CALLAZA_LBP24_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CKS30").Left = (int)this.callaza_i_htResize["CALLAZA_LUUZ_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CSS30").Left = (int)this.callaza_i_htResize["CALLAZA_LUUZ_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPOZ30").Left = (int)this.callaza_i_htResize["CALLAZA_LUUZ_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CKB30").Left = (int)this.callaza_i_htResize["CALLAZA_LUUZ_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CAC30").Left = (int)this.callaza_i_htResize["CALLAZA_LUUZ_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CIB30").Left = (int)this.callaza_i_htResize["CALLAZA_LUUZ_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CBP30").Left = (int)this.callaza_i_htResize["CALLAZA_LUUZ_L"];

          // In the AVI row the label and the three edits EAVI1, EAVI2 and EAVI share the label's
          // Top and keep their own captured Lefts. These are the values that
          // CALLAZA_m_ValidateNastavenie reads for the PLPR module.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LAVI").Top = (int)this.callaza_i_htResize["CALLAZA_LAVI_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LAVI").Left = (int)this.callaza_i_htResize["CALLAZA_LAVI_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI1").Top = (int)this.callaza_i_htResize["CALLAZA_LAVI_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI1").Left = (int)this.callaza_i_htResize["CALLAZA_EAVI1_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI2").Top = (int)this.callaza_i_htResize["CALLAZA_LAVI_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI2").Left = (int)this.callaza_i_htResize["CALLAZA_EAVI2_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI").Top = (int)this.callaza_i_htResize["CALLAZA_LAVI_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI").Left = (int)this.callaza_i_htResize["CALLAZA_EAVI_L"];

          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LZDS").Top = (int)this.callaza_i_htResize["CALLAZA_LZDS_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LZDS").Left = (int)this.callaza_i_htResize["CALLAZA_LZDS_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EZDS").Top = (int)this.callaza_i_htResize["CALLAZA_LZDS_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EZDS").Left = (int)this.callaza_i_htResize["CALLAZA_EZDS_L"];

          // The import folder row mixes anchors. Label and edit Tops are absolute, while the
          // BIMPDP button keeps its distance from the right edge, so only the edit width changes
          // with the form width.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Top = (int)this.callaza_i_htResize["CALLAZA_LIMPDP_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Left = (int)this.callaza_i_htResize["CALLAZA_LIMPDP_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Width = (int)this.callaza_i_htResize["CALLAZA_LIMPDP_W"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Top = (int)this.callaza_i_htResize["CALLAZA_BIMPDP_T"];
          // Right-anchored in the same way as BOUT: the stored value is the distance from the
          // right edge.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Left = this.CALLAZA_p_SboForm.ClientWidth - (int)this.callaza_i_htResize["CALLAZA_BIMPDP_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Width = (int)this.callaza_i_htResize["CALLAZA_BIMPDP_W"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EIMPDP").Top = (int)this.callaza_i_htResize["CALLAZA_EIMPDP_T"];
          // Same fill-the-gap rule as EOUT, placed between the LIMPDP label and the BIMPDP button.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EIMPDP").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Width;
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EIMPDP").Width = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Left - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Left - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Width;

          // Rozhrania fa
          // FON FONPER FON financni oper
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LFPPAC").Top = (int)this.callaza_i_htResize["CALLAZA_LFPPAC_T"];
          // The FPPAC row keeps every captured position as it is. None of its items is anchored to
          // an edge.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LFPPAC").Left = (int)this.callaza_i_htResize["CALLAZA_LFPPAC_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_NFPPAC").Top = (int)this.callaza_i_htResize["CALLAZA_NFPPAC_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_NFPPAC").Left = (int)this.callaza_i_htResize["CALLAZA_NFPPAC_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EFPPAC").Top = (int)this.callaza_i_htResize["CALLAZA_EFPPAC_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EFPPAC").Left = (int)this.callaza_i_htResize["CALLAZA_EFPPAC_L"];
          // NPR
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPPDPM").Top = (int)this.callaza_i_htResize["CALLAZA_LPPDPM_T"];
          // LPPDPM takes its Left from LICPD, so it lines up with the grid's label column. Its own
          // Left is never captured, so only LICPD_L must exist for this line.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPPDPM").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPPDPM").Width = (int)this.callaza_i_htResize["CALLAZA_LPPDPM_W"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPPDPM").Top = (int)this.callaza_i_htResize["CALLAZA_LPPDPM_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPPDPM").Left = (int)this.callaza_i_htResize["CALLAZA_CPPDPM_L"];
          // HPB
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDZP").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDZP").Top = (int)this.callaza_i_htResize["CALLAZA_HPPDZP_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDZP").Width = (int)this.callaza_i_htResize["CALLAZA_HPPDZP_W"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LZPSUM").Left = (int)this.callaza_i_htResize["CALLAZA_LZPSUM_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LZPSUM").Top = (int)this.callaza_i_htResize["CALLAZA_HPPDZP_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LZPSUM").Width = (int)this.callaza_i_htResize["CALLAZA_LZPSUM_W"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EZPSUM").Left = (int)this.callaza_i_htResize["CALLAZA_EZPSUM_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EZPSUM").Top = (int)this.callaza_i_htResize["CALLAZA_HPPDZP_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EZPSUM").Width = (int)this.callaza_i_htResize["CALLAZA_EZPSUM_W"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HOPZPP").Left = (int)this.callaza_i_htResize["CALLAZA_HOPZPP_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HOPZPP").Top = (int)this.callaza_i_htResize["CALLAZA_HPPDZP_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HOPZPP").Width = (int)this.callaza_i_htResize["CALLAZA_HOPZPP_W"];
          // HPT
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDTP").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDTP").Top = (int)this.callaza_i_htResize["CALLAZA_HPPDTP_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDTP").Width = (int)this.callaza_i_htResize["CALLAZA_HPPDTP_W"];
          // HPTA
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDTA").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDTA").Top = (int)this.callaza_i_htResize["CALLAZA_HPPDTA_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDTA").Width = (int)this.callaza_i_htResize["CALLAZA_HPPDTA_W"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HTAS").Left = (int)this.callaza_i_htResize["CALLAZA_HTAS_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HTAS").Top = (int)this.callaza_i_htResize["CALLAZA_HPPDTA_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HTAS").Width = (int)this.callaza_i_htResize["CALLAZA_HTAS_W"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HTAKOP").Left = (int)this.callaza_i_htResize["CALLAZA_HTAKOP_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HTAKOP").Top = (int)this.callaza_i_htResize["CALLAZA_HPPDTA_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HTAKOP").Width = (int)this.callaza_i_htResize["CALLAZA_HTAKOP_W"];
          // LEV
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPODP").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPODP").Top = (int)this.callaza_i_htResize["CALLAZA_LPODP_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPODP").Width = (int)this.callaza_i_htResize["CALLAZA_LPODP_W"];
          // TPODP keeps all of its own captured values. Its content is also tracked through the
          // callaza_i_sValueTPODP snapshot so that it can be saved.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TPODP").Left = (int)this.callaza_i_htResize["CALLAZA_TPODP_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TPODP").Top = (int)this.callaza_i_htResize["CALLAZA_TPODP_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TPODP").Width = (int)this.callaza_i_htResize["CALLAZA_TPODP_W"];
          // NFYV
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LCDPA").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LCDPA").Top = (int)this.callaza_i_htResize["CALLAZA_LCDPA_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LCDPA").Width = (int)this.callaza_i_htResize["CALLAZA_LCDPA_W"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CCDPA").Left = (int)this.callaza_i_htResize["CALLAZA_CCDPA_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CCDPA").Top = (int)this.callaza_i_htResize["CALLAZA_LCDPA_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CCDPA").Width = (int)this.callaza_i_htResize["CALLAZA_CCDPA_W"];
          // DODAV
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPPDVF").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPPDVF").Top = (int)this.callaza_i_htResize["CALLAZA_LPPDVF_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPPDVF").Width = (int)this.callaza_i_htResize["CALLAZA_LPPDVF_W"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPPDVF").Left = (int)this.callaza_i_htResize["CALLAZA_CPPDVF_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPPDVF").Top = (int)this.callaza_i_htResize["CALLAZA_LPPDVF_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPPDVF").Width = (int)this.callaza_i_htResize["CALLAZA_CPPDVF_W"];
          // PRJD
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPRJD").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPRJD").Top = (int)this.callaza_i_htResize["CALLAZA_LPRJD_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPRJD").Width = (int)this.callaza_i_htResize["CALLAZA_LPRJD_W"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPRJD").Left = (int)this.callaza_i_htResize["CALLAZA_CPRJD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPRJD").Top = (int)this.callaza_i_htResize["CALLAZA_LPRJD_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPRJD").Width = (int)this.callaza_i_htResize["CALLAZA_CPRJD_W"];
          // NAK
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPNAK").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPNAK").Top = (int)this.callaza_i_htResize["CALLAZA_HPNAK_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPNAK").Width = (int)this.callaza_i_htResize["CALLAZA_HPNAK_W"];
          // ZAL
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HZPPD").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HZPPD").Top = (int)this.callaza_i_htResize["CALLAZA_HZPPD_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HZPPD").Width = (int)this.callaza_i_htResize["CALLAZA_HZPPD_W"];
          // NPS
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDS").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDS").Top = (int)this.callaza_i_htResize["CALLAZA_HPPDS_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDS").Width = (int)this.callaza_i_htResize["CALLAZA_HPPDS_W"];
          // The log folder row uses ClientHeight minus its own stored offsets, like the LOUT row.
          // Each row stores separate offsets, so the rows keep their designed spacing as the form
          // grows.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOUT").Top = this.CALLAZA_p_SboForm.ClientHeight - (int)this.callaza_i_htResize["CALLAZA_LLOUT_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOUT").Left = (int)this.callaza_i_htResize["CALLAZA_LLOUT_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOUT").Width = (int)this.callaza_i_htResize["CALLAZA_LLOUT_W"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BLOUT").Top = this.CALLAZA_p_SboForm.ClientHeight - (int)this.callaza_i_htResize["CALLAZA_BLOUT_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BLOUT").Left = this.CALLAZA_p_SboForm.ClientWidth - (int)this.callaza_i_htResize["CALLAZA_BLOUT_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BLOUT").Width = (int)this.callaza_i_htResize["CALLAZA_BLOUT_W"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ELOUT").Top = this.CALLAZA_p_SboForm.ClientHeight - (int)this.callaza_i_htResize["CALLAZA_ELOUT_T"];
          // The log folder row follows the same label, edit and button layout as the report folder
          // row.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ELOUT").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOUT").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOUT").Width;
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ELOUT").Width = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BLOUT").Left - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOUT").Left - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOUT").Width;
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOGO").Top = this.CALLAZA_p_SboForm.ClientHeight - (int)this.callaza_i_htResize["CALLAZA_LLOGO_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOGO").Left = (int)this.callaza_i_htResize["CALLAZA_LLOGO_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOGO").Width = (int)this.callaza_i_htResize["CALLAZA_LLOGO_W"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BLOGO").Top = this.CALLAZA_p_SboForm.ClientHeight - (int)this.callaza_i_htResize["CALLAZA_BLOGO_T"];
          // The logo button is right anchored with the same ClientWidth-minus-offset rule as BOUT,
          // BLOUT and BIMPDP.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BLOGO").Left = this.CALLAZA_p_SboForm.ClientWidth - (int)this.callaza_i_htResize["CALLAZA_BLOGO_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BLOGO").Width = (int)this.callaza_i_htResize["CALLAZA_BLOGO_W"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ELOGO").Top = this.CALLAZA_p_SboForm.ClientHeight - (int)this.callaza_i_htResize["CALLAZA_ELOGO_T"];
          // The logo file row uses the same layout; its button opens a file dialog instead of a
          // folder dialog.
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ELOGO").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOGO").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOGO").Width;
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ELOGO").Width = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BLOGO").Left - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOGO").Left - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOGO").Width;
          // NZDOK
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LNZXML").Left = (int)this.callaza_i_htResize["CALLAZA_LICPD_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LNZXML").Top = (int)this.callaza_i_htResize["CALLAZA_LNZXML_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LNZXML").Width = (int)this.callaza_i_htResize["CALLAZA_LNZXML_W"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ENZXML").Left = (int)this.callaza_i_htResize["CALLAZA_ENZXML_L"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ENZXML").Top = (int)this.callaza_i_htResize["CALLAZA_LNZXML_T"];
          this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ENZXML").Width = (int)this.callaza_i_htResize["CALLAZA_ENZXML_W"];
        }
        else
        {
          // This is the first pass. Bottom and right anchors are stored as distances from the
          // client edge, and everything else as absolute values.
          this.callaza_i_htResize.Add("CALLAZA_R0_H", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R0").Height);
          // Only the vertical position of a bottom row is stored as an edge distance. Left and
          // Width are stored as they are.
          this.callaza_i_htResize.Add("CALLAZA_LOUT_T", this.CALLAZA_p_SboForm.ClientHeight - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Top);
          this.callaza_i_htResize.Add("CALLAZA_LOUT_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Left);
          this.callaza_i_htResize.Add("CALLAZA_LOUT_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LOUT").Width);
          this.callaza_i_htResize.Add("CALLAZA_EOUT_T", this.CALLAZA_p_SboForm.ClientHeight - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EOUT").Top);
          this.callaza_i_htResize.Add("CALLAZA_BOUT_T", this.CALLAZA_p_SboForm.ClientHeight - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Top);
          // For right anchors, ClientWidth 600 with BOUT Left 520 stores 80. At width 700 the
          // resize branch then puts the button at Left 620.
          this.callaza_i_htResize.Add("CALLAZA_BOUT_L", this.CALLAZA_p_SboForm.ClientWidth - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Left);
          this.callaza_i_htResize.Add("CALLAZA_BOUT_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BOUT").Width);
          // The header row stores only LUND's Top. LUDP and LUUZ contribute only their Lefts,
          // which the resize pass uses as the column positions.
          this.callaza_i_htResize.Add("CALLAZA_LUND_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LUND").Top);
          this.callaza_i_htResize.Add("CALLAZA_LUND_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LUND").Left);
          this.callaza_i_htResize.Add("CALLAZA_LUDP_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LUDP").Left);
          this.callaza_i_htResize.Add("CALLAZA_LUUZ_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LUUZ").Left);
          // LICPD_L is the shared label column that many rows in the resize branch reuse. It must
          // be captured even though those items' own Lefts are not.
          this.callaza_i_htResize.Add("CALLAZA_LICPD_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LICPD").Left);
          this.callaza_i_htResize.Add("CALLAZA_LICPD_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LICPD").Top);
          this.callaza_i_htResize.Add("CALLAZA_LKS_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LKS").Top);
          this.callaza_i_htResize.Add("CALLAZA_LSS_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSS").Top);
          this.callaza_i_htResize.Add("CALLAZA_LPOZ_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPOZ").Top);
          this.callaza_i_htResize.Add("CALLAZA_LKBPD_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LKBPD").Top);
          this.callaza_i_htResize.Add("CALLAZA_LACPD_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LACPD").Top);
          this.callaza_i_htResize.Add("CALLAZA_LIBPD_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LIBPD").Top);
          this.callaza_i_htResize.Add("CALLAZA_LBP24_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LBP24").Top);
          this.callaza_i_htResize.Add("CALLAZA_LAVI_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LAVI").Top);
          this.callaza_i_htResize.Add("CALLAZA_LAVI_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LAVI").Left);
          this.callaza_i_htResize.Add("CALLAZA_EAVI1_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI1").Left);
          this.callaza_i_htResize.Add("CALLAZA_EAVI2_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI2").Left);
          this.callaza_i_htResize.Add("CALLAZA_EAVI_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EAVI").Left);
          this.callaza_i_htResize.Add("CALLAZA_LZDS_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LZDS").Top);
          this.callaza_i_htResize.Add("CALLAZA_LZDS_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LZDS").Left);
          this.callaza_i_htResize.Add("CALLAZA_EZDS_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EZDS").Left);
          this.callaza_i_htResize.Add("CALLAZA_LIMPDP_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Top);
          this.callaza_i_htResize.Add("CALLAZA_LIMPDP_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Left);
          this.callaza_i_htResize.Add("CALLAZA_LIMPDP_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LIMPDP").Width);
          // EIMPDP's Left and Width are not captured, because the resize pass derives both from
          // the label and the button each time.
          this.callaza_i_htResize.Add("CALLAZA_EIMPDP_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EIMPDP").Top);
          this.callaza_i_htResize.Add("CALLAZA_BIMPDP_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Top);
          // BIMPDP stores an absolute Top but a right-edge distance for Left. The bottom-row
          // buttons store both Top and Left as edge distances.
          this.callaza_i_htResize.Add("CALLAZA_BIMPDP_L", this.CALLAZA_p_SboForm.ClientWidth - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Left);
          this.callaza_i_htResize.Add("CALLAZA_BIMPDP_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BIMPDP").Width);

          // Rozhrania fa
          // FON FONPER FON financni oper
          this.callaza_i_htResize.Add("CALLAZA_LFPPAC_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LFPPAC").Top);
          this.callaza_i_htResize.Add("CALLAZA_LFPPAC_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LFPPAC").Left);
          this.callaza_i_htResize.Add("CALLAZA_NFPPAC_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_NFPPAC").Top);
          this.callaza_i_htResize.Add("CALLAZA_NFPPAC_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_NFPPAC").Left);
          this.callaza_i_htResize.Add("CALLAZA_EFPPAC_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EFPPAC").Top);
          this.callaza_i_htResize.Add("CALLAZA_EFPPAC_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EFPPAC").Left);
          // NPR
          this.callaza_i_htResize.Add("CALLAZA_LPPDPM_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPPDPM").Top);
          this.callaza_i_htResize.Add("CALLAZA_LPPDPM_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPPDPM").Width);
          this.callaza_i_htResize.Add("CALLAZA_CPPDPM_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPPDPM").Left);
          // HPB
          this.callaza_i_htResize.Add("CALLAZA_HPPDZP_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDZP").Top);
          this.callaza_i_htResize.Add("CALLAZA_HPPDZP_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDZP").Width);
          this.callaza_i_htResize.Add("CALLAZA_LZPSUM_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LZPSUM").Left);
          this.callaza_i_htResize.Add("CALLAZA_LZPSUM_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LZPSUM").Width);
          this.callaza_i_htResize.Add("CALLAZA_EZPSUM_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EZPSUM").Left);
          this.callaza_i_htResize.Add("CALLAZA_EZPSUM_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EZPSUM").Width);
          this.callaza_i_htResize.Add("CALLAZA_HOPZPP_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HOPZPP").Left);
          this.callaza_i_htResize.Add("CALLAZA_HOPZPP_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HOPZPP").Width);
          // HPT
          this.callaza_i_htResize.Add("CALLAZA_HPPDTP_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDTP").Top);
          this.callaza_i_htResize.Add("CALLAZA_HPPDTP_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDTP").Width);
          // HPTA
          this.callaza_i_htResize.Add("CALLAZA_HPPDTA_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDTA").Top);
          this.callaza_i_htResize.Add("CALLAZA_HPPDTA_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDTA").Width);
          this.callaza_i_htResize.Add("CALLAZA_HTAS_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HTAS").Left);
          this.callaza_i_htResize.Add("CALLAZA_HTAS_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HTAS").Width);
          this.callaza_i_htResize.Add("CALLAZA_HTAKOP_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HTAKOP").Left);
          this.callaza_i_htResize.Add("CALLAZA_HTAKOP_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HTAKOP").Width);
          // LEV
          this.callaza_i_htResize.Add("CALLAZA_LPODP_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPODP").Top);
          this.callaza_i_htResize.Add("CALLAZA_LPODP_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPODP").Width);
          this.callaza_i_htResize.Add("CALLAZA_TPODP_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TPODP").Top);
          this.callaza_i_htResize.Add("CALLAZA_TPODP_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TPODP").Width);
          this.callaza_i_htResize.Add("CALLAZA_TPODP_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TPODP").Left);
          // NFYV
          this.callaza_i_htResize.Add("CALLAZA_LCDPA_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LCDPA").Top);
          this.callaza_i_htResize.Add("CALLAZA_LCDPA_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LCDPA").Width);
          this.callaza_i_htResize.Add("CALLAZA_CCDPA_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CCDPA").Left);
          this.callaza_i_htResize.Add("CALLAZA_CCDPA_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CCDPA").Width);
          // DODAV
          this.callaza_i_htResize.Add("CALLAZA_LPPDVF_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPPDVF").Top);
          this.callaza_i_htResize.Add("CALLAZA_LPPDVF_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPPDVF").Width);
          this.callaza_i_htResize.Add("CALLAZA_CPPDVF_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPPDVF").Left);
          this.callaza_i_htResize.Add("CALLAZA_CPPDVF_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPPDVF").Width);
          // PRJD
          this.callaza_i_htResize.Add("CALLAZA_LPRJD_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPRJD").Top);
          this.callaza_i_htResize.Add("CALLAZA_LPRJD_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPRJD").Width);
          this.callaza_i_htResize.Add("CALLAZA_CPRJD_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPRJD").Left);
          this.callaza_i_htResize.Add("CALLAZA_CPRJD_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPRJD").Width);
          // NAK
          this.callaza_i_htResize.Add("CALLAZA_HPNAK_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPNAK").Top);
          this.callaza_i_htResize.Add("CALLAZA_HPNAK_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPNAK").Width);
          // ZAL
          this.callaza_i_htResize.Add("CALLAZA_HZPPD_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HZPPD").Top);
          this.callaza_i_htResize.Add("CALLAZA_HZPPD_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HZPPD").Width);
          // NPS
          this.callaza_i_htResize.Add("CALLAZA_HPPDS_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDS").Top);
          this.callaza_i_htResize.Add("CALLAZA_HPPDS_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_HPPDS").Width);
          // The Lefts and Widths of ELOUT and ELOGO are not stored. Like EOUT, they are recomputed
          // from their label and button on each resize.
          this.callaza_i_htResize.Add("CALLAZA_LLOUT_T", this.CALLAZA_p_SboForm.ClientHeight - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOUT").Top);
          this.callaza_i_htResize.Add("CALLAZA_LLOUT_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOUT").Left);
          this.callaza_i_htResize.Add("CALLAZA_LLOUT_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOUT").Width);
          this.callaza_i_htResize.Add("CALLAZA_ELOUT_T", this.CALLAZA_p_SboForm.ClientHeight - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ELOUT").Top);
          this.callaza_i_htResize.Add("CALLAZA_BLOUT_T", this.CALLAZA_p_SboForm.ClientHeight - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BLOUT").Top);
          this.callaza_i_htResize.Add("CALLAZA_BLOUT_L", this.CALLAZA_p_SboForm.ClientWidth - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BLOUT").Left);
          this.callaza_i_htResize.Add("CALLAZA_BLOUT_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BLOUT").Width);
          this.callaza_i_htResize.Add("CALLAZA_LLOGO_T", this.CALLAZA_p_SboForm.ClientHeight - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOGO").Top);
          this.callaza_i_htResize.Add("CALLAZA_LLOGO_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOGO").Left);
          this.callaza_i_htResize.Add("CALLAZA_LLOGO_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LLOGO").Width);
          this.callaza_i_htResize.Add("CALLAZA_ELOGO_T", this.CALLAZA_p_SboForm.ClientHeight - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ELOGO").Top);
          this.callaza_i_htResize.Add("CALLAZA_BLOGO_T", this.CALLAZA_p_SboForm.ClientHeight - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BLOGO").Top);
          this.callaza_i_htResize.Add("CALLAZA_BLOGO_L", this.CALLAZA_p_SboForm.ClientWidth - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BLOGO").Left);
          this.callaza_i_htResize.Add("CALLAZA_BLOGO_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_BLOGO").Width);
          // NZDOK
          this.callaza_i_htResize.Add("CALLAZA_LNZXML_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LNZXML").Top);
          this.callaza_i_htResize.Add("CALLAZA_LNZXML_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LNZXML").Width);
          this.callaza_i_htResize.Add("CALLAZA_ENZXML_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ENZXML").Left);
          this.callaza_i_htResize.Add("CALLAZA_ENZXML_W", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ENZXML").Width);
          // Captured values are used only after this flag is set. If any item is missing, the
          // catch below stops the capture before this line runs.
          this.callaza_i_bResize = true;
        }
      }
      catch { }

      // The base resize handler runs after the custom layout on every pass, including the capture
      // pass and a pass the catch interrupted.
      base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    // !!! CALLAZA_m_FORM_CLOSE je len v TRUE a FALSE aby sa z rodica nespustilo zapisovanie polozky, ktora sa zmena aj to, ze nebola uchytena
    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // Closing is vetoed while a dialog thread runs. That thread still writes into the form's
      // items.
      BubbleEvent = true;
      try
      {
        if (this.callaza_i_bThread) { BubbleEvent = false; }
      }
      catch { }

      // When the close is vetoed the base before-close handler is skipped, so it only sees closes
      // that will go ahead.
      if (BubbleEvent) { base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent); }
    }
    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // A record that was only established on load and never saved is deleted on close, so an
        // unused empty settings row is not left behind.
        if (this.CALLAZA_p_FormDataProcess.CALLAZA_p_RecordOnlyEstablished) { this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(this.callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value); }
      }
      catch { }

      // The base after-close handler runs even when the delete throws, because that exception is
      // caught above.
      base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // The event is cast to IChooseFromListEvent to reach the list UID and the selected rows. A
        // cast failure falls to the outer catch, and the base handler still runs.
        IChooseFromListEvent oCFLEvento = (IChooseFromListEvent)pVal;
        string sCFL_ID = oCFLEvento.ChooseFromListUID;
        // The CFL object is looked up but not used further here.
        var oCFL = this.CALLAZA_p_SboForm.ChooseFromLists.Item(sCFL_ID);

        // SelectedObjects is null when the list is cancelled. In that case nothing is written.
        if (oCFLEvento.SelectedObjects != null)
        {
          DataTable oDataTable = oCFLEvento.SelectedObjects;

          try
          {
            string sItem = pVal.ItemUID;
            string sUserDataUID = "";
            string sValueOld = "";
            string sValueNew = "";

            // Each edit maps to its user data source and to the column of the chosen object. Only
            // row 0 is taken, so a multi-select keeps only the first selection.
            switch (sItem)
            {
              // Both account edits read AcctCode, CALLAZA_EFSO reads GroupName and CALLAZA_EFPM
              // reads PayMethCod. These are the columns named when the lists were bound in
              // CALLAZA_m_LoadForm.
              case "CALLAZA_EFPPAC": sUserDataUID = "S_CALLAZA_FPPA"; sValueNew = oDataTable.GetValue("AcctCode", 0).ToString(); break;
              case "CALLAZA_EFOPAC": sUserDataUID = "S_CALLAZA_FOPA"; sValueNew = oDataTable.GetValue("AcctCode", 0).ToString(); break;
              case "CALLAZA_EFSO": sUserDataUID = "S_CALLAZA_FSO"; sValueNew = oDataTable.GetValue("GroupName", 0).ToString(); break;
              case "CALLAZA_EFPM": sUserDataUID = "S_CALLAZA_FPM"; sValueNew = oDataTable.GetValue("PayMethCod", 0).ToString(); break;
            }

            // For an item UID without a case sUserDataUID stays empty, so a list on any other edit
            // writes nothing here.
            if (sUserDataUID != "")
            {
              // The old value is read before the write, so the comparison below sees the content
              // from before the selection.
              sValueOld = this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item(sUserDataUID).ValueEx;
              this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item(sUserDataUID).ValueEx = sValueNew;
              // The item is flagged as changed and the form switched to update mode only when the
              // value actually differs. Picking the same value leaves the form in OK mode.
              if (sValueNew != sValueOld)
              {
                this.CALLAZA_p_Items[sItem].CALLAZA_p_ValueChanged = true;
                this.CALLAZA_m_ModeUpdate();
              }
            }
          }
          catch (Exception ex)
          {
            // A failure in the column read happens before the data source write, so the source and
            // the changed flag stay as they were. The message is kept only in this local.
            string s = ex.Message;
          }
        }
      }
      catch { }

      // The base handler runs whether or not a value was taken from the list.
      base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }
    /// <summary>
    /// The selection is flagged after the action, only for events that report ItemChanged, so that
    /// the save includes the combo.
    /// </summary>
    protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // The changed flag drives which items CALLAZA_m_RecordUpdate writes. Items not flagged are
        // not saved.
        if (pVal.ItemChanged) { this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true; }
      }
      catch { }
      base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }
    /// <summary>
    /// The before- and after-validate handlers set the same changed flag. Setting it twice has no
    /// further effect.
    /// </summary>
    protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        if (pVal.ItemChanged) { this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true; }
      }
      catch { }
      base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }
    /// <summary>
    /// The changed flag is set before the field checks, so a rejected value is still marked
    /// changed. The checks apply only after CALLAZA_m_LoadForm has cleared callaza_i_bLoad, and
    /// each failure shows a localized message picked by a key.
    /// </summary>
    protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      BubbleEvent = true;
      try
      {
        if (pVal.ItemChanged) { this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true; }
        // Setting BubbleEvent to false keeps the focus in the field and skips the base validation.
        switch (pVal.ItemUID)
        {
          case "CALLAZA_ESQLP":
            // Heslo nesmie byt nevyplnene
            if (!(this.callaza_i_bLoad))
            {
              // An empty password is rejected as soon as the field is left.
              if (!(this.CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted != ""))
              {
                BubbleEvent = false;
                // Both password fields use error key _01, so the SQL and SAP empty-password
                // messages are the same text.
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01");
                this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
              }
            }
            break;
          // Same empty check as CALLAZA_ESQLP, applied to the SAP password field.
          case "CALLAZA_ESAPP":
            // Heslo nesmie byt nevyplnene
            if (!(this.callaza_i_bLoad))
            {
              if (!(this.CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted != ""))
              {
                BubbleEvent = false;
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01");
                this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
              }
            }
            break;
          case "CALLAZA_ESQLP1":
            // 2x zadane Heslo sa musi zhodovat
            if (!(this.callaza_i_bLoad))
            {
              // The confirmation must equal the password field exactly, as plain text before
              // encryption.
              if (!(this.CALLAZA_p_Items["CALLAZA_ESQLP1"].CALLAZA_p_ValueConverted == this.CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted))
              {
                // The comparison runs only when the user leaves the confirmation field. If
                // CALLAZA_ESQLP is edited afterwards, it is not compared here, but
                // CALLAZA_m_ValidateNastavenie compares both again on save.
                BubbleEvent = false;
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_02");
                this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
              }
            }
            break;
          case "CALLAZA_ESAPP1":
            // 2x zadane Heslo sa musi zhodovat
            if (!(this.callaza_i_bLoad))
            {
              // Same matching rule for the SAP pair, and error key _02 is shared with the SQL
              // pair.
              if (!(this.CALLAZA_p_Items["CALLAZA_ESAPP1"].CALLAZA_p_ValueConverted == this.CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted))
              {
                BubbleEvent = false;
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_02");
                this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
              }
            }
            break;
          case "CALLAZA_ENZXML":
            // Overiť či neobsahuje zakázané znaky
            if (!(this.callaza_i_bLoad))
            {
              // Unlike the password checks, this one also needs ItemChanged. Leaving the field
              // unchanged passes even if the text already contains a forbidden character.
              if (pVal.ItemChanged)
              {
                string sValue = this.CALLAZA_p_Items["CALLAZA_ENZXML"].CALLAZA_p_ValueConverted;
                // The name may not contain & < > ' or ". Stripping them and comparing detects any
                // of them; "a&b" becomes "ab", so it is rejected.
                if (sValue.Replace("&", "").Replace("<", "").Replace(">", "").Replace("'", "").Replace(@"""", "") != sValue)
                {
                  BubbleEvent = false;
                  this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_03");
                  this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg);
                }
              }
            }
            break;
        }
      }
      catch { }

      // The base validation runs only when every check above passed.
      if (BubbleEvent) { base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent); }
    }
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      BubbleEvent = true;
      try
      {
        // The save runs in the before-action of button "1", and only in update mode. A false
        // result cancels the press, so the form stays in update mode with the entered values.
        if (pVal.ItemUID == "1" && pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE) { BubbleEvent = this.CALLAZA_m_AktualizujNastavenie(); }
      }
      catch { }

      // When the save returns false, the base handler is skipped and the press goes no further.
      if (BubbleEvent) { base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent); }
    }
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // Items whose UID starts with CALLAZA_H are marked changed on every press, because
        // ItemChanged alone does not report these presses.
        if (pVal.ItemUID.StartsWith("CALLAZA_H") || pVal.ItemChanged)
        {
          // Tab and button presses also pass through this block. When ItemChanged is false for
          // them, nothing is flagged and only the switch below acts.
          this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
        }

        switch (pVal.ItemUID)
        {
          // Folder tabs switch the pane level. CALLAZA_FFAKT uses level 8.
          case "CALLAZA_FPLPR": this.CALLAZA_p_SboForm.PaneLevel = 1; break;

          // FPOKL has no licence check in CALLAZA_m_LoadForm, unlike the other tabs handled here.
          case "CALLAZA_FPOKL": this.CALLAZA_p_SboForm.PaneLevel = 2; break;

          case "CALLAZA_FIMPD": this.CALLAZA_p_SboForm.PaneLevel = 3; break;
          // The form is registered as current before the dialog thread starts.
          case "CALLAZA_BIMPDP": { this.CALLAZA_p_AddOn.CALLAZA_p_CurrentForm = this; this.CALLAZA_m_GetFolder(); } break;

          case "CALLAZA_FHOTP": this.CALLAZA_p_SboForm.PaneLevel = 4; break;

          case "CALLAZA_FZAP": this.CALLAZA_p_SboForm.PaneLevel = 5; break;

          case "CALLAZA_FPREC": this.CALLAZA_p_SboForm.PaneLevel = 6; break;

          case "CALLAZA_FFAKT": this.CALLAZA_p_SboForm.PaneLevel = 8; break;
          // The press has already flagged HTAS above. The dependency rule then enables HTAKOP, or
          // resets it to N and disables it, right after the checkbox changes.
          case "CALLAZA_HTAS": this.CALLAZA_m_HandleItem(pVal.ItemUID); break;

          case "CALLAZA_BOUT":
          // The report and log folder buttons share one handler. The button UID is saved so that
          // the thread can resolve the matching label and edit.
          case "CALLAZA_BLOUT": { this.callaza_i_sItemUID = pVal.ItemUID; this.CALLAZA_m_SetFolder(); } break;
          // The logo button also records its UID, so the file thread derives CALLAZA_ELOGO from it
          // as the target edit.
          case "CALLAZA_BLOGO": { this.callaza_i_sItemUID = pVal.ItemUID; this.CALLAZA_m_SetFile(); } break;
        }
      }
      catch { }

      base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Fills each listed field-name combo once per form instance, before the base click handler
    /// runs. The catch rethrows, so an exception also skips the base handler.
    /// </summary>
    protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        if (this.callaza_i_htItemComboLoad.ContainsKey(pVal.ItemUID))
        {
          // Stored values are boxed bools. Parsing their text reads the flag.
          if (!(bool.Parse(this.callaza_i_htItemComboLoad[pVal.ItemUID].ToString())))
          {
            // Plain UIDs use the document queries, the 30 suffix the JDT1 queries and the 24
            // suffix the payment queries. Within each group, the KS and SS combos get false and
            // the rest get true.
            switch (pVal.ItemUID)
            {
              case "CALLAZA_CICPD":
              case "CALLAZA_CKS":
              case "CALLAZA_CSS":
                // The second argument selects the character-field query variant.
                this.CALLAZA_m_IsValidDocField(this.CALLAZA_p_SboForm.Items.Item(pVal.ItemUID).Specific, false);
                // The flag is set only after the fill returns. If the fill throws, the exception
                // leaves the method and the combo stays unloaded, so the next click tries again.
                this.callaza_i_htItemComboLoad[pVal.ItemUID] = true;
                break;
              case "CALLAZA_CPOZ":
              case "CALLAZA_CKBPD":
              case "CALLAZA_CACPD":
              case "CALLAZA_CIBPD":
              // CALLAZA_CCDPA goes through the same method but gets query 9, which
              // CALLAZA_m_IsValidDocField selects by UID.
              case "CALLAZA_CCDPA":
                this.CALLAZA_m_IsValidDocField(this.CALLAZA_p_SboForm.Items.Item(pVal.ItemUID).Specific, true);
                this.callaza_i_htItemComboLoad[pVal.ItemUID] = true;
                break;
              case "CALLAZA_CKS30":
              case "CALLAZA_CSS30":
                this.CALLAZA_m_IsValidJDT1Field(this.CALLAZA_p_SboForm.Items.Item(pVal.ItemUID).Specific, false);
                this.callaza_i_htItemComboLoad[pVal.ItemUID] = true;
                break;
              case "CALLAZA_CPOZ30":
              case "CALLAZA_CKB30":
              case "CALLAZA_CAC30":
              case "CALLAZA_CIB30":
              case "CALLAZA_CBP30":
                this.CALLAZA_m_IsValidJDT1Field(this.CALLAZA_p_SboForm.Items.Item(pVal.ItemUID).Specific, true);
                this.callaza_i_htItemComboLoad[pVal.ItemUID] = true;
                break;
              case "CALLAZA_CKS24":
              case "CALLAZA_CSS24":
                this.CALLAZA_m_IsValidPaymentField(this.CALLAZA_p_SboForm.Items.Item(pVal.ItemUID).Specific, false);
                this.callaza_i_htItemComboLoad[pVal.ItemUID] = true;
                break;
              case "CALLAZA_CPOZ24":
              case "CALLAZA_CKB24":
              case "CALLAZA_CAC24":
              case "CALLAZA_CIB24":
              case "CALLAZA_CBP24":
                this.CALLAZA_m_IsValidPaymentField(this.CALLAZA_p_SboForm.Items.Item(pVal.ItemUID).Specific, true);
                this.callaza_i_htItemComboLoad[pVal.ItemUID] = true;
                break;
            }
          }
        }
      }
      catch (Exception e) { throw e; }

      // This line is reached only when no exception occurred, because the catch above rethrows.
      base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }


    /// <summary>
    /// Fills the form from the settings row, or creates that row, then sets up tabs, combos and
    /// lists for each licensed module, decrypts the passwords and ends in OK mode. The catch
    /// rethrows, so any failure leaves callaza_i_bLoad set and reaches CALLAZA_m_FormLoadEvent.
    /// </summary>
    private void CALLAZA_m_LoadForm()
    {
      try
      {
        bool bVisible = false;
        string sFNRFocus = "";
        // All toolbar icons are off, because this form edits only its one record.
        this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

        // Runs query 1 into the form's data supply. Its record count decides between reusing the
        // existing row and creating a new one.
        this.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectNastavenia);

        // Zaistit zaznam
        if (this.CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount == 0)
        {
          string sRNL = "";
          // With no row, a new one is created and its key goes into the primary key item. On
          // failure only a message is shown, and loading continues with the key item unset.
          CALLAZA_RecordResult clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(this.callaza_i_sUserTableName, out sRNL);
          if (!(clsRecordResult.CALLAZA_p_IsError)) { this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = sRNL; } else { this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRecordResult.CALLAZA_p_ErrorDescription); }
        }
        else
        {
          // Only row 0 is shown, so any further rows in the query result are ignored.
          this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
        }
        if (!(this.CALLAZA_p_SboForm.Selected)) { this.CALLAZA_p_SboForm.Select(); }

        // Each tab appears only if its module is licensed, and R0 is shown if at least one tab is.
        // Focus goes to the first visible tab in the order checked here.
        if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
        {
          this.CALLAZA_p_Items["CALLAZA_FPLPR"].CALLAZA_p_SboItem.Visible = true;
          bVisible = true;
          // Example: with PLPR and IMPD unlicensed but HOTP and ZAP licensed, sFNRFocus becomes
          // CALLAZA_FHOTP, and the ZAP block leaves it as it is.
          sFNRFocus = sFNRFocus == "" ? "CALLAZA_FPLPR" : sFNRFocus;
          // CPPDPM gets its list here from query 8, which is why it is not in
          // callaza_i_htItemComboLoad.
          this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPPDPM").Specific, this._sSelectVV_PM);
          SAPbouiCOM.ComboBox oCBox = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPPDVF").Specific;
          // CPPDVF and CPRJD take code and description pairs from @WELRILIO_BVV, filtered by this
          // form's name and the item UID. Description-only expansion shows the description in the
          // combo.
          this.CALLAZA_m_SetItemValidValuesDB(oCBox, "SELECT U_CALLAZA_VAL AS \"Kod\",U_CALLAZA_DSK AS \"Popis\" FROM \"@WELRILIO_BVV\" WHERE U_CALLAZA_FORM='CALLAZA_FDNAS' AND U_CALLAZA_ITEM='CALLAZA_CPPDVF' ORDER BY U_WELRILIO_VV");
          oCBox.ExpandType = BoExpandType.et_DescriptionOnly;

          oCBox = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPRJD").Specific;
          this.CALLAZA_m_SetItemValidValuesDB(oCBox, "SELECT U_CALLAZA_VAL AS \"Kod\",U_CALLAZA_DSK AS \"Popis\" FROM \"@WELRILIO_BVV\" WHERE U_CALLAZA_FORM='CALLAZA_FDNAS' AND U_CALLAZA_ITEM='CALLAZA_CPRJD' ORDER BY U_WELRILIO_VV");
          oCBox.ExpandType = BoExpandType.et_DescriptionOnly;

          // This applies the CALLAZA_HTAS rule to the loaded value, so CALLAZA_HTAKOP starts with
          // the right enabled state.
          this.CALLAZA_m_HandleItem("CALLAZA_HTAS");
        }
        if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("IMPD", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
        {
          this.CALLAZA_p_Items["CALLAZA_FIMPD"].CALLAZA_p_SboItem.Visible = true;
          bVisible = true;
          sFNRFocus = sFNRFocus == "" ? "CALLAZA_FIMPD" : sFNRFocus;
        }

        if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
        {
          this.CALLAZA_p_Items["CALLAZA_FHOTP"].CALLAZA_p_SboItem.Visible = true;
          bVisible = true;
          sFNRFocus = sFNRFocus == "" ? "CALLAZA_FHOTP" : sFNRFocus;
        }

        if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("ZAP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
        {
          this.CALLAZA_p_Items["CALLAZA_FZAP"].CALLAZA_p_SboItem.Visible = true;
          bVisible = true;
          sFNRFocus = sFNRFocus == "" ? "CALLAZA_FZAP" : sFNRFocus;

          // The report combos list the report files in the report folder, without folder or
          // extension. With folder C:\R\ and extension .rpt, C:\R\Z1.rpt is shown as Z1. Replace
          // removes every occurrence of these strings, not only the ends.
          string[] files = Directory.GetFiles(this.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath, "*" + this.CALLAZA_p_AddOn.CALLAZA_p_RptExtension);
          if (files.Length > 0)
          {
            SAPbouiCOM.ComboBox oCBox;
            // Value-only expansion shows the stripped file name, which serves as both value and
            // description.
            oCBox = this.CALLAZA_p_Items["CALLAZA_CRPTZ1"].CALLAZA_p_SboComboBox;
            oCBox.ExpandType = BoExpandType.et_ValueOnly;
            string sFileName;
            foreach (string itm in files)
            {
              sFileName = itm.Replace(this.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath, "").Replace(this.CALLAZA_p_AddOn.CALLAZA_p_RptExtension, "");
              oCBox.ValidValues.Add(sFileName, sFileName);
            }
            // CRPTZ2 gets the same list from the same file array, so both combos offer identical
            // choices.
            oCBox = this.CALLAZA_p_Items["CALLAZA_CRPTZ2"].CALLAZA_p_SboComboBox;
            oCBox.ExpandType = BoExpandType.et_ValueOnly;
            foreach (string itm in files)
            {
              sFileName = itm.Replace(this.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath, "").Replace(this.CALLAZA_p_AddOn.CALLAZA_p_RptExtension, "");
              oCBox.ValidValues.Add(sFileName, sFileName);
            }
          }
        }

        if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PREC", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
        {
          this.CALLAZA_p_Items["CALLAZA_FPREC"].CALLAZA_p_SboItem.Visible = true;
          bVisible = true;
          sFNRFocus = sFNRFocus == "" ? "CALLAZA_FPREC" : sFNRFocus;
        }
        if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
        {
          this.CALLAZA_p_Items["CALLAZA_FFAKT"].CALLAZA_p_SboItem.Visible = true;
          bVisible = true;
          sFNRFocus = sFNRFocus == "" ? "CALLAZA_FFAKT" : sFNRFocus;

          // Account lists are filtered to Postable = Y. The group list is filtered to GroupType =
          // C, and the payment method list to a non-null PayMethCod.
          this.callaza_i_sboCFL_FPPAC = this.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EFPPAC", "CALLAZA_CFL_FPPAC", "1", "AcctCode", BoConditionOperation.co_EQUAL, "Postable", "Y");
          this.callaza_i_sboCFL_FOPAC = this.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EFOPAC", "CALLAZA_CFL_FOPAC", "1", "AcctCode", BoConditionOperation.co_EQUAL, "Postable", "Y");
          this.callaza_i_sboCFL_FSO = this.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EFSO", "CALLAZA_CFL_FSO", "10", "GroupName", BoConditionOperation.co_EQUAL, "GroupType", "C");
          this.callaza_i_sboCFL_FPM = this.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EFPM", "CALLAZA_CFL_FPM", "147", "PayMethCod", BoConditionOperation.co_NOT_NULL, "");
        }

        // R0 stays hidden when no module tab is licensed. sFNRFocus is then empty and no tab is
        // clicked.
        this.CALLAZA_p_SboForm.Items.Item("CALLAZA_R0").Visible = bVisible;
        // Clicks the chosen tab so that the form opens on the first licensed module's page.
        if (sFNRFocus != "") { this.CALLAZA_p_Items[sFNRFocus].CALLAZA_p_SboItem.Click(BoCellClickType.ct_Regular); }

        // Desifruj hesla
        if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
        {
          // At this point the field holds the stored ciphertext. The decrypted text goes into both
          // the password and its confirmation, so the validate and save comparisons start out
          // equal.
          string s = this.CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted;
          s = this.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", s);
          this.CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted = s;
          this.CALLAZA_p_Items["CALLAZA_ESQLP1"].CALLAZA_p_ValueConverted = s;

          // The SAP pair is handled the same way. Both decryptions run only when HOTP is licensed;
          // otherwise the fields keep what the refresh loaded.
          string sa = this.CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted;
          sa = this.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", sa);
          this.CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted = sa;
          this.CALLAZA_p_Items["CALLAZA_ESAPP1"].CALLAZA_p_ValueConverted = sa;
        }

        // This snapshot is taken after the record is loaded, so a later difference means a user
        // change.
        this.callaza_i_sValueTPODP = this.CALLAZA_p_Items["CALLAZA_TPODP"].CALLAZA_p_Value;


        // The form is set to OK mode before bLoad is cleared, so the field writes during loading
        // do not count as edits.
        this.CALLAZA_m_ModeOk();
        this.callaza_i_bLoad = false;
      }
      catch (Exception e) { throw e; }
    }
    /// <summary>
    /// Saves the settings. It returns true only when the record update succeeds. Any failure shows
    /// a message and returns false, which cancels the button press.
    /// </summary>
    private bool CALLAZA_m_AktualizujNastavenie()
    {
      // Stays false unless the update succeeds. A failed mandatory test, a failed validation and a
      // caught exception all return it unchanged.
      bool bReturn = false;

      try
      {
        string strMessage = "";

        // Ak sa zmenila hodnota pre TPODP, aktivuj zmenu
        if (this.CALLAZA_p_Items["CALLAZA_TPODP"].CALLAZA_p_Value != this.callaza_i_sValueTPODP) { this.CALLAZA_p_Items["CALLAZA_TPODP"].CALLAZA_p_ValueChanged = true; }
        // The snapshot moves to the current value before validation and save, whatever their
        // outcome. A later press compares against the value already seen here.
        this.callaza_i_sValueTPODP = this.CALLAZA_p_Items["CALLAZA_TPODP"].CALLAZA_p_Value;

        // Required fields are checked first. The custom validation runs only when they pass.
        if (this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out strMessage)) //Overenie povinnych poloziek
        {
          if (this.CALLAZA_m_ValidateNastavenie()) //Vlastna validacia nastavenia.
          {
            // Sifruj hesla
            if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
            {
              // Encrypted passwords go in as additive column values. The plain values in the
              // fields are not the ones written to these columns.
              this.CALLAZA_p_AdditiveValues.Clear();
              // The additive collection is cleared first, so this save carries only the two
              // current ciphertexts. When HOTP is not licensed, it is neither cleared nor filled
              // here.
              this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_SQLP", this.callaza_i_sUserTableName, "U_WELRILIO_SQLP", this.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("A", this.CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted));
              this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_SAPP", this.callaza_i_sUserTableName, "U_WELRILIO_SAPP", this.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("A", this.CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted));
            }
            // Updates the single settings row identified by the primary key item, together with
            // the additive values prepared above.
            CALLAZA_RecordResult clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, this.CALLAZA_p_ItemsChanged, this.CALLAZA_p_AdditiveValues);
            bReturn = !(clsRecordResult.CALLAZA_p_IsError); if (!bReturn) { this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRecordResult.CALLAZA_p_ErrorDescription); }
            else
            {
              // Report and log folder changes are pushed to the add-on only after a successful
              // save.
              if (this.CALLAZA_p_Items["CALLAZA_EOUT"].CALLAZA_p_ValueChanged) { this.CALLAZA_p_AddOn.CALLAZA_m_HandleUserReports(); }
              // The report and log handlers are separate checks, so both run when both folders
              // changed in one save.
              if (this.CALLAZA_p_Items["CALLAZA_ELOUT"].CALLAZA_p_ValueChanged) { this.CALLAZA_p_AddOn.CALLAZA_m_HandleUserLogs(); }
            }

            // After a successful save the form is reloaded from the database, and the add-on reloads
            // its settings so that other code sees the saved values.
            if (bReturn)
            {
              // The data supply is queried again before the items are refreshed from row 0, so the
              // fields show what was written. The passwords show the stored ciphertext until they
              // are decrypted below.
              this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
              this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);

              // The reloaded passwords are stored encrypted; they are decrypted as on load.
              if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
              {
                string s = this.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", this.CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted);
                this.CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted = s;
                this.CALLAZA_p_Items["CALLAZA_ESQLP1"].CALLAZA_p_ValueConverted = s;

                string sa = this.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", this.CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted);
                this.CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted = sa;
                this.CALLAZA_p_Items["CALLAZA_ESAPP1"].CALLAZA_p_ValueConverted = sa;
              }

              // Runs last, after the form already shows the saved and decrypted values.
              this.CALLAZA_p_Bussiness.m_GetAddOnSettings();
            }
          }
        }
        else
        {
          // When a mandatory field is empty, the test's own message is shown and both the
          // validation and the update are skipped.
          this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(strMessage);
        }
      }
      catch (Exception e) { this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message); }

      return bReturn;
    }
    /// <summary>
    /// Checks the settings of the licensed modules only. Each failing check shows its own message,
    /// and the results are combined with AND.
    /// </summary>
    private bool CALLAZA_m_ValidateNastavenie()
    {
      // Starts true, and each licensed module's result is ANDed in. PLPR passing and HOTP failing
      // give true and false, which is false.
      bool bReturn = true;

      try
      {
        if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
        {
          // bError01 here and bError below hold true for a passing check and false for a failure.
          bool bError01 = true; //validne minmax
          string avi1 = this.CALLAZA_p_Items["CALLAZA_EAVI1"].CALLAZA_p_ValueConverted;
          string avi2 = this.CALLAZA_p_Items["CALLAZA_EAVI2"].CALLAZA_p_ValueConverted;
          string avi3 = this.CALLAZA_p_Items["CALLAZA_EAVI"].CALLAZA_p_ValueConverted;

          // When a minimum or maximum is given, a maximum below the minimum is rejected. An empty
          // side counts as 0, so a minimum of 5 with no maximum fails.
          if (avi1 != "" || avi2 != "")
          {
            int i1 = 0;
            int i2 = 0;
            int i3 = 0;
            if (avi1 != "") { i1 = this.CALLAZA_m_ParseInt(avi1); }
            if (avi2 != "") { i2 = this.CALLAZA_m_ParseInt(avi2); }
            if (avi3 != "") { i3 = this.CALLAZA_m_ParseInt(avi3); }
            // Examples: minimum 10 and maximum 5 fail with key _07, and 5 and 5 pass. An empty
            // minimum with maximum 3 compares 0 with 3 and passes. When both are empty the block
            // is skipped.
            if (i2 < i1) { bError01 = false; this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_07"); this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg); }
          }

          bReturn &= bError01;
        }

        if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
        {
          bool bError = true; //validne minmax

          // Overenie SQL a SAP prihlasenia
          bError &= this.CALLAZA_p_Items["CALLAZA_ESQLU"].CALLAZA_p_ValueConverted != "";
          // The SQL checks run in the order user, confirmation length, match. Only the first one
          // that fails shows a message, with keys _01, _03 and _05.
          if (bError)
          {
            string sesqlp = this.CALLAZA_p_Items["CALLAZA_ESQLP"].CALLAZA_p_ValueConverted;
            string sesqlp1 = this.CALLAZA_p_Items["CALLAZA_ESQLP1"].CALLAZA_p_ValueConverted;
            // The length is checked on the confirmation field, and the match then ties the
            // password to it. An empty password with a non-empty confirmation fails on the match.
            bError &= (sesqlp1.Length > 0);
            if (bError)
            {
              bError &= sesqlp1 == sesqlp;
              if (!bError) { this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_05"); this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg); }
            }
            else { this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_03"); this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg); }
          }
          else { this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_01"); this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg); }
          // The SAP checks run only if all SQL checks passed, so HOTP shows at most one message
          // per save.
          if (bError)
          {
            bError &= this.CALLAZA_p_Items["CALLAZA_ESAPU"].CALLAZA_p_ValueConverted != "";
            if (bError)
            {
              string sesapp = this.CALLAZA_p_Items["CALLAZA_ESAPP"].CALLAZA_p_ValueConverted;
              string sesapp1 = this.CALLAZA_p_Items["CALLAZA_ESAPP1"].CALLAZA_p_ValueConverted;
              // For the SAP pair the length is checked on the password field, not on the
              // confirmation. Keys _02, _04 and _06 mirror the SQL keys.
              bError &= (sesapp.Length > 0);
              if (bError)
              {
                bError &= sesapp1 == sesapp;
                if (!bError) { this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_06"); this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg); }
              }
              else { this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_04"); this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg); }
            }
            else { this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ValidateNastavenie_02"); this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg); }
          }
          // After a failure the form is refreshed so that the displayed values match the state.
          if (!bError) { this.CALLAZA_p_SboForm.Update(); }

          // A failed HOTP check turns the overall result false even when PLPR passed.
          bReturn &= bError;
        }
      }
      catch (Exception e) { throw e; }

      return bReturn;
    }

    /// <summary>
    /// Opens the import folder dialog on a separate STA thread, because Windows dialogs require an
    /// STA apartment.
    /// </summary>
    private void CALLAZA_m_GetFolder()
    {
      try
      {
        Thread t = new Thread(CALLAZA_m_ThreadGetFolder);
        t.SetApartmentState(ApartmentState.STA);
        // Start returns at once, so the press handler and the base processing finish while the
        // dialog is still open on the worker thread.
        t.Start();
      }
      catch (Exception e)
      {
        throw e;
      }
    }
    /// <summary>
    /// Runs on the worker started by CALLAZA_m_GetFolder. Its target is always CALLAZA_EIMPDP,
    /// whatever button was pressed last.
    /// </summary>
    private void CALLAZA_m_ThreadGetFolder()
    {
      try
      {
        // This blocks closing the form until the finally block clears it.
        this.callaza_i_bThread = true;

        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ThreadGetFolder_01");
        // The browser starts at the Desktop special folder, and the localized text read just above
        // goes in as the second argument.
        string sFolderPath = this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_FolderBrowserDialog(Environment.SpecialFolder.Desktop, this.callaza_i_sErrMsg);
        // An empty path means the dialog was cancelled. The field and the form mode are left
        // unchanged.
        if (sFolderPath != "")
        {
          // After the write from this worker thread, the form switches to update mode, so the next
          // press of button 1 runs the save.
          this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EIMPDP", sFolderPath);
          this.CALLAZA_m_ModeUpdate();
        }
      }
      catch (Exception e)
      {
        // Errors are shown in a message box from the worker thread, and the finally block still
        // clears the close veto.
        this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadGetFolder :: " + e.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
      }
      finally
      {
        this.callaza_i_bThread = false;
      }
    }
    /// <summary>
    /// Opens the folder dialog for the report or log folder, chosen by callaza_i_sItemUID.
    /// </summary>
    private void CALLAZA_m_SetFolder()
    {
      try
      {
        Thread t = new Thread(CALLAZA_m_ThreadSetFolder);
        t.SetApartmentState(ApartmentState.STA);
        t.Start();
      }
      catch (Exception e)
      {
        throw e;
      }
    }
    /// <summary>
    /// Runs on the worker from CALLAZA_m_SetFolder. Both target UIDs come from callaza_i_sItemUID,
    /// so CALLAZA_BOUT maps to CALLAZA_LOUT and CALLAZA_EOUT. This method does not call
    /// CALLAZA_m_ModeUpdate itself.
    /// </summary>
    private void CALLAZA_m_ThreadSetFolder()
    {
      try
      {
        this.callaza_i_bThread = true;

        // The dialog title is the caption of the matching label. For example, CALLAZA_BLOUT uses
        // CALLAZA_LLOUT and writes to CALLAZA_ELOUT.
        string sFolderPath = this.CALLAZA_p_AddOn.CALLAZA_m_FolderBrowserDialog(Environment.SpecialFolder.Desktop, this.CALLAZA_p_Items[this.callaza_i_sItemUID.Replace("CALLAZA_B", "CALLAZA_L")].CALLAZA_p_SboStaticText.Caption);
        // An empty result from a cancelled dialog is written as well.
        this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, this.callaza_i_sItemUID.Replace("CALLAZA_B", "CALLAZA_E"), sFolderPath);
      }
      catch (Exception e)
      {
        this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFolder :: " + e.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
      }
      finally
      {
        this.callaza_i_bThread = false;
      }
    }

    /// <summary>
    /// Starts the logo file dialog on its own STA worker, in the same way as the folder pickers.
    /// </summary>
    private void CALLAZA_m_SetFile()
    {
      try
      {
        Thread t = new Thread(CALLAZA_m_ThreadSetFile);
        t.SetApartmentState(ApartmentState.STA);
        t.Start();
      }
      catch (Exception e)
      {
        throw e;
      }
    }
    /// <summary>
    /// Follows the folder threads: it sets callaza_i_bThread, shows the dialog, writes the path
    /// into the edit derived from callaza_i_sItemUID and clears the flag in finally.
    /// </summary>
    private void CALLAZA_m_ThreadSetFile()
    {
      try
      {
        string sFilePath = "";
        this.callaza_i_bThread = true;

        // Vytvor filter
        Hashtable htFilter = new Hashtable();
        // The filter label is a business-level localized text, not a form text, joined with each
        // extension. A label L with png gives the entry L.png under key png.
        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01");
        foreach (string item in this._sFilterExtension)
        {
          htFilter.Add(item, this.callaza_i_sErrMsg + "." + item);
        }

        // Only a non-empty path is written, so cancelling keeps the current logo path. This thread
        // makes no mode change.
        sFilePath = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog("", htFilter);
        if (sFilePath != "")
        {
          this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, this.callaza_i_sItemUID.Replace("CALLAZA_B", "CALLAZA_E"), sFilePath);
        }
      }
      catch (Exception e)
      {
        this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + e.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
      }
      finally
      {
        this.callaza_i_bThread = false;
      }
    }

    /// <summary>
    /// Fills a combo with field names. Character fields use a separate query, and CALLAZA_CCDPA has
    /// its own. The true argument is passed through to the fill method.
    /// </summary>
    private bool CALLAZA_m_IsValidDocField(SAPbouiCOM.ComboBox callaza_a_sboComboBox, bool a_bChar)
    {
      // The three fill methods have the same shape and differ only in which stored queries they
      // choose. The catch rethrows, so the click handler sees any fill failure.
      bool bReturn = false;

      try
      {
        // With a_bChar false this uses query 2. With true it uses query 9 for CALLAZA_CCDPA and
        // query 4 for any other combo.
        this.CALLAZA_m_SetItemValidValuesDB(callaza_a_sboComboBox, (a_bChar?(callaza_a_sboComboBox.Item.UniqueID == "CALLAZA_CCDPA"? this.callaza_i_sSelectDocFieldNameCfromLV: this.callaza_i_sSelectDocFieldNameC):this.callaza_i_sSelectDocFieldName), true);
      }
      catch (Exception e) { throw e; }

      return bReturn;
    }
    private bool CALLAZA_m_IsValidJDT1Field(SAPbouiCOM.ComboBox callaza_a_sboComboBox, bool a_bChar)
    {
      bool bReturn = false;

      try
      {
        // With a_bChar false this uses query 3, and with true query 5.
        this.CALLAZA_m_SetItemValidValuesDB(callaza_a_sboComboBox, (a_bChar ? this.callaza_i_sSelectJDT1FieldNameC : this.callaza_i_sSelectJDT1FieldName), true);
      }
      catch (Exception e) { throw e; }

      return bReturn;
    }
    private bool CALLAZA_m_IsValidPaymentField(SAPbouiCOM.ComboBox callaza_a_sboComboBox, bool a_bChar)
    {
      bool bReturn = false;

      try
      {
        // With a_bChar false this uses query 6, and with true query 7.
        this.CALLAZA_m_SetItemValidValuesDB(callaza_a_sboComboBox, (a_bChar ? this.callaza_i_sSelectPaymentFieldNameC : this.callaza_i_sSelectPaymentFieldName), true);
      }
      catch (Exception e) { throw e; }

      return bReturn;
    }

    /// <summary>
    /// Applies the dependent-item rule for the given UID. Errors are rethrown with the form and
    /// method name added.
    /// </summary>
    private void CALLAZA_m_HandleItem(string callaza_a_sItemName)
    {
      try
      {
        // Handle Visibility Items
        #region HandleVisibityItems
        if (callaza_a_sItemName == "CALLAZA_HTAS")
        {
          // Podla itemu PRVKY
          if (this.CALLAZA_p_Items[callaza_a_sItemName].CALLAZA_p_ValueConverted == "Y")
          {
            // Enabling does not change HTAKOP's value. After a reset to N it stays N until the
            // user changes it.
            this.CALLAZA_p_Items["CALLAZA_HTAKOP"].CALLAZA_p_SboItem.Enabled = true;
          }
          else
          {
            // When CALLAZA_HTAS is not Y, CALLAZA_HTAKOP is forced to N and disabled, so it cannot
            // stay set without its parent.
            this.CALLAZA_p_Items["CALLAZA_HTAKOP"].CALLAZA_p_Value = "N";
            // Disabling follows the reset, so HTAKOP shows N and is locked whenever HTAS holds
            // anything other than Y, including an empty value.
            this.CALLAZA_p_Items["CALLAZA_HTAKOP"].CALLAZA_p_SboItem.Enabled = false;
          }
        }
        #endregion
      }
      catch (Exception e) { throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_HandleItem:: " + e.Message); }
    }
  }
}
