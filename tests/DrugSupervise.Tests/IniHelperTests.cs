/*
 * Tests that the IniHelper singleton keeps values apart by section and key, that a later write
 * replaces an earlier one, and that reading an unknown key as a bool gives false.
 */
using DrugSupervise.Core;
using Xunit;

namespace DrugSupervise.Tests
{
    public class IniHelperTests
    {
        [Fact]
        public void SetValue_KeepsSectionsApartAndOverwrites()
        {
            IniHelper.Instance.SetValue("public", "IsRememberPassword", true);
            IniHelper.Instance.SetValue("other", "UserPassword", "x");
            // Two writes to the same section and key leave only the second value.
            IniHelper.Instance.SetValue("public", "UserPassword", "secret");
            IniHelper.Instance.SetValue("public", "UserPassword", "secret2");

            Assert.True(IniHelper.Instance.GetBool("public", "IsRememberPassword"));
            Assert.Equal("secret2", IniHelper.Instance.GetString("public", "UserPassword"));
            Assert.Equal("x", IniHelper.Instance.GetString("other", "UserPassword"));
            // IsAutoRun is never written in this test, so reading it gives the false default.
            Assert.False(IniHelper.Instance.GetBool("public", "IsAutoRun"));
        }
    }
}
