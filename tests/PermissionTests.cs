/*
 * Tests the permission token round trip: GetPermissionArgs turns a program's full path into a
 * token, and CheckPermission accepts an argument list holding it only for that program's name
 * without folder or extension. An empty list, a null list or an empty path give no permission.
 */
using SyleZo;
using Xunit;

namespace MP4000Tester.Tests
{
    public class PermissionTests
    {
        [Fact]
        public void TokenPassesForItsProgramAndFailsForAnother()
        {
            string token = CommonHelpers.GetPermissionArgs(@"C:\Program Files\Tester\MP-4000TesterApp.exe");

            Assert.True(CommonHelpers.CheckPermission(new[] { token }, "MP-4000TesterApp"));
            Assert.False(CommonHelpers.CheckPermission(new[] { token }, "OtherApp"));
        }

        [Fact]
        public void NoArgumentsOrAnEmptyPathGiveNoPermission()
        {
            Assert.False(CommonHelpers.CheckPermission(new string[0], "MP-4000TesterApp"));
            Assert.False(CommonHelpers.CheckPermission(null, "MP-4000TesterApp"));
            Assert.Equal(string.Empty, CommonHelpers.GetPermissionArgs(""));
        }
    }
}
