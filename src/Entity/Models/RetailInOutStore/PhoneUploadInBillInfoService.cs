/*
 * Bill upload request: one fileContent string, an operFlag and a list of uploadInBillInfo records
 * describing each uploaded bill by sender, receiver, partner, dates, file names and check value.
 */
using System.Collections.Generic;

namespace DrugSupervise.Entity.Models.RetailInOutStore
{
    /// <summary>
    /// 单据上传服务
    /// </summary>
    public class PhoneUploadInBillInfoService
    {
        /// <summary>
        /// Plain string; this type neither encodes nor checks the content.
        /// </summary>
        public string fileContent { get; set; }
        public string operFlag { get; set; }
        public List<uploadInBillInfo> uploadInBillInfo { get; set; }
    }

    /// <summary>
    /// 上传单据记录
    /// </summary>
    public class uploadInBillInfo
    {
        /// <summary>
        /// Every field, dates and flags included, is a string, so formats and allowed values depend
        /// on the caller.
        /// </summary>
        public string bigFileName { get; set; }
        public string dealDate { get; set; }
        public string dealFlag { get; set; }
        public string storeInOutSeqNo { get; set; }
        /// <summary>
        /// The only property here starting with a capital letter; Json.NET writes names as
        /// declared, so the key sent is PartnerName.
        /// </summary>
        public string PartnerName { get; set; }
        public string entSeqNoRecv { get; set; }
        public string partnerIdPartner { get; set; }
        public string crtDate { get; set; }
        public string dataType { get; set; }
        public string drugType { get; set; }
        public string entSeqNo { get; set; }
        public string entSeqNoSend { get; set; }
        public string entStoreInOutId { get; set; }
        public string operIcCode { get; set; }
        public string operIcName { get; set; }
        public string partnerIdRecv { get; set; }
        public string partnerIdSend { get; set; }
        public string storeInOutDate { get; set; }
        public string uploadFileName { get; set; }
        public string uploadFlag { get; set; }
        public string version { get; set; }
        public string checkValue { get; set; }
        public string note { get; set; }
    }
}
