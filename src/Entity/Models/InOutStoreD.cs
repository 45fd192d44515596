/*
 * Describes a stock document as nested lists: one bill holds PhysicInfo entries, and each entry
 * holds its CodeInfo records. The type parameter lets one shape carry different document kinds in
 * ObjType.
 */
using System;
using System.Collections.Generic;

namespace DrugSupervise.Entity.Models
{
    /// <summary>
    /// 进销存单据
    /// </summary>
    /// <typeparam name="T">单据文档类型</typeparam>
    public class InOutStoreD<T>
    {
        public T ObjType { get; set; }
        public string BillNo { get; set; }
        public DateTime UpdateTime { get; set; }
        public string FromCorpName { get; set; }
        public string PhysicType { get; set; }
        /// <summary>
        /// No initializer, so this list and the inner CodeInfo lists stay null until assigned.
        /// </summary>
        public List<PhysicInfo> PhysicInfo { get; set; }
        public string Version { get; set; }
        public string CheckValue { get; set; }
        public string BuyyerType { get; set; }
        public string CustomerName { get; set; }
    }

    /// <summary>
    /// 药品信息
    /// </summary>
    public class PhysicInfo
    {
        public List<CodeInfo> CodeInfo { get; set; }
        public string Status { get; set; }
        public string Noteinfo { get; set; }
        public string PhysicName { get; set; }
        public string PkgSpec { get; set; }
        public string PrepnSpec { get; set; }
        public string PrepnType { get; set; }
        public string PrepnTypeName { get; set; }
        public string ProduceEnterPrise { get; set; }
        public string PhysicType { get; set; }
        public string ProductName { get; set; }
        public string IsHun { get; set; }
        public string UperOutBillNo { get; set; }
        public string ProduceCode { get; set; }
        /// <summary>
        /// Unlike ValidEndDate, which is a string, this is a DateTime and holds DateTime.MinValue
        /// when never set.
        /// </summary>
        public DateTime ProduceDate { get; set; }
        public string ProductBatchNo { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// Kept as text, so no numeric check happens here.
        /// </summary>
        public string Count { get; set; }
        public string ValidEndDate { get; set; }
        public string ApprovalNo { get; set; }
        public string DrugId { get; set; }
        public string Ean { get; set; }
    }

    /// <summary>
    /// 监管码信息
    /// </summary>
    public class CodeInfo
    {
        /// <summary>
        /// Each record stands for one code with its level, status, mix flag and row number, all as
        /// strings.
        /// </summary>
        public string Code { get; set; }
        public string CodeLevel { get; set; }
        public string Status { get; set; }
        public string IsMix { get; set; }
        public string RowNo { get; set; }
    }
}
