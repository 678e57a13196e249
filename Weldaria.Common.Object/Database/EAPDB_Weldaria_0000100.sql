-- EAPDB_Weldaria_0000100: the SQL that the DB macro runs by id (CAD_M_SQL).
-- DB: 0 System, 1 Weldaria, 2 User, 3 User_Key (DBMacro_DB_Index). Each '?' (or the literal holding it) becomes a parameter that holds the caller's condition.
-- Plain T-SQL; run into PostgreSQL by the SQL Server stand-in (stubs/SqlServer/start.sh).

CREATE TABLE [CAD_M_SQL] (
	[SEQNo] int NOT NULL PRIMARY KEY,
	[SQL] nvarchar(max) NOT NULL,
	[DB] int NOT NULL,
	[IsCache] bit NOT NULL,
	[IsRowRock] bit NOT NULL,
	[DeleteFlg] bit NOT NULL
);

INSERT INTO [CAD_M_SQL] ([SEQNo], [SQL], [DB], [IsCache], [IsRowRock], [DeleteFlg]) VALUES
	-- GetSEQNo: the sequence row, locked on the User_Key connection.
	(260200001, 'SELECT * FROM M_SequenceManagement WHERE TableCode = ''?''', 3, 'false', 'true', 'false'),
	-- Row edits, Update, conditions.
	(260200002, 'SELECT * FROM M_SequenceManagement WHERE TableCode = ''?''', 2, 'false', 'false', 'false'),
	-- Read once into the cache (Fill_Cache).
	(260200003, 'SELECT TableCode, SequenceNo FROM M_SequenceManagement', 2, 'true', 'false', 'false'),
	-- Execute with conditions: sequence number, table code.
	(260200004, 'UPDATE M_SequenceManagement SET SequenceNo = ? WHERE TableCode = ''?''', 2, 'false', 'false', 'false'),
	-- Execute without conditions.
	(260200005, 'UPDATE M_SequenceManagement SET UpdateDate = getdate(), UpdateUser = ''system'' WHERE DeleteFlg = ''false''', 2, 'false', 'false', 'false'),
	-- Stored procedure (Fill_SP, Execute_SP): stubs/SqlServer/usp_SequenceList.sql.
	(260200006, 'usp_SequenceList', 2, 'false', 'false', 'false'),
	-- Row lock where the table name ends the SQL.
	(260200007, 'SELECT TableCode, SequenceNo FROM M_SequenceManagement', 3, 'false', 'true', 'false');
