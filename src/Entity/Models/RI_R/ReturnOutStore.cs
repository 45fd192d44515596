/*
 * Models a purchase-return out document in the common Event, Bill, DataField and Data nesting; its
 * Bill links an inbound order through InCorpOrderID and carries ReturnType and ReturnCase.
 */
using System.Collections.Generic;

namespace DrugSupervise.Entity.Models.RI_R
{
    /// <summary>
    /// 采购退回出库单
    /// </summary>
    public class ReturnOutStore
    {
        public Event Event { get; set; }
    }

    public class Event
    {
        public string ID { get; set; }
        public Bill Bill { get; set; }
    }

    public class Bill
    {
        public string CorpOrderID { get; set; }
        public string InCorpOrderID { get; set; }
        public string ToCorpID { get; set; }
        public string Name { get; set; }
        public string ActDate { get; set; }
        public string Actor { get; set; }
        public string ReturnType { get; set; }
        public string ReturnCase { get; set; }
        public string BillID { get; set; }
        public string Comment { get; set; }
        public DataField DataField { get; set; }
    }

    public class DataField
    {
        public List<Data> Data { get; set; }
    }

    public class Data
    {
        /// <summary>
        /// The row's only field, with no customer fields, unlike the retail and sales-return rows.
        /// </summary>
        public string Code { get; set; }
    }
}
