/*
 * Variant of the query-condition form built on frm_S_BillQueryCondition_Base, with the same F7
 * lookup flow. Column 2 of the condition grid holds the caption and column 4 the value. F7 in the
 * value column opens the picker chosen by that caption and writes back the selected code or name;
 * F6 shows a notice, and other input is ignored. Group and process lookups here use the ClsGy_
 * views. There is no date case, so date captions fall through to default.
 */
using System;
using System.Windows.Forms;
using Pub_Class;

namespace DAL
{
    /// <summary>
    /// frm_S_BillQueryCondition_New 的摘要说明。
    /// </summary>
    public class frm_S_BillQueryCondition_New : Pub_Control.frm_S_BillQueryCondition_Base
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent here sets only the form's size, name and text.
        /// </summary>
        public frm_S_BillQueryCondition_New()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }

        /// <summary>
        /// 虚拟的在网格上按下按钮的动作
        /// </summary>
        /// <param name="sKeyCode"></param>
        /// <param name="sRow"></param>
        /// <param name="sCol"></param>
        /// <param name="grdCondition"></param>
        /// <param name="oEdit"></param>
        public override void Sub_GridKeyView(int sKeyCode, int sRow, int sCol, DataGridView grdCondition, DataGridViewTextBoxEditingControl oEdit)
        {
            //查询窗口。
            ClsIF_Department_View ObjDepartmentView = new ClsIF_Department_View();
            ClsIF_Customer_View ObjCustomerView = new ClsIF_Customer_View();
            ClsIF_Currency_View ObjCurrencyView = new ClsIF_Currency_View();
            ClsIF_Employee_View ObjEmployeeView = new ClsIF_Employee_View();
            ClsIF_Material_View ObjMaterialView = new ClsIF_Material_View();
            ClsIF_Unit_View ObjUnitView = new ClsIF_Unit_View();
            // Group and process pickers come from the ClsGy_ classes here, and their chosen
            // records are read through the same oModel.HName and oModel.HNumber fields as the
            // other views.
            ClsGy_Group_View ObjGroupView = new ClsGy_Group_View();
            ClsGy_Process_View ObjProcessView = new ClsGy_Process_View();
            ClsIF_Supplier_View ObjSupplierView = new ClsIF_Supplier_View();
            ClsIF_Warehouse_View ObjWarehouseView = new ClsIF_Warehouse_View();
            // The caption is in column 2 and the value in column 4. The column check below and
            // every write in the switch use these positions.
            int DisFieldIndex = 2;
            int ValueFieldIndex = 4;

            // Only the value column reacts, so F7 on the caption or any other column is ignored.
            if (sCol != ValueFieldIndex)
                return;

            // F6 is answered with a not-yet-available message before the F7 test.
            if (sKeyCode == (int)System.Windows.Forms.Keys.F6)
            {
                MessageBox.Show("此功能尚未开放！", "提示");
                return;
            }

            if (sKeyCode != (int)System.Windows.Forms.Keys.F7)
                return;

            // The caption must equal a listed string exactly. Code captions, which end in 代码,
            // receive HNumber, and name captions receive HName, each trimmed. For example, with
            // caption 供应商名称, F7 opens the supplier picker and its HName goes into column 4.
            switch (grdCondition.Rows[sRow].Cells[DisFieldIndex].Value.ToString())
            {
                case "仓库代码": //仓库。
                case "收料仓库代码":
                case "发料仓库代码":
                case "发货仓库代码":
                case "调入仓库代码":
                case "调出仓库代码":
                    // A write happens only when RefreshView returns true; otherwise the cell keeps
                    // its earlier value. Every case below follows this pattern.
                    if (ObjWarehouseView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjWarehouseView.oModel.HNumber.Trim();
                    break;
                case "仓库": //仓库。
                case "收料仓库":
                case "发料仓库":
                case "发货仓库":
                case "调入仓库":
                case "调出仓库":
                    if (ObjWarehouseView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjWarehouseView.oModel.HName.Trim();
                    break;

                case "部门": //部门
                case "部门名称": //部门
                case "生产车间名称":
                    if (ObjDepartmentView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjDepartmentView.oModel.HName.Trim();
                    break;
                case "部门代码": //部门
                case "生产车间代码":
                    if (ObjDepartmentView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjDepartmentView.oModel.HNumber.Trim();
                    break;
                case "工序": //工序。
                case "工序名称": //工序。
                    if (ObjProcessView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjProcessView.oModel.HName.Trim();
                    break;
                case "工序代码": //工序
                    if (ObjProcessView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjProcessView.oModel.HNumber.Trim();
                    break;
                case "班组":  //班组
                case "班组名称":  //班组
                    if (ObjGroupView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjGroupView.oModel.HName.Trim();
                    break;
                case "班组代码":  //班组
                    if (ObjGroupView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjGroupView.oModel.HNumber.Trim();
                    break;
                case "供应商":  //供应商
                case "供应商名称":  //供应商
                    if (ObjSupplierView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjSupplierView.oModel.HName.Trim();
                    break;
                case "供应商代码":  //供应商
                    if (ObjSupplierView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjSupplierView.oModel.HNumber.Trim();
                    break;
                case "客户": //客户
                case "客户名称": //客户
                    if (ObjCustomerView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjCustomerView.oModel.HName.Trim();
                    break;
                case "客户代码": //客户
                    if (ObjCustomerView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjCustomerView.oModel.HNumber.Trim();
                    break;
                case "币别": //币别
                case "币别名称": //币别
                case "货币":
                    if (ObjCurrencyView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjCurrencyView.oModel.HName.Trim();
                    break;
                case "币别代码": //币别
                case "货币代码":
                    if (ObjCurrencyView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjCurrencyView.oModel.HNumber.Trim();
                    break;
                // Every person role shares the employee picker; the code captions follow in the
                // next group.
                case "业务员": //人员（拆分）
                case "业务员名称": //人员（拆分）
                case "职员":
                case "职员名称":
                case "主管":
                case "负责人":
                case "保管员":
                case "验收员":
                case "领料员":
                case "经办人":
                case "操作员名称":
                case "主管名称":
                    if (ObjEmployeeView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjEmployeeView.oModel.HName.Trim();
                    break;
                case "业务员代码": //人员（拆分）
                case "主管代码":
                case "负责人代码":
                case "保管员代码":
                case "验收员代码":
                case "领料员代码":
                case "经办人代码":
                case "操作员代码":
                case "职员代码":
                    if (ObjEmployeeView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjEmployeeView.oModel.HNumber.Trim();
                    break;
                // Material records are read through omodel, and the other views through oModel.
                case "物料名称": //物料。  2007/3/22 系统优化产品结构单统一bug,需要为主件做处理,让其可以反查单位
                case "主件物料名称":
                    if (ObjMaterialView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjMaterialView.omodel.HName.Trim();
                    break;
                case "物料代码": //物料。 2007/3/22 系统优化产品结构单统一bug,需要为主件做处理,让其可以反查单位
                case "主件物料代码":
                    if (ObjMaterialView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjMaterialView.omodel.HNumber.Trim();
                    break;
                case "计量单位": //计量单位。 2007/3/22 系统优化产品结构单统一bug,需要为主件做处理,让其可以反查单位
                case "计量单位名称":
                case "主件计量单位名称":
                    if (ObjUnitView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjUnitView.oModel.HName.Trim();
                    break;
                case "计量单位代码": //计量单位 2007/3/22 系统优化产品结构单统一bug,需要为主件做处理,让其可以反查单位
                case "主件计量单位代码":
                    if (ObjUnitView.RefreshView() == true)
                        grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value = ObjUnitView.oModel.HNumber.Trim();
                    break;

                // Unlisted captions, including date captions, leave the cell unchanged.
                default:
                    break;
            }
            // Copies the cell value into the active editor so the displayed text matches what was
            // written, including when nothing changed.
            oEdit.Text = ClsPub.isStrNull(grdCondition.Rows[sRow].Cells[ValueFieldIndex].Value);
            return;

        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Contained components are released only when disposing is true, before the base class
            // does its own cleanup.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器 
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // frm_S_BillQueryCondition_New
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(736, 346);
            this.Name = "frm_S_BillQueryCondition_New";
            this.Text = "frm_S_BillQueryCondition_New";
            this.ResumeLayout(false);
        }
        #endregion


    }
}
