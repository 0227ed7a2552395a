using System.Collections.Generic;
using TabTale;
using UnityEngine;

public class StagramItemData
{
    public string imageUrl { get; set; }
    public int peopleLikeNum { get; set; }
    public string time { get; set; }
    public bool IsVideoStagram { get; set; }
    public string viedoData { get; set; }

    public StagramItemData() { }

    public StagramItemData(string imageUrl, int peopleLikeNum, string time, bool isVideo)
    {
        this.imageUrl = imageUrl;
        this.peopleLikeNum = peopleLikeNum;
        this.time = time;
        IsVideoStagram = isVideo;
    }
}

public class StagramStateData : IStateData
{
    public List<StagramItemData> items = new List<StagramItemData>();

    public string GetStateName() { return "StagramState"; }
    public string ToLogString() { return "StagramState: posts=" + items.Count; }
    public IStateData Clone() { return new StagramStateData { items = new List<StagramItemData>(items) }; }
}

/// <summary>The phone feed: saved posts (photo file names under persistentDataPath, likes, time), newest last.</summary>
public class StagramStateModel : StateModel<StagramStateData>
{
    /// <summary>The live list: ids used by the feed are indices into it.</summary>
    public List<StagramItemData> GetItems() { return _data.items; }

    public int ItemsCount() { return _data.items.Count; }

    public void AddItem(string imageName, bool isVideo)
    {
        AddItem(new StagramItemData(imageName, 0, CommonKit.RecordCurTime(), isVideo));
    }

    public void AddItem(StagramItemData data)
    {
        _data.items.Add(data);
        Save();
    }

    public void DeletedRecordItemInfo(int id)
    {
        if (id < 0 || id >= _data.items.Count)
            return;
        _data.items.RemoveAt(id);
        Save();
    }

    public void DeletedItemInfoByList(List<int> ids)
    {
        List<int> sorted = new List<int>(new HashSet<int>(ids));
        sorted.Sort();
        // Highest index first so the lower ones keep their place.
        for (int i = sorted.Count - 1; i >= 0; i--)
            if (sorted[i] >= 0 && sorted[i] < _data.items.Count)
                _data.items.RemoveAt(sorted[i]);
        Save();
    }

    /// <summary>Each opening of the feed, every post gains a few new likes.</summary>
    public void randomPeopleLikeNum()
    {
        foreach (StagramItemData item in _data.items)
            item.peopleLikeNum += Random.Range(1, 20);
        Save();
    }
}
