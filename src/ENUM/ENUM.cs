/*
 * Declares the enumerations shared across the program and holds no logic. Several carry explicit
 * numbers that match Windows values (window messages, show-window codes, token information
 * classes) and are compared with or passed to native calls, so their numbers matter more than
 * their names. The rest are app-level states and choices, where only distinctness counts.
 */
using System.Security.Principal;
using Microsoft.Win32;
using System.Management;

namespace BrisaZo.ENUM
{
    public enum BURN_FUNC_ENUM
    {
        UNKNOWN = 0,
        FACTORY = 1,
        USERBACKUP = 2,
        APPLICATION = 3,
        LAUNCH_FACTORY = 4,
        LAUNCH_USERBACKUP = 5,
        CURRENT_SYSTEM = 6
    }

    public enum PLATFORM_BRAND
    {
        UNKNOWN = 0,
        ALRIRIO = 1,
        GATEWAY = 2,
        PELRAVO = 3,
        CALMELIXBELL = 4,
    }
    
    /// <summary>
    /// Values are grouped by tens (0–2, 10–11, 20, 30) rather than numbered in sequence, so casting
    /// a stored integer back gives a named state only for these exact numbers.
    /// </summary>
    public enum STATE
    {
        BACKUP = 0,
        SELECT_ODD = 1,
        BURNING = 2,
        RESTORE = 10,
        CHECK_PW = 11,
        SETTINGS = 20,
        TEST = 30
    }

    public enum TOUCH_SUITE_MSG
    {
        /// <summary>
        /// The first five are standard Windows message numbers. The custom ones start at WM_USER
        /// (1024) so they cannot collide with system messages, and sender and receiver must agree
        /// on each number.
        /// </summary>
        WM_COPYDATA = 0x4A,
        WM_CLOSE = 0x10,
        WM_DEVICECHANGE = 0x0219,
        WM_SYSCOMMAND = 0x0112,
        WM_DESTROY = 0x0002,

        WM_USER = 1024,
        WM_ADDSNSBAR = 1025,
        WM_EDITSNSBAR = 1026,
        WM_ADDSHARINGBAR = 1027,
        WM_EDITSHARINGBAR = 1028,
        WM_REFRESHPERSONALBAR = 1029,
        WM_REFRESHBARS = 1030,
        WM_CANCELREFRESHBARS = 1031,
        WM_SETTINGCOMPLETE = 1032,
        WM_REFRESHUID = 1033,
            
        WM_DISABLECOVERMODE    = 1034,            
        WM_DELETEIMAGE = 1039,
        WM_LOCATIONMESSAGE = 1040,
        WM_SETAUTOLAUNCH = 1537
    }

    /// <summary>
    /// The numbers skip 3 and 4, so casting 3 or 4 to this type yields an unnamed value.
    /// </summary>
    public enum ODD_ABILITY
    {
        MA_READ_ONLY = 0,
        MA_CD_WRITE = 1,
        MA_DVD_WRITE = 2,
        MA_BD_WRITE = 5
    }
	
	public enum MS_APP_ID
    {
        MCE = 11,
        MSPAINT = 12,
        MSPHOTOVIEWER = 13,
        COLLAGE = 14,
        LAGOON = 15,
        GLOBE = 16,
        BLACKBORAD = 17,
        GARDEN_POND = 18,
        REBOUND = 19,
        PHOTOSHARING = 20,
        POWERCINEMA = 21,
        CAM = 22,
        IE = 23,
        NONE = 24
    }

    /// <summary>
    /// Only TokenUser is numbered explicitly and each later member is one more than the previous,
    /// so TokenGroup is 2 and TokenOrigin is 17; inserting or reordering a member shifts every
    /// later value.
    /// </summary>
    public enum TOKEN_INFORMATION_CLASS
    {
        TokenUser = 1,
        TokenGroup,
        TokenPrivileges,
        TokenOwner,
        TokenPrimaryGroup,
        TokenDefaultDacl,

        TokenSource,
        TokenType,
        TokenImpersonationLevel,
        TokenStatistics,
        TokenRestrictedSids,
        TokenSessionId,
        TokenGroupsAndPrivileges,
        TokenSessionReference,
        TokenSandBoxInert,
        TokenAuditPolicy,
        TokenOrigin
    }

    public enum TOKEN_TYPE
    {
        TokenPrimary = 1,
        TokenImpersonation
    }

    /// <summary>
    /// USER is implicitly 2. Functions.WriteReg and ReadReg test only for LM, so any other value,
    /// including 0, selects the current-user hive.
    /// </summary>
    public enum REG_TYPE
    {
        LM=1,
        USER
    }

    public enum SHOW_WINDOWS_TYPE
    {
        SW_HIDE = 0,
        SW_NORMAL = 1,
        SW_SHOWMINIMIZED = 2,
        SW_MAXIMIZE = 3,
        SW_SHOWNOACTIVATE = 4,
        SW_SHOW = 5,
        SW_MINIMIZE = 6,
        SW_SHOWMINNOACTIVE = 7,
        SW_SHOWNA = 8,
        SW_RESTORE = 9,
        SW_SHOWDEFAULT = 10,
        SW_FORCEMINIMIZE = 11
    }

    public enum MESSAGEBOX_ICON
    {
        Normal = 0,
        Error,
        Warning,
        Information,
        Help
    }

    public enum MESSAGEBOX_BUTTON
    {
        OK = 0,
        OK_Cancel,
        Yes_No        
    }

    public enum MESSAGEBOX_SIZE
    {
        M = 1,
        L,
        XL
    }

    public enum MESSAGE_DIALOG_RESULT
    {
        OK = 0,
        Cancel = 1,
        Yes = 2,
        No = 3,
    }   

    public enum GADGET_ID
    {
        PORTAL = 0,
        MUSIC,
        PHOTO,
        SNS,
        INFO,
        MEMO,
        GAMEBOX
    }
}
