// The owner of a simple streaming scroll panel: fetches the rows, sizes and fills each row's cell.
using System;
using System.Collections.Generic;
using UnityEngine;

public interface ISVSimpleStreamingScrollPanel
{
    float CellDim(object data);
    void PerformFetch(Action<List<object>> callback);
    void PopulateCell(GameObject cell, object data);
}
