/*
 * Holds the IDs of five cube faces; a negative ID marks an empty face.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

public struct CubeInfo {
	public short frontCID;
	public short leftCID;
	public short topCID;
	public short rightCID;
	public short bottomCID;

	public CubeInfo(short cubeID) {
		frontCID = cubeID;
		leftCID = cubeID;
		topCID = cubeID;
		rightCID = cubeID;
		bottomCID = cubeID;
	}

	public CubeInfo(short frontCID, short leftCID, short topCID, short rightCID, short bottomCID) {
		this.frontCID = frontCID;
		this.leftCID = leftCID;
		this.topCID = topCID;
		this.rightCID = rightCID;
		this.bottomCID = bottomCID;
	}

	public bool existe {
		get {
			// A cube exists if any face is non-negative. So new CubeInfo(-1) does not exist, while
			// the default struct, with all zeros, does.
			return ((frontCID >= 0 || leftCID >= 0 || topCID >= 0 || rightCID >= 0 || bottomCID >= 0));
		}
	}

	public void setCubeID(short cubeID) {
		frontCID = cubeID;
		leftCID = cubeID;
		topCID = cubeID;
		rightCID = cubeID;
		bottomCID = cubeID;
	}
}
