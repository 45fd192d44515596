/*
 * Tests Constant's lookup of the installed exe and its rewriting of data1.xml, inside a fresh
 * temporary folder for each test. XDG_DATA_HOME points LocalApplicationData there on Unix. Test
 * parallelization is switched off for the whole assembly because these tests share environment
 * variables and static Setting and Constant state.
 */
using DrugSupervise.AppCode;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrugSupervise.Tests
{
    /// <summary>
    /// Constant's file jobs, with LocalApplicationData pointed at a temporary folder.
    /// </summary>
    public class ConstantTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form is 32 hex digits, so each test instance gets its own folder.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "ds-" + Guid.NewGuid().ToString("N"));
        private readonly string appDir;

        public ConstantTests()
        {
            // The Apps/2.0 folder is where Constant searches for the exe.
            appDir = Path.Combine(root, "Apps", "2.0");
            Directory.CreateDirectory(appDir);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Puts an empty DrugSupervise.exe two folders below Apps/2.0. Only the file's presence
        /// matters, and the nesting shows that the search goes down into subfolders.
        /// </summary>
        private string InstallExe()
        {
            string dir = Path.Combine(appDir, "AB12", "cd34");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "DrugSupervise.exe"), "");
            return dir;
        }

        private static string WrittenFolder()
        {
            // Constant writes the exe's folder to this file in the test's base directory, and Trim
            // drops any trailing line break.
            return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DrugSuperviseFile.txt")).Trim();
        }

        [Fact]
        public void GetDrugSuperviseFile_FindsNestedExeAndWritesItsFolder()
        {
            string dir = InstallExe();

            // Backslashes are turned into slashes so the comparison holds whichever separator
            // Constant uses.
            Assert.Equal(Path.Combine(dir, "DrugSupervise.exe"), Constant.GetDrugSuperviseFile().Replace('\\', '/'));
            Assert.Equal(dir, WrittenFolder().Replace('\\', '/'));
        }

        [Fact]
        public void GetDrugSuperviseFile_IsEmptyWithoutExe()
        {
            Directory.CreateDirectory(Path.Combine(appDir, "empty"));

            Assert.Equal("", Constant.GetDrugSuperviseFile());
            // Calling this with no exe installed must not throw, which is all this line checks.
            Constant.ResetDataConfig();
        }

        [Fact]
        public void ResetDataConfig_NewFileGetsDefaultsAndPinyinOfEntType()
        {
            string data = Path.Combine(InstallExe(), "data1.xml");
            Setting.EntSeqName = "仁和大药房";
            Setting.EntSeqType = "零售企业";
            Setting.PageSize = 20;

            // When data1.xml is absent it is created with default buttons, the current PageSize
            // and EntSeqType written in pinyin.
            Constant.ResetDataConfig();

            JObject config = JObject.Parse(File.ReadAllText(data));
            // The default list holds btn71 twice.
            Assert.Equal(new[] { "btn120", "btn121", "btn122", "btnSeparator", "btn71", "btn71" }, config["button"].Values<string>());
            Assert.Equal("lingshouqiye", (string)config["entSeqType"]);
            Assert.Equal("20", (string)config["pageSize"]);
        }

        /// <summary>
        /// A valid file that already has btn122 stays byte for byte the same. A file without it
        /// gets btn122 appended after its own buttons. JSON that fails to parse is replaced with
        /// the default list.
        /// </summary>
        [Theory]
        [InlineData("{\"button\":[\"btn71\",\"btn122\"],\"pageSize\":\"5\"}", "{\"button\":[\"btn71\",\"btn122\"],\"pageSize\":\"5\"}")]
        [InlineData("{\"button\":[\"btn71\",\"btn120\"]}", "btn71,btn120,btn122")]
        [InlineData("{\"button\":[\"btn71\"", "btn120,btn121,btn122,btnSeparator,btn71,btn71")]
        public void ResetDataConfig_ExistingFile(string content, string expected)
        {
            string data = Path.Combine(InstallExe(), "data1.xml");
            File.WriteAllText(data, content);

            Constant.ResetDataConfig();

            string text = File.ReadAllText(data);
            // An expected value that starts with "{" is compared to the raw file, and any other
            // expected value is compared to the stored buttons joined with commas.
            Assert.Equal(expected, expected.StartsWith("{") ? text : string.Join(",", JObject.Parse(text)["button"].Values<string>()));
        }
    }
}
