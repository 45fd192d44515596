/*
 * Holds a list of button entries and four option values, all strings, so numbers such as pageSize
 * are not parsed or checked here.
 */
using System.Collections.Generic;

namespace DrugSupervise.Entity.Models
{
    /// <summary>
    /// 首页按钮配置(data1.xml)
    /// </summary>
    public class DataConfig
    {
        public List<string> button { get; set; }
        public string entSeqType { get; set; }
        public string pageSize { get; set; }
        public string operIcCode { get; set; }
        public string isRealTimeChoose { get; set; }
    }
}
