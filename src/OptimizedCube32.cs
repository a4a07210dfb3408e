/*
 * Builds the triangle vertices of one box whose faces each show a cell of a CUBE_SETUP32 atlas.
 * The constructor and every ChangeCubeID method rebuild both vertex arrays through ConstructCube,
 * so the arrays follow the current face IDs. A face ID of -1 leaves that face out. The front face
 * goes into its own array, and top, bottom, left and right go, in that order, into a second one,
 * each as two triangles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class OptimizedCube32 {

	/// <summary>
	/// Positions in SETUP; each constant matches the entry at that index.
	/// </summary>
	public const int SETUPTYPE_GAMECUBE = 0;
	public const int SETUPTYPE_GIRL = 1;
	public const int SETUPTYPE_HERO = 2;
	public const int SETUPTYPE_GIRLCUBEHEAD = 3;
	public const int SETUPTYPE_GIRL3D = 4;

	/// <summary>
	/// Shared by every cube given one of these entries. Entry 1 is a single 1534x2046 cell, and
	/// entry 4 has 150 by 1000 one-pixel cells, so each of its arrays holds 150000 coordinates.
	/// </summary>
	public static CUBE_SETUP32[] SETUP = {
		new CUBE_SETUP32(16, 16, 50, 50),
		new CUBE_SETUP32(1534, 2046, 1, 1),
		new CUBE_SETUP32(16, 16, 10, 10),
		new CUBE_SETUP32(1534, 2046, 10, 5),
		new CUBE_SETUP32(1, 1, 150, 1000)
	};

	/// <summary>
	/// Size is a half-extent per axis. Setting Size, Position or setup does not rebuild the
	/// vertices; only the constructor and the ChangeCubeID methods do. Texture is not read here.
	/// </summary>
	public Vector3 Size { get; set; }
	public Vector3 Position { get; set; }
	public Vector3 Texture { get; set; }

	public CUBE_SETUP32 setup { get; set; }

	/// <summary>
	/// Indices into setup's coordinate arrays, or -1 for no face; any other value must be below
	/// those arrays' length, or ConstructCube throws IndexOutOfRangeException.
	/// </summary>
	public int idxFront { get; set; }
	public int idxLeft { get; set; }
	public int idxTop { get; set; }
	public int idxRight { get; set; }
	public int idxBottom { get; set; }

	/// <summary>
	/// Two triangles and six vertices per shown face, so the front array holds 0 or 6 vertices and
	/// the other 0 to 24.
	/// </summary>
	public int nbTrianglesFront;
	public int nbVerticesFront;
	public int nbTrianglesOther;
	public int nbVerticesOther;

	/// <summary>
	/// Replaced by new arrays on every rebuild, so a reference kept from before a ChangeCubeID call
	/// still holds the old vertices.
	/// </summary>
	public VertexPositionNormalTexture[] _verticesFront;
	public VertexPositionNormalTexture[] _verticesOther;

	public OptimizedCube32(CUBE_SETUP32 setup, Vector3 size, Vector3 position, int idxFront, int idxLeft, int idxTop, int idxRight, int idxBottom) {
		this.setup = setup;
		this.Size = size;
		// Stored as the center, since corners lie at Position plus or minus Size: position (0,0,0)
		// with size (0.5,0.5,0.5) gives center (0.5,0.5,0.5) and a box from 0 to 1.
		this.Position = new Vector3(position.X + size.X, position.Y + size.Y, position.Z + size.Z);
		this.idxFront = idxFront;
		this.idxLeft = idxLeft;
		this.idxTop = idxTop;
		this.idxRight = idxRight;
		this.idxBottom = idxBottom;
		ConstructCube();


	}

	/// <summary>
	/// Passing -1 removes this face and shrinks the rebuilt arrays.
	/// </summary>
	public void ChangeCubeIDFront(int newCubeID) {
		this.idxFront = newCubeID;
		this.ConstructCube();
	}
	public void ChangeCubeIDLeft(int newCubeID) {
		this.idxLeft = newCubeID;
		this.ConstructCube();
	}
	public void ChangeCubeIDTop(int newCubeID) {
		this.idxTop = newCubeID;
		this.ConstructCube();
	}
	public void ChangeCubeIDRight(int newCubeID) {
		this.idxRight = newCubeID;
		this.ConstructCube();
	}
	public void ChangeCubeIDBottom(int newCubeID) {
		this.idxBottom = newCubeID;
		this.ConstructCube();
	}

	private void ConstructCube() {
		// Recalculé à chaque construction : un ChangeCubeID peut montrer ou cacher une face
		nbTrianglesFront = 0;
		nbTrianglesOther = 0;
		// Only -1 hides a face; any other value, including other negatives, counts as shown.
		if(idxFront != -1) {
			nbTrianglesFront += 2;
		}
		if(idxLeft != -1) {
			nbTrianglesOther += 2;
		}
		if(idxTop != -1) {
			nbTrianglesOther += 2;
		}
		if(idxRight != -1) {
			nbTrianglesOther += 2;
		}
		if(idxBottom != -1) {
			nbTrianglesOther += 2;
		}
		// No indices are built, so each triangle lists its three corners and shared corners
		// repeat.
		nbVerticesFront = nbTrianglesFront * 3;
		nbVerticesOther = nbTrianglesOther * 3;
		_verticesFront = new VertexPositionNormalTexture[nbVerticesFront];
		_verticesOther = new VertexPositionNormalTexture[nbVerticesOther];

		// In these names the first letter tracks x (l for -1, r for +1), the second y (n for +1, f
		// for -1) and the third z (t for -1, b for +1).
		Vector3 lnt = this.Position + new Vector3(-1, 1, -1) * this.Size;
		Vector3 lnb = this.Position + new Vector3(-1, 1, 1) * this.Size;
		Vector3 rnt = this.Position + new Vector3(1, 1, -1) * this.Size;
		Vector3 rnb = this.Position + new Vector3(1, 1, 1) * this.Size;
		Vector3 lft = this.Position + new Vector3(-1, -1, -1) * this.Size;
		Vector3 lfb = this.Position + new Vector3(-1, -1, 1) * this.Size;
		Vector3 rft = this.Position + new Vector3(1, -1, -1) * this.Size;
		Vector3 rfb = this.Position + new Vector3(1, -1, 1) * this.Size;

		// Normals are axis directions multiplied by Size, so each is unit length only where that
		// Size component is 1.
		Vector3 front = new Vector3(0, 0, 1) * this.Size;
		Vector3 back = new Vector3(0, 0, -1) * this.Size;
		Vector3 top = new Vector3(0, 1, 0) * this.Size;
		Vector3 bottom = new Vector3(0, -1, 0) * this.Size;
		Vector3 left = new Vector3(-1, 0, 0) * this.Size;
		Vector3 right = new Vector3(1, 0, 0) * this.Size;

		// Write position in _verticesOther; faces are appended only when shown, so left starts at
		// 12 when top and bottom exist but at 0 without them.
		int idx = 0;

		if(idxFront != -1) {
			// Uses the four z = -1 corners; x = -1 corners take the cell's right u, x = +1 corners
			// its left u, and y = +1 corners its top v.
			this._verticesFront[0] = new VertexPositionNormalTexture(lnt, front, setup.textureGaucheHaut[idxFront]);
			this._verticesFront[1] = new VertexPositionNormalTexture(lft, front, setup.textureBasGauche[idxFront]);
			this._verticesFront[2] = new VertexPositionNormalTexture(rnt, front, setup.textureHautDroite[idxFront]);
			this._verticesFront[3] = new VertexPositionNormalTexture(lft, front, setup.textureBasGauche[idxFront]);
			this._verticesFront[4] = new VertexPositionNormalTexture(rft, front, setup.textureDroiteBas[idxFront]);
			this._verticesFront[5] = new VertexPositionNormalTexture(rnt, front, setup.textureHautDroite[idxFront]);
		}

		// Top
		if(idxTop != -1) {
			// TRIANGLE 1
			this._verticesOther[idx++] = new VertexPositionNormalTexture(lnt, top, setup.textureBasGauche[idxTop]); // L1
			// Top uses the y = +1 corners: x = -1 takes the right u, and z = +1 takes the top v.
			this._verticesOther[idx++] = new VertexPositionNormalTexture(rnb, top, setup.textureHautDroite[idxTop]); // R2
			this._verticesOther[idx++] = new VertexPositionNormalTexture(lnb, top, setup.textureGaucheHaut[idxTop]); // L2
	
			// TRIANGLE 2
			this._verticesOther[idx++] = new VertexPositionNormalTexture(lnt, top, setup.textureBasGauche[idxTop]); // L1
			this._verticesOther[idx++] = new VertexPositionNormalTexture(rnt, top, setup.textureDroiteBas[idxTop]); // R1
			this._verticesOther[idx++] = new VertexPositionNormalTexture(rnb, top, setup.textureHautDroite[idxTop]); // R2
		}

		//Bottom
		if(idxBottom != -1) {
			// TRIANGLE 1
			this._verticesOther[idx++] = new VertexPositionNormalTexture(lft, bottom, setup.textureGaucheHaut[idxBottom]); // L1
			// Bottom uses the y = -1 corners: x = -1 takes the right u, and z = -1 takes the top
			// v.
			this._verticesOther[idx++] = new VertexPositionNormalTexture(lfb, bottom, setup.textureBasGauche[idxBottom]); // L2
			this._verticesOther[idx++] = new VertexPositionNormalTexture(rfb, bottom, setup.textureDroiteBas[idxBottom]); // R2
	
			// TRIANGLE 2
			this._verticesOther[idx++] = new VertexPositionNormalTexture(lft, bottom, setup.textureGaucheHaut[idxBottom]); // L1
			this._verticesOther[idx++] = new VertexPositionNormalTexture(rfb, bottom, setup.textureDroiteBas[idxBottom]); // R2
			this._verticesOther[idx++] = new VertexPositionNormalTexture(rft, bottom, setup.textureHautDroite[idxBottom]); // R1
		}

		// Left
		if(idxLeft != -1) {
			// TRIANGLE 1
			this._verticesOther[idx++] = new VertexPositionNormalTexture(lnt, left, setup.textureHautDroite[idxLeft]); // L1
			// Left uses the x = -1 corners: z = -1 takes the left u, z = +1 the right u, and y =
			// +1 the top v; both triangles share the lfb to lnt edge.
			this._verticesOther[idx++] = new VertexPositionNormalTexture(lfb, left, setup.textureBasGauche[idxLeft]); // L2
			this._verticesOther[idx++] = new VertexPositionNormalTexture(lft, left, setup.textureDroiteBas[idxLeft]); // R1
	
			// TRIANGLE 2
			this._verticesOther[idx++] = new VertexPositionNormalTexture(lnb, left, setup.textureGaucheHaut[idxLeft]); // L1
			this._verticesOther[idx++] = new VertexPositionNormalTexture(lfb, left, setup.textureBasGauche[idxLeft]); // L2
			this._verticesOther[idx++] = new VertexPositionNormalTexture(lnt, left, setup.textureHautDroite[idxLeft]); // R1
		}

		// Right
		if(idxRight != -1) {
			// TRIANGLE 1
			this._verticesOther[idx++] = new VertexPositionNormalTexture(rnt, right, setup.textureGaucheHaut[idxRight]); // L1
			// Right uses the x = +1 corners: z = -1 takes the right u and y = +1 the top v; both
			// triangles share the rnt to rfb edge.
			this._verticesOther[idx++] = new VertexPositionNormalTexture(rft, right, setup.textureBasGauche[idxRight]); // L2
			this._verticesOther[idx++] = new VertexPositionNormalTexture(rfb, right, setup.textureDroiteBas[idxRight]); // R1
	
			// TRIANGLE 2
			this._verticesOther[idx++] = new VertexPositionNormalTexture(rnb, right, setup.textureHautDroite[idxRight]); // L1
			this._verticesOther[idx++] = new VertexPositionNormalTexture(rnt, right, setup.textureGaucheHaut[idxRight]); // L2
			this._verticesOther[idx++] = new VertexPositionNormalTexture(rfb, right, setup.textureDroiteBas[idxRight]); // R1
		}
	}
}
