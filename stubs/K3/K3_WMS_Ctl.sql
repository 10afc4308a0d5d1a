-- Kingdee K3 ERP stand-in: the K3 source bills' lines that the WMS scan table imports (h_p_WMS_ERPSourceBillToLocal copies them
-- into WMS_SourceBillEntry; h_p_K3_SourceBill_Check_ChangeBox_Add and h_p_K3_SourceBill_Check_FIFO_Add read them directly). Tests fill it.

-- K3源单表体（单据号、单据类型、内码、分录、物料、辅助属性、计划跟踪号、批次、仓库、仓位、数量、已关联数量、单位用量、计划模式）
create table K3_WMS_SourceBillEntry (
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
