/*
 * Binds the code-and-name lookup to view h_v_IF_Supplier, titled 供应商.
 */
using System;

namespace DAL
{
    /// <summary>
    /// 供应商
    /// </summary>
    public class ClsIF_Supplier_View : ClsGy_BaseData_View
    {
        public ClsIF_Supplier_View()
            : base("h_v_IF_Supplier", "供应商")
        {
        }
    }
}
