/*
 * Runs a fixed pool of up to 1500 tinted, textured box particles for wind effects with XNA. The
 * constructor builds three vertex templates (a cube and two stretched boxes) through AddCube and
 * initTexCoords, and prefills the shared vertex buffer. AddWindParticle picks a template, a start
 * point inside a disc and a speed, then claims a free slot through AddParticle. Tick must run
 * before Draw each frame. It ages and moves particles and repacks the active ones at the front of
 * _vertices, and Draw uses that count to submit triangles in batches with depth writes off.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Linq;


public class ParticleColoredManager
{
    /// <summary>
    /// Pool size. It also caps the vertex buffer at MAX_PARTICLE times VERT_COUNT_PER_CUBE
    /// vertices.
    /// </summary>
    private const int MAX_PARTICLE = 1500;
    private const int TEMPLATE_COUNT = 3;

    /// <summary>
    /// Number of vertices copied per particle into _vertices each Tick: one face of two triangles.
    /// Each template still holds 36 vertices covering all six faces.
    /// </summary>
    private const int VERT_COUNT_PER_CUBE = 6;


    /// <summary>
    /// Template 1 uses these full values as its length and thickness; template 2 scales both by 2/3
    /// (see the constructor).
    /// </summary>
    public const float MAX_ELLONGATION = 5f;
    public const float MIN_THICKNESS = 0.1f;

    public const int SQUARE_PIXEL_WIDTH = 16;
    public const int SQUARE_PIXEL_HEIGHT = 16;
    public const int MASTER_TEX_WIDTH = 100;  // in pixels. How wide the texture image is.
    public const int MASTER_TEX_HEIGHT = 51;   // in pixels
    public const float TEX_X_MULT = 1.0f / MASTER_TEX_WIDTH;  // Multiply by identifier to get top left corner.
    public const float TEX_Y_MULT = 1.0f / MASTER_TEX_HEIGHT;

	// These borders prevent textures from bleeding onto adjacent textures
	public const float BORDER_WIDTH = 0.00055555557f;  // This moves starting points for textures right
	public const float BORDER_HEIGHT = 0.0010893246f; // This moves starting points for textures down

    private Texture2D cubeTexture;
    private BasicEffect effect;
	/// <summary>
	/// Installed only for the duration of DrawCore. With depth writes off, particles write nothing
	/// to the depth buffer, so they cannot block geometry or other particles drawn after them.
	/// </summary>
	private DepthStencilState depthBufferState;

    /// <summary>
    /// Fixed slots. Default structs start with IsActive false, so the pool begins empty. Slot order
    /// is not the draw order.
    /// </summary>
    private ParticleColored[] _particles = new ParticleColored[MAX_PARTICLE];
    /// <summary>
    /// Number of active particles that the last Tick packed at the front of _vertices. Draw derives
    /// its vertex count from it.
    /// </summary>
    private int currentActiveParticle = 0;
    /// <summary>
    /// Slot where AddParticle starts its circular search. It may equal MAX_PARTICLE, which the
    /// modulo there wraps to 0.
    /// </summary>
    private int nextParticle = 0;


    /// <summary>
    /// One 36-vertex box per template, centred on the origin; Tick adds a particle's position to
    /// it.
    /// </summary>
    public VertexPositionColorTexture[][] _verticesTemplate = new VertexPositionColorTexture[TEMPLATE_COUNT][];
    /// <summary>
    /// Shared draw buffer. Tick overwrites only positions, so colors and texture coordinates come
    /// from the constructor's prefill.
    /// </summary>
    public VertexPositionColorTexture[] _vertices = new VertexPositionColorTexture[MAX_PARTICLE * VERT_COUNT_PER_CUBE];

    /// <summary>
    /// Per-template extent that AddWindParticle subtracts when computing lifetimes: particleSize
    /// for template 0, the long dimension otherwise.
    /// </summary>
    public float[] template_ellongation = new float[TEMPLATE_COUNT];


    /// <summary>
    /// XNAGame.GameInst.GraphicsDevice must already exist, because the BasicEffect is created on
    /// it. Every face of every template uses the same cid, so all templates sample one texture
    /// cell.
    /// </summary>
    public ParticleColoredManager(Texture2D pCubeTexture, short cid, float particleSize, bool horizontal)
    {

        cubeTexture = pCubeTexture;
		depthBufferState = new DepthStencilState()
		{
			DepthBufferWriteEnable = false
		};

		effect = new BasicEffect(XNAGame.GameInst.GraphicsDevice)
		{
			VertexColorEnabled = true,
			TextureEnabled = true
		};


        for (int i = 0; i < TEMPLATE_COUNT; ++i)
        {
            // 36 vertices, six faces of six vertices each, which is exactly what AddCube writes
            // with all faces enabled.
            _verticesTemplate[i] = new VertexPositionColorTexture[VERT_COUNT_PER_CUBE * 6];
        }

        int currentVertice = 0;

        template_ellongation[0] = particleSize;

        for (int i = 0; i < TEMPLATE_COUNT; i++)
        {
            Vector3 size = new Vector3(particleSize, particleSize, particleSize);

            if (i != 0)
            {
                // Worked values for TEMPLATE_COUNT 3: i=1 gives a factor of 3/3, so length 5 and
                // thickness 0.1; i=2 gives 2/3, so length about 3.33 and thickness about 0.067.
                float longV = (float)(TEMPLATE_COUNT - i+1) / TEMPLATE_COUNT * MAX_ELLONGATION;
                float thiV = (float)(TEMPLATE_COUNT - i+1) / TEMPLATE_COUNT * MIN_THICKNESS;
                template_ellongation[i] = longV;

                // Stretches the box along X when horizontal, otherwise along Y; the other two axes
                // get the thickness.
                if(horizontal)
                {
                    size = new Vector3( longV, thiV, thiV);
                }
                else{
                     size = new Vector3( thiV, longV, thiV);
                }
            }

            // Each template is written from index 0 of its own array.
            currentVertice = 0;

            // The color is 0.1 on every channel, a dim and mostly transparent tint applied over
            // the texture.
            AddCube(i, Vector3.Zero,
                size,
                ref currentVertice,
                front: true, left: true, top: true, right: true, bottom: true, back: true,
                frontCubeID: cid, leftCubeID: cid, topCubeID: cid, rightCubeID: cid, bottomCubeID: cid, backCubeID: cid, //index in texture
                color: new Color(0.1f, 0.1f, 0.1f, 0.1f));
        }


        // Prefills every slot from template 0 so color and texture coordinates are in place. This
        // works for any template, because all of them share the same cid and color.
        for (int i = 0; i < MAX_PARTICLE; i++)
        {
            for (int j = 0; j < VERT_COUNT_PER_CUBE; ++j)
            {
                _vertices[i * VERT_COUNT_PER_CUBE + j] = _verticesTemplate[0][j];
            }
        }
    }

    /// <summary>
    /// Advances one step and rebuilds the draw buffer. Call it before Draw, since Draw reads the
    /// count it leaves behind.
    /// </summary>
    public void Tick()
    {
        // Mark all particles as inactive if it passed the limit
        for (int i = 0; i < MAX_PARTICLE; i++)
        {
            if (_particles[i].IsActive)
            {
                // Lifetime is counted in Tick calls. A particle added with a lifetime of 1 or less
                // is deactivated on its first Tick without moving.
                _particles[i].RemainingLifeTime--;

                if (_particles[i].RemainingLifeTime <= 0)
                {
                    _particles[i].IsActive = false;
                }
                else
                {
                    _particles[i].Position += _particles[i].Direction;
                }
            }
        }


        // Second pass compacts the buffer: the k-th active particle in slot order writes vertices
        // 6k to 6k+5, so inactive slots leave no gaps. Vertices past 6*count keep stale data but
        // are not drawn.
        currentActiveParticle = 0;
        for (int i = 0; i < MAX_PARTICLE; i++)
        {
            if (_particles[i].IsActive)
            {
                int tmpIndex = currentActiveParticle * VERT_COUNT_PER_CUBE;

                for (int j = 0; j < VERT_COUNT_PER_CUBE; ++j)
                {
                    // Only positions change. The template's offset plus the particle position
                    // places the box in world space.
                    _vertices[tmpIndex].Position.X = _verticesTemplate[_particles[i].TemplateIdx][j].Position.X + _particles[i].Position.X;
                    _vertices[tmpIndex].Position.Y = _verticesTemplate[_particles[i].TemplateIdx][j].Position.Y + _particles[i].Position.Y;
                    _vertices[tmpIndex].Position.Z = _verticesTemplate[_particles[i].TemplateIdx][j].Position.Z + _particles[i].Position.Z;

                    tmpIndex++;
                }

                currentActiveParticle++;
            }
        }
    }


    /// <summary>
    /// Scans at most MAX_PARTICLE slots circularly from nextParticle and fills the first inactive
    /// one. Example: nextParticle 1499 checks 1499, then 0, 1 and so on. If every slot is active,
    /// the particle is dropped without notice.
    /// </summary>
    private void AddParticle(int templateIdx, Vector3 Position, Vector3 Direction, int RemainingLifeTime)
    {
        for (int i = nextParticle; i < nextParticle + MAX_PARTICLE; ++i)
        {
            int currentIdx = i % MAX_PARTICLE;

            if (!_particles[currentIdx].IsActive)
            {
                _particles[currentIdx].IsActive = true;
                _particles[currentIdx].TemplateIdx = templateIdx;
                _particles[currentIdx].Position = Position;
                _particles[currentIdx].Direction = Direction;
                _particles[currentIdx].RemainingLifeTime = RemainingLifeTime;

                // The next search starts just past the claimed slot, so slots freed behind it are
                // reused only after the search wraps.
                nextParticle = currentIdx + 1;

                return;
            }
        }
    }

    /// <summary>
    /// Spawns one particle at a random point inside a disc of radius minus 0.5 around Position. It
    /// moves along Direction, scaled by a speed that grows with the template index.
    /// </summary>
    public void AddWindParticle(Vector2 Position, Vector2 Direction, float radius, float power)
    {
        float usingRadius = radius - .5f;

        Vector3 posVector3;

        int templateIdx = MathH.RandomInt(0, TEMPLATE_COUNT-1);

        float speed = 0.006f;
        float width = 10f;

        // Evaluates to 0.1, 0.2 or 0.3 per tick for templates 0, 1 and 2: 0.006 * 10 * 5 = 0.3,
        // times (idx+1)/3.
        float particle_speed = speed * width * ((templateIdx + 1) / 3f) * 5f;

        Vector2 shift = new Vector2(radius, radius);
        // X is drawn across the whole disc, then Y is bounded by the circle at that X. The point
        // therefore lies inside the disc, though not uniformly over its area. The initial radius
        // values are overwritten.
        shift.X = MathH.RandomFloat(-usingRadius, usingRadius);

        float limit_y = (float)Math.Sqrt(usingRadius * usingRadius - shift.X * shift.X);
        shift.Y = MathH.RandomFloat(-limit_y, limit_y);

        // With no X motion, the disc offset spreads along X. Otherwise it spreads along Y and the
        // start is pulled back one Direction step on X. Z is centred at 5.
        if (Direction.X == 0)
        {
            posVector3 = new Vector3(Position.X + shift.X, Position.Y, 5f + shift.Y);
        }
        else
        {
            posVector3 = new Vector3(Position.X - Direction.X, Position.Y + shift.X, 5f + shift.Y);
        }

        // Lifetime is 2 + power minus the template's extent, divided by the speed and truncated.
        // Example: template 2 with power 3 gives (5 - 3.33) / 0.3 ≈ 5.6, so 5 ticks; template 0
        // with particleSize 0.5 and power 3 gives (5 - 0.5) / 0.1 = 45 ticks.
        AddParticle(templateIdx: templateIdx,
            Position: posVector3,
            Direction: new Vector3(Direction.X * particle_speed, Direction.Y * particle_speed, 0),
            RemainingLifeTime: (int)((2 + power - template_ellongation[templateIdx]) / particle_speed));
    }

    /// <summary>
    /// Passes the index of the last packed vertex, 6 * count - 1, which is -1 when no particle is
    /// active.
    /// </summary>
    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        DrawCore(device, cubeEffect, view, projection,
		currentActiveParticle * VERT_COUNT_PER_CUBE - 1);
    }

	/// <summary>
	/// Holds the device's depth state between the save and the restore in DrawCore.
	/// </summary>
	DepthStencilState bkDSS;

	private void DrawCore(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection, int verticesUpperBound)
	{
		// Covers the empty pool, where the upper bound is -1.
		if (verticesUpperBound <= 0)
		{
			return;
		}

		// Save it
		bkDSS = device.DepthStencilState;
		// Set it
		XNAGame.GameInst.GraphicsDevice.DepthStencilState = depthBufferState;

		// Drawing uses this class's own effect; view and projection are copied into it on each
		// call.
		effect.View = view;
		effect.Projection = projection;
		effect.Texture = cubeTexture;

		int i;

		foreach (EffectPass pass in effect.CurrentTechnique.Passes)
		{
			pass.Apply();

			// Submits full batches of 3000 vertices (1000 triangles) while more than 3000 remain
			// past i, then draws the remainder. Example: 700 particles give an upper bound of
			// 4199, so one batch at offset 0, then (4200 - 3000) / 3 = 400 triangles from offset
			// 3000.
			for (i = 0; verticesUpperBound - i > 3000; i += 3000)
			{
				device.DrawUserPrimitives(
					primitiveType: PrimitiveType.TriangleList,
					vertexData: _vertices,
					vertexOffset: i,
					primitiveCount: 1000
					);
			}

			device.DrawUserPrimitives(
				primitiveType: PrimitiveType.TriangleList,
				vertexData: _vertices,
				vertexOffset: i,
				primitiveCount: ((verticesUpperBound + 1 - i) / 3));
		}

		// Restores the saved state so later drawing keeps its own depth settings.
		XNAGame.GameInst.GraphicsDevice.DepthStencilState = bkDSS;

	}

    /// <summary>
    /// Slot record. Its fields are changed in place through the array index, because the array
    /// holds the structs themselves.
    /// </summary>
    public struct ParticleColored
    {
        public bool IsActive;
        public Vector3 Position;
        public Vector3 Direction;
        public int RemainingLifeTime;
        public int TemplateIdx;
    }

    /// <summary>
    /// Treats the atlas as a grid 100 cells wide: column = id % 100, row = id / 100, with each cell
    /// 1/100 wide and 1/51 tall. Example: id 205 is column 5, row 2. Corners named left take the
    /// cell's right edge and vice versa, so the image is mirrored horizontally, and the border
    /// constants pull every edge inward.
    /// </summary>
    private void initTexCoords(short cubeID,
    out Vector2 textureTopLeft,
    out Vector2 textureTopRight,
    out Vector2 textureBottomLeft,
    out Vector2 textureBottomRight)
    {
        // Determine top-left corner UV, based on the id.

        int xColumn = cubeID % MASTER_TEX_WIDTH;

        int yRow = cubeID / MASTER_TEX_WIDTH;

        // For id 205, U spans 0.06 down to 0.05 and V spans 2/51 to 3/51, each before the border
        // inset.
        textureTopLeft = new Vector2(((xColumn + 1) * TEX_X_MULT) - BORDER_WIDTH, (yRow * TEX_Y_MULT) + BORDER_HEIGHT);
        textureTopRight = new Vector2((xColumn * TEX_X_MULT) + BORDER_WIDTH, (yRow * TEX_Y_MULT) + BORDER_HEIGHT);

        textureBottomLeft = new Vector2(((xColumn + 1) * TEX_X_MULT) - BORDER_WIDTH, ((yRow + 1) * TEX_Y_MULT) - BORDER_HEIGHT);
        textureBottomRight = new Vector2((xColumn * TEX_X_MULT) + BORDER_WIDTH, ((yRow + 1) * TEX_Y_MULT) - BORDER_HEIGHT);
    }

    /// <summary>
    /// Corners sit at position ± size on each axis, so size is a half-extent: particleSize 0.5
    /// gives a box 1 unit wide. Each enabled face appends six vertices (two triangles) and advances
    /// currentV. Faces are written in the order front, top, bottom, left, right, back, so with
    /// front enabled the first six vertices are the front face.
    /// </summary>
    private void AddCube(int templateIdx,
    Vector3 position, Vector3 size, ref int currentV,
    bool front, bool left, bool top, bool right, bool bottom, bool back,
    short frontCubeID, short leftCubeID, short topCubeID, short rightCubeID, short bottomCubeID, short backCubeID, Color color)
    {
        // Calculate the position of the current cube's corners
        Vector3 leftTopFront = position + new Vector3(-1.0f, 1.0f, -1.0f) * size;
        Vector3 leftTopBack = position + new Vector3(-1.0f, 1.0f, 1.0f) * size;
        Vector3 rightTopFront = position + new Vector3(1.0f, 1.0f, -1.0f) * size;
        Vector3 rightTopBack = position + new Vector3(1.0f, 1.0f, 1.0f) * size;
        Vector3 leftBottomFront = position + new Vector3(-1.0f, -1.0f, -1.0f) * size;
        Vector3 leftBottomBack = position + new Vector3(-1.0f, -1.0f, 1.0f) * size;
        Vector3 rightBottomFront = position + new Vector3(1.0f, -1.0f, -1.0f) * size;
        Vector3 rightBottomBack = position + new Vector3(1.0f, -1.0f, 1.0f) * size;

        Vector2 textureTopLeft;
        Vector2 textureTopRight;
        Vector2 textureBottomLeft;
        Vector2 textureBottomRight;

        // Give cube it's texture coordinates.
        if (front)
        {
            // The front face is the -Z side of the box.
            initTexCoords(frontCubeID, out textureTopLeft, out textureTopRight, out textureBottomLeft, out textureBottomRight);

            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(leftTopFront, color, textureTopLeft);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(leftBottomFront, color, textureBottomLeft);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(rightTopFront, color, textureTopRight);

            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(leftBottomFront, color, textureBottomLeft);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(rightBottomFront, color, textureBottomRight);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(rightTopFront, color, textureTopRight);
        }

        if (top)
        {
            initTexCoords(topCubeID, out textureTopLeft, out textureTopRight, out textureBottomLeft, out textureBottomRight);

            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(leftTopFront, color, textureBottomLeft);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(rightTopBack, color, textureTopRight);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(leftTopBack, color, textureTopLeft);

            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(leftTopFront, color, textureBottomLeft);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(rightTopFront, color, textureBottomRight);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(rightTopBack, color, textureTopRight);
        }

        if (bottom)
        {
            initTexCoords(bottomCubeID, out textureTopLeft, out textureTopRight, out textureBottomLeft, out textureBottomRight);

            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(leftBottomFront, color, textureTopLeft);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(leftBottomBack, color, textureBottomLeft);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(rightBottomBack, color, textureBottomRight);

            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(leftBottomFront, color, textureTopLeft);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(rightBottomBack, color, textureBottomRight);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(rightBottomFront, color, textureTopRight);
        }

        if (left)
        {
            initTexCoords(leftCubeID, out textureTopLeft, out textureTopRight, out textureBottomLeft, out textureBottomRight);

            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(leftTopFront, color, textureTopRight);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(leftBottomBack, color, textureBottomLeft);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(leftBottomFront, color, textureBottomRight);

            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(leftTopBack, color, textureTopLeft);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(leftBottomBack, color, textureBottomLeft);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(leftTopFront, color, textureTopRight);
        }

        if (right)
        {
            initTexCoords(rightCubeID, out textureTopLeft, out textureTopRight, out textureBottomLeft, out textureBottomRight);

            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(rightTopFront, color, textureTopLeft);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(rightBottomFront, color, textureBottomLeft);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(rightBottomBack, color, textureBottomRight);

            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(rightTopBack, color, textureTopRight);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(rightTopFront, color, textureTopLeft);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(rightBottomBack, color, textureBottomRight);
        }

        // The back face is the +Z side. With all six faces enabled, currentV ends at 36, the
        // template length.
        if (back)
        {
            initTexCoords(backCubeID, out textureTopLeft, out textureTopRight, out textureBottomLeft, out textureBottomRight);

            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(leftTopBack, color, textureTopRight);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(rightTopBack, color, textureTopLeft);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(leftBottomBack, color, textureBottomRight);

            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(leftBottomBack, color, textureBottomRight);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(rightTopBack, color, textureTopLeft);
            _verticesTemplate[templateIdx][currentV++] = new VertexPositionColorTexture(rightBottomBack, color, textureBottomLeft);
        }
    }
}
