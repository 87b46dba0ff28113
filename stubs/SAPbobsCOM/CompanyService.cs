// Stands in for the ERP client's data API: the company service (administration data from OADM,
// period categories from OACP) and the services it hands out: document series (NNM1, NNM2),
// internal messages (OALR, OAIB, OAOB) and report layouts (RDOC, RDFL).
using System;
using System.Collections;
using System.Collections.Generic;

namespace SAPbobsCOM
{
    public class CompanyService
    {
        private readonly Company callaza_i_clsCompany;

        internal CompanyService(Company company) { callaza_i_clsCompany = company; }

        public AdminInfo GetAdminInfo()
        {
            var rows = callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM \"OADM\"");
            return new AdminInfo(rows.Count > 0 ? rows[0] : CALLAZA_Lines.NewRow());
        }

        public object GetBusinessService(ServiceTypes serviceCode)
        {
            switch (serviceCode)
            {
                case ServiceTypes.SeriesService: return new SeriesService(callaza_i_clsCompany);
                case ServiceTypes.MessagesService: return new MessagesService(callaza_i_clsCompany);
                // Every service type other than series and messages gives a report layouts service
                // here, where the data API returns the service that was asked for.
                default: return new ReportLayoutsService(callaza_i_clsCompany);
            }
        }

        public PeriodCategoryParamsCollection GetPeriods()
        {
            var coll = new PeriodCategoryParamsCollection();
            foreach (var r in callaza_i_clsCompany.CALLAZA_m_Rows("SELECT \"AbsEntry\" FROM \"OACP\" ORDER BY \"AbsEntry\""))
                coll.callaza_i_ls.Add(new PeriodCategoryParams { callaza_i_iAbsEntry = Convert.ToInt32(r["AbsEntry"]) });
            return coll;
        }

        public PeriodCategory GetPeriod(PeriodCategoryParams pIPeriodCategoryParams)
        {
            var rows = callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM \"OACP\" WHERE \"AbsEntry\" = @p0", pIPeriodCategoryParams.callaza_i_iAbsEntry);
            if (rows.Count == 0) throw new Exception("Period category not found");
            return new PeriodCategory(rows[0]);
        }
    }

    /// <summary>The company's administration data (one row of OADM).</summary>
    public class AdminInfo
    {
        /// <summary>
        /// Read-only here. The data API's AdminInfo has setters, is saved through the company
        /// service's UpdateAdminInfo (which this stub does not offer) and has many more properties.
        /// </summary>
        private readonly Dictionary<string, object> callaza_i_row;

        internal AdminInfo(Dictionary<string, object> row) { callaza_i_row = row; }

        private string S(string sColumn) { return CALLAZA_BO.Get<string>(callaza_i_row, sColumn); }
        private int I(string sColumn) { return CALLAZA_BO.Get<int>(callaza_i_row, sColumn); }

        public string CompanyName { get { return S("CompnyName"); } }
        public string PrintingHeader { get { return S("PrintHeadr"); } }
        public string Address { get { return S("CompnyAddr"); } }
        public string Country { get { return S("Country"); } }
        public string LocalCurrency { get { return S("MainCurncy"); } }
        public string SystemCurrency { get { return S("SysCurrncy"); } }
        public int AccuracyofQuantities { get { return I("QtyDec"); } }
        public int MeasuringAccuracy { get { return I("MeasureDec"); } }
        public int PercentageAccuracy { get { return I("PercentDec"); } }
        public int PriceAccuracy { get { return I("PriceDec"); } }
        public int RateAccuracy { get { return I("RateDec"); } }
        public int TotalsAccuracy { get { return I("SumDec"); } }
        public string FederalTaxID { get { return S("TaxIdNum"); } }
        public string FederalTaxID2 { get { return S("TaxIdNum2"); } }
        public string AdditionalIdNumber { get { return S("FreeZoneNo"); } }
        public string PhoneNumber1 { get { return S("Phone1"); } }
        public string FaxNumber { get { return S("Fax"); } }
        public string ManagingDirector { get { return S("Manager"); } }
        public string TaxOffice { get { return S("TaxOffice"); } }
        public string TaxDefinitionforVatitem { get { return S("VatItemDef"); } }
        public BoGLMethods GLMethod { get { string s = S("GLMethod"); return s == "L" ? BoGLMethods.glm_ItemLevel : s == "W" ? BoGLMethods.glm_WH : BoGLMethods.glm_ItemClass; } }
        public string AccountSegmentsSeparator { get { return S("ActSegSep"); } }
        public BoYesNoEnum DisplayCurrencyontheRight { get { return CALLAZA_BO.YesNo(callaza_i_row, "CurOnRight"); } }
    }

    public class PeriodCategoryParams
    {
        internal int callaza_i_iAbsEntry;
    }

    public class PeriodCategoryParamsCollection : IEnumerable
    {
        internal readonly List<PeriodCategoryParams> callaza_i_ls = new List<PeriodCategoryParams>();

        public int Count { get { return callaza_i_ls.Count; } }

        public IEnumerator GetEnumerator() { return callaza_i_ls.GetEnumerator(); }
    }

    /// <summary>A period category (one row of OACP) with its default accounts.</summary>
    public class PeriodCategory
    {
        /// <summary>
        /// Read-only here, and it has few of the data API's period category properties.
        /// </summary>
        private readonly Dictionary<string, object> callaza_i_row;

        internal PeriodCategory(Dictionary<string, object> row) { callaza_i_row = row; }

        public int FinancialYear { get { return CALLAZA_BO.Get<int>(callaza_i_row, "FinancYear"); } }
        public string InvoicePaymentBP { get { return CALLAZA_BO.Get<string>(callaza_i_row, "InvPayBP"); } }
        public string AccountforCashReceipt { get { return CALLAZA_BO.Get<string>(callaza_i_row, "CashRcptAc"); } }
        public string RoundingAccount { get { return CALLAZA_BO.Get<string>(callaza_i_row, "RoundAcct"); } }
    }

    #region Series

    public class SeriesParams { public int Series { get; set; } }

    public class DocumentTypeParams
    {
        public string Document { get; set; } = "";
        public string DocumentSubType { get; set; } = "";
    }

    public class DocumentSeriesParams
    {
        public string Document { get; set; } = "";
        public string DocumentSubType { get; set; } = "";
        public int Series { get; set; }
    }

    public class DocumentSeriesUserParams
    {
        public string Document { get; set; } = "";
        public string DocumentSubType { get; set; } = "";
        public int Series { get; set; }
        public int User { get; set; }
    }

    // An interface, as the member has the type's name.
    public interface Series { int Series { get; } }

    /// <summary>
    /// Carries only the series number. The data API's series also has its name, prefix, next number
    /// and other fields.
    /// </summary>
    internal class CALLAZA_Series : Series { public int Series { get; internal set; } }

    public class SeriesCollection : List<Series> { }

    /// <summary>
    /// Document series (NNM1: "Series", "ObjectCode", "DocSubType") and the default series
    /// per user (NNM2: "UserSign", "ObjectCode", "DocSubType", "Series"; user 0 is every user).
    /// </summary>
    public class SeriesService
    {
        private readonly Company callaza_i_clsCompany;

        internal SeriesService(Company company) { callaza_i_clsCompany = company; }

        public object GetDataInterface(SeriesServiceDataInterfaces id)
        {
            switch (id)
            {
                case SeriesServiceDataInterfaces.ssdiSeriesParams: return new SeriesParams();
                case SeriesServiceDataInterfaces.ssdiDocumentTypeParams: return new DocumentTypeParams();
                case SeriesServiceDataInterfaces.ssdiDocumentSeriesParams: return new DocumentSeriesParams();
                case SeriesServiceDataInterfaces.ssdiDocumentSeriesUserParams: return new DocumentSeriesUserParams();
                default: return new SeriesCollection();
            }
        }

        public Series GetSeries(SeriesParams pSeriesParams)
        {
            if (callaza_i_clsCompany.CALLAZA_m_Scalar("SELECT 1 FROM \"NNM1\" WHERE \"Series\" = @p0", pSeriesParams.Series) == null)
                throw new Exception("Series " + pSeriesParams.Series + " not found");
            return new CALLAZA_Series { Series = pSeriesParams.Series };
        }

        /// <summary>The user's default series of the document, else the default for all users, else the first series.</summary>
        public Series GetDefaultSeries(DocumentTypeParams pDocumentTypeParams)
        {
            object o = callaza_i_clsCompany.CALLAZA_m_Scalar(
                "SELECT \"Series\" FROM \"NNM2\" WHERE \"ObjectCode\" = @p0 AND \"DocSubType\" = @p1 AND \"UserSign\" IN (@p2, 0) ORDER BY \"UserSign\" DESC LIMIT 1",
                pDocumentTypeParams.Document, pDocumentTypeParams.DocumentSubType, callaza_i_clsCompany.UserSignature)
                ?? callaza_i_clsCompany.CALLAZA_m_Scalar("SELECT MIN(\"Series\") FROM \"NNM1\" WHERE \"ObjectCode\" = @p0 AND \"DocSubType\" = @p1",
                pDocumentTypeParams.Document, pDocumentTypeParams.DocumentSubType);
            if (o == null) throw new Exception("No series for document " + pDocumentTypeParams.Document);
            return new CALLAZA_Series { Series = Convert.ToInt32(o) };
        }

        public SeriesCollection GetDocumentSeries(DocumentTypeParams pDocumentTypeParams)
        {
            var coll = new SeriesCollection();
            foreach (var r in callaza_i_clsCompany.CALLAZA_m_Rows("SELECT \"Series\" FROM \"NNM1\" WHERE \"ObjectCode\" = @p0 AND \"DocSubType\" = @p1 ORDER BY \"Series\"",
                pDocumentTypeParams.Document, pDocumentTypeParams.DocumentSubType))
                coll.Add(new CALLAZA_Series { Series = Convert.ToInt32(r["Series"]) });
            return coll;
        }

        public void SetDefaultSeriesForCurrentUser(DocumentSeriesParams pDocumentSeriesParams)
        {
            SetDefault(pDocumentSeriesParams.Document, pDocumentSeriesParams.DocumentSubType, pDocumentSeriesParams.Series, callaza_i_clsCompany.UserSignature);
        }

        public void SetDefaultSeriesForAllUsers(DocumentSeriesParams pDocumentSeriesParams)
        {
            SetDefault(pDocumentSeriesParams.Document, pDocumentSeriesParams.DocumentSubType, pDocumentSeriesParams.Series, 0);
        }

        public void SetDefaultSeriesForUser(DocumentSeriesUserParams pDocumentSeriesUserParams)
        {
            SetDefault(pDocumentSeriesUserParams.Document, pDocumentSeriesUserParams.DocumentSubType, pDocumentSeriesUserParams.Series, pDocumentSeriesUserParams.User);
        }

        private void SetDefault(string sDoc, string sSubType, int iSeries, int iUser)
        {
            callaza_i_clsCompany.CALLAZA_m_Execute("DELETE FROM \"NNM2\" WHERE \"ObjectCode\" = @p0 AND \"DocSubType\" = @p1 AND \"UserSign\" = @p2", sDoc, sSubType, iUser);
            callaza_i_clsCompany.CALLAZA_m_Execute("INSERT INTO \"NNM2\" (\"ObjectCode\", \"DocSubType\", \"UserSign\", \"Series\") VALUES (@p0, @p1, @p2, @p3)", sDoc, sSubType, iUser, iSeries);
        }
    }

    #endregion

    #region Messages

    public class Recipient
    {
        public string UserCode { get; set; } = "";
        public string NameTo { get; set; } = "";
        public BoYesNoEnum SendEmail { get; set; }
        public string EmailAddress { get; set; } = "";
        public BoMsgRcpTypes UserType { get; set; } = BoMsgRcpTypes.rt_InternalUser;
    }

    public class RecipientCollection
    {
        internal readonly List<Recipient> callaza_i_ls = new List<Recipient>();

        public Recipient Add()
        {
            var r = new Recipient();
            callaza_i_ls.Add(r);
            return r;
        }

        public Recipient Item(object Index) { return callaza_i_ls[Convert.ToInt32(Index)]; }
    }

    public class Message
    {
        public string Subject { get; set; } = "";
        public string Text { get; set; } = "";
        public int Attachment { get; set; }
        public RecipientCollection RecipientCollection { get; } = new RecipientCollection();
    }

    public class MessageHeader
    {
        internal int callaza_i_iCode;
        public DateTime SentDate { get; internal set; }
        public DateTime SentTime { get; internal set; }
    }

    public class MessageHeaders
    {
        internal readonly List<MessageHeader> callaza_i_ls = new List<MessageHeader>();

        public int Count { get { return callaza_i_ls.Count; } }

        public MessageHeader Item(object Index) { return callaza_i_ls[Convert.ToInt32(Index)]; }
    }

    /// <summary>
    /// Internal messages: a message (OALR: "Code", "Subject", "UserText", "AttEntry", "Date",
    /// "Time", "UserSign") with its recipients (OAIB: "AlertCode", "UserSign" (the recipient's
    /// USERID, 0 for others), "NameTo", "UserCode", "UserType", "SendEmail", "EmailAddr"). E-mail
    /// is not sent; the message and its recipients are stored. The sender's copies are OAOB.
    /// </summary>
    public class MessagesService
    {
        private readonly Company callaza_i_clsCompany;

        internal MessagesService(Company company) { callaza_i_clsCompany = company; }

        /// <summary>
        /// The id is ignored, so a Message comes back whatever interface is asked for. The data API
        /// returns the interface that the id names.
        /// </summary>
        public object GetDataInterface(MessagesServiceDataInterfaces id) { return new Message(); }

        public void SendMessage(Message pIMessage)
        {
            if (pIMessage.RecipientCollection.callaza_i_ls.Count == 0) throw new Exception("The message has no recipient");
            int iCode = callaza_i_clsCompany.CALLAZA_m_NextKey("OALR", "Code");
            DateTime dt = DateTime.Now;
            callaza_i_clsCompany.CALLAZA_m_Execute("INSERT INTO \"OALR\" (\"Code\", \"Subject\", \"UserText\", \"AttEntry\", \"Date\", \"Time\", \"UserSign\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                iCode, pIMessage.Subject, pIMessage.Text, pIMessage.Attachment, dt.Date, dt.Hour * 100 + dt.Minute, callaza_i_clsCompany.UserSignature);
            foreach (Recipient r in pIMessage.RecipientCollection.callaza_i_ls)
            {
                object oUser = callaza_i_clsCompany.CALLAZA_m_Scalar("SELECT \"USERID\" FROM \"OUSR\" WHERE \"USER_CODE\" = @p0", r.UserCode);
                callaza_i_clsCompany.CALLAZA_m_Execute("INSERT INTO \"OAIB\" (\"AlertCode\", \"UserSign\", \"NameTo\", \"UserCode\", \"UserType\", \"SendEmail\", \"EmailAddr\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                    iCode, oUser ?? 0, r.NameTo, r.UserCode, (int)r.UserType, CALLAZA_BO.YN(r.SendEmail), r.EmailAddress);
            }
            callaza_i_clsCompany.CALLAZA_m_Execute("INSERT INTO \"OAOB\" (\"AlertCode\", \"UserSign\") VALUES (@p0, @p1)", iCode, callaza_i_clsCompany.UserSignature);
        }

        public MessageHeaders GetSentMessages() { return Headers("SELECT a.\"Code\", a.\"Date\", a.\"Time\" FROM \"OALR\" a WHERE a.\"UserSign\" = @p0 ORDER BY a.\"Code\""); }

        public MessageHeaders GetOutbox() { return Headers("SELECT a.\"Code\", a.\"Date\", a.\"Time\" FROM \"OALR\" a JOIN \"OAOB\" o ON o.\"AlertCode\" = a.\"Code\" WHERE o.\"UserSign\" = @p0 ORDER BY a.\"Code\""); }

        public MessageHeaders GetInbox() { return Headers("SELECT DISTINCT a.\"Code\", a.\"Date\", a.\"Time\" FROM \"OALR\" a JOIN \"OAIB\" i ON i.\"AlertCode\" = a.\"Code\" WHERE i.\"UserSign\" = @p0 ORDER BY a.\"Code\""); }

        private MessageHeaders Headers(string sSql)
        {
            var h = new MessageHeaders();
            foreach (var r in callaza_i_clsCompany.CALLAZA_m_Rows(sSql, callaza_i_clsCompany.UserSignature))
            {
                DateTime d = CALLAZA_BO.Get<DateTime>(r, "Date");
                int t = CALLAZA_BO.Get<int>(r, "Time");
                h.callaza_i_ls.Add(new MessageHeader { callaza_i_iCode = Convert.ToInt32(r["Code"]), SentDate = d, SentTime = d.Date.AddHours(t / 100).AddMinutes(t % 100) });
            }
            return h;
        }

        public Message GetMessage(MessageHeader pIMessageHeader)
        {
            var rows = callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM \"OALR\" WHERE \"Code\" = @p0", pIMessageHeader.callaza_i_iCode);
            if (rows.Count == 0) throw new Exception("Message not found");
            var m = new Message { Subject = CALLAZA_BO.Get<string>(rows[0], "Subject"), Text = CALLAZA_BO.Get<string>(rows[0], "UserText"), Attachment = CALLAZA_BO.Get<int>(rows[0], "AttEntry") };
            foreach (var r in callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM \"OAIB\" WHERE \"AlertCode\" = @p0", pIMessageHeader.callaza_i_iCode))
            {
                Recipient rc = m.RecipientCollection.Add();
                rc.UserCode = CALLAZA_BO.Get<string>(r, "UserCode");
                rc.NameTo = CALLAZA_BO.Get<string>(r, "NameTo");
                rc.UserType = (BoMsgRcpTypes)CALLAZA_BO.Get<int>(r, "UserType");
                rc.SendEmail = CALLAZA_BO.YesNo(r, "SendEmail");
                rc.EmailAddress = CALLAZA_BO.Get<string>(r, "EmailAddr");
            }
            return m;
        }
    }

    #endregion

    #region Report layouts

    public class ReportLayoutParams { public string LayoutCode { get; set; } = ""; }

    public class ReportParams
    {
        public string ReportCode { get; set; } = "";
        public int UserID { get; set; }
    }

    /// <summary>
    /// Carries only the layout code. The data API's layout also has its name and other fields.
    /// </summary>
    public class ReportLayout { public string LayoutCode { get; internal set; } = ""; }

    /// <summary>
    /// Report layouts (RDOC: "DocCode", "DocName", "TypeCode") and the default layout of a
    /// report per user (RDFL: "TypeCode", "UserSign", "LayoutCode"; user 0 is every user).
    /// </summary>
    public class ReportLayoutsService
    {
        private readonly Company callaza_i_clsCompany;

        internal ReportLayoutsService(Company company) { callaza_i_clsCompany = company; }

        public object GetDataInterface(ReportLayoutsServiceDataInterfaces id)
        {
            if (id == ReportLayoutsServiceDataInterfaces.rlsdiReportLayoutParams) return new ReportLayoutParams();
            // Any id other than the layout parameters gives ReportParams here, where the data API
            // returns the interface that the id names.
            return new ReportParams();
        }

        public ReportLayout GetReportLayout(ReportLayoutParams pReportLayoutParams)
        {
            if (callaza_i_clsCompany.CALLAZA_m_Scalar("SELECT 1 FROM \"RDOC\" WHERE \"DocCode\" = @p0", pReportLayoutParams.LayoutCode) == null)
                throw new Exception("Layout " + pReportLayoutParams.LayoutCode + " not found");
            return new ReportLayout { LayoutCode = pReportLayoutParams.LayoutCode };
        }

        /// <summary>The user's default layout of the report, else the default for all users; null when there is none.</summary>
        public ReportLayout GetDefaultReportLayout(ReportParams pReportParams)
        {
            object o = callaza_i_clsCompany.CALLAZA_m_Scalar("SELECT \"LayoutCode\" FROM \"RDFL\" WHERE \"TypeCode\" = @p0 AND \"UserSign\" IN (@p1, 0) ORDER BY \"UserSign\" DESC LIMIT 1",
                pReportParams.ReportCode, pReportParams.UserID);
            return o == null ? null : new ReportLayout { LayoutCode = Convert.ToString(o) };
        }
    }

    #endregion
}
