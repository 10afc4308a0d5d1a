/*
 * Binds the code-and-name lookup to table Gy_Group, titled 班组.
 */
using System;

namespace DAL
{
    /// <summary>
    /// 班组
    /// </summary>
    public class ClsGy_Group_View : ClsGy_BaseData_View
    {
        public ClsGy_Group_View()
            : base("Gy_Group", "班组")
        {
        }
    }
}
