// Stand-in for the game's in-app purchase component (on the object "UnibillFF"): billing is not
// here, so every product answers unpaid (a count of 0); only a test's own call may set a count.
using System.Collections.Generic;
using UnityEngine;

public class FFUnibill : MonoBehaviour
{
	static readonly Dictionary<int, int> s_purchaseCounts = new Dictionary<int, int>();

	/// For tests only: sets how many times product `index` was bought (0 clears it).
	internal static void SetPurchaseCount(int index, int count)
	{
		s_purchaseCounts[index] = count;
	}

	public int GetPurchaseCount(int index)
	{
		int count;
		s_purchaseCounts.TryGetValue(index, out count);
		return count;
	}
}
