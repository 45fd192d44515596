/*
 * Tests GetHelper's calls to the ashx service on a PlatformServer. Each call returns a Result,
 * string or int, and it still does so when the server has stopped.
 */
using DrugSupervise.AppCode;
using System;
using Xunit;

namespace DrugSupervise.Tests
{
    public class GetHelperTests : IDisposable
    {
        private readonly PlatformStandIn platform = new PlatformStandIn();

        public GetHelperTests()
        {
            // serviceAddr is static, so every test sets it to the path on its own server.
            GetHelper.serviceAddr = platform.Url + "Ashx/IpWaiterService.ashx";
        }

        public void Dispose()
        {
            platform.Dispose();
        }

        [Fact]
        public void GetInternetIP_IsTheCallersAddress()
        {
            // The service reports the address the request came from, which is loopback here.
            Assert.Equal("127.0.0.1", GetHelper.GetInternetIP());
        }

        [Fact]
        public void WriteUserIP_SendsTheUser()
        {
            Constant.UserID = "210039659.top";
            Constant.UserName = "杭州仁和大药房";

            // A Code of 1 means the server accepted the write, and it stores the user ID, name and
            // IP in that order.
            Assert.Equal(1, GetHelper.WriteUserIP("10.1.2.3").Code);

            Assert.Equal(new[] { "210039659.top", "杭州仁和大药房", "10.1.2.3" }, platform.Server.UserIPs[0]);
        }

        [Fact]
        public void UnknownActionAndClosedPort()
        {
            // An action the service doesn't know gives Code 0.
            Assert.Equal(0, GetHelper.DoAction("DropUser", "").Code);

            platform.Dispose();
            // With the server stopped, DoAction gives Code 0 with a network message, GetString
            // gives "" and GetInt gives 0.
            Result result = GetHelper.DoAction("WriteUserInternetIP", "&ip=1");
            Assert.Equal("网络不通", result.Message);
            Assert.Equal(0, result.Code);
            Assert.Equal("", GetHelper.GetString("GetUserInternetIP", ""));
            Assert.Equal(0, GetHelper.GetInt("GetUserInternetIP", ""));
        }
    }
}
