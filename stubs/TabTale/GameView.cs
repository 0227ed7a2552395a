// Stand-in for the maker's framework base view (TabTale.GameView): registration hooks around the strange View.
using strange.extensions.mediation.impl;

namespace TabTale
{
    public class GameView : View
    {
        // Called after the context injected this view.
        protected virtual void OnRegister() { AddListeners(); }

        // Called when the view is destroyed.
        protected virtual void OnUnRegister() { RemoveListeners(); }

        protected virtual void AddListeners() { }

        protected virtual void RemoveListeners() { }

        protected virtual void OnDisable() { }

        internal override void OnRegistered() { OnRegister(); }

        internal override void OnUnregistered() { OnUnRegister(); }
    }
}
