/*
 * Binds the code-and-name lookup to view h_v_IF_Customer, titled 客户.
 */
using System;

namespace DAL
{
    /// <summary>
    /// 客户
    /// </summary>
    public class ClsIF_Customer_View : ClsGy_BaseData_View
    {
        public ClsIF_Customer_View()
            : base("h_v_IF_Customer", "客户")
        {
        }
    }
}
