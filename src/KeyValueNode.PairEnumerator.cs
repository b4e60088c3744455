/*
 * Walks a KeyValueNode's members as key and value pairs by wrapping the node's struct Enumerator,
 * so foreach, LINQ and the non-generic interfaces can use it. Each method does one of four things.
 * It starts a new PairEnumerator over the same source, advances through enumerator.MoveNext, reads
 * enumerator.Current, or takes a fresh Enumerator from the source. Dropping the source and the
 * enumerator ends the walk for good. All calls share the source and enumerator fields declared
 * with the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract partial class KeyValueNode
{
	public partial class PairEnumerator : IEnumerator<KeyValuePair<string, KeyValueNode>>, IEnumerator, IDisposable, IEnumerable<KeyValuePair<string, KeyValueNode>>, IEnumerable
	{
		/// <summary>
		/// Returns a new PairEnumerator over the same source, so each foreach starts from the first
		/// member and does not move this object's position.
		/// </summary>
		public IEnumerator<KeyValuePair<string, KeyValueNode>> GetEnumerator()
		{
			return new PairEnumerator(source);
		}

		public IEnumerator<KeyValuePair<string, KeyValueNode>> GetPairEnumerator()
		{
			return new PairEnumerator(source);
		}

		private IEnumerator CreateEnumerator()
		{
			return new PairEnumerator(source);
		}

		/// <summary>
		/// Gives false once the members run out. It also gives false when there was never a source
		/// or after Dispose, because a default Enumerator has no members to move over.
		/// </summary>
		public bool MoveToNext()
		{
			return enumerator.MoveNext();
		}

		/// <summary>
		/// Before the first advance this is the default pair, with a null key and a null value.
		/// After an advance returns false it keeps the last member reached, because Enumerator sets
		/// Current only on success.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public KeyValuePair<string, KeyValueNode> GetCurrent()
		{
			return enumerator.Current;
		}

		/// <summary>
		/// Takes a new Enumerator from the source, which starts the walk at the first member again.
		/// With a null source, whether given to the constructor or left by Dispose, nothing changes
		/// and the walk stays empty.
		/// </summary>
		public void Reset()
		{
			if (KeyValueNode.AreNotEqual(source, null))
			{
				enumerator = source.GetEnumerator();
			}
		}

		/// <summary>
		/// The pair is a struct, so this object view returns a boxed copy of it.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		private object GetCurrentValue()
		{
			return enumerator.Current;
		}

		public bool Advance()
		{
			return enumerator.MoveNext();
		}

		[System.Runtime.CompilerServices.SpecialName]
		private object GetCurrentItem()
		{
			return enumerator.Current;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public KeyValuePair<string, KeyValueNode> GetCurrentMember()
		{
			return enumerator.Current;
		}

		/// <summary>
		/// The non-generic view also returns a new walk from the first member.
		/// </summary>
		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			return new PairEnumerator(source);
		}

		public IEnumerator<KeyValuePair<string, KeyValueNode>> GetMemberEnumerator()
		{
			return new PairEnumerator(source);
		}

		public void Restart()
		{
			if (KeyValueNode.AreNotEqual(source, null))
			{
				enumerator = source.GetEnumerator();
			}
		}

		public IEnumerator<KeyValuePair<string, KeyValueNode>> GetEntryEnumerator()
		{
			return new PairEnumerator(source);
		}

		private IEnumerator CreateEnumeratorCopy()
		{
			return new PairEnumerator(source);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public KeyValuePair<string, KeyValueNode> GetCurrentKeyValue()
		{
			return enumerator.Current;
		}

		public IEnumerator<KeyValuePair<string, KeyValueNode>> CreatePairEnumerator()
		{
			return new PairEnumerator(source);
		}

		public void Rewind()
		{
			if (KeyValueNode.AreNotEqual(source, null))
			{
				enumerator = source.GetEnumerator();
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public KeyValuePair<string, KeyValueNode> GetKeyValue()
		{
			return enumerator.Current;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public KeyValuePair<string, KeyValueNode> GetMember()
		{
			return enumerator.Current;
		}

		public IEnumerator<KeyValuePair<string, KeyValueNode>> CreateMemberEnumerator()
		{
			return new PairEnumerator(source);
		}

		public void Reload()
		{
			if (KeyValueNode.AreNotEqual(source, null))
			{
				enumerator = source.GetEnumerator();
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		private object GetCurrentEntry()
		{
			return enumerator.Current;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private object GetCurrentElement()
		{
			return enumerator.Current;
		}

		public bool TryAdvance()
		{
			return enumerator.MoveNext();
		}

		public IEnumerator<KeyValuePair<string, KeyValueNode>> CreateEntryEnumerator()
		{
			return new PairEnumerator(source);
		}

		public bool StepForward()
		{
			return enumerator.MoveNext();
		}

		[System.Runtime.CompilerServices.SpecialName]
		private object GetCurrentBoxed()
		{
			return enumerator.Current;
		}

		private IEnumerator CreateEnumeratorClone()
		{
			return new PairEnumerator(source);
		}

		public IEnumerator<KeyValuePair<string, KeyValueNode>> NewPairEnumerator()
		{
			return new PairEnumerator(source);
		}

		[System.Runtime.CompilerServices.SpecialName]
		private object GetCurrentPair()
		{
			return enumerator.Current;
		}

		/// <summary>
		/// Drops the source and empties the enumerator. After this, advancing gives false and the
		/// restarting methods change nothing.
		/// </summary>
		public void Clear()
		{
			source = null;
			enumerator = default(KeyValueNode.Enumerator);
		}

		public bool MoveForward()
		{
			return enumerator.MoveNext();
		}

		public void Release()
		{
			source = null;
			enumerator = default(KeyValueNode.Enumerator);
		}

		public bool GoToNext()
		{
			return enumerator.MoveNext();
		}

		/// <summary>
		/// foreach disposes the enumerator that GetEnumerator gave it, which is a new object. This
		/// one is left untouched unless Dispose is called on it directly.
		/// </summary>
		public void Dispose()
		{
			source = null;
			enumerator = default(KeyValueNode.Enumerator);
		}

		public IEnumerator<KeyValuePair<string, KeyValueNode>> NewMemberEnumerator()
		{
			return new PairEnumerator(source);
		}

		public bool TryMoveNext()
		{
			return enumerator.MoveNext();
		}

		public void Refresh()
		{
			if (KeyValueNode.AreNotEqual(source, null))
			{
				enumerator = source.GetEnumerator();
			}
		}

		public bool StepNext()
		{
			return enumerator.MoveNext();
		}

		public void Reinitialize()
		{
			if (KeyValueNode.AreNotEqual(source, null))
			{
				enumerator = source.GetEnumerator();
			}
		}

		public void StartOver()
		{
			if (KeyValueNode.AreNotEqual(source, null))
			{
				enumerator = source.GetEnumerator();
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public KeyValuePair<string, KeyValueNode> ReadCurrent()
		{
			return enumerator.Current;
		}

		public void RestartWalk()
		{
			if (KeyValueNode.AreNotEqual(source, null))
			{
				enumerator = source.GetEnumerator();
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public KeyValuePair<string, KeyValueNode> GetEntry()
		{
			return enumerator.Current;
		}

		/// <summary>
		/// This is the IEnumerator member, so foreach advances through it.
		/// </summary>
		public bool MoveNext()
		{
			return enumerator.MoveNext();
		}

		public IEnumerator<KeyValuePair<string, KeyValueNode>> NewEntryEnumerator()
		{
			return new PairEnumerator(source);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public KeyValuePair<string, KeyValueNode> GetPair()
		{
			return enumerator.Current;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public KeyValuePair<string, KeyValueNode> ReadCurrentPair()
		{
			return enumerator.Current;
		}

		public void RewindToStart()
		{
			if (KeyValueNode.AreNotEqual(source, null))
			{
				enumerator = source.GetEnumerator();
			}
		}

		public void ResetPosition()
		{
			if (KeyValueNode.AreNotEqual(source, null))
			{
				enumerator = source.GetEnumerator();
			}
		}

		/// <summary>
		/// Does what Dispose does, so the walk cannot be restarted afterwards.
		/// </summary>
		public void Close()
		{
			source = null;
			enumerator = default(KeyValueNode.Enumerator);
		}
	}
}
