using System;
using System.Collections;

public class _Handles
{
	
	/// <summary>
	/// One instance is kept for each combined hash of the type and the arguments. Combinations
	/// whose hashes collide share an instance.
	/// </summary>
	static Hashtable cache = new Hashtable();
	
	public static object GetState( Type type, params object[] keys )
			{
				int hash = CalcHashCode(keys) * 37 + type.GetHashCode();
				object state = cache[hash];
				if (state == null)
				{
					state = Activator.CreateInstance( type );
					cache[hash] = state;
				}
				return state;
			}
	
	static int  CalcHashCode( params object[] keys )
			{
				int h = 0;
				foreach (object key in keys)
				{
					// Each argument must not be null. For example, hashes 2 and 5 give 2*37+5 =
					// 79. Overflow wraps unless the build checks arithmetic.
					h = h * 37 + key.GetHashCode();
				}
				return h;
			}
}
