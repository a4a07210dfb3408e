/*
 * Shows a full-screen end-of-game picture from its own content manager, stretched to 1280×720 over
 * black. The screen holds one menu entry with no text. Selecting it restarts the main music and
 * returns to the main menu through a loading screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input.Touch;

public class EndOfGameScreen : MenuScreen {
	ContentManager cm;
	Texture2D texEndOfGame;
	public EndOfGameScreen() : base("") {
		DoTransition = false;
		LoadTexes();
		MenuEntry me = new MenuEntry(null, null);
		me.Selected += retMenuEntrySelected;
		this.MenuEntries.Add(me);

	}
	void LoadTexes() {
		// Any earlier content manager is unloaded and disposed before a new one loads the texture,
		// so a reload does not keep the old copies.
		if (cm != null) {
			cm.Unload();
			cm.Dispose();
		}
		cm = new ContentManager(XNAGame.GameInst.Services, XNAGame.CONTENTNAME);
		texEndOfGame = cm.Load<Texture2D>("m//menuEndOfGameEN");
	}
	public override void HandleInput(InputState input) {
		base.HandleInput(input);
	}

	void retMenuEntrySelected(object sender, PlayerIndexEventArgs e) {
		XNAGame.GameInst.AudioManager.PlayMusicMain();
		LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new MainMenuScreen());
	}


	public override void UnloadContent() {
		cm.Dispose();
	}

	public override void Draw(GameTime gameTime) {
		XNAGame.GameInst.GraphicsDevice.Clear(Color.Black);
		XNAGame.GameInst.spriteBatch.Begin();
		XNAGame.GameInst.spriteBatch.Draw(texEndOfGame, new Rectangle(0, 0, 1280, 720), Color.White);
		XNAGame.GameInst.spriteBatch.End();
	}
}
