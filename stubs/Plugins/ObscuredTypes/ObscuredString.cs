// A stand-in for the CodeStage Anti-Cheat Toolkit: a string kept in memory under an XOR key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Only the XOR-hidden characters are kept: unlike the toolkit's class, there is no fake copy,
    /// so its cheating detector would never fire for this string.
    /// </summary>
    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        static string cryptoKey = "4441";

        string currentCryptoKey;
        char[] hiddenValue;

        ObscuredString(string value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = Encrypt(value, currentCryptoKey);
        }

        public static void SetNewCryptoKey(string newKey)
        {
            cryptoKey = newKey;
        }

        static char[] Encrypt(string value, string key)
        {
            char[] result = value.ToCharArray();
            if (string.IsNullOrEmpty(key)) return result;
            for (int i = 0; i < result.Length; i++) result[i] = (char)(result[i] ^ key[i % key.Length]);
            return result;
        }

        public string GetDecrypted()
        {
            return new string(Encrypt(new string(hiddenValue), currentCryptoKey));
        }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value == null ? null : value.GetDecrypted(); }

        public override string ToString() { return GetDecrypted(); }
        public override bool Equals(object obj) { return Equals(obj as ObscuredString); }
        public bool Equals(ObscuredString obj) { return !ReferenceEquals(obj, null) && GetDecrypted() == obj.GetDecrypted(); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
    }
}
