// Stand-in for the maker's IXVOTIA.Common library (the small static helpers of
// IXVOTIA.Common.Utility: strings, time, hashing, random names, network, hex), which it replaces.
// It hands the work on to plain .NET: System.String, Stopwatch, DateTime, RandomNumberGenerator,
// NetworkInterface, and CRC tables computed here.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

namespace IXVOTIA.Common.Utility
{
    /// <summary>String helpers.</summary>
    public static class StringUtility
    {
        /// <summary>
        /// Splits text into lines at "\r\n", "\n" and "\r". A break at the very end starts no extra
        /// line. Empty lines are dropped only when removeEmptyEntries is true.
        /// </summary>
        public static string[] SplitLine(string text, bool removeEmptyEntries)
        {
            if (string.IsNullOrEmpty(text))
                return new string[0];
            var lines = text.Split(new[] { "\r\n", "\n", "\r" },
                removeEmptyEntries ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
            bool endsWithBreak = text.EndsWith("\n", StringComparison.Ordinal) || text.EndsWith("\r", StringComparison.Ordinal);
            return !removeEmptyEntries && endsWithBreak ? lines.Take(lines.Length - 1).ToArray() : lines;
        }

        /// <summary>string.IsNullOrEmpty, callable on the value.</summary>
        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);
    }

    /// <summary>Facts about the running platform.</summary>
    public static class Win32Helper
    {
        private static readonly bool mono = Type.GetType("Mono.Runtime") != null;

        /// <summary>
        /// True only on the Mono runtime (never on .NET Core or .NET 5 and later).
        /// </summary>
        public static bool IsRunningOnMono => mono;
    }

    /// <summary>Timing of debug messages.</summary>
    public static class StopWatchUtility
    {
        /// <summary>A started Stopwatch.</summary>
        public static Stopwatch BeginStopwatch() => Stopwatch.StartNew();

        /// <summary>The elapsed time as "[hh:mm:ss.fff]"; empty for a null stopwatch.</summary>
        public static string GetTimeSpanString(Stopwatch stopwatch)
        {
            if (stopwatch == null)
                return string.Empty;
            return "[" + stopwatch.Elapsed.ToString(@"hh\:mm\:ss\.fff", CultureInfo.InvariantCulture) + "]";
        }
    }

    /// <summary>
    /// File checksums as upper-case hex: CRC-32 (IEEE 802.3, as zip uses) and CRC-64 (ECMA-182).
    /// </summary>
    public static class HashAlgorithmUtility
    {
        private static readonly uint[] crc32Table = Enumerable.Range(0, 256).Select(n =>
        {
            uint c = (uint)n;
            for (int k = 0; k < 8; k++)
                c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            return c;
        }).ToArray();

        private static readonly ulong[] crc64Table = Enumerable.Range(0, 256).Select(n =>
        {
            ulong c = (ulong)n << 56;
            for (int k = 0; k < 8; k++)
                c = (c & 0x8000000000000000UL) != 0 ? (c << 1) ^ 0x42F0E1EBA9EA3693UL : c << 1;
            return c;
        }).ToArray();

        /// <summary>The CRC-32 of the file, 8 hex digits.</summary>
        public static string GetFileCRC32Hash(string path)
        {
            uint crc = 0xFFFFFFFFu;
            ReadAll(path, (buffer, count) =>
            {
                for (int i = 0; i < count; i++)
                    crc = crc32Table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
            });
            return (crc ^ 0xFFFFFFFFu).ToString("X8", CultureInfo.InvariantCulture);
        }

        /// <summary>The CRC-64/ECMA-182 of the file, 16 hex digits.</summary>
        public static string GetFileCRC64Hash(string path)
        {
            ulong crc = 0;
            ReadAll(path, (buffer, count) =>
            {
                for (int i = 0; i < count; i++)
                    crc = crc64Table[((crc >> 56) ^ buffer[i]) & 0xFF] ^ (crc << 8);
            });
            return crc.ToString("X16", CultureInfo.InvariantCulture);
        }

        private static void ReadAll(string path, Action<byte[], int> block)
        {
            var buffer = new byte[81920];
            using (var stream = File.OpenRead(path))
            {
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    block(buffer, read);
            }
        }
    }

    /// <summary>Date helpers. A DateTime of unspecified kind is read as UTC.</summary>
    public static class DateTimeUtility
    {
        /// <summary>The time in the local zone, as "yyyy-MM-dd HH:mm:ss +hh:mm".</summary>
        public static string GetLocalUtcTime(DateTime utc)
        {
            return new DateTimeOffset(ToUtc(utc)).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss zzz", CultureInfo.InvariantCulture);
        }

        /// <summary>Less than, equal to or greater than 0 as first is before, at or after second.</summary>
        public static int CompareDateTime(DateTime first, DateTime second) => ToUtc(first).CompareTo(ToUtc(second));

        private static DateTime ToUtc(DateTime value) =>
            value.Kind == DateTimeKind.Local ? value.ToUniversalTime()
            : value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(value, DateTimeKind.Utc) : value;
    }

    /// <summary>Random names.</summary>
    public static class RandomUtility
    {
        /// <summary>A random string of lower-case letters and digits, safe in a file name.</summary>
        public static string GetRandomString(int length)
        {
            return RandomNumberGenerator.GetString("abcdefghijklmnopqrstuvwxyz0123456789", length);
        }
    }

    /// <summary>Network state.</summary>
    public static class NetworkUtility
    {
        /// <summary>
        /// True when any network interface is up, loopback included, because repositories may be
        /// served from this machine. True as well when the interfaces cannot be read.
        /// </summary>
        public static bool IsNetworkAvailable()
        {
            try
            {
                return NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
                    || n.NetworkInterfaceType == NetworkInterfaceType.Loopback);
            }
            catch (NetworkInformationException)
            {
                return true;
            }
            catch (PlatformNotSupportedException)
            {
                return true;
            }
        }
    }

    /// <summary>Number formatting.</summary>
    public static class FormatTransformUtility
    {
        /// <summary>
        /// The byte in hex, padded to digits, upper case unless lowerCase; with "0x" before it when
        /// prefix, and "h" after it when suffix. (byte)':' with 2 digits and no flags gives "3A".
        /// </summary>
        public static string ConvertByteToHex(byte value, int digits, bool lowerCase, bool prefix, bool suffix)
        {
            string hex = value.ToString((lowerCase ? "x" : "X") + Math.Max(digits, 1), CultureInfo.InvariantCulture);
            return (prefix ? "0x" : string.Empty) + hex + (suffix ? "h" : string.Empty);
        }
    }
}
