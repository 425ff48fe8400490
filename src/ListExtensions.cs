// Queue-like use of a List: Enqueue adds at the end.
using System.Collections.Generic;

namespace ValvitixExtension
{
	public static class ListExtensions
	{
		public static void Enqueue<T>(this List<T> list, T item)
		{
			list.Add(item);
		}
	}
}
