using System;
using NValidate;
using NValidate.Framework;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// Represents measurement types.
    /// </summary>
    public class MeasType
    {
        internal E_MEAS_TYPE eMeasType;
        public sbyte sbyId
        {
            get
            {
                // The id is the enum value truncated to a signed byte, matching the one-byte type
                // field the instrument stores.
                return (sbyte)eMeasType;
            }
        }

        public bool IsBeforeAfterCat
        {
            get
            {
                return ( eMeasType == E_MEAS_TYPE.MEAS_FLUEGAS_CAT );
            }
        }

        /// <summary>
        /// Returns the string representation of the specified <see cref="MeasType"/> instance.
        /// </summary>
        /// <returns>the specified <see cref="MeasType"/> instance.</returns>
        public override string ToString()
        {
            return IdToString.GetMeasType(true, eMeasType);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasType"/> class.
        /// </summary>
        /// <param name="byType">specifies the measurement type id as unsigned byte.</param>
        internal MeasType(byte byType)
        {
            // Reinterprets the stored byte as signed, so 200 becomes -56, before it is matched
            // against the enum.
            CreateFromEnum(SbyteFrom(byType));
        }

        internal MeasType(E_MEAS_TYPE type)
        {
            Demand.That(type, "type").IsValid();
            eMeasType = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasType"/> class.
        /// </summary>
        /// <param name="byType">specifies the measurement type id.</param>
        public MeasType(sbyte byType)
        {
            CreateFromEnum(byType);
        }

        /// <summary>
        /// Creates the <see cref="MeasType"/> from an Enumeration
        /// </summary>
        /// <param name="byType">The enum value.</param>
        private void CreateFromEnum(sbyte byType)
        {
            // The validation runs before the IsDefined fallback, so whether an undefined value
            // reaches MEAS_UNKNOWN depends on what IsValid accepts.
            Demand.That((E_MEAS_TYPE)byType, "byType").IsValid();

            eMeasType = (E_MEAS_TYPE)byType;
            // IsDefined is given an sbyte, so it only matches when the enum's underlying type is
            // sbyte; with another underlying type it throws instead of returning false.
            if (!Enum.IsDefined(typeof(E_MEAS_TYPE), byType))
            {
                eMeasType = E_MEAS_TYPE.MEAS_UNKNOWN;
            }
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">The Object to compare with the current Object.</param>
        /// <returns>
        /// true if the specified Object is equal to the current Object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // The exact-type check means a subclass is never equal to a MeasType, even when it has
            // the same eMeasType.
            if (obj != null)
                if (obj.GetType() == typeof(MeasType))
                    if (((MeasType)obj).eMeasType == eMeasType)
                        return true;

            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current Object.
        /// </returns>
        public override int GetHashCode()
        {
            return eMeasType.GetHashCode();
        }

        private static sbyte SbyteFrom(byte theByte)
        {
            byte[] buffer = new byte[1] { theByte };
            sbyte[] sbyBuffer = new sbyte[1];

            // A bit-for-bit copy with no range check, so every byte maps to one sbyte and back
            // again without loss.
            Buffer.BlockCopy(buffer, 0, sbyBuffer, 0, buffer.Length);

            return sbyBuffer[0];
        }

        private static byte ByteFrom(sbyte theSbyte)
        {
            sbyte[] sbyBuffer = new sbyte[1] { theSbyte };
            byte[] byBuffer = new byte[1];

            Buffer.BlockCopy(sbyBuffer, 0, byBuffer, 0, sbyBuffer.Length);

            return byBuffer[0];
        }

        /// <summary>
        /// Inverse of the byte constructor: -56 comes back as 200, so a round trip keeps the stored
        /// byte.
        /// </summary>
        internal byte ToByte()
        {
            return ByteFrom(sbyId);
        }
    }

    internal struct ProtPosInfo
    {
        public FILEPOSINFO FilePos;

        //Die Seriennummer der VarioStoredBox
        public uint uSerialNumberStoredBox;

        public bool IsFromStoredBox
        {
            get
            {
                // A serial number of 0 means the file position does not belong to a stored box.
                if (uSerialNumberStoredBox == 0)
                    return false;
                else
                    return true;
            }
        }//prop
    }//struct
}//namespace
