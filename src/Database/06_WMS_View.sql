-- 出入库条码临时表 / 稽核临时表的查询：视图与过程（ClsKF_PonderationBillMain_Temp_View、ClsKF_PonderationBillMain_Audit_Temp_View）
-- 传入的 sWhere 片段：空或以 and / where 开头时不过滤，否则当作单号、条码或仓位代码去匹配。

-- 产品信息：每条扫描行
create view h_v_KF_PonderationBillMain_Temp as
select t.HItemID, t.HInterID, t.HBillNo, t.HBillType, t.HBarCode, t.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, m.HModel HMaterModel,
    t.HBatchNo, t.HMTONo, t.HAuxPropID, t.HWhID, w.HName HWHName, t.HStockPlaceID, sp.HName HSPName, t.HSCWHID, t.HOutStockPlaceID,
    t.HQty, t.HQtyMust, t.HPieceQty, t.HSourceInterID, t.HSourceEntryID, t.HSourceBillType, t.HSourceBillNo, t.HRedBlueFlag
from KF_PonderationBillMain_Temp t
left join h_v_IF_Material m on m.HItemID = t.HMaterID
left join h_v_IF_Warehouse w on w.HItemID = t.HWhID
left join h_v_IF_StockPlace sp on sp.HItemID = t.HStockPlaceID
GO
-- 扫描明细（最近扫描，含制单人、时间）
create view h_v_KF_PonderationBillMainDetails_Temp as
select t.HItemID, t.HInterID, t.HBillNo, t.HBillType, t.HBarCode, t.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, m.HModel HMaterModel,
    t.HBatchNo, t.HWhID, w.HName HWHName, t.HStockPlaceID, sp.HName HSPName, t.HQty, t.HQtyMust, t.HSourceBillNo, t.HMaker, t.HMakeDate
from KF_PonderationBillMain_Temp t
left join h_v_IF_Material m on m.HItemID = t.HMaterID
left join h_v_IF_Warehouse w on w.HItemID = t.HWhID
left join h_v_IF_StockPlace sp on sp.HItemID = t.HStockPlaceID
GO
-- 按物料、仓库、仓位汇总
create view h_v_KF_PonderationBillMain_Temp_Wh_SP as
select t.HInterID, t.HBillType, t.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, t.HWhID, w.HName HWHName, t.HStockPlaceID, sp.HName HSPName,
    t.HSCWHID, t.HOutStockPlaceID, sum(t.HQty) HQty
from KF_PonderationBillMain_Temp t
left join h_v_IF_Material m on m.HItemID = t.HMaterID
left join h_v_IF_Warehouse w on w.HItemID = t.HWhID
left join h_v_IF_StockPlace sp on sp.HItemID = t.HStockPlaceID
group by t.HInterID, t.HBillType, t.HMaterID, m.HNumber, m.HName, t.HWhID, w.HName, t.HStockPlaceID, sp.HName, t.HSCWHID, t.HOutStockPlaceID
GO
-- 按物料汇总：应扫数量取应扫行（HQty=0）之和，条码数只数扫描行
create view h_v_KF_PonderationBillMain_Temp_Sum as
select t.HInterID, t.HBillType, t.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, m.HModel HMaterModel,
    sum(t.HQty) HQty, sum(case when t.HQty = 0 then t.HQtyMust else 0 end) HQtyMust, sum(case when t.HQty <> 0 then 1 else 0 end) HBarCodeCount
from KF_PonderationBillMain_Temp t
left join h_v_IF_Material m on m.HItemID = t.HMaterID
group by t.HInterID, t.HBillType, t.HMaterID, m.HNumber, m.HName, m.HModel
GO
-- 脱机单据列表：每张扫描单一行（应扫行没有制单人，取扫描人）
create view h_v_KF_PonderationBillMain_Temp_OffLine as
select HInterID, HBillNo, HBillType, max(HMaker) HMaker, sum(HQty) HQty, sum(case when HQty <> 0 then 1 else 0 end) HBarCodeCount, max(HMakeDate) HMakeDate
from KF_PonderationBillMain_Temp
group by HInterID, HBillNo, HBillType
GO
-- 先进先出清单（未关闭的库存条码行；HQty=0的源单行只供按数量扫描）
create view h_v_Kf_ICInventory_FIFO_Tmp as
select f.HInterID, f.HBillNo, f.HBillType, f.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, m.HModel HMaterModel,
    f.HWHID, w.HName HWHName, f.HSPID, sp.HName HSPName, f.HBatchNo, f.HBarCode, f.HQty, f.HSumQtyMust,
    f.HSourceInterID, f.HSourceEntryID, f.HSourceBillType, f.HSourceBillNo
from Kf_ICInventory_FIFO_Tmp f
left join h_v_IF_Material m on m.HItemID = f.HMaterID
left join h_v_IF_Warehouse w on w.HItemID = f.HWHID
left join h_v_IF_StockPlace sp on sp.HItemID = f.HSPID
where f.HlineStatus = 0 and f.HQty > 0
GO
-- 先进先出清单，带本单已扫数量
create view h_v_Kf_ICInventory_FIFO_Tmp_New as
select f.HInterID, f.HBillNo, f.HBillType, f.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, m.HModel HMaterModel,
    f.HWHID, w.HName HWHName, f.HSPID, sp.HName HSPName, f.HBatchNo, f.HBarCode, f.HQty, f.HSumQtyMust,
    (select isnull(sum(t.HQty), 0) from KF_PonderationBillMain_Temp t where t.HInterID = f.HInterID and t.HBillType = f.HBillType and t.HBarCode = f.HBarCode) HScanQty,
    f.HSourceInterID, f.HSourceEntryID, f.HSourceBillType, f.HSourceBillNo
from Kf_ICInventory_FIFO_Tmp f
left join h_v_IF_Material m on m.HItemID = f.HMaterID
left join h_v_IF_Warehouse w on w.HItemID = f.HWHID
left join h_v_IF_StockPlace sp on sp.HItemID = f.HSPID
where f.HlineStatus = 0 and f.HQty > 0
GO
-- 一次性出库：扫描条码及其客户料号（K3客户物料对应表）
create view h_v_K3_GetCusAndBarCodeList as
select t.HInterID, t.HBillNo, t.HBillType, t.HBarCode, t.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, t.HQty,
    c.HCusID, cu.HNumber HCusNumber, cu.HName HCusName, c.HCusMaterNumber, c.HCusMaterName
from KF_PonderationBillMain_Temp t
join K3_CusMaterial c on c.HMaterID = t.HMaterID
left join h_v_IF_Customer cu on cu.HItemID = c.HCusID
left join h_v_IF_Material m on m.HItemID = t.HMaterID
where t.HQty <> 0
GO
-- 稽核临时表：每条扫描行
create view h_v_KF_PonderationBillMain_Audit_Temp as
select t.HItemID, t.HInterID, t.HBillNo, t.HBillType, t.HBarCode, t.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, m.HModel HMaterModel,
    t.HBatchNo, t.HWhID, w.HName HWHName, t.HStockPlaceID, sp.HName HSPName, t.HSCWHID, t.HOutStockPlaceID,
    t.HQty, t.HPieceQty, t.HAuditFlag, t.HVDAPack, t.HVDAQty, t.HSourceInterID, t.HSourceEntryID, t.HSourceBillType, t.HMaker, t.HMakeDate
from KF_PonderationBillMain_Audit_Temp t
left join h_v_IF_Material m on m.HItemID = t.HMaterID
left join h_v_IF_Warehouse w on w.HItemID = t.HWhID
left join h_v_IF_StockPlace sp on sp.HItemID = t.HStockPlaceID
GO
-- 稽核：按物料、仓库、仓位汇总
create view h_v_KF_PonderationBillMain_Audit_Temp_Wh_SP as
select t.HInterID, t.HBillType, t.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, t.HWhID, w.HName HWHName, t.HStockPlaceID, sp.HName HSPName,
    t.HSCWHID, t.HOutStockPlaceID, sum(t.HQty) HQty
from KF_PonderationBillMain_Audit_Temp t
left join h_v_IF_Material m on m.HItemID = t.HMaterID
left join h_v_IF_Warehouse w on w.HItemID = t.HWhID
left join h_v_IF_StockPlace sp on sp.HItemID = t.HStockPlaceID
group by t.HInterID, t.HBillType, t.HMaterID, m.HNumber, m.HName, t.HWhID, w.HName, t.HStockPlaceID, sp.HName, t.HSCWHID, t.HOutStockPlaceID
GO
-- 稽核：按物料汇总
create view h_v_KF_PonderationBillMain_Audit_Temp_Sum as
select t.HInterID, t.HBillType, t.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, m.HModel HMaterModel,
    sum(t.HQty) HQty, count(*) HBarCodeCount, min(convert(int, t.HAuditFlag)) HAuditFlag
from KF_PonderationBillMain_Audit_Temp t
left join h_v_IF_Material m on m.HItemID = t.HMaterID
group by t.HInterID, t.HBillType, t.HMaterID, m.HNumber, m.HName, m.HModel
GO
-- 稽核：脱机单据列表
create view h_v_KF_PonderationBillMain_Audit_Temp_OffLine as
select HInterID, HBillNo, HBillType, HMaker, sum(HQty) HQty, count(*) HBarCodeCount, max(HMakeDate) HMakeDate
from KF_PonderationBillMain_Audit_Temp
group by HInterID, HBillNo, HBillType, HMaker
GO
-- 单据物料明细（扫描行按物料、批次、仓库、仓位、源单行汇总，应扫数量取该源单行的应扫行；未扫的应扫行单列），带系统参数开关
create procedure h_p_WMS_BillEntryTmpList @HInterID bigint, @HBillType varchar(50), @HMouldManagerCtl varchar(1), @HFIFOCtl varchar(1), @HSimpleMode varchar(1) as
select t.HInterID, t.HBillType, t.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, m.HModel HMaterModel, t.HBatchNo, t.HWhID, t.HStockPlaceID,
    t.HSourceInterID, t.HSourceEntryID, t.HSourceBillNo,
    (select isnull(sum(d.HQtyMust), 0) from KF_PonderationBillMain_Temp d where d.HInterID = t.HInterID and d.HBillType = t.HBillType and d.HQty = 0
        and d.HMaterID = t.HMaterID and d.HSourceInterID = t.HSourceInterID and d.HSourceEntryID = t.HSourceEntryID) HQtyMust,
    sum(t.HQty) HQty, count(*) HBarCodeCount,
    @HMouldManagerCtl HMouldManagerCtl, @HFIFOCtl HFIFOCtl, @HSimpleMode HSimpleMode
from KF_PonderationBillMain_Temp t
left join h_v_IF_Material m on m.HItemID = t.HMaterID
where t.HInterID = @HInterID and t.HBillType = @HBillType and t.HQty <> 0
group by t.HInterID, t.HBillType, t.HMaterID, m.HNumber, m.HName, m.HModel, t.HBatchNo, t.HWhID, t.HStockPlaceID, t.HSourceInterID, t.HSourceEntryID, t.HSourceBillNo
union all
select d.HInterID, d.HBillType, d.HMaterID, m.HNumber, m.HName, m.HModel, d.HBatchNo, d.HWhID, d.HStockPlaceID,
    d.HSourceInterID, d.HSourceEntryID, d.HSourceBillNo, sum(d.HQtyMust), 0, 0, @HMouldManagerCtl, @HFIFOCtl, @HSimpleMode
from KF_PonderationBillMain_Temp d
left join h_v_IF_Material m on m.HItemID = d.HMaterID
where d.HInterID = @HInterID and d.HBillType = @HBillType and d.HQty = 0
    and not exists (select 1 from KF_PonderationBillMain_Temp t where t.HInterID = d.HInterID and t.HBillType = d.HBillType and t.HQty <> 0
        and t.HMaterID = d.HMaterID and t.HSourceInterID = d.HSourceInterID and t.HSourceEntryID = d.HSourceEntryID)
group by d.HInterID, d.HBillType, d.HMaterID, m.HNumber, m.HName, m.HModel, d.HBatchNo, d.HWhID, d.HStockPlaceID, d.HSourceInterID, d.HSourceEntryID, d.HSourceBillNo
order by HMaterID, HBatchNo
GO
-- 本人、本货主未完成的扫描单
create procedure h_p_KF_GetPonderationBillMain_TempList_New @HBillType varchar(50), @HMaker nvarchar(50), @HOWNERID bigint as
select HInterID, HBillNo, HBillType, HMaker, sum(HQty) HQty, count(*) HBarCodeCount, max(HMakeDate) HMakeDate
from KF_PonderationBillMain_Temp
where HBillType = @HBillType and HMaker = @HMaker and HOWNERID = @HOWNERID
group by HInterID, HBillNo, HBillType, HMaker
order by HInterID
GO
-- 本人、本货主的出入库单
create procedure h_p_Kf_ICStockBillList @HBillType varchar(50), @HMaker nvarchar(50), @HOWNERID bigint as
select HInterID, HBillNo, HBillType, HDate, HWHID, HMaker, HBillStatus
from Kf_ICStockBillMain
where HBillType = @HBillType and HMaker = @HMaker and HOWNERID = @HOWNERID
order by HInterID desc
GO
-- 条码在WMS的库存（仓库、仓位为0时不限），扣除本单已扫数量
create procedure h_p_KF_ICInventory_WMS_GetWHAndSP @HInterID bigint, @HBillType varchar(50), @HBarCode varchar(100), @HWHID bigint, @HSPID bigint as
select i.HWHID HWhID, i.HSPID,
    sum(i.HQty) - (select isnull(sum(t.HQty), 0) from KF_PonderationBillMain_Temp t where t.HInterID = @HInterID and t.HBillType = @HBillType
        and t.HBarCode = @HBarCode and t.HWhID = i.HWHID and t.HStockPlaceID = i.HSPID) HKFQty
from Kf_ICInventory i
where i.HBarCode = @HBarCode and (i.HWHID = @HWHID or @HWHID = 0) and (i.HSPID = @HSPID or @HSPID = 0)
group by i.HWHID, i.HSPID
having sum(i.HQty) > 0
order by i.HWHID, i.HSPID
GO
-- 条码物料、批次在K3的库存，扣除本单已扫数量
create procedure h_p_IF_ICInventory_WMS_GetWHAndSP @HInterID bigint, @HBillType varchar(50), @HBarCode varchar(100), @HWHID bigint, @HSPID bigint as
select k.HWHID HWhID, k.HSPID,
    sum(k.HQty) - (select isnull(sum(t.HQty), 0) from KF_PonderationBillMain_Temp t where t.HInterID = @HInterID and t.HBillType = @HBillType
        and t.HMaterID = b.HMaterID and (t.HBatchNo = b.HBatchNo or b.HBatchNo = '') and t.HWhID = k.HWHID and t.HStockPlaceID = k.HSPID) HKFQty
from K3_ICInventory k
join Gy_BarCodeBill b on b.HMaterID = k.HMaterID and (k.HBatchNo = b.HBatchNo or b.HBatchNo = '')
where b.HBarCode = @HBarCode and k.HWHID = @HWHID and k.HSPID = @HSPID
group by k.HWHID, k.HSPID, b.HMaterID, b.HBatchNo
GO
-- 每单最多可出数量：条码物料的应扫行（HQty=0）数量之和减已扫数量，超出时返回剩余可出数量；
-- 应扫行写明该批次时只算该批次的应扫行和扫描行
create procedure h_p_Kf_CheckBarCodeQty @HInterID bigint, @HBillType varchar(50), @HBatchNo varchar(50), @HBarCode varchar(100), @HQty float as
select sum(case when t.HQty = 0 then t.HQtyMust else 0 end) - sum(t.HQty) HQtyMust
from KF_PonderationBillMain_Temp t
join Gy_BarCodeBill b on b.HMaterID = t.HMaterID
where b.HBarCode = @HBarCode and t.HInterID = @HInterID and t.HBillType = @HBillType
    and (t.HBatchNo = @HBatchNo or not exists (select 1 from KF_PonderationBillMain_Temp d where d.HInterID = t.HInterID and d.HBillType = t.HBillType
        and d.HMaterID = t.HMaterID and d.HQty = 0 and d.HBatchNo = @HBatchNo and @HBatchNo <> ''))
group by t.HMaterID
having sum(case when t.HQty = 0 then t.HQtyMust else 0 end) > 0 and @HQty > sum(case when t.HQty = 0 then t.HQtyMust else 0 end) - sum(t.HQty)
GO
-- 条码在仓库、仓位的WMS库存（6参：辅助属性、批号、计划跟踪号；4参时第4个参数是批号）
create procedure h_p_KF_ICInventory_WMS @HBarCode varchar(100), @HWHID bigint, @HSPID bigint, @HAuxPropID varchar(50), @HBatchNo varchar(50) = null, @HMTONo varchar(50) = null as
select sum(HQty) HQty
from Kf_ICInventory
where HBarCode = @HBarCode and HWHID = @HWHID and HSPID = @HSPID
    and ((@HBatchNo is null and (HBatchNo = @HAuxPropID or @HAuxPropID = ''))
      or (@HBatchNo is not null and convert(varchar(50), HAuxPropID) = @HAuxPropID and (HBatchNo = @HBatchNo or @HBatchNo = '') and (HMTONo = @HMTONo or @HMTONo = '')))
group by HBarCode
GO
-- 条码物料、批次在K3仓库、仓位的库存
create procedure h_p_IF_ICInventory @HBarCode varchar(100), @HWHID bigint, @HSPID bigint as
select sum(k.HQty) HQty
from K3_ICInventory k
join Gy_BarCodeBill b on b.HMaterID = k.HMaterID and (k.HBatchNo = b.HBatchNo or b.HBatchNo = '')
where b.HBarCode = @HBarCode and k.HWHID = @HWHID and k.HSPID = @HSPID
group by b.HMaterID
GO
-- 条码与客户料号校验：0 通过
create procedure h_p_CheakBarCodeAndCP @HCusID bigint, @HCPStr varchar(100), @HBarCode varchar(100) as
select case when not exists (select 1 from Gy_BarCodeBill where HBarCode = @HBarCode) then 1
        when not exists (select 1 from Gy_BarCodeBill b join K3_CusMaterial c on c.HMaterID = b.HMaterID
            where b.HBarCode = @HBarCode and c.HCusID = @HCusID and c.HCusMaterNumber = @HCPStr) then 2
        else 0 end HBack,
    case when not exists (select 1 from Gy_BarCodeBill where HBarCode = @HBarCode) then '条码不存在！'
        when not exists (select 1 from Gy_BarCodeBill b join K3_CusMaterial c on c.HMaterID = b.HMaterID
            where b.HBarCode = @HBarCode and c.HCusID = @HCusID and c.HCusMaterNumber = @HCPStr) then '条码物料与客户料号不符！'
        else '' end HBackRemark
GO
-- 本单扫描的条码在其仓库、仓位是否有库存
create procedure h_p_KF_ICInventory_WMS_GetWHAndSPAndBC @HInterID bigint, @HBarCode varchar(100) as
select i.HBarCode, i.HWHID HWhID, i.HSPID, sum(i.HQty) HQty
from Kf_ICInventory i
where i.HBarCode = @HBarCode
    and exists (select 1 from KF_PonderationBillMain_Temp t where t.HInterID = @HInterID and t.HBarCode = i.HBarCode and t.HWhID = i.HWHID and t.HStockPlaceID = i.HSPID)
group by i.HBarCode, i.HWHID, i.HSPID
having sum(i.HQty) > 0
GO
-- 盘点：扫描数量与账存数量
create procedure h_p_KF_PonderationBillMain_Temp_CheckStock @HInterID bigint, @HBillType varchar(50) as
select t.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, t.HWhID, t.HStockPlaceID, t.HBatchNo, sum(t.HQty) HQty,
    (select isnull(sum(i.HQty), 0) from Kf_ICInventory i where i.HMaterID = t.HMaterID and i.HWHID = t.HWhID and i.HSPID = t.HStockPlaceID and i.HBatchNo = t.HBatchNo) HKFQty
from KF_PonderationBillMain_Temp t
left join h_v_IF_Material m on m.HItemID = t.HMaterID
where t.HInterID = @HInterID and t.HBillType = @HBillType
group by t.HMaterID, m.HNumber, m.HName, t.HWhID, t.HStockPlaceID, t.HBatchNo
order by t.HMaterID, t.HWhID, t.HStockPlaceID, t.HBatchNo
GO
-- 子项目：按源单行汇总
create procedure h_p_KF_PonderationBillMain_Temp_Sub @HInterID bigint, @HBillType varchar(50) as
select t.HSourceInterID, t.HSourceEntryID, t.HSourceBillNo, t.HSourceBillType, t.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName,
    max(t.HQtyMust) HQtyMust, sum(t.HQty) HQty
from KF_PonderationBillMain_Temp t
left join h_v_IF_Material m on m.HItemID = t.HMaterID
where t.HInterID = @HInterID and t.HBillType = @HBillType
group by t.HSourceInterID, t.HSourceEntryID, t.HSourceBillNo, t.HSourceBillType, t.HMaterID, m.HNumber, m.HName
order by t.HSourceInterID, t.HSourceEntryID
GO
-- 先进先出清单（按单据内码）
create procedure h_p_KF_PonderationBillMain_Temp_FIFO @HInterID bigint, @HBillType varchar(50) as
select * from h_v_Kf_ICInventory_FIFO_Tmp_New where HInterID = @HInterID and HBillType = @HBillType order by HMaterID, HBatchNo, HBarCode
GO
-- 先进先出清单（按单据号）
create procedure h_p_KF_PonderationBillMain_Temp_FIFO_Bill @HBillNo varchar(50), @HBillType varchar(50) as
select * from h_v_Kf_ICInventory_FIFO_Tmp_New where HBillNo = @HBillNo and HBillType = @HBillType order by HMaterID, HBatchNo, HBarCode
GO
-- 扫描单列表（sWhere 当作单号或条码），每张扫描单一行
create procedure h_p_KF_GetPonderationBillMain_TempList @HBillType varchar(50), @HWhere varchar(4000) as
select HInterID, HBillNo, HBillType, max(HMaker) HMaker, sum(HQty) HQty, sum(case when HQty <> 0 then 1 else 0 end) HBarCodeCount, max(HMakeDate) HMakeDate
from KF_PonderationBillMain_Temp
where HBillType = @HBillType
    and (ltrim(rtrim(@HWhere)) = '' or ltrim(@HWhere) like 'and %' or ltrim(@HWhere) like 'where %' or HBillNo = @HWhere or HBarCode = @HWhere)
group by HInterID, HBillNo, HBillType
order by HInterID
GO
-- 换箱：扫描单的条码行（sWhere 当作单号或条码）
create procedure h_p_KF_GetPonderationBillMain_TempList_ChangeBox @HBillType varchar(50), @HWhere varchar(4000) as
select HItemID, HInterID, HBillNo, HBillType, HBarCode, HBarCode_Pack, HMaterID, HBatchNo, HWhID, HStockPlaceID, HQty
from KF_PonderationBillMain_Temp
where HBillType = @HBillType
    and (ltrim(rtrim(@HWhere)) = '' or ltrim(@HWhere) like 'and %' or ltrim(@HWhere) like 'where %' or HBillNo = @HWhere or HBarCode = @HWhere)
order by HInterID, HItemID
GO
-- 条码的物料信息（sWhere 当作条码）
create procedure h_p_KF_ICInventory_BarCodeMater_Main @HWhere varchar(4000) as
select b.HBarCode, b.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, m.HModel HMaterModel, b.HBatchNo, b.HQty,
    (select isnull(sum(i.HQty), 0) from Kf_ICInventory i where i.HBarCode = b.HBarCode) HKFQty
from Gy_BarCodeBill b
left join h_v_IF_Material m on m.HItemID = b.HMaterID
where ltrim(rtrim(@HWhere)) = '' or ltrim(@HWhere) like 'and %' or ltrim(@HWhere) like 'where %' or b.HBarCode = @HWhere
order by b.HBarCode
GO
-- 条码所属物料的库存（sWhere 当作条码）
create procedure h_p_KF_ICInventory_BarCodeMater_Sub @HWhere varchar(4000) as
select i.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, i.HWHID, w.HName HWHName, i.HSPID, sp.HName HSPName, i.HBatchNo, i.HBarCode, i.HQty
from Kf_ICInventory i
left join h_v_IF_Material m on m.HItemID = i.HMaterID
left join h_v_IF_Warehouse w on w.HItemID = i.HWHID
left join h_v_IF_StockPlace sp on sp.HItemID = i.HSPID
where i.HQty <> 0
    and (ltrim(rtrim(@HWhere)) = '' or ltrim(@HWhere) like 'and %' or ltrim(@HWhere) like 'where %'
        or i.HBarCode = @HWhere or exists (select 1 from Gy_BarCodeBill b where b.HBarCode = @HWhere and b.HMaterID = i.HMaterID))
order by i.HMaterID, i.HWHID, i.HSPID, i.HBatchNo, i.HBarCode
GO
-- 库位条码：仓位里的条码库存（sWhere 当作仓位代码）
create procedure h_p_KF_ICInventory_BarCodeSP_Sub @HWhere varchar(4000) as
select i.HSPID, sp.HNumber HSPNumber, sp.HName HSPName, i.HWHID, i.HBarCode, i.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, i.HBatchNo, i.HQty
from Kf_ICInventory i
left join h_v_IF_StockPlace sp on sp.HItemID = i.HSPID
left join h_v_IF_Material m on m.HItemID = i.HMaterID
where i.HQty <> 0
    and (ltrim(rtrim(@HWhere)) = '' or ltrim(@HWhere) like 'and %' or ltrim(@HWhere) like 'where %' or sp.HNumber = @HWhere)
order by i.HSPID, i.HMaterID, i.HBarCode
GO
-- 库位条码：仓位里按物料汇总的库存（sWhere 当作仓位代码）
create procedure h_p_KF_ICInventory_BarCodeSP_Main @HWhere varchar(4000) as
select i.HSPID, sp.HNumber HSPNumber, sp.HName HSPName, i.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, sum(i.HQty) HQty
from Kf_ICInventory i
left join h_v_IF_StockPlace sp on sp.HItemID = i.HSPID
left join h_v_IF_Material m on m.HItemID = i.HMaterID
where ltrim(rtrim(@HWhere)) = '' or ltrim(@HWhere) like 'and %' or ltrim(@HWhere) like 'where %' or sp.HNumber = @HWhere
group by i.HSPID, sp.HNumber, sp.HName, i.HMaterID, m.HNumber, m.HName
having sum(i.HQty) <> 0
order by i.HSPID, i.HMaterID
GO
-- 条码库存（仓库、仓位为0时不限）
create procedure h_p_KF_ICInventoryByBarCodeList @HBarCode varchar(100), @HWHID bigint, @HSPID bigint as
select i.HBarCode, i.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, i.HWHID, w.HName HWHName, i.HSPID, sp.HName HSPName, i.HBatchNo, i.HQty
from Kf_ICInventory i
left join h_v_IF_Material m on m.HItemID = i.HMaterID
left join h_v_IF_Warehouse w on w.HItemID = i.HWHID
left join h_v_IF_StockPlace sp on sp.HItemID = i.HSPID
where i.HBarCode = @HBarCode and (i.HWHID = @HWHID or @HWHID = 0) and (i.HSPID = @HSPID or @HSPID = 0) and i.HQty <> 0
order by i.HWHID, i.HSPID, i.HBatchNo
GO
-- 物料库存（仓库为0或不传时不限）
create procedure h_p_KF_ICInventoryByMaterID @HMaterID bigint, @HWHID bigint = 0 as
select i.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, i.HWHID, w.HName HWHName, i.HSPID, sp.HName HSPName, i.HBatchNo, i.HBarCode, i.HQty
from Kf_ICInventory i
left join h_v_IF_Material m on m.HItemID = i.HMaterID
left join h_v_IF_Warehouse w on w.HItemID = i.HWHID
left join h_v_IF_StockPlace sp on sp.HItemID = i.HSPID
where i.HMaterID = @HMaterID and (i.HWHID = @HWHID or @HWHID = 0) and i.HQty <> 0
order by i.HWHID, i.HSPID, i.HBatchNo, i.HBarCode
GO
-- 先进先出检查：扫描的批次须在先进先出清单中，且数量不超出清单
create procedure h_p_Kf_ICInventory_FIFO_Tmp_Check @HInterID bigint, @HBillType varchar(50) as
select case when exists (select 1 from KF_PonderationBillMain_Temp t where t.HInterID = @HInterID and t.HBillType = @HBillType and t.HQty > 0
            and not exists (select 1 from Kf_ICInventory_FIFO_Tmp f where f.HInterID = t.HInterID and f.HBillType = t.HBillType and f.HlineStatus = 0 and f.HQty > 0
                and f.HMaterID = t.HMaterID and f.HBatchNo = t.HBatchNo)) then 1
        when exists (select 1 from Kf_ICInventory_FIFO_Tmp f where f.HInterID = @HInterID and f.HBillType = @HBillType and f.HlineStatus = 0 and f.HQty > 0
            and (select isnull(sum(t.HQty), 0) from KF_PonderationBillMain_Temp t where t.HInterID = f.HInterID and t.HBillType = f.HBillType and t.HBarCode = f.HBarCode) > f.HQty) then 1
        else 0 end HBack,
    case when exists (select 1 from KF_PonderationBillMain_Temp t where t.HInterID = @HInterID and t.HBillType = @HBillType and t.HQty > 0
            and not exists (select 1 from Kf_ICInventory_FIFO_Tmp f where f.HInterID = t.HInterID and f.HBillType = t.HBillType and f.HlineStatus = 0 and f.HQty > 0
                and f.HMaterID = t.HMaterID and f.HBatchNo = t.HBatchNo)) then '扫描的批次不在先进先出清单中，请先出早批次！'
        when exists (select 1 from Kf_ICInventory_FIFO_Tmp f where f.HInterID = @HInterID and f.HBillType = @HBillType and f.HlineStatus = 0 and f.HQty > 0
            and (select isnull(sum(t.HQty), 0) from KF_PonderationBillMain_Temp t where t.HInterID = f.HInterID and t.HBillType = f.HBillType and t.HBarCode = f.HBarCode) > f.HQty) then '扫描数量超出先进先出清单数量！'
        else '' end HBackRemark
GO
-- K3库存（条码物料、批次，仓库、仓位）
create procedure h_p_k3_icinventory @HBarCode varchar(100), @HWHID bigint, @HSPID bigint as
select sum(k.HQty) HQty
from K3_ICInventory k
join Gy_BarCodeBill b on b.HMaterID = k.HMaterID and (k.HBatchNo = b.HBatchNo or b.HBatchNo = '')
where b.HBarCode = @HBarCode and k.HWHID = @HWHID and k.HSPID = @HSPID
group by b.HMaterID
GO
-- 稽核：条码在WMS的库存（仓库、仓位为0时不限），扣除稽核单已扫数量
create procedure h_p_KF_ICInventory_WMS_GetWHAndSP_Audit @HInterID bigint, @HBillType varchar(50), @HBarCode varchar(100), @HWHID bigint, @HSPID bigint as
select i.HWHID HWhID, i.HSPID,
    sum(i.HQty) - (select isnull(sum(t.HQty), 0) from KF_PonderationBillMain_Audit_Temp t where t.HInterID = @HInterID and t.HBillType = @HBillType
        and t.HBarCode = @HBarCode and t.HWhID = i.HWHID and t.HStockPlaceID = i.HSPID) HKFQty
from Kf_ICInventory i
where i.HBarCode = @HBarCode and (i.HWHID = @HWHID or @HWHID = 0) and (i.HSPID = @HSPID or @HSPID = 0)
group by i.HWHID, i.HSPID
having sum(i.HQty) > 0
order by i.HWHID, i.HSPID
GO
-- 稽核：条码物料、批次在K3的库存，扣除稽核单已扫数量
create procedure h_p_K3_ICInventory_WMS_GetWHAndSP_Audit @HInterID bigint, @HBillType varchar(50), @HBarCode varchar(100), @HWHID bigint, @HSPID bigint as
select k.HWHID HWhID, k.HSPID,
    sum(k.HQty) - (select isnull(sum(t.HQty), 0) from KF_PonderationBillMain_Audit_Temp t where t.HInterID = @HInterID and t.HBillType = @HBillType
        and t.HMaterID = b.HMaterID and (t.HBatchNo = b.HBatchNo or b.HBatchNo = '') and t.HWhID = k.HWHID and t.HStockPlaceID = k.HSPID) HKFQty
from K3_ICInventory k
join Gy_BarCodeBill b on b.HMaterID = k.HMaterID and (k.HBatchNo = b.HBatchNo or b.HBatchNo = '')
where b.HBarCode = @HBarCode and k.HWHID = @HWHID and k.HSPID = @HSPID
group by k.HWHID, k.HSPID, b.HMaterID, b.HBatchNo
GO
-- 稽核：条码是否已在本稽核单
create procedure h_p_KF_CheckInfoByBarCode_Audit @HInterID bigint, @HBarCode varchar(100) as
select HItemID, HInterID, HBarCode, HQty from KF_PonderationBillMain_Audit_Temp where HInterID = @HInterID and HBarCode = @HBarCode
GO
-- 稽核盘点：扫描数量与账存数量
create procedure h_p_KF_PonderationBillMain_Audit_Temp_CheckStock @HInterID bigint, @HBillType varchar(50) as
select t.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, t.HWhID, t.HStockPlaceID, t.HBatchNo, sum(t.HQty) HQty,
    (select isnull(sum(i.HQty), 0) from Kf_ICInventory i where i.HMaterID = t.HMaterID and i.HWHID = t.HWhID and i.HSPID = t.HStockPlaceID and i.HBatchNo = t.HBatchNo) HKFQty
from KF_PonderationBillMain_Audit_Temp t
left join h_v_IF_Material m on m.HItemID = t.HMaterID
where t.HInterID = @HInterID and t.HBillType = @HBillType
group by t.HMaterID, m.HNumber, m.HName, t.HWhID, t.HStockPlaceID, t.HBatchNo
order by t.HMaterID, t.HWhID, t.HStockPlaceID, t.HBatchNo
GO
-- 稽核单列表（sWhere 当作单号或条码）
create procedure h_p_KF_GetPonderationBillMain_Audit_TempList @HBillType varchar(50), @HWhere varchar(4000) as
select HInterID, HBillNo, HBillType, HMaker, sum(HQty) HQty, count(*) HBarCodeCount, max(HMakeDate) HMakeDate
from KF_PonderationBillMain_Audit_Temp
where HBillType = @HBillType
    and (ltrim(rtrim(@HWhere)) = '' or ltrim(@HWhere) like 'and %' or ltrim(@HWhere) like 'where %' or HBillNo = @HWhere or HBarCode = @HWhere)
group by HInterID, HBillNo, HBillType, HMaker
order by HInterID
GO
-- 稽核换箱：条码行（sWhere 当作单号或条码）
create procedure h_p_KF_GetPonderationBillMain_Audit_TempList_ChangeBox @HBillType varchar(50), @HWhere varchar(4000) as
select HItemID, HInterID, HBillNo, HBillType, HBarCode, HVDAPack, HMaterID, HBatchNo, HWhID, HStockPlaceID, HQty
from KF_PonderationBillMain_Audit_Temp
where HBillType = @HBillType
    and (ltrim(rtrim(@HWhere)) = '' or ltrim(@HWhere) like 'and %' or ltrim(@HWhere) like 'where %' or HBillNo = @HWhere or HBarCode = @HWhere)
order by HInterID, HItemID
GO
