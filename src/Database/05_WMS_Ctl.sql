-- 出入库条码临时表维护（ClsKF_PonderationBillMain_Temp_Ctl）：先进先出清单、WMS出入库单表体、本地源单表，以及条码检查、扫描增加、源单导入、删除的存储过程

-- 先进先出清单（按源单物料列出可出库的库存条码）
create table Kf_ICInventory_FIFO_Tmp (
    HItemID bigint identity(1,1) primary key,
    HInterID bigint default 0,
    HBillNo varchar(50) default '',
    HBillType varchar(50) default '',
    HMaterID bigint default 0,
    HWHID bigint default 0,
    HSPID bigint default 0,
    HBatchNo varchar(50) default '',
    HBarCode varchar(100) default '',
    HQty float default 0,
    HSumQtyMust float default 0,
    HSourceInterID bigint default 0,
    HSourceEntryID bigint default 0,
    HSourceBillType varchar(50) default '',
    HSourceBillNo varchar(50) default '',
    HlineStatus int default 0
)
GO
-- WMS出入库单表体
create table Kf_ICStockBillSub_WMS (
    HInterID bigint not null,
    HEntryID bigint default 0,
    HBillType varchar(50) default ''
)
GO
-- 本地源单表体（K3源单由h_p_WMS_ERPSourceBillToLocal复制而来，或本系统自己的源单）
create table WMS_SourceBillEntry (
    HBillNo varchar(50) not null,
    HBillType varchar(50) not null,
    HInterID bigint not null,
    HEntryID bigint not null,
    HMaterID bigint default 0,
    HAuxPropID bigint default 0,
    HMTONo varchar(50) default '',
    HBatchNo varchar(50) default '',
    HWHID bigint default 0,
    HSPID bigint default 0,
    HQty float default 0,
    HRelationQty float default 0,
    HUnitQty float default 0,
    HPlanMode bigint default 0
)
GO
-- 条码未扫描数量：条码已扫完，或输入数量超过未扫描数量时返回未扫描数量
create procedure h_p_IF_IsBarCode @HBarCode varchar(100), @HQty float as
select r.HQty from (select b.HQty - isnull((select sum(t.HQty) from KF_PonderationBillMain_Temp t where t.HBarCode = b.HBarCode), 0) HQty
    from Gy_BarCodeBill b where b.HBarCode = @HBarCode) r
where r.HQty <= 0 or r.HQty < @HQty
GO
-- 条码是否已扫入同类型的单据（临时表中，或其他已保存的单据中）：有行即不允许再扫
create procedure h_p_WMS_CheckBarCodeInTemp @HInterID bigint, @HBarCode varchar(100), @HBillType varchar(50) as
select HInterID, HBillNo from KF_PonderationBillMain_Temp where HBarCode = @HBarCode and HBillType = @HBillType and HQty <> 0
union all
select s.HInterID, m.HBillNo from Kf_ICStockBillSub s join Kf_ICStockBillMain m on m.HInterID = s.HInterID
where s.HBarCode = @HBarCode and m.HBillType = @HBillType and s.HInterID <> @HInterID
GO
-- 条码是否已按同一仓库仓位、同一红蓝字扫入本单
create procedure h_p_WMS_CheckBarCodeInTemp2 @HInterID bigint, @HBarCode varchar(100), @HBillType varchar(50), @HWhID bigint, @HSPID bigint, @HSCWHID bigint, @HSCSPID bigint, @HRedBlueFlag bit as
select HInterID, HBillNo from KF_PonderationBillMain_Temp
where HInterID = @HInterID and HBarCode = @HBarCode and HBillType = @HBillType and HQty <> 0
  and HWhID = @HWhID and HStockPlaceID = @HSPID and HSCWHID = @HSCWHID and HOutStockPlaceID = @HSCSPID and HRedBlueFlag = @HRedBlueFlag
GO
-- 扫描条码：按条码档案的物料、批次、数量增加一行（本单已扫的条码不再增加）
create procedure h_p_KF_PonderationBillMain_Temp_Add @HInterID bigint, @HWhID bigint, @HBillType varchar(50), @HBarCode varchar(100), @HSourceInterID bigint, @HSourceEntryID bigint, @HSourceBillType varchar(50), @HMaker nvarchar(50) as
insert into KF_PonderationBillMain_Temp (HInterID, HBillNo, HBillType, HMaterID, HWhID, HQty, HQtyMust, HAuxPropID, HBatchNo, HBarCode, HMTONo, HMaker, HMakeDate, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo)
select @HInterID, isnull((select max(x.HBillNo) from KF_PonderationBillMain_Temp x where x.HInterID = @HInterID and x.HBillType = @HBillType), ''), @HBillType,
    b.HMaterID, @HWhID, b.HQty, 0, b.HAuxPropID, b.HBatchNo, b.HBarCode, b.HMTONo, @HMaker, getdate(), @HSourceInterID, @HSourceEntryID, @HSourceBillType,
    isnull((select max(x.HSourceBillNo) from KF_PonderationBillMain_Temp x where x.HInterID = @HInterID and x.HSourceInterID = @HSourceInterID and x.HSourceEntryID = @HSourceEntryID and x.HQty = 0), '')
from Gy_BarCodeBill b
where b.HBarCode = @HBarCode
  and not exists (select 1 from KF_PonderationBillMain_Temp t where t.HInterID = @HInterID and t.HBillType = @HBillType and t.HBarCode = @HBarCode)
GO
-- 按所选源单行扫描条码：仓库、仓位、源单号取自该源单行
create procedure h_p_KF_PonderationBillMain_Temp_Add_Select @HInterID bigint, @HBillNo varchar(50), @HBillType varchar(50), @HBarCode varchar(100), @HMaker nvarchar(50), @HSourceInterID bigint, @HSourceEntryID bigint as
insert into KF_PonderationBillMain_Temp (HInterID, HBillNo, HBillType, HMaterID, HWhID, HStockPlaceID, HSCWHID, HOutStockPlaceID, HQty, HQtyMust, HAuxPropID, HBatchNo, HBarCode, HMTONo, HMaker, HMakeDate, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo)
select @HInterID, @HBillNo, @HBillType, b.HMaterID, isnull(s.HWhID, 0), isnull(s.HStockPlaceID, 0), isnull(s.HSCWHID, 0), isnull(s.HOutStockPlaceID, 0),
    b.HQty, 0, b.HAuxPropID, b.HBatchNo, b.HBarCode, b.HMTONo, @HMaker, getdate(), @HSourceInterID, @HSourceEntryID, isnull(s.HSourceBillType, ''), isnull(s.HSourceBillNo, '')
from Gy_BarCodeBill b
left join KF_PonderationBillMain_Temp s on s.HItemID = (select min(x.HItemID) from KF_PonderationBillMain_Temp x
    where x.HInterID = @HInterID and x.HSourceInterID = @HSourceInterID and x.HSourceEntryID = @HSourceEntryID and x.HQty = 0)
where b.HBarCode = @HBarCode
  and not exists (select 1 from KF_PonderationBillMain_Temp t where t.HInterID = @HInterID and t.HBillType = @HBillType and t.HBarCode = @HBarCode)
GO
-- 出库扫描条码，源单取本单同物料的源单行；7个参数的调用（仓库、调出仓库、制单人）以@HMaker为空识别，其第6、7个参数是调出仓库、制单人
create procedure h_p_KF_PonderationBillMain_Temp_Add_Sell @HInterID bigint, @HBillNo varchar(50), @HBillType varchar(50), @HBarCode varchar(100), @HWhID bigint, @HStockPlaceID bigint, @HSCWHID nvarchar(50), @HOutStockPlaceID bigint = null, @HMaker nvarchar(50) = null, @HRedBlueFlag bit = null as
insert into KF_PonderationBillMain_Temp (HInterID, HBillNo, HBillType, HMaterID, HWhID, HStockPlaceID, HSCWHID, HOutStockPlaceID, HQty, HQtyMust, HAuxPropID, HBatchNo, HBarCode, HMTONo, HMaker, HMakeDate, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HRedBlueFlag)
select @HInterID, @HBillNo, @HBillType, b.HMaterID, @HWhID,
    case when @HMaker is null then 0 else @HStockPlaceID end,
    case when @HMaker is null then @HStockPlaceID else @HSCWHID end,
    isnull(@HOutStockPlaceID, 0), b.HQty, 0, b.HAuxPropID, b.HBatchNo, b.HBarCode, b.HMTONo,
    case when @HMaker is null then @HSCWHID else @HMaker end, getdate(),
    isnull(s.HSourceInterID, 0), isnull(s.HSourceEntryID, 0), isnull(s.HSourceBillType, ''), isnull(s.HSourceBillNo, ''), isnull(@HRedBlueFlag, 0)
from Gy_BarCodeBill b
left join KF_PonderationBillMain_Temp s on s.HItemID = (select min(x.HItemID) from KF_PonderationBillMain_Temp x
    where x.HInterID = @HInterID and x.HBillType = @HBillType and x.HMaterID = b.HMaterID and x.HQty = 0)
where b.HBarCode = @HBarCode
  and not exists (select 1 from KF_PonderationBillMain_Temp t where t.HInterID = @HInterID and t.HBillType = @HBillType and t.HBarCode = @HBarCode)
GO
-- 按输入的物料、数量扫描条码（批次取自条码档案），源单取本单同物料的源单行
create procedure h_p_KF_PonderationBillMain_Temp_Add_Check @HInterID bigint, @HBillNo varchar(50), @HBillType varchar(50), @HMaterID bigint, @HQty float, @HBarCode varchar(100), @HMaker nvarchar(50), @HRedBlueFlag bit as
insert into KF_PonderationBillMain_Temp (HInterID, HBillNo, HBillType, HMaterID, HWhID, HStockPlaceID, HQty, HQtyMust, HBatchNo, HBarCode, HMaker, HMakeDate, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HRedBlueFlag)
select @HInterID, @HBillNo, @HBillType, @HMaterID, isnull(s.HWhID, 0), isnull(s.HStockPlaceID, 0), @HQty, 0,
    isnull((select max(b.HBatchNo) from Gy_BarCodeBill b where b.HBarCode = @HBarCode), ''), @HBarCode, @HMaker, getdate(),
    isnull(s.HSourceInterID, 0), isnull(s.HSourceEntryID, 0), isnull(s.HSourceBillType, ''), isnull(s.HSourceBillNo, ''), @HRedBlueFlag
from (select 0 HNone) d
left join KF_PonderationBillMain_Temp s on s.HItemID = (select min(x.HItemID) from KF_PonderationBillMain_Temp x
    where x.HInterID = @HInterID and x.HBillType = @HBillType and x.HMaterID = @HMaterID and x.HQty = 0)
where @HBarCode = '' or not exists (select 1 from KF_PonderationBillMain_Temp t where t.HInterID = @HInterID and t.HBillType = @HBillType and t.HBarCode = @HBarCode and t.HQty <> 0)
GO
-- 常规物料（无条码）按数量增加一行，源单取本单同物料的源单行
create procedure h_p_KF_PonderationBillMain_Temp_Add_ChangGui @HInterID bigint, @HBillType varchar(50), @HMaterID bigint, @HQty float as
insert into KF_PonderationBillMain_Temp (HInterID, HBillNo, HBillType, HMaterID, HWhID, HStockPlaceID, HQty, HQtyMust, HAuxPropID, HMTONo, HMakeDate, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo)
select @HInterID, isnull(s.HBillNo, ''), @HBillType, @HMaterID, isnull(s.HWhID, 0), isnull(s.HStockPlaceID, 0), @HQty, 0, isnull(s.HAuxPropID, 0), isnull(s.HMTONo, ''), getdate(),
    isnull(s.HSourceInterID, 0), isnull(s.HSourceEntryID, 0), isnull(s.HSourceBillType, ''), isnull(s.HSourceBillNo, '')
from (select 0 HNone) d
left join KF_PonderationBillMain_Temp s on s.HItemID = (select min(x.HItemID) from KF_PonderationBillMain_Temp x
    where x.HInterID = @HInterID and x.HBillType = @HBillType and x.HMaterID = @HMaterID and x.HQty = 0)
GO
-- 常规物料按批次、仓库仓位、源单行增加数量；13个参数的调用（无计划跟踪号）以@HQty为空识别，其第5个起各参数前移一位
create procedure h_p_KF_PonderationBillMain_Temp_Add_BatchNo @HInterID bigint, @HBillType varchar(50), @HMaterID bigint, @HAuxPropID bigint, @HMTONo varchar(50), @HWhID bigint, @HSPID bigint, @HSCWhID bigint, @HSCSPID varchar(50), @HBatchNo varchar(50), @HSourceInterID bigint, @HSourceEntryID varchar(50), @HBarCode varchar(100), @HQty float = null as
insert into KF_PonderationBillMain_Temp (HInterID, HBillNo, HBillType, HMaterID, HAuxPropID, HMTONo, HWhID, HStockPlaceID, HSCWHID, HOutStockPlaceID, HBatchNo, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HBarCode, HQty, HQtyMust, HMakeDate)
select @HInterID, isnull(s.HBillNo, ''), @HBillType, @HMaterID, @HAuxPropID,
    case when @HQty is null then '' else @HMTONo end,
    case when @HQty is null then @HMTONo else @HWhID end,
    case when @HQty is null then @HWhID else @HSPID end,
    case when @HQty is null then @HSPID else @HSCWhID end,
    case when @HQty is null then @HSCWhID else @HSCSPID end,
    case when @HQty is null then @HSCSPID else @HBatchNo end,
    case when @HQty is null then @HBatchNo else @HSourceInterID end,
    case when @HQty is null then @HSourceInterID else @HSourceEntryID end,
    isnull(s.HSourceBillType, ''), isnull(s.HSourceBillNo, ''),
    case when @HQty is null then @HSourceEntryID else @HBarCode end,
    case when @HQty is null then @HBarCode else @HQty end, 0, getdate()
from (select 0 HNone) d
left join KF_PonderationBillMain_Temp s on s.HItemID = (select min(x.HItemID) from KF_PonderationBillMain_Temp x
    where x.HInterID = @HInterID and x.HBillType = @HBillType and x.HQty = 0
      and x.HSourceInterID = case when @HQty is null then @HBatchNo else @HSourceInterID end
      and x.HSourceEntryID = case when @HQty is null then @HSourceInterID else @HSourceEntryID end)
GO
-- 常规物料按批次、仓库仓位、源单行减少数量：从最后一行往前扣减，直到扣完，扣完的行删除（参数同h_p_KF_PonderationBillMain_Temp_Add_BatchNo）
-- 每行余下：本行及其后各同条件行的数量之和减去减少数量，不小于0、不大于本行数量
create procedure h_p_KF_PonderationBillMain_Temp_Clear_BatchNo @HInterID bigint, @HBillType varchar(50), @HMaterID bigint, @HAuxPropID bigint, @HMTONo varchar(50), @HWhID bigint, @HSPID bigint, @HSCWhID bigint, @HSCSPID varchar(50), @HBatchNo varchar(50), @HSourceInterID bigint, @HSourceEntryID varchar(50), @HBarCode varchar(100), @HQty float = null as
update KF_PonderationBillMain_Temp set HQty = (select case when sum(y.HQty) - case when @HQty is null then @HBarCode else @HQty end < 0 then 0
        when sum(y.HQty) - case when @HQty is null then @HBarCode else @HQty end > KF_PonderationBillMain_Temp.HQty then KF_PonderationBillMain_Temp.HQty
        else sum(y.HQty) - case when @HQty is null then @HBarCode else @HQty end end
    from KF_PonderationBillMain_Temp y
    where y.HItemID >= KF_PonderationBillMain_Temp.HItemID and y.HInterID = KF_PonderationBillMain_Temp.HInterID and y.HBillType = KF_PonderationBillMain_Temp.HBillType
      and y.HMaterID = KF_PonderationBillMain_Temp.HMaterID and y.HAuxPropID = KF_PonderationBillMain_Temp.HAuxPropID and y.HQtyMust = 0 and y.HQty > 0
      and y.HMTONo = KF_PonderationBillMain_Temp.HMTONo and y.HWhID = KF_PonderationBillMain_Temp.HWhID and y.HStockPlaceID = KF_PonderationBillMain_Temp.HStockPlaceID
      and y.HSCWHID = KF_PonderationBillMain_Temp.HSCWHID and y.HOutStockPlaceID = KF_PonderationBillMain_Temp.HOutStockPlaceID and y.HBatchNo = KF_PonderationBillMain_Temp.HBatchNo
      and y.HSourceInterID = KF_PonderationBillMain_Temp.HSourceInterID and y.HSourceEntryID = KF_PonderationBillMain_Temp.HSourceEntryID and y.HBarCode = KF_PonderationBillMain_Temp.HBarCode)
where HItemID in (select x.HItemID from KF_PonderationBillMain_Temp x
    where x.HInterID = @HInterID and x.HBillType = @HBillType and x.HMaterID = @HMaterID and x.HAuxPropID = @HAuxPropID and x.HQtyMust = 0 and x.HQty > 0
      and x.HMTONo = case when @HQty is null then '' else @HMTONo end
      and x.HWhID = case when @HQty is null then @HMTONo else @HWhID end
      and x.HStockPlaceID = case when @HQty is null then @HWhID else @HSPID end
      and x.HSCWHID = case when @HQty is null then @HSPID else @HSCWhID end
      and x.HOutStockPlaceID = case when @HQty is null then @HSCWhID else @HSCSPID end
      and x.HBatchNo = case when @HQty is null then @HSCSPID else @HBatchNo end
      and x.HSourceInterID = case when @HQty is null then @HBatchNo else @HSourceInterID end
      and x.HSourceEntryID = case when @HQty is null then @HSourceInterID else @HSourceEntryID end
      and x.HBarCode = case when @HQty is null then @HSourceEntryID else @HBarCode end);
delete from KF_PonderationBillMain_Temp where HInterID = @HInterID and HBillType = @HBillType and HMaterID = @HMaterID and HQtyMust = 0 and HQty <= 0
GO
-- 盘点：把仓库（仓位为0时整个仓库）的即时库存按物料、批次汇总加为账存行（HQtyMust=账存数量，HQty=0）
create procedure h_p_Kf_CheckStock_Add @HInterID bigint, @HBillNo varchar(50), @HBillType varchar(50), @HWHID bigint, @HSPID bigint as
insert into KF_PonderationBillMain_Temp (HInterID, HBillNo, HBillType, HMaterID, HWhID, HStockPlaceID, HQty, HQtyMust, HAuxPropID, HBatchNo, HMTONo, HMakeDate)
select @HInterID, @HBillNo, @HBillType, i.HMaterID, i.HWHID, i.HSPID, 0, sum(i.HQty), i.HAuxPropID, i.HBatchNo, i.HMTONo, getdate()
from Kf_ICInventory i
where i.HWHID = @HWHID and (i.HSPID = @HSPID or @HSPID = 0)
  and not exists (select 1 from KF_PonderationBillMain_Temp t where t.HInterID = @HInterID and t.HBillType = @HBillType and t.HQty = 0
      and t.HMaterID = i.HMaterID and t.HWhID = i.HWHID and t.HStockPlaceID = i.HSPID and t.HBatchNo = i.HBatchNo and t.HAuxPropID = i.HAuxPropID and t.HMTONo = i.HMTONo)
group by i.HMaterID, i.HWHID, i.HSPID, i.HAuxPropID, i.HBatchNo, i.HMTONo
having sum(i.HQty) <> 0
GO
-- 盘点单库存判断：账存行与当前即时库存不一致的行数（0为通过）
create procedure h_p_Kf_CheckStockBill_ICInventory @HInterID bigint as
select count(*) HBack from KF_PonderationBillMain_Temp t
where t.HInterID = @HInterID and t.HQty = 0 and t.HQtyMust <> isnull((select sum(i.HQty) from Kf_ICInventory i
    where i.HMaterID = t.HMaterID and i.HWHID = t.HWhID and i.HSPID = t.HStockPlaceID and i.HBatchNo = t.HBatchNo and i.HAuxPropID = t.HAuxPropID and i.HMTONo = t.HMTONo), 0)
GO
-- 撤销出入库单及其WMS数据：0成功，1单据不存在，2已审核；HRemark为提示
create procedure h_p_WMS_ICStockBillAndWMS_Delete @HInterID bigint, @HBillNo varchar(50), @HBillType varchar(50) as
select case when not exists (select 1 from Kf_ICStockBillMain where HInterID = @HInterID and HBillNo = @HBillNo and HBillType = @HBillType) then 1
            when exists (select 1 from Kf_ICStockBillMain where HInterID = @HInterID and isnull(HChecker, '') <> '') then 2 else 0 end HBack,
       case when not exists (select 1 from Kf_ICStockBillMain where HInterID = @HInterID and HBillNo = @HBillNo and HBillType = @HBillType) then '单据不存在！'
            when exists (select 1 from Kf_ICStockBillMain where HInterID = @HInterID and isnull(HChecker, '') <> '') then '单据已审核，不能撤销！' else '撤销成功！' end HRemark;
delete from KF_PonderationBillMain_Temp where HInterID = @HInterID and HBillType = @HBillType
  and exists (select 1 from Kf_ICStockBillMain where HInterID = @HInterID and HBillNo = @HBillNo and HBillType = @HBillType and isnull(HChecker, '') = '');
delete from Kf_ICStockBillSub_WMS where HInterID = @HInterID and HBillType = @HBillType
  and exists (select 1 from Kf_ICStockBillMain where HInterID = @HInterID and HBillNo = @HBillNo and HBillType = @HBillType and isnull(HChecker, '') = '');
delete from Kf_ICStockBillSub where HInterID = @HInterID
  and exists (select 1 from Kf_ICStockBillMain where HInterID = @HInterID and HBillNo = @HBillNo and HBillType = @HBillType and isnull(HChecker, '') = '');
delete from Kf_ICStockBillMain where HInterID = @HInterID and HBillNo = @HBillNo and HBillType = @HBillType and isnull(HChecker, '') = ''
GO
-- 把K3源单的行复制到本地源单表（K3中有该单时先删旧的本地副本）
create procedure h_p_WMS_ERPSourceBillToLocal @HSourceBillNo varchar(50), @HSourceBillType varchar(50) as
delete from WMS_SourceBillEntry where HBillNo = @HSourceBillNo and HBillType = @HSourceBillType
  and exists (select 1 from K3_WMS_SourceBillEntry where HBillNo = @HSourceBillNo and HBillType = @HSourceBillType);
insert into WMS_SourceBillEntry (HBillNo, HBillType, HInterID, HEntryID, HMaterID, HAuxPropID, HMTONo, HBatchNo, HWHID, HSPID, HQty, HRelationQty, HUnitQty, HPlanMode)
select HBillNo, HBillType, HInterID, HEntryID, HMaterID, HAuxPropID, HMTONo, HBatchNo, HWHID, HSPID, HQty, HRelationQty, HUnitQty, HPlanMode
from K3_WMS_SourceBillEntry where HBillNo = @HSourceBillNo and HBillType = @HSourceBillType
GO
-- 源单导入：1源单已被关联，2源单不存在，9把源单行加为应扫行（HQtyMust=源单数量，HQty=0）
create procedure h_p_IF_SourceBill_Check_Add @HInterID bigint, @HBillNo varchar(50), @HBillType varchar(50), @HSourceBillNo varchar(50), @HSourceBillType varchar(50), @HRedBlueFlag varchar(10) as
select case when exists (select 1 from KF_PonderationBillMain_Temp where HSourceBillNo = @HSourceBillNo and HSourceBillType = @HSourceBillType) then 1
            when not exists (select 1 from WMS_SourceBillEntry where HBillNo = @HSourceBillNo and HBillType = @HSourceBillType) then 2 else 9 end HBack;
insert into KF_PonderationBillMain_Temp (HInterID, HBillNo, HBillType, HMaterID, HWhID, HStockPlaceID, HQty, HQtyMust, HAuxPropID, HBatchNo, HMTONo, HMakeDate, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HRedBlueFlag)
select @HInterID, @HBillNo, @HBillType, e.HMaterID, e.HWHID, e.HSPID, 0, e.HQty, e.HAuxPropID, e.HBatchNo, e.HMTONo, getdate(), e.HInterID, e.HEntryID, e.HBillType, e.HBillNo,
    case when @HRedBlueFlag in ('1', 'True', 'true') then 1 else 0 end
from WMS_SourceBillEntry e
where e.HBillNo = @HSourceBillNo and e.HBillType = @HSourceBillType
  and not exists (select 1 from KF_PonderationBillMain_Temp t where t.HSourceBillNo = @HSourceBillNo and t.HSourceBillType = @HSourceBillType)
GO
-- 投料单补料导入：1计划模式不符或源单已被关联，2源单不存在，9应扫数量=单位用量×补料套数（套数为0时取源单数量）
create procedure h_p_WMS_PPBOMComplementQTY @HInterID bigint, @HBillNo varchar(50), @HBillType varchar(50), @HSourceBillNo varchar(50), @HSourceBillType varchar(50), @HRedBlueFlag varchar(10), @HMaker nvarchar(50), @HPPQty float, @HPlanMode bigint as
select case when exists (select 1 from KF_PonderationBillMain_Temp where HSourceBillNo = @HSourceBillNo and HSourceBillType = @HSourceBillType) then 1
            when not exists (select 1 from WMS_SourceBillEntry where HBillNo = @HSourceBillNo and HBillType = @HSourceBillType) then 2
            when exists (select 1 from WMS_SourceBillEntry where HBillNo = @HSourceBillNo and HBillType = @HSourceBillType and HPlanMode <> @HPlanMode) then 1 else 9 end HBack;
insert into KF_PonderationBillMain_Temp (HInterID, HBillNo, HBillType, HMaterID, HWhID, HStockPlaceID, HQty, HQtyMust, HAuxPropID, HBatchNo, HMTONo, HMaker, HMakeDate, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HRedBlueFlag)
select @HInterID, @HBillNo, @HBillType, e.HMaterID, e.HWHID, e.HSPID, 0, case when @HPPQty > 0 then e.HUnitQty * @HPPQty else e.HQty end,
    e.HAuxPropID, e.HBatchNo, e.HMTONo, @HMaker, getdate(), e.HInterID, e.HEntryID, e.HBillType, e.HBillNo,
    case when @HRedBlueFlag in ('1', 'True', 'true') then 1 else 0 end
from WMS_SourceBillEntry e
where e.HBillNo = @HSourceBillNo and e.HBillType = @HSourceBillType
  and not exists (select 1 from KF_PonderationBillMain_Temp t where t.HSourceBillNo = @HSourceBillNo and t.HSourceBillType = @HSourceBillType)
  and not exists (select 1 from WMS_SourceBillEntry p where p.HBillNo = @HSourceBillNo and p.HBillType = @HSourceBillType and p.HPlanMode <> @HPlanMode)
GO
-- 本系统源单导入：1源单不存在，9把源单行加为本单的应扫行（本单原有的该源单应扫行先删除）
create procedure h_p_CLD_SourceBill_Check_Add @HInterID bigint, @HBillNo varchar(50), @HBillType varchar(50), @HSourceBillNo varchar(50), @HSourceBillType varchar(50), @HRedBlueFlag varchar(10) as
select case when exists (select 1 from WMS_SourceBillEntry where HBillNo = @HSourceBillNo and HBillType = @HSourceBillType) then 9 else 1 end HBack;
delete from KF_PonderationBillMain_Temp where HInterID = @HInterID and HBillType = @HBillType and HQty = 0 and HSourceBillNo = @HSourceBillNo and HSourceBillType = @HSourceBillType
  and exists (select 1 from WMS_SourceBillEntry where HBillNo = @HSourceBillNo and HBillType = @HSourceBillType);
insert into KF_PonderationBillMain_Temp (HInterID, HBillNo, HBillType, HMaterID, HWhID, HStockPlaceID, HQty, HQtyMust, HAuxPropID, HBatchNo, HMTONo, HMakeDate, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HRedBlueFlag)
select @HInterID, @HBillNo, @HBillType, e.HMaterID, e.HWHID, e.HSPID, 0, e.HQty, e.HAuxPropID, e.HBatchNo, e.HMTONo, getdate(), e.HInterID, e.HEntryID, e.HBillType, e.HBillNo,
    case when @HRedBlueFlag in ('1', 'True', 'true') then 1 else 0 end
from WMS_SourceBillEntry e where e.HBillNo = @HSourceBillNo and e.HBillType = @HSourceBillType
GO
-- 本系统采购源单导入：只导入未关联完的行，应扫数量=源单数量-已关联数量；1没有可导入的行，9成功
create procedure h_p_CLD_SourceBill_Check_Add_CG @HInterID bigint, @HBillNo varchar(50), @HBillType varchar(50), @HSourceBillNo varchar(50), @HSourceBillType varchar(50), @HRedBlueFlag varchar(10) as
select case when exists (select 1 from WMS_SourceBillEntry where HBillNo = @HSourceBillNo and HBillType = @HSourceBillType and HQty - HRelationQty > 0) then 9 else 1 end HBack;
delete from KF_PonderationBillMain_Temp where HInterID = @HInterID and HBillType = @HBillType and HQty = 0 and HSourceBillNo = @HSourceBillNo and HSourceBillType = @HSourceBillType
  and exists (select 1 from WMS_SourceBillEntry where HBillNo = @HSourceBillNo and HBillType = @HSourceBillType and HQty - HRelationQty > 0);
insert into KF_PonderationBillMain_Temp (HInterID, HBillNo, HBillType, HMaterID, HWhID, HStockPlaceID, HQty, HQtyMust, HAuxPropID, HBatchNo, HMTONo, HMakeDate, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HRedBlueFlag)
select @HInterID, @HBillNo, @HBillType, e.HMaterID, e.HWHID, e.HSPID, 0, e.HQty - e.HRelationQty, e.HAuxPropID, e.HBatchNo, e.HMTONo, getdate(), e.HInterID, e.HEntryID, e.HBillType, e.HBillNo,
    case when @HRedBlueFlag in ('1', 'True', 'true') then 1 else 0 end
from WMS_SourceBillEntry e where e.HBillNo = @HSourceBillNo and e.HBillType = @HSourceBillType and e.HQty - e.HRelationQty > 0
GO
-- 换箱：把K3源单行加为本单应扫行，并关联原单（@HRelationInterID、@HRelationBillNo）；1源单不存在，9成功
create procedure h_p_K3_SourceBill_Check_ChangeBox_Add @HInterID bigint, @HBillNo varchar(50), @HBillType varchar(50), @HSourceBillNo varchar(50), @HSourceBillType varchar(50), @HRedBlueFlag varchar(10), @HRelationInterID bigint, @HRelationBillNo varchar(50), @HMaker nvarchar(50) as
select case when exists (select 1 from K3_WMS_SourceBillEntry where HBillNo = @HSourceBillNo and HBillType = @HSourceBillType) then 9 else 1 end HBack;
insert into KF_PonderationBillMain_Temp (HInterID, HBillNo, HBillType, HMaterID, HWhID, HStockPlaceID, HQty, HQtyMust, HAuxPropID, HBatchNo, HMTONo, HMaker, HMakeDate, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HRelationInterID, HRelationBillNo, HRedBlueFlag)
select @HInterID, @HBillNo, @HBillType, e.HMaterID, e.HWHID, e.HSPID, 0, e.HQty, e.HAuxPropID, e.HBatchNo, e.HMTONo, @HMaker, getdate(), e.HInterID, e.HEntryID, e.HBillType, e.HBillNo,
    @HRelationInterID, @HRelationBillNo, case when @HRedBlueFlag in ('1', 'True', 'true') then 1 else 0 end
from K3_WMS_SourceBillEntry e
where e.HBillNo = @HSourceBillNo and e.HBillType = @HSourceBillType
  and not exists (select 1 from KF_PonderationBillMain_Temp t where t.HInterID = @HInterID and t.HBillType = @HBillType and t.HQty = 0 and t.HSourceBillNo = @HSourceBillNo and t.HSourceBillType = @HSourceBillType)
GO
-- 先进先出清单（K3源单）：源单各物料在该仓库的库存条码，HQty=条码库存，HSumQtyMust=源单数量；
-- 另有每个源单行一行（HQty=0，无条码，传入的仓库、源单行的仓位），供按数量扫描（AddNew_sQty_FIFO）取应扫数量和源单；1源单不存在，9成功
create procedure h_p_K3_SourceBill_Check_FIFO_Add @HInterID bigint, @HBillNo varchar(50), @HBillType varchar(50), @HSourceBillNo varchar(50), @HSourceBillType varchar(50), @HWHID bigint as
select case when exists (select 1 from K3_WMS_SourceBillEntry where HBillNo = @HSourceBillNo and HBillType = @HSourceBillType) then 9 else 1 end HBack;
delete from Kf_ICInventory_FIFO_Tmp where HInterID = @HInterID and HBillType = @HBillType
  and exists (select 1 from K3_WMS_SourceBillEntry where HBillNo = @HSourceBillNo and HBillType = @HSourceBillType);
insert into Kf_ICInventory_FIFO_Tmp (HInterID, HBillNo, HBillType, HMaterID, HWHID, HSPID, HBatchNo, HBarCode, HQty, HSumQtyMust, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HlineStatus)
select @HInterID, @HBillNo, @HBillType, e.HMaterID, i.HWHID, i.HSPID, i.HBatchNo, i.HBarCode, i.HQty, e.HQty, e.HInterID, e.HEntryID, e.HBillType, e.HBillNo, 0
from K3_WMS_SourceBillEntry e join Kf_ICInventory i on i.HMaterID = e.HMaterID and i.HWHID = @HWHID and i.HQty > 0
where e.HBillNo = @HSourceBillNo and e.HBillType = @HSourceBillType
union all
select @HInterID, @HBillNo, @HBillType, e.HMaterID, @HWHID, e.HSPID, '', '', 0, e.HQty, e.HInterID, e.HEntryID, e.HBillType, e.HBillNo, 0
from K3_WMS_SourceBillEntry e where e.HBillNo = @HSourceBillNo and e.HBillType = @HSourceBillType
GO
-- 先进先出清单（本系统源单）：调用方不传单据内码，清单记在该单据号、类型的扫描单的内码下；行同h_p_K3_SourceBill_Check_FIFO_Add；1源单不存在，9成功
create procedure h_p_CLD_SourceBill_Check_FIFO_Add @HBillNo varchar(50), @HBillType varchar(50), @HSourceBillNo varchar(50), @HSourceBillType varchar(50), @HWHID bigint as
select case when exists (select 1 from WMS_SourceBillEntry where HBillNo = @HSourceBillNo and HBillType = @HSourceBillType) then 9 else 1 end HBack;
delete from Kf_ICInventory_FIFO_Tmp where HBillNo = @HBillNo and HBillType = @HBillType
  and exists (select 1 from WMS_SourceBillEntry where HBillNo = @HSourceBillNo and HBillType = @HSourceBillType);
insert into Kf_ICInventory_FIFO_Tmp (HInterID, HBillNo, HBillType, HMaterID, HWHID, HSPID, HBatchNo, HBarCode, HQty, HSumQtyMust, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HlineStatus)
select isnull((select max(t.HInterID) from KF_PonderationBillMain_Temp t where t.HBillNo = @HBillNo and t.HBillType = @HBillType), 0),
    @HBillNo, @HBillType, l.HMaterID, l.HWHID, l.HSPID, l.HBatchNo, l.HBarCode, l.HQty, l.HSumQtyMust, l.HSourceInterID, l.HSourceEntryID, l.HSourceBillType, l.HSourceBillNo, 0
from (select e.HMaterID, i.HWHID, i.HSPID, i.HBatchNo, i.HBarCode, i.HQty, e.HQty HSumQtyMust, e.HInterID HSourceInterID, e.HEntryID HSourceEntryID, e.HBillType HSourceBillType, e.HBillNo HSourceBillNo
    from WMS_SourceBillEntry e join Kf_ICInventory i on i.HMaterID = e.HMaterID and i.HWHID = @HWHID and i.HQty > 0
    where e.HBillNo = @HSourceBillNo and e.HBillType = @HSourceBillType
    union all
    select e.HMaterID, @HWHID, e.HSPID, '', '', 0, e.HQty, e.HInterID, e.HEntryID, e.HBillType, e.HBillNo
    from WMS_SourceBillEntry e where e.HBillNo = @HSourceBillNo and e.HBillType = @HSourceBillType) l
GO
