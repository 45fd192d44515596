using DrugSupervise.Entity.Models;
using DrugSupervise.Entity.Models.MessageInterface;
using DrugSupervise.Service;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Xunit;

namespace DrugSupervise.Tests
{
    public class AutoUpload1Tests : IDisposable
    {
        private const string Amoxicillin1 = "81000000000000000011";
        private const string Amoxicillin2 = "81000000000000000012";
        private const string Licorice1 = "82000000000000000021";
        private const string Unknown = "89000000000000000099";

        private readonly PlatformStandIn platform = new PlatformStandIn();
        private readonly AutoUpload1 upload = new AutoUpload1();

        public void Dispose()
        {
            platform.Dispose();
        }

        /// <summary>
        /// Picks the AutoUpload1 method by kind, with a fixed partner, ID number and date; any kind
        /// other than "102", "103" or "202" goes to Upload321.
        /// </summary>
        private string Upload(string kind, string billNo, string codes)
        {
            switch (kind)
            {
                case "102":
                    return upload.Upload102(billNo, "采购入库", "P33010101", "华东医药股份有限公司", codes, "2026-12-01");
                case "103":
                    return upload.Upload103(billNo, "销货退回", codes, "2026-12-01");
                case "202":
                    return upload.Upload202(billNo, "采购退回", "P33010101", "华东医药股份有限公司", codes, "2026-12-01");
                default:
                    return upload.Upload321(billNo, "零售", "330100199001010011", "1", codes, "2026-12-01");
            }
        }

        /// <summary>
        /// Each bill kind must reach the platform as the document type given beside it, and its
        /// codes must arrive in the order they were sent.
        /// </summary>
        [Theory]
        [InlineData("102", "PurchaseInStore")]
        [InlineData("103", "ReturnInStore")]
        [InlineData("202", "ReturnOutStore")]
        [InlineData("321", "GetDrugOutStore")]
        public void Upload_PlatformHoldsBillWithItsCodes(string kind, string type)
        {
            Assert.Equal("", Upload(kind, "B" + kind, Amoxicillin1 + "," + Amoxicillin2 + "," + Licorice1));

            Platform.HeldBill bill = platform.Server.Bills["B" + kind];
            Assert.Equal(type, bill.Type);
            Assert.Equal(new[] { Amoxicillin1, Amoxicillin2, Licorice1 }, bill.Codes);
        }

        [Fact]
        public void Upload_UnknownCodeIsNamedAndNothingUploaded()
        {
            string message = Upload("102", "B1", Amoxicillin1 + "," + Unknown);

            Assert.Contains(Unknown, message);
            // A bill with one unknown code is refused whole: the message names that code, and no
            // bill is kept, not even one holding only the known code.
            Assert.Empty(platform.Server.Bills);
        }

        [Fact]
        public void Upload_SameBillTwiceIsRefused()
        {
            Assert.Equal("", Upload("321", "B1", Amoxicillin1 + "," + Amoxicillin2));

            // The second upload of bill no B1 must return exactly the platform's refusal text
            // instead of an empty string.
            Assert.Equal("单据已上传：B1", Upload("321", "B1", Amoxicillin1 + "," + Amoxicillin2));
        }

        [Fact]
        public void Upload_SecondBillHoldsOnlyItsOwnCodes()
        {
            // B1 fails, then B2 and B3 succeed on the same AutoUpload1. The asserts below check
            // that no codes from an earlier call, whether it failed or not, are carried into a
            // later bill.
            Assert.NotEqual("", Upload("102", "B1", Unknown));
            Assert.Equal("", Upload("102", "B2", Amoxicillin1 + "," + Amoxicillin2));
            Assert.Equal("", Upload("102", "B3", Licorice1));

            Assert.Equal(new[] { Amoxicillin1, Amoxicillin2 }, platform.Server.Bills["B2"].Codes);
            Assert.Equal(new[] { Licorice1 }, platform.Server.Bills["B3"].Codes);
        }

        [Fact]
        public void PlatformStopped_RequestFailsWithRetCodeOne()
        {
            platform.Dispose();

            Assert.NotEqual("", Upload("102", "B1", Amoxicillin1));
            Assert.Equal("1", upload.GetPartnerSeqNo("英特").retCode);
        }

        [Fact]
        public void GetPartnerSeqNo_HitAndMiss()
        {
            // A hit returns the partner's number in retMessage; a name with no match gives retCode
            // "1".
            Assert.Equal("P33010102", upload.GetPartnerSeqNo("英特").retMessage);

            Assert.Equal("1", upload.GetPartnerSeqNo("不存在的公司").retCode);
        }

        [Fact]
        public void GetCodeInfo_HitAndMiss()
        {
            // For a known code, retMessage is a JSON object holding the product's name, approval
            // number and dates under the keys read below; an unknown code gives retCode "1".
            JObject info = JObject.Parse(upload.GetCodeInfo(Amoxicillin1, "102").retMessage);
            Assert.Equal("阿莫西林胶囊", (string)info["ypmc"]);
            Assert.Equal("国药准字H13020001", (string)info["pzwh"]);
            Assert.Equal("2025-03-01", (string)info["scrq"]);
            Assert.Equal("2027-02-28", (string)info["yxqz"]);

            Assert.Equal("1", upload.GetCodeInfo(Unknown, "102").retCode);
        }

        [Fact]
        public void QueryNoticeInfo_AcknowledgesMessageTypeOneAndClearsLoginStatistics()
        {
            Setting.DictRegionCode = "330100";
            Setting.StatisticsLoginTime.start_time = "2026-12-14 08:00:00";
            Setting.StatisticsLoginTime.login_ic_code = "IC330100001";

            upload.QueryNoticeInfo(true);

            Assert.Equal(new[] { "N001", "N002" }, platform.Server.AcknowledgedNotices);
            Assert.Equal("", Setting.StatisticsLoginTime.start_time);
            Assert.Equal("", Setting.StatisticsLoginTime.login_ic_code);

            ReturnResult rr = new ReturnResult();
            NoticeInfoObj left = BLL.Common.GetEntity<NoticeInfoObj>(new QueryNoticeInfoService { receiverRegionCode = "330100" }, ref rr);
            Assert.Equal(new[] { "2" }, left.noticeInfoList.Select(n => n.messageType));
        }
    }
}
