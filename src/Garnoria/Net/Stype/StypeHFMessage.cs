/*
 * Packs sixteen values, a counter byte and fifteen floats, into a fixed 67-byte packet and reads
 * the floats back out. Serialize writes a six-byte header, then the floats in property order at
 * four bytes each, then a one-byte additive checksum. Deserialize checks that checksum and reads
 * the floats from the same fixed offsets. The layout is written out in both methods, so they must
 * change together. Both methods return null instead of throwing.
 */
namespace Garnoria.Net.Stype
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Holds one packet's values, and the constructor takes them in wire order.
	/// </summary>
	public class StypeHFMessage
	{
		public Byte Counter { get; set; }
		public float PositionX { get; set; }
		public float PositionY { get; set; }
		public float PositionZ { get; set; }
		public float RotationX { get; set; }
		public float RotationY { get; set; }
		public float RotationZ { get; set; }
		public float CameraHFOV { get; set; }
		public float Aspect { get; set; }
		public float Focus { get; set; }
		public float Zoom { get; set; }
		public float LensDistortionK1 { get; set; }
		public float LensDistortionK2 { get; set; }
		public float LensDistortionCx { get; set; }
		public float LensDistortionCy { get; set; }
		public float CameraMatrixSizeWidth { get; set; }

		public StypeHFMessage(
			Byte counter,
			float positionX, 
			float positionY, 
			float positionZ, 
			float rotationX, 
			float rotationY, 
			float rotationZ, 
			float cameraHFOV, 
			float aspect, 
			float focus, 
			float zoom, 
			float lensDistortionK1, 
			float lensDistortionK2, 
			float lensDistortionCx, 
			float lensDistortionCy, 
			float cameraMatrixSizeWidth)
		{
			this.Counter = counter;
			this.PositionX = positionX;
			this.PositionY = positionY;
			this.PositionZ = positionZ;
			this.RotationX = rotationX;
			this.RotationY = rotationY;
			this.RotationZ = rotationZ;
			this.CameraHFOV = cameraHFOV;
			this.Aspect = aspect;
			this.Focus = focus;
			this.Zoom = zoom;
			this.LensDistortionK1 = lensDistortionK1;
			this.LensDistortionK2 = lensDistortionK2;
			this.LensDistortionCx = lensDistortionCx;
			this.LensDistortionCy = lensDistortionCy;
			this.CameraMatrixSizeWidth = cameraMatrixSizeWidth;
		}
		
		/// <summary>
		/// Returns the four bytes BitConverter gives in the machine's byte order.
		/// DeserializeSingleAxisValue reads them in that same order, so values round-trip when both
		/// ends share endianness.
		/// </summary>
		private static byte[] SerializeSingleAxisValue(float value)
		{
			byte[] rawSerializedAxisValues = BitConverter.GetBytes(value);

			return new byte[] { 
				rawSerializedAxisValues[0], 
				rawSerializedAxisValues[1], 
				rawSerializedAxisValues[2], 
				rawSerializedAxisValues[3] 
			};
		}

		/// <summary>
		/// A startIndex within three bytes of the array's end throws, and Deserialize turns that
		/// into null.
		/// </summary>
		private static float DeserializeSingleAxisValue(byte[] data, int startIndex)
		{
			return BitConverter.ToSingle(new byte[] {
				data[startIndex + 0],
				data[startIndex + 1],
				data[startIndex + 2],
				data[startIndex + 3]
			}, 0);
		}

		/// <summary>
		/// Sums every byte except the last modulo 256, which leaves the final slot for the checksum
		/// itself. Example: the header bytes 0x0F, 0x00 and three 0x69, plus counter 0, give 15 + 0
		/// + 315 = 330, which wraps to 74 before the floats are added.
		/// </summary>
		private static byte Checksum(byte[] data)
		{
			byte checksum = 0;
			for (int i = 0; i < data.Length - 1; i++) checksum = (byte)((checksum + data[i]) % 256);
			return checksum;
		}

		/// <summary>
		/// Bytes 0–5 are the header and counter, bytes 6–65 are the fifteen floats, and byte 66 is
		/// the checksum.
		/// </summary>
		public byte[] Serialize()
		{
			try
			{
				List<byte> serializedData = new List<byte>();

				serializedData.AddRange(new byte[] { 
					0xF,
					0x0,
					0x69,		// 'i'
					0x69,		// 'i'
					0x69,		// 'i'
					this.Counter,
				});
				serializedData.AddRange(SerializeSingleAxisValue(this.PositionX));
				serializedData.AddRange(SerializeSingleAxisValue(this.PositionY));
				serializedData.AddRange(SerializeSingleAxisValue(this.PositionZ));
				serializedData.AddRange(SerializeSingleAxisValue(this.RotationX));
				serializedData.AddRange(SerializeSingleAxisValue(this.RotationY));
				serializedData.AddRange(SerializeSingleAxisValue(this.RotationZ));
				serializedData.AddRange(SerializeSingleAxisValue(this.CameraHFOV));
				serializedData.AddRange(SerializeSingleAxisValue(this.Aspect));
				serializedData.AddRange(SerializeSingleAxisValue(this.Focus));
				serializedData.AddRange(SerializeSingleAxisValue(this.Zoom));
				serializedData.AddRange(SerializeSingleAxisValue(this.LensDistortionK1));
				serializedData.AddRange(SerializeSingleAxisValue(this.LensDistortionK2));
				serializedData.AddRange(SerializeSingleAxisValue(this.LensDistortionCx));
				serializedData.AddRange(SerializeSingleAxisValue(this.LensDistortionCy));
				serializedData.AddRange(SerializeSingleAxisValue(this.CameraMatrixSizeWidth));
				// The zero placeholder makes Checksum, which skips the last byte, cover exactly
				// the 66 bytes before it. The placeholder is then overwritten in place.
				serializedData.AddRange(new byte[] { 0 });
				serializedData[serializedData.Count - 1] = Checksum(serializedData.ToArray());

				return serializedData.ToArray();
			}
			catch
			{
				// Any exception while building yields null rather than a partial array.
				return null;
			}
		}

		public static StypeHFMessage Deserialize(byte[] data)
		{
			try
			{
				// The array is accepted when its last byte equals the sum of all the others. The
				// header bytes and the array's length are not compared.
				if (data[data.Length - 1] == Checksum(data))
				{
					// Field n (counting from 0) starts at 6 + 4n, so CameraMatrixSizeWidth, at n =
					// 14, starts at 62. In an array longer than 67 bytes the fields still come
					// from these offsets, while the checksum is taken from the very last byte.
					float positionX = DeserializeSingleAxisValue(data, 6);
					float positionY = DeserializeSingleAxisValue(data, 10);
					float positionZ = DeserializeSingleAxisValue(data, 14);
					float rotationX = DeserializeSingleAxisValue(data, 18);
					float rotationY = DeserializeSingleAxisValue(data, 22);
					float rotationZ = DeserializeSingleAxisValue(data, 26);
					float cameraHFOV = DeserializeSingleAxisValue(data, 30);
					float aspect = DeserializeSingleAxisValue(data, 34);
					float focus = DeserializeSingleAxisValue(data, 38);
					float zoom = DeserializeSingleAxisValue(data, 42);
					float lensDistortionK1 = DeserializeSingleAxisValue(data, 46);
					float lensDistortionK2 = DeserializeSingleAxisValue(data, 50);
					float lensDistortionCx = DeserializeSingleAxisValue(data, 54);
					float lensDistortionCy = DeserializeSingleAxisValue(data, 58);
					float cameraMatrixSizeWidth = DeserializeSingleAxisValue(data, 62);

					// The counter at offset 5 is not read, so the result always carries 0.
					return new StypeHFMessage(
						0,
						positionX,
						positionY,
						positionZ,
						rotationX,
						rotationY,
						rotationZ,
						cameraHFOV,
						aspect,
						focus,
						zoom,
						lensDistortionK1,
						lensDistortionK2,
						lensDistortionCx,
						lensDistortionCy,
						cameraMatrixSizeWidth
					);
				}
				else return null;
			}
			catch
			{
				// A null, empty or too-short array throws on indexing and ends up here.
				return null;
			}
		}
	}
}
