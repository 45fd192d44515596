/*
 * Single-code lookup request with enterprise and bill type, and its reply nesting a list of
 * product details under codeInfoToClientDTO.
 */
using System;
using System.Collections.Generic;

namespace DrugSupervise.Entity.Models.UperEntChkOutInfo
{
    /// <summary>
    /// 单个监管码的药品信息查询
    /// </summary>
    public class QueryBillScanCodeInfoService
    {
        public string code { get; set; }
        public string entSeqNo { get; set; }
        public string billType { get; set; }
    }

    /// <summary>
    /// 药品信息查询返回
    /// </summary>
    public class CodeInfoToClientDTOObj
    {
        public CodeInfoToClientDTO codeInfoToClientDTO { get; set; }
    }

    public class CodeInfoToClientDTO
    {
        public List<CodeProduceInfo> codeProduceInfo { get; set; }
    }

    public class CodeProduceInfo
    {
        public string productName { get; set; }
        public string drugPhysicName { get; set; }
        public string pkgSpec { get; set; }
        public string prepnType { get; set; }
        public string entName { get; set; }
        public string authorizedNo { get; set; }
        public string pkgSpecUnit { get; set; }
        public string productBatchNo { get; set; }
        /// <summary>
        /// A DateTime here, unlike the string field of the same name in the batch reply; text that
        /// Json.NET cannot parse as a date makes ToObject throw, and Common.GetEntity does not
        /// catch that.
        /// </summary>
        public DateTime productDateStr { get; set; }
        public string exprieDate { get; set; }
    }
}
