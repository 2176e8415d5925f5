/*
 * Carries one print outcome in public fields: status starts true, flag false, and both strings
 * empty.
 */
using System.Collections.Generic;

namespace Torvoza.Kingshop.EWaybillPrint.EPrintCommon
{
    public class PrintStatus
    {
        /// <summary>
        /// Null until a caller assigns a list.
        /// </summary>
        public List<string> preivewAddress;
        public bool flag = false;
        public bool status = true;
        public string message = "";
        public string responseJson = "";
    }
}
