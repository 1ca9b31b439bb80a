/*
 * Wraps one mutable Newtonsoft JObject as a message whose values callers read and write along key
 * paths, and turn to and from bytes or text. SetValue walks or creates nested objects for all but
 * the last key, then stores scalars, System.Numerics vectors and quaternions (as 3- and 4-number
 * arrays), other messages, and arrays of some of these. GetValue walks the same path and rebuilds
 * vectors, quaternions and float arrays from those shapes, so they read back with the path and
 * type used to write them. Serialize and Deserialize pair up only when both sides use the same
 * encoding, UTF-16 by default. Failures are swallowed: reads give the caller's default, writes
 * give false, and conversions give null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text;

namespace Garnoria.Net.JSON
{
    public class JSONMessage
    {
        /// <summary>
        /// The root object that every key path starts from, so the first key is always looked up by
        /// name.
        /// </summary>
        private JObject jObject;

        public JSONMessage()
        {
            jObject = new JObject();
        }

        /// <summary>
        /// Used by the Deserialize overloads to wrap an object that JObject.Parse has just built.
        /// </summary>
        private JSONMessage(JObject jObjectValue)
        {
            jObject = jObjectValue;
        }

        /// <summary>
        /// Follows keyArray one key at a time from the root and converts the token it ends on to T.
        /// With no keys, a missing key or any exception, it returns defaultValue. Example: on
        /// {"p":{"hp":5}}, GetValue(0, "p", "hp") returns 5 and GetValue(0, "p", "mp") returns 0.
        /// </summary>
        public T GetValue<T>(T defaultValue, params string[] keyArray)
        {
            try
            {
                if (keyArray != null && keyArray.Length > 0)
                {
                    JToken jToken = jObject;
                    for (int i = 0; i < keyArray.Length; i++)
                    {
                        // Indexing by a string works only on objects; if an earlier key landed on
                        // a number or array, this throws and the catch yields defaultValue.
                        jToken = jToken[keyArray[i]];
                        if (jToken == null)
                        {
                            return defaultValue;
                        }
                    }
                    // Vectors and quaternions are tested before the general fallback because they
                    // are stored as JSON arrays, which are not IConvertible. Only elements 0 to 2
                    // are read, so a shorter array throws and extra entries are ignored.
                    if (typeof(T) == typeof(Vector3))
                    {
                        return (T)Convert.ChangeType(new Vector3((float)jToken[0], (float)jToken[1], (float)jToken[2]), typeof(T));
                    }
                    else if (typeof(T) == typeof(Quaternion))
                    {
                        // Reads [x, y, z, w], the order SetValue writes, into the Quaternion
                        // constructor of the same order.
                        return (T)Convert.ChangeType(new Quaternion((float)jToken[0], (float)jToken[1], (float)jToken[2], (float)jToken[3]), typeof(T));
                    }
                    else if (typeof(T).IsArray)
                    {
                        // Only float, Vector3 and Quaternion element types are read; other array
                        // types leave this block and return defaultValue.
                        if (typeof(T).GetElementType() == typeof(float))
                        {
                            List<float> floatTList = new List<float>();
                            // Each child must convert to float; a nested array or non-numeric
                            // string throws, and the whole read returns defaultValue rather than a
                            // partial array.
                            foreach (JToken item in jToken.AsJEnumerable())
                            {
                                floatTList.Add((float)item);
                            }
                            return (T)Convert.ChangeType(floatTList.ToArray(), typeof(T));
                        }
                        else if (typeof(T).GetElementType() == typeof(Vector3))
                        {
                            List<Vector3> Vector3TList = new List<Vector3>();
                            foreach (JToken item in jToken.AsJEnumerable())
                            {
                                Vector3TList.Add(new Vector3((float)item[0], (float)item[1], (float)item[2]));
                            }
                            return (T)Convert.ChangeType(Vector3TList.ToArray(), typeof(T));
                        }
                        else if (typeof(T).GetElementType() == typeof(Quaternion))
                        {
                            List<Quaternion> QuaternionTList = new List<Quaternion>();
                            foreach (JToken item in jToken.AsJEnumerable())
                            {
                                QuaternionTList.Add(new Quaternion((float)item[0], (float)item[1], (float)item[2], (float)item[3]));
                            }
                            return (T)Convert.ChangeType(QuaternionTList.ToArray(), typeof(T));
                        }
                    }
                    else
                    {
                        // Scalars go through JValue's IConvertible, so a stored 5 can be read as
                        // int, long, float or "5". Tokens that cannot convert throw and give
                        // defaultValue.
                        return (T)Convert.ChangeType(jToken, typeof(T));
                    }
                }
            }
            catch
            {

            }
            // Reached for an empty or null keyArray, for unsupported array element types and for
            // any caught exception.
            return defaultValue;
        }

        /// <summary>
        /// Creates each missing intermediate object along all keys but the last, then writes value
        /// under the last key, replacing what was there. A null value never writes: every type test
        /// fails, and for array types the null array throws on Length and is caught. Example:
        /// SetValue(3, "a", "b") on {} gives {"a":{"b":3}}.
        /// </summary>
        public bool SetValue<T>(T value, params string[] keyArray)
        {
            try
            {
                if (keyArray != null && keyArray.Length > 0)
                {
                    JToken jToken = jObject;
                    for (int i = 0; i < keyArray.Length - 1; i++)
                    {
                        // An existing key is reused even if it holds a non-object; the next
                        // indexing then throws and SetValue returns false.
                        if (jToken[keyArray[i]] == null)
                        {
                            jToken[keyArray[i]] = new JObject();
                        }
                        jToken = jToken[keyArray[i]];
                    }
                    // Matches on the runtime type of the boxed value. Types not listed here, such
                    // as double or long, are not written.
                    if ((object)value is bool)
                    {
                        jToken[keyArray[keyArray.Length - 1]] = (bool)Convert.ChangeType(value, typeof(bool));
                    }
                    else if ((object)value is Guid)
                    {
                        jToken[keyArray[keyArray.Length - 1]] = (Guid)Convert.ChangeType(value, typeof(Guid));
                    }
                    else if ((object)value is int)
                    {
                        jToken[keyArray[keyArray.Length - 1]] = (int)Convert.ChangeType(value, typeof(int));
                    }
                    else if ((object)value is float)
                    {
                        jToken[keyArray[keyArray.Length - 1]] = (float)Convert.ChangeType(value, typeof(float));
                    }
                    else if ((object)value is string)
                    {
                        jToken[keyArray[keyArray.Length - 1]] = (string)Convert.ChangeType(value, typeof(string));
                    }
                    else if ((object)value is DateTime)
                    {
                        jToken[keyArray[keyArray.Length - 1]] = (DateTime)Convert.ChangeType(value, typeof(DateTime));
                    }
                    else if ((object)value is Vector3)
                    {
                        Vector3 v = (Vector3)Convert.ChangeType(value, typeof(Vector3));
                        // Stored as the three-element array [X, Y, Z] so that GetValue can rebuild
                        // it.
                        jToken[keyArray[keyArray.Length - 1]] = new JArray() { v.X, v.Y, v.Z };
                    }
                    else if ((object)value is Quaternion)
                    {
                        Quaternion q = (Quaternion)Convert.ChangeType(value, typeof(Quaternion));
                        // W goes last, matching the read side.
                        jToken[keyArray[keyArray.Length - 1]] = new JArray() { q.X, q.Y, q.Z, q.W };
                    }
                    else if ((object)value is JSONMessage)
                    {
                        JSONMessage m = (JSONMessage)Convert.ChangeType(value, typeof(JSONMessage));
                        // Puts the other message's root object under the key, nesting its whole
                        // tree here.
                        jToken[keyArray[keyArray.Length - 1]] = m.jObject;
                    }
                    else if (typeof(T).IsArray)
                    {
                        // An array of any other element type matches none of the branches below,
                        // writes nothing, and returns false.
                        if (typeof(T).GetElementType() == typeof(float))
                        {
                            // Each element becomes one JSON number, so an empty array is written
                            // as [].
                            float[] floatTArray = (float[])Convert.ChangeType(value, typeof(float[]));
                            JArray jArray = new JArray();
                            for (int i = 0; i < floatTArray.Length; i++)
                            {
                                jArray.Add(floatTArray[i]);
                            }
                            jToken[keyArray[keyArray.Length - 1]] = jArray;
                        }
                        else if (typeof(T).GetElementType() == typeof(Vector3))
                        {
                            Vector3[] Vector3TArray = (Vector3[])Convert.ChangeType(value, typeof(Vector3[]));
                            JArray jArray = new JArray();
                            for (int i = 0; i < Vector3TArray.Length; i++)
                            {
                                Vector3 v = Vector3TArray[i];
                                // Each vector becomes an inner [X, Y, Z] array, giving a list of
                                // lists that GetValue reads back element by element.
                                jArray.Add(new JArray() { v.X, v.Y, v.Z });
                            }
                            jToken[keyArray[keyArray.Length - 1]] = jArray;
                        }
                        else if (typeof(T).GetElementType() == typeof(Quaternion))
                        {
                            Quaternion[] QuaternionTArray = (Quaternion[])Convert.ChangeType(value, typeof(Quaternion[]));
                            JArray jArray = new JArray();
                            for (int i = 0; i < QuaternionTArray.Length; i++)
                            {
                                Quaternion q = QuaternionTArray[i];
                                jArray.Add(new JArray() { q.X, q.Y, q.Z, q.W });
                            }
                            jToken[keyArray[keyArray.Length - 1]] = jArray;
                        }
                        else if (typeof(T).GetElementType() == typeof(JSONMessage))
                        {
                            JSONMessage[] m = (JSONMessage[])Convert.ChangeType(value, typeof(JSONMessage[]));
                            JArray jArray = new JArray();
                            for (int i = 0; i < m.Length; i++)
                            {
                                JSONMessage m2 = m[i];
                                // Each message contributes its root object as one array element.
                                jArray.Add(m2.jObject);
                            }
                            jToken[keyArray[keyArray.Length - 1]] = jArray;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                    // Reached only after a value or array was written.
                    return true;
                }
            }
            catch
            {

            }
            // Reached for an empty or null keyArray and for any exception thrown while walking or
            // writing.
            return false;
        }

        /// <summary>
        /// Lists only the root's own keys, in the object's order; keys of nested objects are not
        /// included.
        /// </summary>
        public List<string> GetAllKeys()
        {
            List<string> stringList = new List<string>();
            try
            {
                foreach (KeyValuePair<string, JToken> keyValuePair in jObject)
                {
                    stringList.Add(keyValuePair.Key);
                }
            }
            catch
            {

            }
            return stringList;
        }

        public byte[] Serialize()
        {
            // Uses UTF-16 (Encoding.Unicode), so the bytes parse only with the matching
            // Deserialize overload or the same encoding.
            return Serialize(Encoding.Unicode);
        }

        public byte[] Serialize(Encoding encoding)
        {
            try
            {
                // Encodes the JSON text from JObject.ToString; a null encoding throws and is
                // reported as null.
                return encoding.GetBytes(jObject.ToString());
            }
            catch
            {
                return null;
            }
        }

        public static JSONMessage Deserialize(byte[] value)
        {
            // Defaults to UTF-16, matching Serialize().
            return Deserialize(value, Encoding.Unicode);
        }

        public static JSONMessage Deserialize(byte[] value, Encoding encoding)
        {
            try
            {
                // JObject.Parse accepts only a top-level object. Null input, bytes in another
                // encoding, a JSON array or malformed text all end in null.
                return new JSONMessage(JObject.Parse(encoding.GetString(value)));
            }
            catch
            {
                return null;
            }
        }

        public static JSONMessage Deserialize(string value)
        {
            try
            {
                // Same rules as the byte overload, without the decoding step.
                return new JSONMessage(JObject.Parse(value));
            }
            catch
            {
                return null;
            }
        }

        public override string ToString()
        {
            try
            {
                // The same text that Serialize encodes.
                return jObject.ToString();
            }
            catch
            {
                return null;
            }
        }
    }
}
