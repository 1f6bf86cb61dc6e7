// Base of a cell that a grid creator makes for one data item; m_param is its item.
using UnityEngine;

public class GridItemCreatorCellBase<T> : MonoBehaviour
{
    protected T m_param;

    public T Param
    {
        get { return m_param; }
    }

    public virtual void GridItemCellSetUp(T param)
    {
        m_param = param;
    }
}
