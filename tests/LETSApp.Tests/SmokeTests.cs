using System;
using Xunit;

namespace LETSApp.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Paths()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", "/tmp/xx1");
            Assert.StartsWith("/tmp/xx1", Util.getPath(Const.App.LETSApp));
            Environment.SetEnvironmentVariable("LETS_SERVER_DIR", null);
            var w = new FLAXLibWrapper();
            var list = new System.Collections.Generic.List<string>();
            var tok = new TOKEN();
            Assert.Equal(-3204, w.libfGetURL(ref list, ref tok));
            var f = new ModelessFormOK();
            f.Show();
            f.Close();
        }
    }
}
