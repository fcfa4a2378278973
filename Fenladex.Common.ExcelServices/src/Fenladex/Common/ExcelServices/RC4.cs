using System.Security.Cryptography;

namespace Fenladex.Common.ExcelServices
{
    /// <summary>
    /// Base class of the implementations of the RC4 stream cipher.
    /// </summary>
    public abstract class RC4 : SymmetricAlgorithm
    {
        /// <summary>
        /// Initializes a new instance of the RC4 class with a 128 bit key.
        /// </summary>
        protected RC4()
        {
            KeySizeValue = 128;
            LegalKeySizesValue = new[] { new KeySizes(40, 2048, 8) };
        }
    }
}
