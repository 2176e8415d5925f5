namespace Torvoza.Kingshop.EWaybillPrint.EPrintBusiness
{
    using Torvoza.Core;
    using Torvoza.Fgs.Agent;
    using Torvoza.Kingshop.Agent;
    using Torvoza.Kingshop.EWaybillPrint.EPrintCommon;
    using ReportManager;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Threading;
    using System.Windows.Forms;

    internal class EPrintByJDWuJie : EPrintBase, IPrintDeliveryAndExpress
    {
        private PrintStatus ps = new PrintStatus();

        public override string CallService(DataSet dsRetailOrderID)
        {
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
                Cache.JingDongPrint.printSuccessCallback = new EWaybillPrintEx.JingDong.JingDongPrintCloud.PrintSuccessCallback(this.printSuccessCallback);
                bool doProRary = (OpMode == OperationMode.PRINT) || (OpMode == OperationMode.AGAIN);
                table = new EPrintJDWuLiu().JingDongPrintCloud(ds, printerName, doProRary, true);
                if (table.Code == 0)
                {
                    int num = 70;
                    do
                    {
                        num--;
                        Thread.Sleep(200);
                    }
                    while (!this.ps.flag && (num > 0));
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
            bool flag2 = ((OpMode == OperationMode.PrintExpressAndDelivery) || (OpMode == OperationMode.AgainExpressAndDelivery)) || (OpMode == OperationMode.PrintViewExpressAndDelivery);
            string str = string.Empty;
            string str2 = ConvertService.ConvertToString(Generic.GetScaleData("KS2_Logistics", "LogisticsID", lgcId, "JDCpCode"));
            string str3 = "0";
            DataTable table2 = KS2_Commons.GetCustomTableColumns("KS2_LogisticsEExpressAdd", "LogisticsID,EExpressType", lgcId + ",2", "TemplateType").Result.Tables[0];
            if (table2.Rows.Count > 0)
            {
                str3 = ConvertService.ConvertToString(table2.Rows[0]["TemplateType"]);
            }
            if (str2.Trim().ToUpper() == "SF")
            {
                str = Application.StartupPath + @"\PrintSchema\ReportSchema\JDSFExpressNoPrint.repx";
                if (flag2)
                {
                    str = Application.StartupPath + @"\PrintSchema\ReportSchema\JDSFExpressNoPrintAndDelivery.repx";
                }
            }
            else if (str3 == "6")
            {
                str = Application.StartupPath + @"\PrintSchema\ReportSchema\JDExpressNoPrint_SingleSection.repx";
                if (flag2)
                {
                    str = Application.StartupPath + @"\PrintSchema\ReportSchema\JDExpressNoPrintAndDelivery.repx";
                }
            }
            else
            {
                str = Application.StartupPath + @"\PrintSchema\ReportSchema\JDExpressNoPrint.repx";
                if (flag2)
                {
                    str = Application.StartupPath + @"\PrintSchema\ReportSchema\JDExpressNoPrintAndDelivery.repx";
                }
            }
            if (((OpMode == OperationMode.PRINT) || (OpMode == OperationMode.AGAIN)) || ((OpMode == OperationMode.PrintExpressAndDelivery) || (OpMode == OperationMode.AgainExpressAndDelivery)))
            {
                SizeManager.Print(str, ds, false, printerName);
            }
            else if ((OpMode == OperationMode.PRINTVIEW) || (OpMode == OperationMode.PrintViewExpressAndDelivery))
            {
                SizeManager.Preview(str, ds);
            }
            return table;
        }

        public void ShowEprintView()
        {
            if (this.ps.preivewAddress != null)
            {
                frmShowPreview preview = new frmShowPreview();
                preview.showType = 1;
                this.ps.preivewAddress.ForEach(delegate(string x) {
                    preview.AddPictureToList(Common.ConvertBase64ToImage(x));
                });
                preview.Show();
            }
        }

        public void printSuccessCallback(bool flag, string message, List<string> preivewAddress)
        {
            this.ps.flag = true;
            this.ps.status = flag;
            this.ps.message = message;
            this.ps.preivewAddress = preivewAddress;
        }

        public override int EBillType { get; set; } = 4;
    }
}
