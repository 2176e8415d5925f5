namespace Torvoza.Kingshop.EWaybillPrint.EPrintBusiness
{
    using Torvoza.Common;
    using Torvoza.Core;
    using Torvoza.Kingshop.Agent;
    using Torvoza.Kingshop.EWaybillPrint.EPrintCommon;
    using Torvoza.Kingshop.Safe;
    using ReportManager;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    public class EPrintBase
    {
        public virtual DataSet GetPrintDataSet(DataRow[] rows, OperationMode OpMode)
        {
            DataSet set = new DataSet();
            DataTable table = new DataTable();
            if (rows.Length > 0)
            {
                if (GlobalObject.VersionMode == VersionMode.Logistics)
                {
                    table.Columns.Add("SortingID");
                }
                else
                {
                    table.Columns.Add("RetailOrderID");
                }
            }
            table.TableName = "KS2_Print";
            foreach (DataRow row in rows)
            {
                DataRow row2 = table.NewRow();
                foreach (DataColumn column in table.Columns)
                {
                    row2[column.ColumnName] = row[column.ColumnName];
                }
                table.Rows.Add(row2);
            }
            set.Tables.Add(table);
            return set;
        }

        public virtual ResultDataTable FillExpressEBill(DataRow[] selectedRows)
        {
            ResultDataTable table = new ResultDataTable();
            DataTable table2 = new DataTable("dtRetailOrderID");
            table2.Columns.Add("RetailOrderID");
            DataSet dsRetailOrderID = new DataSet();
            dsRetailOrderID.Tables.Add(table2);
            this.HandleAppointmentTime(selectedRows, dsRetailOrderID);
            bool flag = selectedRows[0].Table.Columns.Contains("ExpressNo");
            foreach (DataRow row in selectedRows)
            {
                if (flag && (Common.GetStringTrimEnd(row["ExpressNo"]).Length > 0))
                {
                    continue;
                }
                DataRow row2 = table2.NewRow();
                row2["RetailOrderID"] = row["RetailOrderID"];
                table2.Rows.Add(row2);
            }
            string str = this.CallService(dsRetailOrderID);
            if (!string.IsNullOrEmpty(str))
            {
                table.Code = 500;
                table.Message = str;
            }
            return table;
        }

        public virtual ResultDataTable FillExpressEBillNew(DataRow[] selectedRows)
        {
            ResultDataTable table = new ResultDataTable();
            DataTable table2 = new DataTable("dtRetailOrderID");
            table2.Columns.Add("RetailOrderID");
            DataSet dsRetailOrderID = new DataSet();
            dsRetailOrderID.Tables.Add(table2);
            this.HandleAppointmentTime(selectedRows, dsRetailOrderID);
            bool flag = selectedRows[0].Table.Columns.Contains("ExpressNo");
            foreach (DataRow row in selectedRows)
            {
                if (flag && (Common.GetStringTrimEnd(row["ExpressNo"]).Length > 0))
                {
                    continue;
                }
                DataRow row2 = table2.NewRow();
                row2["RetailOrderID"] = row["RetailOrderID"];
                table2.Rows.Add(row2);
            }
            table.Result = this.CallServiceNew(dsRetailOrderID);
            return table;
        }

        public virtual string CallService(DataSet dsRetailOrderID)
        {
            return KS2_ExpressEBill.FillExpressEBill(dsRetailOrderID, 1);
        }

        public virtual DataTable CallServiceNew(DataSet dsRetailOrderID)
        {
            return KS2_ExpressEBill.FillExpressEBillNew(dsRetailOrderID, this.EBillType, "").Result.Tables[0];
        }

        public virtual DataSet GetStatusPrintDataSet(DataRow[] drs, DataSet printSet)
        {
            DataSet set = new DataSet();
            if (drs.Length == 0)
            {
                return set;
            }
            if (printSet.Tables.Contains("_EBillType"))
            {
                printSet.Tables.Remove("_EBillType");
            }
            DataTable table = new DataTable("_EBillType");
            table.Columns.Add("EBillType", typeof(int));
            table.Columns.Add("IsCaiNiaoCloudPrint", typeof(bool));
            table.Columns.Add("IsJingDongCloudPrint", typeof(bool));
            table.Columns.Add("IsJingDongWuJieCloudPrint", typeof(bool));
            table.Rows.Add(new object[] { 
                this.EBillType, 
                (Cache.CaiNiaoPrintOpend == "1") || (Cache.CaiNiaoPrintOpend == "2"), 
                (Cache.JingDongPrintOpend == "1"), 
                (Cache.JingDongWuJiePrintOpend == "1")
             });
            printSet.Tables.Add(table);
            if (GlobalObject.VersionMode == VersionMode.Logistics)
            {
                set = KS2_RetailOrderExpressPrint.GetExpressPrintBillBySortingID(printSet, GlobalObject.UserID);
            }
            else
            {
                set = KS2_RetailOrderExpressPrint.GetExpressPrintBillCustomerByRetailOrderID(printSet, GlobalObject.UserID);
            }
            DataTable allRetailOrderPrintInfoExpressByRetailOrderID = VIPMarketPlaceSafeLog.GetEmptyDataTableForReceiverInfo();
            foreach (DataRow row in set.Tables[0].Rows)
            {
                if ((ConvertService.ConvertToInt(row["销售类型"]) == 2) || (ConvertService.ConvertToInt(row["平台编号"]) != 0x23))
                {
                    continue;
                }
                DataRow row2 = allRetailOrderPrintInfoExpressByRetailOrderID.NewRow();
                row2["RetailOrderID"] = row["零售订单号"];
                allRetailOrderPrintInfoExpressByRetailOrderID.Rows.Add(row2);
            }
            if (allRetailOrderPrintInfoExpressByRetailOrderID.Rows.Count > 0)
            {
                DataTable table4 = VIPMarketPlaceSafeLog.DecryptReceiverInfo(allRetailOrderPrintInfoExpressByRetailOrderID);
                if ((table4 != null) && (table4.Rows.Count > 0))
                {
                    foreach (DataRow row3 in table4.Rows)
                    {
                        foreach (DataRow row4 in set.Tables[0].Select("零售订单号='" + ((row3["RetailOrderID"] == null) ? null : row3["RetailOrderID"].ToString().Replace("'", "''")) + "'"))
                        {
                            row4["收件人手机"] = row3["ReceiverMobile"];
                            row4["收件人电话"] = row3["ReceiverPhone"];
                            row4["收件人姓名"] = row3["ReceiverName"];
                            row4["收件人详细地址"] = row3["ReceiverAddress"];
                        }
                    }
                }
            }
            this.Desensitization(set);
            VirtualNumberReform(set.Tables[0]);
            return set;
        }

        /// <summary>
        /// 处理虚拟号
        /// </summary>
        /// <param name="table"></param>
        public virtual void VirtualNumberReform(DataTable table)
        {
            string regexStr = "(1[0-9]{10})([-|#|转])([0-9]{4})";
            var enumerableRows = table.AsEnumerable().Where(x => Regex.IsMatch(ConvertService.ConvertToString(x["收件人手机"]), regexStr));
            foreach (DataRow dataRow in enumerableRows)
            {

                var receiverMobile = ConvertService.ConvertToString(dataRow["收件人手机"]);
                var extNumber = receiverMobile.Split(new[] { '-', '#', '转' }).LastOrDefault();
                if (extNumber.Length == 4)
                {
                    if (!ConvertService.ConvertToString(dataRow["收件人姓名"]).EndsWith("[" + extNumber + "]"))
                    {
                        dataRow["收件人姓名"] = ConvertService.ConvertToString(dataRow["收件人姓名"]) + "[" + extNumber + "]";
                    }

                    dataRow["收件人详细地址"] = ConvertService.ConvertToString(dataRow["收件人详细地址"])
                                    + "[配送请拨打电话"
                                    + receiverMobile.Replace("-", "转").Replace("#", "转")
                                    + "]";
                }
            }
        }
        public virtual void Desensitization(DataSet ds)
        {
            if (!ds.Tables[0].Columns.Contains("脱敏收货人电话"))
            {
                ds.Tables[0].Columns.Add("脱敏收货人电话", typeof(string));
            }
            if (!ds.Tables[0].Columns.Contains("脱敏收货人手机"))
            {
                ds.Tables[0].Columns.Add("脱敏收货人手机", typeof(string));
            }
            if (!ds.Tables[0].Columns.Contains("脱敏寄件人手机"))
            {
                ds.Tables[0].Columns.Add("脱敏寄件人手机", typeof(string));
            }
            if (!ds.Tables[0].Columns.Contains("脱敏寄件人电话"))
            {
                ds.Tables[0].Columns.Add("脱敏寄件人电话", typeof(string));
            }
            if (!ds.Tables[0].Columns.Contains("脱敏收件人详细地址"))
            {
                ds.Tables[0].Columns.Add("脱敏收件人详细地址");
            }
            if (!ds.Tables[0].Columns.Contains("脱敏寄件人地址"))
            {
                ds.Tables[0].Columns.Add("脱敏寄件人地址");
            }
            if (!ds.Tables[0].Columns.Contains("脱敏收件人姓名"))
            {
                ds.Tables[0].Columns.Add("脱敏收件人姓名");
            }
            if (!ds.Tables[0].Columns.Contains("脱敏寄件人姓名"))
            {
                ds.Tables[0].Columns.Add("脱敏寄件人姓名");
            }
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                row["脱敏收货人电话"] = this.DesensitizationRules(row["收件人电话"].ToString());
                row["脱敏收货人手机"] = this.DesensitizationRules(row["收件人手机"].ToString());
                row["脱敏寄件人手机"] = this.DesensitizationRules(row["寄件人手机"].ToString());
                row["脱敏寄件人电话"] = this.DesensitizationRules(row["寄件人电话"].ToString());
                row["脱敏收件人详细地址"] = Common.HideDigitLastNum(row["收件人详细地址"].ToString(), 6);
                row["脱敏寄件人地址"] = Common.HideDigitLastNum(row["寄件人地址"].ToString(), 6);
                row["脱敏收件人姓名"] = Common.HideDigitName(row["收件人姓名"].ToString());
                row["脱敏寄件人姓名"] = Common.HideDigitName(row["寄件人姓名"].ToString());
            }
        }

        public virtual string DesensitizationRules(string mobile)
        {
            return Common.HideFourDigitMobile(mobile);
        }

        public virtual ResultDataTable Print(DataSet ds, string printerName, OperationMode OpMode, string lgcId)
        {
            ResultDataTable table = new ResultDataTable();
            string repFile = Application.StartupPath + @"\PrintSchema\ReportSchema\E_" + lgcId + ".repx";
            if ((OpMode == OperationMode.PRINT) || (OpMode == OperationMode.AGAIN))
            {
                SizeManager.Print(repFile, ds, false, printerName);
            }
            else if (OpMode == OperationMode.PRINTVIEW)
            {
                SizeManager.Preview(repFile, ds);
            }
            return table;
        }

        public virtual void UpdataOrderStatus(DataSet dsPrintExpressInfo)
        {
            KS2_RetailOrderExpressPrint.ModifyPrintInfo(dsPrintExpressInfo, true, true, true, false, GlobalObject.UserID);
        }

        public virtual void addPrintserialNumber(DataSet dsPrintExpressInfo)
        {
            KS2_RetailOrderExpressPrint.ModifyPrintInfo(dsPrintExpressInfo, false, false, true, true, GlobalObject.UserID);
        }

        public virtual void UpdataExpressNo(DataSet dsPrintExpressInfo)
        {
            KS2_RetailOrderExpressPrint.ModifyPrintInfo(dsPrintExpressInfo, true, false, false, false, GlobalObject.UserID);
        }

        public virtual DataSet GetHandlePrintData(DataSet ds)
        {
            return ds;
        }

        public virtual int EBillType { get; set; } = 1;

        private void HandleAppointmentTime(DataRow[] selectedRows, DataSet dsRetailOrderID)
        {
            bool flag = false;
            DataTable table = new DataTable("ExpressExpandInfo");
            table.Columns.Add("AppointmentTime");
            foreach (DataRow row in selectedRows)
            {
                if ((ConvertService.ConvertToInt(row["EExpressType"]) == 0x4b) && ConvertService.ConvertToString(row["LogisticsID"]).Equals("KYSY", StringComparison.InvariantCultureIgnoreCase))
                {
                    flag = true;
                    break;
                }
            }
            if (flag)
            {
                frmAppointmentTime time = new frmAppointmentTime();
                if (time.ShowDialog() == DialogResult.OK)
                {
                    DateTime time2;
                    string s = time._AppointmentTime;
                    if (!(string.IsNullOrWhiteSpace(s) || !DateTime.TryParse(s, out time2)))
                    {
                        table.Rows.Add(new object[0]);
                        table.Rows[0]["AppointmentTime"] = s;
                        dsRetailOrderID.Tables.Add(table);
                    }
                }
            }
        }
    }
}
