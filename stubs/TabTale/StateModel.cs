// Stand-in for the maker's state persistence (TabTale.IStateData, StateModel, InventoryStateModel): JSON files in the data folder; the inventory stays in memory.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace TabTale
{
    public interface IStateData
    {
        string GetStateName();
    }

    // Loads {persistentDataPath}/{GetStateName()}.json at construction (a new T when missing or unreadable); Save() writes it back.
    public abstract class StateModel<T> where T : class, IStateData, new()
    {
        protected T _data;

        string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, (_data ?? new T()).GetStateName() + ".json"); }
        }

        protected StateModel()
        {
            string path = FilePath;
            try
            {
                if (File.Exists(path)) _data = JsonMapper.ToObject<T>(File.ReadAllText(path));
            }
            catch (Exception e)
            {
                Debug.LogWarning("State " + path + " unreadable, starting fresh: " + e.Message);
            }
            if (_data == null) _data = new T();
        }

        public void Save()
        {
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonMapper.ToJson(_data));
        }
    }

    // The purchased items, in memory only: only billing (and a test's own call) makes a product owned, never a file.
    public class InventoryStateModel
    {
        readonly Dictionary<string, int> items = new Dictionary<string, int>();

        public bool HasItem(string itemId)
        {
            int q;
            return itemId != null && items.TryGetValue(itemId, out q) && q > 0;
        }

        public void SetQuantity(string itemId, int quantity)
        {
            items[itemId] = quantity;
        }
    }
}
