using System;
using SAPbobsCOM;
using Xunit;

namespace SAPbobsCOM.Tests
{
    // Needs the company database made by stubs/SAPbobsCOM/setup-db.sh on a running PostgreSQL.
    public class CompanyDatabaseTests
    {
        private static Company Connect()
        {
            var company = new Company();
            int iRet = company.Connect();
            string sMsg;
            company.GetLastError(out iRet, out sMsg);
            Assert.True(iRet == 0, sMsg);
            return company;
        }

        [Fact]
        public void QueryInTheClientsDialectReadsTheCompany()
        {
            Company company = Connect();
            var rs = (Recordset)company.GetBusinessObject(BoObjectTypes.BoRecordset);
            // Unquoted upper-case names, a quoted one, a national string and the DUMMY table, as the code writes them.
            rs.DoQuery("SELECT U.USER_CODE, \"SUPERUSER\", (SELECT COUNT(1) FROM DUMMY) AS CNT FROM OUSR U WHERE U.USER_CODE = N'manager'");
            Assert.Equal(1, rs.RecordCount);
            Assert.Equal("manager", rs.Fields.Item("USER_CODE").Value);
            Assert.Equal(1, rs.Fields.Item(2).Value);
            Assert.Equal(1, company.UserSignature);
            Assert.Equal(BoDataServerTypes.dst_HANADB, company.DbServerType);
            company.Disconnect();
        }

        [Fact]
        public void UserTableRowIsAddedOnceByItsCode()
        {
            Company company = Connect();
            var table = (UserTablesMD)company.GetBusinessObject(BoObjectTypes.oUserTables);
            if (table.GetByKey("CALLAZA_DITST")) Assert.Equal(0, table.Remove());
            table = (UserTablesMD)company.GetBusinessObject(BoObjectTypes.oUserTables);
            table.TableName = "CALLAZA_DITST";
            table.TableDescription = "Data API test";
            Assert.Equal(0, table.Add());
            var field = (UserFieldsMD)company.GetBusinessObject(BoObjectTypes.oUserFields);
            field.TableName = "@CALLAZA_DITST";
            field.Name = "CALLAZA_VAL";
            field.Description = "Value";
            field.EditSize = 20;
            Assert.Equal(0, field.Add());

            UserTable row = company.UserTables.Item("CALLAZA_DITST");
            row.Code = "1";
            row.Name = "One";
            row.UserFields.Fields.Item("U_CALLAZA_VAL").Value = "A";
            Assert.Equal(0, row.Add());
            // The same Code again fails with the database's message.
            Assert.NotEqual(0, row.Add());
            Assert.Contains("duplicate key", company.GetLastErrorDescription());

            var rs = (Recordset)company.GetBusinessObject(BoObjectTypes.BoRecordset);
            rs.DoQuery("SELECT \"Name\", U_CALLAZA_VAL FROM \"@CALLAZA_DITST\" WHERE \"Code\" = '1'");
            Assert.Equal("One", rs.Fields.Item(0).Value);
            Assert.Equal("A", rs.Fields.Item("U_CALLAZA_VAL").Value);
            company.Disconnect();
        }
    }
}
