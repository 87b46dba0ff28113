using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace CALLAZA.Base.Tests
{
    // The start program as a user runs it, its actions on standard input: the answer lines at the
    // head of the input answer the message boxes that the add-ons show while they start.
    public class FirstStartTests
    {
        [Fact]
        public void FirstStartAnsweredTwoMakesACzCompany()
        {
            SAPbobsCOM.Company company = new SAPbobsCOM.Company();
            Assert.True(company.Connect() == 0, company.GetLastErrorDescription());
            SAPbobsCOM.Recordset rs = (SAPbobsCOM.Recordset)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            // no localisation installed yet, as on a first start: the version rows' localisations
            // are put aside, and back afterwards
            List<object[]> kept = new List<object[]>();
            rs.DoQuery("SELECT table_name FROM information_schema.tables WHERE table_schema = current_schema() AND table_name IN ('@CALLAZA_VERXX', '@CALLAZA_SEGMXX')");
            List<string> tables = new List<string>();
            for (rs.MoveFirst(); !rs.EoF; rs.MoveNext())
            {
                tables.Add((string)rs.Fields.Item(0).Value);
            }
            foreach (string table in tables)
            {
                rs.DoQuery("SELECT \"Code\", \"U_CALLAZA_CLC\" FROM \"" + table + "\"");
                for (rs.MoveFirst(); !rs.EoF; rs.MoveNext())
                {
                    kept.Add(new object[] { table, rs.Fields.Item(0).Value, rs.Fields.Item(1).Value });
                }
                rs.DoQuery("UPDATE \"" + table + "\" SET \"U_CALLAZA_CLC\" = ''");
            }
            TextReader input = Console.In;
            TextWriter output = Console.Out, client = SAPbouiCOM.Application.Out;
            StringWriter written = new StringWriter();
            try
            {
                Console.SetIn(new StringReader("answer 2\nmenu CALLAZA_AB_UpgradeN\nprint active\nquit\n"));
                Console.SetOut(written);
                SAPbouiCOM.Application.Out = written;
                Assert.Equal(0, CALLAZA.Start.Program.Main(new string[0]));
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
                SAPbouiCOM.Application.Out = client;
                foreach (object[] row in kept)
                {
                    rs.DoQuery("UPDATE \"" + row[0] + "\" SET \"U_CALLAZA_CLC\" = @p0 WHERE \"Code\" = @p1", row[2], row[1]);
                }
                company.Disconnect();
            }
            // the localisation asked and answered CZ, which the upgrade writes into the version rows
            Assert.Matches(@"\[SK\|CZ\|[^\]]*\] -> 2", written.ToString());
            Assert.Contains("CALLAZA_ECLC: CZ", written.ToString());
        }
    }
}
