using System;
using Weldaria.Common.Object;
using Xunit;

namespace Weldaria.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Rc2()
        {
            Console.WriteLine("cwd=" + Environment.CurrentDirectory + " base=" + AppDomain.CurrentDomain.BaseDirectory + " exe=" + System.Windows.Forms.Application.ExecutablePath);
            Assert.Equal("abc", CaD_EncryptAndDecrypt.Static_DecryptByRC2(CaD_EncryptAndDecrypt.Static_EncryptByRC2("abc")));
        }
    }
}
