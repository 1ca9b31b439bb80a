/*
 * Turns a message into bytes and back through helpers that the bundle code also uses. Strings are
 * zero-terminated and padded to four-byte boundaries, and integers and float bits are big-endian.
 * Serialize throws on an unsupported argument type, and Deserialize throws on malformed input,
 * which OSCBundle catches.
 */
namespace Garnoria.Net.OSC
{
	using System;
	using System.Collections.Generic;
	using System.Text;

	/// <summary>
	/// OSC 1.0 message: padded address, padded type tag string and big-endian arguments. Argument
	/// types: float (f), int (i) and string (s).
	/// </summary>
	public class OSCMessage
	{
		public string Address { get; set; }
		public List<object> Arguments { get; private set; }

		public OSCMessage(string address, params object[] arguments)
		{
			this.Address = address;
			this.Arguments = new List<object>(arguments);
		}

		/// <summary>
		/// Writes the string with a terminating zero, padded with zeros to a multiple of 4 bytes.
		/// </summary>
		internal static void SerializeString(List<byte> data, string value)
		{
			data.AddRange(Encoding.ASCII.GetBytes(value));
			// The do-while always adds at least one zero, so "/abc" grows to eight bytes. Padding
			// is measured from the start of the list, so the list must already be aligned.
			do data.Add(0); while (data.Count % 4 != 0);
		}

		internal static string DeserializeString(byte[] data, ref int index)
		{
			int end = Array.IndexOf(data, (byte)0, index);
			if (end < 0) throw new FormatException();
			string value = Encoding.ASCII.GetString(data, index, end - index);
			// Steps past the terminator and its padding: a string starting at index 0 and ending
			// at 3 moves the index to 4, and one ending at 4 moves it to 8.
			index = (end + 4) & ~3;
			return value;
		}

		internal static byte[] SerializeInt(int value)
		{
			return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
		}

		internal static int DeserializeInt(byte[] data, int index)
		{
			return (data[index] << 24) | (data[index + 1] << 16) | (data[index + 2] << 8) | data[index + 3];
		}

		/// <summary>
		/// Throws on an argument of another type.
		/// </summary>
		public byte[] Serialize()
		{
			List<byte> data = new List<byte>();
			StringBuilder typeTags = new StringBuilder(",");
			// The type tag string must come before the arguments but is only complete after
			// walking them, so the arguments collect in a separate list. That list can be appended
			// aligned because each padded string keeps the data a multiple of four bytes.
			List<byte> argumentData = new List<byte>();
			foreach (object argument in this.Arguments)
			{
				if (argument is float)
				{
					typeTags.Append('f');
					argumentData.AddRange(SerializeInt(BitConverter.ToInt32(BitConverter.GetBytes((float)argument), 0)));
				}
				else if (argument is int)
				{
					typeTags.Append('i');
					argumentData.AddRange(SerializeInt((int)argument));
				}
				else if (argument is string)
				{
					typeTags.Append('s');
					SerializeString(argumentData, (string)argument);
				}
				else throw new NotSupportedException();
			}
			SerializeString(data, this.Address);
			SerializeString(data, typeTags.ToString());
			data.AddRange(argumentData);
			return data.ToArray();
		}

		/// <summary>
		/// Reads one message from data[index..end); throws on a malformed message.
		/// </summary>
		internal static OSCMessage Deserialize(byte[] data, int index, int end)
		{
			string address = DeserializeString(data, ref index);
			string typeTags = DeserializeString(data, ref index);
			if (!address.StartsWith("/") || !typeTags.StartsWith(",")) throw new FormatException();
			List<object> arguments = new List<object>();
			// Starts at 1 to skip the comma; an unknown tag still consumes four bytes before
			// throwing.
			for (int i = 1; i < typeTags.Length; i++)
			{
				if (typeTags[i] == 's')
				{
					arguments.Add(DeserializeString(data, ref index));
				}
				else
				{
					int value = DeserializeInt(data, index);
					index += 4;
					if (typeTags[i] == 'f') arguments.Add(BitConverter.ToSingle(BitConverter.GetBytes(value), 0));
					else if (typeTags[i] == 'i') arguments.Add(value);
					else throw new NotSupportedException();
				}
			}
			// The end bound is checked once, after every argument has been read.
			if (index > end) throw new FormatException();
			return new OSCMessage(address, arguments.ToArray());
		}
	}
}
