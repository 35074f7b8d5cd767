using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

/// <summary>
/// This file defines the StringExtensions class, which includes several useful
/// extension methods related to strings.
/// </summary>
namespace DorreMex.Framework.Extensions
{
	public static class StringExtensions
	{
		#region String Manipulation
		
		/// <summary>
		/// Converts a string into an integer, if the string is empty, return 0
		/// </summary>
		/// <param name="value">The string to convert</param>
		/// <returns>The converted integer value</returns>
		public static int ToInt(this string value)
		{
			// A null string throws here rather than returning 0. Only the exact empty string maps
			// to 0.
			if(value.Equals(string.Empty))
			{
				return 0;
			}
			// The invariant culture keeps parsing the same on every device. Whitespace-only or
			// non-numeric text throws FormatException.
			return int.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
		}
		
		
		/// <summary>
		/// Converts a string into a float, if the string is empty, return 0
		/// </summary>
		/// <param name="value">The string to convert</param>
		/// <returns>The converted float value</returns>
		public static float ToFloat(this string value)
		{
			if(value.Equals(string.Empty))
			{
				return 0;
			}
			// With the invariant culture the decimal separator is always ".", so "1.5" parses as
			// 1.5 on every locale while "1,5" does not.
			return float.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
		}
		
		
		/// <summary>
		/// Converts a string to a boolean, any value that is not "false" is considered to be true
		/// </summary>
		/// <param name="value">The string to convert</param>
		/// <returns>The boolean value that the string represents</returns>
		public static bool ToBool(this string value)
		{
			// The comparison ignores case, so "False" and "FALSE" give false. Empty or any other
			// text gives true.
			if(value.ToLower().Equals("false"))
			{
				return false;
			}
			return true;
		}
		
		#endregion
		
		
		#region Binary Manipulation
		
		/// <summary>
		/// Converts an object to a binary encoded string
		/// </summary>
		/// <param name="value">The object to convert into a string</param>
		/// <returns>The binary encoded string</returns>
		public static string Binarise(this object value)
		{
			MemoryStream ms = new MemoryStream();
            BinaryFormatter format = new BinaryFormatter();
    		// BinaryFormatter needs the whole object graph to be [Serializable]. The bytes are
    		// Base64 encoded so the result fits in text storage.
    		format.Serialize(ms, value);
            string encoded = Convert.ToBase64String(ms.ToArray());
            ms.Close();
            ms.Dispose();
            return encoded;
		}
		
		
		/// <summary>
		/// Converts a binary encoded string to a usable object
		/// </summary>
		/// <param name="value">The binary string to convert</param>
		/// <returns>The object</returns>
		public static object Debinarise(this string value)
		{
			// Expects Base64 text produced by Binarise. The caller casts the returned object.
			MemoryStream ms = new MemoryStream(Convert.FromBase64String(value));
            BinaryFormatter format = new BinaryFormatter();
    		object unserializedData = format.Deserialize(ms);
            ms.Close();
            ms.Dispose();
            return unserializedData;
		}
		
		
		/// <summary>
		/// Converts a string to an array of bytes
		/// </summary>
		/// <param name="str">The string to convert</param>
		/// <returns>A byte array</returns>
		public static byte[] ToBytes(this string str)
		{
			// FromBytes decodes with the same UTF-8 encoding, so the pair round-trips ordinary
			// text.
			byte[] bytes = Encoding.UTF8.GetBytes(str);
			return bytes;
		}
		
		
		/// <summary>
		/// Converts an array of bytes to a string
		/// </summary>
		/// <param name="bytes">The array of bytes to convert</param>
		/// <returns>The string</returns>
		public static string FromBytes(this byte[] bytes)
		{
			string str = Encoding.UTF8.GetString(bytes);
			return str;
		}
		
		#endregion
	}
}
