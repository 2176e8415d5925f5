/*
 * Fills express e-bills for the order DataSet through KS2_ExpressEBill with type 5, which matches
 * the EBillType default.
 */
namespace Torvoza.Kingshop.EWaybillPrint.EPrintBusiness
{
    using Torvoza.Kingshop.Agent;
    using System.Data;

    public class EPrintByCaiNiao : EPrintByTaoBaoCaiNiao
    {
        public override string CallService(DataSet dsRetailOrderID)
        {
            // Runs on the same DataSet before it is passed to FillExpressEBill.
            AddSFApiInfo(dsRetailOrderID);
            return KS2_ExpressEBill.FillExpressEBill(dsRetailOrderID, 5);
        }

        public override int EBillType { get; set; } = 5;
    }
}
