using System.Linq;
using System.Text;
using SolnoVik;

namespace SolnoVik.Tests
{
    public class EncryptionTests : EncryptionBase
    {
        static readonly byte[] Salt = Encoding.UTF8.GetBytes("tech-42-salt");

        [Fact]
        public void Aes_RoundTripGivesBackTheData()
        {
            byte[] data = Encoding.UTF8.GetBytes("{\"TestId\":\"abc\",\"Flow\":1234.5}");

            byte[] encrypted = EncryptAes(data, _password, Salt);

            Assert.False(encrypted.SequenceEqual(data));
            Assert.Equal(data, DecryptAes(encrypted, _password, Salt));
        }

        [Fact]
        public void StringToGuid_IsStableForTheSameText()
        {
            Assert.Equal(EncryptionHelpers.StringToGuid("tech-42"), EncryptionHelpers.StringToGuid("tech-42"));
            Assert.NotEqual(EncryptionHelpers.StringToGuid("tech-42"), EncryptionHelpers.StringToGuid("tech-43"));
        }
    }
}
