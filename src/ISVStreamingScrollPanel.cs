// The owner of a streaming scroll panel: fetches rows a page at a time and fills each row's cell.
using UnityEngine;

public interface ISVStreamingScrollPanel
{
    void PerformFetch(int fetchOffset, int fetchLimit, SVStreamingScrollPanelDataManager.FetchDataCallback callback);
    void PopulateCell(GameObject cellGameObject, object data);
}
