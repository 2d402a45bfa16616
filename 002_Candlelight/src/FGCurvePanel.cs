/*
 * Places a ring of items along a looped 0–1 curve from one roll position. SetRollPosition stores
 * the roll, and UpdateItems then recomputes every item's percentPosition. It treats the roll as
 * moving over evenly spaced key slots and maps that progress onto the keys' own, possibly uneven,
 * positions. Item i is offset by i keys from the current slot. GetPreviousKey and GetNextKey find
 * the keys on either side of any position on the loop. curveKeys must not be empty: the index
 * searches return -1 on an empty array, and the key lookups cannot index that.
 */
using UnityEngine;

public class FGCurvePanel : MonoBehaviour
{
	private FGLoop looper = new FGLoop (); 
	public FGCurveInstanceKey[] items;

	public FGCurveInstanceKey[] curveKeys;
	public FGCurveInstance curve;

	private float rollPosition;
	
	private bool itemAreOnKeys = true;

	public float GetRollPosition()
	{
		return this.rollPosition;
	}

	public void SetRollPosition(float rollPosition)
	{
		this.rollPosition = rollPosition;

		this.UpdateItems ();
	}

	public FGCurveInstanceKey GetPreviousKey(float position)
	{
		return this.curveKeys [this.GetPreviousKeyIndex(position)];
	}

	/// <summary>
	/// Returns the key nearest behind position on the loop. A key at or after position counts one
	/// lap back (its normalized value minus 1), and the largest candidate below position wins. The
	/// -1 check lets the first candidate in, since candidates can be negative. Example with keys at
	/// 0.1, 0.5 and 0.9: position 0.3 gives candidates 0.1, -0.5 and -0.1, so the key at 0.1 wins.
	/// Position 0.05 gives -0.9, -0.5 and -0.1, so the key at 0.9 wins.
	/// </summary>
	public int GetPreviousKeyIndex(float position)
	{
		int bestIndex = -1;
		float bestDistance = 0f;

		for(int i = 0; i < this.curveKeys.Length; ++i)
		{
			FGCurveInstanceKey key = this.curveKeys [i];

			float distance = this.looper.GetNormalizedPosition (key.percentPosition);
			float wrappedDistance = distance - 1f;

			if (distance < position) 
			{
				if (bestIndex == -1 || distance > bestDistance)
				{
					bestIndex = i;
					bestDistance = distance;
				}
			}
			else if (wrappedDistance < position) 
			{
				if (bestIndex == -1  || wrappedDistance > bestDistance)
				{
					bestIndex = i;
					bestDistance = wrappedDistance;
				}
			}
		}

		return bestIndex;
	}

	public FGCurveInstanceKey GetNextKey(float position)
	{
		return this.curveKeys [this.GetNextKeyIndex (position)];
	}

	/// <summary>
	/// Mirror of GetPreviousKeyIndex: a key at or before position counts one lap ahead (value plus
	/// 1), and the smallest candidate above position wins. With keys at 0.1, 0.5 and 0.9, position
	/// 0.95 yields the key at 0.1.
	/// </summary>
	public int GetNextKeyIndex(float position)
	{
		int bestIndex = -1;
		float bestDistance = 0f;

		for(int i = 0; i < this.curveKeys.Length; ++i)
		{
			FGCurveInstanceKey key = this.curveKeys [i];

			float distance = this.looper.GetNormalizedPosition (key.percentPosition);
			float wrappedDistance = distance + 1f;

			if (distance > position) 
			{
				if (bestIndex == -1 || distance < bestDistance)
				{
					bestIndex = i;
					bestDistance = distance;
				}
			}
			else if (wrappedDistance > position) 
			{
				if (bestIndex == -1  || wrappedDistance < bestDistance)
				{
					bestIndex = i;
					bestDistance = wrappedDistance;
				}
			}
		}

		return bestIndex;
	}

	public bool AreOnKeys()
	{
		return this.itemAreOnKeys;
	}

	private void UpdateItems ()
	{
		// Repeat folds the roll, which drags can push past 0 or 1, into [0, 1).
		float repairRollPos = Mathf.Repeat (this.rollPosition, 1);

		int prevKeyIndex = this.GetPreviousKeyOnPercentCircle (repairRollPos);
		int nextKeyIndex = this.GetNextKeyOnPercentCircle (repairRollPos);
		
		// The neighbouring slots are i/N, not the keys' own positions, so the roll moves one key
		// per 1/N whatever the key spacing.
		float prevKeyPos = (float)prevKeyIndex / (float)this.curveKeys.Length;
		float nextKeyPos = (float)nextKeyIndex / (float)this.curveKeys.Length;

		// Fraction of the way from the previous slot to the next. With 4 keys and roll 0.3 the
		// slots are 0.25 and 0.5, which gives 0.05 / 0.25 = 0.2 if GetDistance returns the gap
		// along the loop.
		float distanceRatio = this.looper.GetDistance (repairRollPos, prevKeyPos) / this.looper.GetDistance (prevKeyPos, nextKeyPos);

		for(int i = 0; i < this.items.Length; ++i)
		{
			int itemKeyIndex = (i + prevKeyIndex) % this.curveKeys.Length;
			int itemKeyIndexNext = (i + nextKeyIndex) % this.curveKeys.Length; 

			// When the next key sits numerically before this one, 1 is added so the interval runs
			// forward across the 0/1 seam.
			float nextKeyPosition = this.curveKeys[itemKeyIndexNext].percentPosition < this.curveKeys[itemKeyIndex].percentPosition ? this.curveKeys[itemKeyIndexNext].percentPosition + 1: this.curveKeys[itemKeyIndexNext].percentPosition;
			float itemDistance = this.looper.GetDistance (nextKeyPosition, this.curveKeys [itemKeyIndex].percentPosition);

			// The item sits the same fraction along its own key interval, folded back into [0, 1).
			this.items[i].percentPosition = Mathf.Repeat (this.curveKeys [itemKeyIndex].percentPosition + distanceRatio * itemDistance, 1);
		}
	}

	/// <summary>
	/// Searches the evenly spaced slots i/N and returns the slot strictly below positionPercent.
	/// When there is none (position 0), all wrapped values lie below every real one, so the last
	/// slot wins.
	/// </summary>
	private int GetPreviousKeyOnPercentCircle(float positionPercent)
	{
		int bestIndex = -1;
		float bestDistance = 0f;

		for(int i = 0; i < this.curveKeys.Length; ++i)
		{
			float distance = (float)i / (float)this.curveKeys.Length;
			float wrappedDistance = distance - 2f;

			if (distance < positionPercent) 
			{
				if (bestIndex == -1 || distance > bestDistance)
				{
					bestIndex = i;
					bestDistance = distance;
				}
			}
			else if (wrappedDistance < positionPercent) 
			{
				if (bestIndex == -1  || wrappedDistance > bestDistance)
				{
					bestIndex = i;
					bestDistance = wrappedDistance;
				}
			}
		}

		return bestIndex;
	}

	/// <summary>
	/// Returns the slot strictly above position. When there is none, every wrapped value exceeds
	/// all real ones, so slot 0 wins.
	/// </summary>
	public int GetNextKeyOnPercentCircle(float position)
	{
		int bestIndex = -1;
		float bestDistance = 0f;

		for(int i = 0; i < this.curveKeys.Length; ++i)
		{
			float distance = (float)i / (float)this.curveKeys.Length;
			float wrappedDistance = distance + 2f;

			if (distance > position) 
			{
				if (bestIndex == -1 || distance < bestDistance)
				{
					bestIndex = i;
					bestDistance = distance;
				}
			}
			else if (wrappedDistance > position) 
			{
				if (bestIndex == -1  || wrappedDistance < bestDistance)
				{
					bestIndex = i;
					bestDistance = wrappedDistance;
				}
			}
		}

		return bestIndex;
	}
}
