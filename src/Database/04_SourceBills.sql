-- 源单选择列表（Cls_S_* 的 ViewName / ViewName2）及本系统自己的单据表；读K3单据的视图所用的表在 stubs/K3/K3_SourceBills.sql

-- 采购申请单
create table Cg_PORequestBillMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HDeptID bigint default 0, HChecker nvarchar(50), HCloseMan nvarchar(50))
GO
create table Cg_PORequestBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQty float default 0, HRelationQty float default 0, HCloseMan nvarchar(50), primary key (HInterID, HEntryID))
GO
create view h_v_Cg_PORequestBillList as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, '1101' HBillType, a.HDate 日期, d.HName 部门, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量, b.HRelationQty 关联数量, a.HChecker 审核人, a.HCloseMan 关闭人, b.HCloseMan 行关闭人
from Cg_PORequestBillMain a join Cg_PORequestBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Department d on a.HDeptID = d.HItemID
GO
-- 市场活动
create table Crm_CampaignBillMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HDeptID bigint default 0, HChecker nvarchar(50))
GO
create table Crm_CampaignBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQty float default 0, primary key (HInterID, HEntryID))
GO
create view h_v_Crm_CampaignBillList as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, d.HName 部门, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量, a.HChecker 审核人
from Crm_CampaignBillMain a join Crm_CampaignBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Department d on a.HDeptID = d.HItemID
GO
-- 采购入库单（出入库单 1201）
create view h_v_Kf_POStockInBillList as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, s.HName 供应商, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量, a.HChecker 审核人
from Kf_ICStockBillMain a join Kf_ICStockBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Supplier s on a.HSupID = s.HItemID
where a.HBillType = '1201'
GO
-- 销售出库单（出入库单 1205）
create view h_v_Kf_SellOutBillList as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, c.HName 客户, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量, a.HChecker 审核人
from Kf_ICStockBillMain a join Kf_ICStockBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Customer c on a.HCusID = c.HItemID
where a.HBillType = '1205'
GO
-- 生产派工单（按日计划）
create table Sc_ICMOSortBillMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HDeptID bigint default 0)
GO
create table Sc_ICMOSortBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HPlanQty float default 0, HRelationQty float default 0, primary key (HInterID, HEntryID))
GO
create view h_v_Sc_ICMOSortBillHisList_Source as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, d.HName 部门, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HPlanQty 本日计划数, b.HRelationQty
from Sc_ICMOSortBillMain a join Sc_ICMOSortBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Department d on a.HDeptID = d.HItemID
GO
-- 工序计划单
create table Sc_ProcessPlanMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HDeptID bigint default 0, HChecker nvarchar(50))
GO
create table Sc_ProcessPlanSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HPlanQty float default 0, HRelationQty float default 0, primary key (HInterID, HEntryID))
GO
create view h_v_Sc_ProcessPlanList as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, d.HName 加工车间, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HPlanQty 计划数量, b.HRelationQty 关联数量, a.HChecker 审核人
from Sc_ProcessPlanMain a join Sc_ProcessPlanSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Department d on a.HDeptID = d.HItemID
GO
-- 工序派工单
create table Sc_ProcessSendWorkMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HDeptID bigint default 0)
GO
create table Sc_ProcessSendWorkSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQty float default 0, primary key (HInterID, HEntryID))
GO
create view h_v_Sc_ProcessSendWorkList as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, d.HName 部门, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量
from Sc_ProcessSendWorkMain a join Sc_ProcessSendWorkSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Department d on a.HDeptID = d.HItemID
GO
-- 工序出站汇报单
create table Sc_StationOutBillMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HDeptID bigint default 0)
GO
create table Sc_StationOutBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQty float default 0, primary key (HInterID, HEntryID))
GO
create view h_v_Sc_StationOutBillList as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, d.HName 车间, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量
from Sc_StationOutBillMain a join Sc_StationOutBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Department d on a.HDeptID = d.HItemID
GO
-- 销售订单
create table Xs_SeOrderBillMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HCusID bigint default 0, HChecker nvarchar(50), HCloseMan nvarchar(50))
GO
create table Xs_SeOrderBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQty float default 0, HCloseMan nvarchar(50), primary key (HInterID, HEntryID))
GO
create view h_v_Xs_SeOrderBillList as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, c.HName 客户, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量, a.HChecker 审核人, a.HCloseMan 关闭人, b.HCloseMan 行关闭人
from Xs_SeOrderBillMain a join Xs_SeOrderBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Customer c on a.HCusID = c.HItemID
GO
-- 销售订单（A3，不看行关闭）
create view h_v_Xs_SeOrderBillList_A3 as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, c.HName 客户, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量, a.HChecker 审核人, a.HCloseMan 关闭人
from Xs_SeOrderBillMain a join Xs_SeOrderBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Customer c on a.HCusID = c.HItemID
GO
-- 发货通知单
create table Xs_SeOutStockBillMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HCusID bigint default 0, HChecker nvarchar(50), HCloseMan nvarchar(50))
GO
create table Xs_SeOutStockBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQty float default 0, HCloseMan nvarchar(50), primary key (HInterID, HEntryID))
GO
create view h_v_Xs_SeOutStockBillList as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, c.HName 客户, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量, a.HChecker 审核人, a.HCloseMan 关闭人, b.HCloseMan 行关闭人
from Xs_SeOutStockBillMain a join Xs_SeOutStockBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Customer c on a.HCusID = c.HItemID
GO
-- 收料通知单
create table Cg_POInStockBillMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HSupID bigint default 0, HChecker nvarchar(50))
GO
create table Cg_POInStockBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQty float default 0, primary key (HInterID, HEntryID))
GO
create view h_v_Cg_POInStockBillList as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, s.HName 供应商, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量, a.HChecker 审核人
from Cg_POInStockBillMain a join Cg_POInStockBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Supplier s on a.HSupID = s.HItemID
GO
-- 采购订单
create table Cg_POOrderBillMain (HInterID bigint not null primary key, HBillNo varchar(50) not null, HDate datetime, HSupID bigint default 0, HChecker nvarchar(50), HCloseMan nvarchar(50))
GO
create table Cg_POOrderBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint default 0, HQty float default 0, HCloseMan nvarchar(50), primary key (HInterID, HEntryID))
GO
create view h_v_Cg_POOrderBillList as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, s.HName 供应商, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量, a.HChecker 审核人, a.HCloseMan 关闭人, b.HCloseMan 行关闭人
from Cg_POOrderBillMain a join Cg_POOrderBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Supplier s on a.HSupID = s.HItemID
GO
-- K3生产任务单（生产任务单、产品入库选单共用）
create view h_v_IF_ICMOBillList as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, d.HName 部门, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量, a.HChecker 审核人, a.HCloseMan 关闭人, b.HCloseMan 行关闭人
from K3_ICMOBillMain a join K3_ICMOBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Department d on a.HDeptID = d.HItemID
GO
create view h_v_K3_ICMOBillList_Source as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, d.HName 部门, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量, b.HStockInQty 已入库数量
from K3_ICMOBillMain a join K3_ICMOBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Department d on a.HDeptID = d.HItemID
GO
-- K3生产汇报单
create view h_v_IF_ICMOReportBillList_Source as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, d.HName 部门, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量
from K3_ICMOReportBillMain a join K3_ICMOReportBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Department d on a.HDeptID = d.HItemID
GO
create view h_v_IF_ICMOReportBillList_Lite as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, b.HMaterID, m.HNumber 物料代码, b.HQty 数量
from K3_ICMOReportBillMain a join K3_ICMOReportBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID
GO
-- K3生产退料单
create view h_v_IF_MateOutBackBillList_Source as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, d.HName 部门, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量
from K3_MateOutBackBillMain a join K3_MateOutBackBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Department d on a.HDeptID = d.HItemID
GO
-- K3调拨单（直接调拨单选单、调拨单选单共用）
create view h_v_IF_MoveStockBillList_Source as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, d.HName 部门, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量
from K3_MoveStockBillMain a join K3_MoveStockBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Department d on a.HDeptID = d.HItemID
GO
create view h_v_Kf_MoveStockBillList_K3 as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, d.HName 部门, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量
from K3_MoveStockBillMain a join K3_MoveStockBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Department d on a.HDeptID = d.HItemID
GO
-- K3分步式调出单
create view h_v_IF_MoveStockStepOutBillList_Lite as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, b.HMaterID, m.HNumber hmaternumber, m.HName 物料名称, b.HQty 数量
from K3_MoveStockStepOutBillMain a join K3_MoveStockStepOutBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID
GO
-- K3其他入库单
create view h_v_IF_OtherInBillList_Source as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, d.HName 部门, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量
from K3_OtherInBillMain a join K3_OtherInBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Department d on a.HDeptID = d.HItemID
GO
-- K3采购退料单
create view h_v_IF_POStockInBackBillList_Source as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, d.HName 部门, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量
from K3_POStockInBackBillMain a join K3_POStockInBackBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Department d on a.HDeptID = d.HItemID
GO
-- K3组装拆卸单
create view h_v_IF_PackageDismantleBillList_Source as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, d.HName 部门, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量
from K3_PackageDismantleBillMain a join K3_PackageDismantleBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Department d on a.HDeptID = d.HItemID
GO
-- K3退货通知单
create view h_v_IF_SeOutStockBackBillList_Source as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, c.HName 客户, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量
from K3_SeOutStockBackBillMain a join K3_SeOutStockBackBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Customer c on a.HCusID = c.HItemID
GO
-- K3生产投料单
create view h_v_K3_PPBomList as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, a.HStatus 状态, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQtyMust 应发数量, b.HApplyQty 已申请数量, b.HOutQty 已领数量
from K3_PPBomMain a join K3_PPBomSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID
GO
-- K3检验申请单
create view h_v_K3_PoinStockList_Source as
select a.HInterID hmainid, b.HEntryID hsubid, a.HBillNo 单据号, a.HDate 日期, s.HName 供应商, b.HMaterID, m.HNumber 物料代码, m.HName 物料名称, b.HQty 数量
from K3_POInStockBillMain a join K3_POInStockBillSub b on a.HInterID = b.HInterID
left join h_v_IF_Material m on b.HMaterID = m.HItemID left join h_v_IF_Supplier s on a.HSupID = s.HItemID
GO
