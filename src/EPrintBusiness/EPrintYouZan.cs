/*
 * Prepares waybill requests for bill type 16 and hands them to KS2_ExpressEBill. CallService
 * appends a one-row SFApiInfo table, filled from app settings, to the caller's DataSet before
 * filling waybills through the older call. CallServiceNew leaves that step to the inherited
 * AddSFApiInfo and uses the newer call.
 */
using Torvoza.Core;
using Torvoza.Kingshop.EWaybillPrint.EPrintCommon;
using Torvoza.Kingshop.EWaybillPrint.EPrintFactory;
using Torvoza.Kingshop.Agent;
using System.Data;

namespace Torvoza.Kingshop.EWaybillPrint.EPrintBusiness
{
   public class EPrintYouZan : EPrintByTaoBaoCaiNiao
    {
        readonly PrintStatus ps = new PrintStatus();

        /// <summary>
        /// Sent as the bill type to both fill calls; the public setter lets callers or subclasses
        /// change it after construction.
        /// </summary>
        public override int EBillType { get; set; } = 16;

        public EPrintYouZan()
        { 
        }
        /// <summary>
        /// 调用webservice
        /// </summary>
        /// <param name="dsRetailOrderID"></param>
        /// <returns></returns>
        public override string CallService(DataSet dsRetailOrderID)
        {
            // Tables.Add below throws if the DataSet already holds a table named SFApiInfo, so a
            // second call with the same DataSet fails.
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
            // This changes the caller's DataSet, which keeps the SFApiInfo table after the method
            // returns.
            dsRetailOrderID.Tables.Add(dtSFApiInfo);
            
            // The fill call gets the caller's tables plus SFApiInfo, and its string result is
            // returned unchanged.
            return KS2_ExpressEBill.FillExpressEBill(dsRetailOrderID, EBillType);
        }

        //新版本接口
        public override DataTable CallServiceNew(DataSet dsRetailOrderID)
        {
            // Here the settings come from the inherited helper instead of an inline table; the
            // fill call below then blocks on .Result, and only the first table of its DataSet is
            // returned.
            AddSFApiInfo(dsRetailOrderID);
   
            //新版本接口
            return KS2_ExpressEBill.FillExpressEBillNew(dsRetailOrderID, EBillType, "").Result.Tables[0];
        }
    }
}
