-- 共用表：系统（单据内码、用户权限、系统参数）、条码档案、出入库单、即时库存、出入库条码临时表
-- Shared tables of the MES/WMS database. Batches are split by GO; each script runs on SQL Server and on the stand-in.

-- 单据内码计数器（ClsPub.CreateBillID）
create table Xt_BillID (
    HBillType varchar(50) not null primary key,
    HMaxID bigint not null default 0
)
GO
create procedure h_p_Xt_CreateBillID @HBillType varchar(50) as
insert into Xt_BillID (HBillType, HMaxID) select @HBillType, 0 where not exists (select 1 from Xt_BillID where HBillType = @HBillType);
update Xt_BillID set HMaxID = HMaxID + 1 where HBillType = @HBillType;
select HMaxID from Xt_BillID where HBillType = @HBillType
GO
-- 用户权限（ClsPub.Security_Log）
create table Xt_UserRight (
    HUserName nvarchar(50) not null,
    HRightName varchar(100) not null
)
GO
-- 系统参数（ClsXt_SystemParameter.ShowBill），一行
create table Xt_SystemParameter (
    WMS_CampanyName nvarchar(100) default '',
    Kf_ProductInBill_AutoCheck varchar(1) default 'N',
    WMS_MouldManagerCtl varchar(1) default 'N',
    Kf_MateOutBill_FIFOCtl varchar(1) default 'N',
    Kf_MateOutBill_SimpleMode varchar(1) default 'N',
    Kf_SellOutBill_FIFOCtl varchar(1) default 'N',
    Kf_EntrustOutBill_FIFOCtl varchar(1) default 'N'
)
GO
insert into Xt_SystemParameter (WMS_CampanyName) values ('')
GO
-- 条码档案
create table Gy_BarCodeBill (
    HItemID bigint identity(1,1) primary key,
    HBarCode varchar(100) not null,
    HNumber varchar(100) default '',
    HName nvarchar(100) default '',
    HBarCodeType nvarchar(50) default '',
    HBatchNo varchar(50) default '',
    HMaterID bigint default 0,
    HUnitID bigint default 0,
    HQty float default 0,
    HSupID bigint default 0,
    HGroupID bigint default 0,
    HDeptID bigint default 0,
    HWHID bigint default 0,
    HSPID bigint default 0,
    HAuxPropID bigint default 0,
    HRemark nvarchar(200) default '',
    HSourceBillNo varchar(50) default '',
    HSourceBillType varchar(50) default '',
    HSourceInterID bigint default 0,
    HSourceEntryID bigint default 0,
    HMTONo varchar(50) default '',
    HSTOCKORGID bigint default 0,
    HOWNERID bigint default 0,
    HDate datetime,
    HMaker nvarchar(50) default '',
    HStopflag bit default 0,
    HPrintQty int default 0,
    HEPrintQty int default 0,
    HBPrintQty int default 0,
    HInitQty float default 0,
    HInstructID bigint default 0,
    HInstructNo varchar(50) default '',
    HSeOrderBillID bigint default 0,
    HSeOrderBillNo varchar(50) default ''
)
GO
-- 出入库单表头（产品入库单等，HBillType区分）
create table Kf_ICStockBillMain (
    HInterID bigint not null primary key,
    HBillNo varchar(50) default '',
    HBillType varchar(50) default '',
    HBillSubType varchar(50) default '',
    HDate datetime,
    HYear bigint default 0,
    HPeriod bigint default 0,
    HBillStatus int default 1,
    HCheckItemNowID bigint default 0,
    HCheckItemNextID bigint default 0,
    HCheckFlowID bigint default 0,
    HMainSourceBillType varchar(50) default '',
    HRemark nvarchar(200) default '',
    HMaker nvarchar(50) default '',
    HMakeDate datetime,
    HUpDater nvarchar(50),
    HUpDateDate datetime,
    HChecker nvarchar(50),
    HCheckDate datetime,
    HBacker nvarchar(50),
    HBackDate datetime,
    HCloseMan nvarchar(50),
    HCloseDate datetime,
    HCloseType bit default 0,
    HDeleteMan nvarchar(50),
    HDeleteDate datetime,
    HSupID bigint default 0,
    HWHID bigint default 0,
    HSCWHID bigint default 0,
    HEmpID bigint default 0,
    HManagerID bigint default 0,
    HSecManagerID bigint default 0,
    HKeeperID bigint default 0,
    HDeptID bigint default 0,
    HExplanation nvarchar(200) default '',
    HInnerBillNo varchar(50) default '',
    HRedBlueFlag bit default 0,
    HCusID bigint default 0,
    HOWNERID bigint default 0
)
GO
-- 出入库单表体
create table Kf_ICStockBillSub (
    HInterID bigint not null,
    HEntryID bigint not null,
    HSourceInterID bigint default 0,
    HSourceEntryID bigint default 0,
    HSourceBillType varchar(50) default '',
    HSourceBillNo varchar(50) default '',
    HRelationQty float default 0,
    HRelationMoney float default 0,
    HCloseMan nvarchar(50),
    HCloseType bit default 0,
    HEntryCloseDate datetime,
    HRemark nvarchar(200) default '',
    HMaterID bigint default 0,
    HPropertyID bigint default 0,
    HSecUnitID bigint default 0,
    HSecUnitRate real default 0,
    HUnitID bigint default 0,
    HQtyMust float default 0,
    HQty float default 0,
    HPrice float default 0,
    HMoney float default 0,
    HWHID bigint default 0,
    HSCWHID bigint default 0,
    HSPID bigint default 0,
    HSCSPID bigint default 0,
    HSPGroupID bigint default 0,
    HBatchNo varchar(50) default '',
    HBarCode varchar(100) default '',
    HEngineNum varchar(50) default '',
    HUnderPanNum varchar(50) default '',
    HLeaveFactCard varchar(50) default '',
    HPOOrderInterID bigint default 0,
    HPOOrderEntryID bigint default 0,
    HPOOrderBillNo varchar(50) default '',
    HSeOrderInterID bigint default 0,
    HSeOrderEntryID bigint default 0,
    HSeOrderBillNo varchar(50) default ''
)
GO
-- 即时库存（物料、仓库、仓位、批次、条码）
create table Kf_ICInventory (
    HMaterID bigint not null,
    HWHID bigint not null,
    HSPID bigint default 0,
    HBatchNo varchar(50) default '',
    HBarCode varchar(100) default '',
    HAuxPropID bigint default 0,
    HMTONo varchar(50) default '',
    HQty float default 0
)
GO
-- 出入库条码临时表（PDA扫描行）
create table KF_PonderationBillMain_Temp (
    HItemID bigint identity(1,1) primary key,
    HInterID bigint default 0,
    HBillNo varchar(50) default '',
    HBillType varchar(50) default '',
    HMaterID bigint default 0,
    HProcID bigint default 0,
    HWhID bigint default 0,
    HSCWHID bigint default 0,
    HStockPlaceID bigint default 0,
    HOutStockPlaceID bigint default 0,
    HGroupID bigint default 0,
    HQty float default 0,
    HQtyMust float default 0,
    HPieceQty float default 0,
    HAuxPropID bigint default 0,
    HBatchNo varchar(50) default '',
    HBarCode varchar(100) default '',
    HBarCode_Pack varchar(100) default '',
    HVDAPack varchar(100) default '',
    HVDAQty float default 0,
    HAddr nvarchar(200) default '',
    HMaker nvarchar(50) default '',
    HMakeDate datetime,
    HSourceInterID bigint default 0,
    HSourceEntryID bigint default 0,
    HSourceBillType varchar(50) default '',
    HSourceBillNo varchar(50) default '',
    HMTONo varchar(50) default '',
    HSTOCKORGID bigint default 0,
    HOWNERID bigint default 0,
    HRelationInterID bigint default 0,
    HRelationEntryID bigint default 0,
    HRelationBillNo varchar(50) default '',
    HRedBlueFlag bit default 0
)
GO
-- 出入库条码审核临时表
create table KF_PonderationBillMain_Audit_Temp (
    HItemID bigint identity(1,1) primary key,
    HInterID bigint default 0,
    HBillNo varchar(50) default '',
    HBillType varchar(50) default '',
    HMaterID bigint default 0,
    HProcID bigint default 0,
    HWhID bigint default 0,
    HSCWHID bigint default 0,
    HStockPlaceID bigint default 0,
    HOutStockPlaceID bigint default 0,
    HGroupID bigint default 0,
    HQty float default 0,
    HPieceQty float default 0,
    HBatchNo varchar(50) default '',
    HBarCode varchar(100) default '',
    HVDAPack varchar(100) default '',
    HVDAQty float default 0,
    HAddr nvarchar(200) default '',
    HAuditFlag bit default 0,
    HMaker nvarchar(50) default '',
    HMakeDate datetime,
    HSourceInterID bigint default 0,
    HSourceEntryID bigint default 0,
    HSourceBillType varchar(50) default ''
)
GO
