-- Kingdee K3 ERP stand-in: K3's auxiliary properties (辅助属性) as a plain table, read through h_v_IF_AuxProp.
-- K3 can't be had here; tests fill this table.

-- 辅助属性
create table K3_AuxProp (HItemID bigint not null primary key, HNumber varchar(50) not null, HName nvarchar(100) not null, HStopflag bit default 0)
GO
