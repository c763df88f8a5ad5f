/*
 * Provides RSA key-pair creation, SHA-1 signing and verification, and RSA encryption and
 * decryption of strings, all passing keys around as XML strings. It also saves strings and
 * TYP_DCLICENSE values to files as XML, reporting failures as TYP_SERIALIZE_ERROR_CODE values or
 * empty results. CheckRemovableDiskChanged polls the drives and keeps a snapshot in pDriveList and
 * pVolumeLabelList, which no other member touches. Its first call reports a change whenever any
 * removable or unknown-type drive is present, because the snapshot starts empty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.IO;
namespace DongleCreatorSub
{
    /************ 제너레이터 구조체.***************/
    public struct TYP_DCLICENSE
    {
        /// <summary>
        /// Execute_DataDeserialize sets this list to null when reading fails, so callers can test
        /// it for null to detect a failed load.
        /// </summary>
        public List<string> d8Hje38d7IsSl;
        public string UserName;
        public string OrganizationName;
        public string nIjde4eJEeWQf;
        public string Sneee8EEewe1QZ;
        public string Ldew64JMpeuDi;
        public string sLdDI3hjAlfyhwRE;
        public string ajr8UUY8weEg42hHHZq;
        public string airSi8rp2iaYIGhsdSs;
    }

    public enum TYP_SERIALIZE_ERROR_CODE
    {
        /// <summary>
        /// Zero is the success value returned by the serialize methods; the other codes name the
        /// exception type that was caught.
        /// </summary>
        ERR_NOTHING = 0,
        ERR_UNAUTHORIZED_ACCESS_EXP,
        ERR_FILEIO_EXP,
        ERR_GENERAL_EXP
    }

    public class DongleCreatorSubClass
    {
        /// <summary>
        /// Drives found at the last detected change, in DriveInfo.GetDrives order; comparisons
        /// match entries by index, not by name.
        /// </summary>
        List<DriveInfo> pDriveList = new List<DriveInfo>();
        // Volume label of each drive in pDriveList as it was read, since DriveInfo reads it anew.
        List<string> pVolumeLabelList = new List<string>();

        /// <summary>
        /// Each new RSACryptoServiceProvider makes a fresh random key pair. ToXmlString(false)
        /// exports only the public parameters, while ToXmlString(true) adds the private ones, so
        /// SecretKey can be used both for signing and for decrypting.
        /// </summary>
        public void CreateKeys(out string PublicKey, out string SecretKey)
        {
            RSACryptoServiceProvider rsap = new RSACryptoServiceProvider();
            PublicKey = rsap.ToXmlString(false);
            SecretKey = rsap.ToXmlString(true);
            /// 출력된 PublicKey 와 SecretKey 는 인스턴스 생성시 동일하지 않다. 
        }

        /// <summary>
        /// Hashes the UTF-8 bytes with SHA-1, signs the hash with PKCS#1 and returns the result as
        /// Base64. Any failure, such as malformed key XML or a key without private parameters,
        /// returns an empty string instead of throwing.
        /// </summary>
        public string CreateDigitalSignature(string StrBody, string SecretKey)
        {
            try
            {
                byte[] orgDatas = Encoding.UTF8.GetBytes(StrBody);
                SHA1Managed sHash = new SHA1Managed();
                byte[] hashDatas = sHash.ComputeHash(orgDatas);
                RSACryptoServiceProvider rsapm = new RSACryptoServiceProvider();
                rsapm.FromXmlString(SecretKey);
                RSAPKCS1SignatureFormatter rsaf = new RSAPKCS1SignatureFormatter(rsapm);
                rsaf.SetHashAlgorithm("SHA1");
                byte[] signedDatas = rsaf.CreateSignature(hashDatas);
                return Convert.ToBase64String(signedDatas);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Succeeds only when StrBody is byte-for-byte the same text that was signed and PublicKey
        /// matches the signing key. A Signature that is not valid Base64 throws inside the try and
        /// yields false.
        /// </summary>
        public bool VerifyDigitalSignature(string StrBody, String Signature, string PublicKey)
        {
            bool ret = false;

            try
            {
                byte[] orgDatas = Encoding.UTF8.GetBytes(StrBody);
                SHA1Managed sHash = new SHA1Managed();
                byte[] hashDatas = sHash.ComputeHash(orgDatas);
                RSACryptoServiceProvider rsapm = new RSACryptoServiceProvider();
                rsapm.FromXmlString(PublicKey);
                RSAPKCS1SignatureDeformatter rsaDeformat = new RSAPKCS1SignatureDeformatter(rsapm);
                rsaDeformat.SetHashAlgorithm("SHA1");
                ret = rsaDeformat.VerifySignature(hashDatas, Convert.FromBase64String(Signature));
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        public string EncodeString(string StringBody, string PublicKey)
        {
            RSACryptoServiceProvider rsapm = new RSACryptoServiceProvider();
            rsapm.FromXmlString(PublicKey);

            byte[] encryptDatas = Encoding.UTF8.GetBytes(StringBody);
            // The false argument selects PKCS#1 v1.5 padding, which caps the plaintext at the key
            // size in bytes minus 11. For example, a 2048-bit key allows 256 − 11 = 245 UTF-8
            // bytes. Exceptions are not caught here.
            byte[] cipherDatas = rsapm.Encrypt(encryptDatas, false);
            return Convert.ToBase64String(cipherDatas);
        }

        /// <summary>
        /// 암호화된 문자열 바디를 전달받아 
        /// </summary>
        public string DecodeString(string StringBody, string SecretKey)
        {
            // Decryption needs the private parameters and the same v1.5 padding used by
            // EncodeString; bad Base64 or a wrong key throws to the caller.
            RSACryptoServiceProvider rsapm = new RSACryptoServiceProvider();
            rsapm.FromXmlString(SecretKey);
            byte[] DecodeDatas = Convert.FromBase64String(StringBody);
            byte[] OriDatas = rsapm.Decrypt(DecodeDatas, false);
            return Encoding.UTF8.GetString(OriDatas);
        }


        #region " ============================================================================ GENERATOR"
        /// <summary>
        /// Writes StringBody as an XML document, replacing any existing file. The finally block
        /// closes the stream even when Serialize throws. Missing directories, which raise
        /// IOException subclasses, map to ERR_FILEIO_EXP.
        /// </summary>
        public TYP_SERIALIZE_ERROR_CODE Execute_StrSerialize(string StringBody, string FullFileName)
        {
                TYP_SERIALIZE_ERROR_CODE SerializeError;
                XmlSerializer XS = new XmlSerializer(typeof(string));
                try
                {
                    FileStream FS = new System.IO.FileStream(FullFileName, FileMode.Create);
                    try
                    {
                        XS.Serialize(FS, StringBody);
                    }
                    finally
                    {
                        FS.Close();
                    }
                    SerializeError = TYP_SERIALIZE_ERROR_CODE.ERR_NOTHING;
                }
                catch (System.IO.IOException)
                {
                    SerializeError = TYP_SERIALIZE_ERROR_CODE.ERR_FILEIO_EXP;
                }
                catch (UnauthorizedAccessException)
                {
                    SerializeError = TYP_SERIALIZE_ERROR_CODE.ERR_UNAUTHORIZED_ACCESS_EXP;
                }
                catch (Exception)
                {
                    SerializeError = TYP_SERIALIZE_ERROR_CODE.ERR_GENERAL_EXP;
                }
                return SerializeError;
        }

        /// <summary>
        /// Content that is not an XML-serialized string raises InvalidOperationException and yields
        /// "". The same happens on access denial, so "" cannot be told apart from a stored empty
        /// string.
        /// </summary>
        public string Execute_StrDeserialize(string FullFileName)
        {
            string TempString = "";
            XmlSerializer DS = new XmlSerializer(typeof(string));
            try
            {
                System.IO.FileStream FS = new System.IO.FileStream(FullFileName, FileMode.Open);
                try
                {
                    TempString = ((string)DS.Deserialize(FS));
                }
                catch (InvalidOperationException)
                {
                    TempString = "";
                }
                FS.Close();
            }
            catch (InvalidOperationException)
            {
                TempString = "";
            }
            catch (UnauthorizedAccessException)
            {
                TempString = "";
            }
            return TempString;
        }

        /// <summary>
        /// Failures while serializing are caught by the inner catch, so the stream is still closed
        /// and the result is ERR_GENERAL_EXP. The outer catches handle failures to open or create
        /// the file.
        /// </summary>
        public TYP_SERIALIZE_ERROR_CODE Execute_DataSerialize(TYP_DCLICENSE DataBody, string FullFileName)
        {
            TYP_SERIALIZE_ERROR_CODE SerializeError = TYP_SERIALIZE_ERROR_CODE.ERR_NOTHING;
            XmlSerializer XS = new XmlSerializer(typeof(TYP_DCLICENSE));
            try
            {
                FileStream FS = new FileStream(FullFileName, FileMode.Create);
                try
                {
                    XS.Serialize(FS, DataBody);
                }
                catch (Exception)
                {
                    SerializeError = TYP_SERIALIZE_ERROR_CODE.ERR_GENERAL_EXP;
                }
                FS.Close();
            }
            catch (UnauthorizedAccessException)
            {
                SerializeError = TYP_SERIALIZE_ERROR_CODE.ERR_UNAUTHORIZED_ACCESS_EXP;
            }
            catch (IOException)
            {
                SerializeError = TYP_SERIALIZE_ERROR_CODE.ERR_FILEIO_EXP;
            }
            catch (Exception)
            {
                SerializeError = TYP_SERIALIZE_ERROR_CODE.ERR_GENERAL_EXP;
            }
            return SerializeError;
        }

        /// <summary>
        /// 특정 파일을 읽어 지정한 구조체에 해당하는 변수에 값을 설정해준다.  
        /// </summary>
        public TYP_DCLICENSE Execute_DataDeserialize(string FullFileName)
        {
            // Starts from the default struct with every field null. On any failure it returns that
            // struct with d8Hje38d7IsSl null, which is the failure marker the caller checks.
            TYP_DCLICENSE DataBody = new TYP_DCLICENSE();
            XmlSerializer DS = new XmlSerializer(typeof(TYP_DCLICENSE));
            try
            {
                FileStream FS = new FileStream(FullFileName, FileMode.Open);
                try
                {
                    DataBody = ((TYP_DCLICENSE)DS.Deserialize(FS));
                }
                catch (Exception)
                {
                    DataBody.d8Hje38d7IsSl = null;
                }
                FS.Close();
            }
            catch (Exception)
            {
                DataBody.d8Hje38d7IsSl = null;
            }
            return DataBody;
        }
        #endregion

        #region
        public bool CheckRemovableDiskChanged()
        {
            bool DriveChanged = false;
            List<DriveInfo> DriveList = new List<DriveInfo>();
            List<string> LabelList = new List<string>();
            DriveInfo[] DList = DriveInfo.GetDrives();
            foreach (DriveInfo D in DList)
            {
                DriveType TempType = D.DriveType;
                // Drives of unknown type are also collected alongside removable ones.
                if (TempType == DriveType.Removable || TempType == DriveType.Unknown)
                {
                    DriveList.Add(D);
                    // VolumeLabel throws on a drive that is not ready, so such drives store null.
                    // A drive becoming ready later therefore shows up as a label change.
                    LabelList.Add(D.IsReady ? D.VolumeLabel : null);
                }
            }

            // =============== Active Device 변경 점검 
            if (DriveList.Count == pDriveList.Count)
            {
                int DriveIndex = 0;
                try
                {
                    foreach (DriveInfo D in DriveList)
                    {
                        if (D.Name != pDriveList[DriveIndex].Name ||
                        LabelList[DriveIndex] != pVolumeLabelList[DriveIndex] ||
                        D.RootDirectory.Name != pDriveList[DriveIndex].RootDirectory.Name)
                        {
                            DriveChanged = true;
                        }
                        DriveIndex++;
                    }
                }
                catch (Exception)
                {
                    // An exception while comparing reports no change and leaves the old snapshot
                    // in place, so the next call compares against it again.
                    DriveChanged = false;
                }
            }
            else
            {
                DriveChanged = true;
            }

            if (DriveChanged)
            {
                // The snapshot is replaced only on a change, so repeated calls with the same
                // drives keep returning false.
                pDriveList.Clear();
                foreach (DriveInfo D in DriveList)
                {
                    pDriveList.Add(D);
                }
                // The new label list replaces the old one, keeping it index-aligned with
                // pDriveList.
                pVolumeLabelList = LabelList;
                Console.WriteLine("Check Functinon Called");
            }
            return DriveChanged;
        }
        #endregion
    }
}
