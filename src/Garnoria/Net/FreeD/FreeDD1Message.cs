namespace Garnoria.Net.FreeD
{
	using System;

	/// <summary>
	/// FreeD "D1" camera position/orientation packet, 29 bytes: 0xD1, camera id, pan, tilt, roll,
	/// X, Y, Z, zoom, focus (24-bit big-endian each), two spare bytes and a checksum.
	/// </summary>
	public class FreeDD1Message
	{
		private const int messageLength = 29;

		public Byte CameraId { get; set; }
		/// <summary>Pan, 1/32768 degree.</summary>
		public int RotationX { get; set; }
		/// <summary>Tilt, 1/32768 degree.</summary>
		public int RotationY { get; set; }
		/// <summary>Roll, 1/32768 degree.</summary>
		public int RotationZ { get; set; }
		/// <summary>1/64 mm.</summary>
		public int PositionX { get; set; }
		public int PositionY { get; set; }
		public int PositionZ { get; set; }
		/// <summary>Raw lens encoder value, unsigned.</summary>
		public int Zoom { get; set; }
		public int Focus { get; set; }

		public FreeDD1Message(
			Byte cameraId,
			int rotationX,
			int rotationY,
			int rotationZ,
			int positionX,
			int positionY,
			int positionZ,
			int zoom,
			int focus)
		{
			this.CameraId = cameraId;
			this.RotationX = rotationX;
			this.RotationY = rotationY;
			this.RotationZ = rotationZ;
			this.PositionX = positionX;
			this.PositionY = positionY;
			this.PositionZ = positionZ;
			this.Zoom = zoom;
			this.Focus = focus;
		}

		private static void SerializeValue(byte[] data, int startIndex, int value)
		{
			data[startIndex + 0] = (byte)(value >> 16);
			data[startIndex + 1] = (byte)(value >> 8);
			data[startIndex + 2] = (byte)value;
		}

		private static int DeserializeValue(byte[] data, int startIndex, bool signed)
		{
			int value = (data[startIndex] << 16) | (data[startIndex + 1] << 8) | data[startIndex + 2];
			// Sign-extends the 24-bit value.
			return signed ? (value << 8) >> 8 : value;
		}

		/// <summary>
		/// 0x40 minus the sum of every byte before the checksum, modulo 256.
		/// </summary>
		private static byte Checksum(byte[] data)
		{
			int sum = 0;
			for (int i = 0; i < messageLength - 1; i++) sum += data[i];
			return (byte)((0x40 - sum) & 0xFF);
		}

		public byte[] Serialize()
		{
			byte[] data = new byte[messageLength];
			data[0] = 0xD1;
			data[1] = this.CameraId;
			SerializeValue(data, 2, this.RotationX);
			SerializeValue(data, 5, this.RotationY);
			SerializeValue(data, 8, this.RotationZ);
			SerializeValue(data, 11, this.PositionX);
			SerializeValue(data, 14, this.PositionY);
			SerializeValue(data, 17, this.PositionZ);
			SerializeValue(data, 20, this.Zoom);
			SerializeValue(data, 23, this.Focus);
			// Bytes 26 and 27 are the spare (user) field, left zero.
			data[messageLength - 1] = Checksum(data);
			return data;
		}

		public static FreeDD1Message Deserialize(byte[] data)
		{
			if (data == null || data.Length != messageLength || data[0] != 0xD1 || data[messageLength - 1] != Checksum(data))
			{
				return null;
			}
			return new FreeDD1Message(
				data[1],
				DeserializeValue(data, 2, true),
				DeserializeValue(data, 5, true),
				DeserializeValue(data, 8, true),
				DeserializeValue(data, 11, true),
				DeserializeValue(data, 14, true),
				DeserializeValue(data, 17, true),
				DeserializeValue(data, 20, false),
				DeserializeValue(data, 23, false)
			);
		}
	}
}
