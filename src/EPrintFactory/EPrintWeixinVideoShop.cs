/*
 * Sends the orders one at a time to the shared WeixinVideoShop print component and sorts the
 * outcome into two tables. OrderData holds the printed orders with their waybill numbers, and
 * ErrorData holds the failed ones with the component's message. A failed order does not stop the
 * loop, so the rest are still tried.
 */
using Torvoza.Core;
using Torvoza.Kingshop.EWaybillPrint.EPrintCommon;
using System.Data;

namespace Torvoza.Kingshop.EWaybillPrint.EPrintFactory
{
    /// <summary>
    /// 微信视频号打印
    /// </summary>
    public class EPrintWeixinVideoShop
    {
        /// <summary>
        /// 逐单交给微信视频号打印组件, 返回已打印的订单 (OrderData) 和打印失败的订单 (ErrorData)
        /// </summary>
        public DataSet Print(DataSet ds, string printerName, OperationMode OpMode, ref ResultDataTable rtn)
        {
            DataTable OrderData = new DataTable("OrderData");
            OrderData.Columns.Add("RetailOrderID");
            OrderData.Columns.Add("LogisticsID");
            OrderData.Columns.Add("WaybillNo");
            DataTable ErrorData = new DataTable("ErrorData");
            ErrorData.Columns.Add("RetailOrderID");
            ErrorData.Columns.Add("Message");
            // Every mode except PRINTVIEW counts as a real print, including AGAIN and the
            // express-and-delivery modes.
            bool doPrint = OpMode != OperationMode.PRINTVIEW;
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                string message;
                string waybillNo = Cache.WeixinVideoShopPrint.Print(ConvertService.ConvertToString(row["零售订单号"]), ConvertService.ConvertToString(row["快递单"]), printerName, doPrint, out message);
                // A null or empty waybill number means the order failed, and the message from the
                // out parameter is kept.
                if (string.IsNullOrEmpty(waybillNo))
                {
                    ErrorData.Rows.Add(row["零售订单号"], message);
                }
                else if (doPrint)
                {
                    // In preview a successful order is recorded in neither table, so OrderData
                    // stays empty.
                    OrderData.Rows.Add(row["零售订单号"], row["物流公司编号"], waybillNo);
                }
            }
            DataSet result = new DataSet();
            result.Tables.Add(OrderData);
            result.Tables.Add(ErrorData);
            return result;
        }
    }
}
