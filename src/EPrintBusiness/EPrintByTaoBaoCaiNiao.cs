/*
 * Adds a one-row table named SFApiInfo to the given DataSet, holding six values read from the
 * application's appSettings. The columns are added without a type, so they default to string.
 */
using Torvoza.Core;
using System.Data;

namespace Torvoza.Kingshop.EWaybillPrint.EPrintBusiness
{
    /// <summary>
    /// 淘宝菜鸟电子面单
    /// </summary>
    public class EPrintByTaoBaoCaiNiao : EPrintBase
    {
        public static void AddSFApiInfo(DataSet dsRetailOrderID)
        {
            // Consumers find this table by its name. A DataSet that already has a table named
            // SFApiInfo makes Tables.Add throw DuplicateNameException, so call this only once per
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
            // The row must be added before the table is attached, or the table would be empty.
            dtSFApiInfo.Rows.Add(drSFApiInfo);
            dsRetailOrderID.Tables.Add(dtSFApiInfo);
        }
    }
}
