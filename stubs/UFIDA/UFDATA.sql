-- Stand-in for the UFIDA U8 ERP account database UFDATA_<account>_<year> (an outside system's): only the two
-- tables that 003_MeterERP/src/UFIDA/ProductionOrder.cs reads and writes, with the columns it names.
-- The SQL Server stand-in (stubs/SqlServer) runs this for every database whose name starts with UFDATA_.

-- Open production orders, one row per order line (order number and material).
CREATE TABLE Mom_order_BaseInfo (
    [生产订单号] nvarchar(30) NOT NULL,
    [物料编码] nvarchar(60) NOT NULL,
    [物料规格] nvarchar(255) NULL,
    [规格] nvarchar(255) NULL,
    [物料名称] nvarchar(255) NULL,
    [生产数量] decimal(28, 6) NOT NULL,
    [开工日期] datetime NOT NULL,
    [完工日期] datetime NOT NULL,
    [累计入库数量] decimal(28, 6) NOT NULL DEFAULT 0,
    [是否主BOM] bit NOT NULL DEFAULT 1
);

-- Serial numbers (XLH) of the modules made for an order (cmocode) and material (cInvCode).
CREATE TABLE InventoryForSN (
    id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    cInvCode varchar(60) NOT NULL,
    cmocode varchar(30) NOT NULL,
    XLH varchar(60) NOT NULL
);
