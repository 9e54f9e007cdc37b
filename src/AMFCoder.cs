/*
 * Turns one value into AMF3 bytes and back, and each call uses a fresh coder, so the string,
 * object and traits tables never reach across two messages. Encode walks the value recursively
 * through WriteValue, which picks a writer by runtime type. Lists, dictionaries and field objects
 * are registered by identity before their contents are written, so a repeated or self-containing
 * instance becomes a back reference. Decode mirrors this through ReadValue and adds each array or
 * object to its table before reading what it holds, so indexes match the writer's. Lengths,
 * counts, references and integers all use the variable-length U29 form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Network
{
    /// <summary>
    /// AMF3 coder of the socket bodies. Encode writes null, booleans, numbers (int when it fits the
    /// 29-bit AMF3 integer, else double), strings, lists and arrays (dense AMF3 arrays), dictionaries
    /// with string keys (anonymous dynamic objects) and other objects by their public fields.
    /// Decode reads the same markers back: arrays to object[], objects to ASObject, with the string,
    /// object and traits reference tables of the format.
    /// </summary>
    class AMFCoder
    {
        #region Markers
        /// <summary>
        /// Type markers of AMF3 that this coder handles; any other marker byte makes ReadValue
        /// throw.
        /// </summary>
        private const byte UNDEFINED = 0x00;
        private const byte NULL = 0x01;
        private const byte FALSE = 0x02;
        private const byte TRUE = 0x03;
        private const byte INTEGER = 0x04;
        private const byte DOUBLE = 0x05;
        private const byte STRING = 0x06;
        private const byte ARRAY = 0x09;
        private const byte OBJECT = 0x0A;

        /// <summary>
        /// Signed 29-bit range of the AMF3 integer, -268435456 to 268435455; whole numbers outside
        /// it are written as doubles.
        /// </summary>
        private const int INT_MIN = -(1 << 28);
        private const int INT_MAX = (1 << 28) - 1;
        #endregion

        #region 變數
        private MemoryStream mStream;

        /// <summary> strings seen so far, in order (empty strings are never listed) </summary>
        private List<string> mStrings;

        /// <summary> objects and arrays seen so far, in order </summary>
        private List<object> mObjects;

        /// <summary> traits seen so far: class name, dynamic flag, sealed member names </summary>
        private List<object[]> mTraits;

        /// <summary> encode side of the tables: value to index </summary>
        private Dictionary<string, int> mStringIndex;
        /// <summary>
        /// Keyed by identity through the reference comparer, so two lists with equal contents are
        /// each written in full and only the same instance becomes a reference.
        /// </summary>
        private Dictionary<object, int> mObjectIndex;
        /// <summary>
        /// -1 until the anonymous traits have been written inline once; after that it holds their
        /// index in mTraits.
        /// </summary>
        private int mAnonymousTraitsIndex = -1;
        #endregion

        private AMFCoder(MemoryStream stream)
        {
            this.mStream = stream;
            this.mStrings = new List<string>();
            this.mObjects = new List<object>();
            this.mTraits = new List<object[]>();
            this.mStringIndex = new Dictionary<string, int>();
            this.mObjectIndex = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        }

        /// <summary>
        /// 編碼: one AMF3 value
        /// </summary>
        public static byte[] Encode(object value)
        {
            // A new coder per call starts every table empty, so references index only into this
            // one message.
            AMFCoder coder = new AMFCoder(new MemoryStream());
            coder.WriteValue(value);
            return coder.mStream.ToArray();
        }

        /// <summary>
        /// 解碼: one AMF3 value; throws on bytes that are no AMF3 value of the kinds above
        /// </summary>
        public static object Decode(byte[] data)
        {
            // The stream is read-only; decoding reads exactly one value and leaves any bytes after
            // it unread.
            AMFCoder coder = new AMFCoder(new MemoryStream(data, false));
            return coder.ReadValue();
        }

        #region Encode
        private void WriteValue(object value)
        {
            if (value == null)
            {
                this.mStream.WriteByte(NULL);
            }
            else if (value is bool)
            {
                this.mStream.WriteByte((bool)value ? TRUE : FALSE);
            }
            else if (value is string)
            {
                this.mStream.WriteByte(STRING);
                WriteString((string)value);
            }
            else if (value is Enum)
            {
                // Enums are checked before the numeric test and are written as their underlying
                // number, never as a name.
                WriteNumber(Convert.ToDouble(value));
            }
            else if (value is IConvertible && IsNumber((IConvertible)value))
            {
                // Every numeric type passes through double, so a long or decimal beyond the
                // precision of a double loses digits here.
                WriteNumber(((IConvertible)value).ToDouble(null));
            }
            else if (value is IDictionary)
            {
                // Checked before IList, so a type that is both is written as an object with named
                // members.
                WriteDictionary((IDictionary)value);
            }
            else if (value is IList)
            {
                WriteList((IList)value);
            }
            else
            {
                // Anything left, including IConvertible values that are not numbers such as char,
                // goes out as an object of its public fields.
                WriteFields(value);
            }
        }

        private static bool IsNumber(IConvertible value)
        {
            switch (value.GetTypeCode())
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
            }
            return false;
        }

        private void WriteNumber(double value)
        {
            // NaN fails the Floor test and infinity fails the range test, so both go out as
            // doubles; 3.0 goes out as the integer 3.
            if (value == Math.Floor(value) && value >= INT_MIN && value <= INT_MAX)
            {
                this.mStream.WriteByte(INTEGER);
                // The mask keeps the low 29 bits, so -1 becomes 0x1FFFFFFF, which WriteU29 writes
                // as FF FF FF FF and ReadValue restores to -1.
                WriteU29((int)value & 0x1FFFFFFF);
            }
            else
            {
                this.mStream.WriteByte(DOUBLE);
                byte[] bytes = BitConverter.GetBytes(value);
                // AMF3 doubles are big-endian, so the bytes are reversed on little-endian
                // machines.
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(bytes);
                }
                this.mStream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// The first three bytes carry 7 bits each with the high bit flagging another byte, and a
        /// fourth byte carries 8; for 300 the output is 0x82 0x2C, since 300 &gt;&gt; 7 is 2 and
        /// 300 &amp; 0x7F is 44.
        /// </summary>
        private void WriteU29(int value)
        {
            if (value < 0x80)
            {
                this.mStream.WriteByte((byte)value);
            }
            else if (value < 0x4000)
            {
                this.mStream.WriteByte((byte)(((value >> 7) & 0x7F) | 0x80));
                this.mStream.WriteByte((byte)(value & 0x7F));
            }
            else if (value < 0x200000)
            {
                this.mStream.WriteByte((byte)(((value >> 14) & 0x7F) | 0x80));
                this.mStream.WriteByte((byte)(((value >> 7) & 0x7F) | 0x80));
                this.mStream.WriteByte((byte)(value & 0x7F));
            }
            else
            {
                this.mStream.WriteByte((byte)(((value >> 22) & 0x7F) | 0x80));
                this.mStream.WriteByte((byte)(((value >> 15) & 0x7F) | 0x80));
                this.mStream.WriteByte((byte)(((value >> 8) & 0x7F) | 0x80));
                this.mStream.WriteByte((byte)(value & 0xFF));
            }
        }

        /// <summary>
        /// A string without its marker: a reference when it was written before, else inline
        /// </summary>
        private void WriteString(string value)
        {
            // The empty string is the inline length 0 and never enters the table, matching
            // ReadString, which also leaves it out.
            if (value.Length == 0)
            {
                this.mStream.WriteByte(0x01);
                return;
            }
            int index;
            if (this.mStringIndex.TryGetValue(value, out index))
            {
                // Low bit 0 marks a reference; the string table is shared by values, keys and
                // class names, so a key repeated across objects costs only its index.
                WriteU29(index << 1);
                return;
            }
            // The index is the count before adding, which is the position ReadString gives the
            // same string in mStrings.
            this.mStringIndex.Add(value, this.mStringIndex.Count);
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            // The length counts UTF-8 bytes, not characters, and the low bit 1 marks an inline
            // string.
            WriteU29((bytes.Length << 1) | 1);
            this.mStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Writes the object reference and returns true when the object was written before;
        /// else lists it for later references.
        /// </summary>
        private bool WriteObjectReference(object value)
        {
            int index;
            if (this.mObjectIndex.TryGetValue(value, out index))
            {
                WriteU29(index << 1);
                return true;
            }
            // The object is listed before its contents are written, so a list or object that holds
            // itself becomes a reference instead of endless recursion.
            this.mObjectIndex.Add(value, this.mObjectIndex.Count);
            return false;
        }

        private void WriteList(IList list)
        {
            this.mStream.WriteByte(ARRAY);
            if (WriteObjectReference(list))
            {
                return;
            }
            // Dense length with the inline bit; a list of two items gives 0x05.
            WriteU29((list.Count << 1) | 1);
            // no associative part
            WriteString(string.Empty);
            for (int i = 0; i < list.Count; i++)
            {
                WriteValue(list[i]);
            }
        }

        /// <summary>
        /// Anonymous dynamic object: no class name, no sealed members. The traits are written
        /// inline once and referenced after that.
        /// </summary>
        private void WriteObjectHead()
        {
            // A traits reference: low bits 01 say inline object and referenced traits, and the
            // index sits above them, which ReadObject reads back as head >> 2.
            if (this.mAnonymousTraitsIndex >= 0)
            {
                WriteU29((this.mAnonymousTraitsIndex << 2) | 0x01);
            }
            else
            {
                // The encoder uses mTraits only for this count, so the anonymous traits always
                // take index 0.
                this.mAnonymousTraitsIndex = this.mTraits.Count;
                this.mTraits.Add(new object[] { string.Empty, true, new string[0] });
                // inline object, inline traits, not externalizable, dynamic, 0 sealed members
                WriteU29(0x0B);
                // Empty class name: the decoder sees no class.
                WriteString(string.Empty);
            }
        }

        private void WriteDictionary(IDictionary dictionary)
        {
            this.mStream.WriteByte(OBJECT);
            if (WriteObjectReference(dictionary))
            {
                return;
            }
            WriteObjectHead();
            foreach (DictionaryEntry entry in dictionary)
            {
                // Keys become strings; an empty key is skipped because the empty string ends the
                // dynamic members, and two keys with the same text are both written, so the later
                // one wins in the decoded ASObject.
                string key = Convert.ToString(entry.Key);
                if (key.Length == 0)
                {
                    continue;
                }
                WriteString(key);
                WriteValue(entry.Value);
            }
            WriteString(string.Empty);
        }

        private void WriteFields(object value)
        {
            this.mStream.WriteByte(OBJECT);
            if (WriteObjectReference(value))
            {
                return;
            }
            WriteObjectHead();
            // Only public instance fields are written, and properties are not; they go out as
            // dynamic members, so the decoder sees names and values only.
            foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                WriteString(field.Name);
                WriteValue(field.GetValue(value));
            }
            // The empty string closes the dynamic member list, as ReadObject expects.
            WriteString(string.Empty);
        }
        #endregion

        #region Decode
        private int ReadByte()
        {
            int value = this.mStream.ReadByte();
            if (value < 0)
            {
                throw new EndOfStreamException("AMF3 data ends inside a value");
            }
            return value;
        }

        private object ReadValue()
        {
            int marker = ReadByte();
            switch (marker)
            {
                // Undefined and null both decode to null, so an undefined value never reaches the
                // caller as its own case.
                case UNDEFINED:
                case NULL:
                    return null;
                case FALSE:
                    return false;
                case TRUE:
                    return true;
                case INTEGER:
                    {
                        int value = ReadU29();
                        // sign of the 29-bit integer
                        if ((value & 0x10000000) != 0)
                        {
                            // Bit 28 is the sign of the 29-bit integer: 0x1FFFFFFF minus
                            // 0x20000000 gives -1.
                            value -= 0x20000000;
                        }
                        return value;
                    }
                case DOUBLE:
                    return ReadDouble();
                case STRING:
                    return ReadString();
                case ARRAY:
                    return ReadArray();
                case OBJECT:
                    return ReadObject();
            }
            throw new NotSupportedException("AMF3 marker " + marker + " is not supported");
        }

        private int ReadU29()
        {
            int value = 0;
            // At most three 7-bit groups, each going on only while its high bit is set.
            for (int i = 0; i < 3; i++)
            {
                int b = ReadByte();
                value = (value << 7) | (b & 0x7F);
                if ((b & 0x80) == 0)
                {
                    return value;
                }
            }
            // The fourth byte gives all 8 bits, for 29 bits in total.
            return (value << 8) | ReadByte();
        }

        private double ReadDouble()
        {
            byte[] bytes = new byte[8];
            for (int i = 0; i < 8; i++)
            {
                bytes[i] = (byte)ReadByte();
            }
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return BitConverter.ToDouble(bytes, 0);
        }

        private string ReadString()
        {
            int head = ReadU29();
            if ((head & 0x01) == 0)
            {
                // An even head is a reference into strings read so far; empty strings were never
                // added, so the indexes agree with the writer's.
                return this.mStrings[head >> 1];
            }
            int length = head >> 1;
            if (length == 0)
            {
                return string.Empty;
            }
            byte[] bytes = new byte[length];
            // A short read means the data ended inside the string's bytes.
            if (this.mStream.Read(bytes, 0, length) != length)
            {
                throw new EndOfStreamException("AMF3 data ends inside a string");
            }
            string value = Encoding.UTF8.GetString(bytes);
            this.mStrings.Add(value);
            return value;
        }

        /// <summary>
        /// A dense array becomes object[]; one with named entries becomes an ASObject holding the
        /// names and the dense indexes as keys.
        /// </summary>
        private object ReadArray()
        {
            int head = ReadU29();
            if ((head & 0x01) == 0)
            {
                return this.mObjects[head >> 1];
            }
            int count = head >> 1;
            // A null placeholder holds this array's slot before its contents are read, so nested
            // values get the same indexes the writer gave them.
            int index = this.mObjects.Count;
            this.mObjects.Add(null);

            ASObject named = null;
            string key = ReadString();
            while (key.Length != 0)
            {
                if (named == null)
                {
                    named = new ASObject();
                    // The slot is filled as soon as the first name appears, before its value is
                    // read, so a reference inside the array back to itself finds the ASObject.
                    this.mObjects[index] = named;
                }
                named[key] = ReadValue();
                key = ReadString();
            }

            if (named != null)
            {
                for (int i = 0; i < count; i++)
                {
                    // Dense entries follow the named ones under keys "0", "1" and on; a named key
                    // with the same text is overwritten.
                    named[i.ToString()] = ReadValue();
                }
                return named;
            }

            object[] array = new object[count];
            // The slot is filled before the elements are read, so a self reference resolves to
            // this same array.
            this.mObjects[index] = array;
            for (int i = 0; i < count; i++)
            {
                array[i] = ReadValue();
            }
            return array;
        }

        private object ReadObject()
        {
            int head = ReadU29();
            if ((head & 0x01) == 0)
            {
                return this.mObjects[head >> 1];
            }

            object[] traits;
            if ((head & 0x02) == 0)
            {
                // Referenced traits: index above the two flag bits, as WriteObjectHead writes it.
                traits = this.mTraits[head >> 2];
            }
            else if ((head & 0x04) != 0)
            {
                // Externalizable objects carry bytes in a form only their class knows, so the
                // coder stops here.
                throw new NotSupportedException("AMF3 externalizable objects are not supported");
            }
            else
            {
                string className = ReadString();
                bool dynamic = (head & 0x08) != 0;
                // The count of sealed members sits above the four flag bits; for the writer's 0x0B
                // it is 0, with bit 8 marking dynamic.
                string[] members = new string[head >> 4];
                for (int i = 0; i < members.Length; i++)
                {
                    members[i] = ReadString();
                }
                traits = new object[] { className, dynamic, members };
                this.mTraits.Add(traits);
            }

            ASObject value = new ASObject();
            // Listed before its members are read, so references to it from inside resolve; the
            // class name is read but not kept on the result.
            this.mObjects.Add(value);
            string[] sealedMembers = (string[])traits[2];
            for (int i = 0; i < sealedMembers.Length; i++)
            {
                value[sealedMembers[i]] = ReadValue();
            }
            // Dynamic members follow the sealed ones as name and value pairs up to an empty name.
            if ((bool)traits[1])
            {
                string key = ReadString();
                while (key.Length != 0)
                {
                    value[key] = ReadValue();
                    key = ReadString();
                }
            }
            return value;
        }
        #endregion
    }
}
