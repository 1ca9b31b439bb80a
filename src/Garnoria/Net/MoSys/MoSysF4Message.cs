/*
 * Converts one camera-tracking sample between its properties and a fixed 68-byte buffer, using the
 * same offsets in both directions. Serialize writes the header, camera id and counter, then the
 * eight integers and the eight floats in four-byte big-endian slots from offset 3, and last the
 * checksum over everything before it. Deserialize reverses this only after the length, header and
 * checksum all match, and returns null otherwise.
 */
namespace Garnoria.Net.MoSys
{
	using System;

	/// <summary>
	/// Mo-Sys F4 camera and lens packet. The layout is this program's own, shared by Serialize and
	/// Deserialize: header 0xF4, camera id, counter, eight big-endian int32 (pan, tilt, roll, X, Y,
	/// Z, zoom, focus), eight big-endian float32 lens values and a checksum byte, 68 bytes in all.
	/// </summary>
	public class MoSysF4Message
	{
		/// <summary>
		/// Serves both as the buffer size and as the checksum span, bytes 0 to 66. The floats start
		/// at 3 + 8 × 4 = 35 and the checksum sits at 35 + 8 × 4 = 67, so any layout change must
		/// move all three.
		/// </summary>
		private const int messageLength = 68;

		public Byte CameraId { get; set; }
		public Byte Counter { get; set; }
		/// <summary>Pan, 1/1000 degree.</summary>
		public int RotationX { get; set; }
		/// <summary>Tilt, 1/1000 degree.</summary>
		public int RotationY { get; set; }
		/// <summary>Roll, 1/1000 degree.</summary>
		public int RotationZ { get; set; }
		/// <summary>1/100000 of the position unit.</summary>
		public int PositionX { get; set; }
		public int PositionY { get; set; }
		public int PositionZ { get; set; }
		/// <summary>0..65535 over the lens range.</summary>
		public int Zoom { get; set; }
		public int Focus { get; set; }
		/// <summary>The sender writes 0 here.</summary>
		public float Reserved { get; set; }
		public float LensDistortionK1 { get; set; }
		public float LensDistortionK2 { get; set; }
		public float LensDistortionCx { get; set; }
		public float LensDistortionCy { get; set; }
		public float FocalLength { get; set; }
		public float CorrectedFocalLength { get; set; }
		public float InverseFocusDistance { get; set; }

		/// <summary>
		/// The parameter order is the wire order, which Deserialize relies on when it passes the
		/// fields positionally.
		/// </summary>
		public MoSysF4Message(
			Byte cameraId,
			Byte counter,
			int rotationX,
			int rotationY,
			int rotationZ,
			int positionX,
			int positionY,
			int positionZ,
			int zoom,
			int focus,
			float reserved,
			float lensDistortionK1,
			float lensDistortionK2,
			float lensDistortionCx,
			float lensDistortionCy,
			float focalLength,
			float correctedFocalLength,
			float inverseFocusDistance)
		{
			this.CameraId = cameraId;
			this.Counter = counter;
			this.RotationX = rotationX;
			this.RotationY = rotationY;
			this.RotationZ = rotationZ;
			this.PositionX = positionX;
			this.PositionY = positionY;
			this.PositionZ = positionZ;
			this.Zoom = zoom;
			this.Focus = focus;
			this.Reserved = reserved;
			this.LensDistortionK1 = lensDistortionK1;
			this.LensDistortionK2 = lensDistortionK2;
			this.LensDistortionCx = lensDistortionCx;
			this.LensDistortionCy = lensDistortionCy;
			this.FocalLength = focalLength;
			this.CorrectedFocalLength = correctedFocalLength;
			this.InverseFocusDistance = inverseFocusDistance;
		}

		private static void SerializeValue(byte[] data, int startIndex, int value)
		{
			// Arithmetic shifts keep the sign and each byte cast keeps only the low eight bits, so
			// -2 is written FF FF FF FE.
			data[startIndex + 0] = (byte)(value >> 24);
			data[startIndex + 1] = (byte)(value >> 16);
			data[startIndex + 2] = (byte)(value >> 8);
			data[startIndex + 3] = (byte)value;
		}

		private static int DeserializeValue(byte[] data, int startIndex)
		{
			// Shifting the first byte into the top of an int restores the sign with no extra step:
			// FF FF FF FE reads back as -2.
			return (data[startIndex] << 24) | (data[startIndex + 1] << 16) | (data[startIndex + 2] << 8) | data[startIndex + 3];
		}

		private static void SerializeValue(byte[] data, int startIndex, float value)
		{
			// Both BitConverter calls use the same machine byte order, so together they only
			// reinterpret the float's bits as an int, which the integer writer then puts
			// big-endian: 1.0f becomes 3F 80 00 00.
			SerializeValue(data, startIndex, BitConverter.ToInt32(BitConverter.GetBytes(value), 0));
		}

		private static float DeserializeSingleValue(byte[] data, int startIndex)
		{
			return BitConverter.ToSingle(BitConverter.GetBytes(DeserializeValue(data, startIndex)), 0);
		}

		/// <summary>
		/// 0x40 minus the sum of every byte before the checksum, modulo 256, as in FreeD.
		/// </summary>
		private static byte Checksum(byte[] data)
		{
			int sum = 0;
			for (int i = 0; i < messageLength - 1; i++) sum += data[i];
			// The result makes all 68 bytes sum to 0x40 modulo 256. If bytes 0 to 66 sum to 0x150,
			// the checksum is (0x40 − 0x150) & 0xFF = 0xF0, and 0x150 + 0xF0 = 0x240.
			return (byte)((0x40 - sum) & 0xFF);
		}

		public byte[] Serialize()
		{
			byte[] data = new byte[messageLength];
			data[0] = 0xF4;
			data[1] = this.CameraId;
			data[2] = this.Counter;
			SerializeValue(data, 3, this.RotationX);
			SerializeValue(data, 7, this.RotationY);
			SerializeValue(data, 11, this.RotationZ);
			SerializeValue(data, 15, this.PositionX);
			SerializeValue(data, 19, this.PositionY);
			SerializeValue(data, 23, this.PositionZ);
			SerializeValue(data, 27, this.Zoom);
			SerializeValue(data, 31, this.Focus);
			SerializeValue(data, 35, this.Reserved);
			SerializeValue(data, 39, this.LensDistortionK1);
			SerializeValue(data, 43, this.LensDistortionK2);
			SerializeValue(data, 47, this.LensDistortionCx);
			SerializeValue(data, 51, this.LensDistortionCy);
			SerializeValue(data, 55, this.FocalLength);
			SerializeValue(data, 59, this.CorrectedFocalLength);
			SerializeValue(data, 63, this.InverseFocusDistance);
			data[messageLength - 1] = Checksum(data);
			return data;
		}

		public static MoSysF4Message Deserialize(byte[] data)
		{
			// The null and length tests come before any indexing, so bad input returns null
			// instead of throwing. Checksum recomputes over the received bytes 0 to 66, leaving
			// the received checksum byte out.
			if (data == null || data.Length != messageLength || data[0] != 0xF4 || data[messageLength - 1] != Checksum(data))
			{
				return null;
			}
			return new MoSysF4Message(
				data[1],
				data[2],
				DeserializeValue(data, 3),
				DeserializeValue(data, 7),
				DeserializeValue(data, 11),
				DeserializeValue(data, 15),
				DeserializeValue(data, 19),
				DeserializeValue(data, 23),
				DeserializeValue(data, 27),
				DeserializeValue(data, 31),
				DeserializeSingleValue(data, 35),
				DeserializeSingleValue(data, 39),
				DeserializeSingleValue(data, 43),
				DeserializeSingleValue(data, 47),
				DeserializeSingleValue(data, 51),
				DeserializeSingleValue(data, 55),
				DeserializeSingleValue(data, 59),
				DeserializeSingleValue(data, 63)
			);
		}
	}
}
