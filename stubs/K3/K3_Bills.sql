-- Kingdee K3 ERP stand-in: what the product-in bill hands to K3 (h_p_IFK3_ToERP_*, h_p_IFK3_SaveUpdateStock), as plain tables.
-- K3 can't be had here; tests read what arrived and set the stock-update option and the current stock period. K3's production order is K3_ICMOBillMain/Sub (K3_SourceBills.sql), its stock K3_ICInventory (K3_WMS_View.sql).

-- K3产品入库单表头（HStatus 1 已审核；HStockFlag 1 已更新库存）
create table K3_ProductInBillMain (
    HInterID bigint not null primary key,
    HBillNo varchar(50) not null,
    HDate datetime,
    HBillerID bigint default 0,
    HDeptID bigint default 0,
    HWHID bigint default 0,
    HSourceBillType varchar(50) default '',
    HStatus int default 0,
    HCheckerID bigint default 0,
    HCheckDate datetime,
    HStockFlag int default 0
)
GO
-- K3产品入库单表体
create table K3_ProductInBillSub (
    HInterID bigint not null,
    HEntryID bigint not null,
    HMaterID bigint default 0,
    HUnitID bigint default 0,
    HQty float default 0,
    HWHID bigint default 0,
    HSPID bigint default 0,
    HBatchNo varchar(50) default '',
    HSourceBillType varchar(50) default '',
    HSourceInterID bigint default 0,
    HSourceEntryID bigint default 0,
    HSourceBillNo varchar(50) default '',
    primary key (HInterID, HEntryID)
)
GO
-- K3系统选项（IC / UpdateStockWhenSave：1 保存时更新库存，0 审核时更新；IC / CurrentYear、CurrentPeriod：当前库存期间，未设时单据日期不受期间限制）
create table K3_SystemProfile (
    HCategory varchar(50) not null,
    HKey varchar(50) not null,
    HValue varchar(50) default ''
)
GO
insert into K3_SystemProfile (HCategory, HKey, HValue) values ('IC', 'UpdateStockWhenSave', '1')
GO
