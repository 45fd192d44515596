/*
 * Partner-list request with a name filter and paging, plus the reply holding partner entries.
 */
using System.Collections.Generic;

namespace DrugSupervise.Entity.Models.EntPartner
{
    /// <summary>
    /// 往来单位查询
    /// </summary>
    public class QueryEntPartnerListService
    {
        public string entSeqNo { get; set; }
        public string partnerName { get; set; }
        /// <summary>
        /// Json.NET serializes the property under its name as written, so the key sent is spelled
        /// pageResquest.
        /// </summary>
        public PageRequest pageResquest { get; set; }
    }

    /// <summary>
    /// 往来单位查询返回
    /// </summary>
    public class EntPartnerObj
    {
        public List<EntPartner> entPartnerList { get; set; }
    }

    public class EntPartner
    {
        public string partnerSeqNo { get; set; }
    }
}
