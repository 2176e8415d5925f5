/*
 * Builds the data sets behind electronic waybill printing, requests waybill numbers, prints, and
 * updates print status afterwards. FillExpressEBill and FillExpressEBillNew first let
 * HandleAppointmentTime add an optional appointment table, then send only rows still lacking an
 * express number through the overridable CallService or CallServiceNew. GetStatusPrintDataSet
 * loads the print rows, decrypts receiver fields for some orders, then runs Desensitization and
 * VirtualNumberReform. Subclasses set the carrier by overriding EBillType, the service calls and
 * Print.
 */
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
        /// <summary>
        /// Copies only the key column of each row into a new KS2_Print table: SortingID in
        /// logistics mode, RetailOrderID otherwise. OpMode is not read. With no rows the table has
        /// no columns, but the set still holds it.
        /// </summary>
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
                DataRow newRow = table.NewRow();
                foreach (DataColumn column in table.Columns)
                {
                    newRow[column.ColumnName] = row[column.ColumnName];
                }
                table.Rows.Add(newRow);
            }
            set.Tables.Add(table);
            return set;
        }

        /// <summary>
        /// Needs at least one row, because the first row's table decides whether ExpressNo exists.
        /// Rows also need RetailOrderID, EExpressType and LogisticsID. A non-empty message from
        /// CallService becomes Code 500.
        /// </summary>
        public virtual ResultDataTable FillExpressEBill(DataRow[] selectedRows)
        {
            ResultDataTable table = new ResultDataTable();
            DataTable dtRetailOrderID = new DataTable("dtRetailOrderID");
            dtRetailOrderID.Columns.Add("RetailOrderID");
            DataSet dsRetailOrderID = new DataSet();
            dsRetailOrderID.Tables.Add(dtRetailOrderID);
            // Runs before the IDs are collected. A confirmed appointment time adds an
            // ExpressExpandInfo table to the set sent to the service.
            this.HandleAppointmentTime(selectedRows, dsRetailOrderID);
            bool hasExpressNo = selectedRows[0].Table.Columns.Contains("ExpressNo");
            foreach (DataRow row in selectedRows)
            {
                // Rows whose ExpressNo is non-blank after trimming trailing whitespace are
                // skipped. Without that column every row is sent. If all rows are skipped, an
                // empty ID table is still sent.
                if (hasExpressNo && (Common.GetStringTrimEnd(row["ExpressNo"]).Length > 0))
                {
                    continue;
                }
                DataRow newRow = dtRetailOrderID.NewRow();
                newRow["RetailOrderID"] = row["RetailOrderID"];
                dtRetailOrderID.Rows.Add(newRow);
            }
            string message = this.CallService(dsRetailOrderID);
            if (!string.IsNullOrEmpty(message))
            {
                table.Code = 500;
                table.Message = message;
            }
            return table;
        }

        /// <summary>
        /// Filters rows like FillExpressEBill, but puts the service's table into Result and sets no
        /// error code here.
        /// </summary>
        public virtual ResultDataTable FillExpressEBillNew(DataRow[] selectedRows)
        {
            ResultDataTable table = new ResultDataTable();
            DataTable dtRetailOrderID = new DataTable("dtRetailOrderID");
            dtRetailOrderID.Columns.Add("RetailOrderID");
            DataSet dsRetailOrderID = new DataSet();
            dsRetailOrderID.Tables.Add(dtRetailOrderID);
            this.HandleAppointmentTime(selectedRows, dsRetailOrderID);
            bool hasExpressNo = selectedRows[0].Table.Columns.Contains("ExpressNo");
            foreach (DataRow row in selectedRows)
            {
                if (hasExpressNo && (Common.GetStringTrimEnd(row["ExpressNo"]).Length > 0))
                {
                    continue;
                }
                DataRow newRow = dtRetailOrderID.NewRow();
                newRow["RetailOrderID"] = row["RetailOrderID"];
                dtRetailOrderID.Rows.Add(newRow);
            }
            table.Result = this.CallServiceNew(dsRetailOrderID);
            return table;
        }

        /// <summary>
        /// Passes the literal type 1, not EBillType, so subclasses override this method to send
        /// their own type.
        /// </summary>
        public virtual string CallService(DataSet dsRetailOrderID)
        {
            return KS2_ExpressEBill.FillExpressEBill(dsRetailOrderID, 1);
        }

        /// <summary>
        /// Passes EBillType with an empty string and keeps only the first table of the service
        /// result.
        /// </summary>
        public virtual DataTable CallServiceNew(DataSet dsRetailOrderID)
        {
            return KS2_ExpressEBill.FillExpressEBillNew(dsRetailOrderID, this.EBillType, "").Result.Tables[0];
        }

        /// <summary>
        /// An empty drs returns a DataSet with no tables and leaves printSet untouched. Otherwise
        /// printSet is changed in place.
        /// </summary>
        public virtual DataSet GetStatusPrintDataSet(DataRow[] drs, DataSet printSet)
        {
            DataSet set = new DataSet();
            if (drs.Length == 0)
            {
                return set;
            }
            // An _EBillType table from an earlier call is dropped first, because adding a second
            // table with the same name would throw.
            if (printSet.Tables.Contains("_EBillType"))
            {
                printSet.Tables.Remove("_EBillType");
            }
            DataTable table = new DataTable("_EBillType");
            table.Columns.Add("EBillType", typeof(int));
            table.Columns.Add("IsCaiNiaoCloudPrint", typeof(bool));
            table.Columns.Add("IsJingDongCloudPrint", typeof(bool));
            table.Columns.Add("IsJingDongWuJieCloudPrint", typeof(bool));
            // CaiNiao counts as on for the setting "1" or "2". The two JD flags count as on only
            // for "1".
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
            DataTable dtReceiverInfo = VIPMarketPlaceSafeLog.GetEmptyDataTableForReceiverInfo();
            // Only rows whose sales type is not 2 and whose platform number is 35 are queued for
            // receiver decryption.
            foreach (DataRow row in set.Tables[0].Rows)
            {
                if ((ConvertService.ConvertToInt(row["销售类型"]) == 2) || (ConvertService.ConvertToInt(row["平台编号"]) != 35))
                {
                    continue;
                }
                DataRow newRow = dtReceiverInfo.NewRow();
                newRow["RetailOrderID"] = row["零售订单号"];
                dtReceiverInfo.Rows.Add(newRow);
            }
            if (dtReceiverInfo.Rows.Count > 0)
            {
                DataTable dtDecrypted = VIPMarketPlaceSafeLog.DecryptReceiverInfo(dtReceiverInfo);
                if ((dtDecrypted != null) && (dtDecrypted.Rows.Count > 0))
                {
                    foreach (DataRow receiverRow in dtDecrypted.Rows)
                    {
                        // Single quotes are doubled so the order number stays a valid literal in
                        // the Select filter. Every matching print row gets the four decrypted
                        // receiver fields.
                        foreach (DataRow printRow in set.Tables[0].Select("零售订单号='" + receiverRow["RetailOrderID"]?.ToString().Replace("'", "''") + "'"))
                        {
                            printRow["收件人手机"] = receiverRow["ReceiverMobile"];
                            printRow["收件人电话"] = receiverRow["ReceiverPhone"];
                            printRow["收件人姓名"] = receiverRow["ReceiverName"];
                            printRow["收件人详细地址"] = receiverRow["ReceiverAddress"];
                        }
                    }
                }
            }
            // Masking runs after decryption, so masks are built from decrypted values. It runs
            // before VirtualNumberReform, so the masked name and address lack the suffixes that
            // step appends.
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
                // The text after the last separator must have exactly four characters. For
                // 13800001111-1234 it is 1234: the name gains [1234] and the address gains
                // [配送请拨打电话13800001111转1234]. For 13800001111-12345 the unanchored regex still
                // matches, but the last part is 12345, so the row is left unchanged.
                var extNumber = receiverMobile.Split(new[] { '-', '#', '转' }).LastOrDefault();
                if (extNumber.Length == 4)
                {
                    // This check stops repeated runs from appending the same [ext] suffix to the
                    // name twice.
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
        /// <summary>
        /// Adds eight masked columns to the first table if they are missing, then fills them for
        /// every row. Phones go through DesensitizationRules, addresses through HideDigitLastNum
        /// with 6, and names through HideDigitName. The first table must already hold all eight
        /// source columns.
        /// </summary>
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

        /// <summary>
        /// Hook for masking phone numbers. Subclasses can replace the rule that the base class
        /// delegates to Common.HideFourDigitMobile.
        /// </summary>
        public virtual string DesensitizationRules(string mobile)
        {
            return Common.HideFourDigitMobile(mobile);
        }

        /// <summary>
        /// Uses E_&lt;lgcId&gt;.repx under the startup folder's PrintSchema\ReportSchema. PRINT and
        /// AGAIN print to printerName, PRINTVIEW previews, and any other mode does nothing. The
        /// result is always returned with its defaults.
        /// </summary>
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

        /// <summary>
        /// The three update methods differ only in the four flags they pass to ModifyPrintInfo
        /// along with the current user ID.
        /// </summary>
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

        /// <summary>
        /// Used by CallServiceNew and written into the _EBillType table.
        /// </summary>
        public virtual int EBillType { get; set; } = 1;

        /// <summary>
        /// Shows the dialog if any row has EExpressType 75 and LogisticsID KYSY in any case; the
        /// scan stops at the first match. On OK with a non-blank, parseable time, one row holding
        /// the string as typed is added. Cancel or an unparseable time adds nothing, and callers
        /// still call the service.
        /// </summary>
        private void HandleAppointmentTime(DataRow[] selectedRows, DataSet dsRetailOrderID)
        {
            bool hasKYSY = false;
            DataTable dtExpandInfo = new DataTable("ExpressExpandInfo");
            dtExpandInfo.Columns.Add("AppointmentTime");
            foreach (DataRow row in selectedRows)
            {
                if ((ConvertService.ConvertToInt(row["EExpressType"]) == 75) && ConvertService.ConvertToString(row["LogisticsID"]).Equals("KYSY", StringComparison.InvariantCultureIgnoreCase))
                {
                    hasKYSY = true;
                    break;
                }
            }
            if (hasKYSY)
            {
                frmAppointmentTime frm = new frmAppointmentTime();
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    DateTime dtAppointmentTime;
                    string appointmentTime = frm._AppointmentTime;
                    if (!string.IsNullOrWhiteSpace(appointmentTime) && DateTime.TryParse(appointmentTime, out dtAppointmentTime))
                    {
                        dtExpandInfo.Rows.Add();
                        dtExpandInfo.Rows[0]["AppointmentTime"] = appointmentTime;
                        dsRetailOrderID.Tables.Add(dtExpandInfo);
                    }
                }
            }
        }
    }
}
