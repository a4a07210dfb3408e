/*
 * Builds a blocky character model as one textured triangle list and draws it through a BasicEffect
 * supplied by the caller. The model is a body box with shoulder, hip and jetpack blocks, plus four
 * limb boxes. ConstructCube runs once, from the private constructor behind the lazily created
 * Instance. It fills _vertices through repeated AddCube calls that share a running index and write
 * six vertices per visible face, taking each face's UV rectangle from a 10×10 texture atlas
 * through initTexCoords. It records where each limb's 36 vertices start and keeps a rest-pose copy
 * of them, so SetTransformations, called before Draw, poses the arms and legs by rewriting those
 * positions instead of using the effect's World matrix.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class HeroRessource
{
    /// <summary>
    /// Filled in ConstructCube and later partly overwritten by SetTransformations; Draw sends the
    /// array exactly as it stands on each call, so the last pose set is the one drawn.
    /// </summary>
    public Microsoft.Xna.Framework.Graphics.VertexPositionNormalTexture[] _vertices;
    /// <summary>
    /// One triangle is three vertices: 148 × 3 = 444.
    /// </summary>
    public const int NUM_TRIANGLES = 148;
    public const int NUM_VERTICES = 444;
    public const int SQUARE_PIXEL_WIDTH = 16;
	public const int SQUARE_PIXEL_HEIGHT = 16;
	/// <summary>
	/// The atlas grid is 10 cells wide: initTexCoords maps an ID to column ID % 10 and row ID / 10,
	/// and TEX_X_MULT and TEX_Y_MULT are one cell's size in UV units (1 / 10).
	/// </summary>
	public const int MASTER_TEX_WIDTH = 10;
	public const int MASTER_TEX_HEIGHT = 10;
	public const float TEX_X_MULT = 0.1f;
	public const float TEX_Y_MULT = 0.1f;
	/// <summary>
	/// Inset applied on each side of a cell, so each face's UV rectangle sits slightly inside its
	/// atlas cell.
	/// </summary>
	public const float BORDER_WIDTH = 0.0055555557f;
	public const float BORDER_HEIGHT = 0.0055555557f;

    /// <summary>
    /// Atlas cell IDs handed to AddCube for each face; for example 43 falls in column 3, row 4.
    /// </summary>
    private const int IDXTEX_CORP_FRONT = 0;
	private const int IDXTEX_CORP_LEFT = 1;
	private const int IDXTEX_CORP_TOP = 2;
	private const int IDXTEX_CORP_RIGHT = 3;
	private const int IDXTEX_CORP_BOTTOM = 4;
	private const int IDXTEX_CORP_BACK = 5;
	private const int IDXTEX_JAMBE_ALL = 6;
	private const int IDXTEX_BRAS_ALL = 7;
    private const int IDXTEX_MAINGAUCHE_FRONT = 8;
	private const int IDXTEX_MAINGAUCHE_LEFT = 9;
	private const int IDXTEX_MAINGAUCHE_TOP = 10;
	private const int IDXTEX_MAINGAUCHE_RIGHT = 11;
	private const int IDXTEX_MAINGAUCHE_BOTTOM = 12;
    private const int IDXTEX_MAINGAUCHE_BACK = 13;
	private const int IDXTEX_MAINDROITE_FRONT = 14;
	private const int IDXTEX_MAINDROITE_LEFT = 15;
	private const int IDXTEX_MAINDROITE_TOP = 16;
	private const int IDXTEX_MAINDROITE_RIGHT = 17;
	private const int IDXTEX_MAINDROITE_BOTTOM = 18;
	private const int IDXTEX_MAINDROITE_BACK = 19;
	private const int IDXTEX_PIEDGAUCHE_FRONT = 20;
	private const int IDXTEX_PIEDGAUCHE_LEFT = 21;
	private const int IDXTEX_PIEDGAUCHE_TOP = 22;
	private const int IDXTEX_PIEDGAUCHE_RIGHT = 23;
	private const int IDXTEX_PIEDGAUCHE_BOTTOM = 24;
	private const int IDXTEX_PIEDGAUCHE_BACK = 25;
	private const int IDXTEX_PIEDDROITE_FRONT = 26;
	private const int IDXTEX_PIEDDROITE_LEFT = 27;
	private const int IDXTEX_PIEDDROITE_TOP = 28;
	private const int IDXTEX_PIEDDROITE_RIGHT = 29;
	private const int IDXTEX_PIEDDROITE_BOTTOM = 30;
	private const int IDXTEX_PIEDDROITE_BACK = 31;
	private const int IDXTEX_JETPACK_BAS = 32;
	private const int IDXTEX_JETPACK_FRONT1 = 33;
	private const int IDXTEX_JETPACK_FRONT2 = 34;
	private const int IDXTEX_JETPACK_FRONT3 = 35;
	private const int IDXTEX_JETPACK_LEFT1 = 36;
	private const int IDXTEX_JETPACK_LEFT2 = 37;
	private const int IDXTEX_JETPACK_LEFT3 = 38;
	private const int IDXTEX_JETPACK_BACK1 = 39;
	private const int IDXTEX_JETPACK_BACK2 = 40;
	private const int IDXTEX_JETPACK_BACK3 = 41;
	private const int IDXTEX_JETPACK_TOP = 42;
	public const int IDXTEX_JETPACK_FIRE = 43;

    /// <summary>
    /// Start index in _vertices of each limb's 36 vertices, captured in ConstructCube just before
    /// that limb's AddCube call.
    /// </summary>
    private int _idxOf_vMainGauche;
    private int _idxOf_vMainDroite;
    private int _idxOf_vPiedGauche;
    private int _idxOf_vPiedDroite;
    /// <summary>
    /// Rest-pose copies of each limb's vertices. SetTransformations always starts from these, so
    /// repeated calls replace the previous pose instead of stacking rotations onto it.
    /// </summary>
    private VertexPositionNormalTexture[] _vMainGauche = new VertexPositionNormalTexture[36];
    private VertexPositionNormalTexture[] _vMainDroite = new VertexPositionNormalTexture[36];
    private VertexPositionNormalTexture[] _vPiedGauche = new VertexPositionNormalTexture[36];
    private VertexPositionNormalTexture[] _vPiedDroite = new VertexPositionNormalTexture[36];

    Texture2D cubeTexture;
    public Vector3 Texture
    {
        get;
        set;
    }
    
    /// <summary>
    /// Model-space point at the bottom centre of each lowest jetpack block, with a downward normal,
    /// set in ConstructCube and exposed for use outside this class.
    /// </summary>
    public Vector3 jpGaucheTrouPosition;
    public Vector3 jpDroiteTrouPosition;
    public Vector3 jpGaucheTrouNormal;
    public Vector3 jpDroiteTrouNormal;

    private BasicEffect shadowEffect;
    private DepthStencilState stencilShadowPass1State;
    private DepthStencilState stencilShadowPass2State;
    private Matrix FinalWorldTransformsShadow;
    private DepthStencilState depthBufferStateWStencil;

    /// <summary>
    /// Pivot points the limbs rotate around, in model space, set in ConstructCube.
    /// </summary>
    private Vector3 rotCenter_MainGauche;
    private Vector3 rotCenter_MainDroite;
    private Vector3 rotCenter_PiedGauche;
    private Vector3 rotCenter_PiedDroite;

    /// <summary>
    /// Lazily creates the single instance on first access; the constructor reads
    /// XNAGame.GameInst.heroTexture and its GraphicsDevice at that moment, so both must already be
    /// available, and later changes to heroTexture are not picked up.
    /// </summary>
    public static HeroRessource Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new HeroRessource(XNAGame.GameInst.heroTexture);
            }
            return m_instance;
        }
    }

    private static HeroRessource m_instance;
    private HeroRessource(Texture2D pCubeTexture)
    {
        cubeTexture = pCubeTexture;
        ConstructCube();
        // Depth-test-only state; only the depth buffer flag is set here.
        depthBufferStateWStencil = new DepthStencilState();
        depthBufferStateWStencil.DepthBufferEnable = true;
        shadowEffect = new BasicEffect(XNAGame.GameInst.GraphicsDevice);
        // Depth writes off, two-sided stencil: a face that passes the depth test increments the
        // stencil when clockwise and decrements it when counter-clockwise.
        stencilShadowPass1State = new DepthStencilState
        {
            DepthBufferWriteEnable = false,
            StencilEnable = true,
            TwoSidedStencilMode = true,
            StencilPass = StencilOperation.Increment,
            CounterClockwiseStencilPass = StencilOperation.Decrement
        };
        // Depth writes off; pixels pass only where the stencil value equals 1.
        stencilShadowPass2State = new DepthStencilState
        {
            DepthBufferWriteEnable = false,
            StencilEnable = true,
            StencilFunction = CompareFunction.Equal,
            ReferenceStencil = 1
        };
    }

    /// <summary>
    /// Sets View, Projection and Texture on the given effect but leaves World as the caller set it,
    /// so the whole model is placed by that World matrix while the limb pose comes from the last
    /// SetTransformations call.
    /// </summary>
    public void Draw(GraphicsDevice device,BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        cubeEffect.View = view;
        cubeEffect.Projection = projection;
        cubeEffect.Texture = cubeTexture;
        int offset;

		foreach (EffectPass pass in cubeEffect.CurrentTechnique.Passes)
		{
			pass.Apply();
			// Splits large arrays into calls of 4000 triangles (12000 vertices). Here
			// GetUpperBound is 443, so 443 − 0 > 12000 is false, the loop body never runs, offset
			// stays 0, and the final call draws (443 + 1 − 0) / 3 = 148 triangles.
			for (offset = 0; _vertices.GetUpperBound(0) - offset > 4000 * 3; offset += 4000 * 3)
			{
				device.DrawUserPrimitives(
					PrimitiveType.TriangleList,
					_vertices, offset,
					4000);
			}
			device.DrawUserPrimitives(
				PrimitiveType.TriangleList,
				_vertices, offset,
				(_vertices.GetUpperBound(0) + 1 - offset) / 3);
		}
    }
	
	/// <summary>
	/// Every AddCube call writes at the shared currentV, so the call order fixes where each part
	/// lives in _vertices. Sizes here are half-extents: AddCube puts corners at position ± size.
	/// </summary>
	private void ConstructCube()
    {
        _vertices = new VertexPositionNormalTexture[NUM_VERTICES];
        int currentV=0;
        // Half-extents (0.38, 0.375, 0.375), so the body spans 0.76 × 0.75 × 0.75 around the
        // origin. pieceSize is (0.095, 0.09375, 0.09375); its Z comes from size.Y, which equals
        // size.Z here.
        Vector3 size = new Vector3(0.76f,0.75f,0.75f) / 2f;
        Vector3 pieceSize = new Vector3(size.X / 4f, size.Y / 4f, size.Y / 4f);
        Vector3 position = new Vector3(0, 0, 0);

        //positionsi transformations géométriques concernant les diverses parties du corps
        Vector3 posCubeEpauleGauche = new Vector3(pieceSize.X, pieceSize.Y, size.Z + pieceSize.Z);
        // The left shoulder centre is (0.095, 0.09375, 0.46875), so its −Z face lies at z = 0.375
        // on the body's +Z face; that is why its AddCube call skips drawFront. The mirrored right
        // shoulder touches at z = −0.375 and skips drawBack.
        Vector3 posCubeEpauleDroite = new Vector3(posCubeEpauleGauche.X, posCubeEpauleGauche.Y, -posCubeEpauleGauche.Z);
        // The hip centre at y = −0.46875 puts its top at −0.375, the body's bottom, which is why
        // the hip cubes skip drawTop.
        Vector3 posCubeHancheGauche = new Vector3(pieceSize.X*2, -size.Y - pieceSize.Y, pieceSize.Z * 2);
        Vector3 posCubeHancheDroite = new Vector3(posCubeHancheGauche.X, posCubeHancheGauche.Y, -posCubeHancheGauche.Z);
        // The jetpack X of 0.475 puts each block's −X face at 0.38, on the body surface, so no
        // jetpack block draws its left face. Blocks are 0.1875 tall and stack flush: the top one
        // spans y 0 to 0.1875, the middle −0.1875 to 0, and the lowest −0.375 to −0.1875. So only
        // the top block draws its top and only the lowest draws its bottom.
        Vector3 posCubeJetpackHaut = new Vector3(size.X+pieceSize.X, pieceSize.Y, pieceSize.Z*2);
        Vector3 posCubeJetpackGauche1 = new Vector3(size.X + pieceSize.X, -pieceSize.Y, pieceSize.Z * 2);
        Vector3 posCubeJetpackGauche2 = new Vector3(size.X + pieceSize.X, -pieceSize.Y*3, pieceSize.Z * 2);
        Vector3 posCubeJetpackDroite1 = new Vector3(posCubeJetpackHaut.X, posCubeJetpackHaut.Y, -posCubeJetpackHaut.Z);
        Vector3 posCubeJetpackDroite2 = new Vector3(posCubeJetpackGauche1.X, posCubeJetpackGauche1.Y, -posCubeJetpackGauche1.Z);
        Vector3 posCubeJetpackDroite3 = new Vector3(posCubeJetpackGauche2.X, posCubeJetpackGauche2.Y, -posCubeJetpackGauche2.Z);
        // For the lowest left block: y = −0.28125 − 0.09375 = −0.375, the centre of its bottom
        // face.
        jpGaucheTrouPosition = new Vector3(posCubeJetpackGauche2.X, posCubeJetpackGauche2.Y - pieceSize.Y, posCubeJetpackGauche2.Z);
        jpDroiteTrouPosition = new Vector3(posCubeJetpackDroite3.X, posCubeJetpackDroite3.Y - pieceSize.Y, posCubeJetpackDroite3.Z);
        jpGaucheTrouNormal = new Vector3(0, -1, 0);
        jpDroiteTrouNormal = new Vector3(0, -1, 0);

        // Each call advances currentV by 6 per face whose flag is true; for example this shoulder
        // draws 5 faces, which is 30 vertices.
        AddCube(posCubeEpauleGauche, pieceSize, ref currentV, false, true, true, true, true, true, IDXTEX_BRAS_ALL, IDXTEX_BRAS_ALL, IDXTEX_BRAS_ALL, IDXTEX_BRAS_ALL, IDXTEX_BRAS_ALL, IDXTEX_BRAS_ALL);
        AddCube(position, size, ref currentV, true, true, true, true, true, true, IDXTEX_CORP_FRONT, IDXTEX_CORP_LEFT, IDXTEX_CORP_TOP, IDXTEX_CORP_RIGHT, IDXTEX_CORP_BOTTOM, IDXTEX_CORP_BACK);
        AddCube(posCubeHancheGauche, pieceSize, ref currentV, true, true, false, true, true, true, IDXTEX_JAMBE_ALL, IDXTEX_JAMBE_ALL, IDXTEX_JAMBE_ALL, IDXTEX_JAMBE_ALL, IDXTEX_JAMBE_ALL, IDXTEX_JAMBE_ALL);
        AddCube(posCubeHancheDroite, pieceSize, ref currentV, true, true, false, true, true, true, IDXTEX_JAMBE_ALL, IDXTEX_JAMBE_ALL, IDXTEX_JAMBE_ALL, IDXTEX_JAMBE_ALL, IDXTEX_JAMBE_ALL, IDXTEX_JAMBE_ALL);
        // Because AddCube swaps the left and right IDs, IDXTEX_JETPACK_LEFT3 ends up on the +X
        // face drawn by drawRight, and the 0 given as the right ID goes to the left face, which is
        // not drawn.
        AddCube(posCubeJetpackHaut, pieceSize, ref currentV, true, false, true, true, false, true, IDXTEX_JETPACK_FRONT3, IDXTEX_JETPACK_LEFT3, IDXTEX_JETPACK_TOP, 0, 0, IDXTEX_JETPACK_BACK3);
        AddCube(posCubeJetpackDroite1, pieceSize, ref currentV, true, false, true, true, false, true, IDXTEX_JETPACK_FRONT3, IDXTEX_JETPACK_LEFT3, IDXTEX_JETPACK_TOP, 0, 0, IDXTEX_JETPACK_BACK3);
        AddCube(posCubeJetpackGauche1, pieceSize, ref currentV, true, false, false, true, false, true, IDXTEX_JETPACK_FRONT1, IDXTEX_JETPACK_LEFT2, 0, 0, 0, IDXTEX_JETPACK_BACK2);
        AddCube(posCubeJetpackDroite2, pieceSize, ref currentV, true, false, false, true, false, true, IDXTEX_JETPACK_FRONT1, IDXTEX_JETPACK_LEFT2, 0, 0, 0, IDXTEX_JETPACK_BACK2);
        AddCube(posCubeJetpackGauche2, pieceSize, ref currentV, true, false, false, true, true, true, IDXTEX_JETPACK_FRONT1, IDXTEX_JETPACK_LEFT1, 0, 0, IDXTEX_JETPACK_BAS, IDXTEX_JETPACK_BACK1);
        AddCube(posCubeJetpackDroite3, pieceSize, ref currentV, true, false, false, true, true, true, IDXTEX_JETPACK_FRONT1, IDXTEX_JETPACK_LEFT1, 0, 0, IDXTEX_JETPACK_BAS, IDXTEX_JETPACK_BACK1);
        // Adds only the body's −Z face again, with the same corners and atlas cell as the first
        // body cube's front.
        AddCube(position, size, ref currentV, true, false, false, false, false, false, IDXTEX_CORP_FRONT, IDXTEX_CORP_LEFT, IDXTEX_CORP_TOP, IDXTEX_CORP_RIGHT, IDXTEX_CORP_BOTTOM, IDXTEX_CORP_BACK);
        AddCube(posCubeEpauleDroite, pieceSize, ref currentV, true, true, true, true, true, false, IDXTEX_BRAS_ALL, IDXTEX_BRAS_ALL, IDXTEX_BRAS_ALL, IDXTEX_BRAS_ALL, IDXTEX_BRAS_ALL, IDXTEX_BRAS_ALL);

        // Arm half-extents are (0.19, 0.28125, 0.09375). The left hand centre sits 3.5 pieces
        // below the shoulder and one piece further out in Z, at (0.095, −0.234375, 0.5625).
        Vector3 sizeBras = new Vector3(pieceSize.X * 2, pieceSize.Y * 3, pieceSize.Z);
        Vector3 posCubeMainGaucheBas=new Vector3(posCubeEpauleGauche.X,posCubeEpauleGauche.Y-pieceSize.Y*3.5f,posCubeEpauleGauche.Z+pieceSize.Z);
        Vector3 posCubeMainDroiteBas=new Vector3(posCubeEpauleDroite.X,posCubeEpauleDroite.Y-pieceSize.Y*3.5f,posCubeEpauleDroite.Z-pieceSize.Z);
        // Leg half-extents are (0.285, 0.09375, 0.1875). The left leg centre is (0.19 − 0.19,
        // −0.46875 − 0.1875, 0.1875), which is (0, −0.65625, 0.1875).
        Vector3 sizeJambes = new Vector3(pieceSize.X * 3, pieceSize.Y, pieceSize.Z * 2);
        Vector3 posCubePiedGaucheHaut = new Vector3(posCubeHancheGauche.X - pieceSize.X * 2, posCubeHancheGauche.Y - pieceSize.Y*2, posCubeHancheGauche.Z);
        Vector3 posCubePiedDroiteHaut = new Vector3(posCubeHancheDroite.X - pieceSize.X * 2, posCubeHancheDroite.Y - pieceSize.Y*2, posCubeHancheDroite.Z);
 
        //points de rotation des bras et jambes
        rotCenter_MainGauche = new Vector3(posCubeEpauleGauche.X, posCubeEpauleGauche.Y, posCubeEpauleGauche.Z);
        // Arms pivot at the shoulder cube centre. Legs pivot 1.5 pieces along +X and half a piece
        // up from the leg centre, for example (0.1425, −0.609375, 0.1875) for the left leg.
        rotCenter_MainDroite = new Vector3(posCubeEpauleDroite.X, posCubeEpauleDroite.Y, posCubeEpauleDroite.Z);
        rotCenter_PiedGauche = new Vector3(posCubePiedGaucheHaut.X + pieceSize.X * 1.5f, posCubePiedGaucheHaut.Y + pieceSize.Y * 0.5f, posCubePiedGaucheHaut.Z);
        rotCenter_PiedDroite = new Vector3(posCubePiedDroiteHaut.X + pieceSize.X * 1.5f, posCubePiedDroiteHaut.Y + pieceSize.Y * 0.5f, posCubePiedDroiteHaut.Z);

        //positions des cubes bas des bras et jambes avant rotation. A partir de la on desinne les cubes
        //pour les membres, et on applique les rotations aux vertices. On n'utilise donc pas la matrice 
        //du shader pour les membres!

        _idxOf_vMainGauche = currentV;
        // All six faces are drawn, so this cube is exactly 36 vertices, and the snapshot loop
        // below can reach back 36 from currentV.
        AddCube(posCubeMainGaucheBas, sizeBras, ref currentV, true, true, true, true, true, true, IDXTEX_MAINGAUCHE_FRONT, IDXTEX_MAINGAUCHE_LEFT, IDXTEX_MAINGAUCHE_TOP, IDXTEX_MAINGAUCHE_RIGHT, IDXTEX_MAINGAUCHE_BOTTOM, IDXTEX_MAINGAUCHE_BACK);
        for (int i = 0; i < 36; i++)
        {
            // currentV − 36 + i equals _idxOf_vMainGauche + i, because AddCube just advanced
            // currentV by exactly 36.
            int idx = currentV + i - 36;
            // VertexPositionNormalTexture is a struct, so the snapshot holds its own values and
            // later writes to _vertices leave it untouched.
            _vMainGauche[i] = new VertexPositionNormalTexture(_vertices[idx].Position, _vertices[idx].Normal, _vertices[idx].TextureCoordinate);
        }

        _idxOf_vMainDroite = currentV;
        AddCube(posCubeMainDroiteBas, sizeBras, ref currentV, true, true, true, true, true, true, IDXTEX_MAINDROITE_FRONT, IDXTEX_MAINDROITE_LEFT, IDXTEX_MAINDROITE_TOP, IDXTEX_MAINDROITE_RIGHT, IDXTEX_MAINDROITE_BOTTOM, IDXTEX_MAINDROITE_BACK);
        for (int i = 0; i < 36; i++)
        {
            int idx = currentV + i - 36;
            _vMainDroite[i] = new VertexPositionNormalTexture(_vertices[idx].Position, _vertices[idx].Normal, _vertices[idx].TextureCoordinate);
        }

        _idxOf_vPiedGauche = currentV;
        // Same capture pattern as the arms: record the start, add a six-faced cube, then snapshot
        // its 36 vertices.
        AddCube(posCubePiedGaucheHaut, sizeJambes, ref currentV, true, true, true, true, true, true, IDXTEX_PIEDGAUCHE_FRONT, IDXTEX_PIEDGAUCHE_LEFT, IDXTEX_PIEDGAUCHE_TOP, IDXTEX_PIEDGAUCHE_RIGHT, IDXTEX_PIEDGAUCHE_BOTTOM, IDXTEX_PIEDGAUCHE_BACK);
        for (int i = 0; i < 36; i++)
        {
            int idx = currentV + i - 36;
            _vPiedGauche[i] = new VertexPositionNormalTexture(_vertices[idx].Position, _vertices[idx].Normal, _vertices[idx].TextureCoordinate);
        }

        _idxOf_vPiedDroite = currentV;
        AddCube(posCubePiedDroiteHaut, sizeJambes, ref currentV, true, true, true, true, true, true, IDXTEX_PIEDDROITE_FRONT, IDXTEX_PIEDDROITE_LEFT, IDXTEX_PIEDDROITE_TOP, IDXTEX_PIEDDROITE_RIGHT, IDXTEX_PIEDDROITE_BOTTOM, IDXTEX_PIEDDROITE_BACK);
        for (int i = 0; i < 36; i++)
        {
            int idx = currentV + i - 36;
            _vPiedDroite[i] = new VertexPositionNormalTexture(_vertices[idx].Position, _vertices[idx].Normal, _vertices[idx].TextureCoordinate);
        }
    }

    /// <summary>
    /// Example: cubeID 7 gives x = 7, y = 0, so textureTopLeft = (0.8 − 0.0055555557, 0.0055555557)
    /// and textureTopRight = (0.7 + 0.0055555557, 0.0055555557). The "Left" outputs take the cell's
    /// larger u. IDs 0 to 99 stay inside the 0–1 UV range, while 100 or more give v past 1.
    /// </summary>
    private void initTexCoords(short cubeID, out Vector2 textureTopLeft, out Vector2 textureTopRight, out Vector2 textureBottomLeft, out Vector2 textureBottomRight)
    {
        int x = cubeID % MASTER_TEX_WIDTH;
        int y = cubeID / MASTER_TEX_WIDTH;

        textureTopLeft = new Vector2((x + 1) * TEX_X_MULT - BORDER_WIDTH, y * TEX_Y_MULT + BORDER_HEIGHT);
        textureTopRight = new Vector2(x * TEX_X_MULT + BORDER_WIDTH, y * TEX_Y_MULT + BORDER_HEIGHT);
        textureBottomLeft = new Vector2((x + 1) * TEX_X_MULT - BORDER_WIDTH, (y + 1) * TEX_Y_MULT - BORDER_HEIGHT);
        textureBottomRight = new Vector2(x * TEX_X_MULT + BORDER_WIDTH, (y + 1) * TEX_Y_MULT - BORDER_HEIGHT);
    }
    /// <summary>
    /// Angles are in radians: Y is yaw, X is pitch and Z is roll. With XNA's row vectors the
    /// product reads left to right: move the pivot to the origin, rotate, then move back. For legs
    /// the extra translation is added after the rotation, so the leg is shifted without that shift
    /// being rotated. Only Position is rewritten, so normals and UVs keep their rest-pose values.
    /// </summary>
    public void SetTransformations(Vector3 rotMainGauche, Vector3 rotMainDroite, Vector3 rotPiedGauche, Vector3 rotPiedDroite, Vector3 translationPiedGauche, Vector3 translationPiedDroite)
    {
        Matrix transformMainGauche = Matrix.Identity
            * Matrix.CreateTranslation(-rotCenter_MainGauche)
            * Matrix.CreateFromYawPitchRoll(rotMainGauche.Y, rotMainGauche.X, rotMainGauche.Z)
            * Matrix.CreateTranslation(rotCenter_MainGauche);
        Matrix transformMainDroite = Matrix.Identity
            * Matrix.CreateTranslation(-rotCenter_MainDroite)
            * Matrix.CreateFromYawPitchRoll(rotMainDroite.Y, rotMainDroite.X, rotMainDroite.Z)
            * Matrix.CreateTranslation(rotCenter_MainDroite);
        Matrix transformPiedGauche = Matrix.Identity
            * Matrix.CreateTranslation(-rotCenter_PiedGauche)
            * Matrix.CreateFromYawPitchRoll(rotPiedGauche.Y, rotPiedGauche.X, rotPiedGauche.Z)
            * Matrix.CreateTranslation(rotCenter_PiedGauche + translationPiedGauche);
        Matrix transformPiedDroite = Matrix.Identity
            * Matrix.CreateTranslation(-rotCenter_PiedDroite)
            * Matrix.CreateFromYawPitchRoll(rotPiedDroite.Y, rotPiedDroite.X, rotPiedDroite.Z)
            * Matrix.CreateTranslation(rotCenter_PiedDroite + translationPiedDroite);
        // Rewrites the four limb ranges in _vertices from the rest-pose copies; the body and the
        // other parts are never moved here.
        for (int i = 0; i < 36; i++)
        {
            _vertices[i + _idxOf_vMainGauche].Position = Vector3.Transform(_vMainGauche[i].Position, transformMainGauche);
            _vertices[i + _idxOf_vMainDroite].Position = Vector3.Transform(_vMainDroite[i].Position, transformMainDroite);
            _vertices[i + _idxOf_vPiedGauche].Position = Vector3.Transform(_vPiedGauche[i].Position, transformPiedGauche);
            _vertices[i + _idxOf_vPiedDroite].Position = Vector3.Transform(_vPiedDroite[i].Position, transformPiedDroite);
        }
    }
    /// <summary>
    /// Writes two triangles (six vertices) for each face whose flag is true, in the order front,
    /// top, bottom, left, right, back, advancing currentV as it goes. A face whose flag is false
    /// consumes no slot, and its ID is ignored. The caller must leave enough room in _vertices, or
    /// the write throws IndexOutOfRangeException.
    /// </summary>
    private void AddCube(Vector3 position, Vector3 size, ref int currentV, bool drawFront, bool drawLeft, bool drawTop, bool drawRight, bool drawBottom, bool drawBack, short frontCubeID, short leftCubeID, short topCubeID, short rightCubeID, short bottomCubeID, short backCubeID)
    {
        //permutation des left et right pour avoir le bon sens de la texture sur les côtés des jambes
        short temp = leftCubeID;
        // Only the texture IDs swap; drawLeft and drawRight keep their meaning, so the face at −X
        // uses the ID passed as right, and the face at +X uses the ID passed as left.
        leftCubeID = rightCubeID;
        rightCubeID = temp;

        // "Front" means z = position.Z − size.Z, "Left" x = position.X − size.X, and "Top" y =
        // position.Y + size.Y.
        Vector3 topLeftFront = position + new Vector3(-1, 1, -1) * size;
        Vector3 topLeftBack = position + new Vector3(-1, 1, 1) * size;
        Vector3 topRightFront = position + new Vector3(1, 1, -1) * size;
        Vector3 topRightBack = position + new Vector3(1, 1, 1) * size;
        Vector3 bottomLeftFront = position + new Vector3(-1, -1, -1) * size;
        Vector3 bottomLeftBack = position + new Vector3(-1, -1, 1) * size;
        Vector3 bottomRightFront = position + new Vector3(1, -1, -1) * size;
        Vector3 bottomRightBack = position + new Vector3(1, -1, 1) * size;

        Vector3 normalFront = new Vector3(0, 0, 1) * size;
        Vector3 normalBack = new Vector3(0, 0, -1) * size;
        Vector3 normalTop = new Vector3(0, 1, 0) * size;
        Vector3 normalBottom = new Vector3(0, -1, 0) * size;
        Vector3 normalLeft = new Vector3(-1, 0, 0) * size;
        Vector3 normalRight = new Vector3(1, 0, 0) * size;

        if (drawFront)
        {
            Vector2 textureTopLeft;
            Vector2 textureTopRight;
            Vector2 textureBottomLeft;
            Vector2 textureBottomRight;
            initTexCoords(frontCubeID, out textureTopLeft, out textureTopRight, out textureBottomLeft, out textureBottomRight);
            // Two triangles share the diagonal from bottom-left to top-right; the UV corners
            // follow the names returned by initTexCoords.
            _vertices[currentV++] = new VertexPositionNormalTexture(topLeftFront, normalFront, textureTopLeft);
            _vertices[currentV++] = new VertexPositionNormalTexture(bottomLeftFront, normalFront, textureBottomLeft);
            _vertices[currentV++] = new VertexPositionNormalTexture(topRightFront, normalFront, textureTopRight);
            _vertices[currentV++] = new VertexPositionNormalTexture(bottomLeftFront, normalFront, textureBottomLeft);
            _vertices[currentV++] = new VertexPositionNormalTexture(bottomRightFront, normalFront, textureBottomRight);
            _vertices[currentV++] = new VertexPositionNormalTexture(topRightFront, normalFront, textureTopRight);
        }
        if (drawTop)
        {
            Vector2 textureTopLeft;
            Vector2 textureTopRight;
            Vector2 textureBottomLeft;
            Vector2 textureBottomRight;
            initTexCoords(topCubeID, out textureTopLeft, out textureTopRight, out textureBottomLeft, out textureBottomRight);
            // On the top face the front edge takes the bottom of the atlas cell and the back edge
            // takes its top.
            _vertices[currentV++] = new VertexPositionNormalTexture(topLeftFront, normalTop, textureBottomLeft);
            _vertices[currentV++] = new VertexPositionNormalTexture(topRightBack, normalTop, textureTopRight);
            _vertices[currentV++] = new VertexPositionNormalTexture(topLeftBack, normalTop, textureTopLeft);
            _vertices[currentV++] = new VertexPositionNormalTexture(topLeftFront, normalTop, textureBottomLeft);
            _vertices[currentV++] = new VertexPositionNormalTexture(topRightFront, normalTop, textureBottomRight);
            _vertices[currentV++] = new VertexPositionNormalTexture(topRightBack, normalTop, textureTopRight);
        }
        if (drawBottom)
        {
            Vector2 textureTopLeft;
            Vector2 textureTopRight;
            Vector2 textureBottomLeft;
            Vector2 textureBottomRight;
            initTexCoords(bottomCubeID, out textureTopLeft, out textureTopRight, out textureBottomLeft, out textureBottomRight);
            // On the bottom face the front edge takes the top of the atlas cell and the back edge
            // takes its bottom.
            _vertices[currentV++] = new VertexPositionNormalTexture(bottomLeftFront, normalBottom, textureTopLeft);
            _vertices[currentV++] = new VertexPositionNormalTexture(bottomLeftBack, normalBottom, textureBottomLeft);
            _vertices[currentV++] = new VertexPositionNormalTexture(bottomRightBack, normalBottom, textureBottomRight);
            _vertices[currentV++] = new VertexPositionNormalTexture(bottomLeftFront, normalBottom, textureTopLeft);
            _vertices[currentV++] = new VertexPositionNormalTexture(bottomRightBack, normalBottom, textureBottomRight);
            _vertices[currentV++] = new VertexPositionNormalTexture(bottomRightFront, normalBottom, textureTopRight);
        }
        if (drawLeft)
        {
            Vector2 textureTopLeft;
            Vector2 textureTopRight;
            Vector2 textureBottomLeft;
            Vector2 textureBottomRight;
            initTexCoords(leftCubeID, out textureTopLeft, out textureTopRight, out textureBottomLeft, out textureBottomRight);
            // Uses the ID that was passed as right, because of the swap at the start of the
            // method.
            _vertices[currentV++] = new VertexPositionNormalTexture(topLeftFront, normalLeft, textureTopRight);
            _vertices[currentV++] = new VertexPositionNormalTexture(bottomLeftBack, normalLeft, textureBottomLeft);
            _vertices[currentV++] = new VertexPositionNormalTexture(bottomLeftFront, normalLeft, textureBottomRight);
            _vertices[currentV++] = new VertexPositionNormalTexture(topLeftBack, normalLeft, textureTopLeft);
            _vertices[currentV++] = new VertexPositionNormalTexture(bottomLeftBack, normalLeft, textureBottomLeft);
            _vertices[currentV++] = new VertexPositionNormalTexture(topLeftFront, normalLeft, textureTopRight);
        }
        if (drawRight)
        {
            Vector2 textureTopLeft;
            Vector2 textureTopRight;
            Vector2 textureBottomLeft;
            Vector2 textureBottomRight;
            initTexCoords(rightCubeID, out textureTopLeft, out textureTopRight, out textureBottomLeft, out textureBottomRight);
            // Uses the ID that was passed as left, because of the swap at the start of the method.
            _vertices[currentV++] = new VertexPositionNormalTexture(topRightFront, normalRight, textureTopLeft);
            _vertices[currentV++] = new VertexPositionNormalTexture(bottomRightFront, normalRight, textureBottomLeft);
            _vertices[currentV++] = new VertexPositionNormalTexture(bottomRightBack, normalRight, textureBottomRight);
            _vertices[currentV++] = new VertexPositionNormalTexture(topRightBack, normalRight, textureTopRight);
            _vertices[currentV++] = new VertexPositionNormalTexture(topRightFront, normalRight, textureTopLeft);
            _vertices[currentV++] = new VertexPositionNormalTexture(bottomRightBack, normalRight, textureBottomRight);
        }
        if (drawBack)
        {
            Vector2 textureTopLeft;
            Vector2 textureTopRight;
            Vector2 textureBottomLeft;
            Vector2 textureBottomRight;
            initTexCoords(backCubeID, out textureTopLeft, out textureTopRight, out textureBottomLeft, out textureBottomRight);
            // The back face pairs the top-left corner with textureTopRight and the top-right
            // corner with textureTopLeft, and likewise on the bottom edge.
            _vertices[currentV++] = new VertexPositionNormalTexture(topLeftBack, normalBack, textureTopRight);
            _vertices[currentV++] = new VertexPositionNormalTexture(topRightBack, normalBack, textureTopLeft);
            _vertices[currentV++] = new VertexPositionNormalTexture(bottomLeftBack, normalBack, textureBottomRight);
            _vertices[currentV++] = new VertexPositionNormalTexture(bottomLeftBack, normalBack, textureBottomRight);
            _vertices[currentV++] = new VertexPositionNormalTexture(topRightBack, normalBack, textureTopLeft);
            _vertices[currentV++] = new VertexPositionNormalTexture(bottomRightBack, normalBack, textureBottomLeft);
        }
    }
}
