-- MeterERP database: the tables and columns the 003 library reads and writes (SQL Server, T-SQL).
-- The code writes text literals without N'', so a real server needs a Chinese collation (e.g. Chinese_PRC_CI_AS).

CREATE TABLE SystemConfig (
    VaribleGroup nvarchar(50) NOT NULL,
    VaribleName nvarchar(50) NOT NULL,
    VaribleValue nvarchar(max) NULL,
    VaribleDescription nvarchar(200) NULL,
    PRIMARY KEY (VaribleGroup, VaribleName)
);

CREATE TABLE MeterERP_ModuleInfo (
    ID int NOT NULL PRIMARY KEY,
    ParentId int NOT NULL,
    ModuleName nvarchar(50) NULL,
    ModuleCmdName nvarchar(50) NULL
);

-- The module catalogue: one entry for each bench of the library. ModuleCmdName is the Cmd of the UI command.
INSERT INTO MeterERP_ModuleInfo (ID, ParentId, ModuleName, ModuleCmdName) VALUES (1, 0, '组装', 'BeAssembly');
INSERT INTO MeterERP_ModuleInfo (ID, ParentId, ModuleName, ModuleCmdName) VALUES (2, 0, '检定', 'Verify');
INSERT INTO MeterERP_ModuleInfo (ID, ParentId, ModuleName, ModuleCmdName) VALUES (3, 0, '数据查看', 'DataView');
INSERT INTO MeterERP_ModuleInfo (ID, ParentId, ModuleName, ModuleCmdName) VALUES (4, 0, '自检', 'SelfCheck');

CREATE TABLE MeterERP_PersonInfo (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PersonGuid nvarchar(50) NOT NULL,
    PersonName nvarchar(10) NOT NULL,
    Password nvarchar(50) NULL,
    Sex int NOT NULL,
    PostDescription nvarchar(100) NULL
);

CREATE TABLE MeterERP_Role (
    MeterERP_PersonInfo_PersonGuid nvarchar(50) NOT NULL,
    MeterERP_ModuleInfo_ID int NOT NULL,
    ModuleEnabled bit NOT NULL,
    PRIMARY KEY (MeterERP_PersonInfo_PersonGuid, MeterERP_ModuleInfo_ID)
);

CREATE TABLE MeterERP_Trace (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Code nvarchar(20) NOT NULL,
    TraceDateTime smalldatetime NOT NULL,
    NoteType nvarchar(20) NOT NULL,
    TraceNote nvarchar(1000) NULL,
    Worker nvarchar(20) NOT NULL
);

CREATE TABLE MeterERP_Config (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ConfigClass nvarchar(50) NULL,
    ConfigSign nvarchar(100) NOT NULL,
    ConfigData nvarchar(max) NULL
);

CREATE TABLE MeterERP_PressurePoints (
    PointGuid nvarchar(50) NOT NULL PRIMARY KEY,
    LRV float NOT NULL,
    URV float NOT NULL,
    Unit nvarchar(20) NOT NULL,
    PointType nvarchar(20) NOT NULL,
    Points nvarchar(max) NOT NULL
);

CREATE TABLE MeterERP_DevicePerformanceState (
    StateID int NOT NULL PRIMARY KEY,
    NoteType nvarchar(20) NOT NULL,
    StateDesc nvarchar(100) NULL,
    StateLevel int NOT NULL
);

CREATE TABLE MeterERP_MeterComponentBeAssemblyState (
    MeterType nvarchar(50) NOT NULL,
    ComponentType nvarchar(50) NOT NULL,
    OrderID int NOT NULL,
    ComponentByName nvarchar(50) NULL,
    Necessary bit NOT NULL,
    PRIMARY KEY (MeterType, ComponentType)
);

CREATE TABLE MeterERP_CodeRult_PartMark (
    PartType nvarchar(50) NOT NULL PRIMARY KEY,
    PartMark nvarchar(20) NULL
);

CREATE TABLE MeterERP_ProductionLineTemplate (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TaskName nvarchar(50) NULL,
    TaskNote nvarchar(200) NULL,
    TaskDetailedInfo nvarchar(max) NULL
);

CREATE TABLE MeterERP_MachineOnline (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    MachineCode nvarchar(50) NOT NULL,
    MachineType nvarchar(20) NOT NULL,
    OnlineTime nvarchar(50) NULL,
    OfflineTime nvarchar(50) NULL,
    OnlineState nvarchar(20) NULL,
    StateDetailInfo nvarchar(max) NOT NULL
);

CREATE TABLE UFIDA_ProductionOrder (
    ProductionOrder varchar(50) NOT NULL,
    WLH varchar(50) NOT NULL,
    BatchName varchar(50) NOT NULL,
    IsCreate bit NOT NULL,
    PRIMARY KEY (ProductionOrder, WLH)
);
