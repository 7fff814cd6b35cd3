/*
 * Defines enumerations for grid axes and for length units used when snapping.
 */
namespace ProGrids {

public enum Axis {
	None 	= 0,
	X 		= 1,
	Y 		= 2,
	Z 		= 4,
	NegX 	= 8,
	NegY 	= 22,
	NegZ 	= 50
}

public enum SnapUnit {
	Meter 		= 0,
	Centimeter 	= 1,
	Millimeter 	= 2,
	Inch 		= 3,
	Foot 		= 4,
	Yard 		= 5,
	Parsec 		= 6
}
}
