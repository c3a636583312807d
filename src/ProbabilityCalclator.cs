/*
 * Picks a dictionary key at random, with each key's chance proportional to its weight; integer
 * weights are converted and go through the float version.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ProbabilityCalclator {

	public static T DetermineFromDict<T>( Dictionary<T, int> targetDict ) {
		Dictionary<T, float> floatDict = new Dictionary<T, float>();
		foreach( KeyValuePair<T, int> pair in targetDict ) {
			floatDict.Add( pair.Key, (float)pair.Value );
		}
		return DetermineFromDict<T>( floatDict );
	}

	public static T DetermineFromDict<T>( Dictionary<T, float> targetDict ) {
		float total = 0f;
		foreach( float value in targetDict.Values ) {
			total += value;
		}

		float randomPoint = Random.Range( 0f, total );

		// Subtracts weights in enumeration order until the point drops below zero: with weights
		// 85, 3, 3, 9 and a point of 87, the point falls to 2 and then to -1, so the second key
		// wins.
		foreach( KeyValuePair<T, float> pair in targetDict ) {
			randomPoint -= pair.Value;
			if( randomPoint < 0f ) {
				return pair.Key;
			}
		}

		Debug.LogError( "抽選ができませんでした" );
		return new List<T>( targetDict.Keys )[0];
	}
}
