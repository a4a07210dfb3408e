/*
 * Describes a texture atlas laid out as a grid of MASTER_TEX_WIDTH by MASTER_TEX_HEIGHT cells,
 * each holding SQUARE_PIXEL_WIDTH by SQUARE_PIXEL_HEIGHT pixels inside a one-pixel empty frame.
 * The four-int constructor fills four arrays of normalized corner coordinates for every cell, and
 * the other constructor takes such arrays ready-made. getPixelBasedCubeSrcRect gives the same cell
 * as a pixel rectangle without its frame.
 */
using Microsoft.Xna.Framework;

public class CUBE_SETUP32 {

	public int SQUARE_PIXEL_WIDTH;
	public int SQUARE_PIXEL_HEIGHT;
	public int MASTER_TEX_WIDTH;
	public int MASTER_TEX_HEIGHT;

	/// <summary>
	/// Size of one cell in normalized texture units; 50 columns give 0.02.
	/// </summary>
	public float TEX_X_MULT;
	public float TEX_Y_MULT;
	/// <summary>
	/// One pixel in normalized units, because the atlas is MASTER_TEX_WIDTH * (SQUARE_PIXEL_WIDTH +
	/// 2) pixels wide: 16-pixel cells in 50 columns give 1/900.
	/// </summary>
	public float BORDER_WIDTH;
	public float BORDER_HEIGHT;

	public Vector2[] textureGaucheHaut;
	public Vector2[] textureHautDroite;
	public Vector2[] textureBasGauche;
	public Vector2[] textureDroiteBas;

	/// <summary>
	/// Keeps the given array objects as they are, with no check that their length fits the grid;
	/// only the scale fields are derived here.
	/// </summary>
	public CUBE_SETUP32(Vector2[] textureGaucheHaut, Vector2[] textureHautDroite, Vector2[] textureBasGauche, Vector2[] textureDroiteBas, int square_pixel_width, int square_pixel_height, int master_tex_width, int master_tex_height) {
		this.SQUARE_PIXEL_WIDTH = square_pixel_width;
		this.SQUARE_PIXEL_HEIGHT = square_pixel_height;
		this.MASTER_TEX_WIDTH = master_tex_width;
		this.MASTER_TEX_HEIGHT = master_tex_height;
		this.TEX_X_MULT = 1.0f / MASTER_TEX_WIDTH;
		this.TEX_Y_MULT = 1.0f / MASTER_TEX_HEIGHT;
		this.BORDER_WIDTH = 1.0f / (MASTER_TEX_WIDTH * (SQUARE_PIXEL_WIDTH + 2)); // 2 pixels (one in each direction) for empty space without pixel data
		this.BORDER_HEIGHT = 1.0f / (MASTER_TEX_HEIGHT * (SQUARE_PIXEL_HEIGHT + 2)); // same about empty pixels

		this.textureGaucheHaut	= textureGaucheHaut;
		this.textureHautDroite	= textureHautDroite;
		this.textureBasGauche	= textureBasGauche;
		this.textureDroiteBas	= textureDroiteBas;
	}

	public CUBE_SETUP32(int square_pixel_width, int square_pixel_height, int master_tex_width, int master_tex_height) {
		this.SQUARE_PIXEL_WIDTH = square_pixel_width;
		this.SQUARE_PIXEL_HEIGHT = square_pixel_height;
		this.MASTER_TEX_WIDTH = master_tex_width;
		this.MASTER_TEX_HEIGHT = master_tex_height;
		this.TEX_X_MULT = 1.0f / MASTER_TEX_WIDTH;
		this.TEX_Y_MULT = 1.0f / MASTER_TEX_HEIGHT;
		this.BORDER_WIDTH = 1.0f / (MASTER_TEX_WIDTH * (SQUARE_PIXEL_WIDTH + 2)); // 2 pixels (one in each direction) for empty space without pixel data
		this.BORDER_HEIGHT = 1.0f / (MASTER_TEX_HEIGHT * (SQUARE_PIXEL_HEIGHT + 2)); // same about empty pixels


		// One entry per cell at index x + y * MASTER_TEX_WIDTH; a face ID selects the same entry
		// in all four arrays.
		this.textureGaucheHaut = new Vector2[MASTER_TEX_WIDTH * MASTER_TEX_HEIGHT];
		this.textureHautDroite = new Vector2[MASTER_TEX_WIDTH * MASTER_TEX_HEIGHT];
		this.textureBasGauche = new Vector2[MASTER_TEX_WIDTH * MASTER_TEX_HEIGHT];
		this.textureDroiteBas = new Vector2[MASTER_TEX_WIDTH * MASTER_TEX_HEIGHT];

		for(int x = 0; x < MASTER_TEX_WIDTH; x++) {
			for(int y = 0; y < MASTER_TEX_HEIGHT; y++) {
				int idx = x + y * MASTER_TEX_WIDTH;
				// Each corner sits one pixel inside the cell, with v growing with y:
				// textureGaucheHaut is right-top, textureHautDroite left-top, textureBasGauche
				// right-bottom and textureDroiteBas left-bottom. For 16-pixel cells in 50 columns,
				// cell 51 (x 1, y 1) spans u 19/900 to 35/900, the same pixels as
				// getPixelBasedCubeSrcRect.
				textureGaucheHaut[idx] = new Vector2((x + 1) * TEX_X_MULT - BORDER_WIDTH, y * TEX_Y_MULT + BORDER_HEIGHT);
				textureHautDroite[idx] = new Vector2((x + 0) * TEX_X_MULT + BORDER_WIDTH, y * TEX_Y_MULT + BORDER_HEIGHT);
				textureBasGauche[idx] = new Vector2((x + 1) * TEX_X_MULT - BORDER_WIDTH, (y + 1) * TEX_Y_MULT - BORDER_HEIGHT);
				textureDroiteBas[idx] = new Vector2((x + 0) * TEX_X_MULT + BORDER_WIDTH, (y + 1) * TEX_Y_MULT - BORDER_HEIGHT);
			}
		}
	}

	/// <summary>
	/// Cube ID 51 in a 50-column grid is x 1, y 1 and gives (19, 19, 16, 16) for 16-pixel cells,
	/// skipping the frame pixel. IDs past the last cell land in rows beyond the grid, with no range
	/// check.
	/// </summary>
	public Rectangle getPixelBasedCubeSrcRect(int cubeID) {
        int x = cubeID % MASTER_TEX_WIDTH;
        int y = cubeID / MASTER_TEX_WIDTH;
        return new Rectangle(x * (SQUARE_PIXEL_WIDTH + 2) + 1, y * (SQUARE_PIXEL_HEIGHT + 2) + 1, SQUARE_PIXEL_WIDTH, SQUARE_PIXEL_HEIGHT);
    }
}
