-- 单据：上料防错单、计划单价单、生产质量状态临时表、工序流转卡、生产指令单（本系统）；产品入库单的子表写入、回写与传K3

-- 上料防错单表头
create table Sc_MaterToSourceBillMain (
    HInterID bigint not null primary key,
    HBillNo varchar(50) default '',
    HBillType varchar(50) default '3786',
    HBillSubType varchar(50) default '3786',
    HDate datetime,
    HYear bigint default 0,
    HPeriod bigint default 0,
    HBillStatus int default 1,
    HCheckItemNowID bigint default 0,
    HCheckItemNextID bigint default 0,
    HCheckFlowID bigint default 0,
    HRemark nvarchar(200) default '',
    HBackRemark nvarchar(200) default '',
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
    HDeleteMan nvarchar(50) default '',
    HDeleteDate datetime,
    HMainSourceBillType varchar(50) default '',
    HMainSourceInterID bigint default 0,
    HMainSourceEntryID bigint default 0,
    HMainSourceBillNo varchar(50) default '',
    HPrintQty bigint default 0,
    HProcExchInterID bigint default 0,
    HProcExchEntryID bigint default 0,
    HProcExchBillNo varchar(50) default '',
    HICMOInterID bigint default 0,
    HICMOBillNo varchar(50) default '',
    HSourceID bigint default 0,
    HProcID bigint default 0,
    HMaterID bigint default 0,
    HSourceBarCode varchar(100) default '',
    HEquipID bigint default 0,
    HWorkerID bigint default 0,
    HWorkerBarCode varchar(100) default '',
    HGroupID bigint default 0
)
GO
-- 上料防错单表体
create table Sc_MaterToSourceBillSub (
    HInterID bigint not null,
    HEntryID bigint not null,
    HBillNo_bak varchar(50) default '',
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
    HUnitID bigint default 0,
    HQty real default 0,
    HPieceQty real default 0,
    HScanDate datetime,
    HBarCode varchar(100) default '',
    HBarCode_Pack varchar(100) default '',
    primary key (HInterID, HEntryID)
)
GO
-- 计划单价单
create table Sc_PlanPriceBillMain (
    HInterID bigint not null primary key,
    HBillNo varchar(50) default '',
    HBillType varchar(50) default '3710',
    HDate datetime,
    HYear bigint default 0,
    HPeriod bigint default 0,
    HRemark nvarchar(200) default '',
    HPicNo varchar(100) default '',
    HPicNo_PO varchar(100) default '',
    HGongyi nvarchar(200) default '',
    HUser nvarchar(50) default '',
    HProductID bigint default 0,
    HMaterID bigint default 0,
    HMaterID_PO bigint default 0,
    HQty_M float default 0,
    HQty_J float default 0,
    HPrice_PO float default 0,
    HPrice float default 0,
    HLvyz float default 0,
    HXinyz float default 0,
    HZhus float default 0,
    HChongc float default 0,
    HJijg float default 0,
    HLag float default 0,
    HYangh float default 0,
    HPenq float default 0,
    HPens float default 0,
    HQit float default 0,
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
    HDeleteMan nvarchar(50),
    HDeleteDate datetime
)
GO
-- 生产质量状态临时表
create table Sc_ICMOBillQualityStatus_Tmp (
    HInterID bigint not null primary key,
    HReportEntryID bigint default 0,
    HBillType varchar(50) default '3723',
    HSourceID bigint default 0,
    HReportType bigint default 0,
    HBadReasonID bigint default 0,
    HWasterReasonID bigint default 0,
    HBarCode varchar(100) default '',
    HAddr nvarchar(200) default '',
    HMaker nvarchar(50) default '',
    HMakeDate datetime,
    HSourceInterID bigint default 0,
    HSourceEntryID bigint default 0,
    HSourceBillNo varchar(50) default '',
    HSplitNO varchar(50) default '',
    HSourceBillType varchar(50) default '',
    HRelationInterID bigint default 0,
    HRelationEntryID bigint default 0,
    HRelationBillNo varchar(50) default ''
)
GO
-- 工序流转卡表头（HPRDORGID 生产组织）
create table Sc_ProcessExchangeBillMain (
    HInterID bigint not null primary key,
    HBillNo varchar(50) default '',
    HBillType varchar(50) default '3772',
    HBillSubType varchar(50) default '3772',
    HDate datetime,
    HYear bigint default 0,
    HPeriod bigint default 0,
    HBillStatus int default 1,
    HCheckItemNowID bigint default 0,
    HCheckItemNextID bigint default 0,
    HCheckFlowID bigint default 0,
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
    HDeleteMan nvarchar(50) default '',
    HDeleteDate datetime,
    HPRDORGID bigint default 0,
    HPrintQty int default 0,
    HWWOrderInterID bigint default 0,
    HWWOrderEntryID bigint default 0,
    HWWOrderBillNo varchar(50) default '',
    HICMOInterID bigint default 0,
    HICMOEntryID bigint default 0,
    HICMOBillNo varchar(50) default '',
    HBatchNo varchar(50) default '',
    HMaterID bigint default 0,
    HMaterID2 bigint default 0,
    HMainMaterID bigint default 0,
    HKeyMaterID bigint default 0,
    HMaterNumber varchar(50) default '',
    HUnitID bigint default 0,
    HUnitNumber varchar(50) default '',
    HPlanQty float default 0,
    HQty float default 0,
    HPlanBeginDate datetime,
    HPlanEndDate datetime,
    HExplanation nvarchar(200) default '',
    HInnerBillNo varchar(50) default '',
    HSupID bigint default 0,
    HWorkShopID bigint default 0,
    HWorkTypeNum varchar(50) default '',
    HworkYypeName nvarchar(100) default '',
    HOrderProcNO varchar(50) default '',
    HMateOutBatchNo varchar(50) default '',
    HBLFlag bit default 0,
    HEquipMentID bigint default 0,
    HProjectNum varchar(50) default '',
    HPicNumVer varchar(50) default '',
    HPicNumAssemble varchar(50) default '',
    HMaterTexture nvarchar(100) default '',
    HProductNum varchar(50) default '',
    HVerNum varchar(50) default '',
    HPrevMainSourceInterID bigint default 0,
    HMainSourceInterID bigint default 0,
    HMainSourceEntryID bigint default 0,
    HMainSourceBillNo varchar(50) default '',
    HMainSourceBillType varchar(50) default '',
    HProdMaterCode varchar(50) default '',
    HProdMaterName nvarchar(100) default '',
    HProdType nvarchar(50) default '',
    HSeOrderBillNo varchar(50) default '',
    HCusName nvarchar(100) default '',
    HCusShortName nvarchar(50) default '',
    HCusNeedMaterial nvarchar(100) default '',
    HPlanSendGoodsDate varchar(50) default '',
    HWorkRemark nvarchar(200) default '',
    HImportNote nvarchar(200) default '',
    HMaterShortName nvarchar(100) default '',
    HMaterNumber_A varchar(50) default '',
    HMaterNumber_B varchar(50) default '',
    HMaterNumber_C varchar(50) default '',
    HMaterNumber_D varchar(50) default '',
    HMaterIDA varchar(50) default '',
    HMaterIDB varchar(50) default '',
    HMaterIDC varchar(50) default '',
    HMaterIDD varchar(50) default ''
)
GO
-- 工序流转卡表体（一行一道工序）
create table Sc_ProcessExchangeBillSub (
    HInterID bigint not null,
    HEntryID bigint not null,
    HBillNo_bak varchar(50) default '',
    HSourceInterID bigint default 0,
    HSourceEntryID bigint default 0,
    HSourceBillType varchar(50) default '',
    HSourceBillNo varchar(50) default '',
    HSourceID bigint default 0,
    HRelationQty float default 0,
    HRelationMoney float default 0,
    HRelationQty_In float default 0,
    HRelationQty_Out float default 0,
    HRelationQty_WWOrder float default 0,
    HRelationQty_Bad float default 0,
    HCloseMan nvarchar(50),
    HCloseType bit default 0,
    HEntryCloseDate datetime,
    HRemark nvarchar(200) default '',
    HProcNo bigint default 0,
    HProcID bigint default 0,
    HProcNumber varchar(50) default '',
    HWorkRemark nvarchar(200) default '',
    HCenterID bigint default 0,
    HDeptID bigint default 0,
    HDeptNumber varchar(50) default '',
    HGroupID bigint default 0,
    HGroupNumber varchar(50) default '',
    HWorkerID bigint default 0,
    HWorkerNumber varchar(50) default '',
    HQty float default 0,
    HReportQty float default 0,
    HTimeUnit nvarchar(20) default '',
    HPlanWorkTimes real default 0,
    HPlanBeginDate datetime,
    HPlanEndDate datetime,
    HRelBeginDate datetime,
    HRelEndDate datetime,
    HReadyTime real default 0,
    HQueueTime real default 0,
    HMoveTime real default 0,
    HBeginDayQty real default 0,
    HBeginFixQty real default 0,
    HFixWorkDays real default 0,
    HTrunWorkDays real default 0,
    HReadyTimes real default 0,
    HMyWorkDays real default 0,
    HOutPrice real default 0,
    HOutMoney real default 0,
    HPassRate real default 0,
    HLastProc varchar(10) default '',
    HFstProc varchar(10) default '',
    HKeyProc varchar(10) default '',
    HBackProc bit default 0,
    HSupID int default 0,
    HSupFlag bit default 0,
    HICMOInterID bigint default 0,
    HICMOEntryID bigint default 0,
    HICMOBillNo varchar(50) default '',
    HWWOrderInterID bigint default 0,
    HWWOrderEntryID bigint default 0,
    HWWOrderBillNo varchar(50) default '',
    HOverRate float default 0,
    HMaxQty float default 0,
    HTechnologyParameter nvarchar(200) default '',
    HPicNum varchar(50) default '',
    HProcCheckNote nvarchar(200) default '',
    HMouldNo varchar(50) default '',
    HProcWorkNum varchar(50) default '',
    primary key (HInterID, HEntryID)
)
GO
-- 工序流转卡回退显示：已汇报数（合格+不良）与剩余数
create view h_v_Sc_ProcessExchangeBillSub_split as
select s.*, isnull(s.HReportQty,0) + isnull(s.HRelationQty_Bad,0) HReportQty2,
    case when isnull(s.HQty,0) - isnull(s.HReportQty,0) - isnull(s.HRelationQty_Bad,0) > 0 then isnull(s.HQty,0) - isnull(s.HReportQty,0) - isnull(s.HRelationQty_Bad,0) else 0 end HLeftQty
from Sc_ProcessExchangeBillSub s
GO
-- 工序流转卡拆分：每道工序可拆出的数量（未汇报的剩余数）
create view h_v_Sc_ProcessExchangeBillSub_CF as
select s.*,
    case when isnull(s.HQty,0) - isnull(s.HReportQty,0) - isnull(s.HRelationQty_Bad,0) > 0 then isnull(s.HQty,0) - isnull(s.HReportQty,0) - isnull(s.HRelationQty_Bad,0) else 0 end HCFQty
from Sc_ProcessExchangeBillSub s
GO
-- 生产指令单（本系统，与K3生产任务单同内码、分录号）：已入库数量由产品入库单回写
create table Sc_ICMOBillSub (
    HInterID bigint not null,
    HEntryID bigint not null,
    HMaterID bigint default 0,
    HQty float default 0,
    HStockInQty float default 0,
    primary key (HInterID, HEntryID)
)
GO
-- 即时库存（按物料、仓库、批次汇总）
create view h_v_KF_ICInventoryList as
select HMaterID, HWHID, HBatchNo 批次, sum(HQty) 即时库存
from Kf_ICInventory
group by HMaterID, HWHID, HBatchNo
GO
-- 上料防错单删除控制：已审核或已被引用的单据不能删除
create procedure h_p_Sc_MaterToSourceBill_DelCtrl @HInterID bigint as
select case when not exists (select 1 from Sc_MaterToSourceBillMain where HInterID = @HInterID) then '2'
        when exists (select 1 from Sc_MaterToSourceBillMain where HInterID = @HInterID and HBillStatus = 2) then '2'
        when exists (select 1 from Sc_MaterToSourceBillSub where HInterID = @HInterID and isnull(HRelationQty,0) <> 0) then '2'
        else '1' end HBack,
    case when not exists (select 1 from Sc_MaterToSourceBillMain where HInterID = @HInterID) then '单据不存在！'
        when exists (select 1 from Sc_MaterToSourceBillMain where HInterID = @HInterID and HBillStatus = 2) then '单据已审核，不能删除！'
        when exists (select 1 from Sc_MaterToSourceBillSub where HInterID = @HInterID and isnull(HRelationQty,0) <> 0) then '单据已被引用，不能删除！'
        else '' end HBackRemark
GO
-- 上料防错单审核回写：流转卡工序行的关联数量 = 已审核上料防错单的上料数量合计
create procedure h_p_Sc_MaterToSourceBill_AddRelation @HInterID bigint as
update Sc_ProcessExchangeBillSub set HRelationQty = (select isnull(sum(b.HQty),0) from Sc_MaterToSourceBillMain a join Sc_MaterToSourceBillSub b on a.HInterID = b.HInterID
        where a.HBillStatus = 2 and a.HProcExchInterID = Sc_ProcessExchangeBillSub.HInterID and a.HProcExchEntryID = Sc_ProcessExchangeBillSub.HEntryID)
    where exists (select 1 from Sc_MaterToSourceBillMain a where a.HInterID = @HInterID and a.HProcExchInterID = Sc_ProcessExchangeBillSub.HInterID and a.HProcExchEntryID = Sc_ProcessExchangeBillSub.HEntryID);
select case when not exists (select 1 from Sc_MaterToSourceBillMain where HInterID = @HInterID and HBillStatus = 2) then '2'
        when exists (select 1 from Sc_MaterToSourceBillMain a where a.HInterID = @HInterID and a.HProcExchInterID <> 0
            and not exists (select 1 from Sc_ProcessExchangeBillSub s where s.HInterID = a.HProcExchInterID and s.HEntryID = a.HProcExchEntryID)) then '2'
        else '1' end HBack,
    case when not exists (select 1 from Sc_MaterToSourceBillMain where HInterID = @HInterID and HBillStatus = 2) then '单据不存在或未审核！'
        when exists (select 1 from Sc_MaterToSourceBillMain a where a.HInterID = @HInterID and a.HProcExchInterID <> 0
            and not exists (select 1 from Sc_ProcessExchangeBillSub s where s.HInterID = a.HProcExchInterID and s.HEntryID = a.HProcExchEntryID)) then '对应的流转卡工序不存在！'
        else '' end HBackRemark
GO
-- 上料防错单反审核/删除前回写：重算流转卡工序行的关联数量（本单已不计）；已被引用的单据拒绝
create procedure h_p_Sc_MaterToSourceBill_DelRelation @HInterID bigint as
update Sc_ProcessExchangeBillSub set HRelationQty = (select isnull(sum(b.HQty),0) from Sc_MaterToSourceBillMain a join Sc_MaterToSourceBillSub b on a.HInterID = b.HInterID
        where a.HBillStatus = 2 and a.HInterID <> @HInterID and a.HProcExchInterID = Sc_ProcessExchangeBillSub.HInterID and a.HProcExchEntryID = Sc_ProcessExchangeBillSub.HEntryID)
    where exists (select 1 from Sc_MaterToSourceBillMain a where a.HInterID = @HInterID and a.HProcExchInterID = Sc_ProcessExchangeBillSub.HInterID and a.HProcExchEntryID = Sc_ProcessExchangeBillSub.HEntryID);
select case when not exists (select 1 from Sc_MaterToSourceBillMain where HInterID = @HInterID) then '2'
        when exists (select 1 from Sc_MaterToSourceBillSub where HInterID = @HInterID and isnull(HRelationQty,0) <> 0) then '2'
        else '1' end HBack,
    case when not exists (select 1 from Sc_MaterToSourceBillMain where HInterID = @HInterID) then '单据不存在！'
        when exists (select 1 from Sc_MaterToSourceBillSub where HInterID = @HInterID and isnull(HRelationQty,0) <> 0) then '单据已被引用，不能反审核！'
        else '' end HBackRemark
GO
-- 工序流转卡删除控制：0 可删除；非0 拒绝（不存在、已被其他单据引用、已有汇报或关联数量）
create procedure h_p_Mes_ProcExchDeleteCtrl @HInterID bigint as
select case when not exists (select 1 from Sc_ProcessExchangeBillMain where HInterID = @HInterID) then 1
        when exists (select 1 from Sc_MaterToSourceBillMain where HProcExchInterID = @HInterID) then 2
        when exists (select 1 from Kf_ICStockBillSub where HSourceBillType = '3772' and HSourceInterID = @HInterID) then 2
        when exists (select 1 from Sc_ProcessExchangeBillSub where HInterID = @HInterID and (isnull(HReportQty,0) <> 0 or isnull(HRelationQty,0) <> 0 or isnull(HRelationQty_Bad,0) <> 0)) then 3
        else 0 end HBack,
    case when not exists (select 1 from Sc_ProcessExchangeBillMain where HInterID = @HInterID) then '流转卡不存在！'
        when exists (select 1 from Sc_MaterToSourceBillMain where HProcExchInterID = @HInterID) then '流转卡已被上料防错单引用，不能删除！'
        when exists (select 1 from Kf_ICStockBillSub where HSourceBillType = '3772' and HSourceInterID = @HInterID) then '流转卡已被入库单引用，不能删除！'
        when exists (select 1 from Sc_ProcessExchangeBillSub where HInterID = @HInterID and (isnull(HReportQty,0) <> 0 or isnull(HRelationQty,0) <> 0 or isnull(HRelationQty_Bad,0) <> 0)) then '流转卡已有汇报数量，不能删除！'
        else '' end HBackRemark
GO
-- 产品入库单：本单（HInterID）的PDA扫描行（HQty<>0，不含导入的应扫行）写为入库单分录（重存时先删旧分录）
create procedure h_p_Kf_ProductInBillSub_Insert @HInterID bigint, @HBillNo varchar(50) as
delete from Kf_ICStockBillSub where HInterID = @HInterID;
insert into Kf_ICStockBillSub (HInterID, HEntryID, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HMaterID, HUnitID, HQtyMust, HQty,
        HWHID, HSCWHID, HSPID, HBatchNo, HBarCode, HRemark)
select @HInterID, (select count(*) from KF_PonderationBillMain_Temp t2 where t2.HInterID = t.HInterID and t2.HBillType = t.HBillType and t2.HQty <> 0 and t2.HItemID <= t.HItemID),
    t.HSourceInterID, t.HSourceEntryID, t.HSourceBillType, t.HSourceBillNo, t.HMaterID, isnull((select m.HUnitID from h_v_IF_Material m where m.HItemID = t.HMaterID), 0),
    t.HQtyMust, t.HQty, t.HWhID, t.HSCWHID, t.HStockPlaceID, t.HBatchNo, t.HBarCode, ''
from KF_PonderationBillMain_Temp t
where t.HInterID = @HInterID and t.HBillType = '1202' and t.HQty <> 0
GO
-- 产品入库单红冲：扫描行写为负数量的分录
create procedure h_p_Kf_ProductInBillSub_Red_Insert @HInterID bigint, @HBillNo varchar(50) as
delete from Kf_ICStockBillSub where HInterID = @HInterID;
insert into Kf_ICStockBillSub (HInterID, HEntryID, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HMaterID, HUnitID, HQtyMust, HQty,
        HWHID, HSCWHID, HSPID, HBatchNo, HBarCode, HRemark)
select @HInterID, (select count(*) from KF_PonderationBillMain_Temp t2 where t2.HInterID = t.HInterID and t2.HBillType = t.HBillType and t2.HQty <> 0 and t2.HItemID <= t.HItemID),
    t.HSourceInterID, t.HSourceEntryID, t.HSourceBillType, t.HSourceBillNo, t.HMaterID, isnull((select m.HUnitID from h_v_IF_Material m where m.HItemID = t.HMaterID), 0),
    -abs(t.HQtyMust), -abs(t.HQty), t.HWhID, t.HSCWHID, t.HStockPlaceID, t.HBatchNo, t.HBarCode, ''
from KF_PonderationBillMain_Temp t
where t.HInterID = @HInterID and t.HBillType = '1202' and t.HQty <> 0
GO
-- 发货站出库到坏货站入库：扫描行写为分录，源单类型取调用方；写入了分录返回 OK
create procedure h_p_Kf_ProductInBillSub_Insert_StationOutBad @HInterID bigint, @HBillNo varchar(50), @HSourceBillType varchar(50) as
delete from Kf_ICStockBillSub where HInterID = @HInterID;
insert into Kf_ICStockBillSub (HInterID, HEntryID, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HMaterID, HUnitID, HQtyMust, HQty,
        HWHID, HSCWHID, HSPID, HBatchNo, HBarCode, HRemark)
select @HInterID, (select count(*) from KF_PonderationBillMain_Temp t2 where t2.HInterID = t.HInterID and t2.HBillType = t.HBillType and t2.HQty <> 0 and t2.HItemID <= t.HItemID),
    t.HSourceInterID, t.HSourceEntryID, @HSourceBillType, t.HSourceBillNo, t.HMaterID, isnull((select m.HUnitID from h_v_IF_Material m where m.HItemID = t.HMaterID), 0),
    t.HQtyMust, t.HQty, t.HWhID, t.HSCWHID, t.HStockPlaceID, t.HBatchNo, t.HBarCode, ''
from KF_PonderationBillMain_Temp t
where t.HInterID = @HInterID and t.HBillType = '1202' and t.HQty <> 0;
select case when exists (select 1 from Kf_ICStockBillSub where HInterID = @HInterID) then 'OK' else '没有扫描记录' end HBack
GO
-- 生产指令单已入库数量 = 全部产品入库单（含红字）指向该行的数量合计；只重算本单涉及的行
create procedure h_p_Sc_UpDateICMORelation_Add @HInterID bigint as
update Sc_ICMOBillSub set HStockInQty = (select isnull(sum(s.HQty),0) from Kf_ICStockBillSub s join Kf_ICStockBillMain m on m.HInterID = s.HInterID
        where m.HBillType = '1202' and s.HSourceBillType in ('85','3710') and s.HSourceInterID = Sc_ICMOBillSub.HInterID and s.HSourceEntryID = Sc_ICMOBillSub.HEntryID)
    where exists (select 1 from Kf_ICStockBillSub s where s.HInterID = @HInterID and s.HSourceBillType in ('85','3710')
        and s.HSourceInterID = Sc_ICMOBillSub.HInterID and s.HSourceEntryID = Sc_ICMOBillSub.HEntryID)
GO
create procedure h_p_Sc_UpDateRelation_ICMOToProductIn_Add @HInterID bigint as
update Sc_ICMOBillSub set HStockInQty = (select isnull(sum(s.HQty),0) from Kf_ICStockBillSub s join Kf_ICStockBillMain m on m.HInterID = s.HInterID
        where m.HBillType = '1202' and s.HSourceBillType in ('85','3710') and s.HSourceInterID = Sc_ICMOBillSub.HInterID and s.HSourceEntryID = Sc_ICMOBillSub.HEntryID)
    where exists (select 1 from Kf_ICStockBillSub s where s.HInterID = @HInterID and s.HSourceBillType in ('85','3710')
        and s.HSourceInterID = Sc_ICMOBillSub.HInterID and s.HSourceEntryID = Sc_ICMOBillSub.HEntryID)
GO
-- 红字产品入库单回写生产指令单已入库数量
create procedure h_p_Cg_UpDateProductInRelation_Red_Add @HInterID bigint as
update Sc_ICMOBillSub set HStockInQty = (select isnull(sum(s.HQty),0) from Kf_ICStockBillSub s join Kf_ICStockBillMain m on m.HInterID = s.HInterID
        where m.HBillType = '1202' and s.HSourceBillType in ('85','3710') and s.HSourceInterID = Sc_ICMOBillSub.HInterID and s.HSourceEntryID = Sc_ICMOBillSub.HEntryID)
    where exists (select 1 from Kf_ICStockBillSub s where s.HInterID = @HInterID and s.HSourceBillType in ('85','3710')
        and s.HSourceInterID = Sc_ICMOBillSub.HInterID and s.HSourceEntryID = Sc_ICMOBillSub.HEntryID)
GO
-- 红冲条码数量控制：某条码的红冲数量超过该条码即时库存则拒绝（[0] 1 通过，[1] 提示）
create procedure h_p_KF_ICInventoryBarCodeQtyCtrl @HInterID bigint as
select case when exists (select 1 from Kf_ICStockBillSub s where s.HInterID = @HInterID and s.HBarCode <> '' group by s.HBarCode
            having sum(abs(s.HQty)) > (select isnull(sum(i.HQty),0) from Kf_ICInventory i where i.HBarCode = s.HBarCode)) then 0 else 1 end HBack,
    case when exists (select 1 from Kf_ICStockBillSub s where s.HInterID = @HInterID and s.HBarCode <> '' group by s.HBarCode
            having sum(abs(s.HQty)) > (select isnull(sum(i.HQty),0) from Kf_ICInventory i where i.HBarCode = s.HBarCode)) then '条码红冲数量大于条码库存数量！' else '' end HBackRemark
GO
-- 写入K3产品入库单（未审核且未更新库存的旧单先删除后重写）
create procedure h_p_IFK3_ToERP_ProdInBill_Insert @HInterID bigint, @HBillNo varchar(50), @HBillerID bigint as
delete from K3_ProductInBillSub where HInterID = @HInterID and exists (select 1 from K3_ProductInBillMain k where k.HInterID = @HInterID and k.HStatus = 0 and k.HStockFlag = 0);
delete from K3_ProductInBillMain where HInterID = @HInterID and HStatus = 0 and HStockFlag = 0;
insert into K3_ProductInBillMain (HInterID, HBillNo, HDate, HBillerID, HDeptID, HWHID, HSourceBillType, HStatus, HStockFlag)
select m.HInterID, @HBillNo, m.HDate, @HBillerID, m.HDeptID, m.HWHID, '', 0, 0 from Kf_ICStockBillMain m
where m.HInterID = @HInterID and not exists (select 1 from K3_ProductInBillMain k where k.HInterID = @HInterID);
insert into K3_ProductInBillSub (HInterID, HEntryID, HMaterID, HUnitID, HQty, HWHID, HSPID, HBatchNo, HSourceBillType, HSourceInterID, HSourceEntryID, HSourceBillNo)
select s.HInterID, s.HEntryID, s.HMaterID, s.HUnitID, s.HQty, s.HWHID, s.HSPID, s.HBatchNo, s.HSourceBillType, s.HSourceInterID, s.HSourceEntryID, s.HSourceBillNo
from Kf_ICStockBillSub s
where s.HInterID = @HInterID and exists (select 1 from K3_ProductInBillMain k where k.HInterID = @HInterID and k.HStatus = 0 and k.HStockFlag = 0)
GO
create procedure h_p_IFK3_ToERP_ProductInBill_Insert_New @HInterID bigint, @HBillNo varchar(50), @HBillerID bigint, @HSourceBillType varchar(50) as
delete from K3_ProductInBillSub where HInterID = @HInterID and exists (select 1 from K3_ProductInBillMain k where k.HInterID = @HInterID and k.HStatus = 0 and k.HStockFlag = 0);
delete from K3_ProductInBillMain where HInterID = @HInterID and HStatus = 0 and HStockFlag = 0;
insert into K3_ProductInBillMain (HInterID, HBillNo, HDate, HBillerID, HDeptID, HWHID, HSourceBillType, HStatus, HStockFlag)
select m.HInterID, @HBillNo, m.HDate, @HBillerID, m.HDeptID, m.HWHID, @HSourceBillType, 0, 0 from Kf_ICStockBillMain m
where m.HInterID = @HInterID and not exists (select 1 from K3_ProductInBillMain k where k.HInterID = @HInterID);
insert into K3_ProductInBillSub (HInterID, HEntryID, HMaterID, HUnitID, HQty, HWHID, HSPID, HBatchNo, HSourceBillType, HSourceInterID, HSourceEntryID, HSourceBillNo)
select s.HInterID, s.HEntryID, s.HMaterID, s.HUnitID, s.HQty, s.HWHID, s.HSPID, s.HBatchNo, s.HSourceBillType, s.HSourceInterID, s.HSourceEntryID, s.HSourceBillNo
from Kf_ICStockBillSub s
where s.HInterID = @HInterID and exists (select 1 from K3_ProductInBillMain k where k.HInterID = @HInterID and k.HStatus = 0 and k.HStockFlag = 0)
GO
-- K3产品入库单的生产车间取源生产任务单的车间
create procedure h_p_IFK3_ToERP_ProdInBill_UpdateBillRelateData @HInterID bigint as
update K3_ProductInBillMain set HDeptID = isnull((select max(a.HDeptID) from K3_ICMOBillMain a join K3_ProductInBillSub s on s.HSourceInterID = a.HInterID
        where s.HInterID = @HInterID and s.HSourceBillType in ('85','3710')), HDeptID)
    where HInterID = @HInterID
GO
create procedure h_p_IFK3_ToERP_ProductInBill_UpdateBillRelateData_ICMO_New @HInterID bigint as
update K3_ProductInBillMain set HDeptID = isnull((select max(a.HDeptID) from K3_ICMOBillMain a join K3_ProductInBillSub s on s.HSourceInterID = a.HInterID
        where s.HInterID = @HInterID and s.HSourceBillType in ('85','3710')), HDeptID)
    where HInterID = @HInterID
GO
-- 非生产任务单来源：K3产品入库单的生产车间取本系统单据的部门
create procedure h_p_IFK3_ToERP_ProductInBill_UpdateBillRelateData_New @HInterID bigint as
update K3_ProductInBillMain set HDeptID = isnull((select m.HDeptID from Kf_ICStockBillMain m where m.HInterID = @HInterID), HDeptID)
    where HInterID = @HInterID
GO
-- 审核K3产品入库单
create procedure h_p_IFK3_ToERP_ProdInBill_Check @HInterID bigint, @HBillerID bigint as
update K3_ProductInBillMain set HStatus = 1, HCheckerID = @HBillerID, HCheckDate = getdate() where HInterID = @HInterID
GO
create procedure h_p_IFK3_ToERP_ProductInBill_Check_New @HInterID bigint, @HBillerID bigint as
update K3_ProductInBillMain set HStatus = 1, HCheckerID = @HBillerID, HCheckDate = getdate() where HInterID = @HInterID
GO
-- 更新K3即时库存，并把本单扫描条码的数量记入WMS即时库存 Kf_ICInventory（每张单只更新一次，HStockFlag 记下）
create procedure h_p_IFK3_ToERP_ProdInBill_UpdateStock @HInterID bigint as
update K3_ICInventory set HQty = HQty + (select sum(s.HQty) from K3_ProductInBillSub s where s.HInterID = @HInterID
        and s.HMaterID = K3_ICInventory.HMaterID and s.HWHID = K3_ICInventory.HWHID and s.HSPID = K3_ICInventory.HSPID and s.HBatchNo = K3_ICInventory.HBatchNo)
    where exists (select 1 from K3_ProductInBillMain m where m.HInterID = @HInterID and m.HStockFlag = 0)
    and exists (select 1 from K3_ProductInBillSub s where s.HInterID = @HInterID
        and s.HMaterID = K3_ICInventory.HMaterID and s.HWHID = K3_ICInventory.HWHID and s.HSPID = K3_ICInventory.HSPID and s.HBatchNo = K3_ICInventory.HBatchNo);
insert into K3_ICInventory (HMaterID, HWHID, HSPID, HBatchNo, HQty)
select s.HMaterID, s.HWHID, s.HSPID, s.HBatchNo, sum(s.HQty) from K3_ProductInBillSub s
where s.HInterID = @HInterID and exists (select 1 from K3_ProductInBillMain m where m.HInterID = @HInterID and m.HStockFlag = 0)
    and not exists (select 1 from K3_ICInventory i where i.HMaterID = s.HMaterID and i.HWHID = s.HWHID and i.HSPID = s.HSPID and i.HBatchNo = s.HBatchNo)
group by s.HMaterID, s.HWHID, s.HSPID, s.HBatchNo;
update Kf_ICInventory set HQty = HQty + (select sum(s.HQty) from Kf_ICStockBillSub s where s.HInterID = @HInterID and s.HMaterID = Kf_ICInventory.HMaterID
        and s.HWHID = Kf_ICInventory.HWHID and s.HSPID = Kf_ICInventory.HSPID and s.HBatchNo = Kf_ICInventory.HBatchNo and s.HBarCode = Kf_ICInventory.HBarCode)
    where exists (select 1 from K3_ProductInBillMain m where m.HInterID = @HInterID and m.HStockFlag = 0)
    and exists (select 1 from Kf_ICStockBillSub s where s.HInterID = @HInterID and s.HMaterID = Kf_ICInventory.HMaterID
        and s.HWHID = Kf_ICInventory.HWHID and s.HSPID = Kf_ICInventory.HSPID and s.HBatchNo = Kf_ICInventory.HBatchNo and s.HBarCode = Kf_ICInventory.HBarCode);
insert into Kf_ICInventory (HMaterID, HWHID, HSPID, HBatchNo, HBarCode, HQty)
select s.HMaterID, s.HWHID, s.HSPID, s.HBatchNo, s.HBarCode, sum(s.HQty) from Kf_ICStockBillSub s
where s.HInterID = @HInterID and exists (select 1 from K3_ProductInBillMain m where m.HInterID = @HInterID and m.HStockFlag = 0)
    and not exists (select 1 from Kf_ICInventory i where i.HMaterID = s.HMaterID and i.HWHID = s.HWHID and i.HSPID = s.HSPID and i.HBatchNo = s.HBatchNo and i.HBarCode = s.HBarCode)
group by s.HMaterID, s.HWHID, s.HSPID, s.HBatchNo, s.HBarCode;
update K3_ProductInBillMain set HStockFlag = 1 where HInterID = @HInterID
GO
create procedure h_p_IFK3_ToERP_ProductInBill_UpdateStock_New @HInterID bigint as
update K3_ICInventory set HQty = HQty + (select sum(s.HQty) from K3_ProductInBillSub s where s.HInterID = @HInterID
        and s.HMaterID = K3_ICInventory.HMaterID and s.HWHID = K3_ICInventory.HWHID and s.HSPID = K3_ICInventory.HSPID and s.HBatchNo = K3_ICInventory.HBatchNo)
    where exists (select 1 from K3_ProductInBillMain m where m.HInterID = @HInterID and m.HStockFlag = 0)
    and exists (select 1 from K3_ProductInBillSub s where s.HInterID = @HInterID
        and s.HMaterID = K3_ICInventory.HMaterID and s.HWHID = K3_ICInventory.HWHID and s.HSPID = K3_ICInventory.HSPID and s.HBatchNo = K3_ICInventory.HBatchNo);
insert into K3_ICInventory (HMaterID, HWHID, HSPID, HBatchNo, HQty)
select s.HMaterID, s.HWHID, s.HSPID, s.HBatchNo, sum(s.HQty) from K3_ProductInBillSub s
where s.HInterID = @HInterID and exists (select 1 from K3_ProductInBillMain m where m.HInterID = @HInterID and m.HStockFlag = 0)
    and not exists (select 1 from K3_ICInventory i where i.HMaterID = s.HMaterID and i.HWHID = s.HWHID and i.HSPID = s.HSPID and i.HBatchNo = s.HBatchNo)
group by s.HMaterID, s.HWHID, s.HSPID, s.HBatchNo;
update Kf_ICInventory set HQty = HQty + (select sum(s.HQty) from Kf_ICStockBillSub s where s.HInterID = @HInterID and s.HMaterID = Kf_ICInventory.HMaterID
        and s.HWHID = Kf_ICInventory.HWHID and s.HSPID = Kf_ICInventory.HSPID and s.HBatchNo = Kf_ICInventory.HBatchNo and s.HBarCode = Kf_ICInventory.HBarCode)
    where exists (select 1 from K3_ProductInBillMain m where m.HInterID = @HInterID and m.HStockFlag = 0)
    and exists (select 1 from Kf_ICStockBillSub s where s.HInterID = @HInterID and s.HMaterID = Kf_ICInventory.HMaterID
        and s.HWHID = Kf_ICInventory.HWHID and s.HSPID = Kf_ICInventory.HSPID and s.HBatchNo = Kf_ICInventory.HBatchNo and s.HBarCode = Kf_ICInventory.HBarCode);
insert into Kf_ICInventory (HMaterID, HWHID, HSPID, HBatchNo, HBarCode, HQty)
select s.HMaterID, s.HWHID, s.HSPID, s.HBatchNo, s.HBarCode, sum(s.HQty) from Kf_ICStockBillSub s
where s.HInterID = @HInterID and exists (select 1 from K3_ProductInBillMain m where m.HInterID = @HInterID and m.HStockFlag = 0)
    and not exists (select 1 from Kf_ICInventory i where i.HMaterID = s.HMaterID and i.HWHID = s.HWHID and i.HSPID = s.HSPID and i.HBatchNo = s.HBatchNo and i.HBarCode = s.HBarCode)
group by s.HMaterID, s.HWHID, s.HSPID, s.HBatchNo, s.HBarCode;
update K3_ProductInBillMain set HStockFlag = 1 where HInterID = @HInterID
GO
-- K3生产任务单已入库数量 = 已更新库存的K3产品入库单指向该行的数量合计；只重算本单涉及的行
create procedure h_p_IFK3_ToERP_ProdInBill_UpdateOrderStock @HInterID bigint as
update K3_ICMOBillSub set HStockInQty = (select isnull(sum(s.HQty),0) from K3_ProductInBillSub s join K3_ProductInBillMain m on m.HInterID = s.HInterID
        where m.HStockFlag = 1 and s.HSourceBillType in ('85','3710') and s.HSourceInterID = K3_ICMOBillSub.HInterID and s.HSourceEntryID = K3_ICMOBillSub.HEntryID)
    where exists (select 1 from K3_ProductInBillSub s where s.HInterID = @HInterID and s.HSourceBillType in ('85','3710')
        and s.HSourceInterID = K3_ICMOBillSub.HInterID and s.HSourceEntryID = K3_ICMOBillSub.HEntryID)
GO
create procedure h_p_IFK3_ToERP_ProductInBill_UpdateOrderStock_New @HInterID bigint as
update K3_ICMOBillSub set HStockInQty = (select isnull(sum(s.HQty),0) from K3_ProductInBillSub s join K3_ProductInBillMain m on m.HInterID = s.HInterID
        where m.HStockFlag = 1 and s.HSourceBillType in ('85','3710') and s.HSourceInterID = K3_ICMOBillSub.HInterID and s.HSourceEntryID = K3_ICMOBillSub.HEntryID)
    where exists (select 1 from K3_ProductInBillSub s where s.HInterID = @HInterID and s.HSourceBillType in ('85','3710')
        and s.HSourceInterID = K3_ICMOBillSub.HInterID and s.HSourceEntryID = K3_ICMOBillSub.HEntryID)
GO
-- K3当前库存期间（系统选项 IC：CurrentYear、CurrentPeriod；未设时为空）
create procedure h_p_IFK3_GetCurrentPeriod as
select (select HValue from K3_SystemProfile where HCategory = 'IC' and HKey = 'CurrentYear') HYear,
    (select HValue from K3_SystemProfile where HCategory = 'IC' and HKey = 'CurrentPeriod') HPeriod
GO
-- K3库存更新方式：第二个结果集 1 = 保存时更新库存，0 = 审核时更新
create procedure h_p_IFK3_SaveUpdateStock as
select HCategory, HKey, HValue from K3_SystemProfile where HCategory = 'IC' and HKey = 'UpdateStockWhenSave';
select case when exists (select 1 from K3_SystemProfile where HCategory = 'IC' and HKey = 'UpdateStockWhenSave' and HValue = '1') then 1 else 0 end HUpdateStock
GO
