-- EAPDB_User: the organization's data: sequence numbers (GetSEQNo) and the log table.
-- Plain T-SQL; run into PostgreSQL by the SQL Server stand-in (stubs/SqlServer/start.sh).

CREATE TABLE [M_SequenceManagement] (
	[SEQNo] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[TableCode] nvarchar(50) NULL,
	[SequenceNo] int NULL,
	[AddNewDate] datetime NULL,
	[AddNewUser] nvarchar(50) NULL,
	[UpdateDate] datetime NULL,
	[UpdateUser] nvarchar(50) NULL,
	[DeleteDate] datetime NULL,
	[DeleteUser] nvarchar(50) NULL,
	[DeleteFlg] bit NULL
);

CREATE TABLE [000_T_Log] (
	[SEQNo] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[TimeStamp] datetime NULL,
	[KindID] int NULL,
	[KindName] nvarchar(100) NULL,
	[CategoryID] int NULL,
	[CategoryName] nvarchar(100) NULL,
	[DetailID] int NULL,
	[DetailName] nvarchar(100) NULL,
	[IPAddress] nvarchar(100) NULL,
	[SessionID] nvarchar(200) NULL,
	[UserID] nvarchar(100) NULL,
	[BrowserID] nvarchar(200) NULL,
	[FormCode] nvarchar(100) NULL,
	[OrganizationSEQNo] nvarchar(20) NULL,
	[UserSEQNo] nvarchar(20) NULL,
	[DBID] int NULL,
	[DBName] nvarchar(100) NULL,
	[Description] nvarchar(max) NULL,
	[ErrorSource] nvarchar(max) NULL,
	[ErrorMessage] nvarchar(max) NULL,
	[ExceptionStacktrace] nvarchar(max) NULL
);

INSERT INTO M_SequenceManagement (TableCode, SequenceNo, AddNewDate, AddNewUser, DeleteFlg) VALUES
	('T001', 1, getdate(), 'system', 'false'),
	('T002', 100, getdate(), 'system', 'false'),
	('T003', 5000, getdate(), 'system', 'false');
