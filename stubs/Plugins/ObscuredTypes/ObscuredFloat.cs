// A stand-in for the CodeStage Anti-Cheat Toolkit: a float kept in memory under an XOR key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// No fake copy sits beside the hidden value, so tampering is never reported here, unlike the
    /// toolkit, whose cheating detector checks one.
    /// </summary>
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        static int cryptoKey = 230887;

        int currentCryptoKey;
        int hiddenValue;

        ObscuredFloat(float value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
        }

        public static void SetNewCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }

        public float GetDecrypted()
        {
            return BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey);
        }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.GetDecrypted(); }

        public override string ToString() { return GetDecrypted().ToString(); }
        public override bool Equals(object obj) { return obj is ObscuredFloat && Equals((ObscuredFloat)obj); }
        public bool Equals(ObscuredFloat obj) { return GetDecrypted().Equals(obj.GetDecrypted()); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
    }
}
