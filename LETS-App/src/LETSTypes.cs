using System;
using System.Runtime.InteropServices;


namespace LETSApp
{
    /// <summary>
    /// Represents the license information
    /// </summary>
    public struct SLicenseInfo
    {
        /// <summary>
        /// Represents the LETS version which this application has been built
        /// </summary>
        public int mLETS;

        /// <summary>
        /// Represents the LETS version internal id which this application has been built
        /// </summary>
        public int mLETS_ID;

        /// <summary>
        /// Represents the license name containing the pc owner of the license file
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] mLicenseName;

        /// <summary>
        /// Represents the account name on which this application has been launched
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] mAccountName;
    };


    /// <summary>
    /// The structure embedding information about a LETS notification message
    /// </summary>
    public struct SLETS_Notification
    {
        /// <summary>
        /// Represents the notification number
        /// </summary>
        public int mNo;

        /// <summary>
        /// Represents the notification level a number showing the priority of the notification
        /// </summary>
        public int mLevel;

        /// <summary>
        /// Represents the year of the notification
        /// </summary>
        public int mYear;

        /// <summary>
        /// Represents the month of the notification
        /// </summary>
        public int mMonth;

        /// <summary>
        /// Represents the day of the notification
        /// </summary>
        public int mDay;

        /// <summary>
        /// Represents the notification content
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] mInfo;

        /// <summary>
        /// Represents the URL pointing to the details of this notification
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string mURL;
    };

    /// <summary>
    /// Represents a URL
    /// </summary>
    struct URL
    {
        /// <summary>
        /// ByValTStr embeds the text inline as a fixed 8192-character buffer, so the struct's
        /// marshalled size does not depend on the string; the marshaller truncates longer text to
        /// fit the buffer including its terminating null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8192)]
        public string url;
    };

    /// <summary>
    /// Represents a LETS URL
    /// </summary>
    struct LetsURL
    {
        /// <summary>
        /// Same inline layout as URL but with a 1024-character buffer, so the two structs are not
        /// interchangeable across the native boundary even though both hold a single string.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string url;
    };

    /// <summary>
    /// Represents an authentication token and its expire interval
    /// </summary>
    public struct TOKEN
    {
        /// <summary>
        /// Represents the token expire interval by message type in seconds
        /// </summary>
        public Int64 mTokenExpireInterval;

        /// <summary>
        /// Represents the token to be used by the gateway
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] m_authToken;
    };




}
