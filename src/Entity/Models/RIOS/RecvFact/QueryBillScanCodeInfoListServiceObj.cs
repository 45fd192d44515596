/*
 * Reply to a batch code query: a list of products, each pairing its drug details in
 * codeProduceInfo with its codes in codeList. Every field is a string, dates and counts included,
 * so any conversion happens at the caller.
 */
using System.Collections.Generic;

namespace DrugSupervise.Entity.Models.RIOS.RecvFact
{
    /// <summary>
    /// 批量查询监管码信息返回
    /// </summary>
    public class QueryBillScanCodeInfoListServiceObj
    {
        public List<CodeProduceInfoList> codeProduceInfoList { get; set; }
    }

    /// <summary>
    /// 一个药品及其监管码
    /// </summary>
    public class CodeProduceInfoList
    {
        /// <summary>
        /// Null when the reply omits the list, so callers must check before iterating.
        /// </summary>
        public List<CodeList> codeList { get; set; }
        public CodeProduceInfo codeProduceInfo { get; set; }
    }

    public class CodeList
    {
        public string code { get; set; }
        public string status { get; set; }
        public string packageLevel { get; set; }
        public string isMix { get; set; }
        /// <summary>
        /// Kept as text like every other field here; ordering by it numerically needs a parse.
        /// </summary>
        public string index { get; set; }
    }

    public class CodeProduceInfo
    {
        public string status { get; set; }
        public string noteinfo { get; set; }
        public string physicType { get; set; }
        public string drugPhysicName { get; set; }
        public string pkgSpec { get; set; }
        public string prepnSpec { get; set; }
        public string prepnType { get; set; }
        public string entName { get; set; }
        public string productName { get; set; }
        public string isMix { get; set; }
        public string productCode { get; set; }
        /// <summary>
        /// A string here, while the single-code reply's CodeProduceInfo uses DateTime for the same
        /// name.
        /// </summary>
        public string productDateStr { get; set; }
        public string productBatchNo { get; set; }
        public string pkgSpecUnit { get; set; }
        public string drugNum { get; set; }
        public string exprieDate { get; set; }
        public string authorizedNo { get; set; }
        public string drugId { get; set; }
        public string ean { get; set; }
    }
}
