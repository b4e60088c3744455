using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A node whose members are walked as key and value pairs, by a struct Enumerator or, for
/// foreach and LINQ, by a PairEnumerator.
/// </summary>
public abstract partial class KeyValueNode
{
	/// <summary>
	/// True when the node is not the other object; the enumerator asks it with null.
	/// </summary>
	public static bool AreNotEqual(KeyValueNode node, object other)
	{
		return !ReferenceEquals(node, other);
	}

	/// <summary>
	/// Starts a walk over the node's members.
	/// </summary>
	public abstract Enumerator GetEnumerator();

	/// <summary>
	/// A walk over a node's members. The default value has no members and never advances.
	/// </summary>
	public struct Enumerator
	{
		private readonly IEnumerator<KeyValuePair<string, KeyValueNode>> members;

		/// <summary>
		/// The member the last successful advance reached.
		/// </summary>
		public KeyValuePair<string, KeyValueNode> Current;

		public Enumerator(IEnumerator<KeyValuePair<string, KeyValueNode>> members)
		{
			this.members = members;
			Current = default(KeyValuePair<string, KeyValueNode>);
		}

		public bool MoveNext()
		{
			if (members == null || !members.MoveNext())
			{
				return false;
			}
			Current = members.Current;
			return true;
		}
	}

	public partial class PairEnumerator
	{
		private KeyValueNode source;

		private Enumerator enumerator;

		public PairEnumerator(KeyValueNode node)
		{
			source = node;
			if (AreNotEqual(node, null))
			{
				enumerator = node.GetEnumerator();
			}
		}

		KeyValuePair<string, KeyValueNode> IEnumerator<KeyValuePair<string, KeyValueNode>>.Current => GetCurrent();

		object IEnumerator.Current => GetCurrentValue();

		void IEnumerator.Reset() => Reset();

		IEnumerator<KeyValuePair<string, KeyValueNode>> IEnumerable<KeyValuePair<string, KeyValueNode>>.GetEnumerator() => GetEnumerator();
	}
}
