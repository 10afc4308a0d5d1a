-- Kingdee K3 ERP stand-in: K3's bills that the source-bill lists (h_v_IF_*, h_v_K3_*, h_v_Kf_MoveStockBillList_K3) read, as plain tables.
-- K3 can't be had here; tests fill these tables. Only the columns the views select.

-- 生产任务单
create table K3_ICMOBillMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HDeptID bigint default 0, HChecker nvarchar(50), HCloseMan nvarchar(50))
GO
create table K3_ICMOBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQty float default 0, HStockInQty float default 0, HCloseMan nvarchar(50), primary key (HInterID, HEntryID))
GO
-- 生产汇报单
create table K3_ICMOReportBillMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HDeptID bigint default 0)
GO
create table K3_ICMOReportBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQty float default 0, primary key (HInterID, HEntryID))
GO
-- 生产退料单
create table K3_MateOutBackBillMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HDeptID bigint default 0)
GO
create table K3_MateOutBackBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQty float default 0, primary key (HInterID, HEntryID))
GO
-- 调拨单
create table K3_MoveStockBillMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HDeptID bigint default 0)
GO
create table K3_MoveStockBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQty float default 0, primary key (HInterID, HEntryID))
GO
-- 分步式调出单
create table K3_MoveStockStepOutBillMain (HInterID bigint not null primary key, HBillNo varchar(50) not null)
GO
create table K3_MoveStockStepOutBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQty float default 0, primary key (HInterID, HEntryID))
GO
-- 其他入库单
create table K3_OtherInBillMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HDeptID bigint default 0)
GO
create table K3_OtherInBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQty float default 0, primary key (HInterID, HEntryID))
GO
-- 采购退料单
create table K3_POStockInBackBillMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HDeptID bigint default 0)
GO
create table K3_POStockInBackBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQty float default 0, primary key (HInterID, HEntryID))
GO
-- 组装拆卸单
create table K3_PackageDismantleBillMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HDeptID bigint default 0)
GO
create table K3_PackageDismantleBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQty float default 0, primary key (HInterID, HEntryID))
GO
-- 退货通知单
create table K3_SeOutStockBackBillMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HCusID bigint default 0)
GO
create table K3_SeOutStockBackBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQty float default 0, primary key (HInterID, HEntryID))
GO
-- 生产投料单（状态为文字，如 '下达'）
create table K3_PPBomMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HStatus nvarchar(20) default '')
GO
create table K3_PPBomSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQtyMust float default 0, HApplyQty float default 0, HOutQty float default 0, primary key (HInterID, HEntryID))
GO
-- 收料通知/检验申请单
create table K3_POInStockBillMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HSupID bigint default 0)
GO
create table K3_POInStockBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQty float default 0, primary key (HInterID, HEntryID))
GO
