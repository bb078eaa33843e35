/*
 * Returns integers from min to max inclusive in random order without repeats, and refills the pool
 * once every number has been drawn.
 */
using UnityEngine;
using System.Collections;

public class UniqueRandomGenerator
{
	int min;
	int max;
	
	ArrayList numbers = new ArrayList();
	
	public UniqueRandomGenerator(int min, int max) {
		this.min = min;
		this.max = max;
		
		Reset();
	}
	
	public int getRandomNumber() {
		if(numbers.Count == 0)
			Reset();
		
		// Range with int arguments excludes the upper bound, so i is always a valid index; for min
		// 1 and max 3, three calls return 1, 2 and 3 in some order.
		int i = UnityEngine.Random.Range(0,numbers.Count);
		
		int ret = (int) numbers[i];
		
		numbers.RemoveAt(i);
		
		return ret;
	}
	
	public void Reset() {
		numbers.Clear();
		for(int i=min; i<=max; i++) {
			numbers.Add(i);	
		}
	}
	
}
