/*
 * Collects the express numbers from every row of the first table and hands all of them to the
 * shared JD print component in one call. The doc comment says the result comes back later through
 * a callback, not through the returned table.
 */
using Torvoza.Core;
using Torvoza.Kingshop.EWaybillPrint.EPrintCommon;
using System.Collections.Generic;
using System.Data;

namespace Torvoza.Kingshop.EWaybillPrint.EPrintBusiness
{
    /// <summary>
    /// 京东物流云打印
    /// </summary>
    public class EPrintJDWuLiu
    {
        /// <summary>
        /// 把面单交给京东打印组件, 组件稍后通过 printSuccessCallback 返回结果
        /// </summary>
        /// <param name="ds">打印数据</param>
        /// <param name="printerName">打印机</param>
        /// <param name="doPrint">true 打印, false 预览</param>
        /// <param name="isWuJie">京东无界</param>
        /// <returns></returns>
        public ResultDataTable JingDongPrintCloud(DataSet ds, string printerName, bool doPrint, bool isWuJie)
        {
            ResultDataTable table = new ResultDataTable();
            List<string> expressNos = new List<string>();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                string expressNo = ConvertService.ConvertToString(row["快递单"]);
                // If any order has no express number, the method returns code 500 for the first
                // such order and sends nothing, so a batch is printed whole or not at all.
                if (expressNo.Length == 0)
                {
                    table.Code = 500;
                    table.Message = "订单[" + row["零售订单号"] + "]没有快递单号, 不能打印!";
                    return table;
                }
                expressNos.Add(expressNo);
            }
            // Numbers are passed in the table's row order.
            Cache.JingDongPrint.Print(printerName, expressNos, doPrint);
            return table;
        }
    }
}
