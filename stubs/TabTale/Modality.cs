// Stand-in for the maker's modality manager (TabTale.IModalityManager, AppModalHandle, AppModalView): popups from prefabs on a stack that takes the pointer input.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale
{
    public enum IModalMaskType { Masked, NonMasked }

    public interface IModalHandle
    {
        GameObject Parent { get; }
        event Action<IModalHandle> CloseCompleteEvent;
    }

    public class AppModalHandle : IModalHandle
    {
        public string PrefabPath { get; private set; }
        public GameObject Parent { get; set; }
        public event Action<IModalHandle> CloseCompleteEvent;

        public AppModalHandle(string prefabPath, IModalMaskType maskType = IModalMaskType.Masked)
        {
            PrefabPath = prefabPath;
        }

        internal void RaiseClosed()
        {
            if (CloseCompleteEvent != null) CloseCompleteEvent(this);
        }
    }

    public interface IModalityManager
    {
        bool IsModalPresent { get; }
        IModalHandle Add(IModalHandle handle, bool isOverriding = false, bool isStacking = false);
        void CloseAllModals();
    }

    public class ModalityManager : IModalityManager
    {
        readonly List<AppModalHandle> stack = new List<AppModalHandle>();

        public bool IsModalPresent { get { Prune(); return stack.Count > 0; } }

        // Every popup opens at once on top of the stack (isOverriding/isStacking change nothing here).
        public IModalHandle Add(IModalHandle handle, bool isOverriding = false, bool isStacking = false)
        {
            var h = (AppModalHandle)handle;
            var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(h.PrefabPath)) as GameObject;
            h.Parent = go;
            var view = go.GetComponent<AppModalView>();
            if (view == null) view = go.AddComponent<AppModalView>();
            view.handle = h;
            view.manager = this;
            stack.Add(h);
            EventSystem.InputFilter = AcceptsInput;
            Debug.Log("Modal opened: " + h.PrefabPath);
            return h;
        }

        public void CloseAllModals()
        {
            for (int i = stack.Count - 1; i >= 0; i--)
                if (i < stack.Count) Close(stack[i]);
        }

        internal void Close(AppModalHandle h)
        {
            if (!stack.Remove(h)) return;
            if (h.Parent != null) UnityEngine.Object.Destroy(h.Parent);
            Debug.Log("Modal closed: " + h.PrefabPath);
            UpdateFilter();
            h.RaiseClosed();
        }

        // Popups destroyed by other code (or by a scene change) count as closed.
        void Prune()
        {
            foreach (var h in stack.ToArray())
                if (h.Parent == null) { stack.Remove(h); h.RaiseClosed(); }
            UpdateFilter();
        }

        void UpdateFilter()
        {
            if (stack.Count == 0 && EventSystem.InputFilter == (Func<GameObject, bool>)AcceptsInput) EventSystem.InputFilter = null;
        }

        // Only the top popup's objects get pointer events.
        bool AcceptsInput(GameObject target)
        {
            Prune();
            if (stack.Count == 0) return true;
            var root = stack[stack.Count - 1].Parent.transform;
            for (var t = target.transform; t != null; t = t.parent)
                if (t == root) return true;
            return false;
        }
    }

    public class AppModalView : GameView
    {
        internal AppModalHandle handle;
        internal ModalityManager manager;

        public void Close()
        {
            if (manager != null) manager.Close(handle);
            else Destroy(gameObject);
        }
    }
}
