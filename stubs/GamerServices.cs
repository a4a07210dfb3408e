// Stand-in du service Xbox LIVE (Microsoft.Xna.Framework.GamerServices), que MonoGame n'a pas.
// Il n'y a ni connexion ni achat : personne n'est connecté et le jeu reste en mode d'essai
// (Guide.IsTrialMode vaut true) sauf si un test le change lui-même.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon { Alert }

    public static class Guide
    {
        public static bool IsTrialMode = true;

        // Le stand-in n'affiche aucune fenêtre du système.
        public static bool IsVisible { get { return false; } }

        // Pas de boutique : l'achat ne se fait jamais, le jeu reste en essai.
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        // Pas de messagerie LIVE : le message ne part nulle part.
        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
        }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons,
                                                       int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            return new CompletedResult(focusButton, state, callback);
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((CompletedResult)result).Value;
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent;
    }

    public class Gamer
    {
        public static readonly SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();
    }

    public class SignedInGamer : Gamer
    {
        public bool IsSignedInToLive;
        public readonly GamerPrivileges Privileges = new GamerPrivileges();
    }

    public class SignedInGamerCollection
    {
        // Personne n'est connecté : aucune manette n'a de joueur.
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }
}
