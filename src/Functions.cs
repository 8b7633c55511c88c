/*
 * Static helpers for the program's environment: display scaling read from the per-user registry,
 * generic registry reads and writes, logging switched by a debug value, UI culture selection,
 * brand detection through the registry and then WMI, shell icon extraction and process bitness.
 * The only shared state is the static logging flag. LogMessageStatic writes nothing until DebugKey
 * or the LogEnable setter turns that flag on, so one of them must run first for log lines from the
 * other helpers to appear. The registry helpers catch their own errors and return defaults instead
 * of throwing.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Principal;
using Microsoft.Win32;
using System.Management;
using System.Globalization;
using System.Drawing;

namespace BrisaZo
{
    public class Functions
    {
        public static double GetDpiRate()
        {
            // 96 is the baseline, so a missing key or value gives 1.0. An AppliedDPI of 120 gives
            // 120 / 96.0 = 1.25, and 144 gives 1.5.
            int dpi = 96;

            // user display's AppliedDPI
            try
            {
                object obj;
                RegistryKey key = Registry.CurrentUser.OpenSubKey(
                    @"Control Panel\Desktop\WindowMetrics\", false);

                if (key != null)
                {
                    obj = key.GetValue("AppliedDPI");

                    if (obj != null)
                    {
                        dpi = Convert.ToInt32(obj.ToString());
                    }

                    key.Close();
                }
            }
            catch (System.Exception ex)
            {             
               // A non-numeric value ends up here with dpi still 96, so the result is 1.0. The
               // line is logged only when logging is enabled.
               LogMessageStatic("BookPage.GetDpiRate", "Exception: " + ex.Message);
            }
            return dpi / 96.0;
        }

        #region "For detecting system UAC status"
        private static readonly string wmiCSPQuery = "Win32_ComputerSystemProduct";
        private static readonly string wmiCSQuery = "Win32_ComputerSystem";

        public static bool IsGuest
        {
            get
            {
                return WndPrincipal.IsInRole(WindowsBuiltInRole.Guest);
            }
        }

        /// <summary>
        /// With UAC on, an administrator's non-elevated process runs with a filtered token, so this
        /// returns true only when the process is elevated.
        /// </summary>
        public static bool IsAdministrator
        {
            get
            {
                return WndPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
        #endregion

        /// <summary>
        /// Each access builds a fresh principal from the current process identity, so role checks
        /// reflect the token at the time of the call.
        /// </summary>
        private static WindowsPrincipal WndPrincipal
        {
            get
            {
                return new WindowsPrincipal(WindowsIdentity.GetCurrent());
            }
        }

        /// <summary>
        /// CreateSubKey opens the path or creates any missing keys, and the value is stored as a
        /// string. Any failure, such as denied access to the local-machine hive, is dropped
        /// silently and nothing reaches the caller.
        /// </summary>
        public static void WriteReg(string szRegKeyPath, string szRegKeyName, string szRegValue, ENUM.REG_TYPE RegType)
        {
            try
            {
                RegistryKey wndRegKey = null;

                if (RegType == ENUM.REG_TYPE.LM)
                {
                    wndRegKey = Registry.LocalMachine.CreateSubKey(szRegKeyPath);
                }
                else
                {
                    wndRegKey = Registry.CurrentUser.CreateSubKey(szRegKeyPath);
                }

                if (wndRegKey != null)
                {
                    wndRegKey.SetValue(szRegKeyName, szRegValue);
                    wndRegKey.Close();
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns the value's string form, or "0" when the key or value is missing or the read
        /// throws. A stored "0" and an absent value therefore look the same to callers.
        /// </summary>
        public static string ReadReg(string szRegKeyPath, string szRegKeyName, ENUM.REG_TYPE RegType)
        {
            try
            {
                object obj;
                RegistryKey key = null;

                if (RegType == ENUM.REG_TYPE.LM)
                {
                    key = Registry.LocalMachine.OpenSubKey(
                        szRegKeyPath, false);
                }
                else
                {
                    key = Registry.CurrentUser.OpenSubKey(
                        szRegKeyPath, false);
                }


                if (key != null)
                {
                    obj = key.GetValue(szRegKeyName);
                    // The key is closed before the null check, so it is released on both the found
                    // and the not-found path.
                    key.Close();

                    if (obj != null)
                    {
                        return obj.ToString();
                    }
                }

            }
            catch
            {

            }

            return "0";

        }        

        /// <summary>
        /// Besides returning the flag, this sets the static logging switch, so calling it turns
        /// file logging on or off for the whole process. Only the exact string "1" enables logging;
        /// any other value or a missing key disables it.
        /// </summary>
        public static bool DebugKey()
        {
            bool bDebug = false;

            try
            {
                object obj = null;
                RegistryKey key = Registry.LocalMachine.OpenSubKey(
                    @"SOFTWARE\OEM\TouchSuite\", false);

                if (key != null)
                {
                    obj = key.GetValue("DebugPortal");

                    if (obj != null)
                    {
                        if ("1" == obj.ToString())
                        {
                            bDebug = true;
                        }
                    }

                    key.Close();
                }

            }
            catch (System.Exception)
            {
                
            }

            Functions.m_bLog = bDebug;

            return bDebug;
        }

       static bool m_bLog = false;

       public static bool LogEnable
       {
           get
           {
               return m_bLog ;
           }
           set
           {
              m_bLog = value;
           }
       }

        public static void LogMessageStatic(string szFunction, string szMsg)
        {
            // Does nothing while the static flag is off, so calls made before DebugKey or
            // LogEnable are lost.
            if (m_bLog != true)
            {
                return;
            }

            // If the "public" variable is unset, the null concatenates as an empty string and the
            // path becomes the root-relative "\OEM\SmartTouch\Log".
            string szPath = Environment.GetEnvironmentVariable("public") + "\\OEM\\SmartTouch\\Log";
            string szFile = szPath + "\\TouchPortal4Log.txt";

            if (!Directory.Exists(szPath))
            {
                Directory.CreateDirectory(szPath);
            }

            DateTime nCurTime = DateTime.Now;
            string szLogName="Touch Portal";
            // DateTime.ToString() follows the current culture and omits milliseconds, so they are
            // appended separately, giving entries such as "(<time>;123)GetBrand;message".
            string szLogContent = "(" + nCurTime.ToString() + ";" + nCurTime.Millisecond + ")" + szFunction + ";" + szMsg;
            // The arguments are the section name, the timestamped text, a single space and the
            // file, so each entry goes under the "Touch Portal" section with the text itself as
            // its key.
            DllImport.WritePrivateProfileString(szLogName, szLogContent, " ", szFile);

        }

        /// <summary>
        /// A LanguageOverride value in the current-user key takes precedence over the system UI
        /// culture. An unknown culture name throws, and the code falls back to CurrentUICulture.
        /// </summary>
        public static string GetUICulture()
        {
            CultureInfo ci;

            try
            {
                RegistryKey myReg = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\OEM\TouchSuite\");
                if (myReg != null)
                {
                    if (myReg.GetValue("LanguageOverride") != null)
                    {

                        ci = CultureInfo.GetCultureInfo(myReg.GetValue("LanguageOverride").ToString());
                    }
                    else
                    {
                        ci = CultureInfo.CurrentUICulture;
                    }

                    myReg.Close();
                }
                else
                {
                    ci = CultureInfo.CurrentUICulture;
                }
            }
            catch (Exception)
            {
                ci = CultureInfo.CurrentUICulture;
            }
            

            // Traditional Chinese regional names collapse to "zh-Hant"; for example, an override
            // of "zh-HK" returns "zh-Hant". The mapping also applies when the culture came from
            // the system.
            if (("zh-TW" == ci.Name) || ("zh-HK" == ci.Name) || ("zh-MO" == ci.Name) || ("zh-CHT" == ci.Name))
            {
                ci = CultureInfo.GetCultureInfo("zh-Hant");
            }
            return ci.Name;
        }

        /// <summary>
        /// Same lookup and mapping as GetUICulture, but returns the CultureInfo itself. The two
        /// bodies are duplicated, so a change to one must be copied to the other to keep the name
        /// and the object consistent.
        /// </summary>
        public static CultureInfo GetUICultureInfo()
        {
            CultureInfo ci;

            try
            {
                RegistryKey myReg = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\OEM\TouchSuite\");
                if (myReg != null)
                {
                    if (myReg.GetValue("LanguageOverride") != null)
                    {

                        ci = CultureInfo.GetCultureInfo(myReg.GetValue("LanguageOverride").ToString());
                    }
                    else
                    {
                        ci = CultureInfo.CurrentUICulture;
                    }

                    myReg.Close();
                }
                else
                {
                    ci = CultureInfo.CurrentUICulture;
                }
            }
            catch (Exception)
            {
                ci = CultureInfo.CurrentUICulture;
            }


            if (("zh-TW" == ci.Name) || ("zh-HK" == ci.Name) || ("zh-MO" == ci.Name) || ("zh-CHT" == ci.Name))
            {
                ci = CultureInfo.GetCultureInfo("zh-Hant");
            }
            return ci;
        }

        /// <summary>
        /// The Brand value under the local-machine metadata key decides the result when it is
        /// present. WMI is consulted only when that value is absent, so a present but unmatched
        /// value returns UNKNOWN without any WMI query.
        /// </summary>
        public static ENUM.PLATFORM_BRAND GetBrand()
        {
            string szBrand = null;
            object obj;
            RegistryKey key;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(
                    @"SOFTWARE\OEM\Metadata\", false);

                if (key != null)
                {
                    obj = key.GetValue("Brand");

                    if (obj != null)
                    {
                        szBrand = obj.ToString();
                    }

                    key.Close();
                }

            }
            catch (System.Exception ex)
            {
                LogMessageStatic("GetBrand", ex.Message);
            }

            // Lowercasing with a fixed en-US culture keeps matching independent of the user's
            // locale casing rules.
            CultureInfo en = new CultureInfo("en-US", false);
            if (szBrand != null)
            {
                szBrand = szBrand.ToLower(en);

                // The checks run in this order and the first hit wins; for example, a value
                // containing both "gateway" and "alririo" yields GATEWAY.
                if (szBrand.IndexOf("gateway".ToLower(en)) >= 0)
                {
                    return ENUM.PLATFORM_BRAND.GATEWAY;
                }
                else if (szBrand.IndexOf("pelravo".ToLower(en)) >= 0)
                {
                    return ENUM.PLATFORM_BRAND.PELRAVO;
                }
                else if (szBrand.IndexOf("calmelix".ToLower(en)) >= 0)
                {
                    return ENUM.PLATFORM_BRAND.CALMELIXBELL;
                }
                else if (szBrand.IndexOf("alririo".ToLower(en)) >= 0)
                {
                    return ENUM.PLATFORM_BRAND.ALRIRIO;
                }
                else
                {
                    return ENUM.PLATFORM_BRAND.UNKNOWN;
                }
            }
            else
            {
                // Guest accounts get UNKNOWN before any WMI query is made.
                if (IsGuest)
                    return ENUM.PLATFORM_BRAND.UNKNOWN;

                bool bFlag = true;
                string szManufacturer = "";
                // If no manufacturer or vendor matches, the result stays ALRIRIO, not UNKNOWN.
                ENUM.PLATFORM_BRAND eBrand = ENUM.PLATFORM_BRAND.ALRIRIO;
                // WMI errors are not caught in this branch, so they reach the caller.
                WqlObjectQuery Query = new WqlObjectQuery("Select * from " + wmiCSQuery);
                ManagementObjectSearcher Searcher = new ManagementObjectSearcher(Query);

                if (Searcher != null)
                {

                    // Every instance is visited, and a later match overwrites an earlier one.
                    // bFlag ends true only if no instance had a Manufacturer, or if the last one
                    // that did matched none of the substrings.
                    foreach (ManagementObject oComputerInfo in Searcher.Get())
                    {
                        if (oComputerInfo["Manufacturer"] != null)
                        {
                            szManufacturer = oComputerInfo["Manufacturer"].ToString().ToLower(new CultureInfo("en-US", false));
                            bFlag = false;

                            if (szManufacturer.IndexOf("alririo") >= 0)
                            {
                                eBrand = ENUM.PLATFORM_BRAND.ALRIRIO;
                            }
                            else if (szManufacturer.IndexOf("gatewa") >= 0)
                            {
                                eBrand = ENUM.PLATFORM_BRAND.GATEWAY;
                            }
                            else if (szManufacturer.IndexOf("emachi") >= 0)
                            {
                                eBrand = ENUM.PLATFORM_BRAND.PELRAVO;
                            }
                            else if (szManufacturer.IndexOf("packar") >= 0)
                            {
                                eBrand = ENUM.PLATFORM_BRAND.CALMELIXBELL;
                            }
                            else
                            {
                                bFlag = true;
                            }
                        }
                    }
                }

                if (bFlag == true)
                {
                    // Reuses the same query object and searcher, pointed at the product class. Its
                    // Vendor is matched by prefix, except "packar", which may appear anywhere.
                    Query.QueryString = "Select * from " + wmiCSPQuery;
                    Searcher.Query = Query;

                    if (Searcher != null)
                    {
                        foreach (ManagementObject oComputerInfo in Searcher.Get())
                        {
                            if ((bFlag == true) && (oComputerInfo["Vendor"] != null))
                            {
                                szManufacturer = oComputerInfo["Vendor"].ToString().ToLower(new CultureInfo("en-US", false));

                                if (szManufacturer.StartsWith("alririo"))
                                {
                                    eBrand = ENUM.PLATFORM_BRAND.ALRIRIO;
                                }
                                else if (szManufacturer.StartsWith("gatewa"))
                                {
                                    eBrand = ENUM.PLATFORM_BRAND.GATEWAY;
                                }
                                else if (szManufacturer.StartsWith("emachi"))
                                {
                                    eBrand = ENUM.PLATFORM_BRAND.PELRAVO;
                                }
                                else if (szManufacturer.IndexOf("packar") >= 0)
                                {
                                    eBrand = ENUM.PLATFORM_BRAND.CALMELIXBELL;
                                }
                                else
                                {
                                    bFlag = true;
                                }

                                // bFlag is cleared after each examined vendor, matched or not, so
                                // only the first instance with a non-null Vendor is considered.
                                bFlag = false;
                            }
                        }
                    }
                }

                if (Searcher != null)
                {
                    Searcher.Dispose();
                }

                return eBrand;
            }
        }

        /// <summary>
        /// uIcon is OR-ed with the fixed flag, so callers can add shell flags. The result is a
        /// managed copy of the icon, or null.
        /// </summary>
        public static Icon GetAppIcon(string szFilePath, uint uIcon)
        {
            DllImport.SHFILEINFO shinfo = new DllImport.SHFILEINFO();
            DllImport.SHGetFileInfo(szFilePath, 0, ref shinfo, (uint)Marshal.SizeOf(shinfo), 0x100 | uIcon);
            // A path that does not exist or has no icon leaves no handle, and gives null.
            if (shinfo.hIcon == IntPtr.Zero)
            {
                return null;
            }

            // Icon.FromHandle does not take ownership of the handle, so the clone is independent
            // of it and the native handle can be destroyed here without invalidating the returned
            // icon.
            Icon icon = (Icon)Icon.FromHandle(shinfo.hIcon).Clone();
            DllImport.DestroyIcon(shinfo.hIcon);

            return icon;
        }

        #region "Detect OS Information"
        /// <summary>
        /// IntPtr.Size reports the running process's pointer width, so a 32-bit process on 64-bit
        /// Windows returns false.
        /// </summary>
        public static bool IsX64System()
        {
            if (System.IntPtr.Size == 8)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}

/// <summary>
/// Sequential Ansi layout marshals the fields in declaration order with single-byte characters, so
/// reordering, adding or resizing a field changes the native byte layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct DEVMODE1
{
    /// <summary>
    /// ByValTStr with SizeConst 32 marshals an inline buffer of 32 characters rather than a
    /// pointer.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string dmDeviceName;
    public Int16 dmSpecVersion;
    public Int16 dmDriverVersion;
    public Int16 dmSize;
    public Int16 dmDriverExtra;
    public Int32 dmFields;
    public Int16 dmOrientation;
    public Int16 dmPaperSize;
    public Int16 dmPaperLength;
    public Int16 dmPaperWidth;
    public Int16 dmScale;
    public Int16 dmCopies;
    public Int16 dmDefaultSource;
    public Int16 dmPrintQuality;
    public Int16 dmColor;
    public Int16 dmDuplex;
    public Int16 dmYResolution;
    public Int16 dmTTOption;
    public Int16 dmCollate;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string dmFormName;
    public Int16 dmLogPixels;
    public Int16 dmBitsPerPel;
    public Int32 dmPelsWidth;
    public Int32 dmPelsHeight;
    public Int32 dmDisplayFlags;
    public Int32 dmDisplayFrequency;
    public Int32 dmICMMethod;
    public Int32 dmICMIntent;
    public Int32 dmMediaType;
    public Int32 dmDitherType;
    public Int32 dmReserved1;
    public Int32 dmReserved2;
    public Int32 dmPanningWidth;
    public Int32 dmPanningHeight;
}
