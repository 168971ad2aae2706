using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using GearsLibrary;
using GearsProduction;
using SqlServerStandIn;
using Xunit;
using GearsParameter = GearsLibrary.Gears.GearsParameter;

namespace GearsProduction.Tests
{
    /// <summary>
    /// Each test runs the real chain: GProduction, GearsLibrary.Gears, System.Data.SqlClient and a
    /// stand-in server of its own on a loopback port. The procedures it loads record their
    /// arguments in the table Calls and return message rows.
    /// </summary>
    public class GProductionTests
    {
        /// <summary>
        /// Expected texts are built with Environment.NewLine, so the comparisons match the line
        /// ends the methods return on whatever platform runs the tests.
        /// </summary>
        private static readonly string NL = Environment.NewLine;

        /// <summary>
        /// Port 0 lets the listener take any free loopback port. The constructor reads it back
        /// through server.Port to build the connection string.
        /// </summary>
        private readonly StandInServer server = new StandInServer(0);
        private readonly GearsParameter gp = new GearsParameter();

        public GProductionTests()
        {
            // RunScript runs on the server's single in-memory database, so this table is the one
            // the procedures later write to over SqlClient.
            server.RunScript("CREATE TABLE Calls (Proc TEXT, Args TEXT)");
            gp._DocNo = "D1";
            gp._UserId = "U1";
            gp._TransType = "TT";
            gp._Factor = 1;
            gp._Table = "GL";
            gp._Connection = "Server=127.0.0.1," + server.Port + ";User Id=sa;Password=sa";
        }

        /// <summary>
        /// Loads a procedure that records its arguments, joined by '|', and then runs the replies.
        /// </summary>
        private void Procedure(string name, int arguments, string replies)
        {
            // For arguments 3 this gives "@p1 || '|' || @p2 || '|' || @p3", which SQLite
            // concatenates to a value such as D1|U1|TT. The count must be at least 1: with 0 the
            // INSERT has no second value.
            string joined = string.Join(" || '|' || ", Enumerable.Range(1, arguments).Select(i => "@p" + i));
            // Loading the same name again replaces the body, which later tests use to change
            // replies. The INSERT gives no result set, so only the reply's SELECT rows reach the
            // method.
            server.RunScript("CREATE PROCEDURE " + name + " AS INSERT INTO Calls VALUES ('" + name + "', " + joined + "); " + replies);
        }

        private string[] Calls()
        {
            // ORDER BY rowid returns the calls in the order they were recorded, so the comparisons
            // also check the order in which procedures ran.
            DataTable dt = Gears.RetriveData2("SELECT Proc || ' ' || Args FROM Calls ORDER BY rowid", gp._Connection);
            return dt.Rows.Cast<DataRow>().Select(dr => dr[0].ToString()).ToArray();
        }

        /// <summary>
        /// Two rows count as something to report. That lets each test tell the last procedure's
        /// messages apart from the one-row 'checked' reply of earlier steps.
        /// </summary>
        private const string TwoMessages = "SELECT 'first' AS Msg UNION ALL SELECT 'second'";

        // One row a job: the procedures that the method calls, in order, with the arguments they
        // receive. The last returns two message rows, which come back as the result; any before
        // it return one row, which is nothing to report.
        [Theory]
        [InlineData("JobOrder_Validate", "sp_validate_JobOrder D1|TT")]
        [InlineData("JobOrder_Submit", "sp_validate_JobOrder D1|TT", "sp_submit_JOAllocation D1|U1|1|TT")]
        [InlineData("Alloc_Submit", "sp_validate_JobOrder D1|TT", "sp_submit_JOAllocation D1|U1|1|TT")]
        [InlineData("ModifyJOStep_Validate", "sp_validate_ModifyJOStep D1|TT")]
        [InlineData("ModifyJOStep_Submit", "sp_validate_ModifyJOStep D1|TT", "sp_submit_ModifyJOStep D1|U1|1|TT")]
        [InlineData("ChangeJODueDate_Validate", "sp_validate_ChangeJODueDate D1|TT")]
        [InlineData("ChangeJODueDate_Submit", "sp_validate_ChangeJODueDate D1|TT", "sp_submit_ChangeJODueDate D1|U1|1|TT")]
        [InlineData("WorkOrderAmendment_Validate", "sp_validate_WorkOrderAmendment D1|TT")]
        [InlineData("WorkOrderAmendment_Submit", "sp_validate_WorkOrderAmendment D1|TT", "sp_submit_WorkOrderAmendment D1|U1|1|TT")]
        [InlineData("BOMRevision_Validate", "sp_validate_BOMRevision D1|TT")]
        [InlineData("BOMRevision_Submit", "sp_validate_BOMRevision D1|TT", "sp_submit_BOMRevision D1|U1|1|TT")]
        [InlineData("ProductInfoSheet_Validate", "sp_validate_ProductInfoSheet D1|TT")]
        [InlineData("ProductInfoSheet_Submit", "sp_validate_ProductInfoSheet D1|TT", "sp_submit_ProductInfoSheet D1|U1|1|TT")]
        [InlineData("PreProductionOut_Validate", "sp_validate_PreProductionOut D1|TT")]
        [InlineData("PreProductionOut_Submit", "sp_validate_PreProductionOut D1|TT", "sp_submit_PreProductionOut D1|U1|1|TT")]
        [InlineData("InitialWIPIn_Validate", "sp_validate_InitialWIPIN D1|TT")]
        [InlineData("InitialWIPIn_Submit", "sp_validate_InitialWIPIN D1|TT", "sp_submit_InitialWIPIn D1|U1|1|TT")]
        [InlineData("CuttingWorksheet_Validate", "sp_validate_CuttingWorksheet D1|TT")]
        [InlineData("CuttingWorksheet_Submit", "sp_validate_CuttingWorksheet D1|TT", "sp_submit_CuttingWorksheet D1|U1|1|TT")]
        [InlineData("WIPIN_Validate", "sp_Validate_ProdWIPIN D1|TT")]
        [InlineData("WIPIN_Submit", "sp_Validate_ProdWIPIN D1|TT", "sp_submit_ProdWIPIN D1|U1|1|TT")]
        [InlineData("WIPOUT_Validate", "sp_Validate_ProdWIPOUT D1|TT")]
        [InlineData("WIPOUT_Submit", "sp_Validate_ProdWIPOUT D1|TT", "sp_submit_ProdWIPOUT D1|U1|1|TT")]
        [InlineData("FinalWIPOut_Validate", "sp_Validate_FinalWIPOut D1|TT")]
        [InlineData("FinalWIPOut_Submit", "sp_Validate_FinalWIPOut D1|TT", "sp_submit_FinalWIPOut D1|U1|1|TT")]
        [InlineData("ChargeReceipt_Validate", "sp_Validate_ChargeReceipt D1|TT")]
        [InlineData("ChargeReceipt_Submit", "sp_Validate_ChargeReceipt D1|TT", "sp_submit_ChargeReceipt D1|U1|1|TT")]
        [InlineData("WIPChange_Validate", "sp_Validate_WIPChange D1|TT")]
        [InlineData("WIPChange_Submit", "sp_Validate_WIPChange D1|TT", "sp_submit_WIPChange D1|U1|1|TT")]
        [InlineData("DesignInforSheet_Validate", "sp_validate_DesignInforSheet D1|TT")]
        [InlineData("DesignInforSheet_Submit", "sp_validate_DesignInforSheet D1|TT", "sp_submit_DesignInforSheet D1|U1|1|TT")]
        [InlineData("DISIn_Validate", "sp_validate_DISIn D1|TT")]
        [InlineData("DISIn_Submit", "sp_validate_DISIn D1|TT", "sp_submit_DISIn D1|U1|1|TT")]
        [InlineData("DISOut_Validate", "sp_validate_DISOut D1|TT")]
        [InlineData("DISOut_Submit", "sp_validate_DISOut D1|TT", "sp_submit_DISOut D1|U1|1|TT")]
        [InlineData("MaterialPlanning_Validate", "sp_Validate_MaterialPlanning D1|TT")]
        [InlineData("MaterialPlanning_Submit", "sp_Validate_MaterialPlanning D1|TT", "sp_submit_MaterialPlanning D1|U1|1|TT")]
        [InlineData("MaterialOrder_Validate", "sp_Validate_MaterialOrder D1|TT")]
        [InlineData("MaterialOrder_Submit", "sp_Validate_MaterialOrder D1|TT", "sp_submit_MaterialOrder D1|U1|1|TT")]
        [InlineData("DesignInforSheet_StartDIS", "sp_StartDIS D1|U1|TT")]
        [InlineData("PredeterminedOH_Approved", "sp_Approved D1|U1|TT|1")]
        [InlineData("Recalculate_Ribbon", "sp_Recalculate D1")]
        [InlineData("ReOpenJO_Ribbon", "sp_ReOpenJO D1|U1|1|TT")]
        [InlineData("ApproveJOLeadtime_Ribbon", "sp_ApproveJOLeadtime D1|U1|1|TT")]
        [InlineData("ProductionSubmit_Ribbon", "sp_ProductionSubmit D1|U1|1|TT")]
        [InlineData("Sync_Ribbon", "sp_sync_JobOrder D1|U1|TT|1")]
        [InlineData("BackFlush_Ribbon", "sp_Backflush D1|U1")]
        [InlineData("AutoDR_Ribbon", "sp_AutoDR D1|U1")]
        [InlineData("PISSync_Ribbon", "sp_sync_ProductInfoSheet D1|U1|TT")]
        [InlineData("SyncPortal_Ribbon", "sp_sync_Portal D1|U1|TT")]
        [InlineData("ProdWIPOut_Post", "sp_GLEntryWIPOUTPRD D1|U1|GL|TT|1")]
        [InlineData("ProdFinalWIPOut_Post", "sp_GLEntryFinalWIPOUT D1|U1|GL|TT|1")]
        [InlineData("ProdPriceChange_Post", "sp_GLEntryWIPPriceChange D1|U1|GL|TT|1")]
        [InlineData("ProdChargeReceipt_Post", "sp_GLEntryChargeReceipt D1|U1|GL|TT|1")]
        [InlineData("ProdCuttingWorkSheet_Post", "sp_GLEntryCuttingWorksheet D1|U1|GL|TT|1")]
        [InlineData("DISOut_Post", "sp_GLentryDISOut D1|U1|GL|TT|1")]
        public void EachJobCallsItsProceduresAndReturnsTheirMessages(string method, params string[] calls)
        {
            for (int i = 0; i < calls.Length; i++)
            {
                // "sp_submit_JOAllocation D1|U1|1|TT" splits into the name and "D1|U1|1|TT", and
                // the four '|' parts give the procedure four arguments. This works only because no
                // test value holds a space or '|'.
                string[] call = calls[i].Split(' ');
                Procedure(call[0], call[1].Split('|').Length, i == calls.Length - 1 ? TwoMessages : "SELECT 'checked' AS Msg");
            }

            // Invoke is used without BindingFlags.DoNotWrapExceptions, so an exception thrown by
            // the method reaches the test wrapped in TargetInvocationException.
            string msg = (string)typeof(GProduction).GetMethod(method).Invoke(null, new object[] { gp });

            // Each message row comes back followed by a new line, so the two rows of TwoMessages
            // give "first", NL, "second", NL.
            Assert.Equal("first" + NL + "second" + NL, msg);
            // The arrays are compared element by element. This fails if any expected procedure is
            // missing or out of order, or if an extra one was called.
            Assert.Equal(calls, Calls());
        }

        [Fact]
        public void CheckIssuedReportsOnlyAnUnbalancedWorksheet()
        {
            // ATTACH gives the in-memory database the schema name Production, so the two-part name
            // Production.CWUsedFabric resolves in SQLite.
            server.RunScript("ATTACH ':memory:' AS Production" + NL + "GO" + NL +
                "CREATE TABLE Production.CWUsedFabric (DocNumber TEXT, IssuedQty INT, UsedQty INT, EndCuts INT, OverageShortage INT)" + NL + "GO" + NL +
                "INSERT INTO Production.CWUsedFabric VALUES ('CW1', 6, 4, 1, 1), ('CW1', 4, 3, 1, 0), ('CW2', 10, 7, 2, 0)");

            // CW1 balances row by row: 6 = 4 + 1 + 1 and 4 = 3 + 1 + 0, so the test expects an
            // empty result.
            gp._DocNo = "CW1";
            Assert.Equal("", GProduction.CuttingWorksheet_CheckIssued(gp));
            // CW2 issues 10 against 7 + 2 + 0 = 9, so the one message is expected, including its
            // two spaces before the new line.
            gp._DocNo = "CW2";
            Assert.Equal("Issued Qty not equal to sum of Used Qty, End Cuts and Overage/Shortage  " + NL, GProduction.CuttingWorksheet_CheckIssued(gp));
        }

        [Fact]
        public void MissingFieldsGiveEveryLineAndMakeNoCall()
        {
            // No procedure is loaded: a database call would throw.
            GearsParameter empty = new GearsParameter();
            // A fresh GearsParameter has null strings and factor 0. Validate is expected to list
            // only the document and transaction type, each on its own line. The trailing spaces
            // copy the method's text exactly.
            Assert.Equal("Parameter DocNumber must not be empty!" + NL + "Parameter Transtype must not be empty! " + NL,
                GProduction.JobOrder_Validate(empty));
            // Submit is expected to list all four problems, since factor 0 is neither 1 nor -1.
            Assert.Equal("Parameter Docno must not be empty!" + NL + "Parameter UserID must not be empty!" + NL +
                "Parameter Transtype must not be empty!" + NL + "Parameter Factor must be 1 or -1 " + NL,
                GProduction.JobOrder_Submit(empty));

            gp._Factor = 0;
            Assert.Equal("Parameter Factor must be 1 or -1 " + NL, GProduction.Sync_Ribbon(gp));
            gp._Factor = 1;
            // An empty table name is checked as well as a null one.
            gp._Table = "";
            Assert.Equal("Parameter Table Name must not be empty! " + NL, GProduction.ProdWIPOut_Post(gp));
            // The recorded calls are read only after every method has returned. An empty list
            // confirms that no procedure body ever ran.
            Assert.Empty(Calls());
        }

        [Fact]
        public void OneRowIsNothingToReportAndValidationMessagesBlockTheSubmit()
        {
            Procedure("sp_validate_JobOrder", 2, "SELECT 'only row' AS Msg");
            // A single row from validation is expected to give an empty string, meaning nothing to
            // report.
            Assert.Equal("", GProduction.JobOrder_Validate(gp));

            // The NULL middle row is expected to come back as an empty line between the two
            // messages, giving NL twice in a row.
            Procedure("sp_validate_JobOrder", 2, "SELECT 'No customer' AS Msg UNION ALL SELECT NULL UNION ALL SELECT 'No quantity'");
            Procedure("sp_submit_JOAllocation", 4, TwoMessages);
            Assert.Equal("No customer" + NL + NL + "No quantity" + NL, GProduction.JobOrder_Submit(gp));
            // Only the two validation runs are recorded, from the calls above, so the submit
            // procedure loaded on the previous line never ran.
            Assert.Equal(new[] { "sp_validate_JobOrder D1|TT", "sp_validate_JobOrder D1|TT" }, Calls());
        }

        [Fact]
        public void ModifyJOStepSubmitWithFactorMinusOneSkipsValidation()
        {
            Procedure("sp_validate_ModifyJOStep", 2, TwoMessages);
            Procedure("sp_submit_ModifyJOStep", 4, "SELECT 'done' AS Msg");
            // With factor -1 the test expects the validation procedure to be skipped, even though
            // it would return two messages.
            gp._Factor = -1;

            Assert.Equal("", GProduction.ModifyJOStep_Submit(gp));
            Assert.Equal(new[] { "sp_submit_ModifyJOStep D1|U1|-1|TT" }, Calls());
        }

        [Fact]
        public void QuotesInFieldsReachTheProcedureIntact()
        {
            // The stub unescapes '' inside a quoted argument. So the row can hold O'Neil's and a
            // lone quote unchanged only if the EXECUTE text doubled each quote; otherwise the stub
            // answers a syntax error.
            Procedure("sp_StartDIS", 3, "SELECT 'done' AS Msg");
            gp._DocNo = "O'Neil's";
            gp._UserId = "'";

            Assert.Equal("", GProduction.DesignInforSheet_StartDIS(gp));
            Assert.Equal(new[] { "sp_StartDIS O'Neil's|'|TT" }, Calls());
        }

        [Fact]
        public void GenerateSOStopsOnGenerateMessagesElseSubmitsAndReversesOnceOnFailure()
        {
            // In the first stage generation returns two rows. The test expects these as the
            // result, with no submit call.
            Procedure("sp_GenerateSO", 4, "SELECT 'No price' AS Msg UNION ALL SELECT 'No terms'");
            Assert.Equal("No price" + NL + "No terms" + NL, GProduction.GenerateSO_Ribbon(gp));
            Assert.Equal(new[] { "sp_GenerateSO D1|U1|1|TT" }, Calls());

            server.RunScript("DELETE FROM Calls");
            Procedure("sp_GenerateSO", 4, "SELECT 'generated' AS Msg");
            // With one generated row the submit runs, and the expected call carries SLSORD as its
            // transaction type in place of the parameter's TT.
            Procedure("sp_submit_SalesOrder", 4, "SELECT 'submitted' AS Msg");
            Assert.Equal("", GProduction.GenerateSO_Ribbon(gp));
            Assert.Equal(new[] { "sp_GenerateSO D1|U1|1|TT", "sp_submit_SalesOrder D1|U1|1|SLSORD" }, Calls());

            server.RunScript("DELETE FROM Calls");
            // The sp_GenerateSO body from the previous stage stays loaded. Here the submit returns
            // three rows, and the test expects them back along with a second generate call using
            // factor -1.
            Procedure("sp_submit_SalesOrder", 4, "SELECT 'a' AS Msg UNION ALL SELECT 'b' UNION ALL SELECT 'c'");
            Assert.Equal("a" + NL + "b" + NL + "c" + NL, GProduction.GenerateSO_Ribbon(gp));
            Assert.Equal(new[] { "sp_GenerateSO D1|U1|1|TT", "sp_submit_SalesOrder D1|U1|1|SLSORD", "sp_GenerateSO D1|U1|-1|TT" }, Calls());
        }

        [Fact]
        public void PostCountsAnyRowAndBlankRowsAddNothing()
        {
            Procedure("sp_GLentryDISOut", 5, "SELECT 'Posted' AS Msg");
            // Unlike validation, a single row from a post is expected to be reported.
            Assert.Equal("Posted" + NL, GProduction.DISOut_Post(gp));

            // Empty and NULL rows are expected to add nothing, so of four rows only Unbalanced
            // comes back.
            Procedure("sp_GLentryDISOut", 5, "SELECT '' AS Msg UNION ALL SELECT NULL UNION ALL SELECT 'Unbalanced' UNION ALL SELECT ''");
            Assert.Equal("Unbalanced" + NL, GProduction.DISOut_Post(gp));

            // When every row is blank or NULL, the result is expected to be empty.
            Procedure("sp_GLentryDISOut", 5, "SELECT NULL AS Msg UNION ALL SELECT ''");
            Assert.Equal("", GProduction.DISOut_Post(gp));
        }

        [Fact]
        public void AProcedureTheDatabaseLacksSurfacesAsSqlException()
        {
            // No procedure is loaded, so the stub raises its error text as an ERROR token. The
            // direct call, not through reflection, lets the SqlException reach Assert.Throws
            // unwrapped.
            SqlException e = Assert.Throws<SqlException>(() => GProduction.WIPIN_Validate(gp));
            Assert.Equal("Could not find stored procedure 'sp_Validate_ProdWIPIN'.", e.Message);
        }
    }
}
