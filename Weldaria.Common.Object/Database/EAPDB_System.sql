-- EAPDB_System: users, their groups, the organization environment, colours and the log table.
-- Plain T-SQL; run into PostgreSQL by the SQL Server stand-in (stubs/SqlServer/start.sh).
-- Passwords are RC2 ciphertext made by CaD_EncryptAndDecrypt.Static_EncryptByRC2.

CREATE TABLE [M_User] (
	[SEQNo] int NOT NULL PRIMARY KEY,
	[UserID] nvarchar(50) NOT NULL,
	[UserName] nvarchar(100) NULL,
	[Password] nvarchar(200) NULL,
	[DeleteFlg] bit NOT NULL
);

CREATE TABLE [M_UserGroup] (
	[SEQNo] int NOT NULL PRIMARY KEY,
	[UserSEQNo] int NOT NULL,
	[GroupSEQNo] int NOT NULL,
	[OrganizationSEQNo] int NOT NULL,
	[DeleteFlg] bit NOT NULL
);

CREATE TABLE [M_Environment] (
	[SEQNo] int NOT NULL PRIMARY KEY,
	[OrganizationSEQNo] int NOT NULL,
	[EAPDB_User_DBServer] nvarchar(100) NULL,
	[EAPDB_User_DBName] nvarchar(100) NULL,
	[EAPDB_User_DBUser] nvarchar(100) NULL,
	[EAPDB_User_DBPass] nvarchar(200) NULL,
	[EAPDB_User_ConnectionTimeOut] int NULL,
	[EAPDB_User_CommandTimeOut] int NULL,
	[EAPDB_Weldaria_DBServer] nvarchar(100) NULL,
	[EAPDB_Weldaria_DBName] nvarchar(100) NULL,
	[EAPDB_Weldaria_DBUser] nvarchar(100) NULL,
	[EAPDB_Weldaria_DBPass] nvarchar(200) NULL,
	[EAPDB_Weldaria_ConnectionTimeOut] int NULL,
	[EAPDB_Weldaria_CommandTimeOut] int NULL,
	[LogKind_Level] int NULL,
	[FilePath_Application_Template] nvarchar(260) NULL,
	[FilePath_Application_Organization_Template] nvarchar(260) NULL,
	[FilePath_Application_Organization_Temporary] nvarchar(260) NULL,
	[FilePath_Organization_ImageData] nvarchar(260) NULL,
	[FilePath_Organization_ImageData_Trush] nvarchar(260) NULL,
	[URLPath_Organization_Image] nvarchar(260) NULL,
	[URLPath_Organization_Image_LogoFileName] nvarchar(100) NULL,
	[Title] nvarchar(100) NULL,
	[Servicer_SEQNo] int NULL,
	[SessionTimeOut] int NULL,
	[IsUsingClipBoard] nvarchar(10) NULL,
	[ColorSEQNo] int NULL,
	[LogInUser_HonorificTitle] nvarchar(20) NULL,
	[DeleteFlg] bit NOT NULL
);

CREATE TABLE [M_Color] (
	[SEQNo] int NOT NULL PRIMARY KEY,
	[ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_ForeColor] nvarchar(20) NULL,
	[ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_BackColor] nvarchar(20) NULL,
	[DeleteFlg] bit NOT NULL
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

-- admin / admin123 with its group; nogroup / nogroup123 without one; dup twice (dup123).
INSERT INTO [M_User] ([SEQNo], [UserID], [UserName], [Password], [DeleteFlg]) VALUES
	(1, 'admin', N'Administrator', 'MKfIiv8MAr+2vmgLoYBYZQ==', 'false'),
	(2, 'nogroup', N'No Group', 'gQzfYrVDUTPEOBzP3A9VvA==', 'false'),
	(3, 'dup', N'Duplicate 1', 'xIRzdY6bPfY=', 'false'),
	(4, 'dup', N'Duplicate 2', 'xIRzdY6bPfY=', 'false');

INSERT INTO [M_UserGroup] ([SEQNo], [UserSEQNo], [GroupSEQNo], [OrganizationSEQNo], [DeleteFlg]) VALUES
	(1, 1, 1, 1, 'false');

-- The other databases are on the stand-in too; their password is 'eappass' (RC2).
INSERT INTO [M_Environment] ([SEQNo], [OrganizationSEQNo],
	[EAPDB_User_DBServer], [EAPDB_User_DBName], [EAPDB_User_DBUser], [EAPDB_User_DBPass], [EAPDB_User_ConnectionTimeOut], [EAPDB_User_CommandTimeOut],
	[EAPDB_Weldaria_DBServer], [EAPDB_Weldaria_DBName], [EAPDB_Weldaria_DBUser], [EAPDB_Weldaria_DBPass], [EAPDB_Weldaria_ConnectionTimeOut], [EAPDB_Weldaria_CommandTimeOut],
	[LogKind_Level], [FilePath_Application_Template], [FilePath_Application_Organization_Template], [FilePath_Application_Organization_Temporary],
	[FilePath_Organization_ImageData], [FilePath_Organization_ImageData_Trush], [URLPath_Organization_Image], [URLPath_Organization_Image_LogoFileName],
	[Title], [Servicer_SEQNo], [SessionTimeOut], [IsUsingClipBoard], [ColorSEQNo], [LogInUser_HonorificTitle], [DeleteFlg]) VALUES
	(1, 1,
	'127.0.0.1,14330', 'EAPDB_User', 'eapuser', '4B4nrAFG+tw=', 30, 30,
	'127.0.0.1,14330', 'EAPDB_Weldaria_0000100', 'eapuser', '4B4nrAFG+tw=', 30, 30,
	102, 'Private/Enviroment', 'Private/Enviroment', 'Private/EAP_System/Log',
	'Private/EAP_System/Enviroment', 'Private/EAP_System/Log', '/img', 'logo.gif',
	N'Weldaria', 1, 20, 'true', 1, N'様', 'false');

INSERT INTO [M_Color] ([SEQNo], [ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_ForeColor], [ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_BackColor], [DeleteFlg]) VALUES
	(1, '255,0,0,0', '255,204,255,204', 'false');
