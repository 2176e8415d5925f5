/*
 * Requests and prints waybills for bill type 74. Both CallService variants append a one-row
 * SFApiInfo table, read from app settings, to the caller's DataSet and pass it to
 * KS2_ExpressEBill; the older call returns a string and the newer one returns the first table of
 * its result. Print passes the printing itself to EPrintWeixinVideoShop, sends successful order
 * rows to KS2_RetailOrderExpressPrint, and folds any error into a ResultDataTable for the caller.
 */
using Torvoza.Core;
using Torvoza.Kingshop.EWaybillPrint.EPrintCommon;
using Torvoza.Kingshop.EWaybillPrint.EPrintFactory;
using Torvoza.Kingshop.Agent;
using System.Data;

namespace Torvoza.Kingshop.EWaybillPrint.EPrintBusiness
{
   public class EPrintYouzanWeixinVideoShop : EPrintBase
    {
        readonly PrintStatus ps = new PrintStatus();

        /// <summary>
        /// Passed as the bill type to both fill calls.
        /// </summary>
        public override int EBillType { get; set; } = 74;

        public EPrintYouzanWeixinVideoShop()
        { 
        }
        /// <summary>
        /// 调用webservice
        /// </summary>
        /// <param name="dsRetailOrderID"></param>
        /// <returns></returns>
        public override string CallService(DataSet dsRetailOrderID)
        {
            // This builds the same six-column single row as CallServiceNew, and Tables.Add throws
            // on a repeat call with the same DataSet because the name SFApiInfo would occur twice.
            DataTable dtSFApiInfo = new DataTable("SFApiInfo");
            dtSFApiInfo.Columns.Add("SFUrl");
            dtSFApiInfo.Columns.Add("AccessCode");
            dtSFApiInfo.Columns.Add("CheckWork");
            dtSFApiInfo.Columns.Add("CustID");
            dtSFApiInfo.Columns.Add("ExpressType");
            dtSFApiInfo.Columns.Add("CodBank");
            DataRow drSFApiInfo = dtSFApiInfo.NewRow();
            drSFApiInfo["SFUrl"] = System.Configuration.ConfigurationManager.AppSettings["SFUrl"].ConvertToString();
            drSFApiInfo["AccessCode"] = System.Configuration.ConfigurationManager.AppSettings["AccessCode"].ConvertToString();
            drSFApiInfo["CheckWork"] = System.Configuration.ConfigurationManager.AppSettings["CheckWork"].ConvertToString();
            drSFApiInfo["CustID"] = System.Configuration.ConfigurationManager.AppSettings["CustID"].ConvertToString();
            drSFApiInfo["ExpressType"] = System.Configuration.ConfigurationManager.AppSettings["ExpressType"].ConvertToString();
            drSFApiInfo["CodBank"] = System.Configuration.ConfigurationManager.AppSettings["CodBank"].ConvertToString();
            dtSFApiInfo.Rows.Add(drSFApiInfo);
            dsRetailOrderID.Tables.Add(dtSFApiInfo);

            return KS2_ExpressEBill.FillExpressEBill(dsRetailOrderID, EBillType);
        }

        //新版本接口
        public override DataTable CallServiceNew(DataSet dsRetailOrderID)
        {
            // This is built inline rather than through a shared helper. Because both variants add
            // a table named SFApiInfo, CallService and CallServiceNew cannot both run on one
            // DataSet.
            DataTable dtSFApiInfo = new DataTable("SFApiInfo");
            dtSFApiInfo.Columns.Add("SFUrl");
            dtSFApiInfo.Columns.Add("AccessCode");
            dtSFApiInfo.Columns.Add("CheckWork");
            dtSFApiInfo.Columns.Add("CustID");
            dtSFApiInfo.Columns.Add("ExpressType");
            dtSFApiInfo.Columns.Add("CodBank");
            DataRow drSFApiInfo = dtSFApiInfo.NewRow();
            drSFApiInfo["SFUrl"] = System.Configuration.ConfigurationManager.AppSettings["SFUrl"].ConvertToString();
            drSFApiInfo["AccessCode"] = System.Configuration.ConfigurationManager.AppSettings["AccessCode"].ConvertToString();
            drSFApiInfo["CheckWork"] = System.Configuration.ConfigurationManager.AppSettings["CheckWork"].ConvertToString();
            drSFApiInfo["CustID"] = System.Configuration.ConfigurationManager.AppSettings["CustID"].ConvertToString();
            drSFApiInfo["ExpressType"] = System.Configuration.ConfigurationManager.AppSettings["ExpressType"].ConvertToString();
            drSFApiInfo["CodBank"] = System.Configuration.ConfigurationManager.AppSettings["CodBank"].ConvertToString();
            dtSFApiInfo.Rows.Add(drSFApiInfo);
            // Adding the table changes the caller's DataSet; the fill call below then blocks on
            // .Result, and only its first table is returned.
            dsRetailOrderID.Tables.Add(dtSFApiInfo);

            //新版本接口
            return KS2_ExpressEBill.FillExpressEBillNew(dsRetailOrderID, EBillType, "").Result.Tables[0];
        }

        public override ResultDataTable Print(DataSet ds, string printerName, OperationMode OpMode, string lgcId)
        {
            ResultDataTable rtn = new ResultDataTable();

            // ept.Print fills rtn through the ref parameter and returns a DataSet that must hold
            // tables named OrderData and ErrorData; if one is missing, the name indexer returns
            // null and the Copy call throws.
            EPrintWeixinVideoShop ept = new EPrintWeixinVideoShop();
            DataSet OrderDataResult = ept.Print(ds, printerName, OpMode, ref rtn);
            // Copies are taken because a DataTable can belong to only one DataSet, and OrderData
            // is added to a new DataSet below.
            DataTable OrderData = OrderDataResult.Tables["OrderData"].Copy();
            DataTable ErrorData = OrderDataResult.Tables["ErrorData"].Copy();
            // Printed rows take priority: if any exist, errors are not turned into a 500 even when
            // ErrorData also has rows, though those rows still go back in Result.
            if (OrderData.Rows.Count > 0)
            {
                DataSet dsOrderData = new DataSet();
                dsOrderData.Tables.Add(OrderData);
                #region 回填LologId and WaybillNo
                // The printed rows are passed, wrapped in their own DataSet, to the status upload.
                KS2_RetailOrderExpressPrint.UploadYouzanWeixinVideoShopPrintStatus(dsOrderData);
                #endregion
            }else if(ErrorData.Rows.Count>0)
            {
                // For example, with no printed rows and two error rows, Code becomes 500, Message
                // takes the first row's Message, and Clear removes both rows, so Result returns
                // empty but keeps its columns.
                rtn.Code = 500;
                rtn.Message = ErrorData.Rows[0]["Message"].ToString();
                ErrorData.Clear();
            }
            // Result is always ErrorData. When both tables are empty, rtn keeps whatever ept.Print
            // set apart from Result.
            rtn.Result = ErrorData;
            return rtn;
        }
    }
}
