/*
 * Maps an EExpressType code to a print class. Every call returns a new instance, so no state is
 * shared between calls.
 */
using Torvoza.Kingshop.EWaybillPrint.EPrintBusiness;

namespace Torvoza.Kingshop.EWaybillPrint.EPrintFactory
{
    /// <summary>
    /// 按电子面单类型 (EExpressType) 取打印类
    /// </summary>
    public static class EPrintCreator
    {
        public static EPrintBase GetEPrint(int eExpressType)
        {
            // Any code not listed here, including 0 from an empty value, falls back to the base
            // EPrintBase.
            switch (eExpressType)
            {
                case 4:
                    return new EPrintByJDWuJie();
                case 5:
                    return new EPrintByCaiNiao();
                case 16:
                    return new EPrintYouZan();
                case 74:
                    return new EPrintYouzanWeixinVideoShop();
                case 75:
                    return new EPrintKYSY();
                default:
                    return new EPrintBase();
            }
        }
    }
}
