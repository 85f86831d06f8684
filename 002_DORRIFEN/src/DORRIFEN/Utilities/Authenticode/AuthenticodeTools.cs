/*
 * Checks a file's Authenticode signature by handing WinVerifyTrust a file-info structure that has
 * been copied to unmanaged memory. When a subject is asked for, it then compares the subject of
 * the signer certificate read from the same file. Off Windows, or for a null or empty name, the
 * answer is false and no native call is made. EconSignatureCheck runs the same check on the
 * running executable against the subject CertificateTools supplies.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using Jalvetia.Econ.Core.Utilities;

namespace DORRIFEN.Utilities.Authenticode
{
    /// <summary>
    /// Authenticode checks through WinVerifyTrust. Where that can't run (not Windows) nothing
    /// counts as trusted.
    /// </summary>
    public static class AuthenticodeTools
    {
        private static readonly Guid GenericVerifyV2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        /// <summary>
        /// True when the file carries a valid Authenticode signature (with the revocation of the
        /// whole chain checked when asked) and, when a subject is given, the signer is that subject.
        /// </summary>
        public static bool IsTrusted(string fileName, bool checkRevocation = false, string expectedSubject = null)
        {
            if (!OperatingSystem.IsWindows() || string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            var fileInfo = new WinTrustFileInfo { StructSize = (uint)Marshal.SizeOf<WinTrustFileInfo>(), FilePath = fileName };
            // The unmanaged copy is disposed at the end of this block, so the FileInfo pointer
            // given to WinVerifyTrust is only valid inside it; the call must stay within the
            // block.
            using (var filePointer = new UnmanagedPointer(Marshal.AllocHGlobal(Marshal.SizeOf<WinTrustFileInfo>()), AllocMethod.HGlobal))
            {
                // fDeleteOld is false because the block is newly allocated and holds no earlier
                // structure to release.
                Marshal.StructureToPtr(fileInfo, filePointer, false);
                var data = new WinTrustData
                {
                    StructSize = (uint)Marshal.SizeOf<WinTrustData>(),
                    UiChoice = UiChoice.NoUI,
                    RevocationChecks = checkRevocation ? RevocationCheckFlags.WholeChain : RevocationCheckFlags.None,
                    UnionChoice = UnionChoice.File,
                    FileInfo = filePointer,
                    StateAction = StateAction.Ignore,
                    UiContext = UiContext.Execute
                };
                // Copied to a local because WinVerifyTrust takes the action GUID by ref, and a
                // static readonly field can't be passed that way.
                var action = GenericVerifyV2;
                // Every nonzero result counts as failure, whatever its cause; the result code
                // itself is not kept or logged.
                if (WinVerifyTrust(IntPtr.Zero, ref action, ref data) != 0)
                {
                    return false;
                }
            }

            // With no subject to match, a passing signature alone decides the result.
            if (expectedSubject == null)
            {
                return true;
            }

            try
            {
                // The subject is compared by exact string equality, so a name with the same parts
                // in a different order or format gives false.
                using (var signer = new X509Certificate2(X509Certificate.CreateFromSignedFile(fileName)))
                {
                    return signer.Subject == expectedSubject;
                }
            }
            catch (Exception)
            {
                // Any failure to read or build the signer certificate gives false instead of an
                // exception.
                return false;
            }
        }

        /// <summary>
        /// True when this program's own executable is signed by its maker.
        /// </summary>
        public static bool EconSignatureCheck(bool checkRevocation)
        {
            return IsTrusted(Environment.ProcessPath, checkRevocation, CertificateTools.ExpectedCertificateSubject);
        }

        /// <summary>
        /// Field order and types must match the native file-info layout exactly; StructSize is set
        /// from this struct's marshalled size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WinTrustFileInfo
        {
            public uint StructSize;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string FilePath;
            public IntPtr FileHandle;
            public IntPtr KnownSubject;
        }

        /// <summary>
        /// Sequential layout mirrors the native trust-data structure; adding, removing or
        /// reordering fields would shift every later field the native side reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct WinTrustData
        {
            public uint StructSize;
            public IntPtr PolicyCallbackData;
            public IntPtr SipClientData;
            public UiChoice UiChoice;
            public RevocationCheckFlags RevocationChecks;
            public UnionChoice UnionChoice;
            public IntPtr FileInfo;
            public StateAction StateAction;
            public IntPtr StateData;
            public IntPtr UrlReference;
            public uint ProvFlags;
            public UiContext UiContext;
            public IntPtr SignatureSettings;
        }

        [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust(IntPtr hwnd, ref Guid action, ref WinTrustData data);
    }
}
