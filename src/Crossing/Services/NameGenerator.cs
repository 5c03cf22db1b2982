/*
 * Builds random account names from a first word, a last word and a five-digit number, and builds
 * numeric passwords from cryptographic random bytes.
 */
using UnityEngine;

namespace Crossing.Services
{
	public class NameGenerator
	{
		public static string[] FirstNames = new string[] {
			"Brain",
			"Cat",
			"Rock",
			"Bob",
			"Delboy",
			"Robby",
			"Jimmy",
			"Rob",
			"Sick",
			"Hot",
			"Epic",
			"Confused",
			"Manic",
			"Deranged",
			"Crazy",
			"Rabid",
		};

		public static string[] LastNames = new string[] {
			"Crasher",
			"Burner",
			"Driver",
			"Fire",
			"Hobo",
			"Racer",
			"Smasher",
			"Crusher",
			"Destroyer"
		};

		public static int MinNumber = 10000;
		public static int MaxNumber = 99999;

		public static string Name()
		{
			var firstName = FirstNames[Random.Range(0, FirstNames.Length)];
			var lastName = LastNames[Random.Range(0, LastNames.Length)];
			// Unity's integer Range excludes the maximum, so the numbers run from 10000 to 99998.
			var number = Random.Range(MinNumber, MaxNumber).ToString();

			return firstName + lastName + number;
		}

		public static string Password()
		{
			var bytes = new byte[4];
			var rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
			rng.GetBytes(bytes);
			// The modulo keeps the value in 0–899998, so the password is always six digits, from
			// 100000 to 999998.
			var value = System.BitConverter.ToUInt32(bytes, 0) % 899999u;
			return (100000u + value).ToString();
		}
	}
}
