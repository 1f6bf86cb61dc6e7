using UnityEngine;

public class SelectRP : MonoBehaviour {
    private SelectRedPacketScript selectRedPacketScript;
    /// <summary>
    /// Defaults to 2, the same as SelectRedPacketScript, until Setup assigns the real tier.
    /// </summary>
    private int index = 2;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Setup(SelectRedPacketScript script, int index)
    {
        this.selectRedPacketScript = script;
        this.index = index;
    }

    void OnClick()
    {
        // Setup must have run first, or selectRedPacketScript is null.
        selectRedPacketScript.OnSelectRP(index);
        LtLog.Info("SelectRP OnClick");
    }
}
