// Stands in for the ERP client's data API: the enumerations the add-ons and their framework use.
namespace SAPbobsCOM
{
    public enum BoWfTransOpt { wf_Commit = 0, wf_RollBack = 1 }

    public enum BoYesNoEnum { tNO = 0, tYES = 1 }

    // The stand-in always reports the kind of database whose SQL dialect the code is written in.
    public enum BoDataServerTypes { dst_HANADB = 9 }

    public enum BoXmlExportTypes { xet_AllNodes = 0, xet_ExportImportMode = 3 }

    // The numbers are the client's object type codes, as stored in the "ObjType" columns.
    public enum BoObjectTypes
    {
        oBusinessPartners = 2,
        oBanks = 3,
        oItems = 4,
        oInvoices = 13,
        oIncomingPayments = 24,
        oJournalEntries = 30,
        oVendorPayments = 46,
        oUserTables = 153,
        oUserFields = 152,
        oUserKeys = 151,
        oUserObjectsMD = 206,
        oAttachments2 = 221,
        oChooseFromList = 260,
        BoRecordset = 300,
        BoBridge = 305
    }

    public enum BoRcptTypes { rCustomer = 0, rAccount = 1, rSupplier = 2 }

    public enum BoRcptInvTypes { it_Invoice = 13 }

    public enum BoFieldTypes { db_Alpha = 0, db_Memo = 1, db_Numeric = 2, db_Date = 3, db_Float = 4 }

    public enum BoFldSubTypes { st_None = 0, st_Address = 63, st_Phone = 35, st_Time = 84, st_Rate = 82, st_Sum = 83, st_Price = 80, st_Quantity = 81, st_Percentage = 37, st_Measurement = 77, st_Link = 66, st_Image = 73 }

    public enum BoUTBTableType { bott_NoObject = 0, bott_MasterData = 1, bott_MasterDataLines = 2, bott_Document = 3, bott_DocumentLines = 4, bott_NoObjectAutoIncrement = 5 }

    public enum BoUDOObjType { boud_MasterData = 1, boud_Document = 3 }

    public enum BoMsgRcpTypes { rt_RandomUser = 0, rt_InternalUser = 12, rt_ContactPerson = 11 }

    public enum ServiceTypes { SeriesService, MessagesService, ReportLayoutsService }

    public enum SeriesServiceDataInterfaces { ssdiSeriesParams, ssdiDocumentTypeParams, ssdiSeriesCollection, ssdiDocumentSeriesParams, ssdiDocumentSeriesUserParams }

    public enum MessagesServiceDataInterfaces { msdiMessage }

    public enum ReportLayoutsServiceDataInterfaces { rlsdiReportLayoutParams, rlsdiReportParams }

    public enum BoGLMethods { glm_ItemClass = 0, glm_ItemLevel = 1, glm_WH = 2 }

    // Only named by the code (type aliases in two forms); it has no member in use.
    public enum BoDataType { }

    // Only named by the code (type aliases in two forms); it has no member in use.
    public enum BoHistoryEditStatus { }
}
