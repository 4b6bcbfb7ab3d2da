// Stand-in for dcm4che (org.dcm4che3) and java.io.File: a small DICOM Part 10 reader. It reads the
// meta group, then the data set in the transfer syntax the meta group names, keeping the top-level
// elements and stepping over sequences and encapsulated pixel data.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace java.io
{
    public class File
    {
        internal readonly String path;

        public File(String path)
        {
            this.path = path;
        }
    }
}

namespace org.dcm4che3.data
{
    /// <summary>
    /// Data element tags by their DICOM keywords, as group &lt;&lt; 16 | element.
    /// </summary>
    public static class Tag
    {
        public const int TransferSyntaxUID = 0x00020010;
        public const int SOPClassUID = 0x00080016;
        public const int SOPInstanceUID = 0x00080018;
        public const int StudyDate = 0x00080020;
        public const int Modality = 0x00080060;
        public const int StudyDescription = 0x00081030;
        public const int PatientName = 0x00100010;
        public const int PatientID = 0x00100020;
        public const int PatientBirthDate = 0x00100030;
        public const int PatientSex = 0x00100040;
        public const int StudyInstanceUID = 0x0020000D;
        public const int SeriesInstanceUID = 0x0020000E;
    }

    public class Attributes
    {
        internal readonly Dictionary<int, byte[]> values = new Dictionary<int, byte[]>();

        /// <summary>
        /// The first value, without trailing spaces and NULs; null when the tag is absent.
        /// </summary>
        public String getString(int tag)
        {
            byte[] value;
            if (!values.TryGetValue(tag, out value))
            {
                return null;
            }
            return Encoding.GetEncoding("ISO-8859-1").GetString(value).Split('\\')[0].TrimEnd(' ', '\0');
        }

        public byte[] getBytes(int tag)
        {
            byte[] value;
            values.TryGetValue(tag, out value);
            return value;
        }
    }
}

namespace org.dcm4che3.io
{
    public class DicomInputStream
    {
        private const String ImplicitVRLittleEndian = "1.2.840.10008.1.2";
        private const String DeflatedExplicitVRLittleEndian = "1.2.840.10008.1.2.1.99";
        private const String ExplicitVRBigEndian = "1.2.840.10008.1.2.2";
        private const long UndefinedLength = 0xFFFFFFFF;
        private const int ItemDelimitation = unchecked((int)0xFFFEE00D);
        private const int SequenceDelimitation = unchecked((int)0xFFFEE0DD);

        // Explicit VRs with a 2-byte reserved field and a 4-byte length.
        private static readonly HashSet<String> LongVRs = new HashSet<String> { "OB", "OD", "OF", "OL", "OV", "OW", "SQ", "SV", "UC", "UN", "UR", "UT", "UV" };

        private readonly String path;
        private readonly FileStream stream;
        private byte[] data;
        private int pos;
        private bool explicitVR = true;
        private bool bigEndian = false;

        /// <summary>
        /// Opens the file, which stays open until close().
        /// </summary>
        public DicomInputStream(java.io.File file)
        {
            path = file.path;
            stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public void close()
        {
            stream.Dispose();
        }

        /// <summary>
        /// Reads the whole file; the length and stop tag are not used.
        /// </summary>
        public org.dcm4che3.data.Attributes readDataset(int len, int stopTag)
        {
            MemoryStream buffer = new MemoryStream();
            stream.CopyTo(buffer);
            data = buffer.ToArray();
            if (data.Length < 132 || Encoding.ASCII.GetString(data, 128, 4) != "DICM")
            {
                throw new IOException("Not a DICOM Part 10 file: " + path);
            }

            org.dcm4che3.data.Attributes retval = new org.dcm4che3.data.Attributes();
            pos = 132;
            while (pos < data.Length && (data[pos] | data[pos + 1] << 8) == 0x0002)
            {
                ReadElement(retval);
            }

            String ts = retval.getString(org.dcm4che3.data.Tag.TransferSyntaxUID);
            explicitVR = ts != ImplicitVRLittleEndian;
            bigEndian = ts == ExplicitVRBigEndian;
            if (ts == DeflatedExplicitVRLittleEndian)
            {
                using (DeflateStream inflater = new DeflateStream(new MemoryStream(data, pos, data.Length - pos), CompressionMode.Decompress))
                using (MemoryStream output = new MemoryStream())
                {
                    inflater.CopyTo(output);
                    data = output.ToArray();
                }
                pos = 0;
            }

            while (pos < data.Length)
            {
                ReadElement(retval);
            }
            return retval;
        }

        /// <summary>
        /// Reads one element and keeps its value in attrs (when given); returns its tag.
        /// </summary>
        private int ReadElement(org.dcm4che3.data.Attributes attrs)
        {
            int tag = ReadUInt16() << 16 | ReadUInt16();
            long length;
            if (explicitVR && (tag >> 16 & 0xFFFF) != 0xFFFE)
            {
                String vr = Encoding.ASCII.GetString(data, pos, 2);
                pos += 2;
                if (LongVRs.Contains(vr))
                {
                    pos += 2;
                    length = ReadUInt32();
                }
                else
                {
                    length = ReadUInt16();
                }
            }
            else
            {
                length = ReadUInt32();
            }

            if (length == UndefinedLength)
            {
                SkipItems();
                return tag;
            }

            byte[] value = new byte[length];
            Buffer.BlockCopy(data, pos, value, 0, (int)length);
            pos += (int)length;
            if (attrs != null)
            {
                attrs.values[tag] = value;
            }
            return tag;
        }

        /// <summary>
        /// Steps over the items of a sequence or of encapsulated pixel data of undefined length.
        /// </summary>
        private void SkipItems()
        {
            for (;;)
            {
                int tag = ReadUInt16() << 16 | ReadUInt16();
                long length = ReadUInt32();
                if (tag == SequenceDelimitation)
                {
                    return;
                }
                if (length != UndefinedLength)
                {
                    pos += (int)length;
                    continue;
                }
                while (ReadElement(null) != ItemDelimitation)
                {
                }
            }
        }

        private int ReadUInt16()
        {
            int retval = bigEndian ? data[pos] << 8 | data[pos + 1] : data[pos] | data[pos + 1] << 8;
            pos += 2;
            return retval;
        }

        private long ReadUInt32()
        {
            long first = ReadUInt16();
            long second = ReadUInt16();
            return bigEndian ? first << 16 | second : second << 16 | first;
        }
    }
}
