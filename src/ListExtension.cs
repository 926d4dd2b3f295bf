/*
 * Removes list items in constant time by moving the last item into the gap, changing order.
 */
using System.Collections.Generic;

public static class ListExtension
{
	public static void UnstableRemoveAt<T>(this List<T> list, int index)
	{
		int lastIndex = list.Count - 1;
		list[index] = list[lastIndex];
		RemoveLast(list);
	}
	
	public static void RemoveLast<T>(this List<T> list)
	{
		list.RemoveAt(list.Count - 1);
	}
}
