-- Kingdee K3 ERP stand-in for the WMS queries: K3's stock and its customer-material list as plain tables
-- (only the columns this system reads). K3 can't be had here; tests fill these tables.

-- K3即时库存（物料、仓库、仓位、批次）：h_p_IF_ICInventory、h_p_k3_icinventory、*_GetWHAndSP 读取
create table K3_ICInventory (
    HMaterID bigint not null,
    HWHID bigint not null,
    HSPID bigint default 0,
    HBatchNo varchar(50) default '',
    HQty float default 0
)
GO
-- K3客户物料对应表（客户料号）：h_v_K3_GetCusAndBarCodeList、h_p_CheakBarCodeAndCP 读取
create table K3_CusMaterial (
    HCusID bigint not null,
    HMaterID bigint not null,
    HCusMaterNumber varchar(100) default '',
    HCusMaterName nvarchar(100) default ''
)
GO
