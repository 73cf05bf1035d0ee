/*
 * Checks the security types at the library level, with no separate process. SystemKey.FilePath is
 * a static setting, so the constructor points it at a per-test temporary folder before each test
 * runs. The tests cover three things: the system key is created once and then reused, a request
 * saved from the RequestKey form reads back through KeyRequest and carries a key made from it, and
 * Encryption64 round-trips text only when the same key string is used.
 */
using System;
using System.IO;
using Xunit;
using Zenvatec.Security;
using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.Tests
{
    public class SecurityKeyTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder and key
        /// file.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "zenvatec-" + Guid.NewGuid().ToString("N"));

        public SecurityKeyTests()
        {
            Directory.CreateDirectory(folder);
            // The path is static and shared, so every test must reset it before touching
            // SystemKey.
            SystemKey.FilePath = Path.Combine(folder, "SystemKey.txt");
        }

        [Fact]
        public void CheckSystemKeyMakesTheKeyOnceAndKeepsIt()
        {
            Assert.False(File.Exists(SystemKey.FilePath));
            SystemKey.CheckSystemKey();
            SystemKey first = SystemKey.GetSystemKey();
            Assert.NotEqual(Guid.Empty, first.ID);

            SystemKey.CheckSystemKey();
            // The second check leaves the existing key alone; == and != compare keys by ID, as the
            // next two lines show.
            Assert.True(first == SystemKey.GetSystemKey());
            Assert.False(first != new SystemKey(first.ID));
            Assert.True(first != new SystemKey(Guid.NewGuid()));
        }

        [Fact]
        public void RequestKeyWritesARequestThatKeyBaseReadsBack()
        {
            string file = Path.Combine(folder, "Ann.tw3req");
            // Controls are looked up by name, so renaming a control in the form breaks this test.
            using (var form = new RequestKey())
            {
                form.Controls["nameEditor"].Text = "Ann Lee";
                form.Controls["notesEditor"].Text = "Site A, north meters";
                Assert.True(form.Controls["saveButton"].Enabled);
                form.SaveRequest(file);
            }

            Assert.True(KeyRequest.IsValidSerializationData(file));
            // The request format is recognised as a request and rejected as an access key.
            Assert.False(AccessKey.IsValidSerializationData(file));
            KeyRequest request = KeyRequest.Deserialize(file);
            Assert.Equal("Ann Lee", request.Name);
            Assert.Equal("Site A, north meters", request.Notes);
            Assert.True(request.SystemKey == SystemKey.GetSystemKey());

            // A key made from it reads back with the same role instance, network, expiry and properties.
            var key = new AccessKey { FullName = request.Name, Company = "North", Role = Role.NetworkAdministrator,
                NetworkKey = new NetworkKey(Guid.NewGuid()), SystemKey = request.SystemKey, Expires = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc) };
            key.Properties.Add(new AccessKeyProperty(Guid.NewGuid(), "Oak Terrace"));
            string keyFile = Path.Combine(folder, "Ann.tw3key");
            key.Serialize(keyFile);
            AccessKey read = AccessKey.Deserialize(keyFile);
            // Deserialisation maps the role back to the shared static instance, so reference
            // equality holds and roles can be ordered with <.
            Assert.Same(Role.NetworkAdministrator, read.Role);
            Assert.True(read.Role < Role.EvvimexAdministrator);
            Assert.Equal(key.NetworkKey.ID, read.NetworkKey.ID);
            // The expiry may come back in local time, so it is converted to UTC before comparing.
            Assert.Equal(key.Expires, read.Expires.Value.ToUniversalTime());
            Assert.Equal("Oak Terrace", Assert.Single(read.Properties).Name);

            File.WriteAllText(file, "not a key");
            Assert.False(KeyRequest.IsValidSerializationData(file));
        }

        [Fact]
        public void Encryption64DecryptsWhatItEncryptedUnderTheSameKeyOnly()
        {
            string secret = Utility.Encryption64.Encrypt("logger-password", "settings-guid");
            Assert.NotEqual("logger-password", secret);
            Assert.Equal("logger-password", Utility.Encryption64.Decrypt(secret, "settings-guid"));
            // Encrypting the same text twice gives different output, so callers cannot compare
            // ciphertexts directly.
            Assert.NotEqual(secret, Utility.Encryption64.Encrypt("logger-password", "settings-guid"));
            // A wrong key either throws or yields different text, and both cases count as the
            // expected failure.
            Assert.ThrowsAny<Exception>(() => Assert.Equal("logger-password", Utility.Encryption64.Decrypt(secret, "other-guid")));
            Assert.Equal(string.Empty, Utility.Encryption64.Decrypt(string.Empty, "settings-guid"));
        }
    }
}
