/*
 * Spawns, moves and draws small textured cubes that arc out of lava-textured block faces. The
 * constructor scans a BlockMatrix for faces whose texture column equals BlockMatrix.CID_LAVE and
 * records each one as a spawn point with an outward normal. It then builds one 36-vertex cube and
 * precomputes 20 random launch offsets and velocities for each of the five normals. Tick must run
 * once per frame: it emits at most one particle per visited spawn point into a fixed 12000-slot
 * pool, then advances every slot. Draw packs the live particles' cubes into a shared vertex array
 * and submits them in batches of at most 2000 triangles.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class LavaManager
{

    /// <summary>
    /// Tick visits a spawn point only when its index matches that tick's random offset modulo
    /// INTERVAL, so roughly one in INTERVAL spawn points can emit per tick.
    /// </summary>
    private const int
        MAX_PARTICLE = 12000,
        INTERVAL = 50;

    /// <summary>
    /// These pixel sizes cancel out in TEX_X_MULT and TEX_Y_MULT, so only MASTER_TEX_WIDTH and
    /// MASTER_TEX_HEIGHT affect texture coordinates.
    /// </summary>
    public const int
        SQUARE_PIXEL_WIDTH = 16,
        SQUARE_PIXEL_HEIGHT = 16;

    /// <summary>
    /// The texture atlas is treated as a grid of MASTER_TEX_WIDTH columns by MASTER_TEX_HEIGHT
    /// rows; an ID's column is ID % 100 and its row is ID / 100.
    /// </summary>
    public const int
        MASTER_TEX_WIDTH = 100,
        MASTER_TEX_HEIGHT = 50;

    /// <summary>
    /// TEX_X_MULT works out to 0.01 and TEX_Y_MULT to 0.02, the width and height of one atlas cell
    /// in texture coordinates; the border values pull each face's coordinates inward from the cell
    /// edges.
    /// </summary>
    public const float
        TEX_X_MULT =
            (float)SQUARE_PIXEL_WIDTH / (float)MASTER_TEX_WIDTH / (float)SQUARE_PIXEL_WIDTH,
        TEX_Y_MULT =
            (float)SQUARE_PIXEL_HEIGHT / (float)MASTER_TEX_HEIGHT / (float)SQUARE_PIXEL_HEIGHT,
        BORDER_WIDTH = 0.00055555557f,
        BORDER_HEIGHT = 0.0011111111f;

    /// <summary>
    /// Atlas that DrawCore assigns to the effect before drawing.
    /// </summary>
    private Texture2D cubeTexture;

    /// <summary>
    /// currentFrameNum is the spawn-list offset chosen each Tick; nextFreeIdx is where the next
    /// search for a free pool slot starts, and it stays in 0..MAX_PARTICLE-1.
    /// </summary>
    private int
        currentFrameNum,
        nextFreeIdx;

    /// <summary>
    /// _verticesTemplate holds one cube of 36 vertices (six faces of two triangles) centred at the
    /// origin; _vertices has 36 slots per pool particle, and Draw writes the live cubes
    /// contiguously from its start.
    /// </summary>
    public VertexPositionNormalTexture[]
        _verticesTemplate = new VertexPositionNormalTexture[36],
        _vertices = new VertexPositionNormalTexture[MAX_PARTICLE * 6 * 6];

    /// <summary>
    /// A point on a lava face where particles emerge, paired with the unit axis pointing out of
    /// that face.
    /// </summary>
    public struct LavaSpawnPoint
    {
        public Vector3
            Position,
            Normal;

        public LavaSpawnPoint(Vector3 position, Vector3 normal)
        {
            Position = position;
            Normal = normal;
        }
    }

    /// <summary>
    /// One cube in flight: Position moves by Direction each tick while Direction is pulled back
    /// along Normal, and exists marks whether the pool slot is in use.
    /// </summary>
    public struct LavaParticle
    {
        public Vector3
            Position,
            Normal,
            OriginalPosition,
            Direction;

        public bool exists;

        /// <summary>
        /// Activates the slot; the constructor also uses it to store templates, where position is a
        /// small offset from a spawn point rather than a world position.
        /// </summary>
        public void Init(Vector3 position, Vector3 normal, Vector3 direction)
        {
            Position = position;
            Normal = normal;
            // Kept so Tick can tell when the particle has fallen back past its starting plane.
            OriginalPosition = position;
            Direction = direction;
            exists = true;
        }

        public void Tick()
        {
            if (exists)
            {
                // A constant deceleration of 0.002 per tick along the normal gives an arc: for a
                // normal of +Y and an unrotated launch speed of 0.018, the Y velocity reaches zero
                // after 9 ticks and Position.Y drops below its start around the 20th tick.
                Position += Direction;
                Direction -= Normal * 0.002f;

                // The slot is freed once the particle crosses back behind its start along the
                // normal's axis; these checks cover the five normals that spawn points and
                // templates use.
                if (Normal.X == 1 && Position.X < OriginalPosition.X)
                    exists = false;

                if (Normal.X == -1 && Position.X > OriginalPosition.X)
                    exists = false;

                if (Normal.Y == 1 && Position.Y < OriginalPosition.Y)
                    exists = false;

                if (Normal.Y == -1 && Position.Y > OriginalPosition.Y)
                    exists = false;

                if (Normal.Z == -1 && Position.Z > OriginalPosition.Z)
                    exists = false;
            }
        }
    }

    /// <summary>
    /// 20 random variants for each of the five outward directions; column 0..4 stands for -Z, -X,
    /// +Y, +X, -Y, the same order used by the template loop and by Tick's normal-to-column mapping.
    /// </summary>
    private LavaParticle[,]
        _templateParticles = new LavaParticle[20, 5];

    /// <summary>
    /// Fixed pool whose slots are reused in place rather than allocated per particle.
    /// </summary>
    private LavaParticle[]
        _particles = new LavaParticle[MAX_PARTICLE];

    /// <summary>
    /// Spawn points gathered in the constructor; only the constructor adds to this list.
    /// </summary>
    private List<LavaSpawnPoint>
        lst = new List<LavaSpawnPoint>();

    /// <summary>
    /// Must run before Tick or Draw: it fills the spawn list, the cube template, the per-slot
    /// normal and texture data in _vertices, and the launch templates.
    /// </summary>
    public LavaManager(BlockMatrix bm, Texture2D pCubeTexture)
    {
        cubeTexture = pCubeTexture;

        for (int i = 0; i < bm.lst.Count; i++)
        {
            // Only the column of each face ID is compared, so an ID in any atlas row whose column
            // equals CID_LAVE counts as lava; one block can add up to five spawn points, one per
            // matching face, and the back face is not checked.
            if ((bm.lst[i].idxFront % MASTER_TEX_WIDTH) == BlockMatrix.CID_LAVE)
                lst.Add(new LavaSpawnPoint(new Vector3(
                    bm.lst[i].Position.X,
                    bm.lst[i].Position.Y,
                    bm.lst[i].Position.Z),
                    new Vector3(0, 0, -1)));

            if ((bm.lst[i].idxLeft % MASTER_TEX_WIDTH) == BlockMatrix.CID_LAVE)
                lst.Add(new LavaSpawnPoint(new Vector3(
                    bm.lst[i].Position.X,
                    bm.lst[i].Position.Y,
                    bm.lst[i].Position.Z),
                    new Vector3(-1, 0, 0)));

            if ((bm.lst[i].idxTop % MASTER_TEX_WIDTH) == BlockMatrix.CID_LAVE)
                lst.Add(new LavaSpawnPoint(new Vector3(
                    bm.lst[i].Position.X,
                    bm.lst[i].Position.Y,
                    bm.lst[i].Position.Z),
                    new Vector3(0, 1, 0)));

            if ((bm.lst[i].idxRight % MASTER_TEX_WIDTH) == BlockMatrix.CID_LAVE)
                lst.Add(new LavaSpawnPoint(new Vector3(
                    bm.lst[i].Position.X,
                    bm.lst[i].Position.Y,
                    bm.lst[i].Position.Z),
                    new Vector3(1, 0, 0)));

            if ((bm.lst[i].idxBottom % MASTER_TEX_WIDTH) == BlockMatrix.CID_LAVE)
                lst.Add(new LavaSpawnPoint(new Vector3(
                    bm.lst[i].Position.X,
                    bm.lst[i].Position.Y,
                    bm.lst[i].Position.Z),
                    new Vector3(0, -1, 0)));
        }

        // One cube of half-extent 0.435 (edge 0.87) with all six faces, which fills exactly the 36
        // template slots.
        int vIdx = 0;
        AddCube(Vector3.Zero, new Vector3(0.435f, 0.435f, 0.435f), ref vIdx,
            true, true, true, true, true, true,
            BlockMatrix.CID_LAVE, BlockMatrix.CID_LAVE, BlockMatrix.CID_LAVE, BlockMatrix.CID_LAVE, BlockMatrix.CID_LAVE, BlockMatrix.CID_LAVE);

        // Copying the template into every slot sets normals and texture coordinates once; Draw
        // later overwrites only positions.
        for (int i = 0; i < MAX_PARTICLE; i++)
        {
            for (int j = 0; j < 36; j++)
            {
                _vertices[(i * 36) + j] = _verticesTemplate[j];
            }
        }

        // j follows the same direction order as the normal-to-column mapping in Tick.
        for (int i = 0; i < 20; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                Vector3 dir = new Vector3();
                if (j == 0)
                    dir = new Vector3(0, 0, -1);
                if (j == 1)
                    dir = new Vector3(-1, 0, 0);
                if (j == 2)
                    dir = new Vector3(0, 1, 0);
                if (j == 3)
                    dir = new Vector3(1, 0, 0);
                if (j == 4)
                    dir = new Vector3(0, -1, 0);


                Vector3 start = new Vector3();
                // The launch speed along the normal is 0.5 to 3 before scaling, which becomes
                // 0.009 to 0.054 after the 0.018 factor below.
                Vector3 dirNum = dir * MathH.RandomFloat(0.5f, 3f);

                Vector3 rotStart = new Vector3(
                    MathH.RandomFloat(0, 0.01f * MathH.PI * 2f),
                    MathH.RandomFloat(0, 0.01f * MathH.PI * 2f),
                    MathH.RandomFloat(0, 0.01f * MathH.PI * 2f));
                Vector3 rotDir = new Vector3(
                    MathH.RandomFloat(0, 0.1f),
                    MathH.RandomFloat(0, 0.1f),
                    MathH.RandomFloat(0, 0.1f));

                // The start is jittered only on the two axes perpendicular to the normal, so along
                // the normal the particle starts exactly on the spawn point's coordinate, which
                // Tick's death checks compare against; the velocity is tilted by small random
                // rotations about the other two axes.
                if (dir.X != 0)
                {
                    start.Y += MathH.RandomFloat(-0.4f, 0.4f);
                    start.Z += MathH.RandomFloat(-0.4f, 0.4f);
                    dirNum = Vector3.Transform(dirNum, Matrix.CreateRotationY(MathH.RandomFloat(-0.5f, 0.5f)) * Matrix.CreateRotationZ(MathH.RandomFloat(-0.5f, 0.5f)));
                }
                else if (dir.Y != 0)
                {
                    start.X += MathH.RandomFloat(-0.4f, 0.4f);
                    start.Z += MathH.RandomFloat(-0.4f, 0.4f);
                    dirNum = Vector3.Transform(dirNum, Matrix.CreateRotationX(MathH.RandomFloat(-0.15f, 0.15f)) * Matrix.CreateRotationZ(MathH.RandomFloat(-0.5f, 0.5f)));
                }
                else if (dir.Z != 0)
                {
                    start.X += MathH.RandomFloat(-0.4f, 0.4f);
                    start.Y += MathH.RandomFloat(-0.4f, 0.4f);
                    dirNum = Vector3.Transform(dirNum, Matrix.CreateRotationX(MathH.RandomFloat(-0.15f, 0.15f)) * Matrix.CreateRotationY(MathH.RandomFloat(-0.5f, 0.5f)));
                }


                // Example: a jitter of 0.4 becomes an offset of 0.02, and a speed of 2 becomes
                // 0.036 per tick.
                dirNum *= 0.018f;
                start *= new Vector3(0.05f, 0.05f, 0.05f);

                // Position holds the offset, Normal the direction and Direction the velocity; Tick
                // adds the offset to the spawn point when it emits.
                _templateParticles[i, j].Init(start, dir, dirNum);
            }
        }
    }

    /// <summary>
    /// Call once per frame, before Draw.
    /// </summary>
    public void Tick()
    {
        // The bounds are the negated, truncated hero position plus or minus 12 in X and 10 in Y;
        // despite the names, maxX is the lower X bound and minX the upper. Example: a hero X of
        // 5.7 truncates to 5, giving maxX = -17 and minX = 7.
        int maxX = -(int)(XNAGame.GameInst.CurrentGameLevel.m_hero.m_currentPos.X) - 12;
        int minX = -(int)(XNAGame.GameInst.CurrentGameLevel.m_hero.m_currentPos.X) + 12;
        int maxY = -(int)(XNAGame.GameInst.CurrentGameLevel.m_hero.m_currentPos.Y) - 10;
        int minY = -(int)(XNAGame.GameInst.CurrentGameLevel.m_hero.m_currentPos.Y) + 10;

        currentFrameNum++;
        if (currentFrameNum >= INTERVAL)
            currentFrameNum = 0;

        // A random start each tick spreads emission across all spawn points instead of a fixed
        // subset; the loop then visits indices start, start+50, start+100 and so on.
        currentFrameNum = MathH.RandomInt(0, INTERVAL - 1);
        for (int i = currentFrameNum; i < lst.Count; i += INTERVAL)
        {
            // && binds tighter than ||, so a spawn point emits if its Z exceeds 12 regardless of
            // the window, or if it lies strictly inside both the X and Y window.
            if (lst[i].Position.Z > 12f || maxX < lst[i].Position.X && minX > lst[i].Position.X && maxY < lst[i].Position.Y && minY > lst[i].Position.Y)
            {
                // Picks a random template row; the normal then selects the column, defaulting to 0
                // (-Z) if no axis matches.
                int randomParticle = MathH.RandomInt(0, 19);
                int particleIdx = 0;
                if (lst[i].Normal.X == -1)
                    particleIdx = 1;
                else if (lst[i].Normal.X == 1)
                    particleIdx = 3;


                else if (lst[i].Normal.Y == -1)
                    particleIdx = 4;
                else if (lst[i].Normal.Y == 1)
                    particleIdx = 2;


                else if (lst[i].Normal.Z == -1)
                    particleIdx = 0;

                // Searches the pool as a ring starting at nextFreeIdx, wrapping with the modulo,
                // for at most MAX_PARTICLE slots; if every slot is live, this spawn is dropped.
                for (int j = nextFreeIdx; j < nextFreeIdx + MAX_PARTICLE; j++)
                {
                    int f = j % MAX_PARTICLE;

                    if (!_particles[f].exists)
                    {
                        _particles[f].Init(lst[i].Position + _templateParticles[randomParticle, particleIdx].Position, _templateParticles[randomParticle, particleIdx].Normal, _templateParticles[randomParticle, particleIdx].Direction);
                        // The next search starts just after the slot used, wrapping 11999 to 0, so
                        // a long scan is only needed when the pool is nearly full.
                        nextFreeIdx = f + 1;
                        nextFreeIdx = nextFreeIdx % MAX_PARTICLE;
                        break;
                    }
                }
            }
        }

        // Every slot is ticked; unused slots return at once because LavaParticle.Tick checks
        // exists.
        for (int i = 0; i < MAX_PARTICLE; i++)
        {
            _particles[i].Tick();
        }
    }

    /// <summary>
    /// Packs live particles into consecutive 36-vertex blocks at the start of _vertices so one
    /// contiguous range can be drawn; slots past the live count keep stale positions but lie
    /// outside that range.
    /// </summary>
    public void Draw(GraphicsDevice device, BasicEffect cubeEffect,
        Matrix view, Matrix projection)
    {
        int currentV = 0;
        for (int i = 0; i < MAX_PARTICLE; i++)
        {
            if (_particles[i].exists)
            {
                int vIdx = currentV * 36;
                for (int j = 0; j < 36; j++)
                {
                    // Only positions are rewritten; every block holds the same normals and texture
                    // coordinates from the constructor's copy, so any block can serve any
                    // particle.
                    _vertices[vIdx].Position.X = _verticesTemplate[j].Position.X + _particles[i].Position.X;
                    _vertices[vIdx].Position.Y = _verticesTemplate[j].Position.Y + _particles[i].Position.Y;
                    _vertices[vIdx].Position.Z = _verticesTemplate[j].Position.Z + _particles[i].Position.Z;
                    vIdx++;
                }
                currentV++;
            }
        }

        // Passes the last used vertex index, so zero live particles gives -1 and DrawCore draws
        // nothing.
        DrawCore(device, cubeEffect, view, projection, (currentV * 36) - 1);
    }

    /// <summary>
    /// Sets the effect's view, projection and texture, leaving its other settings as the caller set
    /// them, then draws the vertex range 0..verticesUpperBound once per effect pass.
    /// </summary>
    private void DrawCore(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection, int verticesUpperBound)
    {
        if (verticesUpperBound <= 0)
            return;

        cubeEffect.View = view;
        cubeEffect.Projection = projection;
        cubeEffect.Texture = cubeTexture;

        int vertices;
        foreach (EffectPass pass in cubeEffect.CurrentTechnique.Passes)
        {
            pass.Apply();

            vertices = 0;
            // Draws full batches of 2000 triangles (6000 vertices) while more than 6000 vertices
            // remain, then one call for the remainder. Example: 200 particles give 7200 vertices
            // and an upper bound of 7199, so one batch of 2000 triangles, then (7200 - 6000) / 3 =
            // 400 triangles.
            while (verticesUpperBound - vertices > 2000 * 3)
            {
                device.DrawUserPrimitives<VertexPositionNormalTexture>(
                PrimitiveType.TriangleList, _vertices, vertices, 2000);
                vertices += 2000 * 3;
            }
            device.DrawUserPrimitives<VertexPositionNormalTexture>(
                PrimitiveType.TriangleList, _vertices, vertices, ((verticesUpperBound + 1) - vertices) / 3);
        }
    }

    /// <summary>
    /// Maps an atlas ID to the four corners of its cell, inset by the border constants. Example: ID
    /// 205 is column 5, row 2, spanning u 0.05 to 0.06 and v 0.04 to 0.06. The left corners take
    /// the cell's right edge and the right corners its left edge, so the image is mirrored
    /// horizontally.
    /// </summary>
    private void initTexCoords(short cubeID, out Vector2 textureTopLeft, out Vector2 textureTopRight,
        out Vector2 textureBottomLeft, out Vector2 textureBottomRight)
    {
        int cubeColumn = cubeID % MASTER_TEX_WIDTH, cubeRow = cubeID / MASTER_TEX_WIDTH;

        textureTopLeft = new Vector2((cubeColumn + 1) * TEX_X_MULT - BORDER_WIDTH, cubeRow * TEX_Y_MULT + BORDER_HEIGHT);
        textureTopRight = new Vector2((cubeColumn) * TEX_X_MULT + BORDER_WIDTH, cubeRow * TEX_Y_MULT + BORDER_HEIGHT);
        textureBottomLeft = new Vector2((cubeColumn + 1) * TEX_X_MULT - BORDER_WIDTH, (cubeRow + 1) * TEX_Y_MULT - BORDER_HEIGHT);
        textureBottomRight = new Vector2((cubeColumn) * TEX_X_MULT + BORDER_WIDTH, (cubeRow + 1) * TEX_Y_MULT - BORDER_HEIGHT);
    }

    /// <summary>
    /// Writes the enabled faces into _verticesTemplate at currentV, six vertices per face in the
    /// order front, top, bottom, left, right, back, and advances currentV by six per face. size is
    /// a half-extent, so corners sit at position ± size on each axis, and the caller must leave
    /// room for six vertices per enabled face.
    /// </summary>
    private void AddCube(Vector3 position, Vector3 size, ref int currentV,
        bool drawFront, bool drawLeft, bool drawTop, bool drawRight, bool drawBottom, bool drawBack,
        short frontCubeID, short leftCubeID, short topCubeID, short rightCubeID, short bottomCubeID, short backCubeID)
    {
        // Normals are multiplied by size, so each has a length equal to the half-extent rather
        // than 1.
        Vector3
            backTopLeft = position + new Vector3(-1, 1, -1) * size,
            frontTopLeft = position + new Vector3(-1, 1, 1) * size,
            backTopRight = position + new Vector3(1, 1, -1) * size,
            frontTopRight = position + new Vector3(1, 1, 1) * size,
            backBottomLeft = position + new Vector3(-1, -1, -1) * size,
            frontBottomLeft = position + new Vector3(-1, -1, 1) * size,
            backBottomRight = position + new Vector3(1, -1, -1) * size,
            frontBottomRight = position + new Vector3(1, -1, 1) * size,
            normalFront = new Vector3(0, 0, 1) * size,
            normalBack = new Vector3(0, 0, -1) * size,
            normalTop = new Vector3(0, 1, 0) * size,
            normalBottom = new Vector3(0, -1, 0) * size,
            normalLeft = new Vector3(-1, 0, 0) * size,
            normalRight = new Vector3(1, 0, 0) * size;

        Vector2
            textureTopLeft,
            textureTopRight,
            textureBottomLeft,
            textureBottomRight;

        // The face written here uses the back* corners, at -Z, with normal +Z; the face under
        // drawBack uses the front* corners, at +Z, with normal -Z.
        if (drawFront)
        {
            initTexCoords(frontCubeID, out textureTopLeft, out textureTopRight,
                out textureBottomLeft, out textureBottomRight);

            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(backTopLeft, normalFront, textureTopLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(backBottomLeft, normalFront, textureBottomLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(backTopRight, normalFront, textureTopRight);

            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(backBottomLeft, normalFront, textureBottomLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(backBottomRight, normalFront, textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(backTopRight, normalFront, textureTopRight);
        }

        if (drawTop)
        {
            initTexCoords(topCubeID, out textureTopLeft, out textureTopRight,
                out textureBottomLeft, out textureBottomRight);

            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(backTopLeft, normalTop, textureBottomLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(frontTopRight, normalTop, textureTopRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(frontTopLeft, normalTop, textureTopLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(backTopLeft, normalTop, textureBottomLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(backTopRight, normalTop, textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(frontTopRight, normalTop, textureTopRight);
        }

        if (drawBottom)
        {
            initTexCoords(bottomCubeID, out textureTopLeft, out textureTopRight,
                out textureBottomLeft, out textureBottomRight);

            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(backBottomLeft, normalBottom, textureTopLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(frontBottomLeft, normalBottom, textureBottomLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(frontBottomRight, normalBottom, textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(backBottomLeft, normalBottom, textureTopLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(frontBottomRight, normalBottom, textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(backBottomRight, normalBottom, textureTopRight);
        }

        if (drawLeft)
        {
            initTexCoords(leftCubeID, out textureTopLeft, out textureTopRight,
                out textureBottomLeft, out textureBottomRight);

            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(backTopLeft, normalLeft, textureTopRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(frontBottomLeft, normalLeft, textureBottomLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(backBottomLeft, normalLeft, textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(frontTopLeft, normalLeft, textureTopLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(frontBottomLeft, normalLeft, textureBottomLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(backTopLeft, normalLeft, textureTopRight);
        }

        if (drawRight)
        {
            initTexCoords(rightCubeID, out textureTopLeft, out textureTopRight,
                out textureBottomLeft, out textureBottomRight);

            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(backTopRight, normalRight, textureTopLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(backBottomRight, normalRight, textureBottomLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(frontBottomRight, normalRight, textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(frontTopRight, normalRight, textureTopRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(backTopRight, normalRight, textureTopLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(frontBottomRight, normalRight, textureBottomRight);
        }

        if (drawBack)
        {
            initTexCoords(backCubeID, out textureTopLeft, out textureTopRight,
                out textureBottomLeft, out textureBottomRight);

            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(frontTopLeft, normalBack, textureTopRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(frontTopRight, normalBack, textureTopLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(frontBottomLeft, normalBack, textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(frontBottomLeft, normalBack, textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(frontTopRight, normalBack, textureTopLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(frontBottomRight, normalBack, textureBottomLeft);
        }

    }
}
