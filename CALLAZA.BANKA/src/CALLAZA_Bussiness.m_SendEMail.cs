/*
 * Works with the DI API message service. m_SendEMail sends the same subject, text and attachment
 * entry as a separate message to each address in a semicolon-separated list. m_AddAttachments
 * stores a file as an attachment and returns the entry number that m_SendEMail expects. m_GetEMail
 * reads the newest header from the sent-messages list. All three report failures by throwing an
 * exception whose text is prefixed with the method name, not by returning false.
 */
using System;
using SAPbobsCOM;

namespace CALLAZA.BANKA
{
    partial class CALLAZA_Bussiness
    {
        #region "Declarations"

        #endregion

        #region "Working with UDO"

        public bool m_SendEMail(string callaza_a_sSubject, string callaza_a_sText, string callaza_a_sNameTo, string callaza_a_sEmailAddress, string callaza_a_sUserName, string callaza_a_sRcpTypes, int callaza_a_iAttachmentEntry)
        {
            bool bReturn = false;

            try
            {
                CompanyService oCompService = this.CALLAZA_p_SboCompany.GetCompanyService();
                MessagesService oMessService = (MessagesService)(oCompService.GetBusinessService((ServiceTypes.MessagesService)));

                string[] isSepSplit = callaza_a_sEmailAddress.TrimStart(';').TrimEnd(';').Split(';');
                int recipIndex;

                Message oMessage;
                RecipientCollection recipCol;

                recipIndex = 0;

                foreach (string replacementkey in isSepSplit)
                {
                    // A new message is created for each address, so each one has exactly one
                    // recipient, always at index 0.
                    oMessage = (Message)(oMessService.GetDataInterface(MessagesServiceDataInterfaces.msdiMessage));
                    oMessage.Subject = callaza_a_sSubject;
                    oMessage.Text = callaza_a_sText;
                    oMessage.Attachment = callaza_a_iAttachmentEntry;

                    recipIndex = 0;

                    recipCol = oMessage.RecipientCollection;
                    recipCol.Add();

                    recipCol.Item(recipIndex).NameTo = callaza_a_sNameTo;
                    recipCol.Item(recipIndex).SendEmail = BoYesNoEnum.tYES;
                    recipCol.Item(recipIndex).EmailAddress = replacementkey;
                    recipCol.Item(recipIndex).UserCode = callaza_a_sUserName;

                    // Any type text other than the three listed leaves UserType at the value the
                    // new recipient already has.
                    switch (callaza_a_sRcpTypes)
                    {
                        case "RandomUser":
                            recipCol.Item(recipIndex).UserType = BoMsgRcpTypes.rt_RandomUser;
                            break;
                        case "InternalUser":
                            recipCol.Item(recipIndex).UserType = BoMsgRcpTypes.rt_InternalUser;
                            break;
                        case "ContactPerson":
                            recipCol.Item(recipIndex).UserType = BoMsgRcpTypes.rt_ContactPerson;
                            break;
                        default:
                            break;
                    }

                    // Messages are sent one at a time. If one send throws, the earlier ones have
                    // already gone out and the rest are skipped.
                    oMessService.SendMessage(oMessage);
                }

                // The method therefore returns true after the last send or throws; it never
                // returns false.
                bReturn = true;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Concat("m_SendEMail: ", ex.Message));
            }

            return bReturn;
        }


        public bool m_GetEMail()
        {
            bool bReturn = false;

            try
            {
                CompanyService oCompService = this.CALLAZA_p_SboCompany.GetCompanyService();

                //get the messages service - msdiMessage is the default type for the MessageService
                MessagesService oMessService = (MessagesService)(oCompService.GetBusinessService((ServiceTypes.MessagesService)));

                MessageHeaders oMessageHeaders = null;
                int liMessageFilter = 0;

                // liMessageFilter is fixed at 0, so the sent-messages list is the one that is
                // read.
                switch (liMessageFilter)
                {
                    case 0:
                        oMessageHeaders = oMessService.GetSentMessages();
                        break;
                    case 1:
                        oMessageHeaders = oMessService.GetOutbox();
                        break;
                    case 2:
                        oMessageHeaders = oMessService.GetInbox();
                        break;
                }

                // Count - 1 is the index of the last header; with an empty list this index is -1.
                int messageCount = oMessageHeaders.Count - 1;

                MessageHeader curMsgHeader = oMessageHeaders.Item(messageCount);
                //get the full message using the MessageHeaderData object
                Message curMessage = oMessService.GetMessage(curMsgHeader);

                //get the outbound message information
                string lsSubject = curMessage.Subject;
                string lsSentDate = curMsgHeader.SentDate.ToShortDateString();
                string lsSentTime = curMsgHeader.SentTime.ToShortTimeString();


                int lsAtt = curMessage.Attachment;

                //get the info on the sent recip, only 1 recip in this example
                Recipient curRecip = curMessage.RecipientCollection.Item(0);
                string lsUserCode = curRecip.UserCode;
                string lsUserType = curRecip.UserType.ToString();


                // The values read above stay local; the caller only learns whether reading them
                // succeeded.
                bReturn = true;
            }
            catch (Exception ex)
            {
                throw new Exception("m_GetEMail: " + ex.Message);
            }

            return bReturn;
        }


        /// <summary>
        /// Returns true with the new attachment entry, or throws. The finally block throws whenever
        /// bReturn is still false, so this method never returns false.
        /// </summary>
        public bool m_AddAttachments(string callaza_a_sSourcePath, string callaza_a_sFileName, out int callaza_a_iAttachmentEntry)
        {
            bool bReturn = false;
            string sErrMsg = "";

            callaza_a_iAttachmentEntry = 0;

            try
            {
                SAPbobsCOM.Attachments2 oAtt;
                oAtt = (SAPbobsCOM.Attachments2)(this.CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oAttachments2));

                oAtt.Lines.SourcePath = callaza_a_sSourcePath;
                // The name is split at the first dot, e.g. "report.v2.xml" gives name "report" and
                // extension "v2.xml". A name without a dot makes Substring throw.
                oAtt.Lines.FileName = callaza_a_sFileName.Substring(0, callaza_a_sFileName.IndexOf("."));
                oAtt.Lines.FileExtension = callaza_a_sFileName.Substring(callaza_a_sFileName.IndexOf(".") + 1);
                // Override is set so that an existing attachment file with the same name is
                // replaced.
                oAtt.Lines.Override = SAPbobsCOM.BoYesNoEnum.tYES;

                if (oAtt.Add() != 0)
                {
                    // A non-zero result from Add() means failure; the DI error description becomes
                    // the text of the exception thrown in the finally block.
                    sErrMsg = this.CALLAZA_p_SboCompany.GetLastErrorDescription();
                }
                else
                {
                    bReturn = true;
                    // GetNewObjectKey returns the key of the attachment just added as text; parsed
                    // to an int, it is the value m_SendEMail takes as its attachment entry.
                    callaza_a_iAttachmentEntry = int.Parse(this.CALLAZA_p_SboCompany.GetNewObjectKey());
                }
            }
            catch (Exception ex)
            {
                throw new Exception(String.Concat("m_AddAttachments:", ex.Message));
            }
            finally
            {
                if (!bReturn)
                {
                    throw new Exception(String.Concat("m_AddAttachments:", sErrMsg));
                }
            }

            return bReturn;
        }

        #endregion
    }
}
