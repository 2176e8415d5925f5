/*
 * Print modes passed to the print classes. PRINT is an alias of FIRST, so both are 0 and compare
 * equal, and AGAIN is 1.
 */
namespace Torvoza.Kingshop.EWaybillPrint.EPrintCommon
{
    /// <summary>
    /// 打印方式
    /// </summary>
    public enum OperationMode
    {
        /// <summary>
        /// 首次打印
        /// </summary>
        FIRST,
        PRINT = FIRST,
        AGAIN,
        PRINTVIEW,
        PrintExpressAndDelivery,
        AgainExpressAndDelivery,
        PrintViewExpressAndDelivery
    }
}
