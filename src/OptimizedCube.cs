/*
 * Builds the triangle vertices of an axis-aligned box whose faces are textured from a table of
 * per-slot texture corners. Each of the five faces has a slot index, and -1 hides that face; there
 * is no back face. The front face goes into its own vertex array, and the top, bottom, left and
 * right faces share a second one. Every change of a face index rebuilds both arrays from scratch.
 * SETUP holds the preset tables, which are picked by the SETUPTYPE constants.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;


public class OptimizedCube
{
    /// <summary>
    /// These values index SETUP, whose entries follow the same order.
    /// </summary>
    public const int SETUPTYPE_GAMECUBE = 0;
    public const int SETUPTYPE_GIRL = 1;
    public const int SETUPTYPE_HERO = 2;
    public const int SETUPTYPE_GIRLCUBEHEAD = 3;
    public const int SETUPTYPE_GIRL3D = 4;

    public int nbTrianglesFront; // number of triangles for 3D object
    public int nbVerticesFront; // number of vertices for 3D object
    public int nbTrianglesOther; // number of triangles for 3D object
    public int nbVerticesOther; // number of vertices for 3D object

    public Vector3 Size { get; set; }
    public Vector3 Position { get; set; }
    public Vector3 Texture { get; set; }

    public CUBE_SETUP setup { get; set; }

    public short idxFront { get; set; }
    public short idxLeft { get; set; }
    public short idxTop { get; set; }
    public short idxRight { get; set; }
    public short idxBottom { get; set; }

    /// <summary>
    /// These are plain triangle lists with no index buffer, so each visible face costs six vertices
    /// and repeats its two shared corners.
    /// </summary>
    public VertexPositionNormalTexture[] _verticesFront;
    public VertexPositionNormalTexture[] _verticesOther;

    public OptimizedCube(CUBE_SETUP setup, Vector3 size, Vector3 position, short idxFront, short idxLeft, short idxTop, short idxRight, short idxBottom)
    {
        this.setup = setup;
        this.Size = size;
        // The caller's position is the minimum corner, while the stored Position is the centre,
        // and the box spans Position plus or minus Size. Position (0,0,0) with size (1,2,3) gives
        // the centre (1,2,3) and extents of 0..2, 0..4 and 0..6.
        this.Position = new Vector3(position.X + size.X, position.Y + size.Y, position.Z + size.Z); //update position for clarity
        this.idxFront = idxFront;
        this.idxLeft = idxLeft;
        this.idxTop = idxTop;
        this.idxRight = idxRight;
        this.idxBottom = idxBottom;

        ConstructCube();
    }

    // Un cube dont seule la face avant (image entière, idx 0) est dessinée.
    public OptimizedCube(CUBE_SETUP setup, Vector3 size, Vector3 position)
        : this(setup, size, position, 0, -1, -1, -1, -1)
    {
    }

    /// <summary>
    /// Each ChangeCubeID method rebuilds both vertex arrays as new arrays, so arrays fetched
    /// earlier keep the old faces.
    /// </summary>
    public void ChangeCubeIDFront(short newCubeID)
    {
        this.idxFront = newCubeID;
        ConstructCube();
    }
    public void ChangeCubeIDLeft(short newCubeID)
    {
        this.idxLeft = newCubeID;
        ConstructCube();
    }
    public void ChangeCubeIDTop(short newCubeID)
    {
        this.idxTop = newCubeID;
        ConstructCube();
    }
    public void ChangeCubeIDRight(short newCubeID)
    {
        this.idxRight = newCubeID;
        ConstructCube();
    }
    public void ChangeCubeIDBottom(short newCubeID)
    {
        this.idxBottom = newCubeID;
        ConstructCube();
    }

    private void ConstructCube()
    {
        // Recalculé à chaque construction : un ChangeCubeID peut montrer ou cacher une face
        this.nbTrianglesFront = 0;
        this.nbTrianglesOther = 0;
        // Calculate nbTriangles & nbVertices (+2 only if if is != -1, to avoid creating unnecessary points)
        if (idxFront != -1)
            this.nbTrianglesFront += 2;
        if (idxLeft != -1)
            this.nbTrianglesOther += 2;
        if (idxTop != -1)
            this.nbTrianglesOther += 2;
        if (idxRight != -1)
            this.nbTrianglesOther += 2;
        if (idxBottom != -1)
            this.nbTrianglesOther += 2;
        // Each triangle takes three vertices. With only top and left shown, Other has 4 triangles
        // and 12 vertices, while Front has 0 of each.
        this.nbVerticesFront = nbTrianglesFront * 3;
        this.nbVerticesOther = nbTrianglesOther * 3;

        this._verticesFront = new VertexPositionNormalTexture[nbVerticesFront];
        this._verticesOther = new VertexPositionNormalTexture[nbVerticesOther];

        //8 points
        Vector3 vTopLeftFront = Position + (new Vector3(-1, +1, -1) * Size);
        // Front corners sit at the smaller z, Position.Z - Size.Z, and back corners at Position.Z
        // + Size.Z. Top is +y.
        Vector3 vTopLeftBack = Position + (new Vector3(-1, +1, +1) * Size);
        Vector3 vTopRightFront = Position + (new Vector3(+1, +1, -1) * Size);
        Vector3 vTopRightBack = Position + (new Vector3(+1, +1, +1) * Size);
        Vector3 vBottomLeftFront = Position + (new Vector3(-1, -1, -1) * Size);
        Vector3 vBottomLeftBack = Position + (new Vector3(-1, -1, +1) * Size);
        Vector3 vBottomRightFront = Position + (new Vector3(+1, -1, -1) * Size);
        Vector3 vBottomRightBack = Position + (new Vector3(+1, -1, +1) * Size);

        // Each face uses one normal for all of its vertices, built as an axis direction multiplied
        // component-wise by Size.
        Vector3 normLevel = new Vector3(0, 0, +1) * Size;
        Vector3 normTop = new Vector3(0, 1, 0) * Size;
        Vector3 normBottom = new Vector3(0, -1, 0) * Size;
        Vector3 normLeft = new Vector3(-1, 0, 0) * Size;
        Vector3 normRight = new Vector3(+1, 0, 0) * Size;

        //and now create the VertexPositionNormalTexture arrays from our points
        int idx = 0;

        // Face indices are used directly on the four texture-corner arrays, so every index other
        // than -1 must be within those arrays' bounds.
        if (idxFront != -1)
        {
            // The triangles are (top-left, bottom-left, top-right) and (bottom-left, bottom-right,
            // top-right), so a visible front face always fills slots 0 to 5.
            this._verticesFront[0] = new VertexPositionNormalTexture(vTopLeftFront, normLevel, setup.textureGaucheHaut[idxFront]);
            this._verticesFront[1] = new VertexPositionNormalTexture(vBottomLeftFront, normLevel, setup.textureBasGauche[idxFront]);
            this._verticesFront[2] = new VertexPositionNormalTexture(vTopRightFront, normLevel, setup.textureHautDroite[idxFront]);

            //-----------

            this._verticesFront[3] = new VertexPositionNormalTexture(vBottomLeftFront, normLevel, setup.textureBasGauche[idxFront]);
            this._verticesFront[4] = new VertexPositionNormalTexture(vBottomRightFront, normLevel, setup.textureDroiteBas[idxFront]);
            this._verticesFront[5] = new VertexPositionNormalTexture(vTopRightFront, normLevel, setup.textureHautDroite[idxFront]);

        }

        // idx keeps running across the blocks, so hidden faces leave no gaps and the visible ones
        // pack in top, bottom, left, right order. With top hidden, bottom starts at 0.
        if (idxTop != -1)
        {
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vTopLeftFront, normTop, setup.textureBasGauche[idxTop]);
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vTopRightBack, normTop, setup.textureHautDroite[idxTop]); 
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vTopLeftBack, normTop, setup.textureGaucheHaut[idxTop]);

            this._verticesOther[idx++] = new VertexPositionNormalTexture(vTopLeftFront, normTop, setup.textureBasGauche[idxTop]);
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vTopRightFront, normTop, setup.textureDroiteBas[idxTop]);
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vTopRightBack, normTop, setup.textureHautDroite[idxTop]);
        }

        if (idxBottom != -1)
        {
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vBottomLeftFront, normBottom, setup.textureGaucheHaut[idxBottom]);
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vBottomLeftBack, normBottom, setup.textureBasGauche[idxBottom]);
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vBottomRightBack, normBottom, setup.textureDroiteBas[idxBottom]);

            this._verticesOther[idx++] = new VertexPositionNormalTexture(vBottomLeftFront, normBottom, setup.textureGaucheHaut[idxBottom]);
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vBottomRightBack, normBottom, setup.textureDroiteBas[idxBottom]);
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vBottomRightFront, normBottom, setup.textureHautDroite[idxBottom]);
        }

        if (idxLeft != -1)
        {
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vTopLeftFront, normLeft, setup.textureHautDroite[idxLeft]);
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vBottomLeftBack, normLeft, setup.textureBasGauche[idxLeft]);
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vBottomLeftFront, normLeft, setup.textureDroiteBas[idxLeft]);

            this._verticesOther[idx++] = new VertexPositionNormalTexture(vTopLeftBack, normLeft, setup.textureGaucheHaut[idxLeft]);
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vBottomLeftBack, normLeft, setup.textureBasGauche[idxLeft]);
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vTopLeftFront, normLeft, setup.textureHautDroite[idxLeft]);
        }

        if (idxRight != -1)
        {
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vTopRightFront, normRight, setup.textureGaucheHaut[idxRight]);
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vBottomRightFront, normRight, setup.textureBasGauche[idxRight]);
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vBottomRightBack, normRight, setup.textureDroiteBas[idxRight]);

            this._verticesOther[idx++] = new VertexPositionNormalTexture(vTopRightBack, normRight, setup.textureHautDroite[idxRight]);
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vTopRightFront, normRight, setup.textureGaucheHaut[idxRight]);
            this._verticesOther[idx++] = new VertexPositionNormalTexture(vBottomRightBack, normRight, setup.textureDroiteBas[idxRight]);
        }
    }

    /// <summary>
    /// The entries are listed in SETUPTYPE constant order, so SETUP[SETUPTYPE_GIRLCUBEHEAD] is the
    /// fourth entry.
    /// </summary>
    public static CUBE_SETUP[] SETUP = new CUBE_SETUP[5]
    {
        new CUBE_SETUP(16, 16, 100, 50+1), //Gamecube
        new CUBE_SETUP(1+1533, 1+2045, 1, 1), //Girl
        new CUBE_SETUP(16, 16, 10, 10), //Hero
        new CUBE_SETUP(1+1533, 1+2045, 10, 5), //GirlCubeHead(for cages)
        new CUBE_SETUP(1, 1, 150, 1000) //Girl for 3D
    };
}
