using System.Globalization;

// Base of the quest and tutorial actions: SVActionManager starts one, updates it each frame until it is complete,
// then hands on to the next action of its sequence.
public abstract class SVProtoActionController
{
    protected SVProtoAction _data;
    protected bool _isComplete;
    protected bool _hasStarted;

    protected SVProtoActionController(SVProtoAction data)
    {
        _data = data;
    }

    public SVProtoAction Data
    {
        get { return _data; }
    }

    // The sequence this action runs in (set by SVActionManager); an action may restart it.
    public SVActionManager.Sequence Sequence { get; internal set; }

    public bool IsComplete
    {
        get { return _isComplete; }
    }

    public bool HasStarted
    {
        get { return _hasStarted; }
    }

    // Called by SVActionManager right before Start().
    public void MarkStarted()
    {
        _hasStarted = true;
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void ForceComplete()
    {
        _isComplete = true;
    }

    protected int GetInt(string value)
    {
        int result;
        return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
    }

    protected float GetFloat(string value, float defaultValue = 0f)
    {
        float result;
        return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
    }

    protected bool GetBool(string value)
    {
        return value != null && (value.Trim().ToLowerInvariant() == "true" || value.Trim() == "1");
    }
}
