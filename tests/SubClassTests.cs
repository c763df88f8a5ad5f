/*
 * Tests of DongleCreatorSubClass on its own: signing and checking, encoding and decoding, the two
 * kinds of XML file and the watch on removable disks. Parallel runs are turned off for the whole
 * assembly because the creator tests share the WMI_USB_DRIVES variable, the static Creator.Made
 * list and the key files in the start-up folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using DongleCreatorSub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class SubClassTests
    {
        private DongleCreatorSubClass pSub = new DongleCreatorSubClass();

        [Fact]
        public void SignatureVerifiesOnlyForItsTextAndKey()
        {
            String PublicKey, SecretKey, OtherPublicKey, OtherSecretKey;
            pSub.CreateKeys(out PublicKey, out SecretKey);
            // A second pair, so the signature can be checked against a key that did not make it.
            pSub.CreateKeys(out OtherPublicKey, out OtherSecretKey);
            String Signature = pSub.CreateDigitalSignature("Pro", SecretKey);
            Assert.True(pSub.VerifyDigitalSignature("Pro", Signature, PublicKey));
            Assert.False(pSub.VerifyDigitalSignature("Pro2", Signature, PublicKey));
            Assert.False(pSub.VerifyDigitalSignature("Pro", Signature, OtherPublicKey));
            // Changing the first four characters of the signature must make the check fail.
            Assert.False(pSub.VerifyDigitalSignature("Pro", "AAAA" + Signature.Substring(4), PublicKey));
        }

        [Fact]
        public void DecodeGivesBackTheEncodedText()
        {
            String PublicKey, SecretKey;
            pSub.CreateKeys(out PublicKey, out SecretKey);
            // The non-ASCII text checks that the round trip keeps characters beyond plain ASCII.
            foreach (String Text in new[] { "SERIAL1", "사용자 ユーザー Ünïcode" })
            {
                Assert.Equal(Text, pSub.DecodeString(pSub.EncodeString(Text, PublicKey), SecretKey));
            }
        }

        [Fact]
        public void StrSerializeRoundTripsAndReportsAMissingFolder()
        {
            String FileName = Path.GetTempFileName();
            Assert.Equal(TYP_SERIALIZE_ERROR_CODE.ERR_NOTHING, pSub.Execute_StrSerialize("<RSAKeyValue />", FileName));
            Assert.Equal("<RSAKeyValue />", pSub.Execute_StrDeserialize(FileName));
            // A file in a folder that does not exist gives ERR_FILEIO_EXP and no exception.
            Assert.Equal(TYP_SERIALIZE_ERROR_CODE.ERR_FILEIO_EXP,
                pSub.Execute_StrSerialize("x", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "Key.xml")));
        }

        [Fact]
        public void DataSerializeRoundTripsALicence()
        {
            String FileName = Path.GetTempFileName();
            TYP_DCLICENSE License = new TYP_DCLICENSE();
            License.UserName = "User";
            License.nIjde4eJEeWQf = "Pro";
            License.d8Hje38d7IsSl = new List<String> { "piece1", "piece2" };
            Assert.Equal(TYP_SERIALIZE_ERROR_CODE.ERR_NOTHING, pSub.Execute_DataSerialize(License, FileName));
            TYP_DCLICENSE Read = pSub.Execute_DataDeserialize(FileName);
            Assert.Equal("User", Read.UserName);
            Assert.Equal("Pro", Read.nIjde4eJEeWQf);
            Assert.Equal(License.d8Hje38d7IsSl, Read.d8Hje38d7IsSl);
            // A file holding other XML is read without throwing and gives a licence whose list is
            // null.
            File.WriteAllText(FileName, "<string>no licence</string>");
            Assert.Null(pSub.Execute_DataDeserialize(FileName).d8Hje38d7IsSl);
        }

        [Fact]
        public void RemovableDiskChangeIsSeenOnce()
        {
            String Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            foreach (String Dir in new[] { "lower", "upper", "work", "stick" })
            {
                Directory.CreateDirectory(Path.Combine(Root, Dir));
            }
            // This first call records the current state, so the next one sees only the mount.
            pSub.CheckRemovableDiskChanged();
            // An overlay mount with /dev/teststick as its source stands for a stick being plugged
            // in.
            Run("mount", "-t overlay /dev/teststick -o lowerdir=" + Root + "/lower,upperdir=" + Root
                + "/upper,workdir=" + Root + "/work " + Root + "/stick");
            try
            {
                Assert.True(pSub.CheckRemovableDiskChanged());
                // A second call with no further change gives false: each change is reported once.
                Assert.False(pSub.CheckRemovableDiskChanged());
            }
            finally
            {
                Run("umount", Root + "/stick");
            }
            // The unmount is a change too and is reported once.
            Assert.True(pSub.CheckRemovableDiskChanged());
            Directory.Delete(Root, true);
        }

        private static void Run(String Command, String Arguments)
        {
            ProcessStartInfo Info = new ProcessStartInfo(Command, Arguments);
            Info.UseShellExecute = false;
            using (Process Started = Process.Start(Info))
            {
                // Waits so that the mount exists before the check runs; any exit code other than 0
                // fails the test.
                Started.WaitForExit();
                Assert.Equal(0, Started.ExitCode);
            }
        }
    }
}
