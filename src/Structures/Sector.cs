/*
 * Describes one box-shaped world sector by an index and fixed minimum and maximum bounds, plus a
 * cube list and an update key for callers to set. The constructor does not check the bounds
 * against the 20-unit SIZE constants.
 */
using System.Collections.Generic;

public class Sector {

	public const int SIZE_X = 20;
	public const int SIZE_Y = 20;
	public const int SIZE_Z = 20;

	public List<OptimizedCube> lst;

	public readonly int idx;
	public int lastUpdateKey;


	public readonly int minX;
	public readonly int minY;
	public readonly int minZ;

	public readonly int maxX;
	public readonly int maxY;
	public readonly int maxZ;

	public Sector(int idx, int minX, int minY, int minZ, int maxX, int maxY, int maxZ) {
		this.idx = idx;
		this.minX = minX;
		this.minY = minY;
		this.minZ = minZ;
		this.maxX = maxX;
		this.maxY = maxY;
		this.maxZ = maxZ;
	}
}
