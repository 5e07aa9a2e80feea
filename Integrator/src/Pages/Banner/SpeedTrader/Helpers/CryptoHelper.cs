/*
 * Lists selectable symmetric ciphers and declares a byte-array interface for encrypting and
 * decrypting data.
 */
using System;
using System.Security.Cryptography;
using pelranix;


namespace Pages.Banner.SpeedTrader.Helpers
{
    public enum CryptoAlgo { DES, RC2, Rijndael, TripleDES }


    public interface ICryptoAlgorithm
    { 
        Byte[] Encrypt(Byte[] data);
        Byte[] Decrypt(Byte[] data);
    }
}
