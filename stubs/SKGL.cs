// Stand-in for SKGL (a serial-key library, not served), behind MyFunctions.IsRegistriert and
// ExecuteRegistrierung. A key carries its creation date, its days of validity and its features, and is
// signed with the secret phrase (HMAC-SHA256); Validate accepts only keys signed with the same phrase.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace SKGL
{
    public class SerialKeyConfiguration
    {
        public bool[] Features { get; set; } = new bool[8];
    }

    internal static class SerialKey
    {
        public static string Sign(string payload, string secretPhase)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secretPhase ?? "")))
            {
                var hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(payload));
                return BitConverter.ToString(hash, 0, 8).Replace("-", "");
            }
        }
    }

    public class Generate
    {
        private readonly SerialKeyConfiguration config;

        public Generate(SerialKeyConfiguration config)
        {
            this.config = config;
        }

        public string secretPhase { get; set; }

        /// <summary>A key valid for the given number of days from today, with the configuration's features.</summary>
        public string doKey(int timeLeft)
        {
            int bits = 0;
            for (int i = 0; i < config.Features.Length; i++)
                if (config.Features[i]) bits |= 1 << i;
            // The key is this stub's own 30-character text: eight date digits, four day digits,
            // two hex feature digits, then sixteen hex signature digits. It is not the library's
            // dashed key, so keys made by the library are never valid here.
            var payload = DateTime.Today.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + timeLeft.ToString("D4") + bits.ToString("X2");
            return payload + SerialKey.Sign(payload, secretPhase);
        }
    }

    public class Validate
    {
        public Validate(SerialKeyConfiguration config)
        {
        }

        public string Key { get; set; }
        public string secretPhase { get; set; }

        private string Payload => Key != null && Key.Length == 30 ? Key.Substring(0, 14) : null;

        public bool IsValid => Payload != null && string.Equals(SerialKey.Sign(Payload, secretPhase), Key.Substring(14), StringComparison.OrdinalIgnoreCase)
            && DateTime.TryParseExact(Payload.Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);

        public bool[] Features
        {
            get
            {
                var features = new bool[8];
                if (IsValid)
                {
                    int bits = Convert.ToInt32(Payload.Substring(12, 2), 16);
                    for (int i = 0; i < features.Length; i++) features[i] = (bits & (1 << i)) != 0;
                }
                return features;
            }
        }

        public int DaysLeft
        {
            get
            {
                if (!IsValid) return 0;
                var created = DateTime.ParseExact(Payload.Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture);
                var days = created.AddDays(int.Parse(Payload.Substring(8, 4))) - DateTime.Today;
                return Math.Max(0, (int)days.TotalDays);
            }
        }

        public bool IsExpired => !IsValid || DaysLeft == 0;
    }
}
