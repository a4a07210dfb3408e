// Stand-in : résultat d'un appel asynchrone XNA déjà terminé (les deux remplaçants répondent tout de suite).
using System;
using System.Threading;

namespace Microsoft.Xna.Framework
{
    internal class CompletedResult : IAsyncResult
    {
        public readonly object Value;

        public CompletedResult(object value, object state, AsyncCallback callback)
        {
            Value = value;
            AsyncState = state;
            if (callback != null)
                callback(this);
        }

        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }
    }
}
