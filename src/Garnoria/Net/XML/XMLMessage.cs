/*
 * Stores values in an in-memory XML document, each addressed by a path of element names, and
 * converts the whole document to and from bytes or a string. SetValue walks the path, creating
 * missing elements, and writes the value in one of three forms: as text, as X, Y, Z (and W) child
 * elements for vectors and quaternions, or as embedded markup for another message. GetValue walks
 * the same path without creating anything and converts the text back. Serialize and Deserialize
 * must use the same encoding, which is UTF-16 by default. Failures come back as a default value,
 * false or null instead of an exception.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Numerics;
using Garnoria.Utilities;

namespace Garnoria.Net.XML
{
	public class XMLMessage
	{
        /// <summary>
        /// Holds every stored value. The public constructor creates it empty, and Deserialize
        /// supplies it already parsed.
        /// </summary>
        private XmlDocument xmlDocument;

        public XMLMessage()
        {
            xmlDocument = new XmlDocument();
        }

        /// <summary>
        /// Called only by the Deserialize overloads, to wrap a document they have already loaded.
        /// </summary>
        private XMLMessage(XmlDocument xmlDocumentValue)
        {
            xmlDocument = xmlDocumentValue;
        }

        /// <summary>
        /// The first key is looked up across the whole document, and each later key among the
        /// descendants of the previous match. GetElementsByTagName matches at any depth and takes
        /// the first hit in document order, so a key can resolve to a deeper element rather than a
        /// direct child. A null or empty key array, a missing key, or any exception while reading
        /// gives defaultValue.
        /// </summary>
        public T GetValue<T>(T defaultValue, params string[] keyArray)
        {
            try
            {
                if (keyArray != null && keyArray.Length > 0)
                {
                    if (this.xmlDocument.GetElementsByTagName(keyArray[0]).Count == 0) { return defaultValue; }
                    XmlElement xmlElement = (XmlElement)this.xmlDocument.GetElementsByTagName(keyArray[0])[0];

                    for (int i = 1; i < keyArray.Length; i++)
                    {
                        if (xmlElement.GetElementsByTagName(keyArray[i]).Count == 0) { return defaultValue; }
                        xmlElement = (XmlElement)xmlElement.GetElementsByTagName(keyArray[i])[0];
                    }

                    if (typeof(T) == typeof(Vector3))
                    {
                        // If the target has no X, Y or Z descendant, indexing returns null and
                        // InnerText throws. The catch below then returns defaultValue.
                        XmlElement xmlElementX = (XmlElement)xmlElement.GetElementsByTagName("X")[0];
                        XmlElement xmlElementY = (XmlElement)xmlElement.GetElementsByTagName("Y")[0];
                        XmlElement xmlElementZ = (XmlElement)xmlElement.GetElementsByTagName("Z")[0];
                        // The new Vector3 already has type T, so Convert.ChangeType hands back the
                        // same boxed value for the cast.
                        return (T)Convert.ChangeType
                        (
                            new Vector3
                            (
                                StringUtilities.GetValue<float>(xmlElementX.InnerText),
                                StringUtilities.GetValue<float>(xmlElementY.InnerText),
                                StringUtilities.GetValue<float>(xmlElementZ.InnerText)
                            ),
                            typeof(T)
                        );
                    }
                    if (typeof(T) == typeof(Quaternion))
                    {
                        XmlElement xmlElementX = (XmlElement)xmlElement.GetElementsByTagName("X")[0];
                        XmlElement xmlElementY = (XmlElement)xmlElement.GetElementsByTagName("Y")[0];
                        XmlElement xmlElementZ = (XmlElement)xmlElement.GetElementsByTagName("Z")[0];
                        XmlElement xmlElementW = (XmlElement)xmlElement.GetElementsByTagName("W")[0];
                        return (T)Convert.ChangeType
                        (
                            new Quaternion
                            (
                                StringUtilities.GetValue<float>(xmlElementX.InnerText),
                                StringUtilities.GetValue<float>(xmlElementY.InnerText),
                                StringUtilities.GetValue<float>(xmlElementZ.InnerText),
                                StringUtilities.GetValue<float>(xmlElementW.InnerText)
                            ),
                            typeof(T)
                        );
                    }

                    // InnerText joins the text of all descendants, so a target holding child
                    // elements is converted from their combined text.
                    return StringUtilities.GetValue<T>(xmlElement.InnerText);
                }
            }
            catch { }
            return defaultValue;
        }

        /// <summary>
        /// Uses the same path rules as GetValue, but creates any element that is missing. Returns
        /// true when the value was written and false otherwise.
        /// </summary>
        public bool SetValue<T>(T value, params string[] keyArray)
        {
            try
            {
                if (keyArray != null && keyArray.Length > 0)
                {

                    // A missing first key is appended to the document itself. An XmlDocument
                    // accepts that only while it has no root element, so if another root already
                    // exists AppendChild throws and the method returns false.
                    if (this.xmlDocument.GetElementsByTagName(keyArray[0]).Count == 0)
                    {
                        XmlElement newXmlElement = xmlDocument.CreateElement(keyArray[0]);
                        // With IsEmpty false, an element with no content serializes as <Key></Key>
                        // rather than <Key />.
                        newXmlElement.IsEmpty = false;
                        this.xmlDocument.AppendChild(newXmlElement);
                    }
                    XmlElement xmlElement = (XmlElement)this.xmlDocument.GetElementsByTagName(keyArray[0])[0];

                    for (int i = 1; i < keyArray.Length; i++)
                    {
                        // A later key is created only when no element of that name exists at any
                        // depth below the current one. An existing deeper element of the same name
                        // is reused instead.
                        if (xmlElement.GetElementsByTagName(keyArray[i]).Count == 0)
                        {
                            XmlElement newXmlElement = xmlDocument.CreateElement(keyArray[i]);
                            newXmlElement.IsEmpty = false;
                            xmlElement.AppendChild(newXmlElement);
                        }
                        xmlElement = (XmlElement)xmlElement.GetElementsByTagName(keyArray[i])[0];
                    }

                    // Existing children of the target are removed before new X, Y and Z elements
                    // are appended. GetValue reads the first X, Y and Z it finds.
                    if (value is Vector3)
                    {
                        Vector3 valueVector = (Vector3)Convert.ChangeType(value, typeof(Vector3));
                        while (xmlElement.FirstChild != null) { xmlElement.RemoveChild(xmlElement.FirstChild); }
                        XmlElement xmlElementX = xmlDocument.CreateElement("X");
                        xmlElementX.IsEmpty = false;
                        XmlElement xmlElementY = xmlDocument.CreateElement("Y");
                        xmlElementY.IsEmpty = false;
                        XmlElement xmlElementZ = xmlDocument.CreateElement("Z");
                        xmlElementZ.IsEmpty = false;
                        xmlElement.AppendChild(xmlElementX);
                        xmlElement.AppendChild(xmlElementY);
                        xmlElement.AppendChild(xmlElementZ);
                        // Numbers are written in the invariant culture, which GetValue reads, so
                        // the decimal separator does not depend on the writing machine.
                        xmlElementX.InnerText = valueVector.X.ToString(CultureInfo.InvariantCulture);
                        xmlElementY.InnerText = valueVector.Y.ToString(CultureInfo.InvariantCulture);
                        xmlElementZ.InnerText = valueVector.Z.ToString(CultureInfo.InvariantCulture);
                    }
                    else if (value is Quaternion)
                    {
                        Quaternion valueQuaternion = (Quaternion)Convert.ChangeType(value, typeof(Quaternion));
                        while (xmlElement.FirstChild != null) { xmlElement.RemoveChild(xmlElement.FirstChild); }
                        XmlElement xmlElementX = xmlDocument.CreateElement("X");
                        xmlElementX.IsEmpty = false;
                        XmlElement xmlElementY = xmlDocument.CreateElement("Y");
                        xmlElementY.IsEmpty = false;
                        XmlElement xmlElementZ = xmlDocument.CreateElement("Z");
                        xmlElementZ.IsEmpty = false;
                        XmlElement xmlElementW = xmlDocument.CreateElement("W");
                        xmlElementW.IsEmpty = false;
                        xmlElement.AppendChild(xmlElementX);
                        xmlElement.AppendChild(xmlElementY);
                        xmlElement.AppendChild(xmlElementZ);
                        xmlElement.AppendChild(xmlElementW);
                        xmlElementX.InnerText = valueQuaternion.X.ToString(CultureInfo.InvariantCulture);
                        xmlElementY.InnerText = valueQuaternion.Y.ToString(CultureInfo.InvariantCulture);
                        xmlElementZ.InnerText = valueQuaternion.Z.ToString(CultureInfo.InvariantCulture);
                        xmlElementW.InnerText = valueQuaternion.W.ToString(CultureInfo.InvariantCulture);
                    }
                    else if (value is XMLMessage)
                    {
                        // The other message's serialized markup is parsed as this element's new
                        // children, replacing its old content. Markup that is not valid element
                        // content throws, and the method returns false.
                        XMLMessage valueXMLMessage = (XMLMessage)Convert.ChangeType(value, typeof(XMLMessage));
                        xmlElement.InnerXml = valueXMLMessage.ToString();
                    }
                    else
                    {
                        // Setting InnerText replaces all existing children of the element. A
                        // number is written in the invariant culture, as above.
                        xmlElement.InnerText = value is IFormattable formattableValue ? formattableValue.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
                    }

                    // A null value skips every type test and reaches value.ToString(), which
                    // throws, so a null value is not stored and false is returned.
                    return true;
                }
            }
            catch { }
            return false;
        }

        public byte[] Serialize()
        {
            // Encoding.Unicode is UTF-16 little-endian, and GetBytes writes no byte-order mark.
            // Bytes from this overload must be read with Deserialize(byte[]) or with the same
            // encoding passed explicitly.
            return Serialize(Encoding.Unicode);
        }

        public byte[] Serialize(Encoding encoding)
        {
            try
            {
                // The bytes are exactly the document's OuterXml, which is the same text ToString
                // returns.
                return encoding.GetBytes(xmlDocument.OuterXml);
            }
            catch {  }
            return null;
        }

        public static XMLMessage Deserialize(byte[] value)
        {
            return Deserialize(value, Encoding.Unicode);
        }

        public static XMLMessage Deserialize(byte[] value, Encoding encoding)
        {
            try
            {
                XmlDocument newXmlDocument = new XmlDocument();
                // With a null XmlResolver, LoadXml does not fetch external DTDs or entities named
                // in the received text.
                newXmlDocument.XmlResolver = null;
                // Text that is not well-formed XML, including an empty string, makes LoadXml
                // throw, so the method returns null.
                newXmlDocument.LoadXml(encoding.GetString(value));
                return new XMLMessage(newXmlDocument);
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Loads markup such as the output of ToString, with the resolver cleared the same way as
        /// in the byte overload.
        /// </summary>
        public static XMLMessage Deserialize(string value)
        {
            try
            {
                XmlDocument newXmlDocument = new XmlDocument();
                newXmlDocument.XmlResolver = null;
                newXmlDocument.LoadXml(value);
                return new XMLMessage(newXmlDocument);
            }
            catch { }
            return null;
        }

        public override string ToString()
        {
            try
            {
                // For a message that was never written, OuterXml is an empty string, which
                // Deserialize cannot load back and turns into null.
                return xmlDocument.OuterXml;
            }
            catch { }
            return null;
        }
    }
}
