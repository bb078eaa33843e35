/*
 * Names integer smoothing levels; ignoreCosts is -1 and max is 0.
 */
using UnityEngine;

public enum PathSmoothing {
	
	ignoreCosts= -1,
	max = 0,
	none = 1,
	minimal = 5,
	medium = 10,
	lot = 20,
	lotsAndLots = 100
}
