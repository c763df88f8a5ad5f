/*
 * Checks a license stored as an Authentication.xml file, found either on an attached USB drive or
 * at a given path, and records whether it passed. Each constructor stores its arguments, runs one
 * of the two search methods inside a catch that turns any exception into failure, and then runs
 * the separate system check on whatever license data was loaded. Both search paths read the file,
 * rebuild an expected dongle ID from its encoded pieces, and hand off to VerifyInternal for the
 * signature checks. The public getters read the license fields that the last search left behind.
 */
using System;
using System.Management;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;
using DongleCreatorSub;


namespace DongleVerifier
{
    public class DongleVerifierCore
    {
        /// <summary>
        /// Result of the license search: true only when VerifyInternal passed for some file;
        /// RetryAuthentication can change it later.
        /// </summary>
        private bool pIsLicenseOK;
        /// <summary>
        /// Result of VerifySystem, set once in each constructor; when false, the constructor shows
        /// a message box.
        /// </summary>
        private bool pIsDongleVerifierOK;
        /// <summary>
        /// XML RSA key value given to DecodeString to decode each entry of d8Hje38d7IsSl.
        /// </summary>
        private String pSystemSecretKey = @"<RSAKeyValue><Modulus>iSPqYpqMGgNKNKNciJq3kLa4tpEvTuZHqUlBH2CZYm8ttv5R0my914gyQgu87pybe4hOuYhMlVIakaxGpRWAsIeRFAsD99ssXWg6tnTJ+vt4UOm2sSFTR2Oc/LQqh4Ch9cDGCN5VI+XmSeJXriT95lKwby3lCttRm5dTp8zGSRU=</Modulus><Exponent>AQAB</Exponent><P>zepym2rmnLGnaY4gmPpOpH7MTVsNMRkJ0UlmlhIWFuFn3EGUun2hCLvQB/zadgk7YTcNhNHL4P7MUdB5X0n/TQ==</P><Q>qn8XlcfKqZX3F99yGoAISAgUVkHu17MUWAlmgy+SmwNJnpfWFbV2RZE4OopZY6gCtRlgwcEgJzmA167FTUKc6Q==</Q><DP>h4qyo/ELGcuq+kVO2cOx7n90ddrgZRgpKTUarN/84FTBK++TOeqmDHysJAXhu166UnSNlocOn+y4i4YhzoKD5Q==</DP><DQ>TRyoRSUUwzjBhfmYuOWZWULWN+EgLkyfceXmiITWsOd+v4z61dy5vmMc5FU4crtFZjUxLtCzQypd3K7+K6BqKQ==</DQ><InverseQ>seoxY+lVOQQNOgI+CH1SpBrWtB7PrrFBqquUgrA70+buX9N2dWADsvfGOtllwaIGK8xvQGNXUwsLbWybdZgCTA==</InverseQ><D>E3pCY9bHZzpoY6mADvbKc4dAHM3qBi62pth8o1Q49L4NpBviyxweqmnxmWfJYapketsVM0ykc+DBXUc2kWPIbxSb7Pw+uOOUyXhGUnm2MfrdV7DdHddp+vUIbFJ4GI0MXJIB1UD0nQ06+xMTrQrczFgm2noAM9iPk5ANxxCIoIE=</D></RSAKeyValue>";
        private String pPublicKey = "";
        private String pApplicationName = "";
        private String pStartUpPath = "";
        /// <summary>
        /// Starts as an empty license object; each deserialized file replaces it, including files
        /// that then fail verification, so it holds the last file read.
        /// </summary>
        private TYP_DCLICENSE pLicenseData = new TYP_DCLICENSE();

        /// <summary>
        /// ドングルを検索し、認証を行います。認証に失敗した場合はメッセージが表示されます。
        /// </summary>
        /// <param name="PublicKey">生成された公開鍵</param>
        /// <param name="ApplicationName">認証情報を保存する名前</param>
        /// <param name="StartUpPath">起動パス</param>
        public DongleVerifierCore(String PublicKey, String ApplicationName, String StartUpPath)
        {
            pPublicKey = PublicKey;
            pApplicationName = ApplicationName;
            pStartUpPath = StartUpPath;
            try
            {
                // Any exception from the WMI queries, file access or deserialization only marks
                // the license as failed here.
                pIsLicenseOK = Verify(ApplicationName, ref pLicenseData);
            }
            catch (Exception e)
            {
                pIsLicenseOK = false;
            }
            // This call is outside the try, so an exception from it propagates out of the
            // constructor; it runs even when the license search failed, against the last file read
            // or the empty initial object.
            pIsDongleVerifierOK = VerifySystem(ref pLicenseData, pPublicKey);
            if (! pIsDongleVerifierOK)
            {
                MessageBox.Show("このUSBドングルは、DongleCreatorにより作成・認証されています。\n詳しくは、ベクターサイトをご覧ください。","DongleCreator");
            }
        }

        /// <summary>
        /// 仮想認証情報から、認証を行います。認証に失敗した場合はメッセージが表示されます。
        /// </summary>
        /// <param name="PublicKey">生成された公開鍵</param>
        /// <param name="ApplicationName">認証情報を保存する名前</param>
        /// <param name="StartUpPath">起動パス</param>
        /// <param name="VirtualFilePath">仮想認証情報ファイルのパス</param>
        /// <param name="VirtualDeviceID">仮想デバイスID</param>
        public DongleVerifierCore(String PublicKey, String ApplicationName, String StartUpPath, String VirtualFilePath, String VirtualDeviceID)
        {
            pPublicKey = PublicKey;
            pApplicationName = ApplicationName;
            pStartUpPath = StartUpPath;
            try
            {
                // The file path and device ID come from the caller, so no USB hardware is queried.
                pIsLicenseOK = Verify2(ApplicationName, ref pLicenseData, VirtualFilePath, VirtualDeviceID);
            }
            catch (Exception)
            {
                pIsLicenseOK = false;
            }
            pIsDongleVerifierOK = VerifySystem(ref pLicenseData, pPublicKey);
            if (!pIsDongleVerifierOK)
            {
                MessageBox.Show("このUSBドングルは、DongleCreatorにより作成・認証されています。\n詳しくは、ベクターサイトをご覧ください。", "DongleCreator");
            }
        }

        // ドングル検索認証メソッド
        private Boolean Verify(String AppName, ref TYP_DCLICENSE refLicenseData)
        {
            String PublicKey = pPublicKey;
            DongleCreatorSubClass dccls = new DongleCreatorSubClass();

            // USBデバイスドライブ取得
            ManagementObjectSearcher mos_drv = new ManagementObjectSearcher(@"root\CIMV2",
            "SELECT * FROM Win32_DiskDrive Where InterfaceType='USB'");
            using (mos_drv)
            {
                // The drive list is fetched before the searcher's query text is reused for the
                // association queries below.
                ManagementObjectCollection moc_drv = mos_drv.Get();
                foreach (ManagementObject mo_drv in moc_drv)
                {
                    // ドライブ
                    String DeviceID_drv = mo_drv.GetPropertyValue("DeviceID").ToString();
                    // Walks from disk drive to its partitions, then from each partition to its
                    // logical disks, to reach a drive letter for the file path.
                    mos_drv.Query.QueryString = "ASSOCIATORS OF {Win32_DiskDrive.DeviceID='" + DeviceID_drv
                        + "'} WHERE AssocClass = Win32_DiskDriveToDiskPartition";
                    ManagementObjectCollection moc_part = mos_drv.Get();

                    if (moc_part.Count != 0)
                    {
                        foreach (ManagementObject mo_part in moc_part)
                        {
                            String DeviceID_part = mo_part.GetPropertyValue("DeviceID").ToString();
                            mos_drv.Query.QueryString = "ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" + DeviceID_part
                                + "'} WHERE AssocClass = Win32_LogicalDiskToPartition";
                            ManagementObjectCollection moc_lp = mos_drv.Get();

                            if (moc_lp.Count != 0)
                            {
                                foreach (ManagementObject mo_lp in moc_lp)
                                {
                                    // For a logical disk "E:" and application "MyApp", the checked
                                    // path is "E:\EasyDongleCreator\MyApp\Authentication.xml".
                                    String DeviceID_lp = mo_lp.GetPropertyValue("DeviceID").ToString();
                                    String PNPDeviceID_drv = mo_drv.GetPropertyValue("PNPDeviceID").ToString();

                                    // 認証情報の存在確認
                                    String strPath = DeviceID_lp + @"\EasyDongleCreator\" + AppName + @"\Authentication.xml";
                                    if(System.IO.File.Exists(strPath))
                                    {
                                        // The ref argument is overwritten for every file found, so
                                        // the caller keeps the last file read even when it fails.
                                        refLicenseData = dccls.Execute_DataDeserialize(strPath);

                                        // - 解凍
                                        if (refLicenseData.d8Hje38d7IsSl != null)
                                        { 
                                            // The dongle ID is the text after the last backslash
                                            // of the drive's PNP device ID: for
                                            // "USBSTOR\DISK&VEN_X\ABC123&0" it is "ABC123&0"; with
                                            // no backslash, LastIndexOf gives -1 and the whole
                                            // string is used.
                                            int iFind = PNPDeviceID_drv.LastIndexOf('\\');
                                            String secdondHintDephreshSource = "";
                                            // Entries are decoded one by one and joined in list
                                            // order; the joined text is what VerifyInternal checks
                                            // against the hardware dongle ID.
                                            foreach (String strddd in refLicenseData.d8Hje38d7IsSl)
                                            {
                                                secdondHintDephreshSource += dccls.DecodeString(strddd, pSystemSecretKey);
                                            }
                                            // 認証対象かどうか
                                            String dongle_id = PNPDeviceID_drv.Substring(iFind + 1);
                                            Boolean flgResult = VerifyInternal(dongle_id, ref refLicenseData, PublicKey, secdondHintDephreshSource);
                                            if (flgResult)
                                            { 
                                                // The first drive whose file passes ends the search;
                                                // a failing file does not stop the loops, so later
                                                // drives and partitions are still tried.
                                                return flgResult;
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
            // Reached when no USB drive holds a file that passes, or when no USB drive is present.
            return false;
        }

        // 仮想認証情報ファイルを使用する認証メソッド
        private Boolean Verify2(String AppName, ref TYP_DCLICENSE refLicenseData, String VirtualFilePath, String VirtualDeviceID)
        {
            String PublicKey = pPublicKey;
            DongleCreatorSubClass dccls = new DongleCreatorSubClass();
            
            // 認証情報の存在確認
            String strPath = VirtualFilePath;
            // A missing file returns false without changing the license data already held.
            if(System.IO.File.Exists(strPath))
            {
                // - 読み込み
                refLicenseData = dccls.Execute_DataDeserialize(strPath);

                // - 解凍
                if (refLicenseData.d8Hje38d7IsSl != null)
                {
                    String secdondHintDephreshSource = "";
                    foreach (String strddd in refLicenseData.d8Hje38d7IsSl)
                    {
                        // Same decoding as the USB path, so a virtual file must carry the same
                        // encoded entries as a real dongle.
                        secdondHintDephreshSource += dccls.DecodeString(strddd, pSystemSecretKey);
                    }
                    // 認証対象かどうか
                    String dongle_id = VirtualDeviceID;
                    // The caller's VirtualDeviceID plays the role the PNP-derived ID plays in
                    // Verify.
                    Boolean flgResult = VerifyInternal(dongle_id, ref refLicenseData, PublicKey, secdondHintDephreshSource);
                    if (flgResult)
                    {
                        return flgResult;
                    }
                }
            }
            return false;
        }

       // 認証メソッドの内部実行
        private static Boolean VerifyInternal(String dongle_id, ref TYP_DCLICENSE refLicenseData, String PublicKey, 
            String DecodesDongleId)
        {
            
            DongleCreatorSubClass dccls = new DongleCreatorSubClass();
            Boolean flg = false;

            // ドングルのIDと復号用IDを照合し、認証対象か確認
            if (dccls.VerifyDigitalSignature(dongle_id, DecodesDongleId, PublicKey))
            {
                //認証情報とライセンスを検証する
                if (dccls.VerifyDigitalSignature(refLicenseData.Ldew64JMpeuDi, refLicenseData.sLdDI3hjAlfyhwRE, PublicKey) &&
                    dccls.VerifyDigitalSignature(refLicenseData.nIjde4eJEeWQf, refLicenseData.Sneee8EEewe1QZ, PublicKey))
                {
                    flg = true;
                }
            }

            // False unless all three VerifyDigitalSignature calls return true.
            return flg;
        }

        // システム認証メソッド
        private static Boolean VerifySystem(ref TYP_DCLICENSE refLicenseData, String PublicKey)
        {

            DongleCreatorSubClass dccls = new DongleCreatorSubClass();
            Boolean flg = false;

            // Checks only the ajr8UUY8weEg42hHHZq and airSi8rp2iaYIGhsdSs pair, independent of
            // which device the file came from.
            if (dccls.VerifyDigitalSignature(refLicenseData.ajr8UUY8weEg42hHHZq, refLicenseData.airSi8rp2iaYIGhsdSs, PublicKey))
            {
                flg = true;
            }

            return flg;
        }

        /// <summary>
        /// 認証を再実行させます。
        /// </summary>
        /// <returns>認証に成功すれば 真 を、失敗すれば 偽 を返します。</returns>
        public Boolean RetryAuthentication()
        {
            try
            {
                // Always repeats the USB search, even if the object was built from a virtual file,
                // and neither reruns VerifySystem nor shows a message.
                pIsLicenseOK = Verify(pApplicationName, ref pLicenseData);
            }
            catch (Exception e)
            {
                pIsLicenseOK = false;
            }
            return pIsLicenseOK;
        }

        /// <summary>
        /// 認証に成功しているかを取得します。
        /// </summary>
        /// <returns>認証に成功していれば 真 を、失敗していれば 偽 を返します。</returns>
        public Boolean IsAuthenticationSucceeded()
        {
            // Returns the stored flag without searching again; call RetryAuthentication to refresh
            // it.
            return pIsLicenseOK;
        }

        /// <summary>
        /// ユーザー名を取得します
        /// </summary>
        /// <returns>認証情報にセットされているユーザー名</returns>
        public String GetUserName()
        {
            // Like the getters below, this reads the last deserialized file whether or not it
            // passed, so check IsAuthenticationSucceeded first.
            return pLicenseData.UserName;
        }

        /// <summary>
        /// 法人名を取得します
        /// </summary>
        /// <returns>認証情報にセットされている法人・組織名</returns>
        public String GetOrganization()
        {
            return pLicenseData.OrganizationName;
        }

        /// <summary>
        /// 認証されたエディションを取得します
        /// </summary>
        /// <returns>認証情報にセットされているエディション</returns>
        public String GetEdition()
        {
            // The same field VerifyInternal checks against Sneee8EEewe1QZ.
            return pLicenseData.nIjde4eJEeWQf;
        }

        /// <summary>
        /// 認証されたライセンス回数を取得します
        /// </summary>
        /// <returns>認証情報にセットされているライセンス回数</returns>
        public String GetLicenseLimit()
        {
            // Returned as a string, not parsed; it is the same field VerifyInternal checks against
            // sLdDI3hjAlfyhwRE.
            return pLicenseData.Ldew64JMpeuDi;
        }
    }
}
