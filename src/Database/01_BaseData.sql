-- 基础资料接口视图：读取K3的基础资料（物料、单位、部门、客户、供应商、仓库、仓位、职员、币别、工序、班组、生产类型）
-- 以及本系统自己的工序、班组（Gy_Process、Gy_Group）

-- 物料
create view h_v_IF_Material as select HItemID, HNumber, HName, HModel, HUnitID, HStopflag from K3_Material
GO
-- 计量单位
create view h_v_IF_Unit as select HItemID, HNumber, HName, HStopflag from K3_Unit
GO
-- 部门
create view h_v_IF_Department as select HItemID, HNumber, HName, HStopflag from K3_Department
GO
-- 客户
create view h_v_IF_Customer as select HItemID, HNumber, HName, HStopflag from K3_Customer
GO
-- 供应商
create view h_v_IF_Supplier as select HItemID, HNumber, HName, HStopflag from K3_Supplier
GO
-- 仓库
create view h_v_IF_Warehouse as select HItemID, HNumber, HName, HStopflag from K3_Warehouse
GO
-- 仓位
create view h_v_IF_StockPlace as select HItemID, HNumber, HName, HStopflag from K3_StockPlace
GO
-- 职员
create view h_v_IF_Employee as select HItemID, HNumber, HName, HStopflag from K3_Employee
GO
-- 币别
create view h_v_IF_Currency as select HItemID, HNumber, HName, HStopflag from K3_Currency
GO
-- 工序
create view h_v_IF_Process as select HItemID, HNumber, HName, HStopflag from K3_Process
GO
-- 班组
create view h_v_IF_Group as select HItemID, HNumber, HName, HStopflag from K3_Group
GO
-- 生产类型
create view h_v_IF_WorkType as select HItemID, HNumber, HName, HShortNumber, HParentID, HLevel, HEndFlag, HStopflag, HRemark from K3_WorkType
GO
-- 工序（本系统）
create table Gy_Process (HItemID bigint identity(1,1) primary key, HNumber varchar(50) not null, HName nvarchar(100) not null, HStopflag bit default 0)
GO
-- 班组（本系统）
create table Gy_Group (HItemID bigint identity(1,1) primary key, HNumber varchar(50) not null, HName nvarchar(100) not null, HStopflag bit default 0)
GO
