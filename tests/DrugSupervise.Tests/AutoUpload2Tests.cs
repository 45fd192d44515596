/*
 * Tests AutoUpload2 against a PlatformServer that PlatformStandIn starts for each test, by putting
 * its port in FLGSP_PORT. The tests cover bill upload with duplicate refusal, code and partner
 * lookups that hit or miss, and calls made after the server has stopped.
 */
using DrugSupervise.Service;
using Newtonsoft.Json.Linq;
using System;
using Xunit;

namespace DrugSupervise.Tests
{
    /// <summary>
    /// AutoUpload2 through the native library's stand-in, pointed at the platform stand-in by
    /// FLGSP_PORT.
    /// </summary>
    public class AutoUpload2Tests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own server on its own
        /// port.
        /// </summary>
        private readonly PlatformStandIn platform = new PlatformStandIn();
        private readonly AutoUpload2 upload = new AutoUpload2();

        public AutoUpload2Tests()
        {
            Environment.SetEnvironmentVariable("FLGSP_PORT", new Uri(platform.Url).Port.ToString());
        }

        public void Dispose()
        {
            platform.Dispose();
        }

        [Fact]
        public void UploadInOutBillBarcode_PlatformHoldsBillOrRefuses()
        {
            string bill = "{\"billNo\":\"N1\",\"billType\":\"321\",\"codeList\":[\"81000000000000000011\",\"82000000000000000021\"]}";

            // An empty return means the upload was accepted, and the server keeps the codes in the
            // order they were sent.
            Assert.Equal("", upload.uploadInOutBillBarcode(bill));
            Assert.Equal(new[] { "81000000000000000011", "82000000000000000021" }, platform.Server.Bills["N1"].Codes);

            // Sending the same bill number again is refused with a message that names N1.
            Assert.Equal("单据已上传：N1", upload.uploadInOutBillBarcode(bill));
        }

        [Fact]
        public void GetCodeInfo_HitAndMiss()
        {
            // On a hit, retMessage carries a JSON object whose fields come from the server's data.
            JObject info = JObject.Parse(upload.GetCodeInfo("82000000000000000021").retMessage);
            Assert.Equal("复方甘草", (string)info["tymc"]);
            Assert.Equal("F250615", (string)info["scph"]);
            Assert.Equal("20280614", (string)info["yxqz"]);

            // An unknown code gives a retCode other than "0".
            Assert.NotEqual("0", upload.GetCodeInfo("89000000000000000099").retCode);
        }

        [Fact]
        public void GetPartnerSeqNo_HitAndMiss()
        {
            Assert.Equal("P33010101", upload.GetPartnerSeqNo("华东医药股份有限公司").retMessage);

            // Only the full partner name matches, so a shortened form gives retCode "1".
            Assert.Equal("1", upload.GetPartnerSeqNo("华东医药").retCode);
        }

        [Fact]
        public void PlatformStopped_EachCallGivesCodeAndMessage()
        {
            // Stops the server before any call, so every call below finds no listener on the port.
            platform.Dispose();

            Assert.Contains("连接平台失败", upload.uploadInOutBillBarcode("{}"));
            Entity.Models.ReturnResult rr = upload.GetCodeInfo("81000000000000000011");
            Assert.NotEqual("0", rr.retCode);
            Assert.Contains("连接平台失败", rr.retMessage);
            Assert.NotEqual("0", upload.GetPartnerSeqNo("华东医药股份有限公司").retCode);
        }
    }
}
