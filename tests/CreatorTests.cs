/*
 * Tests that press the creator window's buttons through Creator and check the messages shown, the
 * files written and that DongleVerifierCore accepts the result. Each test sets the sticks before
 * opening a window, since Form1 lists them in its constructor; CreatorTest deletes the sticks and
 * key files afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DongleCreatorSub;
using DongleVerifier;
using Xunit;

namespace Tests
{
    public class CreatorTests : CreatorTest
    {
        [Fact]
        public void CreateKeysSavesAKeyPair()
        {
            // No sticks are set, since making keys does not need one.
            Creator.Sticks();
            List<String> Texts = Creator.Run(Window => Creator.CreateKeys(Window, "KeyApp"));
            Assert.Equal(new[] { "Keys saved in " + Application.StartupPath }, Texts);
            DongleCreatorSubClass Sub = new DongleCreatorSubClass();
            String PublicKey = Sub.Execute_StrDeserialize(Creator.KeyFile("KeyApp", "PublicKey"));
            String SecretKey = Sub.Execute_StrDeserialize(Creator.KeyFile("KeyApp", "SecretKey"));
            Assert.True(Sub.VerifyDigitalSignature("Pro", Sub.CreateDigitalSignature("Pro", SecretKey), PublicKey));
        }

        [Fact]
        public void WrittenDongleIsAcceptedByTheVerifier()
        {
            String[] Sticks = Creator.Sticks("SERIAL1");
            List<String> Texts = Creator.WriteDongle("WriteApp", 0);
            // Texts[0] is the message from creating the keys, so the write message comes second.
            Assert.Equal("Dongle written: " + Sticks[0] + @"\EasyDongleCreator\WriteApp", Texts[1]);
            Assert.True(File.Exists(Creator.LicenceFile(Sticks[0], "WriteApp")));
            DongleVerifierCore Verifier = Creator.Verify("WriteApp");
            Assert.True(Verifier.IsAuthenticationSucceeded());
            Assert.Equal(new[] { "User", "Organization", "Pro", "5" }, new[] { Verifier.GetUserName(),
                Verifier.GetOrganization(), Verifier.GetEdition(), Verifier.GetLicenseLimit() });
        }

        [Fact]
        public void MistakesGiveAMessageAndWriteNothing()
        {
            String[] Sticks = Creator.Sticks("SERIAL1");
            List<String> Texts = Creator.Run(Window =>
            {
                // No name yet, so both this click and the next give the same message.
                Creator.Click(Window, "pCreateKeysButton");
                Creator.Click(Window, "pWriteDongleButton");
                Window.Controls["pApplicationNameText"].Text = "MistakeApp";
                // A name but no stick chosen, while sticks exist.
                Creator.Click(Window, "pWriteDongleButton");
                ((ComboBox)Window.Controls["pUsbDriveCombo"]).SelectedIndex = 0;
                // A stick is chosen but no key file exists for MistakeApp.
                Creator.Click(Window, "pWriteDongleButton");
            });
            // An empty stick list makes pIsUSB_HardwareExist false in the next window, so the same
            // missing choice now gives "No USB stick found."
            Creator.Sticks();
            Texts.AddRange(Creator.Run(Window =>
            {
                Window.Controls["pApplicationNameText"].Text = "MistakeApp";
                Creator.Click(Window, "pWriteDongleButton");
            }));
            Assert.Equal(new[] { "Enter the application name.", "Enter the application name.", "Choose a USB stick.",
                "Create the keys first.", "No USB stick found." }, Texts);
            Assert.Empty(Directory.GetFileSystemEntries(Sticks[0]));
            // The empty name was stopped before any _PublicKey.xml could be made.
            Assert.False(File.Exists(Creator.KeyFile("", "PublicKey")));
            Assert.False(File.Exists(Creator.KeyFile("MistakeApp", "PublicKey")));
        }
    }
}
