/*
 * Command-line host that loads retail orders by ID, groups them, and runs the waybill flow on each
 * group. For each group it gets express numbers, re-reads the orders, builds the print data, and
 * prints or previews it. Order status is updated only after a real print succeeds. Each group gets
 * its own print object from EPrintCreator, and no state passes between groups.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Torvoza.Common;
using Torvoza.Core;
using Torvoza.Fgs.Agent;
using Torvoza.Kingshop.EWaybillPrint.EPrintBusiness;
using Torvoza.Kingshop.EWaybillPrint.EPrintCommon;
using Torvoza.Kingshop.EWaybillPrint.EPrintFactory;

namespace EWaybillPrintExample
{
    /// <summary>
    /// 示例宿主: 用法 Example.exe 订单号[,订单号...] [print|preview] [打印机]
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("用法: Example.exe LS0001,LS0003 [print|preview] [打印机]");
                return;
            }
            GlobalObject.UserID = "admin";
            GlobalObject.VersionMode = VersionMode.Standard;
            // Any second argument other than "preview", including "print" or a typo, gives PRINT.
            OperationMode mode = args.Length > 1 && args[1] == "preview" ? OperationMode.PRINTVIEW : OperationMode.PRINT;
            string printer = args.Length > 2 ? args[2] : "PDF";

            // Clone keeps only the table's columns, so orders starts empty with the same schema as
            // KS2_RetailOrder.
            DataTable orders = Generic.GetTableData("KS2_RetailOrder", "*", "").Tables[0].Clone();
            foreach (string id in args[0].Split(','))
            {
                DataTable found = Generic.SelectTableDataByID("KS2_RetailOrder", "*", "RetailOrderID", id);
                if (found.Rows.Count > 0)
                {
                    orders.ImportRow(found.Rows[0]);
                }
                else
                {
                    // An ID with no database row becomes a row whose first column holds the ID and
                    // whose other columns are empty, so it still goes into a group.
                    orders.Rows.Add(id);
                }
            }
            // The key joins the waybill type and logistics company, for example types 5, 5, 4 with
            // LogisticsID 12 give groups "5/12" and "4/12". Each Run therefore sees one type and
            // one company.
            foreach (var group in orders.Rows.Cast<DataRow>().GroupBy(x => ConvertService.ConvertToInt(x["EExpressType"]) + "/" + x["LogisticsID"]))
            {
                Run(group.ToArray(), mode, printer);
            }
            // If printing opened any form, such as a preview window, a message loop runs on the
            // first one, so the process stays up until that form closes.
            if (Application.OpenForms.Count > 0)
            {
                Application.Run(Application.OpenForms[0]);
            }
        }

        private static void Run(DataRow[] rows, OperationMode mode, string printer)
        {
            // Every row in the group has the same EExpressType, so the first row picks the print
            // class.
            EPrintBase ePrint = EPrintCreator.GetEPrint(ConvertService.ConvertToInt(rows[0]["EExpressType"]));
            Console.WriteLine("== " + ePrint.GetType().Name + " (EExpressType " + ePrint.EBillType + "): " + string.Join(",", rows.Select(x => x["RetailOrderID"])));
            ResultDataTable fill = ePrint.FillExpressEBill(rows);
            Console.WriteLine(fill.Code == 0 ? "取号成功" : "取号失败: " + fill.Message);
            // Orders are read again to see the ExpressNo now stored. Orders that are gone or still
            // have an empty ExpressNo are dropped before printing.
            rows = rows.Select(x => Generic.SelectTableDataByID("KS2_RetailOrder", "*", "RetailOrderID", x["RetailOrderID"].ToString()))
                .Where(x => x.Rows.Count > 0 && ConvertService.ConvertToString(x.Rows[0]["ExpressNo"]).Length > 0).Select(x => x.Rows[0]).ToArray();
            if (rows.Length == 0)
            {
                return;
            }
            // GetPrintDataSet builds the data for the mode, then GetStatusPrintDataSet is given
            // both the rows and that data set.
            DataSet printData = ePrint.GetStatusPrintDataSet(rows, ePrint.GetPrintDataSet(rows, mode));
            foreach (DataRow row in printData.Tables[0].Rows)
            {
                Console.WriteLine(row["零售订单号"] + " 快递单 " + row["快递单"] + ": " + row["脱敏收件人姓名"] + " " + row["脱敏收货人手机"] + " " + row["脱敏收件人详细地址"] + " / " + row["收件人姓名"] + " " + row["收件人详细地址"]);
            }
            // LogisticsID is taken from the first row, which is valid for the whole group because
            // it is part of the grouping key.
            ResultDataTable print = ePrint.Print(printData, printer, mode, ConvertService.ConvertToString(rows[0]["LogisticsID"]));
            Console.WriteLine(print.Code == 0 ? (mode == OperationMode.PRINTVIEW ? "预览完成" : "打印完成") : "打印失败: " + print.Message);
            // A preview or a failed print leaves the order status unchanged.
            if (print.Code == 0 && mode != OperationMode.PRINTVIEW)
            {
                ePrint.UpdataOrderStatus(printData);
            }
        }
    }
}
