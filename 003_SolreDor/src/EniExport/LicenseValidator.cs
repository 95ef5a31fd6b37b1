using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

using App.Strings;
using SolreDor;
using DraneZa;
using DraneZa.Logger;

namespace EniExport
{
    internal class LicenseValidator
    {
        #region Fields
        private static string ntpServer;
        #endregion

        #region Constants
        public const string LicenseFileInfoTag = "Valvovia License File Info";
        public const string LicenseFormatVersion = "1";
        #endregion

        #region Definitions
        /// <summary>
        /// Flags describing the functionalities covered by an OEM file
        /// </summary>
        [Flags]
        public enum LicenseFeatureFlags
        {
            None = 0,
            Mode1 = 1 << 0,
            Mode2 = 1 << 1,
            Mode4 = 1 << 2,
            Mode8 = 1 << 3,
            Mode16 = 1 << 4,
            Mode32 = 1 << 5,
            Mode64 = 1 << 6,
            Mode128 = 1 << 7,
        }
        #endregion

        #region Certificates
        /// <summary>
        /// Default licence data, used to add the features that are missing in a loaded file
        /// </summary>
        public static OemDat CreateDefaultOemData()
        {
            return new OemDat()
            {
                Version = 2u,
                Features = new List<OemDat.Feature>()
                {
                    new OemDat.Feature() { Name = StringTable.Text381(), Value = StringTable.GetString22() },
                    new OemDat.Feature() { Name = StringTable.Text382(), Value = StringTable.GetString58() },
                    new OemDat.Feature() { Name = StringTable.Text383(), Value = StringTable.GetString58() },
                    new OemDat.Feature() { Name = StringTable.Text384(), Value = StringTable.GetString22() },
                    new OemDat.Feature() { Name = StringTable.Text385(), Value = StringTable.GetString22() },
                    new OemDat.Feature() { Name = StringTable.Text386(), Value = StringTable.GetString22() },
                    new OemDat.Feature() { Name = StringTable.Text387(), Value = StringTable.GetString58() },
                    new OemDat.Feature() { Name = StringTable.Text388(), Value = StringTable.GetString22() },
                    new OemDat.Feature() { Name = StringTable.Text389(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text390(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text391(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text392(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text393(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text394(), Value = StringTable.GetString287() },
                    new OemDat.Feature() { Name = StringTable.Text395(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text396(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text397(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text398(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text399(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text400(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text401(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text402(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text403(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text404(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text405(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text406(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text407(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text408(), Value = StringTable.GetString287() },
                    new OemDat.Feature() { Name = StringTable.Text409(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text410(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text411(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text412(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text413(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text414(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text415(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text416(), Value = StringTable.GetString58() },
                    new OemDat.Feature() { Name = StringTable.Text417(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text418(), Value = StringTable.GetString288() },
                    new OemDat.Feature() { Name = StringTable.Text419(), Value = StringTable.Text420() },
                    new OemDat.Feature() { Name = StringTable.Text421(), Value = StringTable.GetString58() },
                    new OemDat.Feature() { Name = StringTable.Text422(), Value = StringTable.GetString287() }
                }
            };
        }
        #endregion

        #region Methods

        /// <summary>
        /// Load OEM license from disk
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <param name="encrypted">encrypted flag</param>
        /// <returns></returns>
        public static OemDat LoadOemData(String fileName, bool encrypted)
        {
            var retVal = LoadFromDiskUtf8(fileName, encrypted);

            if (retVal != null)
            {
                return retVal;
            }

            return LoadFromDiskAscii(fileName, encrypted);
        }

        private static OemDat LoadFromDiskUtf8(string fileName, bool encrypted)
        {
            if (File.ReadAllText(fileName).IndexOf(StringTable.Text423()) == -1)
            {
                return null;
            }

            var bytes = LoadIn7BitEncodedUtf8Format(fileName);

            if (bytes == null)
            {
                return null;
            }

            return ParseOemData(bytes, encrypted);
        }

        private static byte[] LoadIn7BitEncodedUtf8Format(String fileName)
        {
            var content = File.ReadAllText(fileName);

            if (content.IndexOf(StringTable.Text423()) == -1)
            {
                return null;
            }

            string encodedContent = null;

            var lines = content.Split('\n');

            foreach (var line in lines)
            {
                if (line.TrimEnd('\r').Length == 0 || line.StartsWith(StringTable.Text424()))
                    continue;

                if (encodedContent == null && line.StartsWith(StringTable.Text425()))
                {
                    encodedContent = StringTable.GetString58();
                }
                else if (encodedContent != null)
                {
                    encodedContent += line.TrimEnd('\r');
                }
            }

            return Convert.FromBase64String(encodedContent);
        }

        private static OemDat LoadFromDiskAscii(String fileName, bool encrypted)
        {
            var bytes = File.ReadAllBytes(fileName);

            return ParseOemData(bytes, encrypted);
        }

        /// <summary>
        /// Load OEM license from byte array into object data
        /// </summary>
        /// <param name="byteArray">byte array</param>
        /// <param name="encrypted">encrypted flag</param>
        public static OemDat ParseOemData(byte[] byteArray, bool encrypted)
        {
            try
            {
                //verify here and feed plain xml into object, return null if this fails
                string temp;
                if (encrypted)
                {
                    temp = SignedPayloadReader.VerifySignedPayload(StringTable.Text426(), byteArray);
                }
                else
                {
                    temp = Encoding.UTF8.GetString(byteArray);
                }

                using (TextReader r = new StringReader(temp))
                {
                    var s = XmlSerializer.FromTypes(new[] { typeof(OemDat) });
                    var retObj = s[0].Deserialize(r) as OemDat;
                    if (retObj != null)
                    {
                        if (retObj.Version < 2u) // Migrate v1
                        {
                            // set corresponding bit in the features value depending on the old value
                            OemDat.Feature feature = retObj.FindFeature(StringTable.Text381());
                            uint featureValue = UInt32.Parse(feature.Value);
                            uint updatedByVersionMigration = 0;

                            if (featureValue == 1)
                            {
                                updatedByVersionMigration = (uint)LicenseFeatureFlags.Mode1;
                            }
                            else if (featureValue == 2)
                            {
                                updatedByVersionMigration = (uint)LicenseFeatureFlags.Mode2;
                            }
                            else if (featureValue == 3)
                            {
                                updatedByVersionMigration = (uint)LicenseFeatureFlags.Mode4;
                            }
                            else if (featureValue == 4)
                            {
                                updatedByVersionMigration = (uint)LicenseFeatureFlags.Mode8;
                            }
                            else if (featureValue == 5)
                            {
                                updatedByVersionMigration = (uint)LicenseFeatureFlags.Mode16;
                            }

                            feature.Value = updatedByVersionMigration.ToString();

                            retObj.Version = 2u;
                        }

                        // Check if we can handle the license/file version
                        if (retObj.Version != 2u)
                        {
                            return null;
                        }

                        // add runtime Features that were not present the file
                        foreach (OemDat.Feature oemRunTimeFeature in CreateDefaultOemData().Features)
                        {
                            var feature = oemRunTimeFeature;
                            if (!retObj.Features.Any(x => x.Name.Equals(feature.Name)))
                            {
                                retObj.Features.Add(feature);
                            }
                        }
                        return retObj;
                    }
                }
            }
            catch (Exception)
            {
                //don't seem to be successful, so return null
            }

            return null;
        }

        public static SolreDorApp.Restriction.EStatus CheckOemRestrictions(string oemFile, uint? numSlaves, object requestedFeatureToCheck, out object obj)
        {
            obj = null;
            try
            {
                if (File.Exists(oemFile) && new FileInfo(oemFile).Length == 0)
                {
                    obj = StringTable.Text427();
                    return SolreDorApp.Restriction.EStatus.EInvalid;
                }

                var myOem = LoadOemData(oemFile, true);

                var features = new Dictionary<string, string>();

                // Collect the features of the oem file, the first entry of a name wins
                foreach (OemDat.Feature feature in myOem.Features.Where(x => !features.ContainsKey(x.Name)))
                {
                    features.Add(feature.Name, feature.Value);
                }

                // The oem file may contain a semicolon separated list of file names
                // which all have to be present in the installation directory
                if (!String.IsNullOrEmpty(features[StringTable.Text421()]))
                {
                    var incomingKeys = Directory.GetFiles(EcResFileIo.GetInstallDir()).ToArray();

                    var allowedNames = features[StringTable.Text421()].Split(';');

                    for (var j = 0; j < allowedNames.Length; j++)
                    {
                        var subkeypath = allowedNames[j];

                        if (!incomingKeys.Select(Path.GetFileName).Where(x => !String.IsNullOrEmpty(x)).Any(x => x.ToLower().Equals(subkeypath.ToLower()))) //ignore case
                        {
                            obj = StringTable.Text428();
                            return SolreDorApp.Restriction.EStatus.EInvalid;
                        }
                    }
                }

                // now check the requested feature
                var castedFeatureToCheck = (uint)requestedFeatureToCheck;

                if (!IsFlagSet(UInt32.Parse(features[StringTable.Text381()]), (LicenseFeatureFlags)castedFeatureToCheck))
                {
                    obj = StringTable.Text429();
                    return SolreDorApp.Restriction.EStatus.EExpired;
                }

                // Check expiry date
                var dates = features[StringTable.Text383()].Split('-');

                if (dates.Length == 3)
                {
                    var today = DateTime.Today;
                    // The expiry may have to be checked against the network time instead of the local time
                    if (features[StringTable.Text418()].Equals(StringTable.GetString287()))
                    {
                        ntpServer = EcWin32Registry.GetValue(StringTable.Text430(), StringTable.Text431(), StringTable.GetString58()) as string;
                        if (!String.IsNullOrEmpty(ntpServer))
                        {
                            ntpServer = ntpServer.Split(',')[0];
                        }
                        if (String.IsNullOrEmpty(ntpServer))
                        {
                            ntpServer = features[StringTable.Text419()];
                        }

                        if (!NtpTimeSource.Instance().GetCachedDate().HasValue)
                        {
                            obj = NtpTimeSource.Instance().HasFetchError() ? StringTable.Text433() : StringTable.Text432();
                            return SolreDorApp.Restriction.EStatus.EInvalid;
                        }
                        today = NtpTimeSource.Instance().GetCachedDate().Value;
                    }

                    var expDate = new DateTime(Int32.Parse(dates[0]), Int32.Parse(dates[1]), Int32.Parse(dates[2]));

                    if (today > expDate)
                    {
                        obj = StringTable.Text434();
                        return SolreDorApp.Restriction.EStatus.EExpired;
                    }
                }

                // Check the number of slaves supported (if value is 0, then this is to be ignored)
                var maxNumSlaves = UInt32.Parse(features[StringTable.Text384()]);

                if ((maxNumSlaves > 0)
                    && numSlaves.HasValue
                    && (numSlaves.Value > maxNumSlaves))
                {
                    obj = maxNumSlaves;
                    return SolreDorApp.Restriction.EStatus.EExpiredMaxSlaveCount;
                }

                var randomEncodingVersion = UInt32.Parse(features[StringTable.Text385()]);

                if (randomEncodingVersion > 0)
                {
                    var serialmax = UInt32.Parse(features[StringTable.Text386()]);

                    ulong serialshifted = (randomEncodingVersion << 12) | (serialmax & 0x00000FFF);
                    ulong multiplier = serialshifted * 179443547ul;
                    ulong offset = ((serialshifted * 179443553ul) & 0x00000000FFFFFFFF);
                    features[StringTable.Text435()] = multiplier.ToString();
                    features[StringTable.Text436()] = offset.ToString();
                    features[StringTable.Text437()] = serialshifted.ToString();
                }
                else
                {
                    features[StringTable.Text435()] = StringTable.GetString22();
                    features[StringTable.Text436()] = StringTable.GetString22();
                    features[StringTable.Text437()] = StringTable.GetString22();
                }
                obj = features;
                return SolreDorApp.Restriction.EStatus.EValidOem;
            }
            catch (Exception)
            {
                //Due to static code analyzer error, if empty ignored and brackets added
            }

            obj = StringTable.Text438();
            return SolreDorApp.Restriction.EStatus.EInvalid;
        }

        public static string ComputeOemHash(string oemInfo)
        {
            object obj;
            if (SolreDorApp.CheckRestrictions(null, out obj) != SolreDorApp.Restriction.EStatus.EValidOem)
            {
                return null;
            }

            var features = (Dictionary<string, string>)obj;

            var importantFeatures = new Dictionary<string, string>();

            foreach (var feature in features)
            {
                if (feature.Key.StartsWith(StringTable.Text439()) ||
                    feature.Key.StartsWith(StringTable.Text440()) ||
                    feature.Key.StartsWith(StringTable.Text441()))
                {
                    importantFeatures.Add(feature.Key, feature.Value);
                }
            }

            var numberOfFeatures = importantFeatures.Count;

            if (!String.IsNullOrEmpty(oemInfo))
            {
                var oemInfoSplits = oemInfo.Split(';');

                if (oemInfoSplits.Length == 3 &&
                    StringTable.GetString52().Equals(oemInfoSplits[0]))
                {
                    string metric = oemInfoSplits[1];
                    numberOfFeatures = int.Parse(metric);
                }
            }

            // calc hash
            var nCount = 0;
            var data = StringTable.GetString58();
            foreach (var feature in importantFeatures)
            {
                data += feature.Key;
                data += StringTable.GetString103();
                data += feature.Value;
                data += StringTable.GetString64();

                nCount++;
                if (nCount > numberOfFeatures)
                    break;
            }

            return StringTable.Text442() + importantFeatures.Count + StringTable.GetString64() + EcHash.Compute(data);
        }

        public static byte[] RewriteEncodedTags(byte[] bytes, object obj)
        {
            var features = (Dictionary<string, string>)obj;
            var randomEncodingVersion = ulong.Parse(features[StringTable.Text437()]);

            if (randomEncodingVersion == 0)
            {
                return bytes;
            }

            var seed = (uint)((randomEncodingVersion * 179443573ul) & 0xFFFFFFFF);
            var devtype = features[StringTable.Text387()];
            var offset = ulong.Parse(features[StringTable.Text436()]);

            var myEncoding = SolreDorDefaults.EnhancedUtf8Support ? Encoding.GetEncoding(StringTable.Text443()) : Encoding.GetEncoding(StringTable.GetString39());
            string processString = myEncoding.GetString(bytes).Replace(StringTable.Text444(), StringTable.Text445()).Replace(StringTable.Text446(), StringTable.Text447()).Replace(StringTable.Text448(), String.Format(StringTable.Text449(), 1u)).Replace(StringTable.Text450(), String.Format(StringTable.Text451(), offset, devtype));

            bool isValidForEncoding = false;
            var devID = StringTable.GetString58();
            var srcPort = StringTable.GetString58();
            var msgType = StringTable.GetString58();
            var tags = new List<String>();
            var splitters = processString.Split('>');

            foreach (var itr in splitters)
            {
                String currentregion = itr;

                if (currentregion.IndexOf(StringTable.Text452()) != -1)
                {
                    isValidForEncoding = true;
                    devID = StringTable.GetString58();
                    srcPort = StringTable.GetString58();
                    msgType = StringTable.GetString58();
                }

                if (currentregion.IndexOf(StringTable.Text453()) != -1)
                {
                    isValidForEncoding = false;
                }

                if (isValidForEncoding)
                {
                    if (currentregion.IndexOf(StringTable.Text454()) != -1)
                    {
                        devID = currentregion.Replace(StringTable.Text455(), StringTable.GetString58());
                    }

                    if (currentregion.IndexOf(StringTable.Text456()) != -1)
                    {
                        msgType = currentregion.Replace(StringTable.Text456(), StringTable.GetString58());
                    }

                    if (currentregion.IndexOf(StringTable.Text457()) != -1)
                    {
                        srcPort = currentregion.Replace(StringTable.Text457(), StringTable.GetString58());
                    }

                    if ((currentregion.IndexOf(StringTable.Text458()) != -1)
                        && (currentregion.IndexOf(StringTable.Text459()) == -1))
                    {
                        String tempstr = currentregion.Replace(StringTable.Text458(), StringTable.GetString58());

                        uint enumNo;
                        if ((uint.TryParse(msgType, out enumNo))
                            && ((enumNo >= 0x600) && (enumNo < 0x800))
                            && (devID.Equals(StringTable.Text460())))
                        {
                            // only data that does not consist of filler characters alone is modified
                            if (!tempstr.Equals(tempstr.Aggregate(StringTable.GetString58(), (current, c) => current + StringTable.GetString22())))
                            {
                                var modified = TypeModification(seed, srcPort, tempstr);
                                if (!modified.Equals(tempstr))
                                {
                                    currentregion = currentregion.Replace(tempstr, modified);
                                }
                            }
                        }
                    }
                }

                tags.Add(currentregion);
            }

            {
                var sb = new StringBuilder();
                foreach (var val in tags)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(StringTable.Text461());
                    }
                    sb.Append(val);
                }

                return myEncoding.GetBytes(sb.ToString());
            }
        }

        public static byte[] RemoveMarkedSections(byte[] bytes, object obj)
        {
            var features = (Dictionary<string, string>)obj;

            if (features == null)
            {
                return bytes;
            }

            if (ulong.Parse(features[StringTable.Text437()]) == 0)
            {
                return bytes;
            }

            var myEncoding = SolreDorDefaults.EnhancedUtf8Support ? Encoding.GetEncoding(StringTable.Text443()) : Encoding.GetEncoding(StringTable.GetString39());
            var processString = myEncoding.GetString(bytes);
            if (processString.IndexOf(StringTable.Text462()) != -1)
            {
                processString = processString.Replace(StringTable.Text462(), StringTable.Text463());
                if (processString.IndexOf(StringTable.Text464()) != -1)
                {
                    var second_part = processString.Substring(processString.IndexOf(StringTable.Text464()), StringTable.Text464().Length + 5);
                    processString = processString.Replace(second_part, StringTable.GetString58());
                }
                if (processString.IndexOf(StringTable.Text465()) != -1)
                {
                    var second_part = processString.Substring(processString.IndexOf(StringTable.Text465()), processString.IndexOf(StringTable.Text466()) - processString.IndexOf(StringTable.Text465()) + StringTable.Text466().Length + 1);
                    processString = processString.Replace(second_part, StringTable.GetString58());
                }
                bytes = myEncoding.GetBytes(processString);
            }
            return bytes;
        }

        private static string TypeModification(uint seed, String devtypeID, String data)
        {
            uint devID;
            if (!uint.TryParse(devtypeID, out devID))
            {
                return data;
            }

            var buff = EcXmlUtility.ParseHexBinary(data);
            uint pattern;

            if (seed < uint.MaxValue - devID)
            {
                pattern = seed + devID;
            }
            else
            {
                pattern = seed - devID;
            }

            return EcXmlUtility.ToHexBinary(Xorer(buff, pattern, buff.Length));
        }

        private static byte[] Xorer(byte[] buff, uint pattern, int size)
        {
            // Perform an XOR operation of pattern on the content of buff (size number of bytes) 
            using (var bwriter = new BinaryWriter(new MemoryStream()))
            {
                using (var breader = new BinaryReader(new MemoryStream(buff)))
                {
                    // xor as much bytes as possible as uint
                    while (size >= 4)
                    {
                        var toXor = breader.ReadUInt32();
                        toXor ^= pattern;
                        bwriter.Write(toXor);
                        size -= 4;
                        // pattern rotation
                        pattern++;
                    }

                    // xor the remaining bytes if not divisable by 4
                    if (size > 0)
                    {
                        int i = 0;
                        var toXor = new byte[4];
                        for (; size > 0; size--)
                        {
                            toXor[i++] = breader.ReadByte();
                        }
                        var newToXor = BitConverter.ToUInt32(toXor, 0);
                        newToXor ^= pattern;
                        bwriter.Write(newToXor);
                    }
                }

                return ((MemoryStream)bwriter.BaseStream).ToArray();
            }
        }

        /// <summary>
        /// Checks whether requested feature is set in the installed Oem license
        /// </summary>
        /// <param name="oemLincense">the licence</param>
        /// <param name="requestedFeature">feature to be checked against the licence</param>
        /// <returns></returns>
        public static bool IsFlagSet(uint oemLincense, LicenseFeatureFlags requestedFeature)
        {
            return ((oemLincense & (uint)requestedFeature) != 0);
        }
        #endregion

        #region Nested classes

        private class RsaKeyCodec
        {
            public static RSAParameters RsaParamsFromBase64(string base64)
            {
                using (var ms = new MemoryStream(Convert.FromBase64String(base64)))
                {
                    var x = new XmlSerializer(typeof(RSAParameters));
                    return (RSAParameters)x.Deserialize(ms);
                }
            }

            public static String RsaParamsToBase64(RSAParameters param)
            {
                using (var ms = new MemoryStream())
                {
                    var x = new XmlSerializer(typeof(RSAParameters));
                    x.Serialize(ms, param);
                    return Convert.ToBase64String(ms.ToArray());
                }
            }

            public static byte[] XorWithKey(byte[] key)
            {
                var result = new byte[key.Length];
                for (int i = 0; i < key.Length; i++)
                {
                    result[i] = (byte)(key[i] ^ StringTable.Text1603()[i % StringTable.Text1603().Length]);
                }
                return result;
            }
        }

        private class SignedPayloadReader
        {
            public static String VerifySignedPayload(String publicKey, byte[] data)
            {
                var rsa = new RSACryptoServiceProvider();
                rsa.ImportParameters(RsaKeyCodec.RsaParamsFromBase64(publicKey));

                using (var ms = new BinaryReader(new MemoryStream(RsaKeyCodec.XorWithKey(data))))
                {
                    int payloadLength = ms.ReadInt32();

                    var payload = ms.ReadBytes(payloadLength);

                    int signatureLength = ms.ReadInt32();

                    var signature = ms.ReadBytes(signatureLength);

                    if (!rsa.VerifyData(payload, SHA1.Create(), signature))
                    {
                        throw new InvalidDataException();
                    }
                    return Encoding.Unicode.GetString(payload);
                }
            }
        }

        /// <summary>
        /// Loads the current date from a time server or via http and keeps it
        /// </summary>
        internal class NtpTimeSource
        {
            private static NtpTimeSource instance;
            // null if neither the time server nor the http request delivered a date
            private readonly DateTime? cachedDate;

            private bool fetchError;

            /// <summary>
            /// returns singleton instance
            /// </summary>
            /// <returns></returns>
            public static NtpTimeSource Instance()
            {
                return instance ?? (instance = new NtpTimeSource());
            }

            /// <summary>
            /// returns the loaded date
            /// </summary>
            /// <returns></returns>
            public DateTime? GetCachedDate()
            {
                return cachedDate;
            }

            /// <summary>
            /// returns whether loading the date failed with an error
            /// </summary>
            /// <returns></returns>
            public bool HasFetchError()
            {
                return fetchError;
            }

            /// <summary>
            /// constructor which loads the network time, or else the time via http if configured
            /// </summary>
            private NtpTimeSource()
            {
                cachedDate = LoadNtpTime();
                if (!cachedDate.HasValue && !fetchError)
                {
                    cachedDate = ReadTimeViaProxyStuffFromDeployedProxyFile();
                }
            }

            /// <summary>
            /// converts the time stamp of a response to a date
            /// </summary>
            /// <param name="timeStamp"></param>
            /// <returns></returns>
            private DateTime? CheckIfTimeIsAvailableFromFile(String timeStamp)
            {
                try
                {
                    var exactTime = DateTime.ParseExact(timeStamp, StringTable.Text1604(), CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeUniversal);

                    return new DateTime?(exactTime.Date);
                }
                catch (Exception e)
                {
                    LogManager.GlobalLogger.LogException(String.Format(StringTable.Text1605(), timeStamp), e);
                    fetchError = true;
                    return null;
                }
            }

            /// <summary>
            /// Retrieves current time from the network time protocol (NTP/UDP)
            /// </summary>
            /// <returns></returns>
            private DateTime? LoadNtpTime()
            {
                try
                {
                    return new DateTime?(GetNetworkTime(123));
                }
                catch (SocketException)
                {
                    return null;
                }
                catch (Exception e)
                {
                    LogManager.GlobalLogger.LogException(StringTable.Text1606(), e);
                    fetchError = true;
                    return null;
                }
            }

            /// <summary>
            /// Retrieves current time from the network time protocol (NTP/UDP)
            /// </summary>
            /// <returns></returns>
            public static DateTime GetNetworkTime(int port = 123)
            {
                using (var client = new UdpClient())
                {
                    client.Client.SendTimeout = 10000;
                    client.Client.ReceiveTimeout = 10000;
                    client.Connect(ntpServer, port);

                    var ntpData = new byte[48]; //standard request is of 48 bytes
                    ntpData[0] = 0x23;  //set request. Refer to standard NTP packet, to know about the request header bits
                    client.Send(ntpData, ntpData.Length);

                    // receives the message
                    var remoteEndpoint = new IPEndPoint(IPAddress.Any, 0);
                    var byteArray = client.Receive(ref remoteEndpoint);

                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(byteArray, 40, 4);
                        Array.Reverse(byteArray, 44, 4);
                    }
                    ulong seconds = BitConverter.ToUInt32(byteArray, 40);
                    ulong fraction = BitConverter.ToUInt32(byteArray, 44);
                    var t = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    t = t.AddMilliseconds((seconds * 1000ul) + ((fraction * 1000ul) / 0xFFFFFFFFul));
                    t = t.ToLocalTime();
                    return t;
                }
            }

            private DateTime? AnalyzeProxyData(FileLogger fileLogger, string url, IWebProxy proxy)
            {
                var http = (HttpWebRequest)WebRequest.Create(url);
                http.Proxy = proxy;
                using (var response = (HttpWebResponse)http.GetResponse())
                {
                    String timeStamp = response.Headers[StringTable.Text1607()];
                    DateTime? responseInDateFormat = CheckIfTimeIsAvailableFromFile(timeStamp);
                    fileLogger.LogMsg(new LogEntry { LogLevel = LogLevel.EError, Msg = StringTable.Text1608() + (responseInDateFormat.HasValue ? StringTable.Text1610() : StringTable.Text1609()) });
                    return responseInDateFormat;
                }
            }

            private DateTime? ReadTimeViaProxyStuffFromDeployedProxyFile()
            {
                // The proxy settings are read from a file in the log folder.
                // An empty file is filled with an example of the settings.
                LogManager manager = LogManager.GlobalLogger;
                try
                {
                    var ioLogFile = SyvoLioFile.GlobalIoManager.GetLogFileName();
                    if (String.IsNullOrEmpty(ioLogFile))
                        return null;

                    var logDir = Path.GetDirectoryName(ioLogFile);
                    if (String.IsNullOrEmpty(logDir))
                        return null;

                    var proxyAndLoggingFile = Path.Combine(logDir, StringTable.Text1611());

                    if (!File.Exists(proxyAndLoggingFile))
                        return null;

                    var proxyDataSerializer = XmlSerializer.FromTypes(new[] { typeof(ProxyData) })[0];
                    var xml = File.ReadAllText(proxyAndLoggingFile);

                    if (xml.Length == 0)
                    {
                        //fill content of this file
                        using (StringWriter textWriter = new StringWriter())
                        {
                            var xmlexample = new ProxyData
                            {
                                Mode = 0u,
                                RequestUrl = StringTable.Text1612(),
                                Url = StringTable.Text1613(),
                                Port = 80,
                                Username = StringTable.GetString58(),
                                Password = StringTable.GetString58()
                            };
                            proxyDataSerializer.Serialize(textWriter, xmlexample);
                            File.WriteAllText(proxyAndLoggingFile, textWriter.ToString());
                        }
                        return null;
                    }

                    var httpProxyLogger = new FileLogger(Path.Combine(logDir, StringTable.Text1614()), false, 0);

                    manager = new LogManager();

                    manager.RegisterLogger(httpProxyLogger);
                    manager.SetLogLevel(LogLevel.EError);

                    var proxyDataObj = proxyDataSerializer.Deserialize(new StringReader(xml)) as ProxyData;
                    if (proxyDataObj == null)
                        return null;

                    httpProxyLogger.LogMsg(new LogEntry
                    {
                        LogLevel = LogLevel.EError,
                        Msg = StringTable.Text1615() + proxyDataObj.Mode,
                        Time = DateTime.Now
                    });
                    switch (proxyDataObj.Mode)
                    {
                        case 1:
                            {
                                // default proxy with the network credentials of the current user
                                WebRequest.DefaultWebProxy.Credentials = CredentialCache.DefaultNetworkCredentials;

                                return AnalyzeProxyData(httpProxyLogger, proxyDataObj.RequestUrl, WebRequest.DefaultWebProxy);
                            }
                        case 2:
                            {
                                // proxy of a web client with the network credentials of the current user
                                var wc = new WebClient();
                                if (wc.Proxy != null)
                                {
                                    wc.Proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
                                }

                                return AnalyzeProxyData(httpProxyLogger, proxyDataObj.RequestUrl, wc.Proxy);
                            }
                        case 3:
                            {
                                // proxy address and credentials from the file
                                return AnalyzeProxyData(httpProxyLogger, proxyDataObj.RequestUrl, new WebProxy(proxyDataObj.BuildUri(), false, null,
                                     proxyDataObj.BuildCredentials()));
                            }
                        case 4:
                            {
                                return AnalyzeProxyData(httpProxyLogger, proxyDataObj.RequestUrl, WebRequest.GetSystemWebProxy());
                            }
                        case 5:
                            {
                                var systemWebProxy = WebRequest.GetSystemWebProxy();
                                systemWebProxy.Credentials = CredentialCache.DefaultNetworkCredentials;
                                return AnalyzeProxyData(httpProxyLogger, proxyDataObj.RequestUrl, systemWebProxy);
                            }
                        case 6:
                            {
                                // no proxy
                                return AnalyzeProxyData(httpProxyLogger, proxyDataObj.RequestUrl, null);
                            }
                        default:
                            return null;
                    }

                }
                catch (Exception ex)
                {
                    manager.LogException(StringTable.Text1616(), ex);
                    fetchError = true;
                    return null;
                }
            }
        }

        #endregion
    }
}
