/*
 * Sends an email through the Windows Simple MAPI library by building native message structures
 * from managed arrays and calling mapi32.dll entry points through P/Invoke. SendMail is the only
 * public entry point. It turns attachment paths and To/Cc addresses into MapiFileDesc and
 * MapiRecipDesc arrays and copies them into unmanaged memory with AllocateArray. It then logs on,
 * calls MAPISendMail with the dialog flag and logs off, and frees the unmanaged blocks with
 * DeleteArray in a finally. Outcomes come back as a bool, a user-cancelled flag and an error
 * string, and exceptions are logged and turned into a false result.
 */
using Microsoft.Extensions.Logging;
using System.Runtime.InteropServices;

namespace PriraTor.Core.Email
{
    /// <summary>
    ///     Provides a class instance for accessing Simple MAPI
    /// <para>http://msdn.microsoft.com/en-us/library/ee159495.aspx</para>
    /// <para>http://msdn.microsoft.com/en-us/library/ee188638.aspx</para>
    /// <para>http://msdn.microsoft.com/en-us/library/ee188643.aspx</para>
    /// </summary>
    public static class SimpleMapiUtil
    {
        /// <summary>
        /// Attachment flags stored in MapiFileDesc.flFlags; ConvertAttachments only ever uses NONE,
        /// so neither OLE bit is set on any attachment.
        /// </summary>
        [Flags]
        private enum MapiAttachmentFlags : uint
        {
            NONE = 0x00000000,
            MAPI_OLE = 0x00000001,
            MAPI_OLE_STATIC = 0x00000002
        }

        /// <summary>
        /// Logon flags for MAPILogon; SendMail passes NONE, so none of these bits, including the
        /// logon and password UI bits, is requested.
        /// </summary>
        [Flags]
        private enum MapiLoginFlags : uint
        {
            NONE = 0x00000000,
            MAPI_FORCE_DOWNLOAD = 0x00001000,
            MAPI_NEW_SESSION = 0x00000002,
            MAPI_LOGON_UI = 0x00000001,
            MAPI_PASSWORD_UI = 0x00020000
        }

        /// <summary>
        /// Recipient classes stored in MapiRecipDesc.ulRecipClass; SendMail only builds MAPI_TO and
        /// MAPI_CC entries.
        /// </summary>
        private enum MapiRecipientTypes : uint
        {
            MAPI_ORIG = 0,
            MAPI_TO = 1,
            MAPI_CC = 2,
            MAPI_BCC = 3
        };

        /// <summary>
        /// Return codes of the native calls. The int base type lets the high-bit values below be
        /// written with unchecked casts. Several names are aliases sharing one value
        /// (MAPI_USER_ABORT and MAPI_E_USER_ABORT are both 1), so Enum.ToString on such a value may
        /// print either name.
        /// </summary>
        private enum MapiResultCodes : int
        {
            MAPI_SUCCESS_SUCCESS = 0,
            MAPI_USER_ABORT = 1,
            MAPI_E_USER_ABORT = MAPI_USER_ABORT,
            MAPI_E_FAILURE = 2,
            MAPI_E_LOGON_FAILURE = 3,
            MAPI_E_LOGIN_FAILURE = MAPI_E_LOGON_FAILURE,
            MAPI_E_DISK_FULL = 4,
            MAPI_E_INSUFFICIENT_MEMORY = 5,
            MAPI_E_ACCESS_DENIED = 6,
            MAPI_E_TOO_MANY_SESSIONS = 8,
            MAPI_E_TOO_MANY_FILES = 9,
            MAPI_E_TOO_MANY_RECIPIENTS = 10,
            MAPI_E_ATTACHMENT_NOT_FOUND = 11,
            MAPI_E_ATTACHMENT_OPEN_FAILURE = 12,
            MAPI_E_ATTACHMENT_WRITE_FAILURE = 13,
            MAPI_E_UNKNOWN_RECIPIENT = 14,
            MAPI_E_BAD_RECIPTYPE = 15,
            MAPI_E_NO_MESSAGES = 16,
            MAPI_E_INVALID_MESSAGE = 17,
            MAPI_E_TEXT_TOO_LARGE = 18,
            MAPI_E_INVALID_SESSION = 19,
            MAPI_E_TYPE_NOT_SUPPORTED = 20,
            MAPI_E_AMBIGUOUS_RECIPIENT = 21,
            MAPI_E_AMBIG_RECIP = MAPI_E_AMBIGUOUS_RECIPIENT,

            // missing constants from SDK
            MAPI_E_MESSAGE_IN_USE = 22,  
            MAPI_E_NETWORK_FAILURE = 23,  
            MAPI_E_INVALID_EDITFIELDS = 24,  
            MAPI_E_INVALID_RECIPS = 25,  
            MAPI_E_NOT_SUPPORTED = 26,
            /// <summary>
            /// Apart from success (0) and MAPI_USER_ABORT (1), SendMail handles every code the same
            /// way, this block included: it reports the enum name and the unsigned number.
            /// </summary>
            MAPI_W_NO_SERVICE = 0x40203,  
            MAPI_W_ERRORS_RETURNED = 0x40380,  
            MAPI_W_POSITION_CHANGED = 0x40481,  
            MAPI_W_APPROX_COUNT = 0x40482,  
            MAPI_W_CANCEL_MESSAGE = 0x40580,  
            MAPI_W_PARTIAL_COMPLETION = 0x40680,  
            /// <summary>
            /// These values exceed int.MaxValue and need unchecked casts; SendMail's (uint) cast
            /// shows them as positive numbers, so 0x80004005 prints as 2147500037.
            /// </summary>
            MAPI_E_INTERFACE_NOT_SUPPORTED = unchecked((int)0x80004002),  
            MAPI_E_CALL_FAILED = unchecked((int)0x80004005),  
            MAPI_E_NO_SUPPORT = unchecked((int)0x80040102),  
            MAPI_E_BAD_CHARWIDTH = unchecked((int)0x80040103),  
            MAPI_E_STRING_TOO_LONG = unchecked((int)0x80040105),  
            MAPI_E_UNKNOWN_FLAGS = unchecked((int)0x80040106),  
            MAPI_E_INVALID_ENTRYID = unchecked((int)0x80040107),  
            MAPI_E_INVALID_OBJECT = unchecked((int)0x80040108),  
            MAPI_E_OBJECT_CHANGED = unchecked((int)0x80040109),  
            MAPI_E_OBJECT_DELETED = unchecked((int)0x8004010A),  
            MAPI_E_BUSY = unchecked((int)0x8004010B),  
            MAPI_E_NOT_ENOUGH_DISK = unchecked((int)0x8004010D),  
            MAPI_E_NOT_ENOUGH_RESOURCES = unchecked((int)0x8004010E),  
            MAPI_E_NOT_FOUND = unchecked((int)0x8004010F),  
            MAPI_E_VERSION = unchecked((int)0x80040110),  
            MAPI_E_LOGON_FAILED = unchecked((int)0x80040111),  
            MAPI_E_SESSION_LIMIT = unchecked((int)0x80040112),  
            MAPI_E_USER_CANCEL = unchecked((int)0x80040113),  
            MAPI_E_UNABLE_TO_ABORT = unchecked((int)0x80040114),  
            MAPI_E_NETWORK_ERROR = unchecked((int)0x80040115),  
            MAPI_E_DISK_ERROR = unchecked((int)0x80040116),  
            MAPI_E_TOO_COMPLEX = unchecked((int)0x80040117),  
            MAPI_E_BAD_COLUMN = unchecked((int)0x80040118),  
            MAPI_E_EXTENDED_ERROR = unchecked((int)0x80040119),  
            MAPI_E_COMPUTED = unchecked((int)0x8004011A),  
            MAPI_E_CORRUPT_DATA = unchecked((int)0x8004011B),  
            MAPI_E_UNCONFIGURED = unchecked((int)0x8004011C),  
            MAPI_E_FAILONEPROVIDER = unchecked((int)0x8004011D),  
            MAPI_E_UNKNOWN_CPID = unchecked((int)0x8004011E),  
            MAPI_E_UNKNOWN_LCID = unchecked((int)0x8004011F),  
            MAPI_E_PASSWORD_CHANGE_REQUIRED = unchecked((int)0x80040120),  
            MAPI_E_PASSWORD_EXPIRED = unchecked((int)0x80040121),  
            MAPI_E_INVALID_WORKSTATION_ACCOUNT = unchecked((int)0x80040122),  
            MAPI_E_INVALID_ACCESS_TIME = unchecked((int)0x80040123),  
            MAPI_E_ACCOUNT_DISABLED = unchecked((int)0x80040124),  
            MAPI_E_END_OF_SESSION = unchecked((int)0x80040200),  
            MAPI_E_UNKNOWN_ENTRYID = unchecked((int)0x80040201),  
            MAPI_E_MISSING_REQUIRED_COLUMN = unchecked((int)0x80040202),  
            MAPI_E_BAD_VALUE = unchecked((int)0x80040301),  
            MAPI_E_INVALID_TYPE = unchecked((int)0x80040302),  
            MAPI_E_TYPE_NO_SUPPORT = unchecked((int)0x80040303),  
            MAPI_E_UNEXPECTED_TYPE = unchecked((int)0x80040304),  
            MAPI_E_TOO_BIG = unchecked((int)0x80040305),  
            MAPI_E_DECLINE_COPY = unchecked((int)0x80040306),  
            MAPI_E_UNEXPECTED_ID = unchecked((int)0x80040307),  
            MAPI_E_UNABLE_TO_COMPLETE = unchecked((int)0x80040400),  
            MAPI_E_TIMEOUT = unchecked((int)0x80040401),  
            MAPI_E_TABLE_EMPTY = unchecked((int)0x80040402),  
            MAPI_E_TABLE_TOO_BIG = unchecked((int)0x80040403),  
            MAPI_E_INVALID_BOOKMARK = unchecked((int)0x80040405),  
            MAPI_E_WAIT = unchecked((int)0x80040500),  
            MAPI_E_CANCEL = unchecked((int)0x80040501),  
            MAPI_E_NOT_ME = unchecked((int)0x80040502),  
            MAPI_E_CORRUPT_STORE = unchecked((int)0x80040600),  
            MAPI_E_NOT_IN_QUEUE = unchecked((int)0x80040601),  
            MAPI_E_NO_SUPPRESS = unchecked((int)0x80040602),  
            MAPI_E_COLLISION = unchecked((int)0x80040604),  
            MAPI_E_NOT_INITIALIZED = unchecked((int)0x80040605),  
            MAPI_E_NON_STANDARD = unchecked((int)0x80040606),  
            MAPI_E_NO_RECIPIENTS = unchecked((int)0x80040607),  
            MAPI_E_SUBMITTED = unchecked((int)0x80040608),  
            MAPI_E_HAS_FOLDERS = unchecked((int)0x80040609),  
            MAPI_E_HAS_MESSAGES = unchecked((int)0x8004060A),  
            MAPI_E_FOLDER_CYCLE = unchecked((int)0x8004060B),  
            MAPI_E_STORE_FULL = unchecked((int)0x8004060C),  
            MAPI_E_AMBIGUOUS_RECIP = unchecked((int)0x80040700),  
            MAPI_E_INVALID_PARAMETER = unchecked((int)0x80070057),  
            MAPI_E_NOT_ENOUGH_MEMORY = unchecked((int)0x8007000E),  
            MAPI_E_NO_ACCESS = unchecked((int)0x80070005)
        }

        /// <summary>
        /// Send flags; SendMail passes only MAPI_DIALOG. MAPI_DIALOG_MODELESS is 0x0C, which
        /// contains the MAPI_DIALOG bit 0x08 plus 0x04, so testing for MAPI_DIALOG alone also
        /// matches the modeless value.
        /// </summary>
        [Flags]
        private enum MapiSendMailFlags : uint
        {
            MAPI_DIALOG = 0x00000008,
            MAPI_DIALOG_MODELESS = 0x0000000C,
            MAPI_LOGON_UI = 0x00000001,
            MAPI_NEW_SESSION = 0x00000002,
            MAPI_FORCE_UNICODE = 0x00040000
        }

        /// <summary>
        /// SendMail sets this to NONE or, when read_receipt is true, to MAPI_RECEIPT_REQUESTED
        /// alone.
        /// </summary>
        [Flags]
        private enum MessageStatusFlags : uint
        {
            NONE = 0x00000000,
            MAPI_UNREAD = 0x00000001,
            MAPI_RECEIPT_REQUESTED = 0x00000002,
            MAPI_SENT = 0x00000004
        }

        /// <summary>
        /// Managed mirror of the native attachment descriptor. Sequential layout copies the fields
        /// one-to-one in declaration order, so their order and types must not change or the native
        /// side reads the wrong fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class MapiFileDesc
        {
            public uint ulReserved;
            public MapiAttachmentFlags flFlags;
            public uint nPosition;

            /// <summary>
            /// Full path the mail client reads the file from; lpszFileName below carries only the
            /// bare file name.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpszPathName;

            // attachment filename
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpszFileName;

            /// <summary>
            /// Always IntPtr.Zero here, so no file type descriptor is passed.
            /// </summary>
            public IntPtr lpFileType;
        }

        /// <summary>
        /// Mirror of the native recipient descriptor, with the same field order rule. ulEIDSize and
        /// lpEntryID stay zero, so the recipient is described only by the name and address strings.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class MapiRecipDesc
        {
            public uint ulReserved;
            public MapiRecipientTypes ulRecipClass;

            [MarshalAs(UnmanagedType.LPStr)]
            public string lpszName;

            [MarshalAs(UnmanagedType.LPStr)]
            public string lpszAddress;
            public uint ulEIDSize;
            public IntPtr lpEntryID;
        }

        /// <summary>
        /// Native message header. As a class it is marshaled as a pointer when passed to
        /// MAPISendMail. Arrays of descriptors cannot be marshaled as fields, so recips and files
        /// are raw pointers that SendMail fills with blocks from AllocateArray, and recipCount and
        /// fileCount must equal the element counts in those blocks.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class MapiMessage
        {
            public uint reserved;

            [MarshalAs(UnmanagedType.LPStr)]
            public string subject;

            [MarshalAs(UnmanagedType.LPStr)]
            public string noteText;

            [MarshalAs(UnmanagedType.LPStr)]
            public string messageType;

            [MarshalAs(UnmanagedType.LPStr)]
            public string dateReceived;

            [MarshalAs(UnmanagedType.LPStr)]
            public string conversationID;
            public MessageStatusFlags flags;
            public IntPtr originator;  //ptr to originator MapiRecipDesc
            public uint recipCount;
            public IntPtr recips;  //ptr to first MapiRecipDesc
            public uint fileCount;
            public IntPtr files;  //ptr to first MapiFileDesc
        }

        /// <summary>
        /// CharSet.Ansi and the LPStr fields make every string cross as ANSI code-page text. On
        /// success lplhSession receives the session handle that SendMail later passes to
        /// MAPISendMail and MAPILogoff.
        /// </summary>
        [DllImport("mapi32.dll", EntryPoint = "MAPILogon", CharSet = CharSet.Ansi)]
        private static extern MapiResultCodes MAPILogon(
            IntPtr ulUIParam,
            string lpszProfileName,
            string lpszPassword,
            MapiLoginFlags flFlags,
            uint ulReserved,
            ref IntPtr lplhSession);

        /// <summary>
        /// Ends a session opened by MAPILogon; SendMail calls it only after a logon that returned
        /// success.
        /// </summary>
        [DllImport("mapi32.dll", EntryPoint = "MAPILogoff", CharSet = CharSet.Ansi)]
        private static extern MapiResultCodes MAPILogoff(
            IntPtr lhSession,
            IntPtr ulUIParam,
            uint flFlags,
            uint ulReserved);

        /// <summary>
        /// The marshaler copies the MapiMessage object itself but not the memory behind its recips
        /// and files pointers, so those blocks must stay allocated until this call returns.
        /// </summary>
        [DllImport("mapi32.dll", EntryPoint = "MAPISendMail", CharSet = CharSet.Ansi)]
        private static extern MapiResultCodes MAPISendMail(
            IntPtr lhSession,
            IntPtr ulUIParam,
            MapiMessage lpMessage,
            MapiSendMailFlags flFlags,
            uint ulReserved);

        /// <summary>
        /// Builds one attachment descriptor per path, in input order. Null or empty input returns
        /// null, which AllocateArray turns into IntPtr.Zero and SendMail into a file count of 0.
        /// </summary>
        private static MapiFileDesc[] ConvertAttachments(string[] attachment_paths, ILogger logger)
        {
            if (attachment_paths == null || !attachment_paths.Any())
            {
                return null;
            }

            try
            {
                var result = new MapiFileDesc[attachment_paths.Length];

                for (int i = 0; i < attachment_paths.Length; ++i)
                {
                    // For "C:\docs\report.pdf" the path field keeps the full string and
                    // lpszFileName gets "report.pdf". nPosition is the all-ones uint value, which
                    // Simple MAPI reads as no position in the body text.
                    var file_desc = new MapiFileDesc
                    {
                        flFlags = MapiAttachmentFlags.NONE,
                        lpFileType = IntPtr.Zero,
                        lpszFileName = Path.GetFileName(attachment_paths[i]),
                        lpszPathName = attachment_paths[i],
                        nPosition = 0xFFFFFFFF,
                        ulReserved = 0
                    };

                    result[i] = file_desc;
                }

                return result;
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown, so SendMail's outer catch logs it a second
                // time and turns it into error_message.
                logger.LogError("{ex}", ex);
                throw;
            }
        }

        /// <summary>
        /// Builds recipient descriptors of one class from plain address strings; SendMail calls it
        /// once for To and once for Cc.
        /// </summary>
        private static MapiRecipDesc[] ConvertRecipients(string[] recipient_addresses, MapiRecipientTypes recipient_type, ILogger logger)
        {
            recipient_addresses = recipient_addresses?.Where(a => !String.IsNullOrWhiteSpace(a)).ToArray();

            if (recipient_addresses == null || !recipient_addresses.Any())
            {
                return null;
            }

            try
            {
                var result = new MapiRecipDesc[recipient_addresses.Length];

                for (int i = 0; i < recipient_addresses.Length; ++i)
                {
                    var recipient_desc = new MapiRecipDesc
                    {
                        lpEntryID = IntPtr.Zero,
                        lpszName = recipient_addresses[i],
                        lpszAddress = "SMTP:" + recipient_addresses[i],
                        ulEIDSize = 0,
                        ulRecipClass = recipient_type,
                        ulReserved = 0
                    };

                    result[i] = recipient_desc;
                }

                return result;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                throw;
            }
        }

        /// <summary>
        /// Copies the descriptors into one contiguous unmanaged block laid out like a native C
        /// array, which is the form the message's recips and files pointers need. Null or empty
        /// input returns IntPtr.Zero and allocates nothing. The caller owns the block and must
        /// release it with DeleteArray, passing the same managed array so the per-element strings
        /// are freed too.
        /// </summary>
        private static IntPtr AllocateArray<T>(T[] array)
        {
            if (array == null || !array.Any())
            {
                return IntPtr.Zero;
            }

            // SizeOf gives the native size of one element, so element i starts i × size bytes past
            // the base; three recipients take one block of 3 × size bytes.
            int size = Marshal.SizeOf(typeof(T));
            int count = array.Length;
            IntPtr pointer = Marshal.AllocHGlobal(size * count);

            IntPtr ptr_temp = pointer;
            for (int i = 0; i < count; ++i)
            {
                // fDeleteOld is false because AllocHGlobal memory is uninitialized, and destroying
                // its supposed old contents would free garbage pointers. StructureToPtr allocates
                // native copies of each LPStr string, and DeleteArray frees them later.
                Marshal.StructureToPtr(array[i], ptr_temp, false);
                ptr_temp = IntPtr.Add(ptr_temp, size);
            }

            return pointer;
        }

        /// <summary>
        /// Undoes AllocateArray. DestroyStructure first frees the native strings each element owns,
        /// and then the block itself is freed; reversing that order would read freed memory. The
        /// walk uses the managed array's length, so it must be the same array given to
        /// AllocateArray; a null array frees only the block.
        /// </summary>
        private static void DeleteArray<T>(IntPtr array_pointer, T[] array)
        {
            if (array_pointer == IntPtr.Zero)
            {
                return;
            }

            int size = Marshal.SizeOf(typeof(T));
            int count = array?.Length ?? 0;

            IntPtr ptr_temp = array_pointer;
            for (int i = 0; i < count; ++i)
            {
                Marshal.DestroyStructure(ptr_temp, typeof(T));
                ptr_temp = IntPtr.Add(ptr_temp, size);
            }

            Marshal.FreeHGlobal(array_pointer);
        }

        /// <summary>
        /// Sends an email
        /// </summary>
        /// <param name="email_to">To Email Addresses</param>
        /// <param name="email_cc">Cc Email Addresses</param>
        /// <param name="email_subject">Subject Line</param>
        /// <param name="email_body">Body for Message</param>
        /// <param name="email_attachments">File Paths to Attachments</param>
        /// <param name="read_receipt">Request Read Receipt
        /// <para>Note: Not all email clients support this feature.</para></param>
        /// <param name="user_cancelled">User Cancelled Flag</param>
        /// <param name="error_message">Error Message (if any)</param>
        /// <returns>True if Email Sent</returns>
        public static bool SendMail(IntPtr parent_window_handle,
                                    string[] email_to,
                                    string[] email_cc,
                                    string email_subject,
                                    string email_body,
                                    string[] email_attachments,
                                    bool read_receipt,
                                    out bool user_cancelled,
                                    out string error_message,
                                    ILogger logger)
        {
            // result stays false unless MAPISendMail returns success. Both out parameters get
            // defaults up front, so they are assigned on every path, including the exception path.
            bool result = false;
            user_cancelled = false;

            error_message = string.Empty;

            try
            {
                MapiFileDesc[] m_attachments = ConvertAttachments(email_attachments, logger);

                MapiRecipDesc[] m_addresses = ConvertRecipients(email_to, MapiRecipientTypes.MAPI_TO, logger);

                MapiRecipDesc[] m_cc = ConvertRecipients(email_cc, MapiRecipientTypes.MAPI_CC, logger);

                // Null results from ConvertRecipients become empty arrays so Concat works. To
                // entries come before Cc entries in the combined list, and with no usable
                // addresses the list is empty, recips stays IntPtr.Zero and recipCount is 0.
                m_addresses = m_addresses ?? Array.Empty<MapiRecipDesc>();

                MapiRecipDesc[] m_recipients = m_addresses.Concat(m_cc ?? Array.Empty<MapiRecipDesc>()).ToArray();

                var message = new MapiMessage();

                message.reserved = 0;
                message.noteText = email_body;
                message.subject = email_subject;
                message.originator = IntPtr.Zero;
                message.flags = MessageStatusFlags.NONE;

                // Only this single status bit is ever set; otherwise the flags stay NONE.
                if (read_receipt)
                {
                    message.flags = MessageStatusFlags.MAPI_RECEIPT_REQUESTED;
                }

                // The blocks are allocated before MAPILogon inside this try, so the finally frees
                // them whether logon fails, sending fails or something throws.
                try
                {
                    message.recips = AllocateArray(m_recipients);
                    // The count is the managed array length, matching exactly the number of
                    // elements AllocateArray wrote into the block.
                    message.recipCount = (uint)(m_recipients?.Length ?? 0);

                    message.files = AllocateArray(m_attachments);
                    message.fileCount = (uint)(m_attachments?.Length ?? 0);

                    // Filled in by MAPILogon through the ref parameter and used only when logon
                    // returns success.
                    IntPtr session = IntPtr.Zero;

                    logger.LogInformation("Executing MAPILogon");

                    // Empty profile name and password with no logon UI flag. parent_window_handle
                    // is passed as the UI parameter.
                    var result_code = MAPILogon(parent_window_handle,
                                                string.Empty,
                                                string.Empty,
                                                MapiLoginFlags.NONE,
                                                0,
                                                ref session);

                    // Three outcomes: success goes on to send, MAPI_USER_ABORT (1) marks a
                    // cancellation, and any other code becomes an error message.
                    if (result_code == MapiResultCodes.MAPI_SUCCESS_SUCCESS)
                    {
                        try
                        {
                            logger.LogInformation("Executing MAPISendMail");

                            // MAPI_DIALOG makes the mail client show its compose window filled
                            // with the message, so the user can still edit or cancel; a cancel
                            // comes back as MAPI_USER_ABORT.
                            result_code = MAPISendMail(session, parent_window_handle, message, MapiSendMailFlags.MAPI_DIALOG, 0);

                            if (result_code == MapiResultCodes.MAPI_SUCCESS_SUCCESS)
                            {
                                logger.LogInformation("MAPISendMail was successful");

                                result = true;
                            }
                            else if (result_code == MapiResultCodes.MAPI_USER_ABORT)
                            {
                                error_message = "User aborted MAPISendMail";
                                logger.LogInformation(error_message);

                                user_cancelled = true;
                                result = false;
                            }
                            else
                            {
                                // For code 2 this reads "MAPISendMail Error: MAPI_E_FAILURE (2)".
                                // A value not in the enum shows its number in both places, since
                                // ToString falls back to the number.
                                error_message = $"MAPISendMail Error: {result_code} ({(uint)result_code})";
                                logger.LogWarning(error_message);

                                result = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            // After logging and rethrowing, the finally below still logs off, and
                            // SendMail's outer catch turns the exception into a false result.
                            logger.LogError("{ex}", ex);
                            throw;
                        }
                        finally
                        {
                            // Runs whenever logon succeeded, whether sending succeeded, failed or
                            // threw, so the session is always closed.
                            logger.LogInformation("Executing MAPILogoff");

                            result_code = MAPILogoff(session, parent_window_handle, 0, 0);
                        }
                    }
                    else if (result_code == MapiResultCodes.MAPI_USER_ABORT)
                    {
                        // A cancelled logon is reported like a cancelled send, with user_cancelled
                        // set, but the message names MAPILogon.
                        error_message = "User aborted MAPILogon";
                        logger.LogInformation(error_message);

                        user_cancelled = true;
                        result = false;
                    }
                    else
                    {
                        // Code 3 has two names in the enum, so this text may show either
                        // MAPI_E_LOGON_FAILURE or MAPI_E_LOGIN_FAILURE, followed by (3).
                        error_message = $"MAPILogon Error: {result_code} ({(uint)result_code})";
                        logger.LogWarning(error_message);

                        result = false;
                    }
                }
                finally
                {
                    // Each block is freed only if it was allocated. This runs after MAPISendMail
                    // has returned, because the native call reads these blocks while it runs.
                    if (message.recips != IntPtr.Zero)
                    {
                        DeleteArray(message.recips, m_recipients);
                    }

                    if (message.files != IntPtr.Zero)
                    {
                        DeleteArray(message.files, m_attachments);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from conversion, allocation or the native calls (for example a
                // missing mapi32.dll) end here. The exception's message becomes error_message and
                // false is returned instead of the exception reaching the caller, while
                // user_cancelled keeps whatever value it had before the throw.
                logger.LogError("{ex}", ex);

                error_message = ex.Message;
                result = false;
            }

            return result;
        }
    }
}
