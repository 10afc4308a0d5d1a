/*
 * Binds the code-and-name lookup to view h_v_IF_Warehouse, titled 仓库.
 */
using System;

namespace DAL
{
    /// <summary>
    /// 仓库
    /// </summary>
    public class ClsIF_Warehouse_View : ClsGy_BaseData_View
    {
        public ClsIF_Warehouse_View()
            : base("h_v_IF_Warehouse", "仓库")
        {
        }
    }
}
