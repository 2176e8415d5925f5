/*
 * Prints JD waybills in one of two ways. When the WuJie cloud setting is "1", Print resets the
 * shared PrintStatus, registers printSuccessCallback on the cached JD printer, and hands the job
 * to EPrintJDWuLiu. It then polls until the callback fills the status, and in preview mode it
 * shows the returned images. Otherwise it picks a local .repx template from the carrier's JDCpCode
 * and template type, then prints or previews it through SizeManager.
 */
namespace Torvoza.Kingshop.EWaybillPrint.EPrintBusiness
{
    using Torvoza.Core;
    using Torvoza.Fgs.Agent;
    using Torvoza.Kingshop.Agent;
    using Torvoza.Kingshop.EWaybillPrint.EPrintCommon;
    using Torvoza.Kingshop.EWaybillPrintEx;
    using ReportManager;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Threading;
    using System.Windows.Forms;

    internal class EPrintByJDWuJie : EPrintBase, IPrintDeliveryAndExpress
    {
        /// <summary>
        /// printSuccessCallback writes this field and Print polls it. It is reset before each cloud
        /// job.
        /// </summary>
        private PrintStatus ps = new PrintStatus();

        public override string CallService(DataSet dsRetailOrderID)
        {
            // Same call as the base class, but sends type 4.
            return KS2_ExpressEBill.FillExpressEBill(dsRetailOrderID, 4);
        }

        public override ResultDataTable Print(DataSet ds, string printerName, OperationMode OpMode, string lgcId)
        {
            ResultDataTable table = new ResultDataTable();
            if (Cache.JingDongWuJiePrintOpend == "1")
            {
                this.ps.flag = false;
                this.ps.status = true;
                this.ps.message = "";
                // Registered before the job is sent, so that the job's result reaches this
                // instance's ps.
                Cache.JingDongPrint.printSuccessCallback = this.printSuccessCallback;
                bool doPrint = (OpMode == OperationMode.PRINT) || (OpMode == OperationMode.AGAIN);
                table = new EPrintJDWuLiu().JingDongPrintCloud(ds, printerName, doPrint, true);
                if (table.Code == 0)
                {
                    // Polls up to 70 times at 200 ms, about 14 seconds, and stops early once the
                    // callback sets flag. If no callback arrives, status keeps its reset value of
                    // true and the job counts as succeeded.
                    int waitTimes = 70;
                    do
                    {
                        waitTimes--;
                        Thread.Sleep(200);
                    }
                    while (!this.ps.flag && (waitTimes > 0));
                    if (!this.ps.status)
                    {
                        table.Code = 500;
                        table.Message = this.ps.message;
                        return table;
                    }
                    if (OpMode == OperationMode.PRINTVIEW)
                    {
                        this.ShowEprintView();
                    }
                }
                return table;
            }
            bool isExpressAndDelivery = ((OpMode == OperationMode.PrintExpressAndDelivery) || (OpMode == OperationMode.AgainExpressAndDelivery)) || (OpMode == OperationMode.PrintViewExpressAndDelivery);
            string repFile = string.Empty;
            // Carrier code SF (trimmed, any case) selects the JDSF files, template type 6 selects
            // the single-section file, and anything else selects the default file. Template type
            // stays "0" when no row exists for this logistics ID with EExpressType 2. In
            // express-and-delivery modes, type 6 and the default share one file.
            string jdCpCode = ConvertService.ConvertToString(Generic.GetScaleData("KS2_Logistics", "LogisticsID", lgcId, "JDCpCode"));
            string templateType = "0";
            DataTable dtTemplateType = KS2_Commons.GetCustomTableColumns("KS2_LogisticsEExpressAdd", "LogisticsID,EExpressType", lgcId + ",2", "TemplateType").Result.Tables[0];
            if (dtTemplateType.Rows.Count > 0)
            {
                templateType = ConvertService.ConvertToString(dtTemplateType.Rows[0]["TemplateType"]);
            }
            if (jdCpCode.Trim().ToUpper() == "SF")
            {
                repFile = Application.StartupPath + @"\PrintSchema\ReportSchema\JDSFExpressNoPrint.repx";
                if (isExpressAndDelivery)
                {
                    repFile = Application.StartupPath + @"\PrintSchema\ReportSchema\JDSFExpressNoPrintAndDelivery.repx";
                }
            }
            else if (templateType == "6")
            {
                repFile = Application.StartupPath + @"\PrintSchema\ReportSchema\JDExpressNoPrint_SingleSection.repx";
                if (isExpressAndDelivery)
                {
                    repFile = Application.StartupPath + @"\PrintSchema\ReportSchema\JDExpressNoPrintAndDelivery.repx";
                }
            }
            else
            {
                repFile = Application.StartupPath + @"\PrintSchema\ReportSchema\JDExpressNoPrint.repx";
                if (isExpressAndDelivery)
                {
                    repFile = Application.StartupPath + @"\PrintSchema\ReportSchema\JDExpressNoPrintAndDelivery.repx";
                }
            }
            // Six modes are handled here. Any other mode returns the empty result without
            // printing.
            if (((OpMode == OperationMode.PRINT) || (OpMode == OperationMode.AGAIN)) || ((OpMode == OperationMode.PrintExpressAndDelivery) || (OpMode == OperationMode.AgainExpressAndDelivery)))
            {
                SizeManager.Print(repFile, ds, false, printerName);
            }
            else if ((OpMode == OperationMode.PRINTVIEW) || (OpMode == OperationMode.PrintViewExpressAndDelivery))
            {
                SizeManager.Preview(repFile, ds);
            }
            return table;
        }

        /// <summary>
        /// Shows the base64 images from the last callback in single-sheet mode. Does nothing if the
        /// callback sent no image list.
        /// </summary>
        public void ShowEprintView()
        {
            if (this.ps.preivewAddress != null)
            {
                frmShowPreview preview = new frmShowPreview();
                preview.showType = (int)PrintShowPriviewEnum.单张显示;
                this.ps.preivewAddress.ForEach(x => preview.AddPictureToList(Common.ConvertBase64ToImage(x)));
                preview.Show();
            }
        }

        /// <summary>
        /// Stores the outcome of the job. Setting flag ends the polling loop in Print.
        /// </summary>
        public void printSuccessCallback(bool status, string message, List<string> preivewAddress)
        {
            this.ps.flag = true;
            this.ps.status = status;
            this.ps.message = message;
            this.ps.preivewAddress = preivewAddress;
        }

        /// <summary>
        /// Read by the base CallServiceNew and written into the _EBillType table.
        /// </summary>
        public override int EBillType { get; set; } = 4;
    }
}
