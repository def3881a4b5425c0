// Stand-in of GostCryptography (third-party library) handing the work on to BouncyCastle: GOST R 34.11-94 hash.
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Digests;

namespace GostCryptography.Gost_R3411
{
    /// <summary>GOST R 34.11-94 hash (CryptoPro parameter set, as BouncyCastle's Gost3411Digest); 32-byte result.</summary>
    public class Gost_R3411_94_HashAlgorithm : HashAlgorithm
    {
        private readonly Gost3411Digest _digest = new Gost3411Digest();

        public Gost_R3411_94_HashAlgorithm()
        {
            HashSizeValue = 256;
        }

        public override void Initialize()
        {
            _digest.Reset();
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            _digest.BlockUpdate(array, ibStart, cbSize);
        }

        protected override byte[] HashFinal()
        {
            var result = new byte[_digest.GetDigestSize()];
            _digest.DoFinal(result, 0);
            return result;
        }
    }
}
