// A stand-in for the CodeStage Anti-Cheat Toolkit: a bool kept in memory under an XOR key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Unlike the toolkit's struct, no fake copy is kept, so a cheating detector has nothing to
    /// compare.
    /// </summary>
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        static byte cryptoKey = 215;

        byte currentCryptoKey;
        int hiddenValue;

        ObscuredBool(bool value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = (value ? 213 : 181) ^ currentCryptoKey;
        }

        public bool GetDecrypted()
        {
            return (hiddenValue ^ currentCryptoKey) == 213;
        }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.GetDecrypted(); }

        public override string ToString() { return GetDecrypted().ToString(); }
        public override bool Equals(object obj) { return obj is ObscuredBool && Equals((ObscuredBool)obj); }
        public bool Equals(ObscuredBool obj) { return GetDecrypted() == obj.GetDecrypted(); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
    }
}
