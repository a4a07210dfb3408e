/*
 * Maps indices into a texture atlas laid out as a grid of MASTER_TEX_WIDTH by MASTER_TEX_HEIGHT
 * cells. Each cell is SQUARE_PIXEL_WIDTH by SQUARE_PIXEL_HEIGHT pixels with a one-pixel border on
 * every side. calculateCidRect and getPixelBasedCubeSrcRect return pixel source rectangles for a
 * cell. The texture coordinates of each cell's four corners are either supplied by the caller or
 * computed by the four-integer constructor.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

public class CUBE_SETUP
{
    public int SQUARE_PIXEL_WIDTH;
    public int SQUARE_PIXEL_HEIGHT;
    public int MASTER_TEX_WIDTH;
    public int MASTER_TEX_HEIGHT;
    public float TEX_X_MULT;
    public float TEX_Y_MULT;
    public float BORDER_WIDTH;
    public float BORDER_HEIGHT;

    public Vector2[] textureGaucheHaut;
    public Vector2[] textureHautDroite;
    public Vector2[] textureBasGauche;
    public Vector2[] textureDroiteBas;

    public CUBE_SETUP(Vector2[] textureGaucheHaut, Vector2[] textureHautDroite, Vector2[] textureBasGauche, Vector2[] textureDroiteBas,
        int square_pixel_width, int square_pixel_height, int master_tex_width, int master_tex_height)
    {
        SQUARE_PIXEL_WIDTH = square_pixel_width;
        SQUARE_PIXEL_HEIGHT = square_pixel_height;
        MASTER_TEX_WIDTH = master_tex_width;
        MASTER_TEX_HEIGHT = master_tex_height;
        // Texture coordinates span one unit across the whole grid, so one cell is
        // 1/MASTER_TEX_WIDTH wide; BORDER_WIDTH is one pixel in those units when the atlas is
        // MASTER_TEX_WIDTH * (SQUARE_PIXEL_WIDTH + 2) pixels wide.
        TEX_X_MULT = 1.0f / MASTER_TEX_WIDTH;
        TEX_Y_MULT = 1.0f / MASTER_TEX_HEIGHT;
        BORDER_WIDTH = 1.0f / ((MASTER_TEX_WIDTH) * (SQUARE_PIXEL_WIDTH + 2));
        BORDER_HEIGHT = 1.0f / ((MASTER_TEX_HEIGHT) * (SQUARE_PIXEL_HEIGHT + 2));
        this.textureGaucheHaut = textureGaucheHaut;
        this.textureHautDroite = textureHautDroite;
        this.textureBasGauche = textureBasGauche;
        this.textureDroiteBas = textureDroiteBas;


    }

    /// <summary>
    /// Row-major cell lookup that skips the border pixel. With MASTER_TEX_WIDTH 16 and 32-pixel
    /// squares, cid 35 gives cell (3, 2) and a 32 by 32 rectangle at (1 + 3 * 34, 1 + 2 * 34) =
    /// (103, 69).
    /// </summary>
    public Rectangle calculateCidRect(short cid)
    {

        int x = cid % MASTER_TEX_WIDTH;
        int y = cid / MASTER_TEX_WIDTH;

        int xRectStart = 1 + x * (SQUARE_PIXEL_WIDTH + 2);
        int yRectStart = 1 + y * (SQUARE_PIXEL_HEIGHT + 2);



        return new Rectangle(xRectStart,yRectStart, SQUARE_PIXEL_WIDTH, SQUARE_PIXEL_HEIGHT);
    }

    public CUBE_SETUP(int square_pixel_width, int square_pixel_height, int master_tex_width, int master_tex_height)
    {
        SQUARE_PIXEL_WIDTH = square_pixel_width;
        SQUARE_PIXEL_HEIGHT = square_pixel_height;
        MASTER_TEX_WIDTH = master_tex_width;
        MASTER_TEX_HEIGHT = master_tex_height;
        TEX_X_MULT = 1.0f / MASTER_TEX_WIDTH;
        TEX_Y_MULT = 1.0f / MASTER_TEX_HEIGHT;
        BORDER_WIDTH = 1.0f / ((MASTER_TEX_WIDTH) * (SQUARE_PIXEL_WIDTH + 2));
        BORDER_HEIGHT = 1.0f / ((MASTER_TEX_HEIGHT) * (SQUARE_PIXEL_HEIGHT + 2));

        textureGaucheHaut = new Vector2[MASTER_TEX_WIDTH * MASTER_TEX_HEIGHT];
        textureHautDroite = new Vector2[MASTER_TEX_WIDTH * MASTER_TEX_HEIGHT];
        textureBasGauche = new Vector2[MASTER_TEX_WIDTH * MASTER_TEX_HEIGHT];
        textureDroiteBas = new Vector2[MASTER_TEX_WIDTH * MASTER_TEX_HEIGHT];

        for (int x = 0; x < MASTER_TEX_WIDTH; ++x)
        {
            for (int y = 0; y < MASTER_TEX_HEIGHT; ++y)
            {
                // Each corner is pulled one border pixel inward from the cell edge, matching the
                // inner square that the pixel rectangles start at. textureGaucheHaut holds the
                // right-top corner, textureHautDroite the left-top, textureBasGauche the
                // right-bottom and textureDroiteBas the left-bottom.
                int spriteID = x + y * MASTER_TEX_WIDTH;

                textureGaucheHaut[spriteID] = new Vector2(((float)x + 1) * TEX_X_MULT - BORDER_WIDTH, ((float)y) * TEX_Y_MULT + BORDER_HEIGHT);
                textureHautDroite[spriteID] = new Vector2(((float)x) * TEX_X_MULT + BORDER_WIDTH, ((float)y) * TEX_Y_MULT + BORDER_HEIGHT);
                textureBasGauche[spriteID] = new Vector2(((float)x + 1) * TEX_X_MULT - BORDER_WIDTH, ((float)y + 1) * TEX_Y_MULT - BORDER_HEIGHT);
                textureDroiteBas[spriteID] = new Vector2(((float)x) * TEX_X_MULT + BORDER_WIDTH, ((float)y + 1) * TEX_Y_MULT - BORDER_HEIGHT);
            }

        }
    }
    public Rectangle getPixelBasedCubeSrcRect(int cubeID)
    {
        // IDs of 100 and up are moved 4600 cells further into the atlas, so 100 maps to cell 4700;
        // the rectangle math then matches calculateCidRect.
        if (cubeID >= 100)// keys & lock
            cubeID += 4600;
        int x = cubeID % MASTER_TEX_WIDTH;
        int y = cubeID / MASTER_TEX_WIDTH;

        int xRectStart = x * (SQUARE_PIXEL_WIDTH + 2) + 1;
        int yRectStart = y * (SQUARE_PIXEL_HEIGHT + 2) + 1;
        return new Rectangle(xRectStart, yRectStart, SQUARE_PIXEL_WIDTH, SQUARE_PIXEL_HEIGHT);


    }



}
