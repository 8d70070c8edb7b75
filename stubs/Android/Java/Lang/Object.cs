// Stand-in for the Android platform (Java.Lang.Object): the base of the platform's objects.
using System;

namespace Java.Lang
{
	public class Object : IDisposable
	{
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>A .NET value handed where a Java object is expected (an adapter's GetItem).</summary>
		public static implicit operator Object(int value) { return new Boxed(value); }
		public static implicit operator Object(string value) { return value == null ? null : new Boxed(value); }

		sealed class Boxed : Object
		{
			readonly object value;
			public Boxed(object value) { this.value = value; }
			public override string ToString() { return value.ToString(); }
			public override bool Equals(object obj) { return obj is Boxed b && Equals(value, b.value); }
			public override int GetHashCode() { return value.GetHashCode(); }
		}
	}
}
