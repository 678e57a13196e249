-- Stand-in for SQL Server: the stored procedure usp_SequenceList (CAD_M_SQL 260200006) as a PostgreSQL
-- function, loaded into EAPDB_User by start.sh. It returns the sequence rows whose TableCode starts with
-- @TableCode (all when omitted); the stand-in sends the column ReturnValue (the number of rows) as the
-- procedure's return value, not as a column.
CREATE OR REPLACE FUNCTION usp_SequenceList(TableCode text DEFAULT '')
RETURNS TABLE ("TableCode" varchar, "SequenceNo" int, "ReturnValue" int) AS $$
	SELECT m."TableCode", m."SequenceNo", (count(*) OVER ())::int
	FROM "M_SequenceManagement" m
	WHERE m."TableCode" LIKE usp_SequenceList.TableCode || '%' AND m."DeleteFlg" IS NOT TRUE
	ORDER BY m."TableCode";
$$ LANGUAGE sql;
