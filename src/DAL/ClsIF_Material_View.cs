/*
 * Binds the code-and-name lookup to h_v_IF_Material and exposes oModel through the read-only
 * property omodel, which reflects the latest GetInfo call.
 */
using System;

namespace DAL
{
    /// <summary>
    /// 物料
    /// </summary>
    public class ClsIF_Material_View : ClsGy_BaseData_View
    {
        public ClsIF_Material_View()
            : base("h_v_IF_Material", "物料")
        {
        }

        public Model.ClsGy_BaseData_Model omodel
        {
            get { return oModel; }
        }
    }
}
