-- Kingdee K3 ERP stand-in: K3's base data as plain tables (only the columns this system reads).
-- K3 can't be had here; tests fill these tables. The system reads them through its h_v_IF_* views.

-- 物料
create table K3_Material (HItemID bigint not null primary key, HNumber varchar(50) not null, HName nvarchar(100) not null, HModel nvarchar(100) default '', HUnitID bigint default 0, HStopflag bit default 0)
GO
-- 计量单位
create table K3_Unit (HItemID bigint not null primary key, HNumber varchar(50) not null, HName nvarchar(100) not null, HStopflag bit default 0)
GO
-- 部门
create table K3_Department (HItemID bigint not null primary key, HNumber varchar(50) not null, HName nvarchar(100) not null, HStopflag bit default 0)
GO
-- 客户
create table K3_Customer (HItemID bigint not null primary key, HNumber varchar(50) not null, HName nvarchar(100) not null, HStopflag bit default 0)
GO
-- 供应商
create table K3_Supplier (HItemID bigint not null primary key, HNumber varchar(50) not null, HName nvarchar(100) not null, HStopflag bit default 0)
GO
-- 仓库
create table K3_Warehouse (HItemID bigint not null primary key, HNumber varchar(50) not null, HName nvarchar(100) not null, HStopflag bit default 0)
GO
-- 仓位
create table K3_StockPlace (HItemID bigint not null primary key, HNumber varchar(50) not null, HName nvarchar(100) not null, HStopflag bit default 0)
GO
-- 职员
create table K3_Employee (HItemID bigint not null primary key, HNumber varchar(50) not null, HName nvarchar(100) not null, HStopflag bit default 0)
GO
-- 币别
create table K3_Currency (HItemID bigint not null primary key, HNumber varchar(50) not null, HName nvarchar(100) not null, HStopflag bit default 0)
GO
-- 工序
create table K3_Process (HItemID bigint not null primary key, HNumber varchar(50) not null, HName nvarchar(100) not null, HStopflag bit default 0)
GO
-- 班组
create table K3_Group (HItemID bigint not null primary key, HNumber varchar(50) not null, HName nvarchar(100) not null, HStopflag bit default 0)
GO
-- 生产类型
create table K3_WorkType (HItemID bigint not null primary key, HNumber varchar(50) not null, HName nvarchar(100) not null, HShortNumber varchar(50) default '', HParentID bigint default 0, HLevel bigint default 1, HEndFlag bit default 1, HRemark nvarchar(200) default '', HStopflag bit default 0)
GO
