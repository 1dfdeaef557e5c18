/*
 * Holds three values of independent types, fixed at construction and exposed through read-only
 * properties, and compares triples by value. Two triples are equal only when all three items match
 * under each type's default equality comparer, and the hash code mixes the same three items, so
 * equal triples hash alike and the type can serve as a dictionary key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;

internal sealed class LevelTriple<T0, T1, T2> {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T0 l0;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T1 l1;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T2 l2;

	[System.Diagnostics.DebuggerHidden]
	public LevelTriple(T0 item1, T1 item2, T2 item3) {
		this.l0 = item1;
		this.l1 = item2;
		this.l2 = item3;
	}

	public T0 L0Name { get { return l0; } }
	public T1 L1Name { get { return l1; } }
	public T2 L2Name { get { return l2; } }

	[System.Diagnostics.DebuggerHidden]
	public override string ToString() {
		// Renders as {a, b, c}. A null item appends nothing, so three nulls give {, , }.
		StringBuilder sb = new StringBuilder("{");
		sb.Append(l0);
		sb.Append(", ");
		sb.Append(l1);
		sb.Append(", ");
		sb.Append(l2);
		sb.Append("}");
		return sb.ToString();
	}


	[System.Diagnostics.DebuggerHidden]
	public override bool Equals(object obj) {
		LevelTriple<T0,T1,T2> other = obj as LevelTriple<T0,T1,T2>;
		return other != null
			&& System.Collections.Generic.EqualityComparer<T0>.Default.Equals(l0, other.l0)
			&& System.Collections.Generic.EqualityComparer<T1>.Default.Equals(l1, other.l1)
			&& System.Collections.Generic.EqualityComparer<T2>.Default.Equals(l2, other.l2);
	}

	[System.Diagnostics.DebuggerHidden]
	public override int GetHashCode() {
		// The seed and multiplier mix the items in order, so swapping two items usually changes
		// the hash. Overflow wraps in the default unchecked context.
		int hash = 309729261;
		hash = hash * -1521134295 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(l0);
		hash = hash * -1521134295 + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(l1);
		hash = hash * -1521134295 + System.Collections.Generic.EqualityComparer<T2>.Default.GetHashCode(l2);
		return hash;
	}
}
