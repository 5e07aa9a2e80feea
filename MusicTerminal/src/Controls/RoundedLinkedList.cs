/*
 * Linked list whose neighbour lookups wrap around at both ends of the list.
 */
using System.Collections.Generic;

namespace Controls
{
	public class RoundedLinkedList<T> : LinkedList<T>
	{
		public LinkedListNode<T> Next (T value)
		{
			// Find returns the first node equal to the value, so a duplicate value resolves to its
			// earliest node.
			LinkedListNode<T> node = Find (value);
			return node.Next ?? node.List.First;
		}

		public LinkedListNode<T> Previous (T value)
		{
			LinkedListNode<T> node = Find (value);
			return node.Previous ?? node.List.Last;
		}
	}
}
