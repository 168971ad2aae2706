/*
 * Wraps SQL Server stored procedures for production documents in static methods. Each method takes
 * a GearsParameter and returns a newline-separated message string, which is empty when nothing is
 * reported. Most document types come as a pair: a _Validate method requires DocNo and TransType
 * and runs an sp_validate procedure, and a _Submit method also requires UserId and a nonzero
 * Factor, calls the matching _Validate, and runs its sp_submit procedure only when that returned
 * nothing. Ribbon and GL-entry methods do the same field checks and then call one procedure
 * directly. Each query is built as text, with SqlText quoting string values, and sent to
 * gp._Connection through Gears.RetriveData2, or RetriveData3 in one method.
 */
using System;
using System.Linq;
using GearsLibrary;
using GearsParameter = GearsLibrary.Gears.GearsParameter;
using System.Data;

namespace GearsProduction
{
    /// <summary>
    /// All members are static, so callers use the class without an instance. The only shared state
    /// is the two public static fields, and the procedure wrappers read neither of them.
    /// </summary>
    public class GProduction
    {
        public static bool Version20150821_1131AM = false;

        /// <summary>
        /// Nothing in this class assigns it, so it stays null until a caller sets it.
        /// ConnectionString() hands it back unchanged.
        /// </summary>
        public static string _connectionString;

        /// <summary>
        /// Returns whatever _connectionString holds at the moment of the call, or null if it was
        /// never set. The wrappers below do not go through it; each one sends its query to
        /// gp._Connection.
        /// </summary>
        public static string ConnectionString()
        {
            return _connectionString;
        }

        /// <summary>
        /// Prepares a value for use inside a single-quoted T-SQL literal by doubling each
        /// apostrophe. For example, a'b becomes a''b, so the closing quote the caller appends still
        /// ends the literal. Null comes back as null, and because C# concatenation treats null as
        /// empty, a null field ends up as '' in the query text.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region JOB ORDER
            /// <summary>
            /// Checks a job order. DocNo and TransType must both be non-empty; then
            /// sp_validate_JobOrder runs with those two values, document number first. An empty
            /// return means the document passed. Otherwise the return holds one line per field
            /// error or per message row. JobOrder_Submit and Alloc_Submit both depend on this
            /// empty-means-pass rule.
            /// </summary>
            public static string JobOrder_Validate(GearsParameter gp)
            {
              
                string query;
                string msg = "";

                // Both field checks run before anything returns. A caller missing both values
                // therefore gets two lines back from one call, not just the first problem.
                if (string.IsNullOrEmpty(gp._DocNo))
                {
                    msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
                } 

                if (string.IsNullOrEmpty(gp._TransType))
                {
                    msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
                }

                // Stops before any database call when a field is missing, so the procedure is
                // never run with an empty document number or transaction type.
                if (!string.IsNullOrEmpty(msg))
                {
                    return msg;
                }
               
                if (string.IsNullOrEmpty(msg))
                {
                    // Each value is wrapped in quotes after SqlText has doubled any apostrophe.
                    // For DocNo X1 and TransType T1 the text sent is EXECUTE sp_validate_JobOrder
                    // 'X1','T1'.
                    query = "EXECUTE sp_validate_JobOrder " + "'" +
                       SqlText(gp._DocNo) + "'" + "," + "'" +
                       SqlText(gp._TransType) + "'" + "";

                    DataTable dt = Gears.RetriveData2(query, gp._Connection);
                    // Messages are collected only when the result has more than one row. In that
                    // case every row's Msg column is appended, each followed by a newline. With
                    // zero rows or one row the method returns an empty string, which callers treat
                    // as passing.
                    if (dt.Rows.Count > 1)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;                          
                        }
                    }
                }
               

                return msg;
            }

            /// <summary>
            /// Submits a job order in three stages: field checks, then JobOrder_Validate, then
            /// sp_submit_JOAllocation with DocNo, UserId, Factor and TransType in that order. As
            /// soon as one stage produces a non-empty string, that string is returned and the later
            /// stages are skipped.
            /// </summary>
            public static string JobOrder_Submit(GearsParameter gp)
            {
                string query;
                string msg = "";

                if (string.IsNullOrEmpty(gp._DocNo))
                {
                    msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
                }
                if (string.IsNullOrEmpty(gp._UserId))
                {
                    msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
                }
                if (string.IsNullOrEmpty(gp._TransType))
                {
                    msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
                }

                // Only zero is rejected here. Any other Factor value is written into the call as
                // it stands, so the text of the message is the only place where 1 and -1 are
                // named.
                if (gp._Factor == 0)
                {
                    msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
                }

                if (!string.IsNullOrEmpty(msg))
                {
                    return msg;
                }

                if (string.IsNullOrEmpty(msg))
                {
                    // Sends the same document and type through the validate procedure. A non-empty
                    // result keeps the submit below from running, and that result becomes the
                    // return value.
                    msg = JobOrder_Validate(gp);
                }

                if (string.IsNullOrEmpty(msg))
                {
                    // Factor is numeric and bypasses SqlText, but it is still placed between
                    // quotes like the string arguments. With Factor -1 the third argument reads
                    // '-1'.
                    query = "EXECUTE sp_submit_JOAllocation " + "'" +
                        SqlText(gp._DocNo) + "'" + "," + "'" +
                        SqlText(gp._UserId) + "'" + "," + "'" +
                        gp._Factor + "'" + "," + "'" +
                        SqlText(gp._TransType) + "'" + "";

                    DataTable dt = Gears.RetriveData2(query, gp._Connection);
                    // The same more-than-one-row rule as in the validate step applies. A submit
                    // that returns a single row adds nothing, so the method returns empty.
                    if (dt.Rows.Count > 1)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                        }
                    }
                }

                return msg;
            }

        #endregion

        #region JOB ORDER MODIFY STEP

            /// <summary>
            /// Validates a job order step change. The DocNo and TransType checks run first, then
            /// sp_validate_ModifyJOStep receives those two values. Returns empty when there is
            /// nothing to report.
            /// </summary>
            public static string ModifyJOStep_Validate(GearsParameter gp)
            {

                string query;
                string msg = "";

                if (string.IsNullOrEmpty(gp._DocNo))
                {
                    msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
                } 

                if (string.IsNullOrEmpty(gp._TransType))
                {
                    msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
                }

                if (!string.IsNullOrEmpty(msg))
                {
                    return msg;
                }
               
                if (string.IsNullOrEmpty(msg))
                {
                    // The argument order is document number, then transaction type, matching every
                    // other sp_validate call in this class.
                    query = "EXECUTE sp_validate_ModifyJOStep " + "'" +
                       SqlText(gp._DocNo) + "'" + "," + "'" +
                       SqlText(gp._TransType) + "'" + "";

                    DataTable dt = Gears.RetriveData2(query, gp._Connection);
                    // Msg text is gathered only when two or more rows come back. One row or none
                    // leaves the result empty.
                    if (dt.Rows.Count > 1)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;                          
                        }
                    }
                }
               

                return msg;
            }

            /// <summary>
            /// Submits a job order step change through sp_submit_ModifyJOStep after the usual field
            /// checks. It differs from the other submit wrappers in when it calls the validate
            /// step.
            /// </summary>
            public static string ModifyJOStep_Submit(GearsParameter gp)
            {
                string query;
                string msg = "";

                if (string.IsNullOrEmpty(gp._DocNo))
                {
                    msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
                }
                if (string.IsNullOrEmpty(gp._UserId))
                {
                    msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
                }
                if (string.IsNullOrEmpty(gp._TransType))
                {
                    msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
                }

                if (gp._Factor == 0)
                {
                    msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
                }

                if (!string.IsNullOrEmpty(msg))
                {
                    return msg;
                }

                // When Factor is -1, validation is skipped and the call goes straight to
                // sp_submit_ModifyJOStep. Any other nonzero Factor, such as 1, must first get an
                // empty result from ModifyJOStep_Validate.
                if (string.IsNullOrEmpty(msg) && gp._Factor!= -1)
                {
                    msg = ModifyJOStep_Validate(gp);
                }

                // This is reached either with an empty validate result or, for Factor -1, with msg
                // still empty from the field checks. In both cases the submit procedure runs.
                if (string.IsNullOrEmpty(msg))
                {
                    query = "EXECUTE sp_submit_ModifyJOStep " + "'" +
                        SqlText(gp._DocNo) + "'" + "," + "'" +
                        SqlText(gp._UserId) + "'" + "," + "'" +
                        gp._Factor + "'" + "," + "'" +
                        SqlText(gp._TransType) + "'" + "";

                    DataTable dt = Gears.RetriveData2(query, gp._Connection);
                    if (dt.Rows.Count > 1)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                        }
                    }
                }

                return msg;
            }

        #endregion

        #region JOB ORDER MODIFY DUE DATE

        /// <summary>
        /// Validates a job order due date change with sp_validate_ChangeJODueDate. The two field
        /// checks run first and stop the call if DocNo or TransType is empty.
        /// </summary>
        public static string ChangeJODueDate_Validate(GearsParameter gp)
        {

            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_validate_ChangeJODueDate " + "'" +
                   SqlText(gp._DocNo) + "'" + "," + "'" +
                   SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                // A single returned row is not read, so the method reports nothing for it. From
                // two rows upward, every Msg value becomes its own line.
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }


            return msg;
        }

        /// <summary>
        /// Submits a due date change. The four field checks run, then ChangeJODueDate_Validate,
        /// then sp_submit_ChangeJODueDate. A non-empty string from any stage ends the method with
        /// that string.
        /// </summary>
        public static string ChangeJODueDate_Submit(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                // Any validation message stops the submit. The caller sees the validate output
                // exactly as ChangeJODueDate_Validate built it.
                msg = ChangeJODueDate_Validate(gp);
            }

            if (string.IsNullOrEmpty(msg))
            {
                // The argument order is DocNo, UserId, Factor, TransType, all quoted. For X1, U1,
                // 1, T1 the call reads EXECUTE sp_submit_ChangeJODueDate 'X1','U1','1','T1'.
                query = "EXECUTE sp_submit_ChangeJODueDate " + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        #endregion

        #region WORK ORDER AMENDMENT
        /// <summary>
        /// Validates a work order amendment. It returns field errors at once, otherwise it returns
        /// the Msg rows from sp_validate_WorkOrderAmendment when more than one row comes back.
        /// </summary>
        public static string WorkOrderAmendment_Validate(GearsParameter gp)
        {

            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                // DocNo and TransType pass through SqlText before being quoted, so an apostrophe
                // in either value is doubled rather than ending the literal early.
                query = "EXECUTE sp_validate_WorkOrderAmendment " + "'" +
                   SqlText(gp._DocNo) + "'" + "," + "'" +
                   SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;                     
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Submits a work order amendment. It checks DocNo, UserId, TransType and Factor, runs
        /// WorkOrderAmendment_Validate, and only on an empty result calls
        /// sp_submit_WorkOrderAmendment.
        /// </summary>
        public static string WorkOrderAmendment_Submit(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                // The validate step repeats the DocNo and TransType checks, but those already
                // passed above, so in practice its output comes from the procedure.
                msg = WorkOrderAmendment_Validate(gp);
            }

            if (string.IsNullOrEmpty(msg))
            {
                // The submit procedure receives the user id and factor in addition to the two
                // values the validate procedure saw.
                query = "EXECUTE sp_submit_WorkOrderAmendment " + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;                                              
                    }
                }
            }

            return msg;
        }

        #endregion

        #region BOM

        /// <summary>
        /// Validates a BOM revision through sp_validate_BOMRevision. Missing DocNo or TransType
        /// returns the field messages without touching the database.
        /// </summary>
        public static string BOMRevision_Validate(GearsParameter gp)
        {

            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_validate_BOMRevision " + "'" +
                   SqlText(gp._DocNo) + "'" + "," + "'" +
                   SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                // The same rule as elsewhere applies: more than one row means every row's Msg
                // value is returned; fewer rows mean an empty result.
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;                     
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Submits a BOM revision. Field checks, then BOMRevision_Validate, then
        /// sp_submit_BOMRevision, with each stage running only when every earlier one produced
        /// nothing.
        /// </summary>
        public static string BOMRevision_Submit(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                // An empty return from BOMRevision_Validate is the only path to the submit
                // procedure.
                msg = BOMRevision_Validate(gp);
            }

            if (string.IsNullOrEmpty(msg))
            {
                // Builds the submit call with four quoted arguments: document, user, factor,
                // transaction type.
                query = "EXECUTE sp_submit_BOMRevision " + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }
        #endregion

        #region ProductInforSeheet
        /// <summary>
        /// Validates a product info sheet with sp_validate_ProductInfoSheet after checking that
        /// DocNo and TransType are set.
        /// </summary>
        public static string ProductInfoSheet_Validate(GearsParameter gp)
        {      

            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                // The procedure receives the document number and transaction type only; user and
                // factor are not part of validation.
                query = "EXECUTE sp_validate_ProductInfoSheet " + "'" +
                   SqlText(gp._DocNo) + "'" + "," + "'" +
                   SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Submits a product info sheet through sp_submit_ProductInfoSheet, gated first by the
        /// field checks and then by an empty result from ProductInfoSheet_Validate.
        /// </summary>
        public static string ProductInfoSheet_Submit(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                msg = ProductInfoSheet_Validate(gp);
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_submit_ProductInfoSheet " + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                // Submit results follow the same rule as validation: Msg lines are returned only
                // when two or more rows come back.
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;                        
                    }
                }
            }

            return msg;
        }

        #endregion

        #region PRE-PRODUCTION OUT

        /// <summary>
        /// Validates a pre-production out document through sp_validate_PreProductionOut. It follows
        /// the same two-check, one-procedure pattern as the other validators.
        /// </summary>
        public static string PreProductionOut_Validate(GearsParameter gp)
        {

            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_validate_PreProductionOut " + "'" +
                   SqlText(gp._DocNo) + "'" + "," + "'" +
                   SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Submits a pre-production out document. The four field checks and
        /// PreProductionOut_Validate must all yield nothing before sp_submit_PreProductionOut runs.
        /// </summary>
        public static string PreProductionOut_Submit(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                msg = PreProductionOut_Validate(gp);
            }

            if (string.IsNullOrEmpty(msg))
            {
                // For Factor 1, DocNo X1, UserId U1 and TransType T1, the text is EXECUTE
                // sp_submit_PreProductionOut 'X1','U1','1','T1'.
                query = "EXECUTE sp_submit_PreProductionOut " + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }
        #endregion

        #region InitialWIPIN
        /// <summary>
        /// Validates an initial WIP-in document with sp_validate_InitialWIPIN, reporting empty
        /// fields first and procedure messages otherwise.
        /// </summary>
        public static string InitialWIPIn_Validate(GearsParameter gp)
        {

            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_validate_InitialWIPIN " + "'" +
                   SqlText(gp._DocNo) + "'" + "," + "'" +
                   SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Submits an initial WIP-in document through sp_submit_InitialWIPIn. It runs only after
        /// the field checks and InitialWIPIn_Validate have both returned empty.
        /// </summary>
        public static string InitialWIPIn_Submit(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                msg = InitialWIPIn_Validate(gp);
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_submit_InitialWIPIn " + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }
        #endregion

        #region CuttingWorksheet
        /// <summary>
        /// Validates a cutting worksheet through sp_validate_CuttingWorksheet. This method does not
        /// compare fabric quantities; CuttingWorksheet_CheckIssued does that separately.
        /// </summary>
        public static string CuttingWorksheet_Validate(GearsParameter gp)
        {

            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_validate_CuttingWorksheet " + "'" +
                   SqlText(gp._DocNo) + "'" + "," + "'" +
                   SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Submits a cutting worksheet. Field checks, then CuttingWorksheet_Validate, then
        /// sp_submit_CuttingWorksheet, with an early return at the first non-empty message.
        /// </summary>
        public static string CuttingWorksheet_Submit(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                msg = CuttingWorksheet_Validate(gp);
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_submit_CuttingWorksheet " + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }
        #endregion

        #region WIP-IN
        /// <summary>
        /// Validates a WIP-in document by calling sp_Validate_ProdWIPIN, once DocNo and TransType
        /// are present.
        /// </summary>
        public static string WIPIN_Validate(GearsParameter gp)
        {

            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_Validate_ProdWIPIN " + "'" +
                   SqlText(gp._DocNo) + "'" + "," + "'" +
                   SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Submits a WIP-in document through sp_submit_ProdWIPIN after the field checks and an
        /// empty result from WIPIN_Validate.
        /// </summary>
        public static string WIPIN_Submit(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                msg = WIPIN_Validate(gp);
            }

            if (string.IsNullOrEmpty(msg))
            {
                // The submit call takes four quoted arguments in the order document, user, factor,
                // transaction type, the same order as the other sp_submit calls.
                query = "EXECUTE sp_submit_ProdWIPIN " + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }
        #endregion

        #region WIP-OUT
        /// <summary>
        /// Validates a WIP-out document by calling sp_Validate_ProdWIPOUT, once DocNo and TransType
        /// are present.
        /// </summary>
        public static string WIPOUT_Validate(GearsParameter gp)
        {

            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_Validate_ProdWIPOUT " + "'" +
                   SqlText(gp._DocNo) + "'" + "," + "'" +
                   SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Submits a WIP-out document through sp_submit_ProdWIPOUT after the field checks and an
        /// empty result from WIPOUT_Validate. Ledger entries for WIP-out are posted separately by
        /// ProdWIPOut_Post.
        /// </summary>
        public static string WIPOUT_Submit(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                msg = WIPOUT_Validate(gp);
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_submit_ProdWIPOUT " + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }
        #endregion

        #region FINAL WIP-OUT
        /// <summary>
        /// Validates a final WIP-out document with sp_Validate_FinalWIPOut after checking DocNo and
        /// TransType.
        /// </summary>
        public static string FinalWIPOut_Validate(GearsParameter gp)
        {

            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_Validate_FinalWIPOut " + "'" +
                   SqlText(gp._DocNo) + "'" + "," + "'" +
                   SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Submits a final WIP-out document through sp_submit_FinalWIPOut, gated by the field
        /// checks and FinalWIPOut_Validate. ProdFinalWIPOut_Post posts its ledger entries
        /// separately.
        /// </summary>
        public static string FinalWIPOut_Submit(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                msg = FinalWIPOut_Validate(gp);
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_submit_FinalWIPOut " + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }


        #endregion

        #region CHARGE RECEIPT
        /// <summary>
        /// Validates a charge receipt through sp_Validate_ChargeReceipt, with DocNo and TransType
        /// as the only arguments.
        /// </summary>
        public static string ChargeReceipt_Validate(GearsParameter gp)
        {

            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_Validate_ChargeReceipt" + "'" +
                   SqlText(gp._DocNo) + "'" + "," + "'" +
                   SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Submits a charge receipt. The four field checks and ChargeReceipt_Validate must return
        /// nothing before sp_submit_ChargeReceipt runs.
        /// </summary>
        public static string ChargeReceipt_Submit(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                msg = ChargeReceipt_Validate(gp);
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_submit_ChargeReceipt" + "'" +
                     SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }


        #endregion

        #region Alloc 

        /// <summary>
        /// Sends the same procedure, sp_submit_JOAllocation, with the same argument order as
        /// JobOrder_Submit, and validates through JobOrder_Validate as well. The two methods
        /// therefore differ only in their text, not in what reaches the database.
        /// </summary>
        public static string Alloc_Submit(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                // No allocation-specific validator is called; the job order validator decides
                // whether the allocation submit runs.
                msg = JobOrder_Validate(gp);
            }

            if (string.IsNullOrEmpty(msg))
            {
                // The arguments are DocNo, UserId, Factor, TransType, each quoted. Only the
                // procedure result's Msg column is read, and only when more than one row returns.
                query = "EXECUTE sp_submit_JOAllocation" + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        #endregion

        #region WIP-Change

        /// <summary>
        /// Validates a WIP change through sp_Validate_WIPChange once DocNo and TransType are
        /// present.
        /// </summary>
        public static string WIPChange_Validate(GearsParameter gp)
        {

            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_Validate_WIPChange" + "'" +
                   SqlText(gp._DocNo) + "'" + "," + "'" +
                   SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Submits a WIP change through sp_submit_WIPChange after the field checks and an empty
        /// result from WIPChange_Validate.
        /// </summary>
        public static string WIPChange_Submit(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                msg = WIPChange_Validate(gp);
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_submit_WIPChange" + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        #endregion

        #region DIS
        /// <summary>
        /// Validates a design info sheet with sp_validate_DesignInforSheet after checking DocNo and
        /// TransType.
        /// </summary>
        public static string DesignInforSheet_Validate(GearsParameter gp)
        {

            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_validate_DesignInforSheet" + "'" +
                   SqlText(gp._DocNo) + "'" + "," + "'" +
                   SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Submits a design info sheet. Field checks, then DesignInforSheet_Validate, then
        /// sp_submit_DesignInforSheet; the first non-empty stage ends the method.
        /// </summary>
        public static string DesignInforSheet_Submit(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                msg = DesignInforSheet_Validate(gp);
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_submit_DesignInforSheet " + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Calls sp_StartDIS for a design info sheet without going through
        /// DesignInforSheet_Validate. It checks DocNo, UserId and TransType, but not Factor.
        /// </summary>
        public static string DesignInforSheet_StartDIS(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            // Three field checks feed this return. Factor plays no part, so a Factor of zero does
            // not stop the call.
            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                // The procedure gets three quoted arguments, document, user and transaction type,
                // and no factor.
                query = "EXECUTE sp_StartDIS " + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }
        #endregion

        #region DISIN
        /// <summary>
        /// Validates a DIS-in document through sp_validate_DISIn, with the same field checks and
        /// row rule as the other validators.
        /// </summary>
        public static string DISIn_Validate(GearsParameter gp)
        {

            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_validate_DISIn" + "'" +
                   SqlText(gp._DocNo) + "'" + "," + "'" +
                   SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Submits a DIS-in document through sp_submit_DISIn, gated by the four field checks and an
        /// empty result from DISIn_Validate.
        /// </summary>
        public static string DISIn_Submit(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                msg = DISIn_Validate(gp);
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_submit_DISIn" + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }
        #endregion

        #region DISOut
        /// <summary>
        /// Validates a DIS-out document through sp_validate_DISOut after checking DocNo and
        /// TransType.
        /// </summary>
        public static string DISOut_Validate(GearsParameter gp)
        {

            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_validate_DISOut" + "'" +
                   SqlText(gp._DocNo) + "'" + "," + "'" +
                   SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Submits a DIS-out document through sp_submit_DISOut after the field checks and
        /// DISOut_Validate. Its ledger posting is done separately by DISOut_Post.
        /// </summary>
        public static string DISOut_Submit(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                msg = DISOut_Validate(gp);
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_submit_DISOut" + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }
        #endregion

        #region MaterialPlanning
        /// <summary>
        /// Validates material planning through sp_Validate_MaterialPlanning, returning field errors
        /// or the procedure's Msg rows.
        /// </summary>
        public static string MaterialPlanning_Validate(GearsParameter gp)
        {

            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_Validate_MaterialPlanning" + "'" +
                   SqlText(gp._DocNo) + "'" + "," + "'" +
                   SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Submits material planning through sp_submit_MaterialPlanning, only after the field
        /// checks and MaterialPlanning_Validate have returned empty.
        /// </summary>
        public static string MaterialPlanning_Submit(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                msg = MaterialPlanning_Validate(gp);
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_submit_MaterialPlanning" + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }
        #endregion

        #region AthorizationPanel

        #region PredeterminedOHApprover
        /// <summary>
        /// Runs sp_Approved for a document after the four field checks. There is no validate step;
        /// the procedure's own Msg rows are the only feedback beyond the field checks.
        /// </summary>
        public static string PredeterminedOH_Approved(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                // Argument order differs from the submit wrappers: document, user, transaction
                // type, then factor last, all quoted. For X1, U1, T1, 1 the call is EXECUTE
                // sp_Approved'X1','U1','T1','1'.
                query = "EXECUTE sp_Approved" + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "," + "'" +
                    gp._Factor + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        #endregion

        #endregion

        #region RIBBON STORED PROCEDURE
        /// <summary>
        /// Requires DocNo, UserId, TransType and a nonzero Factor, but sp_Recalculate receives only
        /// the document number. The other three values only decide whether the call is made.
        /// </summary>
        public static string Recalculate_Ribbon(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                // The only argument is the quoted document number, giving EXECUTE sp_Recalculate
                // 'X1' for DocNo X1.
                query = "EXECUTE sp_Recalculate '" +
                    SqlText(gp._DocNo) +
                     "'";


                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }

            }

            return msg;
        }

        /// <summary>
        /// Runs up to three procedures in sequence: sp_GenerateSO with the caller's Factor, then
        /// sp_submit_SalesOrder, then sp_GenerateSO again with -1 if the submit reported messages.
        /// Each later call depends on the row count of the one before it.
        /// </summary>
        public static string GenerateSO_Ribbon(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }
            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                // The first generate call passes DocNo, UserId, Factor and TransType in that
                // order, each quoted.
                query = "EXECUTE sp_GenerateSO'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) +
                     "'";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);


                // Two or more rows from the generate call become the returned messages, and the
                // sales order submit is not attempted. With zero rows or one row the method moves
                // on to the submit.
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
                else
                {
                    // The submit call uses fixed arguments for factor and transaction type, '1'
                    // and 'SLSORD'. Only DocNo and UserId come from the caller, whatever
                    // gp._Factor and gp._TransType hold.
                    query = "EXECUTE sp_submit_SalesOrder '" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + ",'1','SLSORD'" +
                    "";

                    DataTable dt2 = Gears.RetriveData2(query, gp._Connection);

                    if (dt2.Rows.Count > 1)
                    {
                        // When the submit returns messages, sp_GenerateSO runs once more with
                        // factor -1 to reverse the generated order, once whatever the number of
                        // message rows. Only the submit rows' Msg text is added to the result.
                        query = "EXECUTE sp_GenerateSO'" +
                        SqlText(gp._DocNo) + "'" + "," + "'" +
                        SqlText(gp._UserId) + "'" + ",'-1','" +
                        SqlText(gp._TransType) +
                         "'";

                        Gears.RetriveData2(query, gp._Connection);
                        foreach (DataRow dr in dt2.Rows)
                        {
                            msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                        }

                    }

                }
            }
           

            // Trace: the generate call returns one row, the submit returns three rows, so generate
            // runs again with -1 and the three Msg lines are returned. If the submit returns one
            // row or none, the result is empty.
            return msg;
        }

        /// <summary>
        /// Calls sp_ReOpenJO after the four field checks. The procedure's Msg rows are returned
        /// when there are more than one; otherwise the result is empty.
        /// </summary>
        public static string ReOpenJO_Ribbon(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }
            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                // The argument order is document, user, factor, transaction type, with every value
                // quoted. There is no space before the first quote; the opening apostrophe
                // directly follows the procedure name.
                query = "EXECUTE sp_ReOpenJO'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) +
                     "'";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }

            }

            return msg;
        }

        /// <summary>
        /// Calls sp_ApproveJOLeadtime with the same four arguments and the same reading of the
        /// result as ReOpenJO_Ribbon.
        /// </summary>
        public static string ApproveJOLeadtime_Ribbon(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }
            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_ApproveJOLeadtime'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) +
                     "'";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }

            }

            return msg;
        }

        /// <summary>
        /// Calls sp_ProductionSubmit after the four field checks and returns its Msg rows when more
        /// than one comes back.
        /// </summary>
        public static string ProductionSubmit_Ribbon(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }
            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_ProductionSubmit'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) +
                     "'";

                // This call goes through Gears.RetriveData3, while every other method here uses
                // RetriveData2. The result is still read by its Msg column under the same
                // more-than-one-row rule.
                DataTable dt = Gears.RetriveData3(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }

            }

            return msg;
        }

        /// <summary>
        /// Calls sp_sync_JobOrder for a job order after the four field checks.
        /// </summary>
        public static string Sync_Ribbon(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }
            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                // Factor comes last here, after transaction type, unlike the sp_submit calls where
                // it sits third. All four values are quoted.
                query = "EXECUTE sp_sync_JobOrder '" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "," + "'" +
                    gp._Factor +
                     "'";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }

            }

            return msg;
        }

        /// <summary>
        /// Checks the fabric balance of a cutting worksheet directly against the
        /// Production.CWUsedFabric table instead of through a procedure. It returns one fixed
        /// message when the quantities do not balance, or empty when they do.
        /// </summary>
        public static string CuttingWorksheet_CheckIssued(GearsParameter gp)
        {
            string query;
            string msg = "";

            // msg is still empty at this point, so the query always runs. No field is checked
            // first, and a null DocNo becomes DocNumber = '' in the text.
            if (string.IsNullOrEmpty(msg))
            {
                // Groups the document's rows and keeps the group only when total IssuedQty differs
                // from UsedQty + EndCuts + OverageShortage. Example: issued 100 against used 90,
                // end cuts 6 and overage 3 gives 99, so a row returns; with overage 4 the totals
                // match and nothing returns. If any of the three right-hand SUMs is NULL, the
                // addition is NULL and the group is not returned.
                query = "Select SUM(IssuedQty),SUM(UsedQty),SUM(EndCuts),SUM(OverageShortage) from Production.CWUsedFabric where DocNumber ='" + SqlText(gp._DocNo) + "' group by DocNumber  having  SUM(IssuedQty) !=  (SUM(UsedQty)+SUM(EndCuts)+SUM(OverageShortage)) ";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                // Because the query groups by one document number, at most one row comes back. Any
                // row at all means a mismatch, and the message is assigned rather than appended.
                if (dt.Rows.Count > 0)
                {
                    msg = "Issued Qty not equal to sum of Used Qty, End Cuts and Overage/Shortage  " + System.Environment.NewLine;

                }
            }

            return msg;
        }


        /// <summary>
        /// Calls sp_Backflush after the four field checks. Only DocNo and UserId are sent;
        /// TransType and Factor only have to pass the checks.
        /// </summary>
        public static string BackFlush_Ribbon(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }
            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                // Two quoted arguments, document then user. For X1 and U1 the call is EXECUTE
                // sp_Backflush 'X1','U1'.
                query = "EXECUTE sp_Backflush '" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) +
                     "'";


                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }

            }

            return msg;
        }

        /// <summary>
        /// Calls sp_AutoDR after the four field checks, sending only DocNo and UserId. Msg rows are
        /// returned when more than one comes back.
        /// </summary>
        public static string AutoDR_Ribbon(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }
            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_AutoDR '" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) +
                     "'";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }

            }

            return msg;
        }

        /// <summary>
        /// Calls sp_sync_ProductInfoSheet after the four field checks. Factor is checked but not
        /// passed on.
        /// </summary>
        public static string PISSync_Ribbon(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }
            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                // Three quoted arguments in the order document, user, transaction type.
                query = "EXECUTE sp_sync_ProductInfoSheet '" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    SqlText(gp._TransType) +
                     "'";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }

            }

            return msg;
        }


        #endregion

        #region GLENTRY STORED PROCEDURE

        /// <summary>
        /// Posts ledger entries for a WIP-out document through sp_GLEntryWIPOUTPRD. Besides the
        /// usual four fields it requires a table name. The result is read by the first column of
        /// each row, and a single row counts.
        /// </summary>
        public static string ProdWIPOut_Post(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }
            // The table name is a fifth required value. Its message joins the others, so every
            // missing field is listed together before the early return.
            if (string.IsNullOrEmpty(gp._Table))
            {
                msg = msg + "Parameter Table Name must not be empty! " + System.Environment.NewLine;
            }


            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                // DocNo, UserId, Table and TransType are quoted and passed through SqlText. Factor
                // is appended last without quotes, so with Factor -1 the call ends ,'T1',-1.
                query = "EXECUTE sp_GLEntryWIPOUTPRD '" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    SqlText(gp._Table) + "'" + ",'" +
                    SqlText(gp._TransType) + "'" + "," +
                    gp._Factor;

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                // Unlike the sp_validate and sp_submit wrappers, one row is enough here. The first
                // column is read by position, not by a Msg column name.
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // An empty or DBNull first column adds nothing, so blank rows alone
                        // leave the result empty.
                        msg = msg + (string.IsNullOrEmpty(dr[0].ToString()) ? "" : dr[0].ToString() + System.Environment.NewLine);
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Posts ledger entries for a final WIP-out document through sp_GLEntryFinalWIPOUT. The
        /// checks, argument order and result reading match ProdWIPOut_Post.
        /// </summary>
        public static string ProdFinalWIPOut_Post(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._Table))
            {
                msg = msg + "Parameter Table Name must not be empty! " + System.Environment.NewLine;
            }


            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_GLEntryFinalWIPOUT '" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    SqlText(gp._Table) + "'" + ",'" +
                    SqlText(gp._TransType) + "'" + "," +
                    gp._Factor;

                // Every returned row is read by its first column. Empty or null values are
                // skipped, so a result made only of blank rows leaves the method returning empty.
                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + (string.IsNullOrEmpty(dr[0].ToString()) ? "" : dr[0].ToString() + System.Environment.NewLine);
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Posts ledger entries for a WIP price change through sp_GLEntryWIPPriceChange. It
        /// requires the four usual fields plus a table name.
        /// </summary>
        public static string ProdPriceChange_Post(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._Table))
            {
                msg = msg + "Parameter Table Name must not be empty! " + System.Environment.NewLine;
            }


            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                // Argument order: document, user, table, transaction type, then the unquoted
                // factor.
                query = "EXECUTE sp_GLEntryWIPPriceChange '" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    SqlText(gp._Table) + "'" + ",'" +
                    SqlText(gp._TransType) + "'" + "," +
                    gp._Factor;

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + (string.IsNullOrEmpty(dr[0].ToString()) ? "" : dr[0].ToString() + System.Environment.NewLine);
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Posts ledger entries for a charge receipt through sp_GLEntryChargeReceipt. Like the
        /// other posting methods it takes the table name from gp._Table.
        /// </summary>
        public static string ProdChargeReceipt_Post(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._Table))
            {
                msg = msg + "Parameter Table Name must not be empty! " + System.Environment.NewLine;
            }


            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_GLEntryChargeReceipt '" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    SqlText(gp._Table) + "'" + ",'" +
                    SqlText(gp._TransType) + "'" + "," +
                    gp._Factor;

                // At least one row is enough to read results. Each non-blank first-column value
                // becomes one line of the returned text.
                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + (string.IsNullOrEmpty(dr[0].ToString()) ? "" : dr[0].ToString() + System.Environment.NewLine);
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Posts ledger entries for a cutting worksheet through sp_GLEntryCuttingWorksheet. A
        /// missing table name is reported alongside any other missing field.
        /// </summary>
        public static string ProdCuttingWorkSheet_Post(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._Table))
            {
                msg = msg + "Parameter Table Name must not be empty! " + System.Environment.NewLine;
            }


            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                // Same five-argument layout as the other GL posting calls: four quoted strings,
                // then the factor as a bare number.
                query = "EXECUTE sp_GLEntryCuttingWorksheet '" +
                     SqlText(gp._DocNo) + "'" + "," + "'" +
                     SqlText(gp._UserId) + "'" + "," + "'" +
                     SqlText(gp._Table) + "'" + ",'" +
                     SqlText(gp._TransType) + "'" + "," +
                     gp._Factor;

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + (string.IsNullOrEmpty(dr[0].ToString()) ? "" : dr[0].ToString() + System.Environment.NewLine);
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Posts ledger entries for a DIS-out through sp_GLentryDISOut. Every returned row with a
        /// non-blank first column becomes a line; blank rows add nothing.
        /// </summary>
        public static string DISOut_Post(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._Table))
            {
                msg = msg + "Parameter Table Name must not be empty! " + System.Environment.NewLine;
            }


            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                // The argument order is document, user, table, transaction type, factor. The
                // factor is the only argument left unquoted.
                query = "EXECUTE sp_GLentryDISOut '" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    SqlText(gp._Table) + "'" + ",'" +
                    SqlText(gp._TransType) + "'" + "," +
                    gp._Factor;

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + (string.IsNullOrEmpty(dr[0].ToString()) ? "" : dr[0].ToString() + System.Environment.NewLine);
                    }
                }
            }

            return msg;
        }
        #endregion

        #region MaterialOrder
        /// <summary>
        /// Validates a material order through sp_Validate_MaterialOrder after checking DocNo and
        /// TransType.
        /// </summary>
        public static string MaterialOrder_Validate(GearsParameter gp)
        {

            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_Validate_MaterialOrder " + "'" +
                   SqlText(gp._DocNo) + "'" + "," + "'" +
                   SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                // Two or more rows are needed before any Msg value is returned; a single row
                // yields an empty, passing result.
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        /// <summary>
        /// Submits a material order. sp_submit_MaterialOrder runs only after the field checks and
        /// an empty result from MaterialOrder_Validate.
        /// </summary>
        public static string MaterialOrder_Submit(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                msg = MaterialOrder_Validate(gp);
            }

            if (string.IsNullOrEmpty(msg))
            {
                // Four quoted arguments in the usual submit order: document, user, factor,
                // transaction type.
                query = "EXECUTE sp_submit_MaterialOrder " + "'" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    gp._Factor + "'" + "," + "'" +
                    SqlText(gp._TransType) + "'" + "";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }
            }

            return msg;
        }

        #endregion

        #region RIBBON STORED PROCEDURE

        /// <summary>
        /// Calls sp_sync_Portal after the four field checks, sending DocNo, UserId and TransType
        /// but not Factor.
        /// </summary>
        public static string SyncPortal_Ribbon(GearsParameter gp)
        {
            string query;
            string msg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                msg = msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._UserId))
            {
                msg = msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }
            if (string.IsNullOrEmpty(gp._TransType))
            {
                msg = msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }
            if (gp._Factor == 0)
            {
                msg = msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (string.IsNullOrEmpty(msg))
            {
                query = "EXECUTE sp_sync_Portal '" +
                    SqlText(gp._DocNo) + "'" + "," + "'" +
                    SqlText(gp._UserId) + "'" + "," + "'" +
                    SqlText(gp._TransType) +
                     "'";

                DataTable dt = Gears.RetriveData2(query, gp._Connection);
                // As with the other ribbon calls, Msg lines are returned only when more than one
                // row comes back. Otherwise the method returns an empty string.
                if (dt.Rows.Count > 1)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        msg = msg + dr["Msg"].ToString() + System.Environment.NewLine;
                    }
                }

            }

            return msg;
        }
        #endregion
    }
}
