/*
 * Models a retail out document with the same Event, Bill, DataField and Data nesting as the other
 * documents, but its Bill has no FromCorpID or ToCorpID, and each Data row carries a customer id
 * and its id type next to the code.
 */
using System.Collections.Generic;

namespace DrugSupervise.Entity.Models.RG
{
    /// <summary>
    /// 零售出库单
    /// </summary>
    public class GetDrugOutStore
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
        public string Name { get; set; }
        public string ActDate { get; set; }
        public string Actor { get; set; }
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
        public string Code { get; set; }
        public string CustomerID { get; set; }
        public string CustomerIDType { get; set; }
    }
}
