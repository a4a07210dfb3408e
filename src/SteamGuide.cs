/*
 * Wraps Guide's message box so the game can also draw the title and text itself.
 * BeginShowMessageBox stores them with the player and raises a flag, which IsVisible reports
 * together with Guide's own state. HandleInput lowers the flag when that player newly presses A,
 * B, X, Y, Start, Back, Space, Enter or Escape. Draw paints the stored strings on black.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

public class SteamGuide {
	static bool msgVisible = false;
	static string msgTitle = "";
	static string msgText = "";
	static PlayerIndex msgPlayer = PlayerIndex.One;

	public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, System.Collections.Generic.IEnumerable<string> buttons, int focusButton, System.AsyncCallback callback, object state) {
		msgPlayer = player;
		msgTitle = title;
		msgText = text;
		msgVisible = true;
		// The icon is always Alert, and the async result goes back unchanged for
		// EndShowMessageBox.
		return Guide.BeginShowMessageBox(player, title, text, buttons, focusButton, MessageBoxIcon.Alert, callback, state);
	}

	public static bool IsVisible {
		get { return msgVisible || Guide.IsVisible; }
	}

	public static int? EndShowMessageBox(IAsyncResult result) {
		return Guide.EndShowMessageBox(result);
	}

	public static void HandleInput(InputState input) {
		PlayerIndex dummy;
		if ((input.IsNewButtonPress(Buttons.A, msgPlayer, out dummy)) ||
			(input.IsNewButtonPress(Buttons.B, msgPlayer, out dummy)) ||
			(input.IsNewButtonPress(Buttons.X, msgPlayer, out dummy)) ||
			(input.IsNewButtonPress(Buttons.Y, msgPlayer, out dummy)) ||
			(input.IsNewButtonPress(Buttons.Start, msgPlayer, out dummy)) ||
			(input.IsNewButtonPress(Buttons.Back, msgPlayer, out dummy)) ||
			(input.IsNewKeyPress(Keys.Space, msgPlayer, out dummy)) ||
			(input.IsNewKeyPress(Keys.Enter, msgPlayer, out dummy)) ||
			(input.IsNewKeyPress(Keys.Escape, msgPlayer, out dummy))) {
			msgVisible = false;
		}
	}

	public static void Draw() {
		XNAGame.GameInst.GraphicsDevice.Clear(Color.Black);
		XNAGame.GameInst.spriteBatch.Begin();

		XNAGame.GameInst.spriteBatch.DrawString(XNAGame.GameInst.hitTheRoad, msgTitle, new Vector2(150, 220), Color.White);
		XNAGame.GameInst.spriteBatch.DrawString(XNAGame.GameInst.hitTheRoad, msgText, new Vector2(50, 300), Color.White);

		XNAGame.GameInst.spriteBatch.End();
	}
}
