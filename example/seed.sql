-- The example's load script for the SQL Server stand-in (stubs/SqlServer): a job order table and
-- the two procedures that JobOrder_Validate and JobOrder_Submit call.
CREATE TABLE JobOrder (DocNumber TEXT PRIMARY KEY, Customer TEXT, Quantity INTEGER, Status TEXT, SubmittedBy TEXT)
GO
INSERT INTO JobOrder VALUES ('JO-0001', 'ACME', 120, 'Open', NULL), ('JO-0002', NULL, 0, 'Open', NULL)
GO
CREATE PROCEDURE sp_validate_JobOrder AS
-- DocNo, TransType: one row per problem found.
SELECT 'Customer must not be empty on ' || DocNumber AS Msg FROM JobOrder WHERE DocNumber = @p1 AND Customer IS NULL
UNION ALL
SELECT 'Quantity must be more than zero on ' || DocNumber FROM JobOrder WHERE DocNumber = @p1 AND COALESCE(Quantity, 0) <= 0
GO
CREATE PROCEDURE sp_submit_JOAllocation AS
-- DocNo, UserId, Factor, TransType: factor 1 submits, -1 reopens.
UPDATE JobOrder SET Status = CASE WHEN @p3 = '1' THEN 'Submitted' ELSE 'Open' END, SubmittedBy = @p2 WHERE DocNumber = @p1;
SELECT DocNumber || ' ' || @p4 || ': status is now ' || Status AS Msg FROM JobOrder WHERE DocNumber = @p1
UNION ALL
SELECT 'Changed by ' || SubmittedBy FROM JobOrder WHERE DocNumber = @p1
GO
