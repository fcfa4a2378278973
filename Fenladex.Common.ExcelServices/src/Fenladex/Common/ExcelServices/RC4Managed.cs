using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;
namespace Fenladex.Common.ExcelServices
{
    /// <summary>
    /// Implementation of the RC4 cipher using purely Managed code.
    /// </summary>
    public class RC4Managed : RC4, ICryptoTransform
    {
        private byte[] _key;
        private byte[] _state;

        private byte _x;
        private byte _y;

        private bool disposed;

        /// <summary>
        /// Creates a new instance of the RC4Managed class.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public RC4Managed()
        {
            _state = new byte[256];
        }

        /// <summary>
        /// Finalizes an instance of the RC4Managed class.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        ~RC4Managed()
        {
            Dispose(true);
        }

        /// <summary>
        /// Gets or sets the key for this RC4CryptoProvider.
        /// </summary>
        public override byte[] Key
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return (byte[])_key.Clone();
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                _key = (byte[])value.Clone();
                CreateEncryptorInternal(_key);
            }
        }

        /// <summary>
        /// Creates a symmetric encryptor object for the key that is passed in.
        /// </summary>
        /// <param name="key">
        /// The secret key to use for the cipher.
        /// </param>
        /// <returns>
        /// An encryptor that can perform the encryption.
        /// </returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public ICryptoTransform CreateEncryptor(byte[] key)
        {
            Key = key;
            return this;
        }

        /// <summary>
        /// Creates a symmetric decryptor object for the key that is passed in.
        /// </summary>
        /// <param name="key">
        /// The secret key to use for the cipher.
        /// </param>
        /// <returns>
        /// A decryptor that can perform the decryption.
        /// </returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public ICryptoTransform CreateDecryptor(byte[] key)
        {
            Key = key;
            return CreateEncryptor();
        }

        /// <summary>
        /// Creates a symmetric encryptor object for the <see cref="Key"/> property and the
        /// initialization vector (IV).
        /// </summary>
        /// <param name="key">
        /// The secret key to use for the symmetric algorithm.
        /// </param>
        /// <param name="initializationVector">
        /// The initialization vector to use for the symmetric algorithm.
        /// </param>
        /// <returns>
        /// An encryptor that can perform the cipher.
        /// </returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "0#")]
        [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "1#")]
        public override ICryptoTransform CreateEncryptor(byte[] key, byte[] initializationVector)
        {
            Key = key;
            return this;
        }

        /// <summary>
        /// Creates a symmetric decryptor object for the <see cref="Key"/> property and the
        /// initialization vector (IV).
        /// </summary>
        /// <param name="key">
        /// The secret key to use for the symmetric algorithm.
        /// </param>
        /// <param name="initializationVector">
        /// The initialization vector to use for the symmetric algorithm.
        /// </param>
        /// <returns>
        /// A symmetric decryptor object.
        /// </returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "1#")]
        [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "0#")]
        public override ICryptoTransform CreateDecryptor(byte[] key, byte[] initializationVector)
        {
            Key = key;
            return CreateEncryptor();
        }

        /// <summary>
        /// Sets an empty initialization vector (IV), as RC4 does not use one.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void GenerateIV()
        {
            IV = new byte[0];
        }

        /// <summary>
        /// Generates a random key to use for the symmetric algorithm.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void GenerateKey()
        {
            RandomNumberGenerator rng = RandomNumberGenerator.Create();

            byte[] key = new byte[KeySizeValue >> 3];
            rng.GetBytes(key);
            rng.Dispose();
            Key = key;
        }

        /// <summary>
        /// Clears all buffers for this ICryptoTransform object and erases
        /// any sensitive information stored in the instance.
        /// </summary>
        /// <param name="disposing">
        /// False if called from the finalizer; true if called from user code.
        /// </param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly")]
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                _x = 0;
                _y = 0;

                if (_key != null)
                {
                    Array.Clear(_key, 0, _key.Length);
                    _key = null;
                }

                Array.Clear(_state, 0, _state.Length);
                _state = null;

                GC.SuppressFinalize(this);

                disposed = true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current transform can be reused.
        /// </summary>
        /// <returns>True if this instance is reusable; otherwise, false.</returns>
        public bool CanReuseTransform
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                // RC4 cannot be reused
                return false;
            }
        }

        /// <summary>
		/// Gets a value indicating whether multiple blocks can be transformed.
		/// </summary>
		/// <returns>True if multiple blocks can be transformed; otherwise, false.</returns>
        public bool CanTransformMultipleBlocks
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                // RC4 is a stream cipher, thus can 
                // transform multiple blocks fine
                return true;
            }
        }

        /// <summary>
		/// Gets the input block size.
		/// </summary>
		/// <returns>
		/// The size of the input data blocks in bytes.
		/// </returns>
        public int InputBlockSize
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Gets the output block size.
        /// </summary>
        /// <returns>
        /// The size of the output data blocks in bytes.
        /// </returns>
        public int OutputBlockSize
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Transforms the specified region of the input byte array and copies
        /// the resulting transform to the specified region of the output byte array.
        /// </summary>
        /// <param name="inputBuffer">
        /// The input data to encrypt.
        /// </param>
        /// <param name="inputOffset">
        /// The offset into the input byte array from which to begin using data.
        /// </param>
        /// <param name="inputCount">
        /// The number of bytes in the input byte array to use as data.
        /// </param>
        /// <param name="outputBuffer">
        /// The output to which to write encrypted data.
        /// </param>
        /// <param name="outputOffset">
        /// The offset into the output byte array from which to begin writing data.
        /// </param>
        /// <returns>
        /// The number of bytes written.
        /// </returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            // Sanitize the inputs
            if (inputBuffer == null)
            {
                throw new ArgumentNullException(ResourceStrings.StringTable.GetString(33282));
            }

            if (inputOffset < 0)
            {
                throw new ArgumentOutOfRangeException(ResourceStrings.StringTable.GetString(33308), ResourceStrings.StringTable.GetString(33334));
            }

            if (inputCount < 0)
            {
                throw new ArgumentOutOfRangeException(ResourceStrings.StringTable.GetString(33362), ResourceStrings.StringTable.GetString(33386));
            }

            if (inputCount > inputBuffer.Length)
            {
                throw new ArgumentOutOfRangeException(ResourceStrings.StringTable.GetString(33414), ResourceStrings.StringTable.GetString(33438));
            }

            if (inputOffset > inputBuffer.Length - inputCount)
            {
                throw new ArgumentOutOfRangeException(ResourceStrings.StringTable.GetString(33508), ResourceStrings.StringTable.GetString(33534));
            }

            if (outputBuffer.Length < inputCount + outputOffset)
            {
                throw new ArgumentOutOfRangeException(ResourceStrings.StringTable.GetString(33592), ResourceStrings.StringTable.GetString(33620));
            }

            return OnTransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
        }

        /// <summary>
        /// Transforms the specified region of the specified byte array.
        /// </summary>
        /// <param name="inputBuffer">
        /// The input for which to compute the transform.
        /// </param>
        /// <param name="inputOffset">
        /// The offset into the byte array from which to begin using data.
        /// </param>
        /// <param name="inputCount">
        /// The number of bytes in the byte array to use as data.
        /// </param>
        /// <returns>
        /// The computed transform.
        /// </returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            // Sanitize the inputs
            if (inputBuffer == null)
            {
                throw new ArgumentNullException(ResourceStrings.StringTable.GetString(33658));
            }

            if (inputOffset < 0)
            {
                throw new ArgumentOutOfRangeException(ResourceStrings.StringTable.GetString(33684), ResourceStrings.StringTable.GetString(33710));
            }

            if (inputCount < 0)
            {
                throw new ArgumentOutOfRangeException(ResourceStrings.StringTable.GetString(33738), ResourceStrings.StringTable.GetString(33762));
            }

            if (inputCount > inputBuffer.Length)
            {
                throw new ArgumentOutOfRangeException(ResourceStrings.StringTable.GetString(33790), ResourceStrings.StringTable.GetString(33814));
            }

            if (inputOffset > inputBuffer.Length - inputCount)
            {
                throw new ArgumentOutOfRangeException(ResourceStrings.StringTable.GetString(33884), ResourceStrings.StringTable.GetString(33910));
            }

            // output will be the same size as input, as it's a stream cipher
            byte[] outputBuffer = new byte[inputCount];

            OnTransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, 0);

            return outputBuffer;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void CreateEncryptorInternal(byte[] key)
        {
            int index2 = 0;

            _x = 0;
            _y = 0;

            for (int i = 0; i < 256; i++)
            {
                _state[i] = (byte)i;
            }

            for (int i = 0; i < 256; i++)
            {
                index2 = (byte)(index2 + _state[i] + key[i % key.Length]);
                byte swap = _state[i];
                _state[i] = _state[index2];
                _state[index2] = swap;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private int OnTransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            for (int i = 0; i < inputCount; i++)
            {
                _x++;
                _y = (byte)(_state[_x] + _y);

                byte swap = _state[_x];
                _state[_x] = _state[_y];
                _state[_y] = swap;

                byte encrypt = (byte)(_state[_x] + _state[_y]);

                outputBuffer[outputOffset + i] = (byte)(inputBuffer[inputOffset + i] ^ _state[encrypt]);
            }

            return inputCount;
        }
    }
}
