// Stand-in for the maker's back-button service (TabTale.IBackButtonService, BackButtonService, IBackButtonListener): the Escape key goes to the newest listener first.
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
    public interface IBackButtonListener
    {
        bool HandleBackButtonPress();
    }

    public interface IBackButtonService
    {
        void AddListener(IBackButtonListener listener);
        void RemoveListener(IBackButtonListener listener);
    }

    public class BackButtonService : IBackButtonService
    {
        readonly List<IBackButtonListener> listeners = new List<IBackButtonListener>();
        BackButtonPoller poller;

        public void AddListener(IBackButtonListener listener)
        {
            EnsurePoller();
            listeners.Remove(listener);
            listeners.Add(listener);
        }

        public void RemoveListener(IBackButtonListener listener) { listeners.Remove(listener); }

        // Newest listener first, until one handles the press. Returns whether one did.
        public bool HandleBackButtonPress()
        {
            for (int i = listeners.Count - 1; i >= 0; i--)
            {
                if (i >= listeners.Count) continue;
                var l = listeners[i];
                var obj = l as Object;
                if (obj is Object && obj == null) { listeners.Remove(l); continue; }   // destroyed view
                if (l.HandleBackButtonPress()) return true;
            }
            return false;
        }

        // The key is read each frame by a small component on the DontDestroyOnLoad application object.
        void EnsurePoller()
        {
            if (poller != null) return;
            poller = GameApplication.Instance.gameObject.AddComponent<BackButtonPoller>();
            poller.service = this;
        }
    }

    public class BackButtonPoller : MonoBehaviour
    {
        internal BackButtonService service;

        void Update()
        {
            if (service != null && Input.GetKeyDown(KeyCode.Escape)) service.HandleBackButtonPress();
        }
    }
}
