// A treasure chest on the farm: it pops out, and once opened (after its wait) its currencies go to the player.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TreasureChestController : MonoBehaviour
{
    public event Action TreasureChestOpened;

    public List<string> currencyIds = new List<string>();
    public List<int> currencyAmounts = new List<int>();
    public List<int> dooberAmounts = new List<int>();

    // Seconds before the chest may be opened; a negative wait means it opens at once.
    public float WaitTime = -1f;
    public float PopSeconds = 0.5f;

    private Vector3 _from;
    private Vector3 _to;
    private float _popTime = -1f;
    private float _age;
    private bool _opened;

    public bool IsOpened
    {
        get { return _opened; }
    }

    private void Update()
    {
        _age += Time.deltaTime;
        if (_popTime >= 0f)
        {
            _popTime += Time.deltaTime;
            float t = PopSeconds <= 0f ? 1f : Mathf.Clamp01(_popTime / PopSeconds);
            transform.position = Vector3.Lerp(_from, _to, t);
            if (t >= 1f)
            {
                _popTime = -1f;
            }
        }
    }

    // Moves the chest from where it came out to where it lands (its own place unless given).
    public void PopFromLocation(Vector3 from, Vector3 to = default(Vector3))
    {
        _from = from;
        _to = to == default(Vector3) ? transform.position : to;
        _popTime = 0f;
        transform.position = from;
    }

    public bool CanOpen
    {
        get { return !_opened && (WaitTime < 0f || _age >= WaitTime); }
    }

    // Gives the chest's currencies to the player and tells the listeners.
    public bool Open()
    {
        if (!CanOpen)
        {
            return false;
        }
        _opened = true;
        for (int i = 0; i < currencyIds.Count && i < currencyAmounts.Count; i++)
        {
            InventoryHelper.Currency.Add(currencyIds[i], currencyAmounts[i], "TreasureChest");
        }
        SVGameManager.RequestSaveUserBlob();
        if (TreasureChestOpened != null)
        {
            TreasureChestOpened();
        }
        Destroy(gameObject, 0.5f);
        return true;
    }

    private void OnClick()
    {
        Open();
    }
}
