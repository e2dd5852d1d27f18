using System;
using System.Numerics;
using System.Security.Cryptography;

/// <summary>
/// Checks an RSA-PSS signature with SHA-512 (salt as long as the hash, MGF1 with SHA-512) in
/// managed code only, for platforms where RSA.Create is not available. It gives the same answer
/// as RSA.VerifyData with RSASignaturePadding.Pss.
/// </summary>
internal static class ManagedRsaVerifier
{
    private const int HashLength = 64;

    public static bool Verify(RSAParameters key, byte[] data, byte[] signature)
    {
        var modulus = new BigInteger(key.Modulus, isUnsigned: true, isBigEndian: true);
        var exponent = new BigInteger(key.Exponent, isUnsigned: true, isBigEndian: true);
        var modBits = (int)modulus.GetBitLength();
        if (signature.Length != (modBits + 7) / 8)
            return false;

        var s = new BigInteger(signature, isUnsigned: true, isBigEndian: true);
        if (s >= modulus)
            return false;

        // The encoded message holds modBits - 1 bits, left-padded with zero bytes.
        var emBits = modBits - 1;
        var emLength = (emBits + 7) / 8;
        var m = BigInteger.ModPow(s, exponent, modulus).ToByteArray(isUnsigned: true, isBigEndian: true);
        if (m.Length > emLength || emLength < 2 * HashLength + 2)
            return false;
        var em = new byte[emLength];
        m.CopyTo(em, emLength - m.Length);

        if (em[^1] != 0xBC)
            return false;

        var dbLength = emLength - HashLength - 1;
        var h = em.AsSpan(dbLength, HashLength);
        var topMask = (byte)(0xFF >> (8 * emLength - emBits));
        if ((em[0] & ~topMask) != 0)
            return false;

        var db = Mgf1(h, dbLength);
        for (var i = 0; i < dbLength; i++)
            db[i] ^= em[i];
        db[0] &= topMask;

        // The data block is zero padding, one 0x01 byte, then the salt.
        var saltStart = dbLength - HashLength;
        for (var i = 0; i < saltStart - 1; i++)
        {
            if (db[i] != 0)
                return false;
        }
        if (db[saltStart - 1] != 0x01)
            return false;

        var mPrime = new byte[8 + 2 * HashLength];
        SHA512.HashData(data).CopyTo(mPrime, 8);
        db.AsSpan(saltStart).CopyTo(mPrime.AsSpan(8 + HashLength));
        return SHA512.HashData(mPrime).AsSpan().SequenceEqual(h);
    }

    private static byte[] Mgf1(ReadOnlySpan<byte> seed, int length)
    {
        var mask = new byte[length];
        var block = new byte[seed.Length + 4];
        seed.CopyTo(block);
        for (int counter = 0, offset = 0; offset < length; counter++, offset += HashLength)
        {
            block[^4] = (byte)(counter >> 24);
            block[^3] = (byte)(counter >> 16);
            block[^2] = (byte)(counter >> 8);
            block[^1] = (byte)counter;
            var digest = SHA512.HashData(block);
            digest.AsSpan(0, Math.Min(HashLength, length - offset)).CopyTo(mask.AsSpan(offset));
        }
        return mask;
    }
}
