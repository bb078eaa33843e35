using System;
using System.Collections;
using System.Reflection.Emit;

public class _Handles
{
	
	/// <summary>
	/// One instance is kept for each combined hash of the type and the arguments. Combinations
	/// whose hashes collide share an instance.
	/// </summary>
	static Hashtable cache = new Hashtable();
	
	public static object GetState( Type t, params object[] arr )
			{
				int hash = CalcHashCode(arr) * 37 + t.GetHashCode();
				object o = cache[hash];
				if (o == null)
				{
					o = Activator.CreateInstance( t );
					cache[hash] = o;
				}
				return o;
			}
	
	static int  CalcHashCode( params object[] arr )
			{
				int h = 0;
				foreach (object o in arr)
				{
					// Each argument must not be null. For example, hashes 2 and 5 give 2*37+5 =
					// 79. Overflow wraps unless the build checks arithmetic.
					h = h * 37 + o.GetHashCode();
				}
				return h;
			}
}
