/*
 * Binds the code-and-name lookup to table Gy_Process, titled 工序.
 */
using System;

namespace DAL
{
    /// <summary>
    /// 工序
    /// </summary>
    public class ClsGy_Process_View : ClsGy_BaseData_View
    {
        public ClsGy_Process_View()
            : base("Gy_Process", "工序")
        {
        }
    }
}
