/*
 * Static helpers shared by the product browser. They map a language number to a culture code, turn
 * part class and discipline enum names into plain identifiers, sort part classes into pipe, duct,
 * cable tray and conduit families, and map systems and processes to localized resource strings.
 * They also hash strings to hex SHA-256, append exception reports to a dated log file in the temp
 * folder, add an area extension for connection sizes, and read or write string values under a
 * current-user registry key. currentUserId ties the registry helpers together by returning a
 * stored ID or storing a new GUID.
 */
namespace QProductBrowse.Common
{
    using System;
    using System.IO;
    using System.Diagnostics;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using MagiQpdSrv;
    using Microsoft.Win32;

    internal static class CCommonUtils
    {
        #region Localization
        /// <summary>
        /// Any number not listed, including 1514, maps to "en", as 1512 does.
        /// </summary>
        public static string getLanguageCode(int langNo)
        {
            switch (langNo)
            {
                case 1512:
                    return "en";
                case 1513:
                    return "de";
                case 1515:
                    return "fr";
                case 1528:
                    return "ru";
                case 1539:
                    return "zh-CN";
                case 1514:
                default:
                    return "en";
            }
        }
        #endregion


        /// <summary>
        /// Drops the lowercase prefix of the enum name and keeps the text from its first uppercase
        /// letter: straightPipe gives "Pipe" and pipeBendout90DegPipe gives "Bendout90DegPipe". A
        /// name with no uppercase letter makes FirstOrDefault return 0, so the whole name is kept.
        /// </summary>
        public static string partClassNonLocalizedIdentifier(partClassId pcId)
        {
            var partClassAsStr = pcId.ToString();
            var firstUpperIdx = partClassAsStr.ToArray().Where(ch => char.IsUpper(ch)).Select(ch => partClassAsStr.IndexOf(ch)).FirstOrDefault();
            var pcIdAsNonLocStr = partClassAsStr.Substring(firstUpperIdx);
            return pcIdAsNonLocStr;
        }

        /// <summary>
        /// Keeps the text after the first underscore of the enum name and turns every later
        /// underscore into a space, so a name of the form prefix_A_B becomes "A B".
        /// </summary>
        public static string disciplineNonLocalizedIdentifier(disciplineId disId)
        {
            var disAsStr = disId.ToString();
            var firstUnderSepIdx = disAsStr.Where(ch => ch == '_').Select(ch => disAsStr.IndexOf(ch)).FirstOrDefault();
            ++firstUnderSepIdx;
            var disIdAsNonLocStr = disAsStr.Substring(firstUnderSepIdx).Replace('_',' ');
            return disIdAsNonLocStr;
        }

        /// <summary>
        /// True only for the 21 pipe classes listed; duct, cable tray, conduit and all other
        /// classes give false.
        /// </summary>
        public static bool isPipepartPartClass(partClassId pcId)
        {
            switch (pcId)
            {
                case partClassId.straightPipe:
                case partClassId.pipeBendout90DegPipe:
                case partClassId.pipeBendout60DegPipe:
                case partClassId.pipeBendout45DegPipe:
                case partClassId.pipeBendout22DegPipe:
                case partClassId.pipeBendout15DegPipe:
                case partClassId.pipeTaperPipe:
                case partClassId.pipeElbow90DegPipe:
                case partClassId.pipeElbow60DegPipe:
                case partClassId.pipeElbow45DegPipe:
                case partClassId.pipeElbow22DegPipe:
                case partClassId.pipeElbow15DegPipe:
                case partClassId.caddyPipe:
                case partClassId.capPipe:
                case partClassId.flangePipe:
                case partClassId.flangedBendPipe:
                case partClassId.flexiblePipe:
                case partClassId.returnBendPipe:
                case partClassId.strainReliefFlangePipe:
                case partClassId.teePipe:
                case partClassId.crossPipe:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True only for the 16 duct classes listed, in the same way as the pipe check.
        /// </summary>
        public static bool isDuctpartPartClass(partClassId pcId)
        {
            switch (pcId)
            {
                case partClassId.straightDuct:
                case partClassId.flangeDuct:
                case partClassId.capDuct:
                case partClassId.spiralDuct:
                case partClassId.saddleDuct:
                case partClassId.teeDuct:
                case partClassId.turnDuct:
                case partClassId.flexibleDuct:
                case partClassId.flexibleConnectionDuct:
                case partClassId.taperDuct:
                case partClassId.elbow90DegDuct:
                case partClassId.elbow60DegDuct:
                case partClassId.elbow45DegDuct:
                case partClassId.elbow30DegDuct:
                case partClassId.elbow22DegDuct:
                case partClassId.elbow15DegDuct:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// True only for the 7 cable tray classes listed.
        /// </summary>
        public static bool isCableTraypartPartClass(partClassId pcId)
        {
            switch (pcId)
            {
                case partClassId.straightCableTray:
                case partClassId.cableTrayTee:
                case partClassId.cableTrayCross:
                case partClassId.cableTrayElbowSplit:
                case partClassId.cableTrayElbowConcave:
                case partClassId.cableTrayElbowConvex:
                case partClassId.cableTrayReducer:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// True only for the 6 conduit classes listed.
        /// </summary>
        public static bool isConduitpartPartClass(partClassId pcId)
        {
            switch (pcId)
            {
                case partClassId.straightConduit:
                case partClassId.conduitElbow:
                case partClassId.conduitTee:
                case partClassId.conduitCross:
                case partClassId.conduitCorner:
                case partClassId.conduitReducer:
                    return true;
                default:
                    return false;
            }
        }

        #region Logging & Debug utils

        /*
         * Create a hash by using the SHA256 class
         */
        public static string createHash(string source)
        {
            StringBuilder strBuilder = new StringBuilder();
            // The input is encoded as UTF-8 before hashing, and each of the 32 hash bytes becomes
            // two lowercase hex digits, so the result is always 64 characters long.
            byte[] hashValue = new SHA256Managed().ComputeHash(Encoding.UTF8.GetBytes(source));
            foreach (byte byteVal in hashValue)
            {
                strBuilder.Append(byteVal.ToString("x2"));
            }
            return strBuilder.ToString();
        }

        /// <summary>
        /// Appends one entry per call to a file in the temp folder named by the current date, so
        /// all exceptions of one day share a file. The entry holds the exception type, message and
        /// stack trace, the same for one level of inner exception, and the call stack at logging
        /// time. Returns false when the temp path is empty or on access, missing directory or I/O
        /// errors; other exception types are not caught.
        /// </summary>
        public static bool logException(Exception ex)
        {
            String logLocation = Path.GetTempPath();
            if (string.IsNullOrEmpty(logLocation)) return false;

            logLocation = logLocation + DateTime.Now.ToString("yyyy-MM-dd") + "_MC_Product_Browser_err.log";
            try
            {
                StreamWriter log = File.AppendText(logLocation);
                log.Write("\r\nLog Entry : ");
                log.WriteLine("{0} / {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                log.WriteLine("  :");
                log.WriteLine("  : - Exception -");
                log.WriteLine("  : {0}", ex.GetType().Namespace + "." + ex.GetType().Name);
                log.WriteLine("  : {0}", ex.Message);
                log.WriteLine("  : {0}", ex.StackTrace);
                if (ex.InnerException != null)
                {
                    log.WriteLine("    :");
                    log.WriteLine("    : - Inner exception -");
                    log.WriteLine("    : {0}", ex.InnerException.GetType().Namespace + "." + ex.InnerException.GetType().Name);
                    log.WriteLine("    : {0}", ex.InnerException.Message);
                    log.WriteLine("    : {0}", ex.InnerException.StackTrace);
                }
                log.WriteLine("  :");
                log.WriteLine("  : - Call stack -");
                // new StackTrace() records where logException was called, which can differ from
                // where ex was thrown.
                log.WriteLine("  : {0}", new StackTrace().ToString());
                log.WriteLine("------------------------------------------------------------------------------------");

                log.Close();
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (DirectoryNotFoundException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Only supply and exhaust air have their own names; every other system type gets the
        /// default string.
        /// </summary>
        public static string localizedSystemName(systemTypeId sysId)
        {
            switch (sysId)
            {
                case systemTypeId.airSupply:
                    return QProductBrowse.Properties.Resources.System_SupplyAir;
                case systemTypeId.airExhaust:
                    return QProductBrowse.Properties.Resources.System_Exhaust;
                default:
                    return QProductBrowse.Properties.Resources.System_default;
            }
        }

        /// <summary>
        /// Supply and exhaust air processes reuse the system names, so both show the same text;
        /// unlisted processes get the "none" string.
        /// </summary>
        public static string localizedProcessName(processId prId)
        {
            switch (prId)
            {
                case processId.general:
                    return QProductBrowse.Properties.Resources.Process_General;
                case processId.generalVentilation:
                    return QProductBrowse.Properties.Resources.Process_Ventilation;
                case processId.generalHeating:
                    return QProductBrowse.Properties.Resources.Process_Heating;
                case processId.generalCooling:
                    return QProductBrowse.Properties.Resources.Process_Cooling;
                case processId.airSupply:
                    return CCommonUtils.localizedSystemName(systemTypeId.airSupply);
                case processId.airExhaust:
                    return CCommonUtils.localizedSystemName(systemTypeId.airExhaust);
                default:
                    return QProductBrowse.Properties.Resources.Process_None;
            }
        }

        /// <summary>
        /// Width and height are divided by 1000 to get metres, so a rectangular 200 x 100 size
        /// gives 0.2 * 0.1 = 0.02 m². A non-rectangular size is treated as a circle whose diameter
        /// is the width: 200 gives pi * 0.25 * 0.2 * 0.2 ≈ 0.0314 m².
        /// </summary>
        public static double area_m2(this CConnectionSize connSize)
        {
            if (connSize == null) throw new ArgumentNullException("connSize");
            if (connSize.isRectangular())
                return (connSize.width / 1000.0) * (connSize.height / 1000.0);
            else
            {
                var dia_m = connSize.width / 1000.0;
                return Math.PI * 0.25 * dia_m * dia_m;
            }
        }

        #region Registry strings
        /// <summary>
        /// Full key path in the form Registry.GetValue and SetValue expect, rooted at
        /// HKEY_CURRENT_USER, so the values are kept per Windows user.
        /// </summary>
        internal static string mainRegistryKey()
        {
            return "HKEY_CURRENT_USER\\Software\\Welvidor Oy";
        }

        internal static string userIdRegistryValue()
        {
            return "Id";
        }

        internal static string telemetrySwRegistryValue()
        {
            return "TelemetryEnabled";
        }
        #endregion

        /// <summary>
        /// Returns true only when the value exists and is a string. A missing value gives false
        /// with value null, and any exception, such as a non-string value failing the cast, is
        /// caught and also gives false.
        /// </summary>
        public static bool readStringFromRegistry(string keyName, string valueName, out string value)
        {
            value = null;
            try
            {
                var regValue = (string)Registry.GetValue(keyName, valueName, null);
                if (regValue != null)
                {
                    value = regValue.Clone().ToString();
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Registry.SetValue creates the key if it is missing; any failure is returned as false
        /// rather than thrown.
        /// </summary>
        public static bool writeStringToRegistry(string keyName, string valueName, string value)
        {
            try
            {
                Registry.SetValue(keyName, valueName, value);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A stored non-empty ID is returned unchanged. A missing or empty value is overwritten
        /// with a new GUID, which is then read back, so the result is what the registry actually
        /// holds.
        /// </summary>
        public static string currentUserId()
        {
            string keyName = mainRegistryKey();
            string valueName = userIdRegistryValue();
            string userId;
            if (readStringFromRegistry(keyName, valueName, out userId) && !string.IsNullOrEmpty(userId)) // There was value in the registry and it is not empty.
            {
                return userId;
            }
            else
            {
                if (writeStringToRegistry(keyName, valueName, System.Guid.NewGuid().ToString()))
                {
                    readStringFromRegistry(keyName, valueName, out userId);
                }
                return userId; // If writing to registry failed then regValue was null and null is returned to indicate that telemetry is not possible.
            }
        }
    }
}
