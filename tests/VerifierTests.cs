/*
 * Tests the licence verifier against simulated USB sticks that the CreatorTest base class provides
 * through Creator. Each test names the sticks, writes a licence for an application and then checks
 * the verifier's result. The tests move, copy, delete or alter licence files to see how the result
 * changes.
 */
using System;
using System.IO;
using DongleCreatorSub;
using DongleVerifier;
using Xunit;

namespace Tests
{
    public class VerifierTests : CreatorTest
    {
        [Fact]
        public void UsbSearchRefusesAnotherDeviceAndGoesOn()
        {
            String[] Sticks = Creator.Sticks("OTHERID", "SERIAL2");
            Creator.WriteDongle("SearchApp", 1);
            // The second stick's licence is copied onto the OTHERID stick, so both sticks hold the
            // same licence file.
            Directory.CreateDirectory(Path.GetDirectoryName(Creator.LicenceFile(Sticks[0], "SearchApp")));
            File.Copy(Creator.LicenceFile(Sticks[1], "SearchApp"), Creator.LicenceFile(Sticks[0], "SearchApp"));
            Assert.True(Creator.Verify("SearchApp").IsAuthenticationSucceeded());
            File.Delete(Creator.LicenceFile(Sticks[1], "SearchApp"));
            // Only the copy on OTHERID is left, and it fails, so a licence is bound to the device
            // it was written for.
            Assert.False(Creator.Verify("SearchApp").IsAuthenticationSucceeded());
        }

        [Fact]
        public void RetryFollowsTheLicenceFile()
        {
            String[] Sticks = Creator.Sticks("SERIAL3");
            Creator.WriteDongle("RetryApp", 0);
            String Licence = Creator.LicenceFile(Sticks[0], "RetryApp");
            DongleVerifierCore Verifier = Creator.Verify("RetryApp");
            File.Move(Licence, Licence + ".away");
            // The verifier was built while the file was present; retry now fails, so it reads the
            // file again.
            Assert.False(Verifier.RetryAuthentication());
            File.Move(Licence + ".away", Licence);
            Assert.True(Verifier.RetryAuthentication());
        }

        [Fact]
        public void VirtualFileIsCheckedAgainstTheGivenDeviceID()
        {
            String[] Sticks = Creator.Sticks("SERIAL4");
            Creator.WriteDongle("VirtualApp", 0);
            String Licence = Creator.LicenceFile(Sticks[0], "VirtualApp");
            DongleCreatorSubClass Sub = new DongleCreatorSubClass();
            TYP_DCLICENSE Damaged = Sub.Execute_DataDeserialize(Licence);
            // Changes only the first four characters of the first entry, which should make the
            // licence fail its check.
            Damaged.d8Hje38d7IsSl[0] = "AAAA" + Damaged.d8Hje38d7IsSl[0].Substring(4);
            String DamagedFile = Path.GetTempFileName();
            Sub.Execute_DataSerialize(Damaged, DamagedFile);
            Assert.True(Creator.Verify("VirtualApp", Licence, "SERIAL4").IsAuthenticationSucceeded());
            Assert.False(Creator.Verify("VirtualApp", Licence, "OTHERID").IsAuthenticationSucceeded());
            Assert.False(Creator.Verify("VirtualApp", Licence + ".missing", "SERIAL4").IsAuthenticationSucceeded());
            DongleVerifierCore Verifier = Creator.Verify("VirtualApp", DamagedFile, "SERIAL4");
            Assert.False(Verifier.IsAuthenticationSucceeded());
            // SERIAL4 still holds a valid licence, and retry is expected to succeed where the
            // check of the altered file failed.
            Assert.True(Verifier.RetryAuthentication());
        }
    }
}
