/*
 * Holds a 16-byte salt and a 20-byte PBKDF2-SHA1 hash computed with 10000 iterations. It is built
 * from a password with a fresh random salt, from the 36-byte ToArray form, or from a separate salt
 * and hash. Verify re-derives the hash with the stored salt and compares it byte by byte.
 */
using System;
using System.Security.Cryptography;

namespace PasswordHashing
{
	/// <summary>
	/// Salted password hashing with PBKDF2-SHA1.
	/// </summary>
	public sealed class PasswordHash
	{
		private const Int32 SaltSize = 16;
		private const Int32 HashSize = 20;
		private const Int32 HashIter = 10000;

		/*
		  Format: Salt followed by Hash.

		  Salt    : 16 bytes.

		  PBKDF2 with HMAC-SHA1 is used with HashIter iterations.

		  Hash    : 20 bytes.
		*/

		private readonly Byte[] _salt;
		private readonly Byte[] _hash;

		public PasswordHash(String password)
		{
			// Generate a random salt
			new RNGCryptoServiceProvider().GetBytes(_salt = new Byte[SaltSize]);

			// Create hash
			_hash = new Rfc2898DeriveBytes(password, _salt, HashIter).GetBytes(HashSize);
		}

		public PasswordHash(Byte[] hashBytes)
		{
			// Needs at least 36 bytes in the salt-then-hash order ToArray writes; extra bytes are
			// ignored and a shorter array throws ArgumentException.
			Array.Copy(hashBytes, 0, _salt = new Byte[SaltSize], 0, SaltSize);
			Array.Copy(hashBytes, SaltSize, _hash = new Byte[HashSize], 0, HashSize);
		}

		public PasswordHash(Byte[] salt, Byte[] hash)
		{
			Array.Copy(salt, 0, _salt = new Byte[SaltSize], 0, SaltSize);
			Array.Copy(hash, 0, _hash = new Byte[HashSize], 0, HashSize);
		}

		public Byte[] ToArray()
		{
			Byte[] hashBytes = new Byte[SaltSize + HashSize];
			Array.Copy(_salt, 0, hashBytes, 0, SaltSize);
			Array.Copy(_hash, 0, hashBytes, SaltSize, HashSize);

			return hashBytes;
		}

		public Byte[] Salt {
			get {
				// Returns a copy so callers cannot alter the stored salt; Hash does the same.
				return (Byte[]) _salt.Clone();
			}
		}

		public Byte[] Hash {
			get {
				return (Byte[]) _hash.Clone();
			}
		}

		public bool Verify(String password)
		{
			Byte[] testHash = new Rfc2898DeriveBytes(password, _salt, HashIter).GetBytes(HashSize);

			// The first differing byte returns false.
			for (Int32 i = 0; i < HashSize; i++)
				if (testHash[i] != _hash[i])
					return false;

			return true;
		}
	}
}
