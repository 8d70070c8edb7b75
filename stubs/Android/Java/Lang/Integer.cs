// Stand-in for the Android platform (Java.Lang.Integer): a boxed int the pickers take and give back.
using System;

namespace Java.Lang
{
	/// <summary>
	/// Equals and GetHashCode are not overridden here, so two Integers holding the same value are
	/// unequal. Java's Integer compares them by value.
	/// </summary>
	public class Integer : Object, IConvertible
	{
		readonly int value;

		public Integer(int value)
		{
			this.value = value;
		}

		public int IntValue() { return value; }

		public override string ToString() { return value.ToString(); }

		TypeCode IConvertible.GetTypeCode() { return TypeCode.Int32; }
		bool IConvertible.ToBoolean(IFormatProvider provider) { return value != 0; }
		byte IConvertible.ToByte(IFormatProvider provider) { return Convert.ToByte(value); }
		char IConvertible.ToChar(IFormatProvider provider) { return Convert.ToChar(value); }
		DateTime IConvertible.ToDateTime(IFormatProvider provider) { return Convert.ToDateTime(value); }
		decimal IConvertible.ToDecimal(IFormatProvider provider) { return value; }
		double IConvertible.ToDouble(IFormatProvider provider) { return value; }
		short IConvertible.ToInt16(IFormatProvider provider) { return Convert.ToInt16(value); }
		int IConvertible.ToInt32(IFormatProvider provider) { return value; }
		long IConvertible.ToInt64(IFormatProvider provider) { return value; }
		sbyte IConvertible.ToSByte(IFormatProvider provider) { return Convert.ToSByte(value); }
		float IConvertible.ToSingle(IFormatProvider provider) { return value; }
		string IConvertible.ToString(IFormatProvider provider) { return value.ToString(provider); }
		object IConvertible.ToType(Type conversionType, IFormatProvider provider) { return Convert.ChangeType(value, conversionType, provider); }
		ushort IConvertible.ToUInt16(IFormatProvider provider) { return Convert.ToUInt16(value); }
		uint IConvertible.ToUInt32(IFormatProvider provider) { return Convert.ToUInt32(value); }
		ulong IConvertible.ToUInt64(IFormatProvider provider) { return Convert.ToUInt64(value); }
	}
}
