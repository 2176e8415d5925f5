/*
 * Prints e-waybills for one carrier through that carrier's cloud print service. CallService has
 * the agent fill each order's e-bill data, tagged with EBillType. Print accepts only first-time
 * and repeat printing and rejects every other mode with code 500. KYSYPrintCloud shows a wait
 * dialog while it calls the batch cloud print. It retries when the reply says the waybill number
 * does not match the customer code. It then copies the code and message of the last reply into the
 * returned ResultDataTable.
 */
using Torvoza.Agent;
using Torvoza.Core;
using Torvoza.Kingshop.Agent;
using Torvoza.Kingshop.EWaybillPrint.EPrintCommon;
using System;
using System.Data;
using System.Linq;
using System.Threading;

namespace Torvoza.Kingshop.EWaybillPrint.EPrintBusiness
{
    /// <summary>
    /// 跨越速运打印工具
    /// </summary>
    public class EPrintKYSY : EPrintBase, IPrintDeliveryAndExpress
    {
        /// <summary>
        /// Passed to FillExpressEBill as the e-bill type; the property has a setter, so CallService
        /// sends whatever value is assigned before it runs.
        /// </summary>
        public override int EBillType { get; set; } = 75;
        public override string CallService(DataSet dsRetailOrderID)
        {
            // 这里直接获取保存打印数据到零售流水表中msg_info字段
            return KS2_ExpressEBill.FillExpressEBill(dsRetailOrderID, EBillType);
        }

        public override ResultDataTable Print(DataSet ds, string printerName, OperationMode OpMode, string lgcId)
        {
            ResultDataTable resultDataTable = new ResultDataTable();

            // Any mode other than FIRST or AGAIN, such as preview, returns here before the cloud
            // service is called.
            if (OpMode != OperationMode.FIRST && OpMode != OperationMode.AGAIN)
            {
                resultDataTable.Code = 500;
                resultDataTable.Message = "跨越速运电子面单暂不支持预览!";
                return resultDataTable;
            }
            return KYSYPrintCloud(ds, printerName);
        }

        #region 强制使用云打印接口 (先不支持预览,打印两联合一)
        /// <summary>
        /// 云打印接口(跨越速运)
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="printerName"></param>
        /// <returns></returns>
        private ResultDataTable KYSYPrintCloud(DataSet ds, string printerName)
        {
            ResultDataTable resultDataTable = new ResultDataTable();
            ResultObject resultObject = null;
            int _waitTimes = 3;
            int _sleepTimes = 4000;
            using (var prm = new DevExpress.Utils.WaitDialogForm("正在等待 [跨越速运] 返回电子面单信息, 请稍后..."))
            {
                // At most 3 calls. Only a -1 reply whose message contains the mismatch text sleeps
                // 4000 ms and tries again, so three mismatches in a row spend about 12 s sleeping
                // and still return the last failure. Any other reply, success or a different
                // error, ends the loop at once.
                for (int i = 1; i <= _waitTimes; i++)
                {
                    resultObject = KS2_RetailOrderExpressPrint.KYSYBatchCloudPrint(ds, printerName);
                    if (resultObject.Code == -1 && resultObject.Message.Contains("运单号与客户编码不匹配"))
                    {
                        Thread.Sleep(_sleepTimes);
                        continue;
                    }
                    break;
                }
                resultDataTable.Code = resultObject.Code;
                resultDataTable.Message = resultObject.Message; 
            }
            return resultDataTable;
        }
        #endregion
    }
}
