/*
 * A console program that loads an application's public key from a file and checks the licence with
 * DongleVerifierCore, printing the result and the licence fields. With two arguments the verifier
 * looks for the stick itself and, if that fails, gets one retry after the user presses Enter; with
 * four it is given a licence file and a device ID and gets no retry.
 */
using System;
using System.IO;
using DongleCreatorSub;
using DongleVerifier;

namespace VerifyDongle
{
    /// <summary>
    /// Stands for a protected application that checks its licence with DongleVerifierCore.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(String[] args)
        {
            // Only two or four arguments are accepted; three, or a key file that does not exist,
            // shows the usage text.
            if ((args.Length != 2 && args.Length != 4) || !File.Exists(args[0]))
            {
                Console.WriteLine("Usage: VerifyDongle.exe <public key file> <application name> [<licence file> <device ID>]");
                return;
            }
            String PublicKey = new DongleCreatorSubClass().Execute_StrDeserialize(args[0]);
            String StartUpPath = AppDomain.CurrentDomain.BaseDirectory;
            DongleVerifierCore Verifier = args.Length == 2
                ? new DongleVerifierCore(PublicKey, args[1], StartUpPath)
                : new DongleVerifierCore(PublicKey, args[1], StartUpPath, args[2], args[3]);
            Print(Verifier);
            if (args.Length == 2 && !Verifier.IsAuthenticationSucceeded())
            {
                Console.WriteLine("Plug the USB stick in and press Enter.");
                Console.ReadLine();
                Verifier.RetryAuthentication();
                Print(Verifier);
            }
        }

        static void Print(DongleVerifierCore Verifier)
        {
            Console.WriteLine("Authentication succeeded: " + Verifier.IsAuthenticationSucceeded());
            Console.WriteLine("User name: " + Verifier.GetUserName());
            Console.WriteLine("Organization: " + Verifier.GetOrganization());
            Console.WriteLine("Edition: " + Verifier.GetEdition());
            Console.WriteLine("Licence limit: " + Verifier.GetLicenseLimit());
        }
    }
}
