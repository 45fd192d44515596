/*
 * Operations-notice query with receiver, time window and paging fields, its reply listing notice
 * ids and types, and a read receipt.
 */
using System.Collections.Generic;

namespace DrugSupervise.Entity.Models.MessageInterface
{
    /// <summary>
    /// 运营通知查询
    /// </summary>
    public class QueryNoticeInfoService
    {
        public string receiverType { get; set; }
        public string receiverRegionCode { get; set; }
        public string loginIcCode { get; set; }
        /// <summary>
        /// Times travel as plain strings, so their format is whatever the caller writes.
        /// </summary>
        public string startTime { get; set; }
        public string loginInterfaceTime { get; set; }
        public string entTime { get; set; }
        public string ver { get; set; }
        public PageRequest pageResquest { get; set; }
    }

    /// <summary>
    /// 运营通知查询返回
    /// </summary>
    public class NoticeInfoObj
    {
        public List<NoticeInfo> noticeInfoList { get; set; }
    }

    public class NoticeInfo
    {
        public string noticeId { get; set; }
        public string messageType { get; set; }
    }

    /// <summary>
    /// 通知已读回执
    /// </summary>
    public class PostMesageService
    {
        /// <summary>
        /// A single string rather than a list, so several ids must be joined by the caller.
        /// </summary>
        public string noticeIdList { get; set; }
        public PageRequest pageResquest { get; set; }
    }
}
