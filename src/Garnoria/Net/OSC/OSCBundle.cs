namespace Garnoria.Net.OSC
{
	using System;
	using System.Collections.Generic;
	using System.Text;

	/// <summary>
	/// OSC 1.0 bundle: "#bundle\0", an 8-byte NTP time tag, then each message prefixed by its
	/// big-endian int32 size.
	/// </summary>
	public class OSCBundle
	{
		private static readonly DateTime ntpEpoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public DateTime TimeTag { get; set; }
		/// <summary>
		/// Keyed by address; of messages with the same address the last one is kept.
		/// </summary>
		public Dictionary<string, OSCMessage> Messages { get; private set; }

		public OSCBundle(DateTime timeTag, OSCMessage[] messages)
		{
			this.TimeTag = timeTag;
			this.Messages = new Dictionary<string, OSCMessage>();
			foreach (OSCMessage message in messages) this.Messages[message.Address] = message;
		}

		public byte[] Serialize()
		{
			try
			{
				List<byte> data = new List<byte>();
				OSCMessage.SerializeString(data, "#bundle");
				// Seconds since 1900 in the upper 32 bits, the fraction of a second in the lower.
				long ticks = (this.TimeTag.ToUniversalTime() - ntpEpoch).Ticks;
				data.AddRange(OSCMessage.SerializeInt((int)(uint)(ticks / TimeSpan.TicksPerSecond)));
				data.AddRange(OSCMessage.SerializeInt((int)(uint)(((ulong)(ticks % TimeSpan.TicksPerSecond) << 32) / TimeSpan.TicksPerSecond)));
				foreach (OSCMessage message in this.Messages.Values)
				{
					byte[] messageData = message.Serialize();
					data.AddRange(OSCMessage.SerializeInt(messageData.Length));
					data.AddRange(messageData);
				}
				return data.ToArray();
			}
			catch
			{
				return null;
			}
		}

		public static OSCBundle Deserialize(byte[] data)
		{
			try
			{
				int index = 0;
				if (OSCMessage.DeserializeString(data, ref index) != "#bundle") return null;
				ulong seconds = (uint)OSCMessage.DeserializeInt(data, 8);
				ulong fraction = (uint)OSCMessage.DeserializeInt(data, 12);
				DateTime timeTag = ntpEpoch.AddTicks((long)(seconds * TimeSpan.TicksPerSecond + ((fraction * TimeSpan.TicksPerSecond + (1UL << 31)) >> 32)));
				List<OSCMessage> messages = new List<OSCMessage>();
				for (index = 16; index < data.Length; )
				{
					int size = OSCMessage.DeserializeInt(data, index);
					index += 4;
					if (size <= 0 || index + size > data.Length) return null;
					messages.Add(OSCMessage.Deserialize(data, index, index + size));
					index += size;
				}
				return new OSCBundle(timeTag, messages.ToArray());
			}
			catch
			{
				return null;
			}
		}
	}
}
