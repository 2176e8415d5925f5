namespace Torvoza.Kingshop.EWaybillPrint.EPrintBusiness
{
    /// <summary>
    /// 可同时打印快递单与发货单
    /// </summary>
    public interface IPrintDeliveryAndExpress
    {
    }
}
