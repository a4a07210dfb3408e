/*
 * Builds per-face texture coordinates for a 150 by 200 grid of cubes and registers them in the
 * static OptimizedCube32.SETUP table under SETUPTYPE_GIRL3D. Each construction replaces the
 * previous entry. Four corner arrays are filled, one slot per cell and face, addressed through
 * calculerIDX. ExtraireBump turns a 150 by 200 image into per-cell integers and uses the same
 * reversed cell order.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


public class Girl3DSetup
{
    public CUBE_SETUP32 setup;

    /// <summary>
    /// Each array holds 150 × 200 cells × 5 faces = 150000 entries, which is exactly the range of
    /// calculerIDX.
    /// </summary>
    public Vector2[] textureDroiteBas = new Vector2[30000 * 5];
    public Vector2[] textureHautDroite = new Vector2[30000 * 5];
    public Vector2[] textureGaucheHaut = new Vector2[30000 * 5];
    public Vector2[] textureBasGauche = new Vector2[30000 * 5];

    /// <summary>
    /// One cell spans 1/150 of the texture in u and 1/200 in v. The side strips are twice midSide
    /// wide, that is 1/3200 in u and 1/2048 in v.
    /// </summary>
    const float pixelSizeX = 1f / 150f;
    const float sidePixelSizeX = 1f / 200f / 16;
    const float midSidePixelSizeX = 1f / 200f / 16/2;

    const float pixelSizeY = 1f / 200f;
    const float sidePixelSizeY = 1f / 512 / 4;
    const float midSidePixelSizeY = 1f / 512 / 4/2;

    public Girl3DSetup()
    {


        for (int i = 1; i <= 150; i++)
        {
            for (int j = 1; j <= 200; j++)
            {
                // Cells are filled in reverse order. For example, i = 1, j = 1 writes cell (149,
                // 199) with front u from 1/150 to 2/150 and v from 1/200 to 2/200.
                int minX = 150 - i;
                int minY = 200 - j;
                int idxFront = calculerIDX(minX, minY, (int)SketchX_IDX.SKETCH_FRONT);
                int idxBas = calculerIDX(minX, minY, (int)SketchX_IDX.SKETCH_BOTTOM);
                int idxRight = calculerIDX(minX, minY, (int)SketchX_IDX.SKETCH_RIGHT);
                int idxTop = calculerIDX(minX, minY, (int)SketchX_IDX.SKETCH_TOP);
                int idxLeft = calculerIDX(minX, minY, (int)SketchX_IDX.SKETCH_LEFT);


                textureBasGauche[idxFront].X = i * pixelSizeX;
                textureBasGauche[idxFront].Y = j * pixelSizeY + pixelSizeY;

                textureGaucheHaut[idxFront].X = i * pixelSizeX;
                textureGaucheHaut[idxFront].Y = j * pixelSizeY;

                textureHautDroite[idxFront].X = i * pixelSizeX + pixelSizeX;
                textureHautDroite[idxFront].Y = j * pixelSizeY;

                textureDroiteBas[idxFront].X = i * pixelSizeX + pixelSizeX;
                textureDroiteBas[idxFront].Y = j * pixelSizeY + pixelSizeY;

                // The top and bottom faces sample a thin strip straddling the cell's left and
                // right u edges, so their colour comes from that edge of the front cell.
                textureBasGauche[idxTop].X = i * pixelSizeX - midSidePixelSizeX;
                textureBasGauche[idxTop].Y = j * pixelSizeY + pixelSizeY;

                textureGaucheHaut[idxTop].X = i * pixelSizeX - midSidePixelSizeX;
                textureGaucheHaut[idxTop].Y = j * pixelSizeY;

                textureHautDroite[idxTop].X = i * pixelSizeX + midSidePixelSizeX;
                textureHautDroite[idxTop].Y = j * pixelSizeY;

                textureDroiteBas[idxTop].X = i * pixelSizeX + midSidePixelSizeX;
                textureDroiteBas[idxTop].Y = j * pixelSizeY + pixelSizeY;

                textureBasGauche[idxBas].X = i * pixelSizeX + pixelSizeX - midSidePixelSizeX;
                textureBasGauche[idxBas].Y = j * pixelSizeY + pixelSizeY;

                textureGaucheHaut[idxBas].X = i * pixelSizeX + pixelSizeX - midSidePixelSizeX;
                textureGaucheHaut[idxBas].Y = j * pixelSizeY;

                textureHautDroite[idxBas].X = i * pixelSizeX + pixelSizeX + midSidePixelSizeX;
                textureHautDroite[idxBas].Y = j * pixelSizeY;

                textureDroiteBas[idxBas].X = i * pixelSizeX + pixelSizeX + midSidePixelSizeX;
                textureDroiteBas[idxBas].Y = j * pixelSizeY + pixelSizeY;

                // The right and left faces keep the full u width and straddle the cell's top and
                // bottom v edges. Here textureBasGauche takes the smaller v, the reverse of the
                // front face.
                textureBasGauche[idxRight].X = i * pixelSizeX;
                textureBasGauche[idxRight].Y = j * pixelSizeY - midSidePixelSizeY;

                textureGaucheHaut[idxRight].X = i * pixelSizeX;
                textureGaucheHaut[idxRight].Y = j * pixelSizeY + midSidePixelSizeY;

                textureHautDroite[idxRight].X = i * pixelSizeX + pixelSizeX;
                textureHautDroite[idxRight].Y = j * pixelSizeY + midSidePixelSizeY;

                textureDroiteBas[idxRight].X = i * pixelSizeX + pixelSizeX;
                textureDroiteBas[idxRight].Y = j * pixelSizeY - midSidePixelSizeY;

                textureBasGauche[idxLeft].X = i * pixelSizeX;
                textureBasGauche[idxLeft].Y = j * pixelSizeY + pixelSizeY - midSidePixelSizeY;

                textureGaucheHaut[idxLeft].X = i * pixelSizeX;
                textureGaucheHaut[idxLeft].Y = j * pixelSizeY + pixelSizeY + midSidePixelSizeY;

                textureHautDroite[idxLeft].X = i * pixelSizeX + pixelSizeX;
                textureHautDroite[idxLeft].Y = j * pixelSizeY + pixelSizeY + midSidePixelSizeY;

                textureDroiteBas[idxLeft].X = i * pixelSizeX + pixelSizeX;
                textureDroiteBas[idxLeft].Y = j * pixelSizeY + pixelSizeY - midSidePixelSizeY;



            }
        }
        setup = new CUBE_SETUP32(textureHautDroite,
       textureGaucheHaut,
       textureDroiteBas,
       textureBasGauche, 200, 750, 1, 1);

        OptimizedCube32.SETUP[OptimizedCube32.SETUPTYPE_GIRL3D] = setup;
    }

    // Indice de face de calculerIDX ; AIR est l'indice du SETUP de OptimizedCube32 pour la fille 3D.
    public enum SketchX_IDX
    {
        SKETCH_FRONT = 0,
        SKETCH_BOTTOM = 1,
        SKETCH_RIGHT = 2,
        SKETCH_TOP = 3,
        SKETCH_LEFT = 4,
        SKETCH_AIR = OptimizedCube32.SETUPTYPE_GIRL3D,
    }

    // Cube de la texture d'ombrage.
    public enum SketchY_IDX
    {
        SKETCH_FRONTSHD = 0,
    }

    public static int calculerIDX(int x, int y, int idxFace)
    {
        // The layout is x-major, with 1000 slots per x and 5 per y. For example, (2, 3, face 4)
        // gives 2000 + 15 + 4 = 2019, and (149, 199, 4) gives the maximum, 149999.
        return x * (200 * 5) + y * 5 + idxFace;
    }

    public static int[,] ExtraireBump(string fileName)
    {
        Texture2D original = XNAGame.GameInst.LoadTextureStream(fileName);
        Color[] oriColor = new Color[30000];
        original.GetData<Color>(oriColor);

        int[,] bumps = new int[150, 200];        
        for (int i = 1; i <= 150; i++)
        {
            for (int j = 1; j <= 200; j++)
            {
                int idx = (i - 1) + (j - 1) * 150;
                // The image is read row by row with width 150. Black gives 49 and white gives 24.
                // Mid grey gives 384 / 765 × 25 = 12.5, truncated to 12, so the stored value is
                // 37.
                bumps[150 - i, 200 - j] = 49 - (int)((oriColor[idx].R + oriColor[idx].G + oriColor[idx].B) / 765.0f * 25);

            }
        }
        original.Dispose();
        return bumps;
    }
}
