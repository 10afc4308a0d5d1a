-- 基础设置：检验方案、组织、导入字段对照、系统功能表、辅助属性接口、条码档案视图与条码维护过程

-- 检验方案（下拉列表只列未停用的）
create table Gy_QCCheckProjectMain (
    HInterID bigint not null primary key,
    HBillNo varchar(50) not null,
    HName nvarchar(100) default '',
    HStopflag bit default 0
)
GO
-- 组织
create table Xt_ORGANIZATIONS (HItemID bigint identity(1,1) primary key, HNumber varchar(50) not null, HName nvarchar(100) not null, HStopflag bit default 0)
GO
-- 组织列表
create view h_v_Xt_ORGANIZATIONSList as select HItemID, HNumber, HName, HStopflag from Xt_ORGANIZATIONS
GO
-- 导入字段对照：导入项目HName的第HColName列导入到字段HFieldName
create table Gy_DataInTmp_DuSubsidyItem (HItemID bigint identity(1,1) primary key, HName nvarchar(100) not null, HColName int not null, HFieldName varchar(100) not null)
GO
-- 导入字段对照列表
create view h_v_Gy_DataInTmp_DuSubsidyItem as select HItemID, HName, HColName, HFieldName from Gy_DataInTmp_DuSubsidyItem
GO
-- 系统功能表（gnbm功能编码，sjgnbm上级功能的id）
create table Xt_Xtgnb (id bigint identity(1,1) primary key, gnbm varchar(50) not null, sjgnbm varchar(50) default '')
GO
-- 辅助属性（K3）
create view h_v_IF_AuxProp as select HItemID, HNumber, HName, HStopflag from K3_AuxProp
GO
-- 条码档案（带物料、单位、供应商、班组、部门、仓库、辅助属性名称）
create view h_v_Gy_BarCodeBill as
select b.HItemID, b.HBarCode, b.HNumber, b.HName, b.HBarCodeType, b.HBatchNo,
    b.HMaterID, m.HNumber HMaterNumber, m.HName HMaterName, m.HModel HMaterModel,
    b.HUnitID, u.HName HUnitName, b.HQty, b.HInitQty HinitQty,
    b.HSupID, s.HName HSupName, b.HGroupID, g.HName HGroupName, b.HDeptID, d.HName HDeptName,
    b.HWHID HWhID, w.HName HWhName, b.HSPID, b.HAuxPropID, a.HName HAuxPropName, b.HMTONo,
    b.HRemark, b.HSourceBillNo, b.HSourceBillType, b.HSourceInterID, b.HSourceEntryID,
    b.HInstructID, b.HInstructNo, b.HSeOrderBillID, b.HSeOrderBillNo,
    b.HSTOCKORGID, b.HOWNERID, b.HDate, b.HMaker, b.HStopflag,
    case when b.HStopflag = 1 then '作废'
         when exists (select 1 from Kf_ICInventory i where i.HBarCode = b.HBarCode and i.HQty > 0) then '在库'
         else '正常' end HBarCodeStatus
from Gy_BarCodeBill b
left join h_v_IF_Material m on m.HItemID = b.HMaterID
left join h_v_IF_Unit u on u.HItemID = b.HUnitID
left join h_v_IF_Supplier s on s.HItemID = b.HSupID
left join h_v_IF_Group g on g.HItemID = b.HGroupID
left join h_v_IF_Department d on d.HItemID = b.HDeptID
left join h_v_IF_Warehouse w on w.HItemID = b.HWHID
left join h_v_IF_AuxProp a on a.HItemID = b.HAuxPropID
GO
-- 条码档案报表（加打印次数）
create view h_v_Gy_BarCodeBillForReport as
select v.*, b.HPrintQty, b.HEPrintQty, b.HBPrintQty from h_v_Gy_BarCodeBill v join Gy_BarCodeBill b on b.HItemID = v.HItemID
GO
-- 增加E打印次数
create procedure h_p_Gy_BarCodePrintQty_Update @HBarCode varchar(100) as
update Gy_BarCodeBill set HEPrintQty = isnull(HEPrintQty, 0) + 1 where HBarCode = @HBarCode
GO
-- 增加B打印次数：条码不存在或已作废则拒绝（'1'）
create procedure h_p_Gy_BarCodeBPrintQty @HBarCode varchar(100) as
update Gy_BarCodeBill set HBPrintQty = isnull(HBPrintQty, 0) + 1 where HBarCode = @HBarCode and HStopflag = 0;
select case when exists (select 1 from Gy_BarCodeBill where HBarCode = @HBarCode and HStopflag = 0) then '0' else '1' end HBack,
    case when not exists (select 1 from Gy_BarCodeBill where HBarCode = @HBarCode) then '条码不存在！'
         when not exists (select 1 from Gy_BarCodeBill where HBarCode = @HBarCode and HStopflag = 0) then '条码已作废，不能打印！'
         else '正常！' end HRemark
GO
-- 删除条码：条码不存在或已被单据使用则拒绝（'1'，原因在HRemark），否则删除
create procedure h_p_Gy_BarCodeBill_Delete @HItemID bigint, @HBarCode varchar(100), @HUserName nvarchar(50), @HComputerName varchar(100), @HIPAddress varchar(50) as
select case when not exists (select 1 from Gy_BarCodeBill where HItemID = @HItemID and HBarCode = @HBarCode) then '1'
         when exists (select 1 from Kf_ICStockBillSub where HBarCode = @HBarCode)
           or exists (select 1 from KF_PonderationBillMain_Temp where HBarCode = @HBarCode)
           or exists (select 1 from KF_PonderationBillMain_Audit_Temp where HBarCode = @HBarCode) then '1'
         else '0' end HBack,
    case when not exists (select 1 from Gy_BarCodeBill where HItemID = @HItemID and HBarCode = @HBarCode) then '条码不存在！'
         when exists (select 1 from Kf_ICStockBillSub where HBarCode = @HBarCode) then '条码已被出入库单使用，不能删除！'
         when exists (select 1 from KF_PonderationBillMain_Temp where HBarCode = @HBarCode)
           or exists (select 1 from KF_PonderationBillMain_Audit_Temp where HBarCode = @HBarCode) then '条码已被扫描使用，不能删除！'
         else '删除成功！' end HRemark;
delete from Gy_BarCodeBill where HItemID = @HItemID and HBarCode = @HBarCode
    and not exists (select 1 from Kf_ICStockBillSub where HBarCode = @HBarCode)
    and not exists (select 1 from KF_PonderationBillMain_Temp where HBarCode = @HBarCode)
    and not exists (select 1 from KF_PonderationBillMain_Audit_Temp where HBarCode = @HBarCode)
GO
-- 批量删除条码：@HItemIDs为逗号分隔的HItemID（把列表中的本行HItemID换成'#'，有一项恰为'#'即选中）；有一个已被单据使用则全部不删
create procedure h_p_Gy_BarCodeBill_MulDelete @HItemIDs varchar(4000), @HBarCode varchar(4000), @HUserName nvarchar(50), @HComputerName varchar(100), @HIPAddress varchar(50) as
select case when not exists (select 1 from (select replace(replace(@HItemIDs, ' ', ''), cast(HItemID as varchar(20)), '#') HMark from Gy_BarCodeBill) t
                             where t.HMark = '#' or t.HMark like '#,%' or t.HMark like '%,#' or t.HMark like '%,#,%') then '1'
         when exists (select 1 from (select HBarCode, replace(replace(@HItemIDs, ' ', ''), cast(HItemID as varchar(20)), '#') HMark from Gy_BarCodeBill) t
                      where (t.HMark = '#' or t.HMark like '#,%' or t.HMark like '%,#' or t.HMark like '%,#,%')
                        and t.HBarCode in (select HBarCode from Kf_ICStockBillSub union select HBarCode from KF_PonderationBillMain_Temp union select HBarCode from KF_PonderationBillMain_Audit_Temp)) then '1'
         else '0' end HBack,
    case when not exists (select 1 from (select replace(replace(@HItemIDs, ' ', ''), cast(HItemID as varchar(20)), '#') HMark from Gy_BarCodeBill) t
                          where t.HMark = '#' or t.HMark like '#,%' or t.HMark like '%,#' or t.HMark like '%,#,%') then '所选条码不存在！'
         when exists (select 1 from (select HBarCode, replace(replace(@HItemIDs, ' ', ''), cast(HItemID as varchar(20)), '#') HMark from Gy_BarCodeBill) t
                      where (t.HMark = '#' or t.HMark like '#,%' or t.HMark like '%,#' or t.HMark like '%,#,%')
                        and t.HBarCode in (select HBarCode from Kf_ICStockBillSub union select HBarCode from KF_PonderationBillMain_Temp union select HBarCode from KF_PonderationBillMain_Audit_Temp)) then '所选条码中有已被单据使用的条码，不能删除！'
         else '删除成功！' end HRemark;
delete from Gy_BarCodeBill
where HItemID in (select t.HItemID from (select HItemID, replace(replace(@HItemIDs, ' ', ''), cast(HItemID as varchar(20)), '#') HMark from Gy_BarCodeBill) t
                  where t.HMark = '#' or t.HMark like '#,%' or t.HMark like '%,#' or t.HMark like '%,#,%')
  and not exists (select 1 from (select HBarCode, replace(replace(@HItemIDs, ' ', ''), cast(HItemID as varchar(20)), '#') HMark from Gy_BarCodeBill) t
                  where (t.HMark = '#' or t.HMark like '#,%' or t.HMark like '%,#' or t.HMark like '%,#,%')
                    and t.HBarCode in (select HBarCode from Kf_ICStockBillSub union select HBarCode from KF_PonderationBillMain_Temp union select HBarCode from KF_PonderationBillMain_Audit_Temp))
GO
