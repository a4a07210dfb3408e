/*
 * Holds a grid of cube faces and turns it into a flat list of renderable cubes, keeping only the
 * faces that no neighbouring cell covers. Every full rebuild runs in a fixed order. First
 * calculateOptimizedMatrix writes each cell's visible face IDs and a generate flag into optMatrix.
 * Then GenererListeCubeOptimize walks optMatrix layer by layer (z, then y, then x) over
 * minZ..maxZ, fills lst, and records each cell's list index in cubeIdxOf. Edit methods change
 * matrix or the z range and repeat both steps, while PaintSide and the per-cell path
 * (recalculateMatrixPos, findIDXForCubePos, decalerIDX) patch single entries and keep cubeIdxOf in
 * step. Separate shading code re-encodes face IDs with a neighbour-based shadow type, and
 * SauverGirlOmbre paints matching shadow overlays onto a 1536 x 2048 PNG.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using Microsoft.Xna.Framework.Input.Touch;



    /// <summary>
    /// Methods that loop to matrix.GetUpperBound adapt to whatever grid the constructor received.
    /// SauverGirlOmbre, calculerMatrixOmbrage, hack_decalerFront2Blocks and
    /// hack_setBordersToBlockIdx loop to the M_SIZE_* constants instead, so they need a grid of at
    /// least 150 x 200 x 50. The three structures matrix, optMatrix and cubeIdxOf share the same x,
    /// y, z extent.
    /// </summary>
    public class BlockMatrix32
    {
        /// <summary>
        /// GenererListeCubeOptimize tests a face ID modulo M_SIZE_Z against the literal 8 when it
        /// recolours mirrored copies, so changing this constant does not change that test.
        /// </summary>
        public const int CID_LAVE = 8;
        /// <summary>
        /// 150 x 200 x 50 gives 1,500,000 cells, so a full-size optMatrix with six ints per cell
        /// holds 9,000,000 ints (about 36 MB). M_SIZE_Z is also the modulus of the shadow encoding
        /// in CalculerCID_AvecOmbre_StyleCube, so changing it changes every encoded face ID.
        /// </summary>
        public const int M_SIZE_X = 150;
        public const int M_SIZE_Y = 200;
        public const int M_SIZE_Z = 50; // when Z=49 -> background :)

        /// <summary>
        /// These are slot indices into the last dimension of optMatrix, and the face order
        /// PaintSide expects. Slots 0 to 4 hold a visible face ID, or -1 for a hidden face. Slot
        /// IDX_GENERER holds 0 when the cell yields a list entry and -1 when it does not.
        /// calculateOptimizedMatrix clears the face slots with a loop from IDX_DRAW_FRONT to
        /// IDX_DRAW_BOTTOM, so these five values must stay contiguous.
        /// </summary>
        public const int IDX_DRAW_FRONT = 0;
        public const int IDX_DRAW_LEFT = 1;
        public const int IDX_DRAW_TOP = 2;
        public const int IDX_DRAW_RIGHT = 3;
        public const int IDX_DRAW_BOTTOM = 4;
        public const int IDX_GENERER = 5;

        /// <summary>
        /// This layer index pairs with CubeCountBeforeAction, but GenererListeCubeOptimize compares
        /// z against the literal 5 rather than this constant.
        /// </summary>
        public const int ACTION_Z = 5;





        /// <summary>
        /// Intervalle maximal de la matrice des Z genrés
        /// </summary>
        int minZ;
        /// <summary>
        /// Together with minZ (default 0), this bounds inclusively the z layers that
        /// GenererListeCubeOptimize turns into list entries. optMatrix always covers every layer
        /// regardless. ChangeZBorders sets both bounds and rebuilds.
        /// </summary>
        int maxZ = M_SIZE_Z - 1; //note : Z=49 -> background :)

        /// <summary>
        /// cube à z=49 affichés en arrière plan ? (création de l'OS)
        /// </summary>
        int setupType;

        /// <summary>
        /// This is the source grid of per-cell face IDs, where -1 marks an absent face and the
        /// existe member decides whether a cell counts as occupied in neighbour tests. Because the
        /// field is public, direct writes to it leave optMatrix and lst stale until something
        /// rebuilds them. Calling ChangeZBorders with the current range is one way to force a
        /// rebuild.
        /// </summary>
        public CubeInfo32[,,] matrix;
        /// <summary>
        /// This is derived per-cell data sized [x, y, z, 6] from matrix. A face slot keeps its
        /// matrix ID only while the neighbouring cell on that side is empty or outside the grid.
        /// There is no slot for the back face (z + 1). It is rebuilt wholesale by
        /// calculateOptimizedMatrix, or one cell at a time by recalculateMatrixPos.
        /// </summary>
        public int[, ,,] optMatrix; // 0=basCID, 1=leftCID, 2=topCID, 3=rightCID, 4=bottomCID, 5=existe (générer aussi les transparents ou non
        /// <summary>
        /// This maps a cell to the index of its entry in lst, or -1 when the cell has no entry (not
        /// generated, or outside minZ..maxZ). Entries in lst are stored in z, then y, then x order,
        /// and findIDXForCubePos and decalerIDX rely on that order to place and shift indices.
        /// </summary>
        int[, ,] cubeIdxOf;

        /// <summary>
        /// GenererListeCubeOptimize sets this to the number of entries emitted before the first
        /// layer with z &gt;= 5, but only while it is still 0. Once a rebuild stores a nonzero
        /// count, later rebuilds keep it, even if the grid or range changes. If no entry precedes
        /// layer 5, it stays 0 and is captured again at layer 6, 7 and so on, until a layer starts
        /// with a nonzero count.
        /// </summary>
        public int CubeCountBeforeAction = 0; // special cube 5 pour animer quelques blocs dans training et act1
        /// <summary>
        /// With mirroring on, each generated cell adds a second, mirrored entry right after its
        /// own. cubeIdxOf records only the first entry of each pair.
        /// </summary>
        public List<OptimizedCube32> lst;

        /// <summary>
        /// Order matters here. The matrix field is set first because containsSquareAtPos reads the
        /// field, not a parameter. cubeIdxOf is allocated before shading because
        /// calculerMatrixOmbrage already builds a list and writes into it. The last two lines run
        /// after shading, so optMatrix and lst reflect the shaded grid. generateMirrored only
        /// affects this first build, since every later rebuild in this class passes false.
        /// </summary>
        public BlockMatrix32(CubeInfo32[,,] matrix, bool generateMirrored, int setupType, bool isOmbrage)
        {
            this.setupType = setupType;
            this.matrix = matrix;
            // The array is sized from the incoming grid rather than from the M_SIZE constants, so
            // cubeIdxOf matches whatever dimensions the caller passed, as optMatrix does later.
            cubeIdxOf = new int[matrix.GetUpperBound(0) + 1, matrix.GetUpperBound(1) + 1, matrix.GetUpperBound(2) + 1];
            for (int x = 0; x <= matrix.GetUpperBound(0); x++)
            {
                for (int y = 0; y <= matrix.GetUpperBound(1); y++)
                {
                    for (int z = 0; z <= matrix.GetUpperBound(2); z++)
                    {
                        cubeIdxOf[x, y, z] = -1;
                    }
                }
            }

            // Shading replaces the field with a new full-size grid whose face IDs carry a shadow
            // type. See calculerMatrixOmbrage and CalculerCID_AvecOmbre_StyleCube for the
            // encoding.
            if (isOmbrage)
                this.matrix = calculerMatrixOmbrage(matrix);

            // setup or regular generation
            optMatrix = calculateOptimizedMatrix();
            lst = GenererListeCubeOptimize(generateMirrored);

        } 



        /// <summary>
        /// Moves every cell one row up (y to y + 1) across all x and z. The topmost row is
        /// overwritten, and row 0 keeps its old contents, so it ends up duplicated in row 1. Rows
        /// are walked from the top down so each source row is read before it is overwritten;
        /// walking upward would copy row 0 into every row. optMatrix and lst are not rebuilt here.
        /// </summary>
        private void hack_decalerVersLeHaut()
        {
            for (int y = matrix.GetUpperBound(1); y >= 1; y--)
            {
                for (int x = 0; x <= matrix.GetUpperBound(0); x++)
                    for (int z = 0; z <= matrix.GetUpperBound(2); z++)
                    {
                        matrix[x, y, z] = matrix[x, y - 1, z];
                    }
            }
        }




        /// <summary>
        /// Loads the source image and eight overlay textures, then draws the source stretched over
        /// a 1536 x 2048 render target. For every front face with nothing directly in front of it,
        /// it draws the overlays chosen by which of its eight neighbours in the layer in front
        /// exist. The result is written to destinationImageFileName as PNG. It uses the running
        /// game's graphics device and sets and then clears its render target. It reads matrix to
        /// the M_SIZE constants and does not change the grid.
        /// </summary>
        public void SauverGirlOmbre(string sourceImageFileName, string destinationImageFileName)
        {
            Texture2D imgSource = XNAGame.GameInst.LoadTextureStream(sourceImageFileName);
            Texture2D temp = XNAGame.GameInst.LoadTextureStream(destinationImageFileName);

            // These are edge overlays for left, top, right and bottom, followed by the four corner
            // overlays. Each is drawn from the same 16 x 16 source rectangle, and several may be
            // stacked on one cell.
            Texture2D ombreG = XNAGame.GameInst.LoadTextureStream("C:\\Data\\Jeux\\UncraftMe\\ArtWorkFolder\\OmbreGaucheGirl.png");
            Texture2D ombreH = XNAGame.GameInst.LoadTextureStream("C:\\Data\\Jeux\\UncraftMe\\ArtWorkFolder\\OmbreHautGirl.png");
            Texture2D ombreD = XNAGame.GameInst.LoadTextureStream("C:\\Data\\Jeux\\UncraftMe\\ArtWorkFolder\\OmbreDroiteGirl.png");
            Texture2D ombreB = XNAGame.GameInst.LoadTextureStream("C:\\Data\\Jeux\\UncraftMe\\ArtWorkFolder\\OmbreBasGirl.png");

            Texture2D ombreCoinG = XNAGame.GameInst.LoadTextureStream("C:\\Data\\Jeux\\UncraftMe\\ArtWorkFolder\\OmbreCoinGaucheGirl.png");
            Texture2D ombreCoinH = XNAGame.GameInst.LoadTextureStream("C:\\Data\\Jeux\\UncraftMe\\ArtWorkFolder\\OmbreCoinHautGirl.png");
            Texture2D ombreCoinD = XNAGame.GameInst.LoadTextureStream("C:\\Data\\Jeux\\UncraftMe\\ArtWorkFolder\\OmbreCoinDroiteGirl.png");
            Texture2D ombreCoinB = XNAGame.GameInst.LoadTextureStream("C:\\Data\\Jeux\\UncraftMe\\ArtWorkFolder\\OmbreCoinBasGirl.png");


            // The canvas size matches the grid at 10.24 px per cell: 150 x 10.24 = 1536 and 200 x
            // 10.24 = 2048.
            RenderTarget2D img1 = new RenderTarget2D(XNAGame.GameInst.GraphicsDevice, 1536, 2048);
            XNAGame.GameInst.GraphicsDevice.SetRenderTarget(img1);
            // Starting from full transparency means transparent pixels of the source image stay
            // transparent in the saved PNG, since the alpha-blended draws below only add over
            // them.
            XNAGame.GameInst.GraphicsDevice.Clear(new Color(0x00, 0x00, 0x00, 0x00)); // 0x00 0x00 0x00 0x00 = transparent

            SpriteBatch sb = new SpriteBatch(XNAGame.GameInst.GraphicsDevice);
            // Immediate mode draws each sprite as it is called, so the source goes down first and
            // overlays stack on it in call order.
            sb.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            // The source image is stretched to the whole canvas whatever its own size, so it
            // should match the grid's 3:4 proportions to line up with the overlays.
            sb.Draw(imgSource, new Rectangle(0, 0, 1536, 2048), Color.White);

            //draw
            for (int x = 0; x < M_SIZE_X; x++)
            {

                for (int y = 0; y < M_SIZE_Y; y++)
                {

                    // Layers are walked from the back (49) to the front (0). Cells of the same x,
                    // y in different layers draw at the same spot, so their overlays stack.
                    for (int z = M_SIZE_Z - 1; z >= 0; z--)
                    {
                        if (matrix[x, y, z].frontCID != -1)
                        {
                            // Only front faces with no front face directly in front (z - 1)
                            // receive overlays. The z <= 0 test comes first so index z - 1 is
                            // never read at layer 0. At layer 0 every neighbour sample also falls
                            // outside the grid, so the type comes out as Aucune.
                            if (z <= 0 || matrix[x, y, z - 1].frontCID == -1)
                            {
                                //ombre !
                                bool ligneD = containsSquareAtPos(x + 1, y, z - 1);
                                bool ligneH = containsSquareAtPos(x, y + 1, z - 1);
                                bool ligneG = containsSquareAtPos(x - 1, y, z - 1);
                                bool ligneB = containsSquareAtPos(x, y - 1, z - 1);
                                bool coinD = containsSquareAtPos(x + 1, y - 1, z - 1);
                                bool coinH = containsSquareAtPos(x + 1, y + 1, z - 1);
                                bool coinG = containsSquareAtPos(x - 1, y + 1, z - 1);
                                bool coinB = containsSquareAtPos(x - 1, y - 1, z - 1);
                                // The eight samples are the cells around (x, y) in the layer in
                                // front, z - 1, and samples outside the grid count as empty. The
                                // right-hand samples go into the method's left slots (ligneG,
                                // coinG) and the left-hand ones into its right slots. This swap
                                // matches the mirrored x used for the position below.
                                int cidOmbre = CalculerCID_Ombre32(matrix[x, y, z].frontCID, ligneD, ligneH, ligneG, ligneB, coinD, coinH, coinG, coinB);

                                // Both axes are mirrored on the image. For example, cell (10, 20)
                                // lands at ((150 - 10) x 10.24, (200 - 20) x 10.24) = (1433.6,
                                // 1843.2). The 16 px tile taken from (1, 1), scaled by 0.64,
                                // covers 10.24 px, exactly one cell. Cell x = 0 maps to 1536 and
                                // row y = 0 to 2048, the canvas's right and bottom edges.
                                Vector2 position = new Vector2((M_SIZE_X - x) * 10.24f, (M_SIZE_Y - y) * 10.24f);
                                float scale = 0.64f;
                                Rectangle sourceRectangle = new Rectangle(1, 1, 16, 16);
                                // The numbers below are compared with the integer value of the
                                // TypeOmbre returned by CalculerCID_Ombre32, so they follow that
                                // enum's numbering. Each branch draws one combination of edge and
                                // corner overlays, and a type with no branch draws nothing.
                                if (cidOmbre == 4)
                                {
                                    sb.Draw(ombreB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 5)
                                {
                                    sb.Draw(ombreG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 11)
                                {
                                    sb.Draw(ombreG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 3)
                                {
                                    sb.Draw(ombreD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 8)
                                {
                                    sb.Draw(ombreD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 14)
                                {
                                    sb.Draw(ombreG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 1)
                                {
                                    sb.Draw(ombreG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 9)
                                {
                                    sb.Draw(ombreG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 6)
                                {
                                    sb.Draw(ombreG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 12)
                                {
                                    sb.Draw(ombreG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 2)
                                {
                                    sb.Draw(ombreH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 10)
                                {
                                    sb.Draw(ombreH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 7)
                                {
                                    sb.Draw(ombreH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 13)
                                {
                                    sb.Draw(ombreH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 15)
                                {
                                    sb.Draw(ombreG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);

                                }
                                else if (cidOmbre == 19) //coin bas
                                {
                                    sb.Draw(ombreCoinB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 39)
                                {
                                    sb.Draw(ombreCoinB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 41)
                                {
                                    sb.Draw(ombreCoinB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 40)
                                {
                                    sb.Draw(ombreCoinB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 23)
                                {
                                    sb.Draw(ombreCoinG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 45)
                                {
                                    sb.Draw(ombreCoinG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 29)
                                {
                                    sb.Draw(ombreCoinG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 18) //coin droite
                                {
                                    sb.Draw(ombreCoinD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 36)
                                {
                                    sb.Draw(ombreCoinD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 38)
                                {
                                    sb.Draw(ombreCoinD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 37)
                                {
                                    sb.Draw(ombreCoinD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 22)
                                {
                                    sb.Draw(ombreCoinD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 44)
                                {
                                    sb.Draw(ombreCoinD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 28)
                                {
                                    sb.Draw(ombreCoinG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 16)
                                {
                                    sb.Draw(ombreCoinG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 30) //coin gauche, Ligne droite
                                {
                                    sb.Draw(ombreCoinG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 31)
                                {
                                    sb.Draw(ombreCoinG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 32)
                                {
                                    sb.Draw(ombreCoinG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 24)
                                {
                                    sb.Draw(ombreCoinG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 20)
                                {
                                    sb.Draw(ombreCoinG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 42)
                                {
                                    sb.Draw(ombreCoinG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 26)
                                {
                                    sb.Draw(ombreCoinG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 17) //coin haut
                                {
                                    sb.Draw(ombreCoinH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 34) //coin haut ligne bas
                                {
                                    sb.Draw(ombreCoinH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 33) //coin haut ligne droite
                                {
                                    sb.Draw(ombreCoinH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 35) //coin haut ligne bas ligne droite
                                {
                                    sb.Draw(ombreCoinH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 25)
                                {
                                    sb.Draw(ombreCoinH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 21)
                                {
                                    sb.Draw(ombreCoinH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 43)
                                {
                                    sb.Draw(ombreCoinH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 27)
                                {
                                    sb.Draw(ombreCoinH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                                else if (cidOmbre == 46)
                                {
                                    sb.Draw(ombreCoinG, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinH, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinD, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                    sb.Draw(ombreCoinB, position, sourceRectangle, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                                }
                            }
                        }
                    }
                }
            }


            // Save
            sb.End();

            // The render target is unbound before saving so its pixels can be read back by
            // SaveAsPng.
            XNAGame.GameInst.GraphicsDevice.SetRenderTarget(null);

            // FileMode.Create replaces any existing file at the destination path, including the
            // one loaded into temp above.
            FileStream stream2 = new FileStream(destinationImageFileName, FileMode.Create);

            img1.SaveAsPng(stream2, 1536, 2048);

            stream2.Flush();
            stream2.Dispose();

            img1.Dispose(); sb.Dispose(); imgSource.Dispose(); temp.Dispose();
            ombreG.Dispose(); ombreH.Dispose(); ombreD.Dispose(); ombreB.Dispose();
            ombreCoinG.Dispose(); ombreCoinH.Dispose(); ombreCoinD.Dispose(); ombreCoinB.Dispose();



        }



        /// <summary>
        /// Builds a full-size grid in which every present face ID is re-encoded with a shadow type.
        /// The type is derived from the eight cells around that face in the plane just outside it;
        /// absent faces stay -1. Neighbour tests read the matrix field through containsSquareAtPos,
        /// while the parameter supplies the face IDs, so the field decides the shadows. Loops run
        /// to the M_SIZE constants, so both grids must be at least that size.
        /// </summary>
        public CubeInfo32[,,] calculerMatrixOmbrage(CubeInfo32[,,] matrix)
        {
            CubeInfo32[,,] resultat = new CubeInfo32[M_SIZE_X, M_SIZE_Y, M_SIZE_Z];

            for (int x = 0; x < M_SIZE_X; x++)
            {
                for (int y = 0; y < M_SIZE_Y; y++)
                {
                    for (int z = 0; z < M_SIZE_Z; z++)
                    {

                        {
                            // For the front face, samples lie in the layer in front (z - 1). They
                            // are passed with the same left/right swap into the method's slots as
                            // in SauverGirlOmbre.
                            if (matrix[x, y, z].frontCID == -1)
                            {
                                resultat[x, y, z].frontCID = -1;
                            }
                            else
                            {
                                //ombre !
                                bool ligneD = containsSquareAtPos(x + 1, y, z - 1);
                                bool ligneH = containsSquareAtPos(x, y + 1, z - 1);
                                bool ligneG = containsSquareAtPos(x - 1, y, z - 1);
                                bool ligneB = containsSquareAtPos(x, y - 1, z - 1);
                                bool coinD = containsSquareAtPos(x + 1, y - 1, z - 1);
                                bool coinH = containsSquareAtPos(x + 1, y + 1, z - 1);
                                bool coinG = containsSquareAtPos(x - 1, y + 1, z - 1);
                                bool coinB = containsSquareAtPos(x - 1, y - 1, z - 1);
                                resultat[x, y, z].frontCID = CalculerCID_AvecOmbre_StyleCube(matrix[x, y, z].frontCID, ligneD, ligneH, ligneG, ligneB, coinD, coinH, coinG, coinB);
                            }

                        }
                        {
                            // For the right face, samples lie in the plane x + 1, with z as the
                            // horizontal axis (z + 1 and z - 1) and y as the vertical axis. The
                            // locals are passed in the same order as for the front face, so ligneD
                            // and coinD go into the method's left slots.
                            if (matrix[x, y, z].rightCID == -1)
                            {
                                resultat[x, y, z].rightCID = -1;
                            }
                            else
                            {
                                //ombre !
                                bool ligneD = containsSquareAtPos(x + 1, y, z + 1);
                                bool ligneH = containsSquareAtPos(x + 1, y + 1, z - 0);
                                bool ligneG = containsSquareAtPos(x + 1, y, z - 1);
                                bool ligneB = containsSquareAtPos(x + 1, y - 1, z - 0);
                                bool coinD = containsSquareAtPos(x + 1, y - 1, z + 1);
                                bool coinH = containsSquareAtPos(x + 1, y + 1, z + 1);
                                bool coinG = containsSquareAtPos(x + 1, y + 1, z - 1);
                                bool coinB = containsSquareAtPos(x + 1, y - 1, z - 1);
                                resultat[x, y, z].rightCID = CalculerCID_AvecOmbre_StyleCube(matrix[x, y, z].rightCID, ligneD, ligneH, ligneG, ligneB, coinD, coinH, coinG, coinB);
                            }

                        }
                        {
                            // For the top face, samples lie in the plane y + 1, with x and z as
                            // the in-plane axes. The edge locals are rotated into the slots:
                            // ligneH into ligneG, ligneD into ligneH, ligneB into ligneD, and
                            // ligneG into ligneB. Meanwhile coinD and coinG swap, and coinH and
                            // coinB stay.
                            if (matrix[x, y, z].topCID == -1)
                            {
                                resultat[x, y, z].topCID = -1;
                            }
                            else
                            {
                                //ombre !
                                bool ligneH = containsSquareAtPos(x + 1, y + 1, z - 0);
                                bool ligneD = containsSquareAtPos(x - 0, y + 1, z + 1);
                                bool ligneB = containsSquareAtPos(x - 1, y + 1, z - 0);
                                bool ligneG = containsSquareAtPos(x - 0, y + 1, z - 1);
                                bool coinD = containsSquareAtPos(x + 1, y + 1, z - 1);
                                bool coinH = containsSquareAtPos(x + 1, y + 1, z + 1);
                                bool coinG = containsSquareAtPos(x - 1, y + 1, z + 1);
                                bool coinB = containsSquareAtPos(x - 1, y + 1, z - 1);
                                resultat[x, y, z].topCID = CalculerCID_AvecOmbre_StyleCube(matrix[x, y, z].topCID, ligneH, ligneD, ligneB, ligneG, coinD, coinH, coinG, coinB);
                            }

                        }
                        {
                            // For the left face, samples lie in the plane x - 1. The edge locals
                            // go to their same-named slots, while coinB and coinG trade places and
                            // coinH and coinD stay.
                            if (matrix[x, y, z].leftCID == -1)
                            {
                                resultat[x, y, z].leftCID = -1;
                            }
                            else
                            {
                                //ombre !
                                bool ligneG = containsSquareAtPos(x - 1, y, z - 1);
                                bool ligneD = containsSquareAtPos(x - 1, y, z + 1);
                                bool ligneH = containsSquareAtPos(x - 1, y + 1, z - 0);
                                bool ligneB = containsSquareAtPos(x - 1, y - 1, z - 0);
                                bool coinD = containsSquareAtPos(x - 1, y + 1, z + 1);
                                bool coinH = containsSquareAtPos(x - 1, y + 1, z - 1);
                                bool coinG = containsSquareAtPos(x - 1, y - 1, z + 1);
                                bool coinB = containsSquareAtPos(x - 1, y - 1, z - 1);
                                resultat[x, y, z].leftCID = CalculerCID_AvecOmbre_StyleCube(matrix[x, y, z].leftCID, ligneG, ligneH, ligneD, ligneB, coinB, coinH, coinD, coinG);
                            }

                        }
                        {
                            // For the bottom face, samples lie in the plane y - 1. ligneD goes
                            // into the ligneG slot, ligneG into ligneH, ligneH into ligneD, and
                            // ligneB stays, while coinD and coinG swap.
                            if (matrix[x, y, z].bottomCID == -1)
                            {
                                resultat[x, y, z].bottomCID = -1;
                            }
                            else
                            {
                                //ombre !
                                bool ligneD = containsSquareAtPos(x + 1, y - 1, z - 0);
                                bool ligneG = containsSquareAtPos(x - 0, y - 1, z - 1);
                                bool ligneH = containsSquareAtPos(x - 1, y - 1, z - 0);
                                bool ligneB = containsSquareAtPos(x - 0, y - 1, z + 1);
                                bool coinD = containsSquareAtPos(x + 1, y - 1, z + 1);
                                bool coinH = containsSquareAtPos(x + 1, y - 1, z - 1);
                                bool coinG = containsSquareAtPos(x - 1, y - 1, z - 1);
                                bool coinB = containsSquareAtPos(x - 1, y - 1, z + 1);
                                resultat[x, y, z].bottomCID = CalculerCID_AvecOmbre_StyleCube(matrix[x, y, z].bottomCID, ligneD, ligneG, ligneH, ligneB, coinD, coinH, coinG, coinB);
                            }

                        }
                    }
                }
            }


            // This assignment rebinds the parameter, not the field. The two rebuilds below
            // therefore read the field as it stands. The constructor then stores the returned grid
            // in the field and rebuilds both structures again.
            matrix = resultat;
            optMatrix = calculateOptimizedMatrix();
            lst = GenererListeCubeOptimize(false);
            return resultat;
        }


        /// <summary>
        /// Picks one shadow type from four edge flags and four corner flags, then folds it into the
        /// face ID. Checks run in priority order: four edges, three edges, two adjacent edges
        /// (refined by one specific corner), then two opposite edges. Next comes a single edge,
        /// refined by up to two specific corners. Only when no edge is set are corner combinations
        /// tried, from four down to one. No flag at all leaves Aucune. For example, only ligneG and
        /// coinD gives CoinDroite_LigneGauche.
        /// </summary>
        private int CalculerCID_AvecOmbre_StyleCube(int cid, bool ligneG, bool ligneH, bool ligneD, bool ligneB, bool coinG, bool coinH, bool coinD, bool coinB)
        {
            EditorData.TypeOmbre type = EditorData.TypeOmbre.Aucune;
            if (ligneG && ligneH && ligneD && ligneB)
            { type = EditorData.TypeOmbre.Tous; }
            else if (ligneG && ligneH && ligneD)
            { type = EditorData.TypeOmbre.GaucheHautDroite; }
            else if (ligneH && ligneD && ligneB)
            { type = EditorData.TypeOmbre.HautDroiteBas; }
            else if (ligneD && ligneB && ligneG)
            { type = EditorData.TypeOmbre.DroiteBasGauche; }
            else if (ligneB && ligneG && ligneH)
            { type = EditorData.TypeOmbre.BasGaucheHaut; }
            else if (ligneG && ligneH)
            { if (coinB) type = EditorData.TypeOmbre.CoinBas_LigneGaucheHaut; else type = EditorData.TypeOmbre.GaucheHaut; }
            else if (ligneH && ligneD)
            { if (coinG) type = EditorData.TypeOmbre.CoinGauche_LigneHautDroite; else type = EditorData.TypeOmbre.HautDroite; }
            else if (ligneD && ligneB)
            { if (coinH) type = EditorData.TypeOmbre.CoinHaut_LigneDroiteBas; else type = EditorData.TypeOmbre.DroiteBas; }
            else if (ligneB && ligneG)
            { if (coinD) type = EditorData.TypeOmbre.CoinDroite_LigneBasGauche; else type = EditorData.TypeOmbre.BasGauche; }
            else if (ligneG && ligneD)
            { type = EditorData.TypeOmbre.GaucheDroite; }
            else if (ligneH && ligneB)
            { type = EditorData.TypeOmbre.HautBas; }
            else if (ligneG)
            { if (coinD && coinB) type = EditorData.TypeOmbre.CoinDroiteBas_LigneGauche; else if (coinD) type = EditorData.TypeOmbre.CoinDroite_LigneGauche; else if (coinB) type = EditorData.TypeOmbre.CoinBas_LigneGauche; else type = EditorData.TypeOmbre.Gauche; }
            else if (ligneH)
            { if (coinB && coinG) type = EditorData.TypeOmbre.CoinBasGauche_LigneHaut; else if (coinB) type = EditorData.TypeOmbre.CoinBas_LigneHaut; else if (coinG) type = EditorData.TypeOmbre.CoinGauche_LigneHaut; else type = EditorData.TypeOmbre.Haut; }
            else if (ligneD)
            { if (coinG && coinH) type = EditorData.TypeOmbre.CoinGaucheHaut_LigneDroite; else if (coinG) type = EditorData.TypeOmbre.CoinGauche_LigneDroite; else if (coinH) type = EditorData.TypeOmbre.CoinHaut_LigneDroite; else type = EditorData.TypeOmbre.Droite; }
            else if (ligneB)
            { if (coinH && coinD) type = EditorData.TypeOmbre.CoinHautDroite_LigneBas; else if (coinH) type = EditorData.TypeOmbre.CoinHaut_LigneBas; else if (coinD) type = EditorData.TypeOmbre.CoinDroite_LigneBas; else type = EditorData.TypeOmbre.Bas; }
            else if (coinG && coinH && coinD && coinB)
            { type = EditorData.TypeOmbre.CoinTous; }
            else if (coinG && coinH && coinD)
            { type = EditorData.TypeOmbre.CoinGaucheHautDroite; }
            else if (coinH && coinD && coinB)
            { type = EditorData.TypeOmbre.CoinHautDroiteBas; }
            else if (coinD && coinB && coinG)
            { type = EditorData.TypeOmbre.CoinDroiteBasGauche; }
            else if (coinB && coinG && coinH)
            { type = EditorData.TypeOmbre.CoinBasGaucheHaut; }
            else if (coinG && coinH)
            { type = EditorData.TypeOmbre.CoinGaucheHaut; }
            else if (coinH && coinD)
            { type = EditorData.TypeOmbre.CoinHautDroite; }
            else if (coinD && coinB)
            { type = EditorData.TypeOmbre.CoinDroiteBas; }
            else if (coinB && coinG)
            { type = EditorData.TypeOmbre.CoinBasGauche; }
            else if (coinG && coinD)
            { type = EditorData.TypeOmbre.CoinGaucheDroite; }
            else if (coinH && coinB)
            { type = EditorData.TypeOmbre.CoinHautBas; }
            else if (coinG)
            { type = EditorData.TypeOmbre.CoinGauche; }
            else if (coinH)
            { type = EditorData.TypeOmbre.CoinHaut; }
            else if (coinD)
            { type = EditorData.TypeOmbre.CoinDroite; }
            else if (coinB)
            { type = EditorData.TypeOmbre.CoinBas; }


            // The base ID is kept below M_SIZE_Z and 50 is added per step of the type's integer
            // value. Re-encoding an already shaded ID therefore replaces its type. For example,
            // base 8 with type value 3 gives 8 + 150 = 158, and 158 % 50 = 8 again. Any base part
            // of 50 or more is dropped by the modulus.
            return (cid % M_SIZE_Z) + (M_SIZE_Z * ((int)type));

        }


        /// <summary>
        /// Uses the same decision chain as CalculerCID_AvecOmbre_StyleCube, but returns the shadow
        /// type's integer alone, without folding in the face ID. SauverGirlOmbre matches that
        /// integer against its overlay branches.
        /// </summary>
        private int CalculerCID_Ombre32(int cid, bool ligneG, bool ligneH, bool ligneD, bool ligneB, bool coinG, bool coinH, bool coinD, bool coinB)
        {
            EditorData.TypeOmbre type = EditorData.TypeOmbre.Aucune;
            if (ligneG && ligneH && ligneD && ligneB)
            { type = EditorData.TypeOmbre.Tous; }
            else if (ligneG && ligneH && ligneD)
            { type = EditorData.TypeOmbre.GaucheHautDroite; }
            else if (ligneH && ligneD && ligneB)
            { type = EditorData.TypeOmbre.HautDroiteBas; }
            else if (ligneD && ligneB && ligneG)
            { type = EditorData.TypeOmbre.DroiteBasGauche; }
            else if (ligneB && ligneG && ligneH)
            { type = EditorData.TypeOmbre.BasGaucheHaut; }
            else if (ligneG && ligneH)
            { if (coinB) type = EditorData.TypeOmbre.CoinBas_LigneGaucheHaut; else type = EditorData.TypeOmbre.GaucheHaut; }
            else if (ligneH && ligneD)
            { if (coinG) type = EditorData.TypeOmbre.CoinGauche_LigneHautDroite; else type = EditorData.TypeOmbre.HautDroite; }
            else if (ligneD && ligneB)
            { if (coinH) type = EditorData.TypeOmbre.CoinHaut_LigneDroiteBas; else type = EditorData.TypeOmbre.DroiteBas; }
            else if (ligneB && ligneG)
            { if (coinD) type = EditorData.TypeOmbre.CoinDroite_LigneBasGauche; else type = EditorData.TypeOmbre.BasGauche; }
            else if (ligneG && ligneD)
            { type = EditorData.TypeOmbre.GaucheDroite; }
            else if (ligneH && ligneB)
            { type = EditorData.TypeOmbre.HautBas; }
            else if (ligneG)
            { if (coinD && coinB) type = EditorData.TypeOmbre.CoinDroiteBas_LigneGauche; else if (coinD) type = EditorData.TypeOmbre.CoinDroite_LigneGauche; else if (coinB) type = EditorData.TypeOmbre.CoinBas_LigneGauche; else type = EditorData.TypeOmbre.Gauche; }
            else if (ligneH)
            { if (coinB && coinG) type = EditorData.TypeOmbre.CoinBasGauche_LigneHaut; else if (coinB) type = EditorData.TypeOmbre.CoinBas_LigneHaut; else if (coinG) type = EditorData.TypeOmbre.CoinGauche_LigneHaut; else type = EditorData.TypeOmbre.Haut; }
            else if (ligneD)
            { if (coinG && coinH) type = EditorData.TypeOmbre.CoinGaucheHaut_LigneDroite; else if (coinG) type = EditorData.TypeOmbre.CoinGauche_LigneDroite; else if (coinH) type = EditorData.TypeOmbre.CoinHaut_LigneDroite; else type = EditorData.TypeOmbre.Droite; }
            else if (ligneB)
            { if (coinH && coinD) type = EditorData.TypeOmbre.CoinHautDroite_LigneBas; else if (coinH) type = EditorData.TypeOmbre.CoinHaut_LigneBas; else if (coinD) type = EditorData.TypeOmbre.CoinDroite_LigneBas; else type = EditorData.TypeOmbre.Bas; }
            else if (coinG && coinH && coinD && coinB)
            { type = EditorData.TypeOmbre.CoinTous; }
            else if (coinG && coinH && coinD)
            { type = EditorData.TypeOmbre.CoinGaucheHautDroite; }
            else if (coinH && coinD && coinB)
            { type = EditorData.TypeOmbre.CoinHautDroiteBas; }
            else if (coinD && coinB && coinG)
            { type = EditorData.TypeOmbre.CoinDroiteBasGauche; }
            else if (coinB && coinG && coinH)
            { type = EditorData.TypeOmbre.CoinBasGaucheHaut; }
            else if (coinG && coinH)
            { type = EditorData.TypeOmbre.CoinGaucheHaut; }
            else if (coinH && coinD)
            { type = EditorData.TypeOmbre.CoinHautDroite; }
            else if (coinD && coinB)
            { type = EditorData.TypeOmbre.CoinDroiteBas; }
            else if (coinB && coinG)
            { type = EditorData.TypeOmbre.CoinBasGauche; }
            else if (coinG && coinD)
            { type = EditorData.TypeOmbre.CoinGaucheDroite; }
            else if (coinH && coinB)
            { type = EditorData.TypeOmbre.CoinHautBas; }
            else if (coinG)
            { type = EditorData.TypeOmbre.CoinGauche; }
            else if (coinH)
            { type = EditorData.TypeOmbre.CoinHaut; }
            else if (coinD)
            { type = EditorData.TypeOmbre.CoinDroite; }
            else if (coinB)
            { type = EditorData.TypeOmbre.CoinBas; }
            return (int)type;

        }




        /// <summary>
        /// le cube a besoin dêtre sur une grille 32x32 --> on pad
        /// </summary>
        /// <param name="matrix"></param>
        /// <returns></returns>
        private CubeInfo32[,,] padNewSpaceWithEmpty(CubeInfo32[,,] matrix)
        {
            // The result is always M_SIZE_X x M_SIZE_Y x M_SIZE_Z. Cells inside the input's bounds
            // are copied, and cells beyond them become empty (-1). Input cells beyond the constant
            // sizes are dropped. For example, a 100 x 200 x 50 input keeps x 0..99 and gets empty
            // cells for x 100..149.
            CubeInfo32[,,] newMatrix = new CubeInfo32[M_SIZE_X, M_SIZE_Y, M_SIZE_Z];

            for (int x = 0; x < M_SIZE_X; x++)
            {
                for (int y = 0; y < M_SIZE_Y; y++)
                {
                    for (int z = 0; z < M_SIZE_Z; z++)
                    {
                        if (x <= matrix.GetUpperBound(0) && y <= matrix.GetUpperBound(1) && z <= matrix.GetUpperBound(2))
                        {
                            newMatrix[x, y, z] = matrix[x, y, z];
                        }
                        else
                        {
                            newMatrix[x, y, z] = new CubeInfo32(-1);
                        }
                    }
                }
            }
            return newMatrix;
        }

        /// <summary>
        /// initialiser toute la matrice à zero sauf le sol et les deux murs
        /// </summary>
        public void DeleteAllAndSetBorders(int minZ, int maxZ, int frontCID, int leftCID, int topCID, int rightCID, int bottomCID)
        {
            // The minZ and maxZ parameters hide the fields, so only layers minZ..maxZ are
            // rewritten, each across every x and y; cells in other layers keep their contents.
            // Within the range, rows y 0 to 5 (six rows) get the five given face IDs and all other
            // rows become empty. Bounds outside the grid's z range throw from the array index.
            for (int x = 0; x <= matrix.GetUpperBound(0); x++)
            {
                for (int y = 0; y <= matrix.GetUpperBound(1); y++)
                {
                    for (int z = minZ; z <= maxZ; z++)
                    {
                        if (y <= 5)
                        {
                            matrix[x, y, z] = new CubeInfo32(frontCID, leftCID, topCID, rightCID, bottomCID);
                        }
                        else
                        {
                            matrix[x, y, z] = new CubeInfo32(-1);
                        }
                    }
                }
            }
            // This rebuild uses the fields minZ and maxZ, not the parameters, so list generation
            // keeps its current range.
            optMatrix = calculateOptimizedMatrix();
            lst = GenererListeCubeOptimize(false);

        }

        /// <summary>
        /// permet d'intervertir en utilisant une position collapsée
        /// </summary>
        /// <param name="maxZ"></param>
        /// <param name="decal"></param>
        private void hack_decalerFront2Blocks(int maxZ, int decal)
        {
            // Shifts layers 0..maxZ along z by decal, leaving layers above maxZ untouched. For a
            // positive decal the walk goes from maxZ down, so layer z - decal is read before it is
            // overwritten. For example, with maxZ 10 and decal 2, layer 10 takes 8, and so on
            // until layer 2 takes 0, while layers 0 and 1 become empty. optMatrix and lst are not
            // rebuilt here.
            if (decal > 0)
            {
                for (int z = maxZ; z >= 0; z--)
                {
                    for (int x = 0; x < M_SIZE_X; x++)
                    {
                        for (int y = 0; y < M_SIZE_Y; y++)
                        {
                            if (z >= decal)
                                matrix[x, y, z] = matrix[x, y, z - decal];
                            else
                                matrix[x, y, z] = new CubeInfo32(-1);
                        }
                    }
                }
            }
            else
            {
                // A negative decal reads z - decal = z + |decal|, which is above z, so the walk
                // goes upward. For example, with maxZ 10 and decal -2, layer 0 takes 2, and so on
                // until layer 8 takes 10, while layers 9 and 10 become empty. A decal of 0 also
                // takes this branch and copies each layer onto itself.
                for (int z = 0; z <= maxZ; z++)
                {
                    for (int x = 0; x < M_SIZE_X; x++)
                    {
                        for (int y = 0; y < M_SIZE_Y; y++)
                        {
                            if (z <= maxZ + decal)
                                matrix[x, y, z] = matrix[x, y, z - decal]; // decal<0 order invert
                            else
                                matrix[x, y, z] = new CubeInfo32(-1);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Overwrites row y = 0 and columns x = 0 and x = M_SIZE_X - 1 in every layer with cells of
        /// a single face ID. This is the same pattern genererDefaultBlockMatrix builds. optMatrix
        /// and lst are not rebuilt, so they do not reflect the change until a rebuild runs.
        /// </summary>
        private void hack_setBordersToBlockIdx(int cubeID)
        {
            for (int x = 0; x < M_SIZE_X; x++)
            {
                for (int y = 0; y < M_SIZE_Y; y++)
                {
                    for (int z = 0; z < M_SIZE_Z; z++)
                    {
                        if (y == 0 || x == 0 || x == M_SIZE_X - 1)
                            matrix[x, y, z] = new CubeInfo32(cubeID);
                    }
                }
            }
        }


        /// <summary>
        /// Builds a full-size grid with face ID 5 on row y = 0 and columns x = 0 and x = 149 in all
        /// layers, and leaves everything else empty. It wraps the grid without mirroring, with
        /// setup type 0 and no shading, so the first list covers the default z range 0..49.
        /// </summary>
        public static BlockMatrix32 genererDefaultBlockMatrix()
        {
            CubeInfo32[,,] matrix = new CubeInfo32[M_SIZE_X, M_SIZE_Y, M_SIZE_Z];

            for (int x = 0; x < M_SIZE_X; x++)
            {
                for (int y = 0; y < M_SIZE_Y; y++)
                {
                    for (int z = 0; z < M_SIZE_Z; z++)
                    {
                        if (y == 0 || x == 0 || x == M_SIZE_X - 1)
                            matrix[x, y, z] = new CubeInfo32(5);
                        else
                            matrix[x, y, z] = new CubeInfo32(-1);
                    }
                }
            }

            return new BlockMatrix32(matrix, false, 0, false);

        }






        /// <summary>
        /// Rebuilds lst from optMatrix for layers minZ..maxZ and registers every main entry in
        /// cubeIdxOf. Entries are emitted with z outermost, then y, then x, which is the order
        /// findIDXForCubePos and decalerIDX assume. Each main entry sits at (x - 25, y, z + 8) with
        /// a 0.5 centre offset and uses the setup selected by setupType.
        /// </summary>
        private List<OptimizedCube32> GenererListeCubeOptimize(bool generateMirrored)
        {
            List<OptimizedCube32> result = new List<OptimizedCube32>();

            // La liste est refaite : les anciens indices ne valent plus
            for (int x = 0; x <= cubeIdxOf.GetUpperBound(0); x++)
                for (int y = 0; y <= cubeIdxOf.GetUpperBound(1); y++)
                    for (int z = 0; z <= cubeIdxOf.GetUpperBound(2); z++)
                        cubeIdxOf[x, y, z] = -1;

            Vector3 offsetCenter = new Vector3(0.5f, 0.5f, 0.5f);

            for (int z = minZ; z <= maxZ; z++)
            {

                // The count is captured at the start of a layer, before that layer adds anything,
                // so it covers only the listed layers below 5.
                if (CubeCountBeforeAction == 0 && z >= 5)
                    CubeCountBeforeAction = result.Count;

                for (int y = 0; y <= optMatrix.GetUpperBound(1); y++)
                {


                    for (int x = 0; x <= optMatrix.GetUpperBound(0); x++)
                    {


                        // On the first listed layer the raw front ID replaces the optimized one. A
                        // cell at minZ - 1 can hide that face in optMatrix, but that layer is not
                        // in the list, so the face would otherwise be missing. The same rule lets
                        // a cell at minZ be emitted for its front face alone, even when optMatrix
                        // flags it as not generated.
                        int frontBackCID = optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_FRONT];
                        if (z == minZ)
                        {
                            frontBackCID = matrix[x, y, z].frontCID;
                        }

                        if (optMatrix[x, y, z, BlockMatrix32.IDX_GENERER] != -1 || (frontBackCID != -1 && z == minZ))
                        {
                            result.Add(new OptimizedCube32(OptimizedCube32.SETUP[setupType],
                                            offsetCenter, new Vector3((float)(x - 25), (float)y, (float)(z + 8)),
                                            frontBackCID,
                                            optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_LEFT],
                                            optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_TOP],
                                            optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_RIGHT],
                                            optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_BOTTOM]));

                            //register le cube in index
                            cubeIdxOf[x, y, z] = result.Count - 1;

                            // Mirrored copies always use the game-cube setup, whatever setupType
                            // is, and their position has no -25 / +8 offset.
                            if (generateMirrored)
                            {
                                // reverse pour les blocks normaux --> decal droit important
                                int fBackCID = frontBackCID;
                                int lCID = optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_LEFT];
                                int tCID = optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_TOP];
                                int rCID = optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_RIGHT];
                                int bCID = optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_BOTTOM];
                                // This applies only to the mirrored copy and only in layers below
                                // 12. Any face whose ID modulo 50 is 8, whatever shadow type it
                                // carries, is replaced by ID 0. The main entry keeps its original
                                // IDs.
                                if (z < 12)
                                {
                                    if (fBackCID % BlockMatrix32.M_SIZE_Z == 8)
                                        fBackCID = 0; // noir
                                    if (lCID % BlockMatrix32.M_SIZE_Z == 8)
                                        lCID = 0; // noir
                                    if (tCID % BlockMatrix32.M_SIZE_Z == 8)
                                        tCID = 0; // noir
                                    if (rCID % BlockMatrix32.M_SIZE_Z == 8)
                                        rCID = 0; // noir
                                    if (bCID % BlockMatrix32.M_SIZE_Z == 8)
                                        bCID = 0; // noir
                                }
                                // For the full grid, integer division gives 149 / 2 = 74. So x
                                // 0..73 mirror to -x (x 10 to -10), and x 74 and up mirror to 298
                                // - x (x 100 to 198). Left and right IDs are swapped, and every ID
                                // passes through flipCID_X.
                                if (x < optMatrix.GetUpperBound(0) / 2)
                                {
                                    result.Add(new OptimizedCube32(OptimizedCube32.SETUP[OptimizedCube32.SETUPTYPE_GAMECUBE],
                                                        offsetCenter, new Vector3((float)(-x), (float)y, (float)(z)),
                                                        flipCID_X(fBackCID),
                                                        flipCID_X(rCID),
                                                        flipCID_X(tCID),
                                                        flipCID_X(lCID),
                                                        flipCID_X(bCID)
                                                        ));
                                }
                                else
                                {
                                    result.Add(new OptimizedCube32(OptimizedCube32.SETUP[OptimizedCube32.SETUPTYPE_GAMECUBE],
                                                        offsetCenter, new Vector3((float)(-x + (2 * optMatrix.GetUpperBound(0))), (float)y, (float)(z)),
                                                        flipCID_X(fBackCID),
                                                        flipCID_X(rCID),
                                                        flipCID_X(tCID),
                                                        flipCID_X(lCID),
                                                        flipCID_X(bCID)
                                                        ));
                                }


                            }


                        }

                    }
                }
            }
            return result;

        }


        /// <summary>
        /// Negative IDs, such as the -1 of a hidden face, pass through unchanged. Any other ID
        /// indexes the game's CID_xFlipped table, so it must lie within that table.
        /// </summary>
        private int flipCID_X(int value)
        {
            if (value < 0)
                return value;
            return XNAGame.GameInst.CID_xFlipped[value];
        }



        /// <summary>
        /// Returns the column of an ID in the texture atlas, with MASTER_TEX_WIDTH IDs per row of
        /// the OptimizedCube game-cube setup. For a width of 16, ID 37 is column 5.
        /// </summary>
        private int getTexXFromCubeID(int cubeID)
        {
            return cubeID % OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE].MASTER_TEX_WIDTH;
        }

        /// <summary>
        /// Subtracting the column first makes the division exact. With width 16, ID 37 gives (37 -
        /// 5) / 16 = 2.
        /// </summary>
        private int getTexYFromCubeID(int cubeID)
        {
            return (cubeID - getTexXFromCubeID(cubeID)) / OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE].MASTER_TEX_WIDTH;
        }






        /// <summary>
        /// Stamps a pen's block offsets around (x, y, z). Each target cell inside the grid in x and
        /// y, and inside firstValidZ..lastValidZ in z, is emptied when isDelete is set, or
        /// otherwise filled with the five given face IDs. Offsets falling outside are skipped one
        /// by one. z is checked only against firstValidZ and lastValidZ, so those must lie within
        /// the grid. An anchor outside the grid does nothing, not even a rebuild.
        /// </summary>
        public void ApplyPen(int x, int y, int z, int firstValidZ, int lastValidZ, Pen pen,
                             int frontCID, int leftCID, int topCID, int rightCID, int bottomCID, bool isDelete)
        {
            if (x >= 0 && x <= matrix.GetUpperBound(0) &&
                y >= 0 && y <= matrix.GetUpperBound(1) &&
                z >= 0 && z <= matrix.GetUpperBound(2))
            {

                foreach (Pen.PenBlockItem pen_block in pen.PenBlockItems())
                {
                    if (x + pen_block.x >= 0 && x + pen_block.x <= matrix.GetUpperBound(0) &&
                        y + pen_block.y >= 0 && y + pen_block.y <= matrix.GetUpperBound(1) &&
                        z + pen_block.z >= firstValidZ && z + pen_block.z <= lastValidZ)
                    {
                        if (isDelete)
                        {
                            matrix[x + pen_block.x, y + pen_block.y, z + pen_block.z] =
                                    new CubeInfo32(-1);
                        }
                        else
                            matrix[x + pen_block.x, y + pen_block.y, z + pen_block.z] =
                                    new CubeInfo32(frontCID, leftCID, topCID, rightCID, bottomCID);
                    }
                }

                // A full rebuild follows every stamp, so one call costs a pass over every cell of
                // the grid.
                optMatrix = calculateOptimizedMatrix();
                lst = GenererListeCubeOptimize(false);
            }
        }

        /// <summary>
        /// Only the list depends on minZ and maxZ, but both structures are rebuilt. minZ must be 0
        /// or more and maxZ at most the z upper bound, since GenererListeCubeOptimize indexes
        /// optMatrix with every z in between. A range with minZ &gt; maxZ yields an empty list.
        /// </summary>
        public void ChangeZBorders(int minZ, int maxZ)
        {
            this.minZ = minZ;
            this.maxZ = maxZ;

            optMatrix = calculateOptimizedMatrix();
            lst = GenererListeCubeOptimize(false);
        }

        /// <summary>
        /// Follows the same bounds rules and full rebuild as ApplyPen, but each model block brings
        /// its own five face IDs instead of one shared set.
        /// </summary>
        public void ApplyModel(int x, int y, int z, int firstValidZ, int lastValidZ, Model Model, bool isDelete)
        {
            if (x >= 0 && x <= matrix.GetUpperBound(0) &&
                y >= 0 && y <= matrix.GetUpperBound(1) &&
                z >= 0 && z <= matrix.GetUpperBound(2))
            {

                foreach (Model.ModelBlockItem model_block in Model.ModelBlockItems())
                {
                    if (x + model_block.x >= 0 && x + model_block.x <= matrix.GetUpperBound(0) &&
                        y + model_block.y >= 0 && y + model_block.y <= matrix.GetUpperBound(1) &&
                        z + model_block.z >= firstValidZ && z + model_block.z <= lastValidZ)
                    {
                        if (isDelete)
                        {
                            matrix[x + model_block.x, y + model_block.y, z + model_block.z] =
                                    new CubeInfo32(-1);
                        }
                        else
                            matrix[x + model_block.x, y + model_block.y, z + model_block.z] =
                                    new CubeInfo32(model_block.frontCID, model_block.leftCID, model_block.topCID,
                                                    model_block.rightCID, model_block.bottomCID);
                    }
                }

                optMatrix = calculateOptimizedMatrix();
                lst = GenererListeCubeOptimize(false);
            }
        }






        /// <summary>
        /// Returns the cell's own list index when it has one. Otherwise it returns the index just
        /// after the nearest earlier registered cell in list order, or 0 when there is none; this
        /// is the slot where a new entry keeps lst sorted. For example, if (5, 3, 2) is
        /// unregistered and the closest earlier registered cell is (2, 3, 2) at index 40, it
        /// returns 41.
        /// </summary>
        private int findIDXForCubePos(int x, int y, int z)
        {
            if (cubeIdxOf[x, y, z] > -1)
            {
                return (cubeIdxOf[x, y, z]);
            }
            int xx = x;
            int yy = y;
            int zz = z;
            while (zz >= 0)
            {
                while (yy >= 0)
                {
                    while (xx >= 0)
                    {
                        if (cubeIdxOf[xx, yy, zz] > -1)
                            return (cubeIdxOf[xx, yy, zz] + 1);
                        xx--;
                    }
                    yy--;
                    // Moving to the previous row restarts x at the last column, so the scan visits
                    // cells in the exact reverse of list order, crossing into lower layers down to
                    // z = 0.
                    xx = optMatrix.GetUpperBound(0);
                }
                zz--;
                yy = optMatrix.GetUpperBound(1);
                xx = optMatrix.GetUpperBound(0);
            }
            return 0;
        }


        /// <summary>
        /// Builds a single list entry from the cell's current optMatrix face IDs at position (x, y,
        /// z), using setupType's setup. The cell's optMatrix slots must already be up to date.
        /// </summary>
        private OptimizedCube32 buildCube(int x, int y, int z)
        {

            Vector3 offsetCenter = new Vector3(0.5f, 0.5f, 0.5f);

            return new OptimizedCube32(OptimizedCube32.SETUP[setupType],
                                            offsetCenter, new Vector3((float)x, (float)y, (float)(z)),
                                            optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_FRONT],
                                            optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_LEFT],
                                            optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_TOP],
                                            optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_RIGHT],
                                            optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_BOTTOM]
                                            );
        }

        /// <summary>
        /// Brings one cell's list entry in line with matrix. recalculateMatrixPos refreshes
        /// optMatrix and replaces an existing entry in place, while this method handles the two
        /// cases that change the length of lst.
        /// </summary>
        private void updateMatrixPos(int x, int y, int z)
        {
            bool insertionHappened;
            bool deletionHappened;

            recalculateMatrixPos(x, y, z, out insertionHappened, out deletionHappened);

            if (insertionHappened)
            {
                //calcul de l'IDX ou inserer le nouveau cube
                int insertIDX = findIDXForCubePos(x, y, z);
                // The index was computed while the cell was still unregistered, so it is the slot
                // right after its predecessor in list order.
                lst.Insert(insertIDX, buildCube(x, y, z));

                //decaler vers la droite tous les idx supérieurs
                decalerIDX(x, y, z, 1);
                // Registering after decalerIDX matters. decalerIDX adds 1 to every registered cell
                // from this one onward, so registering first would push the new entry's own index
                // to insertIDX + 1.
                cubeIdxOf[x, y, z] = insertIDX;
            }
            else if (deletionHappened)
            {
                //calcul de l'IDX ou supprimer le cube courant
                int deleteIDX = findIDXForCubePos(x, y, z);
                // The cell is still registered at this point, so findIDXForCubePos returns its own
                // index.
                lst.RemoveAt(deleteIDX);

                //decaler vers la gauche tous les idx supérieurs
                decalerIDX(x, y, z, -1);
                // decalerIDX has just lowered this cell's own index by one along with its
                // successors; resetting it to -1 marks the cell as having no entry.
                cubeIdxOf[x, y, z] = -1;
            }


        }


        /// <summary>
        /// Adds decalage to every registered index (&gt;= 0) from the start cell to the end of the
        /// grid in list order (x fastest, then y, then z), leaving -1 entries alone. This keeps
        /// cubeIdxOf matching lst after one entry is inserted or removed at the start cell. It
        /// walks the full optMatrix extent, not only minZ..maxZ.
        /// </summary>
        private void decalerIDX(int debutX, int debutY, int debutZ, int decalage)
        {
            int xx = debutX;
            int yy = debutY;
            int zz = debutZ;
            while (zz <= optMatrix.GetUpperBound(2))
            {
                while (yy <= optMatrix.GetUpperBound(1))
                {
                    while (xx <= optMatrix.GetUpperBound(0))
                    {
                        if (cubeIdxOf[xx, yy, zz] >= 0)
                            cubeIdxOf[xx, yy, zz] += decalage;
                        xx++;
                    }
                    yy++;
                    xx = 0;
                }
                zz++;
                yy = 0;
                xx = 0;
            }

        }

        /// <summary>
        /// recalculer sur place
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="insertionHappened"></param>
        /// <param name="deletionHappened"></param>
        private void recalculateMatrixPos(int x, int y, int z, out bool insertionHappened, out bool deletionHappened)
        {
            // Both flags start false, so a position outside the grid reports no change and touches
            // nothing.
            insertionHappened = false;
            deletionHappened = false;

            if (x >= 0 && x <= matrix.GetUpperBound(0) &&
                y >= 0 && y <= matrix.GetUpperBound(1) &&
                z >= 0 && z <= matrix.GetUpperBound(2))
            {
                // This is read before the flag is rewritten below, so it records whether the cell
                // had a list entry before this update.
                bool Cubeneedreplacing = (optMatrix[x, y, z, BlockMatrix32.IDX_GENERER] == -1) ? false : true; // exists but needs to be replaced in lst

                // Faces are recomputed with the same neighbour rule as calculateOptimizedMatrix,
                // but only for this cell. Neighbours whose faces depend on whether this cell
                // exists keep their current optMatrix values.
                if (matrix[x, y, z].existe)
                {
                    int frontCID = (!containsSquareAtPos(x, y, z - 1)) ? matrix[x, y, z].frontCID : -1;
                    int leftCID = (!containsSquareAtPos(x - 1, y, z)) ? matrix[x, y, z].leftCID : -1;
                    int topCID = (!containsSquareAtPos(x, y + 1, z)) ? matrix[x, y, z].topCID : -1;
                    int rightCID = (!containsSquareAtPos(x + 1, y, z)) ? matrix[x, y, z].rightCID : -1;
                    int bottomCID = (!containsSquareAtPos(x, y - 1, z)) ? matrix[x, y, z].bottomCID : -1;

                    optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_FRONT] = frontCID;
                    optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_LEFT] = leftCID;
                    optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_TOP] = topCID;
                    optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_RIGHT] = rightCID;
                    optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_BOTTOM] = bottomCID;

                    // calc ...
                    if (frontCID != -1 || leftCID != -1 || topCID != -1 || rightCID != -1 || bottomCID != -1)
                    {
                        optMatrix[x, y, z, BlockMatrix32.IDX_GENERER] = 0; //MIRRORED FIRST CUBE TO 0 NOW EXISTE in MATRIX
                    }
                    else
                    {
                        optMatrix[x, y, z, BlockMatrix32.IDX_GENERER] = -1;
                    }

                    // remplacer si existait deja...
                    if (Cubeneedreplacing)
                    {
                        // Replacement runs whenever the cell had an entry, even if it now shows no
                        // face. In that case deletionHappened is also set, and updateMatrixPos
                        // then removes the freshly replaced entry. The stored index is used
                        // directly, so the cell must be registered in cubeIdxOf.
                        int idxToReplace = cubeIdxOf[x, y, z];
                        lst.RemoveAt(idxToReplace);
                        lst.Insert(idxToReplace, buildCube(x, y, z));
                    }
                }
                else
                {
                    optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_FRONT] = -1;
                    optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_LEFT] = -1;
                    optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_TOP] = -1;
                    optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_RIGHT] = -1;
                    optMatrix[x, y, z, BlockMatrix32.IDX_DRAW_BOTTOM] = -1;
                    optMatrix[x, y, z, BlockMatrix32.IDX_GENERER] = -1;
                }

                // The outcomes are: no entry before and one now means insertion; an entry before
                // and none now means deletion. Entries both before and after mean the in-place
                // replacement above already ran. No entry before or after changes nothing.
                bool CubeNeedsInsertion = (optMatrix[x, y, z, BlockMatrix32.IDX_GENERER] == -1) ? false : true; // exists but needs to be replaced in lst                
                if (CubeNeedsInsertion && !Cubeneedreplacing) // mustbeinserted --- diff de mustBeReplaced
                {
                    insertionHappened = true;
                }
                if (!CubeNeedsInsertion)
                {
                    if (Cubeneedreplacing) // needed to be replace but now its not => must be deleted or never generated
                    {
                        deletionHappened = true;
                    }
                }


            }
        }

        /// <summary>
        /// GENERER TOUTE LA MATRICE OPTIMIZEE
        /// </summary>
        private int[, ,,] calculateOptimizedMatrix()
        {
            // Allocates a fresh array sized from matrix, so whole rebuilds never carry over old
            // values. For each occupied cell, a face keeps its matrix ID only when the neighbour
            // on that side is empty or outside the grid. For example, a cell with occupied cells
            // only at x - 1 and y + 1 keeps front, right and bottom. A cell covered on all five
            // sides gets flag -1, even if z + 1 is empty.
            int[, ,,] opMatrix = new int[matrix.GetUpperBound(0) + 1, matrix.GetUpperBound(1) + 1, matrix.GetUpperBound(2) + 1, 6];
            // 0=basCID, 1=leftCID, 2=topCID, 3=rightCID, 4=bottomCID, 5 = existe

            for (int x = 0; x <= matrix.GetUpperBound(0); x++)
            {
                for (int y = 0; y <= matrix.GetUpperBound(1); y++)
                {
                    for (int z = 0; z <= matrix.GetUpperBound(2); z++)
                    {
                        if (matrix[x, y, z].existe)
                        {
                            int frontCID = (!containsSquareAtPos(x, y, z - 1)) ? matrix[x, y, z].frontCID : -1;
                            int leftCID = (!containsSquareAtPos(x - 1, y, z)) ? matrix[x, y, z].leftCID : -1;
                            int topCID = (!containsSquareAtPos(x, y + 1, z)) ? matrix[x, y, z].topCID : -1;
                            int rightCID = (!containsSquareAtPos(x + 1, y, z)) ? matrix[x, y, z].rightCID : -1;
                            int bottomCID = (!containsSquareAtPos(x, y - 1, z)) ? matrix[x, y, z].bottomCID : -1;

                            opMatrix[x, y, z, BlockMatrix32.IDX_DRAW_FRONT] = frontCID;
                            opMatrix[x, y, z, BlockMatrix32.IDX_DRAW_LEFT] = leftCID;
                            opMatrix[x, y, z, BlockMatrix32.IDX_DRAW_TOP] = topCID;
                            opMatrix[x, y, z, BlockMatrix32.IDX_DRAW_RIGHT] = rightCID;
                            opMatrix[x, y, z, BlockMatrix32.IDX_DRAW_BOTTOM] = bottomCID;

                            if (frontCID != -1 || leftCID != -1 || topCID != -1 || rightCID != -1 || bottomCID != -1)
                            {
                                opMatrix[x, y, z, BlockMatrix32.IDX_GENERER] = 0; //MIRRORED FIRST CUBE TO 0 NOW EXISTE in MATRIX
                            }
                            else
                            {
                                opMatrix[x, y, z, BlockMatrix32.IDX_GENERER] = -1;
                            }
                        }
                        else
                        {
                            // Unoccupied cells get -1 in every slot, whatever face IDs matrix
                            // still stores for them.
                            for (int side = BlockMatrix32.IDX_DRAW_FRONT; side <= BlockMatrix32.IDX_DRAW_BOTTOM; side++)
                                opMatrix[x, y, z, side] = -1;
                            opMatrix[x, y, z, BlockMatrix32.IDX_GENERER] = -1;
                        }

                    }
                }
            }


            return opMatrix;
        }

        /// <summary>
        /// This occupancy test backs every neighbour check. Any coordinate outside the grid counts
        /// as empty, which keeps faces on the grid's outer boundary visible and lets callers pass x
        /// - 1 or z - 1 at index 0 without their own range checks.
        /// </summary>
        private bool containsSquareAtPos(int x, int y, int z)
        {

            if (x < 0 || x > matrix.GetUpperBound(0) || y < 0 || y > matrix.GetUpperBound(1) ||
                z < 0 || z > matrix.GetUpperBound(2))
            {
                return false;
            }
            else
            {
                return matrix[x, y, z].existe;
            }
        }


        /// <summary>
        /// Copies the occupied cells of the box spanned by two corners, given in either order, into
        /// a pen whose offsets are relative to the origin (ox, oy, oz). Box cells outside the grid
        /// are skipped, and only offsets are kept, not face IDs. For example, corners (5, 5, 0) and
        /// (3, 7, 1) with origin (3, 5, 0) span x 3..5, y 5..7 and z 0..1. An occupied cell (4, 6,
        /// 1) then becomes offset (1, 1, 1).
        /// </summary>
        public Pen GenererPen(string name, int c1x, int c1y, int c1z, int c2x, int c2y, int c2z, int ox, int oy, int oz)
        {
            int minx = Math.Min(c1x, c2x);
            int miny = Math.Min(c1y, c2y);
            int minz = Math.Min(c1z, c2z);

            int maxx = Math.Max(c1x, c2x);
            int maxy = Math.Max(c1y, c2y);
            int maxz = Math.Max(c1z, c2z);

            List<Pen.PenBlockItem> pen_Block_items = new List<Pen.PenBlockItem>();
            for (int x = minx; x <= maxx; x++)
            {
                for (int y = miny; y <= maxy; y++)
                {
                    for (int z = minz; z <= maxz; z++)
                    {
                        if (isInValidRange(x, y, z) && matrix[x, y, z].existe)
                        {
                            pen_Block_items.Add(new Pen.PenBlockItem(x - ox, y - oy, z - oz, 1));
                        }
                    }
                }
            }

            // An empty box, or one with no occupied cell, yields null rather than an empty pen, so
            // callers must check for null.
            if (pen_Block_items.Count == 0)
                return null;
            else
                return new Pen(name, pen_Block_items, (name != ""));
        }

        /// <summary>
        /// Uses the same bounds as containsSquareAtPos, without the occupancy check.
        /// </summary>
        private bool isInValidRange(int x, int y, int z)
        {
            return ((x >= 0 && x <= matrix.GetUpperBound(0) && y >= 0 && y <= matrix.GetUpperBound(1) && z >= 0 && z <= matrix.GetUpperBound(2)));
        }



        /// <summary>
        /// Recolours one face that is already visible in optMatrix, then updates matrix and the
        /// existing list entry to match, so no rebuild is needed. A hidden face (-1) or a position
        /// outside the grid is ignored. cubeSideID should be an IDX_DRAW_* value. IDX_GENERER
        /// passes the check and overwrites the flag slot, but it matches no branch below.
        /// </summary>
        public void PaintSide(int x, int y, int z, int cubeSideID, int cubeID)
        {
            if (isInValidRange(x, y, z) && optMatrix[x, y, z, cubeSideID] != -1)
            {
                optMatrix[x, y, z, cubeSideID] = cubeID;
                // A visible face means the cell's flag is 0. So when z lies in minZ..maxZ and the
                // list has been rebuilt since, the cell is registered and this returns its own
                // index.
                int idx = findIDXForCubePos(x, y, z);

                //modif dans matrix des blocs
                if (cubeSideID == IDX_DRAW_FRONT)
                {
                    matrix[x, y, z].frontCID = cubeID;
                    lst[idx].ChangeCubeIDFront(cubeID);
                }
                else if (cubeSideID == IDX_DRAW_LEFT)
                {
                    matrix[x, y, z].leftCID = cubeID;
                    lst[idx].ChangeCubeIDLeft(cubeID);
                }
                else if (cubeSideID == IDX_DRAW_TOP)
                {
                    matrix[x, y, z].topCID = cubeID;
                    lst[idx].ChangeCubeIDTop(cubeID);
                }
                else if (cubeSideID == IDX_DRAW_RIGHT)
                {
                    matrix[x, y, z].rightCID = cubeID;
                    lst[idx].ChangeCubeIDRight(cubeID);
                }
                else if (cubeSideID == IDX_DRAW_BOTTOM)
                {
                    matrix[x, y, z].bottomCID = cubeID;
                    lst[idx].ChangeCubeIDBottom(cubeID);
                }

            }

        }


    }
